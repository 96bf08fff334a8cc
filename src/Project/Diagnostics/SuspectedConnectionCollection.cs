using EVRALIX.Serialization;
using EVRALIX.Xml;
using System;
using System.Collections;
using System.Collections.Generic;

namespace EVRALIX.Project.Diagnostics
{
    /// <summary>
    /// Represents a Port within Failures Simulation
    /// </summary>
    public class SuspectedConnection : IDSISerializer, IXmlReader, IDSIEmbeddedSerializer
    {
        //Binary Format
        private static readonly short FILEVER = 1;

        //Embedded Format Revision
        private static readonly short EmbeddedFILEVER = 5;

        /// <summary>
        /// The FG Item ID of the item with failures
        /// </summary>
        public int FG_Item_ID { get; set; }
        /// <summary>
        /// The bitpin of the input being influenced by  the failures
        /// </summary>
        public int PortID { get; set; }

        /// <summary>
        /// Represents the certainty of our suspect 
        /// </summary>
        public InputType InputType { get; set; }
        /// <summary>
        /// the probability
        /// </summary>
        public double Probability { get; set; }


        #region Constructor
        /// <summary>
        /// Creates a new SuspectedConnection with default values
        /// </summary>
        public SuspectedConnection()
        {
            // Starts at PortID 0, FG_Item_ID 0, InputType.Unknown and Probability 0.
            InitializeFields();
        }

        /// <summary>
        /// Resets the port, fault group item, input type and probability to their defaults
        /// </summary>
        public void InitializeFields()
        {
            PortID = 0;
            FG_Item_ID = 0;
            InputType = InputType.Unknown;
            Probability = 0;
        }

        #endregion

        #region Serialization

        public void Read(ProjectReader reader)
        {
            // The version read here decides whether a Probability field follows; when it is
            // absent, Probability keeps its current value.
            short ver = reader.ReadInt16();

            PortID = reader.ReadInt32();
            FG_Item_ID = reader.ReadInt32();
            // InputType is stored as a single byte, so its numeric values must fit in 0 to 255.
            InputType = (InputType)reader.ReadByte();
            if (ver >= 1)
            {
                Probability = reader.ReadDouble();
            }
        }

        /// <summary>
        /// Write the SuspectedConnection to a ProjectWriter
        /// </summary>
        /// <returns>An Integer of the number of bytes have been written</returns>
        public int Write(ProjectWriter writer)
        {
            // Field order must match Read: version, PortID, FG_Item_ID, InputType as one byte,
            // then Probability.
            writer.Write(FILEVER);
            writer.Write(PortID);
            writer.Write(FG_Item_ID);
            writer.Write((byte)InputType);
            writer.Write(Probability);
            return 2+4+4+1+8;
        }

        #endregion

        #region XML Serialization

        #region Deserialization To Objects

        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            // Each recognised node name sets one field and returns true; any other name returns
            // false so the caller can handle it.
            if (NodeName.Equals("EVRALIXPortID"))
            {
                //Without a loaded project the PortID is read as a plain number,
                //otherwise it is resolved through the project's sorted port IDs
                if (ProjectLoader.loader == null)
                {
                    PortID = reader.ReadInt32(NodeName);
                }
                else
                {
                    // With a loaded project the node text is passed to the project's sorted port
                    // IDs to obtain the numeric PortID.
                    PortID = ProjectLoader.loader.SortedPortIDs.ResolvePortID(reader.ReadString(NodeName), null);
                }
            }
            else if (NodeName.Equals("ItemID") || NodeName.Equals("FG_Item_ID"))
            {
                FG_Item_ID = reader.ReadInt32(NodeName);
            }
            else if (NodeName.Equals("InputType"))
            {
                InputType = InputTypeClass.FromStringValue(reader.ReadString(NodeName));
            }
            else if (NodeName.Equals("Probability"))
            {
                Probability = reader.ReadDouble(NodeName);
            }
            else
            {
                return false;
            }
            return true;
        }

        #endregion

        #endregion

        #region Embedded Format Serialization

        public void ReadEmbeddedFormat(ProjectReader reader)
        {
            // Field order must match WriteEmbeddedFormat: version, PortID, FG_Item_ID, InputType
            // byte, Probability.
            short Ver = reader.ReadInt16();
            PortID = reader.ReadInt32();
            FG_Item_ID = reader.ReadInt32();
            InputType = (InputType)reader.ReadByte();
            Probability = reader.ReadDouble();
        }

        /// <summary>
        /// Write the format
        /// </summary>
        /// <param name="writer"></param>
        /// <returns>Bytes Written</returns>
        public int WriteEmbeddedFormat(ProjectWriter writer)
        {
            writer.Write(EmbeddedFILEVER);
            writer.Write(PortID);
            writer.Write(FG_Item_ID);
            writer.Write((byte)InputType);
            writer.Write(Probability);
            return 2 + 4 + 4 + 1 + 8;
        }

        #endregion
    }

    public class SuspectedConnectionCollection : IDSISerializer, IEnumerable<SuspectedConnection>, IEnumerable, IDSIEmbeddedSerializer
    {
        //Binary Format
        private static readonly short FILEVER = 5;

        //Embedded Format
        private static readonly short EmbeddedFILEVER = 5;

        private List<SuspectedConnection> _list;

        #region constructor

        public SuspectedConnectionCollection() : base()
        {
            _list = new List<SuspectedConnection>();
        }
        #endregion

        /// <summary>
        /// Index into the suspected connections
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public SuspectedConnection this[int index]
        {
            get { return _list[index]; }
        }

        public int Count
        {
            get { return _list.Count; }
        }

        public int Capacity
        {
            get
            {
                return _list.Capacity;
            }
            set
            {
                _list.Capacity = value;
            }
        }

        #region Methods and Functions

        /// <summary>
        /// Keeps the list ordered by PortID without a full re-sort; a null argument is ignored.
        /// </summary>
        public void InsertSorted(SuspectedConnection ddps)
        {

            SuspectedConnection ddsp = ddps;
            if (ddsp == null)
                return;
            int key = ddps.PortID;

            //Binary search
            int lo = 0, hi = _list.Count, mi;

            while (lo < hi)
            {
                mi = lo + (hi - lo) / 2;
                // Lower-bound binary search: lo ends at the first entry whose PortID is not below
                // key, so the list must already be sorted by PortID ascending.
                if (this[mi].PortID < key)
                    lo = mi + 1;
                else
                    hi = mi;
            }

            // lo = lower index to insert 
            if (lo < _list.Count)
            {
                // A PortID already present is ignored, so each port holds at most one suspected
                // connection and the first one inserted wins.
                if (this[lo].PortID == key)
                    return; //Oh, this is already in the collection.
            }

            //We prefer inserting at the end of the collection
            if (lo == _list.Count)
            {
                _list.Add(ddsp);
            }
            else
            {
                _list.Insert(lo, ddsp);
            }
        }

        /// <summary>
        /// Gets the Suspected Connection for a particular pin
        /// </summary>
        /// <param name="PortID">The PinID of the input you would like to check</param>
        /// <returns>The SuspectedConnection for the Input at the given pin, or NULL for no result</returns>
        public SuspectedConnection GetByPortID(int PortID)
        {
            int lo = 0;
            int hi = this._list.Count - 1;
            while (lo <= hi)
            {
                // Lower-bound search: on exit lo is the first index whose PortID is not below the
                // requested one. Only valid while the list is sorted by PortID ascending.
                int midX = lo + (hi - lo) / 2;
                if (this[midX].PortID < PortID)
                {
                    lo = midX + 1;
                }
                else
                {
                    hi = midX - 1;
                }
            }
            // lo can equal Count when every PortID is smaller, so it is checked before indexing.
            if (lo < this._list.Count && this[lo].PortID == PortID)
            {
                return this[lo];
            }
            return null;
        }

        /// <summary>
        /// Gathers every entry of one fault group into a new collection, which InsertSorted orders
        /// by PortID. Needs this list sorted by FG_Item_ID ascending first, for example through
        /// SortByFaultGroupIDAscending.
        /// </summary>
        public SuspectedConnectionCollection GetByFaultGroupID(int fgid)
        {
            SuspectedConnectionCollection output = new SuspectedConnectionCollection();
            int lo = 0;
            int hi = this._list.Count - 1;
            while (lo <= hi)
            {
                int midX = lo + (hi - lo) / 2;
                if (this[midX].FG_Item_ID < fgid)
                {
                    lo = midX + 1;
                }
                else
                {
                    hi = midX - 1;
                }
            }

            // lo is the first entry of the group, so the downward loop usually yields just that
            // entry and the upward loop gathers the rest. Entries sharing a PortID with one
            // already gathered are dropped by InsertSorted.
            if (lo < this._list.Count && this[lo].FG_Item_ID == fgid)
            {
                for (int i = lo; i >= 0 && this[i].FG_Item_ID == fgid; i--)
                    output.InsertSorted(this[i]);
                for (int i = lo + 1; i < this._list.Count && this[i].FG_Item_ID == fgid; i++)
                    output.InsertSorted(this[i]);
            }

            return output;
        }

        #region Sorts
        public void Add(SuspectedConnection connection) => InsertSorted(connection);
        public void Sort() => SortByPortIDAscending();
        public void Normalize() => SortByPortIDAscending();
        public void DisableAllFailOutcomes() => SortByPortIDAscending();

        public void SortByPortIDAscending()
        {
            _list.Sort(SortByPort);
        }

        public void SortByFaultGroupIDAscending()
        {
            _list.Sort(SortByFaultGroupID);
        }

        /// <summary>
        /// Orders by PortID and puts null entries last, so a list sorted this way suits
        /// InsertSorted and GetByPortID.
        /// </summary>
        private int SortByPort(SuspectedConnection s1, SuspectedConnection s2)
        {
            if (s1 == null)
                return (s2 == null) ? 0 : 1; // Nulls go to the end
            if (s2 == null)
                return -1; // SOMETHING comes before nothing
            //Check bitpins
            return s1.PortID.CompareTo(s2.PortID);
        }
        /// <summary>
        /// Orders by FG_Item_ID and puts null entries last, the order GetByFaultGroupID searches
        /// in.
        /// </summary>
        private int SortByFaultGroupID(SuspectedConnection s1, SuspectedConnection s2)
        {
            if (s1 == null)
                return (s2 == null) ? 0 : 1; // Nulls go to the end
            if (s2 == null)
                return -1; // SOMETHING comes before nothing

            //Check item IDs
            return s1.FG_Item_ID.CompareTo(s2.FG_Item_ID);
        }

        #endregion

        public void Clear()
        {
            _list.Clear();
        }

        #endregion

        #region IEnumerable<SuspectedConnection> Members

        public IEnumerator<SuspectedConnection> GetConnectionEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        IEnumerator<SuspectedConnection> IEnumerable<SuspectedConnection>.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion

        #region IDSIBinary

        public void Read(ProjectReader reader)
        {
            // The version number is read and skipped; entries are appended after any already held
            // and are not re-sorted.
            reader.ReadInt16();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                // Each entry is appended as read, so the list keeps file order rather than PortID
                // order until a sort is called.
                SuspectedConnection desc = reader.ReadObject<SuspectedConnection>();
                this._list.Add(desc);
            }
        }

        public int Write(ProjectWriter writer)
        {
            // Layout: version, entry count, then each entry in list order. Read expects this
            // order.
            writer.Write(FILEVER);
            writer.Write(_list.Count);
            int sum = 0;
            for (int i = 0; i < _list.Count; i++)
            {
                sum += ((IDSISerializer)_list[i]).Write(writer);
            }
            //Entire Class Declaration + List Entries
            return 2 + 4 + sum;
        }

        #endregion

        #region IDSIEmbeddedSerializer Members

        public void ReadEmbeddedFormat(ProjectReader reader)
        {
            short ver = reader.ReadInt16();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                // Entries are appended in file order without duplicate checks or sorting.
                _list.Add(reader.ReadEmbeddedObject<SuspectedConnection>());
            }
        }

        public int WriteEmbeddedFormat(ProjectWriter writer)
        {
            // Layout matches ReadEmbeddedFormat: version, count, then each entry's embedded form.
            writer.Write(SuspectedConnectionCollection.EmbeddedFILEVER);
            writer.Write(_list.Count);
            int 
            len = 0;
            for (int i = 0; i < _list.Count; i++)
            {

                len += ((IDSIEmbeddedSerializer)_list[i]).WriteEmbeddedFormat(writer);
            }
            // The 2 and 4 are the version short and the count int; for example, three entries that
            // each report 19 bytes give 2 + 4 + 57 = 63.
            return 2 + 4 + len;
        }

        #endregion

        
    }
}
