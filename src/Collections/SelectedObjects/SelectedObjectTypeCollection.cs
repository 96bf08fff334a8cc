/*
 * Keeps a sorted, duplicate-free set of SelectedObjectType values that describes which kinds of
 * objects a selection contains. AddObjectTypes maps one selected object to its kind through a
 * chain of type checks. For design items it walks down into their ports, functions, failure modes
 * and schematic objects through AddItemTypes and AddItemObjectTypes. Every path ends in Add, which
 * keeps the list ordered by the enum's integer value so that insertions and lookups can use binary
 * search. Clear empties the set so the instance can be filled again, and HasTypes, FirstType and
 * enumeration read the result.
 */
using System;
using System.Collections.Generic;
using EVRALIX.Project;
using EVRALIX.Project.Design;
using EVRALIX.Project.IDs;
using EVRALIX.Workbench.PopupMessages;
using EVRALIX.Project.References;
using EVRALIX.Workbench.Reports;
using EVRALIX.Project.Tests.Results;
using EVRALIX.DataConverters.ATEasyCDN;
using EVRALIX.DataConverters.DependencyMatrix;
using EVRALIX.DataConverters.DASH;
using EVRALIX.Project.Views;
using EVRALIX.Project.Overlays;
using EVRALIX.Project.Scripting;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Maintenance;
using EVRALIX.Authoring;
using EVRALIX.Project.Info;

namespace EVRALIX.Collections.SelectedObjects
{
    internal class SelectedObjectTypeCollection : IEnumerable<SelectedObjectType>
    {
        #region Private Fields

        /// <summary>
        /// Sorted ascending by integer value with no repeats. Only Add inserts into it, so that
        /// order holds as long as nothing else writes to the list.
        /// </summary>
        private List<SelectedObjectType> _list;

        #endregion Private Fields

        #region Public Constructors

        public SelectedObjectTypeCollection()
        {
            _list = new List<SelectedObjectType>();
        }

        #endregion Public Constructors

        #region Public Properties

        public bool HasTypes
        {
            get { return _list.Count > 0; }
        }

        /// <summary>
        /// Because the list is sorted, this is the type with the smallest integer value, not the
        /// one added first. An empty set gives SelectedObjectType.None.
        /// </summary>
        public SelectedObjectType FirstType
        {
            get
            {
                if (_list.Count > 0)
                    return _list[0];

                return SelectedObjectType.None;
            }
        }

        #endregion Public Properties

        #region Methods

        public void Clear()
        {
            _list.Clear();
        }

        /// <summary>
        /// A lower-bound binary search: the loop ends with low at the first index whose value is
        /// not below the new one, which is either the equal entry already present or the insertion
        /// point. For entries with integer values 2, 5 and 9, adding 7 ends with low at 2 and
        /// inserts before 9, while adding 5 stops at index 1 and returns false. The method returns
        /// true only when the set grew.
        /// </summary>
        public bool Add(SelectedObjectType type)
        {
            int low, high, mid, intType;

            low = 0;
            high = _list.Count;
            intType = (int)type;

            while (low < high)
            {
                // Taking low plus half the span avoids the overflow that (low + high) / 2 could
                // reach.
                mid = low + ((high - low) / 2);

                if ((int)_list[mid] < intType)
                    low = mid + 1;
                else
                    high = mid;
            }

            // If low equals Count, every entry is smaller than the new value, so it is appended at
            // the end.
            if (low < _list.Count)
            {
                if (_list[low] == type)
                    return false;
                else
                    _list.Insert(low, type);
            }
            else
                _list.Add(type);

            return true;
        }

        /// <summary>
        /// Runs the same lower-bound search as Add but changes nothing. It returns true when the
        /// slot found is past the end or holds a different value, so an empty set reports every
        /// type as not present.
        /// </summary>
        public bool IsNotPresent(SelectedObjectType type)
        {
            int low, high, mid, intType;

            low = 0;
            high = _list.Count;
            intType = (int)type;

            while (low < high)
            {
                mid = low + ((high - low) / 2);

                if ((int)_list[mid] < intType)
                    low = mid + 1;
                else
                    high = mid;
            }

            if (low < _list.Count)
                return _list[low] != type;

            return true;
        }

        /// <summary>
        /// Adds the kinds for every item of a design, plus one collection kind each for test groups
        /// and tests when there are any.
        /// </summary>
        private void AddDesign(ProjectData design)
        {
            foreach (EVRALIX.Project.Design.Item item in design.Items)
                AddItemTypes(item);
            
            if (design.TestGroups.Count > 0)
                Add(SelectedObjectType.TestGroupCollection);

            if (design.Tests.Count > 0)
                Add(SelectedObjectType.TestCollection);
        }

        /// <summary>
        /// Component is added unconditionally, even for an item with no ports, functions or
        /// objects.
        /// </summary>
        private void AddItemTypes(EVRALIX.Project.Design.Item item)
        {
            Add(SelectedObjectType.Component);

            // The body runs at most once: with one or more ports it adds Port and breaks, and with
            // zero ports c is 0, so the loop never starts. An item with a hundred ports therefore
            // still adds a single Port entry, and Add would drop repeats anyway.
            for (int i = 1, c = item.Ports.Count; i <= c; i++)
            {
                Add(SelectedObjectType.Port);
                break;
            }

            if (item.Functions.Count > 0)
                Add(SelectedObjectType.Function);

            if (item.FailureModes.Count > 0)
                Add(SelectedObjectType.FailureMode);

            // Schematic objects are walked only when the item holds at least one of them. With
            // zero objects, no SchematicComponent entry comes from this item.
            if (item.Objects.Count > 0)
            {
                foreach (EVRALIX.Project.Design.ItemObject itemObject in item.Objects)
                    AddItemObjectTypes(itemObject);
            }
        }

        /// <summary>
        /// Adds the kinds for one schematic object. Its functions and failure modes are detected
        /// through its ID lists rather than through object collections.
        /// </summary>
        private void AddItemObjectTypes(ItemObject itemObject)
        {
            // SchematicComponent is added for every object walked, whether or not the object has
            // ports or IDs.
            Add(SelectedObjectType.SchematicComponent);

            for (int i = 1, c = itemObject.Ports.Count; i <= c; i++)
            {
                Add(SelectedObjectType.Port);
                break;
            }

            if (itemObject.FunctionIDs.Count > 0)
                Add(SelectedObjectType.Function);

            if (itemObject.FailureModeIDs.Count > 0)
                Add(SelectedObjectType.FailureMode);
        }

        #endregion Methods

        #region Public Methods

        /// <summary>
        /// The first matching check wins and returns, so the order of the checks decides the kind
        /// for an object that passes more than one test. A null or unrecognised object adds
        /// nothing.
        /// </summary>
        public void AddObjectTypes(object selected)
        {
            if (selected is AuthoringProject)
            {
                Add(SelectedObjectType.DesignReferences);
                return;
            }

            if (selected is ItemReference)
            {
                Add(SelectedObjectType.ItemReference);
                return;
            }

            // Component is added even when the list is empty; each item in it then contributes its
            // own kinds through AddItemTypes.
            if (selected is SortedIIDList<Item>)
            {
                Add(SelectedObjectType.Component);

                foreach (Item item in (selected as SortedIIDList<Item>))
                    AddItemTypes(item);

                return;
            }

            if (selected is ProjectItem)
            {
                Add(SelectedObjectType.DesignItem);
                return;
            }

            // Both items and schematic objects pass this check. An item is expanded into its child
            // kinds, while a schematic object adds only SchematicComponent and not its ports or
            // IDs. Any other implementer adds nothing and skips all the checks below.
            if (selected is IItemObject)
            {
                if (selected is Item)
                {
                    AddItemTypes((Item)selected);
                    return;
                }

                if (selected is ItemObject)
                {
                    Add(SelectedObjectType.SchematicComponent);
                    return;
                }

                return;
            }

            if (selected is Port)
            {
                Add(SelectedObjectType.Port);
                return;
            }

            if (selected is Function)
            {
                Add(SelectedObjectType.Function);
                return;
            }

            if (selected is FailureMode)
            {
                Add(SelectedObjectType.FailureMode);
                return;
            }

            if (selected is ItemAspectCollection)
            {
                Add(SelectedObjectType.ItemAspectCollection);
                return;
            }

            if (selected is ItemAspect)
            {
                Add(SelectedObjectType.ItemAspect);
                return;
            }

            if (selected is AspectReference)
            {
                Add(SelectedObjectType.ItemAspectReference);
                return;
            }

            // A single test group is reported as the collection kind, the same kind AddDesign uses
            // for a design's test groups.
            if (selected is TestGroup)
            {
                Add(SelectedObjectType.TestGroupCollection);
                return;
            }

            // A single test's details are likewise reported as TestCollection.
            if (selected is TestDetails)
            {
                Add(SelectedObjectType.TestCollection);
                return;
            }

            if (selected is TestDetailsCollection)
            {
                Add(SelectedObjectType.TestCategoryCollection);
                return;
            }

            if (selected is Net)
            {
                Add(SelectedObjectType.Net);
                return;
            }

            if (selected is FaultGroup)
            {
                Add(SelectedObjectType.Fault);
                return;
            }

            if (selected is Message)
            {
                Add(SelectedObjectType.Message);
                return;
            }

            if (selected is MessagesCollection)
            {
                Add(SelectedObjectType.MessageCollection);
                return;
            }

            if (selected is MessageSet)
            {
                Add(SelectedObjectType.MessageSet);
                return;
            }

            if (selected is DocumentReferenceCollection)
            {
                Add(SelectedObjectType.DocumentReferenceList);
                return;
            }

            if (selected is DocumentReference)
            {
                Add(SelectedObjectType.DocumentReference);
                return;
            }

            if (selected is TestResultsReference)
            {
                Add(SelectedObjectType.InformationSheets);
                return;
            }

            if (selected is ATEasyCDNConverter)
            {
                Add(SelectedObjectType.ATEasyCDN);
                return;
            }

            if (selected is DependencyMatrixConverter)
            {
                Add(SelectedObjectType.DependencyMatrix);
                return;
            }

            if (selected is DASHConverter)
            {
                Add(SelectedObjectType.DASH);
                return;
            }

            if (selected is ViewCategoryList)
            {
                Add(SelectedObjectType.ViewCategoryList);
                return;
            }

            if (selected is ViewCategory)
            {
                Add(SelectedObjectType.ViewCategory);
                return;
            }

            if (selected is ViewDetails)
            {
                Add(SelectedObjectType.ViewReference);
                return;
            }

            if (selected is OverlayReference)
            {
                Add(SelectedObjectType.OverlayReference);
                return;
            }

            if (selected is InfoDesignCollection)
            {
                Add(SelectedObjectType.InfoDesignList);
                return;
            }

            if (selected is InfoDesign)
            {
                Add(SelectedObjectType.InfoDesign);
                return;
            }

            // This runs before the ReportConfigurationCollection check, so an object that matches
            // both is reported as a ReportTemplate.
            if (selected is IReportConfiguration)
            {
                Add(SelectedObjectType.ReportTemplate);
                return;
            }

            if (selected is ReportConfigurationCollection)
            {
                Add(SelectedObjectType.ReportTemplateCollection);
                return;
            }

            if (selected is LayoutList)
            {
                Add(SelectedObjectType.LayoutList);
                return;
            }

            if (selected is ViewPanelLayout)
            {
                Add(SelectedObjectType.LayoutTemplate);
                return;
            }

            if (selected is ProjectView)
            {
                Add(SelectedObjectType.View);
                return;
            }

            if (selected is FolderObject)
            {
                Add(SelectedObjectType.Folder);
                return;
            }

            // Every file object is reported as Image. This is the last check, so any other type
            // falls through and adds nothing.
            if (selected is FileObject)
            {
                Add(SelectedObjectType.Image);
            }
        }

        /// <summary>
        /// Yields values in ascending integer order. An Add that inserts, or a Clear, during
        /// enumeration makes the List enumerator throw InvalidOperationException on the next step.
        /// </summary>
        public IEnumerator<SelectedObjectType> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        /// <summary>
        /// This is the non-generic form that IEnumerable requires, and it hands out the same list
        /// enumerator.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion Public Methods
    }
}
