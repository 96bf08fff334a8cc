/*
 * Merges a workbench diagnostic onto a replacement design, or swaps the design in outright, and
 * then saves the workbench. MergeDesign reads the old design from workbenchDiagnostic.Design, maps
 * it onto the new design d by external ID, hierarchy or name, and rewrites each stored ID: views,
 * items, functions, failure modes, fault groups, overlay references, object references, tests and
 * saved results choices. SaveProject makes no such mapping: it drops hierarchy links, turns
 * overlay references into names and rebuilds the tests from the new design. Both paths end the
 * same way: they record a GUID history entry, point the design at the new file, refresh the
 * thumbnail and scripts, issue a new GUID and save. The design is reassigned only after every
 * lookup against the old design is done.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using EVRALIX.Collections;
using EVRALIX.Project;
using EVRALIX.Project.Design;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Views;
using EVRALIX.Project.IDs;
using EVRALIX.Project.Maintenance;
using EVRALIX.Project.Tests;
using EVRALIX.Project.References;
using EVRALIX.Project.Scripting;
using EVRALIX.Workbench.Defaults;
using EVRALIX.Project.Overlays;

namespace EVRALIX.Workbench
{
    internal static class EVRALIXWorkbenchMergeFactory
    {
        /// <summary>
        /// Snapshot of one strategy taken before WorkbenchStrategies is cleared: its ID, its
        /// default results ID and one ProcSave for each procedure. After the strategies are
        /// rebuilt, these results choices are reapplied by matching IDs.
        /// </summary>
        private class StratSave
        {
            public int StratID { get; set; }
            public int ResultsID { get; set; }
            public List<ProcSave> ProcSaves { get; set; }
            public StratSave(WorkbenchStrategy strat)
            {
                StratID = strat.ID;
                // The capacity is preset to the procedure count, since exactly one ProcSave is
                // added per procedure.
                ProcSaves = new List<ProcSave>(strat.WorkbenchProcedures.Count);
                ResultsID = strat.Defaults.DefaultResultsID;
                foreach (WorkbenchProcedure proc in strat.WorkbenchProcedures)
                {
                    ProcSaves.Add(new ProcSave(proc));
                }
            }
        }

        /// <summary>
        /// Snapshot of one procedure's results reference, keyed by the procedure ID and the ID of
        /// the test its design procedure runs.
        /// </summary>
        private class ProcSave
        {
            public int ProcID { get; set; }
            public int ResultsID { get; set; }
            public int TestID { get; set; }

            public ProcSave(WorkbenchProcedure proc)
            {
                ProcID = proc.ID;
                ResultsID = proc.ResultsReferenceID;
                // -1 marks a design procedure with no test. The restore loop only matches
                // procedures whose test is non-null and whose test ID equals this value.
                TestID = ((proc.DesignProcedure.Test != null) ? proc.DesignProcedure.Test.ID : -1);
            }
        }

        /// <summary>
        /// Convenience overload that relocates overlay and object references with
        /// MatchingMethod.ID, which matches only by the stored reference.
        /// </summary>
        public static void MergeDesign(WorkbenchDiagnostic workbenchDiagnostic, ProjectData d)
        {
            MergeDesign(workbenchDiagnostic, d, MatchingMethod.ID);
        }

        /// <summary>
        /// The old design is captured as project from workbenchDiagnostic.Design and stays the
        /// lookup source throughout; d is the incoming design. matchingMethod controls only how
        /// overlay item references and item object references find their new targets.
        /// </summary>
        public static void MergeDesign(WorkbenchDiagnostic workbenchDiagnostic, ProjectData d, MatchingMethod matchingMethod)
        {
            // Stays null unless the workbench has a non-empty GUID and the target file already
            // exists. It is handed to GuidHistory.AddIfValid at the end either way.
            GuidHistoryRecord guidHistoryRecord = null;
            ProjectData project = workbenchDiagnostic.Design;
            // The target path is the parent item's subdirectory plus the old design's file name
            // without its extension and a resource suffix. For example, an old design "Pump.abc"
            // yields "Pump" followed by that suffix.
            string fileFullName = CFileIO.MakeValidFileName(workbenchDiagnostic.ParentItem.FullSubdirectoryPath, Path.GetFileNameWithoutExtension(project.Filename) + StringResolver.GetString(10497));

            Guid guid = workbenchDiagnostic.Guid;
            // The history entry keeps the outgoing GUID, the last write time of the file about to
            // be replaced and a formatted comment with the old design's model and model version.
            if (!Guid.Empty.Equals(guid) && File.Exists(fileFullName))
            {
                DateTime lastWriteTime = File.GetLastWriteTime(fileFullName);
                string comment = string.Format(StringResolver.GetString(10911), project.Model, project.ModelVersion);
                guidHistoryRecord = new GuidHistoryRecord(workbenchDiagnostic.Guid, lastWriteTime, comment);
            }
            // Set the design - don't use the full file name
            workbenchDiagnostic.DesignFile = workbenchDiagnostic.TrimRootPath(fileFullName);
            // The workbench keeps the root-trimmed path, while the new design itself gets the full
            // path.
            d.Filename = fileFullName;

            // Update views
            IDMapList viewIDmapList = new IDMapList();
            // Every new hierarchy starts unflagged. The existing-view pass flags those that
            // already have a view, and the pass at the "Add new views" step creates views for the
            // rest.
            foreach (HierData hier in d.HierDataCollection)
            {
                hier.FoundInOldData = false;
            }

            // Update existing views
            for (int i = workbenchDiagnostic.ViewCategories.Count; --i >= 0; )
            {
                ViewCategory category = workbenchDiagnostic.ViewCategories[i];
                for (int j = category.Count; --j >= 0; )
                {
                    ViewDetails view = category[j];
                    // Only design views are tied to the design's hierarchies. Views of other types
                    // pass through this loop unchanged.
                    if (view.ViewType == ViewDetailsType.Design)
                    {
                        // The view's hierarchy is looked up in the old design, and its Hier_Ext_ID
                        // is the key used to find the counterpart in the new design. A view whose
                        // old hierarchy is unknown is kept as it is.
                        HierData hierData = project.GetHierDataByID(view.HierID);
                        if (hierData == null)
                            continue;

                        int index = d.HierDataCollection.IndexOfKey(hierData.Hier_Ext_ID);
                        HierData new_hierData = d.GetHierDataByID(index);
                        if (new_hierData != null)
                        {
                            // The old-to-new hierarchy mapping is recorded for the later passes
                            // over view HierIDs and overlay related hierarchies. The view then
                            // takes the new hierarchy's ParentID as both its HierID and its ID.
                            viewIDmapList.AddMap(new IDMap(view.HierID, new_hierData.ParentID));
                            view.HierID = new_hierData.ParentID;
                            view.ID = new_hierData.ParentID;
                            view.Name = new_hierData.Name;
                            view.View = new_hierData;
                            // Flagging the hierarchy stops a duplicate view from being added for
                            // it in the next step.
                            new_hierData.FoundInOldData = true;
                        }
                        else
                        {
                            // Design views whose hierarchy has no counterpart in the new design
                            // are deleted.
                            category.RemoveAt(j);
                        }
                    }
                }
            }

            // Add new views
            ViewCategory generalCategory = workbenchDiagnostic.ViewCategories[0];
            foreach (HierData hierData in d.HierDataCollection)
            {
                if (!hierData.FoundInOldData)
                    generalCategory.Add(new ViewDetails(hierData));
            }

            // Update the related hier ids
            foreach (ViewCategory category in workbenchDiagnostic.ViewCategories)
            {
                using (IEnumerator<ViewDetails> views = category.GetDetailsEnumerator())
                {
                    while (views.MoveNext())
                    {
                        ViewDetails view = views.Current;
                        IDMap map = viewIDmapList.FindMapByOldId(view.HierID);
                        if (map != null)
                        {
                            view.HierID = map.NewID;
                        }
                    }
                }
            }

            // Create a easier way of looking up new items
            IDItemMapList newItemMapList = new IDItemMapList();
            foreach (Item newItem in d.Items)
            {
                newItemMapList.AddItem(newItem);
            }

            // Create a easier way of looking up new items
            IDMapList itemExtIDmapList = new IDMapList();
            foreach (Item oldItem in project.Items)
            {
                IDItemMap newItemID = newItemMapList.FindByItem(oldItem);
                if (newItemID != null)
                {
                    itemExtIDmapList.AddMap(new IDMap(oldItem.ID, newItemID.ID));
                }
            }

            // Create a easier way of looking up new functions
            SortedIDHashList newFunctionExtList = new SortedIDHashList();
            foreach (EVRALIX.Project.Design.Function newFunction in d.Functions)
            {
                ID newFunctionID = new ID(newFunction.ExtID, newFunction.ID, newFunction.ExtID.GetHashCode(), newFunction);
                newFunctionExtList.AddID(newFunctionID);
            }

            // Create a map of oldFunction ID's to newFunction ID's
            IDMapList functionMapList = new IDMapList();
            // Each old function with a same-ExtID counterpart gets an ID mapping, and its
            // FaultGroupMessage is carried over onto the new function object.
            foreach (EVRALIX.Project.Design.Function oldFunction in project.Functions)
            {
                ID id = newFunctionExtList.GetIDByExtID(oldFunction.ExtID);
                if (id != null)
                {
                    functionMapList.AddMap(new IDMap(oldFunction.ID, id.Int_ID));
                    if (id.IDObject is EVRALIX.Project.Design.Function newFunction)
                    {
                        newFunction.FaultGroupMessage = oldFunction.FaultGroupMessage;
                    }
                }
            }

            // Create a easier way of looking up new failure modes
            SortedIDHashList newFailureModeExtList = new SortedIDHashList();
            foreach (FailureMode newFailureMode in d.FailureModes)
            {
                ID newFailureModeID = new ID(newFailureMode.ExtID, newFailureMode.ID, newFailureMode.ExtID.GetHashCode(), newFailureMode);
                newFailureModeExtList.AddID(newFailureModeID);
            }

            // Create a map of oldFailureMode ID's to newFailureMode ID's
            IDMapList failureModeMapList = new IDMapList();
            // Old failure modes are mapped to new ones by ExtID, and their FaultGroupMessage is
            // copied onto the matched new failure mode.
            foreach (FailureMode oldFailureMode in project.FailureModes)
            {
                ID id = newFailureModeExtList.GetIDByExtID(oldFailureMode.ExtID);
                if (id != null)
                {
                    failureModeMapList.AddMap(new IDMap(oldFailureMode.ID, id.Int_ID));
                    if (id.IDObject is FailureMode newFailureMode)
                    {
                        newFailureMode.FaultGroupMessage = oldFailureMode.FaultGroupMessage;
                    }
                }
            }

            // Update item aspects
            foreach (ItemAspect itemAspect in workbenchDiagnostic.ItemAspects)
            {
                UpdateRootFailuresLists(itemAspect.FunctionIDs, functionMapList);
                UpdateRootFailuresLists(itemAspect.FailureModeIDs, failureModeMapList);
            }

            // Update Fault Groups
            using (IEnumerator<EVRALIX.Project.Maintenance.FaultGroup> faultGroups = workbenchDiagnostic.FaultGroups.GetFaultGroupEnumerator())
            {
                while (faultGroups.MoveNext())
                {
                    EVRALIX.Project.Maintenance.FaultGroup fg = faultGroups.Current;
                    UpdateRootFailuresLists(fg.RepairItems, itemExtIDmapList);
                    UpdateRootFailuresLists(fg.RootFunction_IDs, functionMapList);
                    UpdateRootFailuresLists(fg.RootFailureMode_IDs, failureModeMapList);
                    fg.RecalculateHashCode();
                }
            }

            // Update fault group hashlist
            foreach (FaultGroupRepairItemHashList list in workbenchDiagnostic.RepairItemFaultGroups)
            {
                UpdateRootFailuresLists(list.RepairItems, itemExtIDmapList);
            }

            // Update references to items and the research items.
            foreach (object view in workbenchDiagnostic.Views)
            {
                ProjectView pv = (ProjectView)view;
                foreach (OverlayReference overlayReference in pv.OverlayReferenceList)
                {
                    // Now update the related hier IDs
                    bool success = true;
                    foreach (RelatedHierarchy relatedHier in overlayReference.RelatedHierarchies)
                    {
                        success = false;
                        IDMap newIDMap = viewIDmapList.FindMapByOldId(relatedHier.HierID);
                        if (newIDMap != null)
                        {
                            relatedHier.HierID = newIDMap.NewID;
                            success = true;
                            break;
                        }
                        if (!success)
                        {
                            break;
                        }
                    }
                    // Related hierarchies are disposed and cleared. Each related view is removed
                    // from AllViews before it is disposed, then the list is cleared.
                    if (!success)
                    {
                        foreach (RelatedHierarchy relatedHier in overlayReference.RelatedHierarchies)
                        {
                            relatedHier.Dispose();
                        }
                        overlayReference.RelatedHierarchies.Clear();
                        foreach (RelatedHierarchicalViewDetails relatedView in overlayReference.RelatedViews)
                        {
                            workbenchDiagnostic.AllViews.Remove(relatedView.ViewDetails);
                            relatedView.ViewDetails.Dispose();
                        }
                        overlayReference.RelatedViews.Clear();
                    }
                }

                // Delete if overlay not found
                for (int j = pv.OverlayReferenceList.Count; --j >= 0; )
                {
                    OverlayReference overlayReference = pv.OverlayReferenceList[j];
                    string fileOverlayName = workbenchDiagnostic.ResolvePath(overlayReference.Filename);
                    if (!File.Exists(fileOverlayName))
                    {
                        pv.OverlayReferenceList.RemoveAt(j);
                        continue;
                    }
                    Overlay overlay = Overlay.Load(overlayReference, fileOverlayName, workbenchDiagnostic);
                    if (overlay == null)
                    {
                        pv.OverlayReferenceList.RemoveAt(j);
                        continue;
                    }

                    // Update references
                    bool overlayOK = false;
                    // Set all the localised item references
                    ProjectData oldProject = workbenchDiagnostic.Design;
                    IReferenceObject oldItem = null;
                    IReferenceObject newLocalisedObject = null;
                    // Each item reference is relocated. ID looks only in the new design by
                    // reference. IDEnhancedName tries the reference first and falls back to the
                    // name. IDEnhancedHierarchy tries the name first and falls back to the
                    // reference. HierarchyWithNameReset uses the name only.
                    foreach (Association association in overlay.Associations)
                    {
                        foreach (ItemReference reference in association.References)
                        {
                            newLocalisedObject = null;
                            oldItem = null;
                            // Reference types other than ItemObject, Item and ItemAspect leave
                            // newLocalisedObject null, so SetReference receives null for them.
                            if (reference.ItemType == ItemReferenceType.ItemObject || reference.ItemType == ItemReferenceType.Item)
                            {
                                // The old object is found in the old design by the same reference.
                                // The name-based matching needs it because it compares names, not
                                // IDs.
                                oldItem = oldProject.FindItemByReference(reference);

                                switch (matchingMethod)
                                {
                                    case MatchingMethod.ID:
                                        newLocalisedObject = d.FindItemByReference(reference);
                                        break;
                                    case MatchingMethod.IDEnhancedName:
                                        newLocalisedObject = d.FindItemByReference(reference);
                                        if (newLocalisedObject == null)
                                            NameMatching(oldItem, d, out newLocalisedObject);
                                        break;
                                    case MatchingMethod.IDEnhancedHierarchy:
                                        NameMatching(oldItem, d, out newLocalisedObject);
                                        if (newLocalisedObject == null)
                                            newLocalisedObject = d.FindItemByReference(reference);
                                        break;
                                    case MatchingMethod.HierarchyWithNameReset:
                                        NameMatching(oldItem, d, out newLocalisedObject);
                                        break;
                                }

                            }
                            else if (reference.ItemType == ItemReferenceType.ItemAspect)
                            {
                                // An item aspect lives in the workbench rather than the design, so
                                // its reference is not relocated: it keeps pointing at the same
                                // aspect.
                                oldItem = workbenchDiagnostic.ItemAspects.GetByID(reference.express_ID);
                                newLocalisedObject = oldItem;
                            }
                            // When no match was found, the reference is set to null.
                            reference.SetReference(newLocalisedObject);
                        }
                        // overlayOK becomes true if RemoveBrokenReferences returns true for any
                        // association, and only then is the overlay written back.
                        overlayOK |= association.RemoveBrokenReferences();
                    }
                    if (overlayOK)
                        overlay.Save(false, true);
                }
            }

            // Update references to items 
            for (int i = workbenchDiagnostic.References.Count; --i >= 0; )
            {
                ObjectReference reference = workbenchDiagnostic.References[i];
                if (reference.ReferenceType == ReferenceObject.Test)
                {
                    if (d.Tests.FindTestById(reference.eXpress_ID) != null)
                        workbenchDiagnostic.References.RemoveAt(i);
                    continue;
                }
                if (reference.ReferenceType != ReferenceObject.Item)
                    continue;

                IItemObject newItemObject = null;

                // Get the item out of the old project
                IItemObject oldItemObject = project.FindObjectByReference(reference);
                switch (matchingMethod)
                {
                    case MatchingMethod.ID:
                        newItemObject = d.FindObjectByReference(reference);
                        break;
                    case MatchingMethod.IDEnhancedName:
                        newItemObject = d.FindObjectByReference(reference);
                        if (newItemObject == null && oldItemObject != null)
                            NameMatching2(oldItemObject, d, out newItemObject);
                        break;
                    case MatchingMethod.IDEnhancedHierarchy:
                        NameMatching2(oldItemObject, d, out newItemObject);
                        if (newItemObject == null)
                            newItemObject = d.FindObjectByReference(reference);
                        break;
                    case MatchingMethod.HierarchyWithNameReset:
                        NameMatching2(oldItemObject, d, out newItemObject);
                        break;
                }

                // Get the new reference object
                if (newItemObject != null)
                {
                    // Update the reference
                    reference.BindItem(newItemObject);
                }
                else
                {
                    // No new reference participates in this object, remove the reference
                    workbenchDiagnostic.References.RemoveAt(i);
                }

            }

            // Backup existing workbenchstrategies
            List<StratSave> stratSaves = new List<StratSave>();
            foreach (WorkbenchStrategy workbenchStrategy in workbenchDiagnostic.WorkbenchStrategies)
            {
                stratSaves.Add(new StratSave(workbenchStrategy));
            }

            // OK, we're ready to re-generate the procedures
            workbenchDiagnostic.WorkbenchStrategies.Clear();
            workbenchDiagnostic.UpdateFaultGroups(d);
            // Now update the tests to link to the new design.
            SortedTestProcedureExtIDHashList tphl = new SortedTestProcedureExtIDHashList();
            tphl.AddRange(d.TestProcedures);

            // Runs backwards for RemoveAt. Test details without a test or procedure are kept
            // unchanged. The others are matched first by procedure ExtID, taking the new test
            // whose ID equals the matched procedure's ID, then by the old test's name.
            for (int i = workbenchDiagnostic.Tests.Count; --i >= 0; )
            {
                TestDetails testDetails = workbenchDiagnostic.Tests[i];
                TestProcedure testProcedure = null;
                if (testDetails.Test != null && testDetails.Test.Procedure != null)
                    testProcedure = testDetails.Test.Procedure;
                // Set the new test in the procedure
                if (testProcedure != null)
                {
                    TestProcedure newTestProcedure = tphl.FindByExtId(testProcedure.String_Ext_ID);
                    Test newTest = null;
                    // Try an simple linkup
                    if (newTestProcedure != null)
                    {
                        newTest = d.Tests.GetByID(newTestProcedure.ID);
                    }
                    // Try merging in tests by test ID
                    if (newTest == null)
                    {
                        // The fallback looks up the old test by the details' ID in the old design,
                        // which is why it must run before the ID is overwritten below.
                        Test oldTest = workbenchDiagnostic.Design.Tests.GetByID(testDetails.ID);
                        if (oldTest != null)
                        {
                            TestGroup oldTestGroup = workbenchDiagnostic.Design.TestGroups.GetByID(oldTest.TestGroup_ID);

                            // Try by named match
                            newTest = d.Tests.GetByName(oldTest.Name);

                            // Compare the ext ids of the test groups
                            if (newTest != null)
                            {
                                TestGroup newTestGroup = d.TestGroups.GetByID(newTest.TestGroup_ID);
                                // A name match is rejected only when both test groups exist and
                                // their Ext_IDs differ. For example, "Leak check" in group G1
                                // against "Leak check" in group G2 yields null, while a missing
                                // group on either side keeps the match.
                                if (oldTestGroup != null && newTestGroup != null)
                                {
                                    if (!string.Equals(oldTestGroup.Ext_ID, newTestGroup.Ext_ID))
                                        newTest = null;
                                }
                            }
                        }
                    }

                    // The details take the new test's ID, and the new test points back to them.
                    // That back link is what the next pass checks.
                    if (newTest != null)
                        testDetails.ID = newTest.ID;

                    if (newTest != null)
                    {
                        newTest.TestDetails = testDetails;
                    }
                    // Otherwise delete
                    else
                    {
                        // Details whose test cannot be found in the new design are deleted.
                        workbenchDiagnostic.Tests.RemoveAt(i);
                    }
                }
            }

            // Finally, make sure there are "TestDetails" for all available tests
            workbenchDiagnostic.Tests.ClearHashTable();
            // Every new test that no surviving details claimed gets fresh details, so each test in
            // d ends up with exactly one TestDetails from this method.
            for (int i = d.Tests.Count - 1; i >= 0; i--)
            {
                Test newTest = d.Tests[i];
                if (newTest.TestDetails == null)
                {
                    workbenchDiagnostic.Tests.Add(new TestDetails(newTest));
                }
            }

            // Restores the saved results. A strategy gets its default results ID back by StratID.
            // A procedure gets its results back only if the procedure ID and the test ID both
            // match, so procedure 7 saved with test 12 is restored only if procedure 7 still runs
            // test 12.
            foreach (EVRALIXWorkbenchMergeFactory.StratSave stratSave in stratSaves)
            {
                WorkbenchStrategy workbenchStrategy = workbenchDiagnostic.WorkbenchStrategies.GetByID(stratSave.StratID);
                // Find the default results ID
                if (workbenchStrategy != null)
                {
                    workbenchStrategy.Defaults.DefaultResultsID = stratSave.ResultsID;
                    foreach (EVRALIXWorkbenchMergeFactory.ProcSave procSave in stratSave.ProcSaves)
                    {
                        foreach(WorkbenchProcedure procedure in workbenchStrategy.WorkbenchProcedures)
                        {
                            if (procedure.DesignProcedure != null && procedure.DesignProcedure.Test != null && procedure.ID == procSave.ProcID && procedure.DesignProcedure.Test.ID == procSave.TestID)
                            {
                                procedure.ResultsReferenceID = procSave.ResultsID;
                                break;
                            }
                        }
                    }
                }
            }

            // Set the design
            if (!ReferenceEquals(workbenchDiagnostic.Design, d))
                workbenchDiagnostic.Design = d;

            // A failure here is shown to the user in a message box, and the merge still goes on to
            // save.
            try
            {
                d.ResetWebOptionsAndSetFilename(fileFullName, false, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), StringResolver.GetString(10811), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            // Thumbnail and scripts are refreshed against the new design before the workbench is
            // saved.
            workbenchDiagnostic.GenerateThumbnail();
            workbenchDiagnostic.ObjectScripts.UpdateScriptsAgainstProject(d);
            workbenchDiagnostic.GuidHistory.AddIfValid(guidHistoryRecord);
            // A new GUID is issued after the old one is put into the history, so the next merge or
            // save records this state.
            workbenchDiagnostic.Guid = Guid.NewGuid();
            workbenchDiagnostic.Save(false, true);
        }

        /// <summary>
        /// Name-only lookup in the new design for an item or item object. An Item is matched by
        /// item name. An ItemObject is matched by its parent item's name and then by the first
        /// object with the same name under that parent. Any other input, including null, yields
        /// null.
        /// </summary>
        private static void NameMatching2(IItemObject oldItemObject, ProjectData newDesign, out IItemObject newItemObject)
        {
            if (oldItemObject is Item)
            {
                newItemObject = newDesign.Items.GetByName(oldItemObject.Name);
            }
            else if (oldItemObject is ItemObject)
            {
                Item oldParent = ((ItemObject)oldItemObject).ParentItem;
                // oldParent is dereferenced here, so an ItemObject whose ParentItem is null
                // throws.
                Item newParent = newDesign.Items.GetByName(oldParent.Name);
                if (newParent != null)
                {
                    newItemObject = null;
                    foreach (ItemObject candidate in newParent.Objects)
                    {
                        if (string.Equals(candidate.Name, oldItemObject.Name))
                        {
                            newItemObject = candidate;
                            return;
                        }
                    }
                }
                else
                {
                    newItemObject = null;
                }
            }
            else
            {
                newItemObject = null;
            }
        }

        /// <summary>
        /// The same name-based matching as NameMatching2, but for overlay IReferenceObject values.
        /// It returns the new Item, or the first same-named ItemObject under the same-named parent,
        /// and null otherwise.
        /// </summary>
        private static void NameMatching(IReferenceObject oldItem, ProjectData newDesign, out IReferenceObject newItem)
        {
            if (oldItem is Item)
            {
                newItem = newDesign.Items.GetByName(oldItem.Name);
            }
            else if (oldItem is ItemObject)
            {
                Item oldParent = ((ItemObject)oldItem).ParentItem;
                Item newParent = newDesign.Items.GetByName(oldParent.Name);
                if (newParent != null)
                {
                    newItem = null;
                    foreach (ItemObject candidate in newParent.Objects)
                    {
                        if (string.Equals(candidate.Name, oldItem.Name))
                        {
                            newItem = candidate;
                            return;
                        }
                    }
                }
                else
                {
                    newItem = null;
                }
            }
            else
            {
                newItem = null;
            }
        }

        /// <summary>
        /// Remaps fault group repair items to new items that have the same eXpressID and HierID,
        /// then clears the workbench's fault groups and hash. It rebuilds fault groups from every
        /// maintenance-procedure step in the new design's strategies, using the defaults of the
        /// first strategy and procedure.
        /// </summary>
        private static void UpdateFaultGroups(WorkbenchDiagnostic diagnostic, ProjectData oldDesign, ProjectData newDesign)
        {
            // Keep track of all the new fault groups
            FaultGroupCollection newFaultGroups = new FaultGroupCollection();

            // The current groups are copied into a sorted collection first, because the source
            // collection is cleared right after.
            using (IEnumerator<EVRALIX.Project.Maintenance.FaultGroup> faultGroups = diagnostic.FaultGroups.GetFaultGroupEnumerator())
            {
                while (faultGroups.MoveNext())
                {
                    newFaultGroups.InsertSorted(faultGroups.Current);
                }
            }
            diagnostic.FaultGroups.Clear();

            using (IEnumerator<EVRALIX.Project.Maintenance.FaultGroup> faultGroups = newFaultGroups.GetFaultGroupEnumerator())
            {
                while (faultGroups.MoveNext())
                {
                    EVRALIX.Project.Maintenance.FaultGroup fg = faultGroups.Current;
                    SortedIntList repairItems;
                    repairItems = new SortedIntList();

                    // Check all repair item references, have to find the new project item for the old project item
                    foreach (int itemID in fg.RepairItems)
                    {
                        // The repair item
                        Item oldItem = oldDesign.Items.GetByID(itemID);
                        if (oldItem == null)
                            continue;

                        // Find it in the newDesign
                        Item newItem = null;
                        foreach (Item item in newDesign.Items)
                        {
                            if (item.eXpressID == oldItem.eXpressID && item.HierID == oldItem.HierID)
                            {
                                newItem = item;
                                break;
                            }
                        }
                        if (newItem == null)
                            continue;

                        // Finally add its ID
                        repairItems.Add(newItem.ID);
                    }

                    // Clear old list
                    fg.RepairItems.Clear();

                    // Add in all the new items
                    fg.RepairItems.AddRange(repairItems);
                }
            }
            diagnostic.FaultGroups.Clear();

            diagnostic.FaultGroupHash.ClearGroups();

            // Create the new defaults object
            DiagnosticDefaults defaults = null;
            // The defaults come from the workbench entries for the new design's first strategy and
            // first procedure. They stay null when no workbench procedure matches.
            WorkbenchStrategy workbenchStrategy = diagnostic.WorkbenchStrategies.FindStrategyFor(newDesign.FirstStrategy);
            WorkbenchProcedure newWorkbenchProcedure = workbenchStrategy.WorkbenchProcedures.FindByDiagnostic(newDesign.FirstProcedure);
            if (newWorkbenchProcedure != null)
            {
                // A procedure flagged to use strategy defaults takes the strategy's defaults.
                // Otherwise it uses its own.
                if (newWorkbenchProcedure.UseStrategyDefaults && workbenchStrategy != null)
                    defaults = workbenchStrategy.Defaults;
                else
                    defaults = newWorkbenchProcedure.Defaults;
            }

            // Start validating all the fault groups
            FaultGroupHashListCollection newFaultGroupHashList = new FaultGroupHashListCollection();
            // A fresh collection replaces the sorted copy, which is no longer needed once the
            // repair items have been remapped.
            newFaultGroups = new FaultGroupCollection();
            foreach (DiagnosticStrategy strategy in newDesign.DiagnosticStrategies)
            {
                foreach (DiagnosticProcedure procedure in strategy.DiagnosticProcedures)
                {
                    // Each procedure's fault group list is rebuilt from scratch from its steps.
                    procedure.FaultGroups.Clear();
                    foreach (DiagnosticStep step in procedure.DiagnosticSteps)
                    {
                        // Only steps that execute a maintenance procedure produce fault groups,
                        // and a step whose maintenance procedure is missing from the new design is
                        // skipped.
                        if (step.Execution.ExecutionKind != ExecutionType.MaintenanceProcedure)
                            continue;

                        // Get the execution object
                        MaintenanceProcedureExecution execution = (MaintenanceProcedureExecution)step.Execution;
                        MaintenanceProcedure newMP = newDesign.FindMaintenanceProcedureByID(execution.ID);

                        if (newMP == null)
                            continue;

                        FaultGroupLocation location = new FaultGroupLocation(strategy, procedure, step);
                        EVRALIX.Project.Maintenance.FaultGroup faultGroup = newFaultGroups.AddFaultGroupWithDefaults(location, newDesign, step, defaults);

                        // Add it to the hash
                        newFaultGroupHashList.AddFaultGroup(faultGroup);
                        // A zero hash code is treated as not yet computed and is recalculated
                        // after the group has been added to the hash list.
                        if (faultGroup.FaultGroupHashCode == 0)
                            faultGroup.RecalculateHashCode();

                        // Mark this procedure as having found a fault group.
                        faultGroup.FoundFaultGroup = true;
                        // A second location for the same step is added to the group, besides the
                        // one passed in when the group was created.
                        faultGroup.Locations.Add(new FaultGroupLocation(strategy, procedure, step));
                        procedure.FaultGroups.InsertSorted(faultGroup);

                        step.SetFaultGroup(faultGroup);
                    }
                }
            }
        }

        /// <summary>
        /// Rewrites an ID list in place through an old-to-new map: every mapped ID is replaced by
        /// its new ID and unmapped IDs are dropped. For example, [3, 8] with only 3→11 mapped
        /// becomes [11], and an empty list stays empty.
        /// </summary>
        private static void UpdateRootFailuresLists(SortedIntList failureIDs, IDMapList mapList)
        {
            SortedIntList sortedIntList;
            SortedIntList newIDs = new SortedIntList();
            foreach (int failureID in failureIDs)
            {
                IDMap idMap = mapList.FindMapByOldId(failureID);
                if (idMap == null)
                {
                    continue;
                }
                newIDs.Add(idMap.NewID);
            }
            // The list is cleared and refilled rather than replaced, so the item aspect or fault
            // group that owns it keeps the same list object.
            failureIDs.Clear();
            sortedIntList = newIDs;

            failureIDs.AddRange(sortedIntList);
        }

        /// <summary>
        /// Installs newDesign without remapping old IDs. Overlay hierarchy links are dropped and
        /// item references become name-based. Tests are rebuilt from newDesign, and no results
        /// choices from old strategies are carried over.
        /// </summary>
        public static void SaveProject(WorkbenchDiagnostic diag, ProjectData newDesign)
        {
            GuidHistoryRecord guidHistoryRecord = null;
            ProjectData designs = diag.Design;
            // The file name is built like the one in MergeDesign but with a different resource
            // suffix. History is recorded under the same conditions: a non-empty GUID and an
            // existing file.
            string designFileName = CFileIO.MakeValidFileName(diag.ParentItem.FullSubdirectoryPath, Path.GetFileNameWithoutExtension(designs.Filename) + StringResolver.GetString(16359));
            Guid guid = diag.Guid;
            if (!Guid.Empty.Equals(guid) && File.Exists(designFileName))
            {
                guidHistoryRecord = new GuidHistoryRecord(diag.Guid, File.GetLastWriteTime(designFileName), string.Format(StringResolver.GetString(15170), designs.Model, designs.ModelVersion));
            }
            diag.DesignFile = diag.TrimRootPath(designFileName);
            newDesign.Filename = designFileName;
            // Every overlay reference loses its related hierarchies and related views, whether or
            // not they could be matched. Related views are removed from AllViews before they are
            // disposed.
            foreach (object view in diag.Views)
            {
                ProjectView viewDetails = (ProjectView)view;
                foreach (OverlayReference overlayReference in viewDetails.OverlayReferenceList)
                {
                    foreach (RelatedHierarchy relatedHierarchy in overlayReference.RelatedHierarchies)
                    {
                        relatedHierarchy.Dispose();
                    }
                    overlayReference.RelatedHierarchies.Clear();
                    foreach (RelatedHierarchicalViewDetails relatedView in overlayReference.RelatedViews)
                    {
                        diag.AllViews.Remove(relatedView.ViewDetails);
                        relatedView.ViewDetails.Dispose();
                    }
                    overlayReference.RelatedViews.Clear();
                }
                // Delete if overlay not found
                for (int j = viewDetails.OverlayReferenceList.Count; --j >= 0; )
                {
                    OverlayReference overlayReference = viewDetails.OverlayReferenceList[j];
                    string fileOverlayName = diag.ResolvePath(overlayReference.Filename);
                    if (!File.Exists(fileOverlayName))
                    {
                        viewDetails.OverlayReferenceList.RemoveAt(j);
                        continue;
                    }
                    Overlay overlay = Overlay.Load(overlayReference, fileOverlayName, diag);
                    if (overlay == null)
                    {
                        viewDetails.OverlayReferenceList.RemoveAt(j);
                        continue;
                    }

                    // Clearing the association name and converting the references to names lets
                    // them be matched against the new design by name rather than by old ID.
                    foreach (Association association in overlay.Associations)
                    {
                        // Remove the name
                        association.Name = "";
                        // Now update the ID's to names
                        association.References.UpdateReferenceNames();
                    }
                }
            }

            // Reorders the object references instead of rebinding them, as MergeDesign does.
            diag.References.ReorderTheReferences();

            // Update tests and procedures
            diag.WorkbenchStrategies.Clear();
            diag.UpdateFaultGroups(newDesign);
            // The existing test details are discarded. Iterating backwards adds one new
            // TestDetails per test in newDesign, in reverse order of its list.
            diag.Tests.Clear();
            for (int i = newDesign.Tests.Count; --i >= 0; )
            {
                Test t = newDesign.Tests[i];
                diag.Tests.Add(new TestDetails(t));
            }

            // assing the design
            diag.Design = newDesign;
            // Errors are shown in a message box, and the save still runs afterwards.
            try
            {
                newDesign.ResetWebOptionsAndSetFilename(designFileName, false, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), StringResolver.GetString(13434), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }

            diag.GenerateThumbnail();
            diag.ObjectScripts.UpdateScriptsAgainstProject(newDesign);
            diag.GuidHistory.AddIfValid(guidHistoryRecord);
            diag.Guid = Guid.NewGuid();
            diag.Save(false, true);
        }

        /// <summary>
        /// Pairs an ID and a name with a list of scripts. The parameterless constructor leaves
        /// Scripts null, while the other starts the list with one script and an empty name.
        /// </summary>
        private class ScritedObjectList : IID
        {
            public int ID { get; set; }
            public string Name { get; set; }
            public List<ObjectScript> Scripts { get; private set; }
            public ScritedObjectList()
            {
            }

            public ScritedObjectList(int id, ObjectScript script) : this()
            {
                Scripts = new List<ObjectScript>();
                Name = string.Empty;
                ID = id;
                Scripts.Add(script);
            }
        }

        /// <summary>
        /// Pairs an ID and a name with two sorted fault group lists, one for old groups and one for
        /// new groups.
        /// </summary>
        private class FailureList : IID
        {
            public int ID { get; set; }
            public int ParentStrategy { get; private set; }
            public int ParentProcedure { get; private set; }
            public string Name { get; set; }
            public SortedIIDListBase<EVRALIX.Project.Maintenance.FaultGroup> OldFaultGroups { get; private set; }
            public SortedIIDListBase<EVRALIX.Project.Maintenance.FaultGroup> NewFaultGroups { get; private set; }
            public FailureList()
            {
            }
            /// <summary>
            /// Both lists are created, and the given group goes into the old list or the new list
            /// according to isOld.
            /// </summary>
            public FailureList(int id, EVRALIX.Project.Maintenance.FaultGroup fg, bool isOld)
            {
                ID = id;
                Name = string.Empty;
                OldFaultGroups = new SortedIIDListBase<EVRALIX.Project.Maintenance.FaultGroup>();
                NewFaultGroups = new SortedIIDListBase<EVRALIX.Project.Maintenance.FaultGroup>();
                if (isOld)
                {
                    OldFaultGroups.Add(fg);
                }
                else
                {
                    NewFaultGroups.Add(fg);
                }
            }
        }
    }
}
