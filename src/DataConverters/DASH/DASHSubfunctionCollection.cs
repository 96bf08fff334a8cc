/*
 * Keeps the DASH subfunctions built for a converter in TestID order, so FindOrInsert and
 * GetOrAddForStep can find an entry by binary search and insert new ones at their sorted position.
 * Both lookups return the existing subfunction when its ID is already present. As long as entries
 * arrive through them, each ID has one entry. Import and AddRange fill the list in the order they
 * receive, and WriteXml emits all entries inside one wrapper element.
 */
using System.Collections;
using System.Collections.Generic;

using System.Xml;
using EVRALIX.Xml;

namespace EVRALIX.DataConverters.DASH
{
    public class DASHSubfunctionCollection : IXmlReader, IEnumerable<DASHSubfunction>, IEnumerable
    {
        public DASHConverter Converter { get; private set; }
        /// <summary>
        /// The binary searches assume ascending TestID order; Import and AddRange keep the order of
        /// their source.
        /// </summary>
        private List<DASHSubfunction> _list;

        public int Count
        {
            get { return _list.Count; }
        }

        public DASHSubfunction this[int index]
        {
            get { return _list[index]; }
        }

        public void Clear()
        {
            _list.Clear();
        }

        public DASHSubfunctionCollection(DASHConverter converter)
        {
            Converter = converter;
            _list = new List<DASHSubfunction>();
        }

        /// <summary>
        /// The candidate is built before the search, so CreateFromProcedure runs on every call,
        /// even when an entry with the same TestID already exists and is returned in its place.
        /// </summary>
        public DASHSubfunction FindOrInsert(DASHConverter converter, EVRALIX.Project.Diagnostics.DiagnosticProcedure procedure)
        {
            DASHSubfunction sf = DASH.DASHSubfunction.CreateFromProcedure(converter, procedure);
            int first = 0;
            int count = _list.Count;
            int mid;
            int step = sf.TestID;

            //Find out where to put procedure in the list
            while (first < count)
            {
                // Lower-bound search narrows [first, count) to the first index whose TestID is not
                // less than step. For example, with TestIDs 3, 5, 9 and step 6: mid 1 (5 < 6) sets
                // first to 2, then mid 2 (9 is not < 6) sets count to 2. first ends at 2, so the
                // new entry goes before 9.
                mid = first + (count - first) / 2;
                if (_list[mid].TestID < step)
                {
                    first = mid + 1;
                }
                else
                {
                    count = mid;
                }
            }

            // first equals _list.Count when every TestID is smaller, which is why the bounds check
            // has to come before the index.
            if (first < _list.Count && _list[first].TestID == step)
            {
                return _list[first];
            }
            else if (first >= _list.Count)
            {
                _list.Add(sf);
            }
            else
            {
                _list.Insert(first, sf);
            }

            return sf;
        }

        /// <summary>
        /// Uses the same lower-bound search as FindOrInsert, keyed on step.Execution.ID, but only
        /// builds a subfunction after no match is found. Returns null, leaving the list unchanged,
        /// for a null step and for any execution kind other than Test.
        /// </summary>
        public DASHSubfunction GetOrAddForStep(EVRALIX.Project.Diagnostics.DiagnosticStep step)
        {
            if (step == null)
            {
                return null;
            }

            int first = 0;
            int count = _list.Count;
            int mid;
            int stepid = step.Execution.ID;

            //Find our where to put item in list
            while (first < count)
            {
                mid = first + (count - first) / 2;
                if (_list[mid].TestID < stepid)
                {
                    first = mid + 1;
                }
                else
                {
                    count = mid;
                }
            }

            if (first < _list.Count && _list[first].TestID == stepid)
            {
                return _list[first];
            }

            DASHSubfunction sf = null;
            switch (step.Execution.ExecutionKind)
            {
                case EVRALIX.Project.Diagnostics.ExecutionType.Test:
                    {
                        // Detection tests and ordinary tests are built by different
                        // DASHSubfunction factories, both given this collection's Converter.
                        if (step.IsDetectionTest == true)
                        {
                            sf = DASHSubfunction.CreateFromStep(Converter, step);
                        }
                        else
                        {
                            sf = DASHSubfunction.CreateFromTestStep(Converter, step);
                        }
                    }
                    break;
                case EVRALIX.Project.Diagnostics.ExecutionType.DiagnosticProcedure:
                case EVRALIX.Project.Diagnostics.ExecutionType.MaintenanceProcedure:
                case EVRALIX.Project.Diagnostics.ExecutionType.End:
                default:
                    break;
            }

            // Nothing is inserted when no subfunction was built, so this method only ever adds
            // entries for Test steps.
            if (sf == null)
            {
                return null;
            }

            if (first >= _list.Count)
            {
                _list.Add(sf);
            }
            else
            {
                _list.Insert(first, sf);
            }

            return sf;
        }

        /// <summary>
        /// Each child is read with nodeName, the same name as the enclosing block, as its element
        /// name. Null results are skipped, and the method always returns true.
        /// </summary>
        public bool Import(MlReader reader, string nodeName)
        {
            while (!reader.EndOfBlock(nodeName))
            {
                var sub = reader.ReadClassData<DASHSubfunction>(nodeName);

                if (sub == null)
                {
                    continue;
                }

                _list.Add(sub);
            }

            return true;
        }

        public IEnumerator<DASHSubfunction> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        public void WriteXml(XmlWriter writer, string nodeName)
        {
            writer.WriteStartElement(nodeName);
            foreach (DASHSubfunction subfunction in _list)
            {
                subfunction.WriteXml(writer);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Clears first and then appends clones, so this is a replace; a null collection leaves
        /// this one empty.
        /// </summary>
        public void AddRange(DASHSubfunctionCollection collection)
        {
            _list.Clear();

            if (collection == null)
                return;

            foreach (DASHSubfunction subfunction in collection)
            {
                _list.Add(subfunction.Clone());
            }
        }

        /// <summary>
        /// Removing by index keeps the remaining entries in their relative order, so the TestID
        /// sort is preserved.
        /// </summary>
        public void RemoveAt(int index)
        {
            _list.RemoveAt(index);
        }
    }
}
