/*
 * Recolours design objects so that a selected test's nets, locations, stimuli and fail/pass
 * coverage, or a set of diagnostic statuses, show up in the drawing. SetTestColors is the entry
 * point for tests. It first calls SetDesignColorsToGray, then runs each step in turn, and each
 * step runs only when its colour label's visibility is not the enum default. Coverage colouring
 * collects IDs into the shared coverageIDs list by recursive walks over object and item parents
 * and over function parent/child links, and only then paints them. The three status setters write
 * a status and colour onto items, objects and associations, and they share one rule for when an
 * association's existing status is replaced.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using EVRALIX.Collections;
using EVRALIX.Project.Design;
using EVRALIX.Project.Design.nets;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Types;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project
{
    public sealed partial class ProjectData
        : IDSISerializer, IDisposable, IXmlReader, IXmlReaderPreProcess,
            IXmlReaderPostProcessing, IDSIEmbeddedSerializer
    {
        /// <summary>
        /// Walks statusList from last to first, treating each entry as an item ID. The status and
        /// colour are applied to the item's appearance or to its objects' appearances, and then to
        /// every association of the item.
        /// </summary>
        private void SetStatusColor(List<int> statusList, ObjectStatus status, Color statusColor)
        {
            int i;
            int j;
            Item item;
            ObjectAppearance APP;
            i = statusList.Count;
            while (--i >= 0)
            {
                item = Items.GetItem(statusList[i]);
                // With two or more objects, only the objects' non-null appearances change and
                // item.Appearance is left untouched. With one object or none, the item's own
                // appearance is used instead.
                if (item.Objects.Count > 1)
                {
                    j = item.Objects.Count;
                    while (--j >= 0)
                    {
                        if (item.Objects[j].Appearance != null)
                        {
                            APP = item.Objects[j].Appearance;
                            APP.ForegroundColor = statusColor;
                            APP.ObjectStatus = status;
                        }
                    }
                }
                else
                {
                    APP = item.Appearance;
                    if (APP != null)
                    {
                        APP.ForegroundColor = statusColor;
                        APP.ObjectStatus = status;
                    }
                }
                foreach (Overlays.Association a in item.Associations)
                {
                    // An association is overwritten unconditionally when the new status equals one
                    // of the four values read from ResourceArrays. Otherwise it is overwritten
                    // only when its current status byte is greater than the new one, so the lower
                    // byte wins. For example, an association at 5 takes a new status of 3 but
                    // keeps 5 when the new status is 7.
                    if ((byte)status == ResourceArrays.GetInt32Element(48) || (byte)status == ResourceArrays.GetInt32Element(49) ||
                       (byte)status == ResourceArrays.GetInt32Element(28) || (byte)status == ResourceArrays.GetInt32Element(25))
                    {
                        a.FillColor = statusColor;
                        a.ObjectStatus = status;
                    }
                    else if ((byte)a.ObjectStatus > (byte)status)
                    {
                        a.FillColor = statusColor;
                        a.ObjectStatus = status;
                    }
                }
            }
        }

        /// <summary>
        /// Applies the same association rule as SetStatusColor to every aspect of the function
        /// named by each root failure's SuspectID. Item and object appearances are not touched
        /// here.
        /// </summary>
        private void SetFunctionStatusColor(Diagnostics.RootFailureCollection statusList, ObjectStatus status,
            Color statusColor)
        {
            int i = statusList.Count;
            while (--i >= 0)
            {
                foreach (ItemAspect a in
                    Functions.GetFunction(statusList[i].SuspectID).Aspects)
                {
                    foreach (Overlays.Association asc in a.Associations)
                    {
                        if ((byte)status == ResourceArrays.GetInt32Element(48) || (byte)status == ResourceArrays.GetInt32Element(49) ||
                           (byte)status == ResourceArrays.GetInt32Element(28) || (byte)status == ResourceArrays.GetInt32Element(25))
                        {
                            asc.FillColor = statusColor;
                            asc.ObjectStatus = status;
                        }
                        else if ((byte)asc.ObjectStatus > (byte)status)
                        {
                            asc.FillColor = statusColor;
                            asc.ObjectStatus = status;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same walk as SetFunctionStatusColor, except each SuspectID is resolved through
        /// FailureModes instead of Functions.
        /// </summary>
        private void SetFailureModeStatusColor(Diagnostics.RootFailureCollection statusList, ObjectStatus status, Color statusColor)
        {
            int i = statusList.Count;
            while (--i >= 0)
            {
                foreach (ItemAspect a in
                    FailureModes.GetFunction(statusList[i].SuspectID).Aspects)
                {
                    foreach (Overlays.Association assoc in a.Associations)
                    {
                        if ((byte)status == ResourceArrays.GetInt32Element(48) || (byte)status == ResourceArrays.GetInt32Element(49) ||
                           (byte)status == ResourceArrays.GetInt32Element(28) || (byte)status == ResourceArrays.GetInt32Element(25))
                        {
                            assoc.FillColor = statusColor;
                            assoc.ObjectStatus = status;
                        }
                        else if ((byte)assoc.ObjectStatus > (byte)status)
                        {
                            assoc.FillColor = statusColor;
                            assoc.ObjectStatus = status;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A null coverage returns before coverageIDs is cleared, so the list keeps whatever the
        /// previous call left in it. Only colours are written here, and ObjectStatus is left
        /// unchanged.
        /// </summary>
        private void SetCoverageItemColors(Coverage coverage, Color coverageColor)
        {
            if (coverage == null)
                return;
            coverageIDs.Clear();
            int i;
            Item item;
            ItemObject itemObject;
            // Each failure mode contributes its parent item object and that object's whole
            // ancestor chain, through AddItemToCoverageIDs.
            i = coverage.TestFailureMode_IDs.Count;
            while (--i >= 0)
            {
                IItemObject fmDesignObject =
                    FailureModes.GetFunction(coverage.TestFailureMode_IDs[i]).ParentItemObject;
                AddItemToCoverageIDs(fmDesignObject);
            }
            i = coverage.TestFunction_IDs.Count;
            while (--i >= 0)
            {
                AddFunctionIDs(
                    Functions.GetFunction(coverage.TestFunction_IDs[i]));
            }
            // Each collected ID is tried as an item first. Only when no item with an appearance is
            // found is the same ID looked up as an object, so an item without an appearance falls
            // through to the object lookup.
            i = coverageIDs.Count;
            while (--i >= 0)
            {
                item = Items.GetItem(coverageIDs[i]);
                if (item != null)
                {
                    if (item.Appearance != null)
                    {
                        item.Appearance.ForegroundColor = coverageColor;
                        foreach (Overlays.Association a in item.Associations)
                        {
                            a.FillColor = coverageColor;
                        }
                        continue;
                    }
                }
                itemObject = Objects.GetObject(coverageIDs[i]);
                if (itemObject != null)
                {
                    if (itemObject.Appearance != null)
                    {
                        itemObject.Appearance.ForegroundColor = coverageColor;
                        foreach (Overlays.Association a in itemObject.Associations)
                        {
                            a.FillColor = coverageColor;
                        }
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// Adds the ID and then recurses up two parent links. Parent_Object_ID is followed only
        /// when it is nonzero, and Parent_Item_ID is skipped when it equals element 64 of
        /// ResourceArrays. Recursion stops on a null lookup.
        /// </summary>
        private void AddItemToCoverageIDs(IItemObject designObject)
        {
            if (designObject == null)
                return;
            coverageIDs.Add(designObject.ID);
            if (designObject.Parent_Object_ID != 0)
            {
                AddItemToCoverageIDs(Objects.GetObject(designObject.Parent_Object_ID));
            }
            if (designObject.Parent_Item_ID == ResourceArrays.GetInt32Element(64))
                return;
            AddItemToCoverageIDs(Items.GetItem(designObject.Parent_Item_ID));
        }

        /// <summary>
        /// Starting call: there is no function to skip (0), and the walk spreads both up to parents
        /// and down to children.
        /// </summary>
        private void AddFunctionIDs(Function function)
        {
            AddFunctionIDs(function, 0, true, true);
        }

        /// <summary>
        /// Each visited function adds its parent item object's chain and then recurses. Upward
        /// calls pass seekChildren=false and downward calls pass seekParents=false, so each branch
        /// keeps one direction and never turns back. For example, a call on B, whose parent is A,
        /// visits A with parents only and B's children with children only. ignoreFunction is the
        /// function just left, and it is skipped among parents. A function with no ParentItemObject
        /// returns at once and is not walked past.
        /// </summary>
        private void AddFunctionIDs(Function function, int ignoreFunction,
            bool seekParents, bool seekChildren)
        {
            SortedIntList parents;
            int i;
            IItemObject parentMostItemObject = function.ParentItemObject;
            if (parentMostItemObject == null)
                return;
            AddItemToCoverageIDs(parentMostItemObject);
            parents = function.Parent_IDs;
            if (seekParents)
            {
                i = parents.Count;
                while (--i >= 0)
                {
                    if (parents[i] != ignoreFunction)
                    {
                        AddFunctionIDs(Functions.GetFunction(parents[i]), function.ID, true, false);
                    }
                }
            }
            if (!seekChildren)
                return;
            int functionID = function.ID;
            // Children are found by scanning every function for functionID in its Parent_IDs, so
            // each downward step is linear in Functions.Count.
            i = Functions.Count;
            while (--i >= 0)
            {
                if (Functions.List[i].Parent_IDs.Contains(functionID))
                {
                    AddFunctionIDs(Functions.List[i], functionID, false, true);
                }
            }
        }

        /// <summary>
        /// With a null test, SetDesignColorsToGray is called with true and nothing else runs. Each
        /// label looked up below must exist in TestCoverage_Labels, because the result of Find is
        /// dereferenced directly. Steps run in a fixed order, so later ones overwrite earlier
        /// colours.
        /// </summary>
        internal void SetTestColors(Test test)
        {
            SortedIntList nets;
            int i;
            if (test == null)
            {
                SetDesignColorsToGray(true);
                return;
            }
            SetDesignColorsToGray(false);
            TestAppearance APP = test.Appearance;
            if (APP == null)
                return;
            // Any visibility other than the enum default switches a step on. Here it switches
            // related nets to the view type read from element 2.
            if (ColorLabels.TestCoverage_Labels.Find(cl =>
                cl.Label == "RelatedNets").StatusVisibility !=
               default(ColorLabelStatusVisibility))
            {
                nets = APP.RelatedNets;
                i = nets.Count;
                while (--i >= 0)
                {
                    Net net = Nets.GetNet(nets[i]);
                    if (net != null)
                    {
                        net.Appearance.ViewType = (NetViewType)
                            ResourceArrays.GetInt32Element(2);
                    }
                }
            }
            SetTestLocationsAndStimuli(test, ColorLabels.TestCoverage_Labels);
            if (ColorLabels.TestCoverage_Labels.Find(cl =>
                cl.Label == "CanDetect").StatusVisibility !=
               default(ColorLabelStatusVisibility))
            {
                // Fail coverage is painted before pass coverage. An item or object in both
                // therefore ends up with the Covered colour.
                SetCoverageItemColors(
                test.FailCoverage,
                EVRALIX.Draw.DefaultColors.Interference);
            }
            // A default visibility on "Undetectable" returns before pass coverage is painted.
            if (ColorLabels.TestCoverage_Labels.Find(cl =>
                cl.Label == "Undetectable").StatusVisibility ==
               default(ColorLabelStatusVisibility))
            {
                return;
            }
            SetCoverageItemColors(
                test.PassCoverage,
                EVRALIX.Draw.DefaultColors.Covered);
        }

        /// <summary>
        /// Location and stimulus visibility are read from Diagnostic_Labels ("CandidateBoards" and
        /// "P2P Faults"), not from the passed labelVisibility collection.
        /// </summary>
        private void SetTestLocationsAndStimuli(Test test, ColorLabelCollection labelVisibility)
        {
            LocationType ltype;
            int i;
            if (test == null)
                return;
            ColorLabelStatusVisibility detectVis = ColorLabels.Diagnostic_Labels.Find(cl =>
                cl.Label == "CandidateBoards").StatusVisibility;
            if (detectVis != default(ColorLabelStatusVisibility))
            {
                List<Location> locations = test.Locations;
                if (locations != null)
                {
                    // Locations are walked from last to first, and each kind is resolved in its
                    // own collection. IDs that resolve to null are skipped, and kinds without a
                    // case are ignored.
                    i = locations.Count;
                    while (--i >= 0)
                    {
                        Location loc = locations[i];
                        ltype = loc.Kind;
                        switch (ltype)
                        {
                            case LocationType.IoObject:
                                IoObject ioloc = IoObjects.GetIoObject(loc.ID);
                                if (ioloc == null)
                                {
                                    break;
                                }
                                SetLocationColor(ioloc, EVRALIX.Draw.DefaultColors.Location);
                                break;

                            case LocationType.Item:
                                Item item = Items.GetItem(loc.ID);
                                if (item == null)
                                {
                                    break;
                                }
                                SetLocationColor(item, EVRALIX.Draw.DefaultColors.Location);
                                break;

                            case LocationType.ItemObject:
                                ItemObject itemObject = Objects.GetObject(loc.ID);
                                if (itemObject == null)
                                {
                                    break;
                                }
                                SetLocationColor(itemObject, EVRALIX.Draw.DefaultColors.Location);
                                break;

                            // Net locations are not coloured. They change view type to element 18
                            // of ResourceArrays, and only when the net has an appearance.
                            case LocationType.Net:
                                Net netLoc = Nets.GetNet(loc.ID);
                                if (netLoc != null)
                                {
                                    if (netLoc.Appearance != null)
                                    {
                                        netLoc.Appearance.ViewType = (NetViewType)
                                            ResourceArrays.GetInt32Element(18);
                                    }
                                }
                                break;
                        }
                    }
                }
            }
            if (ColorLabels.Diagnostic_Labels.Find(cl =>
                cl.Label == "P2P Faults").StatusVisibility !=
               default(ColorLabelStatusVisibility))
            {
                if (test.Appearance != null)
                {
                    if (test.Appearance.Stimuli != null)
                    {
                        // Stimuli are painted after locations, so an IoObject that is both a
                        // location and a stimulus keeps the Stimuli colour.
                        SortedIntList stimuli = test.Appearance.Stimuli;
                        i = stimuli.Count;
                        while (--i >= 0)
                        {
                            IoObject io = IoObjects.GetIoObject(stimuli[i]);
                            if (io != null)
                            {
                                SetLocationColor(io, EVRALIX.Draw.DefaultColors.Stimuli);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the colour and also sets the status to element 25, one of the four values the
        /// status setters treat as an unconditional overwrite. A non-null object must have a
        /// non-null Appearance, because it is dereferenced without a check.
        /// </summary>
        private void SetLocationColor(FunctionalObject fobject, Color LocationColor)
        {
            if (fobject == null)
                return;
            fobject.Appearance.ForegroundColor = LocationColor;
            fobject.Appearance.ObjectStatus = (ObjectStatus)ResourceArrays.GetInt32Element(25);
        }
    }
}
