/*
 * Keeps TestMatches groups in a list sorted ascending by HashCode, so Add and FindByHashCode can
 * both locate a group by binary search. Grouping uses only the hash of the ID string, so different
 * IDs with equal hashes share one group. SortMatches re-sorts with TestMatches.CompareByHashCode
 * to restore the order both searches depend on.
 */
using System;
using System.Collections.Generic;

namespace EVRALIX.Project.Tests.Results
{
    internal class TestMatchesCollection
    {
        private List<TestMatches> _list;

        public TestMatchesCollection()
        {
            _list = new List<TestMatches>();
        }

        public void Clear()
        {
            _list.Clear();
        }

        public void Add(Test test, string strID)
        {
            int HashValue = strID.GetHashCode();
            int MIndex = 0;
            int Count = _list.Count;
            int UIndex = Count;
            // Lower-bound search: on exit MIndex is the first position whose HashCode is not below
            // HashValue, or Count if there is none. Example: with hashes [3, 7, 9], HashValue 8
            // ends at MIndex 2 and gets a new group there, while HashValue 7 ends at 1 and joins
            // that group.
            while (MIndex < UIndex)
            {
                // Taking half the gap keeps the midpoint from overflowing, as MIndex + UIndex
                // could.
                int GIndex = MIndex + (UIndex - MIndex) / 2;
                if (_list[GIndex].HashCode >= HashValue)
                    UIndex = GIndex;
                else
                    MIndex = GIndex + 1;
            }
            if (MIndex < Count && _list[MIndex].HashCode == HashValue)
            {
                _list[MIndex].AddMatch(test, strID);
                return;
            }
            // The new group goes in at MIndex so the list stays sorted, and it is appended when it
            // belongs after every existing group.
            TestMatches newMatches = new TestMatches(test, strID);
            if (MIndex == Count)
                _list.Add(newMatches);
            else
                _list.Insert(MIndex, newMatches);
        }

        /// <summary>
        /// Same lower-bound search as Add. Returns null when no group has exactly HashID, which
        /// includes an empty list.
        /// </summary>
        public TestMatches FindByHashCode(int HashID)
        {
            int MIndex = 0;
            int Count = _list.Count;
            int UIndex = Count;
            while (MIndex < UIndex)
            {
                int GIndex = MIndex + (UIndex - MIndex) / 2;
                if (_list[GIndex].HashCode >= HashID)
                    UIndex = GIndex;
                else
                    MIndex = GIndex + 1;
            }
            if (MIndex < Count && _list[MIndex].HashCode == HashID)
                return _list[MIndex];
            return null;
        }

        public void SortMatches()
        {
            _list.Sort(new Comparison<TestMatches>(TestMatches.CompareByHashCode));
        }
    }
}
