/*
 * Keeps an ordered list of selection-set combinations and the root failure type used to compile
 * them into a sorted set of root failure IDs. Edits through InsertCombination and
 * RemoveCombination keep the list ordered by each combination's Index and can raise a
 * collection-changed notification. The same data is read from and written to XML by element name,
 * and to a binary project stream in a fixed field order. The compiled ID set is filled only by
 * CompileCombinations, so lookups through ContainsRootFailureID reflect the last compile, not the
 * current list.
 */
using EVRALIX.Collections;
using EVRALIX.Serialization;
using EVRALIX.Workbench;
using EVRALIX.Xml;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace EVRALIX.Project.Subsets
{
    public class CombinationSubset : AbstractSubset, IDisposable, EVRALIX.Xml.IXmlReader, EVRALIX.Xml.IXmlReaderPreProcess, EVRALIX.Serialization.IDSISerializer, IEnumerable<SelectionSetCombination>, IEnumerable
    {
        /// <summary>
        /// Version tag written first by Write; Read reads this slot and discards the value.
        /// </summary>
        private static readonly short FILEVER = 6;

        private SubsetRootFailureType _rootFailureType;
        /// <summary>
        /// Output of CompileCombinations; cleared and rebuilt on every compile.
        /// </summary>
        private SortedIntList _rootFailureIDs;
        private bool updateRequired;

        public SubsetRootFailureType RootFailureType
        {
            get { return _rootFailureType; }
            set
            {
                // Assigning the current value returns early, so UpdateRequired is set only on an
                // actual change.
                if (_rootFailureType == value) { return; }

                _rootFailureType = value;

                UpdateRequired = true;
            }
        }

        public SortedIntList RootFailuresIDs
        {
            get { return _rootFailureIDs; }
        }

        private List<SelectionSetCombination> Combinations { get; set; }

        public CombinationSubset() : base()
        {
            _rootFailureIDs = new SortedIntList();

            Combinations = new List<SelectionSetCombination>();
        }

        public CombinationSubset(int id, string name, string description, SubsetRootFailureType rootFailureType) : base(id, name, description)
        {
            _rootFailureType = rootFailureType;

            _rootFailureIDs = new SortedIntList();

            Combinations = new List<SelectionSetCombination>();
        }

        public void CompileCombinations(WorkbenchDiagnostic wbDiag)
        {
            // Clearing first means IDs from removed combinations do not survive; each combination
            // then adds its IDs into the shared list using the current root failure type.
            _rootFailureIDs.Clear();

            foreach (SelectionSetCombination comb in Combinations)
            {
                comb.CompileIntoSubset(wbDiag, _rootFailureIDs, _rootFailureType);
            }
        }

        public SelectionSetCombination this[int index]
        {
            // An index outside 0..Count-1 throws from the underlying List.
            get { return Combinations[index]; }
        }

        /// <summary>
        /// Lower-bound binary search on Index, assuming the list is already sorted by Index.
        /// Example with Indices [0,1,3]: inserting Index 2 ends with low=2, where Index 3 does not
        /// match, so it is inserted at position 2; Index 5 ends with low=3=len and is appended;
        /// Index 1 matches at position 1 and replaces that entry.
        /// </summary>
        public void InsertCombination(SelectionSetCombination combination, bool raiseEvent)
        {
            int len = Combinations.Count;

            int position = -1;

            int index = combination.Index;

            // Binary search
            {
                int low = 0;
                int high = len;
                int mid;

                while (low < high)
                {
                    mid = low + ((high - low) / 2);

                    if (Combinations[mid].Index < index)
                    {
                        low = mid + 1;
                    }
                    else
                    {
                        high = mid;
                    }
                }

                // Same Index already present: the entry is replaced, then every Index is reset to
                // its list position.
                if (low < len && Combinations[low].Index == index)
                {
                    Combinations[low] = combination;

                    int i;
                    int countI;

                    countI = Combinations.Count;

                    for (i = 0; i < countI; i++)
                    {
                        Combinations[i].Index = i;
                    }

                    // When raiseEvent is false the list still changes, but UpdateRequired is not
                    // set and no event fires.
                    if (!raiseEvent) { return; }

                    UpdateRequired = true;

                    OnCollectionChanged(EventArgs.Empty);

                    return;
                }
                else if (low >= len)
                {
                    Combinations.Add(combination);

                    if (!raiseEvent) { return; }

                    UpdateRequired = true;

                    OnCollectionChanged(EventArgs.Empty);

                    return;
                }

                position = low;
            }

            // The insert-in-the-middle path does not renumber, so later entries keep their
            // previous Index values.
            Combinations.Insert(position, combination);

            if (!raiseEvent) { return; }

            UpdateRequired = true;

            OnCollectionChanged(EventArgs.Empty);
        }

        public void RemoveCombination(SelectionSetCombination combination, bool raiseEvent)
        {
            int count;

            count = Combinations.Count - 1;

            // Scans from the end and removes only the last entry that the != operator reports as
            // equal, then stops.
            for (; count >= 0; count--)
            {
                SelectionSetCombination ind = Combinations[count];
                SelectionSetCombination test = combination;

                if (ind != test) { continue; }

                Combinations.RemoveAt(count);

                break;
            }

            // No match leaves count at -1, so nothing is renumbered and no event is raised.
            if (count < 0) { return; }

            int len = Combinations.Count;
            int i = 0;

            // Closes the gap left by the removal so that each Index equals its position again.
            while (i < len)
            {
                Combinations[i].Index = i;
                i++;
            }

            if (!raiseEvent) { return; }

            UpdateRequired = true;

            OnCollectionChanged(EventArgs.Empty);
        }

        public bool ContainsRootFailureID(int rootFailureStepID)
        {
            return _rootFailureIDs.Contains(rootFailureStepID);
        }

        public int Count
        {
            get { return Combinations.Count; }
        }

        #region IXmlReader Members

        public override void InitializeReader(MlReader reader)
        {
            ID = reader.GetValue<int>("ID");
            Name = reader.GetValue<string>("Name");
        }

        /// <summary>
        /// Called once per child node; returns false for node names it does not handle.
        /// Combinations are appended in document order, with no sorting or renumbering.
        /// </summary>
        public override bool Import(MlReader reader, string nodeName)
        {
            if ("Description".Equals(nodeName))
            {
                _description = reader.GetValue<string>(nodeName);
            }
            else if ("RootFailureType".Equals(nodeName))
            {
                SubsetRootFailureType type;

                // An unparseable value leaves the current root failure type unchanged.
                if (SubsetRootFailureTypeClass.TryParseFailureType(reader.GetValue<string>(nodeName), out type))
                {
                    _rootFailureType = type;
                }
            }
            else if ("SelectionSetCombination".Equals(nodeName))
            {
                SelectionSetCombination comb = reader.ReadClassData<SelectionSetCombination>(nodeName);

                if (comb != null)
                {
                    Combinations.Add(comb);
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        #endregion IXmlReader Members

        #region IDSISerializer Members

        public override void WriteXml(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("CombinationSubset");
            {
                writer.WriteAttributeString("Name", _name);

                writer.WriteAttributeString("ID", _id.ToString());

                // Description is omitted when empty; on re-import it then keeps whatever value it
                // already had.
                if (!String.IsNullOrEmpty(_description))
                {
                    writer.WriteElementString("Description", _description);
                }

                // Element names here match those handled by Import.
                writer.WriteElementString("RootFailureType", _rootFailureType.GetStringValue());

                foreach (SelectionSetCombination comb in Combinations)
                {
                    comb.WriteXml(writer);
                }
            }
            writer.WriteEndElement();
        }

        public override void Read(ProjectReader reader)
        {
            // Read the version number
            reader.ReadInt16();

            _id = reader.ReadInt32();

            _name = reader.ReadString();

            _description = reader.ReadString();

            _rootFailureType = (SubsetRootFailureType)reader.ReadByte();

            int combinationCount = reader.ReadInt32();

            int j = 0;

            // Null combinations are skipped, so the list can end up shorter than combinationCount.
            while (j < combinationCount)
            {
                SelectionSetCombination combination = reader.ReadObject<SelectionSetCombination>();

                if (combination != null)
                {
                    Combinations.Add(combination);
                }

                j += 1;
            }
        }

        public override Int32 Write(ProjectWriter writer)
        {
            int combinationCount = 0, index = 0, bytecount = 0;

            writer.Write(FILEVER);

            writer.Write(_id);

            bytecount += writer.Write(_name);

            bytecount += writer.Write(_description);

            // Field order must match Read: version, id, name, description, type byte, count, then
            // each combination.
            writer.Write((byte)_rootFailureType);

            combinationCount = Combinations.Count;

            writer.Write(combinationCount);

            for (index = 0; index < combinationCount; index++)
            {
                bytecount += writer.Write(Combinations[index]);
            }

            // The fixed-width fields add 11 bytes: 2 for the Int16 version, 4 for the id, 1 for
            // the type byte and 4 for the count. The sizes that writer.Write returns for the
            // strings and combinations are added to this.
            return 11 + bytecount;
        }

        #endregion IDSISerializer Members

        #region IEnumerable<SelectionSetCombination> Members

        public IEnumerator<SelectionSetCombination> GetEnumerator()
        {
            // This is the list's own enumerator, so changing the list while enumerating throws
            // InvalidOperationException.
            return Combinations.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return Combinations.GetEnumerator();
        }

        #endregion IEnumerable<SelectionSetCombination> Members
    }
}
