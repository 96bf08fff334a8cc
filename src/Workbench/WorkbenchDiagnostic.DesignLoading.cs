/*
 * Loads the design data for this diagnostic and then reconciles the diagnostic's own collections
 * with it. LoadProjectData picks a reader by file extension, stores the result in the design field
 * and then runs PostDesignAssementProcesses. That post-processing rebinds view categories to
 * hierarchies and project views and links item aspects to items, functions and failure modes. It
 * then rebuilds AllViews, syncs Tests with the design's tests, and refreshes strategies, test
 * result references and document references. EnsureDefaultLayouts is separate: it gives unnumbered
 * layouts IDs and makes sure Startup points at an existing layout, creating one if the list is
 * empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;


using Telerik.WinControls;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Docking;

using EVRALIX.Project.Common;
using EVRALIX.Project.Design;
using EVRALIX.Project.Scripting;
using EVRALIX.Project.Views;
using EVRALIX.Licensing;
using EVRALIX.Xml;
using EVRALIX.Workbench;
using EVRALIX.Workbench.Configuration;

namespace EVRALIX.Workbench
{
    /// <summary>
    /// Defines the data for a diagnostic process
    /// </summary>
    public sealed partial class WorkbenchDiagnostic : IXmlReader, IXmlReaderPreProcess, IXmlReaderPostProcessing, IDisposable
    {
        /// <summary>
        /// Checks the layouts for empty items and adds a default content panel
        /// </summary>
        public LayoutList EnsureDefaultLayouts()
        {

            // Both branches return the same Layouts list, so without design data the layouts are
            // returned untouched.
            if (Design != null)
            {
                // reset IDs
                foreach (ViewPanelLayout layout in Layouts)
                {
                    // A layout with ID 0 gets a fresh ID from NextID before sorting. This means
                    // the sort and the default-layout lookup below see every layout with a real
                    // ID.
                    if (layout.ID == 0) layout.ID = Layouts.NextID;
                }
                Layouts.Sort();

                // Startup is created on demand so that its DefaultLayoutID can be checked and set
                // below.
                if (Startup == null) Startup = new StartupConfiguration();
                // If the stored default ID matches no layout, the default falls back to the first
                // layout after sorting. For example, with layouts 3 and 5 and a stored default of
                // 7, DefaultLayoutID becomes Layouts[0].ID. Only an empty list gets a new layout
                // first.
                if (Layouts.FindById(Startup.DefaultLayoutID) == null)
                {
                    // no default layout
                    if (Layouts.Count == 0)
                    {
                        // no layouts - create a default system layout
                        ViewPanelLayout layout = new ViewPanelLayout(Layouts.NextID);
                        // The new layout's first view configuration is pointed at the view that
                        // shows the hierarchy returned by Get(0). When that hierarchy is null, the
                        // layout is still added with this configuration left as constructed.
                        ViewPanelConfiguration viewCfg = layout.ViewConfigurations[0];
                        HierData hier = Design.HierDataCollection.Get(0);
                        if (hier != null)
                        {
                            // The found flag lets the outer loop stop too, so the first category
                            // holding a view of this hierarchy wins.
                            bool found = false;
                            foreach (ViewCategory category in ViewCategories)
                            {
                                using (IEnumerator<EVRALIX.Project.Views.ViewDetails> details = category.GetDetailsEnumerator())
                                {
                                    while (details.MoveNext())
                                    {
                                        EVRALIX.Project.Views.ViewDetails vd = details.Current;
                                        if (vd.View == hier)
                                        {
                                            viewCfg.ViewCategoryID = category.ID;
                                            viewCfg.ViewDetailsID = vd.ID;
                                            // The hierarchy ID stored here is the hierarchy's
                                            // ParentID, not the hierarchy's own ID.
                                            viewCfg.ViewDetailsHierID = hier.ParentID;
                                            found = true;
                                            break;
                                        }
                                    }
                                }
                                if (found) break;
                            }
                        }
                        Layouts.Add(layout);
                    }
                    // Layouts[0] exists at this point, because the list was either non-empty or
                    // has just had a layout added.
                    Startup.DefaultLayoutID = Layouts[0].ID;
                }
                return Layouts;
            }
            return Layouts;

        }

        /// <summary>
        /// Loads the project data
        /// </summary>
        private void LoadProjectData()
        {
            // The extension check ignores case through ToLower. A file ending in ".xml" goes
            // through the loader, and any other name is read as a project file. Both paths are
            // passed through ResolvePath first.
            if (DesignFile.ToLower().EndsWith(".xml"))
            {
                design = EVRALIX.Project.ProjectData.LoadProjectWithLoader(ResolvePath(DesignFile));
            }
            else
            {
                design = EVRALIX.Project.ProjectData.ReadProjectFile(ResolvePath(DesignFile));
            }
            // Post-processing always runs after loading; it returns at once when the reader
            // produced no design.
            PostDesignAssementProcesses();
        }


        /// <summary>
        /// Performs the post processes on the design data
        /// </summary>
        private void PostDesignAssementProcesses()
        {
            // Without design data nothing can be reconciled, so every later step is skipped.
            if (design == null) return;

            // The root path is handed to the design before any references or views are checked.
            design.RootPath = RootPath;

            SetRelatedHierarchHierIDs();

            RemoveInvalidReferences();
            Views.UpdateFailures();
            Views.UpdateFailureGroupHierarchies();

            // With no saved categories they are rebuilt from the workbench. Otherwise the saved
            // categories are checked entry by entry against the current design.
            if (ViewCategories.Count == 0)
            {
                // add views from workbench
                ViewCategories.Rebuild(this);
            }
            else
            {
                // check views in view categories
                foreach (EVRALIX.Project.Design.HierData hier in Design.HierDataCollection.List)
                {
                    // The flag is cleared on every hierarchy so that, after the loop below, it
                    // marks exactly the hierarchies that a Design view still refers to.
                    hier.FoundInOldData = false; // use this to record hierarchical views found in the old view data
                }
                foreach (ViewCategory category in ViewCategories.List)
                {
                    // The loop runs backwards because entries are removed with RemoveAt while
                    // iterating.
                    for (int i = category.Count - 1; i >= 0; i--)
                    {
                        EVRALIX.Project.Views.ViewDetails vd = category[i];
                        // Design views are bound to the hierarchy with their HierID. Other views
                        // are bound to the project view with their ID and are dropped when that
                        // view is missing or its file does not exist on disk.
                        if (vd.ViewType == ViewDetailsType.Design)
                        {
                            EVRALIX.Project.Design.HierData hier = Design.GetHierDataByID(vd.HierID);
                            if (hier != null)
                            {
                                vd.View = hier;
                                hier.FoundInOldData = true;
                            }
                            else
                            {
                                category.RemoveAt(i); // no hierarchy, remove view
                            }
                        }
                        else
                        {
                            EVRALIX.Project.Views.ProjectView view = Views.GetViewById(vd.ID);
                            if ((view == null) || (!System.IO.File.Exists(ResolvePath(view.ViewFilename))))
                            {
                                category.RemoveAt(i); // no view, remove view
                            }
                            else
                            {
                                vd.View = view;
                                // A PDF view takes the overlay for its own page. Any other view
                                // takes the first overlay, if there is one.
                                if (view.ViewType == ProjectViewType.PDF)
                                {
                                    vd.OverlayReference = view.OverlayReferenceList.GetForPage(vd.Page);
                                }
                                else if (view.OverlayReferenceList.Count > 0)
                                {
                                    vd.OverlayReference = view.OverlayReferenceList[0];
                                }
                                // ResolveFilename is only set when an overlay is attached, since
                                // it is used to find files relative to the workbench.
                                if (vd.OverlayReference != null) vd.ResolveFilename = ResolvePath;
                                // The view is registered with its overlay as a related
                                // hierarchical view only when the overlay lists this view's HierID
                                // among its related hierarchies.
                                if ((vd.OverlayReference != null) && (vd.OverlayReference.HasRelatedHierarchy) && (vd.OverlayReference.RelatedHierarchies.Contains(vd.HierID)))
                                {
                                    vd.OverlayReference.RelatedViews.Add(new RelatedHierarchicalViewDetails(vd));
                                }
                            }
                        }
                    }
                }

                // add hierarchies not found in the view categories
                List<EVRALIX.Project.Design.HierData> hiers = new List<EVRALIX.Project.Design.HierData>();
                // Any hierarchy not claimed by a Design view in the loop above gets a new view
                // entry.
                foreach (EVRALIX.Project.Design.HierData hier in Design.HierDataCollection.List)
                {
                    if (!hier.FoundInOldData)
                    {
                        hiers.Add(hier);
                    }
                }
                if (hiers.Count > 0)
                {
                    // New hierarchy views go into the category named "Hierarchy" when it exists.
                    // Otherwise they go into the first category.
                    ViewCategory category = ViewCategories.Get("Hierarchy");
                    if (category == null)
                    {
                        if (ViewCategories.Count == 0)
                        {
                            ViewCategories.Add(new ViewCategory("Hierarchy", 1));
                        }
                        category = ViewCategories[0];
                    }
                    foreach (EVRALIX.Project.Design.HierData hier in hiers)
                    {
                        category.Add(new EVRALIX.Project.Views.ViewDetails(hier));
                    }
                }

            }

            #region Activities to assign item aspects

            // For each item aspect, its item references are checked against the design. The aspect
            // is then added to the Aspects list of every referenced item object, function and
            // failure mode. IDs that find no match are skipped.
            foreach (ItemAspect ia in ItemAspects)
            {
                // make sure the object reference exists
                ia.ItemReferences.Check(Design, ItemAspects, 0);
                foreach (ItemReference itemRef in ia.ItemReferences.List)
                {
                    if (itemRef.ReferenceObject != null)
                    {
                        if (itemRef.ReferenceObject is EVRALIX.Project.Design.IItemObject)
                        {
                            EVRALIX.Project.Design.IItemObject itemObject = itemRef.ReferenceObject as EVRALIX.Project.Design.IItemObject;
                            // add aspect to reference object
                            if (itemObject != null)
                            {
                                (itemObject.Aspects).Add(ia);
                            }
                        }
                    }
                }

                // set function references
                foreach (int reference in ia.FunctionIDs)
                {
                    EVRALIX.Project.Design.Function function = design.Functions.GetById(reference);
                    if (function != null)
                    {
                        (function.Aspects).Add(ia);
                    }
                }

                // set failure mode references
                foreach (int reference in ia.FailureModeIDs)
                {
                    EVRALIX.Project.Design.FailureMode failureMode = design.FailureModes.GetById(reference);
                    if (failureMode != null)
                    {
                        (failureMode.Aspects).Add(ia);
                    }
                }
            }

            #endregion


            // AllViews is rebuilt from scratch, so running this again does not duplicate entries.
            AllViews.Clear(); // clear the list of all views

            // Only the first view, in category order, whose display type is Display keeps it, and
            // later ones are set to Normal. For example, views A (Normal), B (Display) and C
            // (Display) leave B as Display and C as Normal.
            bool foundDisplay = false; // used to determine if there is a display view
            // add the reference of the associated view to the associated item in the design data
            foreach (ViewCategory category in ViewCategories.List)
            {
                // Capacity grows by each category's count ahead of the adds, so the list is not
                // reallocated once per view.
                AllViews.Capacity += category.Count; // prepare for multiple views - avoid redundant reallocations
                using (IEnumerator<EVRALIX.Project.Views.ViewDetails> details = category.GetDetailsEnumerator())
                {
                    while (details.MoveNext())
                    {
                        EVRALIX.Project.Views.ViewDetails vd = details.Current;
                        if (!foundDisplay)
                        {
                            // ensure the first display type is a Display
                            if (vd.DisplayType == EVRALIX.Project.Views.ViewDisplayType.Display)
                                foundDisplay = true;
                        }
                        else if (vd.DisplayType == EVRALIX.Project.Views.ViewDisplayType.Display)
                        {
                            vd.DisplayType = ViewDisplayType.Normal;
                        }
                        if (vd.OverlayReference != null)
                        {
                            // The overlay file is loaded through ResolvePath for every view that
                            // has an overlay reference, whether or not it is a Design view.
                            vd.Overlay = EVRALIX.Project.Overlays.Overlay.LoadFromFile(vd.OverlayReference, ResolvePath(vd.OverlayReference.Filename), this, true);
                            // When the overlay loads, its associations are linked with the item
                            // aspects for the view's hierarchy ID.
                            if (vd.Overlay != null)
                            {
                                foreach (EVRALIX.Project.Overlays.Association assoc in vd.Overlay.Associations)
                                {
                                    foreach (EVRALIX.Project.Design.ItemReference itemRef in assoc.References)
                                    {
                                        vd.Overlay.Associations.AssociateObjectWithItemAspects(Design, ItemAspects, vd.HierID);
                                    }
                                }
                            }
                            // Item references are only rebuilt when the view has none, so existing
                            // references are kept.
                            if (vd.ItemReferences.Count == 0) vd.RebuildItemReferences(this);
                        }
                        // Non-Design views are added to the design's status objects. Each object
                        // referenced by one of their overlay associations gets that association
                        // added to its own list.
                        if (vd.ViewType != ViewDetailsType.Design)
                        {
                            design?.StatusObjects?.Add(vd);
                            if (vd.Overlay != null)
                            {
                                foreach (EVRALIX.Project.Overlays.Association assoc in vd.Overlay.Associations)
                                {
                                    foreach (EVRALIX.Project.Design.ItemReference itemRef in assoc.References)
                                    {
                                        itemRef.ReferenceObject?.Associations.Add(assoc);
                                    }
                                }
                            }
                        }
                        AllViews.Add(vd); // add to the collection of all view objects
                        SortAllViews.SortByNodeID(vd);
                    }
                }
            }
            if (!foundDisplay)
            {
                // no display views found, set first point to display
                EVRALIX.Project.Views.ViewDetails vd = SortAllViews.SortByNodeID(0);
                if (vd != null) vd.DisplayType = EVRALIX.Project.Views.ViewDisplayType.Display;
            }

            // sort views on ID
            AllViews.Sort((EVRALIX.Project.Views.ViewDetails vd1, EVRALIX.Project.Views.ViewDetails vd2) => { return vd1.ID.CompareTo(vd2.ID); });

            if (design != null)
            {
                // Item IDs are rebuilt for every view before any alternate views are built, and
                // alternate views are built only once AllViews is complete and sorted.
                foreach (EVRALIX.Project.Views.ViewDetails vd in AllViews) vd.RebuildItemIDs();

                foreach (EVRALIX.Project.Views.ViewDetails vd in AllViews) vd.RebuildAlternateViews(this);
            }

            // An empty Tests list is filled from the design's tests. Otherwise the saved test
            // details are reconciled with the design.
            if (Tests.Count == 0)
            {

                foreach (EVRALIX.Project.Tests.Test test in design.Tests) Tests.InsertSorted(new EVRALIX.Project.Tests.TestDetails(test), false);

            }
            else
            {
                try
                {
                    // The loop runs backwards to allow RemoveAt. A details entry is removed when
                    // the design has no test with its ID, or when that test is already linked to a
                    // different details object. Otherwise the test and the details are linked both
                    // ways.
                    for (int i = Tests.Count - 1; i >=0; i--)
                    {
                        EVRALIX.Project.Tests.TestDetails details = Tests[i];

                        details.Diagnostic = this;

                        EVRALIX.Project.Tests.Test test = design.Tests.GetById(details.ID);
                        if (test != null)
                        {
                            if (test.TestDetails != null)
                            {
                                if (test.TestDetails != details)
                                {
                                    // should not be here
                                    Tests.RemoveAt(i);
                                }
                                else if (details.Test != test)
                                {
                                    details.Test = test;
                                }
                            }
                            else
                            {
                                details.Test = test;
                                test.TestDetails = details;

                            }
                        }
                        else
                        {
                            // should not be here
                            Tests.RemoveAt(i);
                        }
                    }

                    // add missed tests
                    foreach (EVRALIX.Project.Tests.Test test in design.Tests)
                    {
                        // Tests present in the design but missing from Tests are added with
                        // InsertSorted.
                        if (Tests.GetById(test.ID) == null)
                        {
                            Tests.InsertSorted(new EVRALIX.Project.Tests.TestDetails(test), false);
                        }
                    }

                    // check description sources
                    foreach (EVRALIX.Project.Tests.TestDetails testDetails in Tests)
                    {
                        // When the test and the defaults each have exactly one description source,
                        // the test's source is compared with the default definition. If it
                        // matches, the test's own list is cleared and it uses the default. If not,
                        // it is kept and pointed at the default definition's ID with
                        // UseTestConfiguration off.
                        if ((testDetails.DescriptionSources.Count == 1) && (TestDefaults.DescriptionSources.Count == 1))
                        {
                            EVRALIX.Project.Text.DescriptionSource descriptionSource = testDetails.DescriptionSources[0];
                            EVRALIX.Project.Text.DescriptionSourceDefinition descriptionDefinition = TestDefaults.DescriptionSources[0];
                            // The single default definition is marked as the default before it is
                            // assigned.
                            descriptionDefinition.IsDefault = true;
                            descriptionSource.Definition = descriptionDefinition;
                            if (testDetails.DescriptionSource != null)
                            {
                                testDetails.DescriptionSource.Definition = descriptionDefinition;
                            }
                            if (descriptionSource.MatchesDefinition)
                            {
                                // result matches - use default
                                testDetails.DescriptionSources.Clear();
                                if (testDetails.DescriptionSource != null)
                                {
                                    testDetails.DescriptionSource.Definition = descriptionDefinition;
                                    testDetails.DescriptionSource.ApplyDefinition(descriptionDefinition);
                                }
                            }
                            else
                            {
                                descriptionSource.SourceDefinitionID = descriptionDefinition.ID;
                                descriptionSource.UseTestConfiguration = false;
                                if (testDetails.DescriptionSource != null)
                                {
                                    testDetails.DescriptionSource.Definition = descriptionDefinition;
                                    testDetails.DescriptionSource.SourceDefinitionID = descriptionDefinition.ID;
                                    testDetails.DescriptionSource.UseTestConfiguration = false;
                                }
                            }

                        }
                        else
                        {
                            // In every other case, each source is bound to the defaults definition
                            // whose ID equals its SourceDefinitionID.
                            for (int i = testDetails.DescriptionSources.Count - 1; i >= 0; i--)
                            {
                                EVRALIX.Project.Text.DescriptionSource source = testDetails.DescriptionSources[i];
                                EVRALIX.Project.Text.DescriptionSourceDefinition definition = TestDefaults.DescriptionSources.Find((EVRALIX.Project.Text.DescriptionSourceDefinition ds) => { return ds.ID == source.SourceDefinitionID; });
                                source.Definition = definition;
                            }
                        }

                        // check diagnostic messages associted with test
                        //      there could be messages in the Popup Messages file that don't have a test assigned to it.
                        //      these messages may have been deleted previously
                        //      this code will remove those messages
                        for (int i = testDetails.Messages.Count - 1; i >= 0; i--)
                        {
                            if (PopupMessages.FindById(testDetails.Messages[i]) == null)
                            {
                                testDetails.Messages.RemoveAt(i);
                            }
                        }

                    }
                }
                catch (Exception exp)
                {
                    // Any exception during reconciliation is logged and swallowed. Changes made
                    // before it stay in place, and the steps below still run.
                    ExceptionLogger.Write(exp);
                }
            }

            // Tests are sorted by ID whichever branch ran above.
            Tests.SortByID();

            // Fault groups and subsets are updated only after Tests has been reconciled.
            UpdateFaultGroups(design);
            UpdateAllSubsets();

            foreach (EVRALIX.Project.Diagnostics.DiagnosticStrategy ds in design.DiagnosticStrategies)
            {
                foreach (EVRALIX.Project.Diagnostics.DiagnosticProcedure dp in ds.DiagnosticProcedures.List)
                {
                    // ensure all steps are set for the equivalent test procedure
                    dp.EquivalentSteps.Clear();
                    // EquivalentSteps is cleared before it is filled again, so repeated processing
                    // does not add steps twice.
                    dp.FillTestEquivalents(this);
                }
            }

            // This loop handles procedure entry references with a secondary assignment. With
            // AssignAll, the reference ID becomes the default results ID of every strategy.
            // Otherwise the reference ID is given to the procedures whose ID equals
            // WorkbenchMethodID.
            System.Collections.IEnumerator et = TestResultsConfiguration.TestResultsReferences.GetEnumerator();
            while (et.MoveNext())
            {
                EVRALIX.Project.Tests.Results.TestResultsReference resultsReference = (EVRALIX.Project.Tests.Results.TestResultsReference)et.Current;
                if (resultsReference is EVRALIX.Project.Tests.Results.ProcedureEntryReference)
                {
                    EVRALIX.Project.Tests.Results.ProcedureEntryReference reference = resultsReference as EVRALIX.Project.Tests.Results.ProcedureEntryReference;
                    if (reference.SecondaryAssignment != null)
                    {
                        if (reference.SecondaryAssignment.AssignAll)
                        {
                            // set all defaults
                            foreach (WorkbenchStrategy ws in WorkbenchStrategies) ws.Defaults.DefaultResultsID = reference.ID;
                        }
                        else
                        {
                            bool found = false;
                            foreach (WorkbenchStrategy ws in WorkbenchStrategies)
                            {
                                // The found flag is only checked per strategy. All matching
                                // procedures in the first strategy that has a match are set, and
                                // later strategies are skipped.
                                if (!found)
                                {
                                    foreach (WorkbenchProcedure wp in ws.WorkbenchProcedures)
                                    {
                                        if (wp.ID == reference.SecondaryAssignment.WorkbenchMethodID)
                                        {
                                            found = true;
                                            wp.ResultsReferenceID = reference.ID;
                                        }

                                    }
                                }
                            }
                        }

                    }
                }
                // BuildMatches runs for every results reference, whatever its type, and then once
                // more for the default reference.
                resultsReference.BuildMatches(design);
            }

            TestResultsConfiguration.DefaultReference.BuildMatches(design);

            // check scripts
            ObjectScripts.RemoveEmpty(design);

            // check references
            References.CheckAndCreateDefault(design);
            // Default object and document references are created before the merge below, so the
            // merge also covers them.
            References.CheckDefaultReferences();
            DocumentReferences.CheckAndCreateDefaults(this);

            // Each object reference is merged into the first document reference whose file is the
            // same path by IsSamePath. When there is none, a new document reference with NextID is
            // created. Because it is added to DocumentReferences right away, a later object
            // reference to the same file merges into it. For example, two references to one file
            // produce one document reference.
            System.Collections.IEnumerator objRef = References.GetEnumerator();
            while (objRef.MoveNext())
            {
                EVRALIX.Project.References.ObjectReference reference = (EVRALIX.Project.References.ObjectReference)objRef.Current;
                bool found = false;
                System.Collections.IEnumerator pdfRef = DocumentReferences.GetEnumerator();
                while (pdfRef.MoveNext())
                {
                    EVRALIX.Project.References.DocumentReference docRef = (EVRALIX.Project.References.DocumentReference)pdfRef.Current;
                    if (EVRALIX.Project.Common.PathUtilities.IsSamePath(docRef.Filename, reference.Filename))
                    {
                        found = true;
                        docRef.AddReferenceAndNotify(reference.ReferencedObject, reference.Name, reference.PageTopic, true);
                        break;
                    }
                }
                if (!found)
                {
                    EVRALIX.Project.References.DocumentReference docRef = new EVRALIX.Project.References.DocumentReference(DocumentReferences.NextID, reference.IsLink, reference.Filename, reference.Name, reference.DocumentType);
                    docRef.AddReferenceAndNotify(reference.ReferencedObject, reference.Name, reference.PageTopic, true);
                    DocumentReferences.Add(docRef);
                }
            }
        }
    }
}
