using EVRALIX.Xml;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace EVRALIX.Project.Tests.Results
{
    /// <summary>
    /// Information on results for all reasoner tests. Manages ordering them by test ID and access methods.
    /// </summary>
    internal partial class ReasonerTestStatuses : IXmlReader, IEnumerable<ReasonerTestStatus>
    {
        private const string RESULT = "Result";


        #region Fields

        /// <summary>
        /// Main class content. List of individual reasoner test statuses. Ordered by test ID number.
        /// </summary>
        private List<ReasonerTestStatus> _list;

        #endregion

        #region Constructor/Destructor

        /// <summary>
        /// Standard constructor. Initialise object infrastruture.
        /// </summary>
        public ReasonerTestStatuses()
        {
            _list = new List<ReasonerTestStatus>();
        }

        #endregion

        #region IXmlReader Members

        /// <summary>
        /// Each result element goes through Upsert, so a repeated test ID updates the stored status
        /// and does not add a duplicate.
        /// </summary>
        public bool Import(MlReader reader, string readString)
        {
            if (readString == RESULT)
            {
                Upsert(reader.ReadClassData<ReasonerTestStatus>(readString));
            }
            else
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds a reasoner test status to the list, or overrides current.
        /// </summary>
        /// <param name="status">New element.</param>
        public void Upsert(ReasonerTestStatus status)
        {
            // A null status is ignored.
            if (status == null)
                return;


            int firstIndex = 0;
            int lastIndex = _list.Count;
            int testID = status.TestID;

            // Binary search that relies on the list staying sorted by TestID. It stops at the
            // first entry whose TestID is not below testID. For example, with IDs 2, 5, 9 and
            // testID 6, firstIndex ends at 2.
            while (firstIndex < lastIndex)
            {
                int value = firstIndex + (lastIndex - firstIndex) / 2;
                if (_list[value].TestID < testID)
                    firstIndex = value + 1;
                else
                    lastIndex = value;
            }

            // For an existing test, only Status is copied. The stored object is kept, and the rest
            // of the incoming status is dropped.
            if (firstIndex < _list.Count && _list[firstIndex].TestID == testID)
            {
                _list[firstIndex].Status = status.Status;
                return;
            }

            // Placing the entry at the search position keeps the list in ascending TestID order.
            if (firstIndex >= _list.Count)
            {
                _list.Add(status);
            }
            else
            {
                _list.Insert(firstIndex, status);
            }
        }

        #endregion

        #region IEnumerable<ReasonerTestStatus> Members

        /// <summary>
        /// Yields statuses in ascending TestID order. Calling Upsert during enumeration makes the
        /// List enumerator throw.
        /// </summary>
        public IEnumerator<ReasonerTestStatus> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion

    }
}
