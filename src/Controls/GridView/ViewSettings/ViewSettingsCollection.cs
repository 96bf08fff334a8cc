/*
 * Holds one view-settings object per grid contents type, kept sorted by that type so that lookups
 * can binary-search instead of scanning. The constructor builds and sorts the fixed set.
 * FindByContentsType and the private Add both locate the lower-bound position of a type, and Add
 * inserts there only when that type is absent. Enumeration yields the settings in ascending
 * contents-type order.
 */
using System;
using System.Collections.Generic;

namespace EVRALIX.Controls.GridView.ViewSettings
{
    class ViewSettingsCollection : IEnumerable<AbstractViewSettings>
    {
        /// <summary>
        /// Kept sorted ascending by ContentsType, because both binary searches depend on that
        /// order.
        /// </summary>
        private List<AbstractViewSettings> _list;

        public ViewSettingsCollection()
        {
            _list = new List<AbstractViewSettings>();
            _list.Add(new OverlayViewSettings());
            _list.Add(new TestDetailsViewSettings());
            _list.Add(new ViewPanelLayoutViewSettings());
            _list.Add(new RepairItemGroupViewSettings());
            _list.Add(new RootFailureFaultGroupViewSettings());
            _list.Add(new ReportConfigurationViewSettings());
            _list.Add(new ReportConfigurationViewSettings());
            _list.Add(new TestViewSettings());
            _list.Add(new MessageViewSettings());
            _list.Add(new FailureModeViewSettings());
            _list.Add(new MaintenanceProcedureViewSettings());
            _list.Add(new ObjectViewSettings());
            _list.Add(new TestGroupViewSettings());
            _list.Add(new ViewDetailsViewSettings());
            _list.Add(new ViewCategoryViewSettings());
            _list.Add(new PortViewSettings());
            _list.Add(new NetViewSettings());
            _list.Add(new FunctionViewSettings());
            // This sort sets the order the searches assume, since the additions above are not
            // relied on to be in type order.
            _list.Sort((a1, a2) => a1.ContentsType.CompareTo(a2.ContentsType));
        }

        /// <summary>
        /// Returns false for null or for a type already present; otherwise it inserts at the found
        /// position, so the list stays sorted.
        /// </summary>
        private bool Add(AbstractViewSettings viewSettings)
        {
            if (viewSettings == null) return false;
            GridContentsType t = viewSettings.ContentsType;
            //Modified binary search
            int lo = 0;
            int count = _list.Count;
            int hi = count;
            // Lower-bound search that ends with lo at the first index whose type is not less than
            // t, or at count if there is none.
            while (lo < hi)
            {
                int mid = lo + (hi - lo) / 2;
                if (_list[mid].ContentsType < t)
                {
                    lo = mid + 1;
                }
                else
                {
                    hi = mid;
                }
            }
            if (lo < count && _list[lo].ContentsType == t) return false;
            // When t sorts after every element, lo equals count and the item is appended at the
            // end.
            if (lo >= count)
            {
                _list.Add(viewSettings);
            }
            else
            {
                _list.Insert(lo, viewSettings);
            }
            return true;
        }

        public AbstractViewSettings FindByContentsType(GridContentsType t)
        {
            //Modified binary search
            int lo = 0;
            int count = _list.Count;
            int hi = count;
            while (lo < hi)
            {
                int mid = lo + (hi - lo) / 2;
                if (_list[mid].ContentsType < t)
                {
                    lo = mid + 1;
                }
                else
                {
                    hi = mid;
                }
            }
            // If the stored types were ordered 1, 3, 5 and t were 4, lo would end at 2, whose type
            // 5 differs, so the result is null; t = 3 would end at 1 and match.
            if (lo < count && _list[lo].ContentsType == t)
            {
                return _list[lo];
            }
            return null;
        }


        /// <summary>
        /// Enumerates the underlying list directly, so items come in contents-type order.
        /// </summary>
        public IEnumerator<AbstractViewSettings> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }
    }

}
