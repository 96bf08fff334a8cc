/*
 * Keeps maintenance procedures in a list ordered by ascending ID so that lookup, insertion and
 * removal by ID can use binary search. ContainsId, FindById, AddSorted and RemoveSorted each run
 * the same lower-bound search, which stops on the first entry whose ID is not less than the
 * target, and then check or change that one slot. AddRange re-sorts after appending, but Add does
 * not, so Sort must run after Add before the searching members can be relied on.
 */
namespace EVRALIX.Collections.SelectedObjects {
    public class SelectedMaintenanceProcedureCollection : System.Collections.Generic.IEnumerable<EVRALIX.Project.Maintenance.MaintenanceProcedure> {
        private System.Collections.Generic.List<EVRALIX.Project.Maintenance.MaintenanceProcedure> _list;

        public SelectedMaintenanceProcedureCollection() {
            _list = new System.Collections.Generic.List<EVRALIX.Project.Maintenance.MaintenanceProcedure>();
        }

        public EVRALIX.Project.Maintenance.MaintenanceProcedure this[int index] {
            get { return _list[index]; }
        }

        public bool ContainsId(int id) {
            int low = 0;
            int count = _list.Count;
            int high = count;
            while (low < high) {
                // Written this way so low + high cannot overflow. With IDs [3,5,5,9] and id 5: mid
                // 2 sets high to 2, mid 1 sets high to 1, mid 0 sets low to 1, so low stops on the
                // first 5.
                int mid = low + (high - low) / 2;
                if (_list[mid].ID >= id) {
                    high = mid;
                } else {
                    low = mid + 1;
                }
            }
            // low equals count when every ID is smaller than id, so the bounds test must come
            // first; an empty list returns false.
            return low < count && _list[low].ID == id;
        }

        public bool Contains(EVRALIX.Project.Maintenance.MaintenanceProcedure procedure) {
            // Matches by ID alone, so any entry with the same ID counts; a null argument throws
            // when its ID is read.
            return ContainsId(procedure.ID);
        }

        public EVRALIX.Project.Maintenance.MaintenanceProcedure FindById(int id) {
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
            if (low < count && _list[low].ID == id) {
                return _list[low];
            }
            return null;
        }

        public EVRALIX.Project.Maintenance.MaintenanceProcedure FindByName(string name) {
            int count = _list.Count;
            for (int i = 0; i < count; i++) {
                // Linear scan in stored order that returns the first match; string == compares
                // ordinally.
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
            set { _list.Capacity = value; }
        }

        public virtual bool AddSorted(EVRALIX.Project.Maintenance.MaintenanceProcedure procedure) {
            int id = procedure.ID;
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
            // Only the slot at the lower bound is compared with ==, so when several entries share
            // this ID only the first is checked.
            if (low < count && _list[low] == procedure) {
                return false;
            }
            // With IDs [3,5,9] and ID 7 the search ends at 2 and the procedure goes before 9; with
            // ID 10 it ends at count and is appended.
            if (low >= count) {
                _list.Add(procedure);
            } else {
                _list.Insert(low, procedure);
            }
            return true;
        }

        public virtual void AddRange(System.Collections.Generic.IEnumerable<EVRALIX.Project.Maintenance.MaintenanceProcedure> procedures) {
            _list.AddRange(procedures);
            // Sorting the whole list restores the order the searches need; List.Sort is unstable,
            // so entries with equal IDs may swap places.
            Sort();
        }

        public virtual void Add(EVRALIX.Project.Maintenance.MaintenanceProcedure procedure) {
            // Appends without keeping ID order.
            _list.Add(procedure);
        }

        public void Sort() {
            _list.Sort((o1, o2) => o1.ID.CompareTo(o2.ID));
        }

        public virtual bool RemoveSorted(EVRALIX.Project.Maintenance.MaintenanceProcedure procedure) {
            int id = procedure.ID;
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
            // Only the first entry with this ID is compared, so a matching object further along a
            // run of equal IDs is not found.
            if (low < count && _list[low] == procedure) {
                _list.RemoveAt(low);
                return true;
            }
            return false;
        }

        public virtual void Clear() {
            _list.Clear();
        }

        public System.Collections.Generic.IEnumerator<EVRALIX.Project.Maintenance.MaintenanceProcedure> GetEnumerator() {
            return _list.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return _list.GetEnumerator();
        }

        internal static int CompareIIDByID(EVRALIX.Project.Maintenance.MaintenanceProcedure obj1, EVRALIX.Project.Maintenance.MaintenanceProcedure obj2) {
            // Orders by ascending ID, the same key Sort uses.
            return obj1.ID.CompareTo(obj2.ID);
        }
    }
}
