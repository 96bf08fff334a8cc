/*
 * Holds tests sorted by ascending ID and answers ID queries with a lower-bound binary search over
 * that order. The searching members read or change only the slot where the search stops, so they
 * are correct only while the list stays sorted, which AddSorted, RemoveSorted, AddRange and Sort
 * preserve and Add does not.
 */
namespace EVRALIX.Collections.SelectedObjects {
    public class SelectedTestCollection : System.Collections.Generic.IEnumerable<EVRALIX.Project.Tests.Test> {
        /// <summary>
        /// Must stay ordered by ID ascending for every binary search below.
        /// </summary>
        private System.Collections.Generic.List<EVRALIX.Project.Tests.Test> _list;

        public SelectedTestCollection() {
            _list = new System.Collections.Generic.List<EVRALIX.Project.Tests.Test>();
        }

        public EVRALIX.Project.Tests.Test this[int index] {
            get { return _list[index]; }
        }

        public bool ContainsId(int id) {
            int low = 0;
            int count = _list.Count;
            int high = count;
            while (low < high) {
                int mid = low + (high - low) / 2;
                if (_list[mid].ID >= id) {
                    high = mid;
                } else {
                    low = mid + 1;
                }
            }
            // Example with IDs [2,4,8] and id 5: low ends at 2, whose ID 8 differs, so the result
            // is false.
            return low < count && _list[low].ID == id;
        }

        public bool Contains(EVRALIX.Project.Tests.Test test) {
            // A different Test object with an equal ID still counts as contained.
            return ContainsId(test.ID);
        }

        public EVRALIX.Project.Tests.Test FindById(int id) {
            int low = 0;
            int count = _list.Count;
            int high = count;
            while (low < high) {
                int mid = low + (high - low) / 2;
                if (_list[mid].ID >= id) {
                    high = mid;
                } else {
                    low = mid + 1;
                }
            }
            // Returns the first entry of a run of equal IDs, or null when none matches.
            if (low < count && _list[low].ID == id) {
                return _list[low];
            }
            return null;
        }

        public EVRALIX.Project.Tests.Test FindByName(string name) {
            int count = _list.Count;
            for (int i = 0; i < count; i++) {
                // Ignores the ID order and may visit every entry.
                if (_list[i].Name == name) {
                    return _list[i];
                }
            }
            return null;
        }

        public int Count {
            get { return _list.Count; }
        }

        public int Capacity {
            get { return _list.Capacity; }
            // List<T> throws ArgumentOutOfRangeException for a value below Count.
            set { _list.Capacity = value; }
        }

        public virtual bool AddSorted(EVRALIX.Project.Tests.Test test) {
            int id = test.ID;
            int low = 0;
            int count = _list.Count;
            int high = count;
            while (low < high) {
                int mid = low + (high - low) / 2;
                if (_list[mid].ID >= id) {
                    high = mid;
                } else {
                    low = mid + 1;
                }
            }
            // Rejects the test only when == holds for the entry at the lower bound; another entry
            // with the same ID is not treated as a duplicate and is inserted ahead of the existing
            // run.
            if (low < count && _list[low] == test) {
                return false;
            }
            // low equals count when all IDs are smaller, so the test is appended at the end.
            if (low >= count) {
                _list.Add(test);
            } else {
                _list.Insert(low, test);
            }
            return true;
        }

        public virtual void AddRange(System.Collections.Generic.IEnumerable<EVRALIX.Project.Tests.Test> tests) {
            _list.AddRange(tests);
            // Sorting after the append keeps the searches valid whatever order the input came in.
            Sort();
        }

        public virtual void Add(EVRALIX.Project.Tests.Test test) {
            // Leaves the list unsorted if the ID is smaller than the last one; call Sort before
            // searching.
            _list.Add(test);
        }

        public void Sort() {
            _list.Sort((o1, o2) => o1.ID.CompareTo(o2.ID));
        }

        public virtual bool RemoveSorted(EVRALIX.Project.Tests.Test test) {
            int id = test.ID;
            int low = 0;
            int count = _list.Count;
            int high = count;
            while (low < high) {
                int mid = low + (high - low) / 2;
                if (_list[mid].ID >= id) {
                    high = mid;
                } else {
                    low = mid + 1;
                }
            }
            // Removes only when the first entry with this ID satisfies ==, and returns false
            // otherwise without changing the list.
            if (low < count && _list[low] == test) {
                _list.RemoveAt(low);
                return true;
            }
            return false;
        }

        public virtual void Clear() {
            _list.Clear();
        }

        public System.Collections.Generic.IEnumerator<EVRALIX.Project.Tests.Test> GetEnumerator() {
            return _list.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return _list.GetEnumerator();
        }

        internal static int CompareIIDByID(EVRALIX.Project.Tests.Test obj1, EVRALIX.Project.Tests.Test obj2) {
            // Ascending ID comparison matching the key used by Sort.
            return obj1.ID.CompareTo(obj2.ID);
        }
    }
}
