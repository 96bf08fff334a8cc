/*
 * Groups the TestMatch entries that share one hash value and exposes their tests by index and by
 * enumeration. The group's HashCode comes from its first entry. TestMatchesCollection orders these
 * groups by that HashCode, using CompareByHashCode to sort them.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace EVRALIX.Project.Tests.Results
{
    public class TestMatches : IEnumerable<TestMatch>, IEnumerable
    {
        private List<TestMatch> _list;

        /// <summary>
        /// Set once from the first entry and never changed, and later entries are not checked
        /// against it here.
        /// </summary>
        public int HashCode { get; private set; }

        public int Count
        {
            get
            {
                return this._list.Count;
            }
        }

        public Test this[int index]
        {
            get
            {
                // Out-of-range indexes give null instead of throwing.
                if (index < 0 || index >= this._list.Count)
                    return null;
                return this._list[index].Subject;
            }
        }

        public TestMatches(Test test, string strID)
        {
            this._list = new List<TestMatch>();
            TestMatch TMatch = new TestMatch(test, strID);
            this.HashCode = TMatch.HashCode;
            this._list.Add(TMatch);
        }

        /// <summary>
        /// Duplicates are judged by object identity of the Test, not by strID, so a repeat returns
        /// without recording its new ID. The check walks the whole group each time.
        /// </summary>
        public void AddMatch(Test test, string strID)
        {
            foreach (TestMatch match in this._list)
            {
                if (object.ReferenceEquals(match.Subject, test))
                    return;
            }
            this._list.Add(new TestMatch(test, strID));
        }

        public static int CompareByHashCode(TestMatches match1, TestMatches match2)
        {
            return match1.HashCode.CompareTo(match2.HashCode);
        }

        public IEnumerator<TestMatch> GetEnumerator()
        {
            return this._list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this._list.GetEnumerator();
        }
    }
}
