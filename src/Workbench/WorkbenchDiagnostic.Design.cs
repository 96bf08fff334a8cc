/*
 * Rebuilds the workbench's fault groups from a project design, writes the workbench as XML,
 * renders and saves a thumbnail, drops references the design no longer resolves, and raises
 * open-view requests as events. UpdateFaultGroups is the main path. It seeds FaultGroupHash with
 * the groups already known and clears every found flag. It then walks each maintenance-procedure
 * step to find or create a group, purges the groups left unfound, and rebuilds FaultGroups and
 * RepairItemFaultGroups from what remains. Most members read the shared design field, Views,
 * References and FaultGroupHash.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Xml;
using EVRALIX.Draw;
using EVRALIX.Project;
using EVRALIX.Project.Design;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Events;
using EVRALIX.Project.Info;
using EVRALIX.Project.Layout;
using EVRALIX.Project.Maintenance;
using EVRALIX.Project.Overlays;
using EVRALIX.Project.References;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Views;
using EVRALIX.Workbench.Defaults;
using EVRALIX.Workbench.Session;
using EVRALIX.Xml;

namespace EVRALIX.Workbench
{
    public sealed partial class WorkbenchDiagnostic : IXmlReader, IXmlReaderPreProcess, IXmlReaderPostProcessing, IDisposable, EVRALIX.Serialization.IDSIEmbeddedSerializer
    {
        // In the embedded format only the presence flag stands for the workbench diagnostic; its fault
        // groups and test result references follow as sections of the design that ProjectData reads into it.
        public void ReadEmbeddedFormat(EVRALIX.Serialization.ProjectReader reader) { }
        public int WriteEmbeddedFormat(EVRALIX.Serialization.ProjectWriter writer) => 0;

        /// <summary>
        /// With a null updateDesign no group is marked found here, so PurgeUnfound runs with every
        /// seeded group still unfound.
        /// </summary>
        internal void UpdateFaultGroups(ProjectData updateDesign)
        {
            WorkbenchStrategies.ClearNonFixedFaultGroups(this, updateDesign);
            // The hash is reseeded from the workbench groups and from every procedure's groups. A
            // step whose combination matches an existing group then reuses it rather than creating
            // a new one.
            FaultGroupHash.ClearGroups();
            FaultGroupHash.Synchronize(FaultGroups);
            foreach (WorkbenchStrategy workbenchStrategy in WorkbenchStrategies)
            {
                foreach (WorkbenchProcedure workbenchProcedure in workbenchStrategy.WorkbenchProcedures)
                {
                    FaultGroupHash.Synchronize(workbenchProcedure.FaultGroups);
                }
            }
            // Found flags are reset so that only groups reached by a current step, at the
            // assignment further down, are set to found before PurgeUnfound.
            FaultGroupHash.SetAllFound(false);
            if (updateDesign != null)
            {
                foreach (DiagnosticStrategy diagnosticStrategy in updateDesign.DiagnosticStrategies)
                {
                    foreach (DiagnosticProcedure diagnosticProcedure in diagnosticStrategy.DiagnosticProcedures)
                    {
                        DiagnosticDefaults diagnosticDefaults = GetProcedureDefaults(diagnosticProcedure);
                        diagnosticProcedure.FaultGroups.Clear();
                        foreach (DiagnosticStep diagnosticStep in diagnosticProcedure.DiagnosticSteps)
                        {
                            // Only maintenance-procedure steps produce fault groups. A step whose
                            // procedure ID is not found in the design is skipped.
                            if (diagnosticStep.Execution.ExecutionKind == ExecutionType.MaintenanceProcedure)
                            {
                                MaintenanceProcedureExecution mpe = (MaintenanceProcedureExecution)diagnosticStep.Execution;
                                MaintenanceProcedure mp = updateDesign.FindMaintenanceProcedureByID(mpe.ID);
                                if (mp != null)
                                {
                                    // The key is a plain sum, so different combinations can give
                                    // the same number (10+20+30 and 30+20+10 both give 60). For
                                    // that reason FindFaultGroup also receives the repair items
                                    // and root function and failure mode IDs. In C#'s default
                                    // unchecked context an overflowing sum wraps.
                                    int groupHashCode = mp.RepairItemHashCode + mpe.FailureModesHashCode + mpe.FunctionsHashCode;
                                    FaultGroup fg = FaultGroupHash.FindFaultGroup(groupHashCode, mp.RepairItems, mpe.RootFunction_IDs, mpe.RootFailureMode_IDs);
                                    if (fg == null)
                                    {
                                        FaultGroupLocation location = new FaultGroupLocation(diagnosticStrategy, diagnosticProcedure, diagnosticStep);
                                        // A new group goes into both FaultGroups and the hash, so
                                        // a later step with the same combination finds it at the
                                        // lookup above.
                                        fg = FaultGroups.AddFaultGroupWithDefaults(location, updateDesign, diagnosticStep, diagnosticDefaults);
                                        FaultGroupHash.AddFaultGroup(fg);
                                    }
                                    // A hash code of 0 is treated as not yet assigned.
                                    if (fg.FaultGroupHashCode == 0)
                                    {
                                        fg.AssignFaultGroupHashCode();
                                    }
                                    fg.FoundFaultGroup = true;
                                    // Every matching step appends its location, so a group shared
                                    // by several steps records each of them.
                                    fg.Locations.Add(new FaultGroupLocation(diagnosticStrategy, diagnosticProcedure, diagnosticStep));
                                    diagnosticProcedure.FaultGroups.Add(fg);
                                    diagnosticStep.SetFaultGroup(fg);
                                }
                            }
                        }
                    }
                }
            }
            FaultGroupHash.PurgeUnfound();
            // FaultGroups and each repair-item list are emptied first. The loop below then refills
            // them only with groups that survived the purge.
            FaultGroups.Clear();
            foreach (FaultGroupRepairItemHashList faultGroupRepairItemHashList in RepairItemFaultGroups)
            {
                faultGroupRepairItemHashList.FaultGroups.Clear();
            }
            foreach (FaultGroupHashList list in FaultGroupHash)
            {
                foreach (FaultGroup faultGroup in list)
                {
                    // Each surviving group resolves its design data against the defaults and popup
                    // messages before it is added back.
                    faultGroup.ResolveDesignData(updateDesign, FaultGroupDefaults, PopupMessages);
                    FaultGroups.Add(faultGroup);
                    RepairItemFaultGroups.AddOrMergeGroup(faultGroup, updateDesign);
                }
            }
            // Runs once, after every group has been merged into its repair-item list.
            RepairItemFaultGroups.PruneAndApply(updateDesign, FaultGroupDefaults, PopupMessages);
        }

        /// <summary>
        /// Writes one Workbench element whose children follow the fixed order below. Optional text
        /// values are omitted when null or empty.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("Workbench");
            // The GUID attribute is written only for a non-empty GUID.
            if (!_guid.Equals(Guid.Empty))
            {
                writer.WriteAttributeString("GUID", _guid.ToString());
            }
            writer.WriteElementString("id", _id.ToString());
            writer.WriteElementString("name", _name);
            if (_description != null && _description.Length > 0)
                writer.WriteElementString("description", _description);
            if (_designFile != null && _designFile.Length > 0)
                writer.WriteElementString("DesignFile", _designFile);
            if (!string.IsNullOrEmpty(_dynamicReasonerFile))
                writer.WriteElementString("DynamicReasonerFile", _dynamicReasonerFile);
            Views.WriteXml(writer);
            if (_version != null)
                _version.WriteXml(writer, "Version", _updateRequired);
            if (_thumbnailImage.Length > 0)
                writer.WriteElementString("ThumbnailImage", _thumbnailImage);
            InfoDesigns.WriteXml(writer);
            DocumentReferences.WriteXml(writer);
            NodeViews.WriteXml(writer);
            Requirements.WriteXml(writer);
            DefaultViews.WriteXml(writer);
            WebPublishOptions.WriteXml(writer);
            foreach (TestDetails testDetails in Tests)
            {
                // The workbench's default address and port are passed to every test's writer.
                testDetails.WriteXml(writer, _defaultIPAddress, _defaultTcpPort);
            }
            TestResultsConfiguration.WriteXml(writer);
            foreach (WorkbenchStrategy workbenchStrategy in WorkbenchStrategies)
            {
                workbenchStrategy.WriteXml(writer);
            }
            FaultGroupHash.WriteXml(writer);
            RepairItemFaultGroups.SaveToXml(writer);
            ObjectScripts.WriteXml(writer);
            ViewCategories.WriteXml(writer);
            Layouts.WriteXml(writer);
            ItemAspects.WriteXml(writer);
            Startup.WriteXml(writer);
            Reports.WriteXml(writer);
            PopupMessages.WriteXml(writer, "PopupMessages");
            MessageSets.WriteXml(writer, "MessageSets");
            TestDefaults.WriteSettings(writer);
            FaultGroupDefaults.WriteDescriptionSources(writer);
            Classifications.WriteXml(writer);
            AllClassificationItems.WriteXml(writer);
            SelectionSets.WriteXml(writer, "SelectionSets");
            CombinationSubsets.WriteXml(writer, "CombinationSubsets");
            EmbeddedConfiguration.WriteXml(writer);
            if (!string.IsNullOrEmpty(_defaultIPAddress))
            {
                if (_defaultIPAddress != "127.0.0.1")
                {
                    writer.WriteElementString("DefaultIPAddress", _defaultIPAddress);
                }
            }
            if (_defaultTcpPort != 4024)
            {
                writer.WriteElementString("DefaultPortNumber", _defaultTcpPort.ToString());
            }
            UserAgreements.WriteXml(writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Returns one more than the largest view ID. No views, or only negative IDs, give 1
        /// because maxID starts at 0. Views with IDs 3 and 7 give 8.
        /// </summary>
        public int NextProjectViewID
        {
            get
            {
                int maxID = 0;
                foreach (ProjectView projectView in Views)
                {
                    if (maxID <= projectView.ID)
                    {
                        maxID = projectView.ID;
                    }
                }
                return maxID + 1;
            }
        }

        /// <summary>
        /// Paints the hierarchy with ID 1 onto a white 315 by 330 bitmap through a temporary
        /// non-workbench session and a diagnostic-mode layout. The result is resized and saved as a
        /// JPEG, and the workbench and its parent item then record the path.
        /// </summary>
        public void GenerateThumbnail()
        {
            using (Bitmap bitmap = new Bitmap(315, 330))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(Color.White);
                    HierData thumbnailHierData = Design.GetHierDataByID(1);
                    ViewDetails thumbnailViewDetails = new ViewDetails(thumbnailHierData);
                    Size size = new Size(315, 330);
                    using (WorkbenchSession workbenchSession = new WorkbenchSession(this, null, isSessionForWorkbench: false))
                    {
                        using (DesignViewLayout designViewLayout = new DesignViewLayout(design, this, workbenchSession, thumbnailViewDetails, size, DesignViewMode.Diagnostic))
                        {
                            designViewLayout.FitZoomToView();
                            // The drawing surface is handed to the layout only after the zoom has
                            // been fitted to the 315 by 330 size.
                            designViewLayout.Graphics = graphics;
                            thumbnailHierData.PaintAll(designViewLayout, Color.White, 15f, 15f);
                            Image image = Images.ResizeToDefault(bitmap);
                            string text;
                            // The base name comes from the file name without its extension, then
                            // the workbench name, then the literal "Diagnostic". For example, a
                            // Filename of Pump.wbd gives Pump.thumbnail.jpg.
                            if (Filename != null && Filename.Length > 0)
                            {
                                text = Path.GetFileNameWithoutExtension(Filename);
                            }
                            else if (Name.Length > 0)
                            {
                                text = _name;
                            }
                            else
                            {
                                text = "Diagnostic";
                            }
                            // The file goes in the parent item's subdirectory under rootPath when
                            // there is a parent, otherwise directly in rootPath.
                            text = Path.Combine((parentItem != null) ? Path.Combine(rootPath, parentItem.SubDirectory) : rootPath, text + ".thumbnail.jpg");
                            // Any earlier thumbnail at that path is deleted before the new image
                            // is saved.
                            if (File.Exists(text))
                            {
                                File.Delete(text);
                            }
                            image.Save(text, ImageFormat.Jpeg);
                            // The stored path has the root path trimmed and is copied to the
                            // parent item so both show the same thumbnail.
                            Thumbnail_Image = TrimRootPath(text);
                            if (ParentItem != null)
                            {
                                ParentItem.ThumbnailImage = Thumbnail_Image;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes test references whose ID the design's tests no longer contain, and design
        /// references the design can no longer resolve. References of any other type are kept. With
        /// no design, nothing is removed.
        /// </summary>
        public void RemoveInvalidReferences()
        {
            if (design == null)
            {
                return;
            }
            // Iterating from the end keeps RemoveAt from shifting entries that have not been
            // visited yet.
            for (int i = References.Count - 1; i >= 0; i--)
            {
                ObjectReference objectReference = References[i];
                if (objectReference.ReferenceType == ReferenceObject.Test)
                {
                    if (design.Tests.FindTestById(objectReference.eXpress_ID) == null)
                    {
                        References.RemoveAt(i);
                    }
                }
                else if (objectReference.ReferenceType == ReferenceObject.Design)
                {
                    if (design.FindObjectByReference(objectReference) == null)
                    {
                        References.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// For every related hierarchy in each view's overlays, resolves the external hierarchy ID
        /// to the design's internal ID. The design field is read without a null check, so it must
        /// be set first.
        /// </summary>
        private void SetRelatedHierarchHierIDs()
        {
            foreach (ProjectView projectView in Views)
            {
                foreach (OverlayReference overlayReference in projectView.OverlayReferenceList)
                {
                    if (overlayReference.HasRelatedHierarchy)
                    {
                        foreach (RelatedHierarchy relatedHierarchy in overlayReference.RelatedHierarchies)
                        {
                            relatedHierarchy.HierID = design.GetHierDataId(relatedHierarchy.Hier_Ext_ID);
                        }
                    }
                }
            }
        }

        private void SetViewReferences()
        {
            foreach (ProjectView projectView in Views)
            {
                _ = projectView;
            }
        }

        /// <summary>
        /// An Item yields its own Hier_Ext_ID, and an ItemObject yields its parent item's. Anything
        /// else, including null, yields an empty string.
        /// </summary>
        private string GetHierIDForDesignObject(IItemObject iItemObject)
        {
            if (!(iItemObject is Item IItemObject))
            {
                if (iItemObject is ItemObject itemObject)
                {
                    return itemObject.ParentItem.Hier_Ext_ID;
                }
                return string.Empty;
            }
            return IItemObject.Hier_Ext_ID;
        }

        /// <summary>
        /// This method and the two after it wrap their arguments in an args object and pass it to
        /// the matching On method.
        /// </summary>
        public void OpenDesignView2(ViewDetails viewDetails)
        {
            OnOpenDesignView(new OpenDesignViewArgs(viewDetails));
        }

        public void OpenInfoDesign2(InfoDesign infoDesign, IInfoObject infoObject)
        {
            OnOpenInfoDesign(new OpenInfoDesignArgs(infoDesign, infoObject));
        }

        public void OpenProperties2(object selectedProperties)
        {
            OnOpenProperties(new OpenPropertiesArgs(selectedProperties));
        }

        /// <summary>
        /// Uses the current step's layout for the panel type only when a design, a diagnosis and a
        /// current step are all present and the step returns a layout. Otherwise it falls back to
        /// the default tool-views layout.
        /// </summary>
        public PanelLayout GetPanelLayout(AbstractDiagnosis diagnosis, PanelType panelType)
        {
            PanelLayout result = null;
            if (design != null)
            {
                if (diagnosis != null)
                {
                    if (diagnosis.CurrentStep != null)
                    {
                        result = diagnosis.CurrentStep.GetPanelLayout(panelType);
                    }
                }
            }
            if (result == null)
            {
                result = DefaultViews.DefaultToolViewsLayout(panelType);
            }
            return result;
        }

        /// <summary>
        /// Returns the first workbench strategy whose DesignStrategy is == to the given strategy. A
        /// null argument or no match returns null.
        /// </summary>
        public WorkbenchStrategy FindWorkbenchStrategy(DiagnosticStrategy diagnosticStrategy)
        {
            if (diagnosticStrategy == null)
            {
                return null;
            }
            foreach (WorkbenchStrategy workbenchStrategy in WorkbenchStrategies)
            {
                if (workbenchStrategy.DesignStrategy == diagnosticStrategy)
                {
                    return workbenchStrategy;
                }
            }
            return null;
        }
    }
}
