/*
 * Keeps an ordered, duplicate-free list of GridContentsType values in step with boolean flags, one
 * flag per value. Each Has* setter, when its value actually changes, inserts or removes its enum
 * value through AddTypeIfAbsent or RemoveType. Both methods binary-search the list, so it stays
 * sorted ascending by the enum's underlying numbers. InitializeFlags empties the list and sets
 * every flag to false, and the constructor calls it once the list exists. Enumerating the
 * collection walks the list directly, so callers see the selected types in ascending enum order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace EVRALIX.Collections.SelectedObjects
{
    using Controls.GridView;

    public class SelectedObjectGridContextTypeCollection : IEnumerable<GridContentsType>
    {
        // ReSharper disable once InconsistentNaming
        private List<GridContentsType> _list;
        /// <summary>
        /// Each flag records the last value given to its Has* property. The flags and the list
        /// agree only while changes go through those properties or InitializeFlags, because direct
        /// calls to AddTypeIfAbsent or RemoveType change the list alone.
        /// </summary>
        private bool _hasObjects;
        private bool _hasIoObjects;
        private bool _hasFunctions;
        private bool _hasFailureModes;
        private bool _hasPorts;
        private bool _hasNets;
        private bool _hasTestGroups;
        private bool _hasTestDetails;
        private bool _hasTests;
        private bool _hasMaintenanceProcedures;
        private bool _hasViewCategories;
        private bool _hasViewDetails;
        private bool _hasOverlayReferences;
        private bool _hasViewPanelLayouts;
        private bool _hasRepairItemFaultGroups;
        private bool _hasRootFailureFaultGroups;
        private bool _hasDocumentReferences;
        private bool _hasTestResultReferences;
        private bool _hasReportConfigurations;
        private bool _hasInfoDesigns;
        private bool _hasDependencyMatrixConverters;
        private bool _hasMessages;

        /// <summary>
        /// Every Has* property below follows this same pattern, differing only in its backing field
        /// and the GridContentsType value it adds or removes.
        /// </summary>
        public bool HasObjects
        {
            get { return _hasObjects; }
            set
            {
                // Returning early when the value is unchanged skips the list search. It also means
                // that if the type was removed through RemoveType while the flag stayed true,
                // assigning true again will not put it back.
                if (_hasObjects == value) return;
                _hasObjects = value;
                // The field is written before the list is changed, so the getter already reports
                // the new value while AddTypeIfAbsent or RemoveType runs, including inside an
                // override of either virtual method.
                if (_hasObjects) AddTypeIfAbsent(GridContentsType.Object);
                else RemoveType(GridContentsType.Object);
            }
        }

        public bool HasIoObjects
        {
            get { return _hasIoObjects; }
            set
            {
                if (_hasIoObjects == value) return;
                _hasIoObjects = value;
                if (_hasIoObjects) AddTypeIfAbsent(GridContentsType.IOObject);
                else RemoveType(GridContentsType.IOObject);
            }
        }

        public bool HasFunctions
        {
            get { return _hasFunctions; }
            set
            {
                if (_hasFunctions == value) return;
                _hasFunctions = value;
                if (_hasFunctions) AddTypeIfAbsent(GridContentsType.Function);
                else RemoveType(GridContentsType.Function);
            }
        }

        public bool HasFailureModes
        {
            get { return _hasFailureModes; }
            set
            {
                if (_hasFailureModes == value) return;
                _hasFailureModes = value;
                if (_hasFailureModes) AddTypeIfAbsent(GridContentsType.FailureMode);
                else RemoveType(GridContentsType.FailureMode);
            }
        }

        public bool HasPorts
        {
            get { return _hasPorts; }
            set
            {
                if (_hasPorts == value) return;
                _hasPorts = value;
                if (_hasPorts) AddTypeIfAbsent(GridContentsType.Port);
                else RemoveType(GridContentsType.Port);
            }
        }

        public bool HasNets
        {
            get { return _hasNets; }
            set
            {
                if (_hasNets == value) return;
                _hasNets = value;
                if (_hasNets) AddTypeIfAbsent(GridContentsType.Net);
                else RemoveType(GridContentsType.Net);
            }
        }

        public bool HasTestGroups
        {
            get { return _hasTestGroups; }
            set
            {
                if (_hasTestGroups == value) return;
                _hasTestGroups = value;
                if (_hasTestGroups) AddTypeIfAbsent(GridContentsType.TestGroup);
                else RemoveType(GridContentsType.TestGroup);
            }
        }

        public bool HasTestDetails
        {
            get { return _hasTestDetails; }
            set
            {
                if (_hasTestDetails == value) return;
                _hasTestDetails = value;
                if (_hasTestDetails) AddTypeIfAbsent(GridContentsType.TestDetail);
                else RemoveType(GridContentsType.TestDetail);
            }
        }
        public bool HasTests
        {
            get { return _hasTests; }
            set
            {
                if (_hasTests == value) return;
                _hasTests = value;
                if (_hasTests) AddTypeIfAbsent(GridContentsType.Test);
                else RemoveType(GridContentsType.Test);
            }
        }

        public bool HasMaintenanceProcedures
        {
            get { return _hasMaintenanceProcedures; }
            set
            {
                if (_hasMaintenanceProcedures == value) return;
                _hasMaintenanceProcedures = value;
                if (_hasMaintenanceProcedures) AddTypeIfAbsent(GridContentsType.MaintenanceProcedure);
                else RemoveType(GridContentsType.MaintenanceProcedure);
            }
        }

        public bool HasViewCategories
        {
            get { return _hasViewCategories; }
            set
            {
                if (_hasViewCategories == value) return;
                _hasViewCategories = value;
                if (_hasViewCategories) AddTypeIfAbsent(GridContentsType.ViewCategory);
                else RemoveType(GridContentsType.ViewCategory);
            }
        }

        public bool HasViewDetails
        {
            get { return _hasViewDetails; }
            set
            {
                if (_hasViewDetails == value) return;
                _hasViewDetails = value;
                if (_hasViewDetails) AddTypeIfAbsent(GridContentsType.ViewDetail);
                else RemoveType(GridContentsType.ViewDetail);
            }
        }

        public bool HasOverlayReferences
        {
            get { return _hasOverlayReferences; }
            set
            {
                if (_hasOverlayReferences == value) return;
                _hasOverlayReferences = value;
                if (_hasOverlayReferences) AddTypeIfAbsent(GridContentsType.OverlayReference);
                else RemoveType(GridContentsType.OverlayReference);
            }
        }

        public bool HasViewPanelLayouts
        {
            get { return _hasViewPanelLayouts; }
            set
            {
                if (_hasViewPanelLayouts == value) return;
                _hasViewPanelLayouts = value;
                if (_hasViewPanelLayouts) AddTypeIfAbsent(GridContentsType.ViewPanelLayout);
                else RemoveType(GridContentsType.ViewPanelLayout);
            }
        }

        public bool HasRepairItemFaultGroups
        {
            get { return _hasRepairItemFaultGroups; }
            set
            {
                if (_hasRepairItemFaultGroups == value) return;
                _hasRepairItemFaultGroups = value;
                if (_hasRepairItemFaultGroups) AddTypeIfAbsent(GridContentsType.RepairItemFaultGroup);
                else RemoveType(GridContentsType.RepairItemFaultGroup);
            }
        }

        public bool HasRootFailureFaultGroups
        {
            get { return _hasRootFailureFaultGroups; }
            set
            {
                if (_hasRootFailureFaultGroups == value) return;
                _hasRootFailureFaultGroups = value;
                if (_hasRootFailureFaultGroups) AddTypeIfAbsent(GridContentsType.RootFailureFaultGroup);
                else RemoveType(GridContentsType.RootFailureFaultGroup);
            }
        }

        public bool HasDocumentReferences
        {
            get { return _hasDocumentReferences; }
            set
            {
                if (_hasDocumentReferences == value) return;
                _hasDocumentReferences = value;
                if (_hasDocumentReferences) AddTypeIfAbsent(GridContentsType.DocumentReference);
                else RemoveType(GridContentsType.DocumentReference);
            }
        }

        public bool HasTestResultReferences
        {
            get { return _hasTestResultReferences; }
            set
            {
                if (_hasTestResultReferences == value) return;
                _hasTestResultReferences = value;
                if (_hasTestResultReferences) AddTypeIfAbsent(GridContentsType.TestResultReference);
                else RemoveType(GridContentsType.TestResultReference);
            }
        }

        public bool HasReportConfigurations
        {
            get { return _hasReportConfigurations; }
            set
            {
                if (_hasReportConfigurations == value) return;
                _hasReportConfigurations = value;
                if (_hasReportConfigurations) AddTypeIfAbsent(GridContentsType.ReportConfiguration);
                else RemoveType(GridContentsType.ReportConfiguration);
            }
        }

        public bool HasInfoDesigns
        {
            get { return _hasInfoDesigns; }
            set
            {
                if (_hasInfoDesigns == value) return;
                _hasInfoDesigns = value;
                if (_hasInfoDesigns) AddTypeIfAbsent(GridContentsType.InfoDesign);
                else RemoveType(GridContentsType.InfoDesign);
            }
        }

        public bool HasDependencyMatrixConverters
        {
            get { return _hasDependencyMatrixConverters; }
            set
            {
                if (_hasDependencyMatrixConverters == value) return;
                _hasDependencyMatrixConverters = value;
                if (_hasDependencyMatrixConverters) AddTypeIfAbsent(GridContentsType.DependencyMatrixConverter);
                else RemoveType(GridContentsType.DependencyMatrixConverter);
            }
        }
        public bool HasMessages
        {
            get { return _hasMessages; }
            set
            {
                if (_hasMessages == value) return;
                _hasMessages = value;
                if (_hasMessages) AddTypeIfAbsent(GridContentsType.Message);
                else RemoveType(GridContentsType.Message);
            }
        }

        #region Has Functions

        /// <summary>
        /// True as soon as the list holds any entry, which counts types added through direct
        /// AddTypeIfAbsent calls even when no flag is set.
        /// </summary>
        public bool HasTypes
        {
            get { return _list.Count > 0; }
        }

        #endregion

        public SelectedObjectGridContextTypeCollection()
        {
            // ReSharper disable once ArrangeObjectCreationWhenTypeEvident
            _list = new List<GridContentsType>();
            // Must run after the list is created, since its first step calls Clear on the list and
            // would throw NullReferenceException on a null field.
            InitializeFlags();
        }

        public void InitializeFlags()
        {
            // The list is cleared separately because the flags below are written through their
            // fields, bypassing the setters that would otherwise remove each type one by one.
            _list.Clear();

            // The chained assignment sets all twenty-two flags to false in one statement; a new
            // flag must be added here too, or it keeps a stale true after a reset.
            _hasObjects = _hasIoObjects = _hasFunctions = _hasFailureModes = _hasPorts = _hasNets = _hasTests = _hasViewCategories = _hasViewDetails = _hasOverlayReferences = _hasTestDetails = _hasTestGroups = _hasViewPanelLayouts = _hasRepairItemFaultGroups = _hasRootFailureFaultGroups = _hasDocumentReferences = _hasTestResultReferences = _hasReportConfigurations = _hasInfoDesigns = _hasMessages = _hasMaintenanceProcedures = _hasDependencyMatrixConverters = false;
        }

        /// <summary>
        /// Runs a lower-bound binary search for the first index whose value is not less than
        /// contentsType. It returns false if that slot already holds the value; otherwise it
        /// inserts there and returns true. The list must already be sorted ascending for this to
        /// work, which holds while every insertion comes through this method.
        /// </summary>
        public virtual bool AddTypeIfAbsent(GridContentsType contentsType)
        {
            // ReSharper disable once ConvertToConstant.Local
            // ReSharper disable once NotAccessedVariable
            var lowerIndex = default(int);
            // ReSharper disable once NotAccessedVariable
            var upperIndex = default(int);

            int index;
            lowerIndex = 0;
            // upperIndex is exclusive, so the search range is [lowerIndex, upperIndex), and an
            // empty list skips the loop with lowerIndex 0.
            upperIndex = _list.Count;
            while (lowerIndex < upperIndex)
            {
                // Example: a list with underlying values 1, 4, 7 and a new value 5. The range
                // [0,3) gives index 1; 4 < 5, so lower becomes 2. The range [2,3) gives index 2; 7
                // is not less than 5, so upper becomes 2. The loop ends with lowerIndex 2.
                index = lowerIndex + (upperIndex - lowerIndex) / 2;
                if (_list[index] < contentsType) lowerIndex = index + 1;
                else upperIndex = index;
            }
            // In the example, slot 2 holds 7, not 5, so there is no duplicate and 5 is inserted at
            // index 2, giving 1, 4, 5, 7. Adding 4 instead would end at index 1, find 4 there and
            // return false.
            if (lowerIndex < _list.Count && _list[lowerIndex] == contentsType) return false;
            // lowerIndex equal to Count means every existing value is smaller, so the new value
            // goes at the end.
            if (lowerIndex >= _list.Count) _list.Add(contentsType);
            else _list.Insert(lowerIndex, contentsType);
            return true;
        }

        /// <summary>
        /// Uses the same lower-bound search as AddTypeIfAbsent, so it also relies on the list being
        /// sorted; returns true only when an entry was actually removed.
        /// </summary>
        public virtual bool RemoveType(GridContentsType contentsType)
        {
            // ReSharper disable once ConvertToConstant.Local
            // ReSharper disable once NotAccessedVariable
            var lowerIndex = default(int);
            // ReSharper disable once NotAccessedVariable
            var upperIndex = default(int);

            int index;
            lowerIndex = 0;
            upperIndex = _list.Count;
            while (lowerIndex < upperIndex)
            {
                index = lowerIndex + (upperIndex - lowerIndex) / 2;
                if (_list[index] < contentsType) lowerIndex = index + 1;
                else upperIndex = index;
            }
            // The value is absent when the search lands past the end or on a larger value. For 1,
            // 4, 7 and a request to remove 5, the search stops at index 2, which holds 7, so
            // nothing is removed and false comes back.
            if (lowerIndex >= _list.Count || _list[lowerIndex] != contentsType) return false;
            _list.RemoveAt(lowerIndex);
            return true;
        }

        /// <summary>
        /// Hands out the list's own enumerator. Setting a flag that changes the list, or calling
        /// InitializeFlags, during a foreach makes the next step throw InvalidOperationException.
        /// </summary>
        public IEnumerator<GridContentsType> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            // The non-generic path yields the same sequence as the generic one, boxing each enum
            // value as it is read.
            return _list.GetEnumerator();
        }
    }
}
