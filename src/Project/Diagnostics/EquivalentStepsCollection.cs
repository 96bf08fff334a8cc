#region Using Directives

using EVRALIX.Project.Maintenance;
using EVRALIX.Workbench;
using EVRALIX.Xml;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

#endregion

namespace EVRALIX.Project.Diagnostics
{
    /// <summary>
    /// A list of <see cref="EquivalentSteps"/>. Created specifically so we can enforce all of the steps to be numbered properly
    /// in the <see cref="EquivalentRootFailureSearch"/>.
    /// </summary>
    public class EquivalentStepsCollection : EVRALIX.Serialization.IDSISerializer
        , IXmlReader
        , IEnumerable<EquivalentSteps>
    {
        private List<EquivalentSteps> list;

        /// <summary>
        /// constructor.
        /// </summary>
        public EquivalentStepsCollection() 
        {
            // Steps are appended in the order their IDs are issued, which keeps the list sorted
            // for FindById while no ID is changed afterwards.
            list = new List<EquivalentSteps>();

            // initialize the step ID
            NextStepID = IDs.IDType.EquivalentStep;
        }

        /// <summary>
        /// Return the list item with the specified equivalent step id; return null if none exists.
        /// </summary>
        /// <param name="stepID"></param>
        /// <returns></returns>
        public EquivalentSteps FindById(int stepID)
        {
            // Binary search that assumes the list is ordered by ascending ID. Here "max" is the
            // inclusive lower bound and "min" the exclusive upper bound. Call SortByID first if
            // IDs may be out of order.
            int min = list.Count;
            int max = 0;
            while (max < min)
            {
                // The midpoint is written this way rather than (max + min) / 2 so the sum cannot
                // overflow for large counts.
                int idx = max + ((min - max) / 2);
                if (list[idx].ID < stepID)
                {
                    // Every index up to idx holds a smaller ID, so the match, if any, lies after
                    // it.
                    max = idx + 1;
                }
                else
                {
                    // idx may itself be the match, so it stays inside the range.
                    min = idx;
                }
            }
            // max is the first index whose ID is not below stepID. It equals Count when every ID
            // is smaller, and an empty list always returns null.
            if (max < list.Count && list[max].ID == stepID) return list[max];
            return null;
        }

        #region ProjectReader and ProjectWriter

        /// <summary>
        /// Load from binary file.
        /// </summary>
        /// <param name="reader"></param>
        public void Read(Serialization.ProjectReader reader)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Save to binary file.
        /// </summary>
        /// <param name="writer"></param>
        public int Write(Serialization.ProjectWriter writer)
        {
            throw new NotSupportedException();
        }

        #endregion ProjectReader and ProjectWriter

        #region XML Reader/Writer

        /// <summary>
        /// Load from Xml.
        /// </summary>
        /// <param name="reader"></param>
        public bool Import(MlReader reader, string tagName)
        {
            throw new NotSupportedException();
        }

        #endregion XML Reader/Writer

        #region IEnumerable<EquivalentSteps> Members

        /// <summary>
        /// Returns the generic enumerator.
        /// </summary>
        public IEnumerator<EquivalentSteps> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Returns the specific enumerator.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return list.GetEnumerator();
        }

        #endregion

        #region IEnumerable<EquivalentSteps> Members

        /// <summary>
        /// Returns the generic enumerator.
        /// </summary>
        IEnumerator<EquivalentSteps> IEnumerable<EquivalentSteps>.GetEnumerator()
        {
            return list.GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Create and add a new instance of <see cref="EquivalentSteps"/>.
        /// 
        /// Updates the <see cref="NextStepID"/> value.
        /// </summary>
        /// <returns></returns>
        public EquivalentSteps AddStep(AbstractStep step, WorkbenchDiagnostic pointer)
        {
            // The ID is taken before the increment, so each call uses the current value and the
            // next call gets one more.
            int stepID = NextStepID;
            NextStepID = stepID + 1;

            EquivalentSteps retVal = new EquivalentSteps(stepID, step, pointer);
            // The step is registered on the new entry before the entry becomes visible through the
            // list.
            retVal.InsertStep(step);

            list.Add(retVal);

            return retVal;
        }

        /// <summary>
        /// Sort <see cref="list"/> by ID.
        /// </summary>
        public void Clear() => list.Clear();

        public void SortByID()
        {
            // Restores the ascending order that FindById depends on.
            list.Sort(CompareByID);
        }

        /// <summary>
        /// Comparison method to sort the list of <see cref="EquivalentSteps"/>.
        /// </summary>
        /// <param name="es1"></param>
        /// <param name="es2"></param>
        /// <returns></returns>
        private int CompareByID(EquivalentSteps es1, EquivalentSteps es2)
        {
            return es1.ID.CompareTo(es2.ID);
        }

        #region properties

        /// <summary>
        /// The next available <see cref="EquivalentSteps.ID"/>.
        /// </summary>
        public int NextStepID
        {
            get;
            private set;
        }

        #endregion properties

        /// <summary>
        /// Release the unused capacity of the list.
        /// </summary>
        public void Trim()
        {
            // Only releases spare capacity. The count and order are unchanged.
            list.TrimExcess();
        }
    }
}
