/*
 * Holds one measurement's descriptive fields and moves them between a versioned binary project
 * format (through ProjectReader and ProjectWriter) and XML (node-by-node Import and WriteXml).
 * MeasurementCollection wraps a list of these objects. It stores them as a version tag, then a
 * count, then each item. FindById looks items up by ID with a binary search, which only finds the
 * right item once Sort has put the list in ascending ID order. During XML import, each measurement
 * gets its integer ID from the shared loader's SortedMeasurementIDs registry, keyed by its
 * Measurement_ID string.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using EVRALIX.Serialization;
using EVRALIX.Common;
using EVRALIX.Xml;
using System.Xml;

namespace EVRALIX.Project.Tests.Implement
{
    public class Measurement : IDSISerializer, IXmlReader
    {
        #region Constructor
        /// <summary>
        /// Location gets a fresh instance here because Read and Import fill the existing Location
        /// in place rather than assigning a new one.
        /// </summary>
        public Measurement()
        {
            ID = 0;

            // Explicitly initialize strings because they may be null and will break if referenced.

            Measurement_Ext_ID = String.Empty;
            Label = String.Empty;
            Description = String.Empty;
            Location = new MeasurementLocation();
            Position = String.Empty;
            Category = String.Empty;
            Measurement_ID = String.Empty;
            Units = String.Empty;
            ValuePersists = false;

            MeasuredValue = String.Empty;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Integer key used by Sort and FindById; the binary Read restores it directly, while XML
        /// Import takes it from the loader's registry.
        /// </summary>
        public int ID { get; set; }
        public string Measurement_ID { get; set; }
        public string Measurement_Ext_ID { get; set; }
        public string Label { get; set; }
        public string Description { get; set; }
        public MeasurementLocation Location { get; set; }
        public string Category { get; set; }
        public string Position { get; set; }
        public string Units { get; set; }
        public bool ValuePersists { get; set; }

        public string MeasuredValue { get; set; }

        #endregion

        // File-format version - bump this whenever Read() or Write() is changed to ensure compatibility
        static readonly short FILEVER = 361;

        #region IDSISerializer methods

        /// <summary>
        /// Fields must be consumed in exactly the order Write emits them. ValuePersists exists only
        /// in data tagged 361 or later, so a version 360 record stops after Units and leaves
        /// ValuePersists at the constructor's false.
        /// </summary>
        public void Read(ProjectReader reader)
        {
            short version = reader.ReadInt16(); // always version number first
            ID = reader.ReadInt32();
            Measurement_ID = reader.ReadString();
            Measurement_Ext_ID = reader.ReadString();
            Label = reader.ReadString();
            Description = reader.ReadString();
            // Reads into the existing Location object, so Location must be non-null at this point,
            // which the constructor ensures.
            reader.ReadClassData<MeasurementLocation>(this.Location);
            Position = reader.ReadString();
            Category = reader.ReadString();
            Units = reader.ReadString();
            if (version >= 361)
            {
                ValuePersists = reader.ReadBoolean();
            }
        }

        /// <summary>
        /// Emits FILEVER first, then the fields in Read's order. The returned count starts at 2 for
        /// the version tag and adds the sizes returned by the string and Location writes.
        /// </summary>
        public int Write(ProjectWriter writer)
        {
            int nbytes = 2;

            writer.Write(FILEVER);     // version tag

            // WARNING: NEVER delete or rearrange any of these lines!
            //   Only add to the bottom of the list!  THEN increment FILEVER at the TOP OF FILE!

            writer.Write(ID);
            nbytes += writer.Write(Measurement_ID);
            nbytes += writer.Write(Measurement_Ext_ID);
            nbytes += writer.Write(Label);
            nbytes += writer.Write(Description);
            nbytes += writer.Write(Location);
            nbytes += writer.Write(Position);
            nbytes += writer.Write(Category);
            nbytes += writer.Write(Units);
            writer.Write(ValuePersists);

            return nbytes;
        }

        #endregion

        #region IXmlReader methods

        /// <summary>
        /// Handles one child node per call, chosen by its name. It returns true for a recognised
        /// name and false otherwise, so the caller can deal with unknown nodes. The break after the
        /// switch makes the loop body run once.
        /// </summary>
        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            bool retValue = true;
            do
            {
                switch (NodeName)
                {
                    case "Measurement_ID":
                        Measurement_ID = reader.GetString(NodeName);
                        // The registry receives both the string key and this object, and its
                        // return value becomes ID, linking the text key to the integer key used
                        // for sorting and lookup.
                        ID = ProjectLoader.loader.SortedMeasurementIDs.Add(Measurement_ID, this);
                        break;

                    case "Measurement_Ext_ID":
                        Measurement_Ext_ID = reader.GetString(NodeName);
                        break;
                    case "Label":
                        Label = reader.GetString(NodeName);
                        break;
                    case "Description":
                        Description = reader.GetString(NodeName);
                        break;
                    case "Location":
                        reader.ReadObjectData<MeasurementLocation>(this.Location, NodeName);
                        break;
                    case "Position":
                        Position = reader.GetString(NodeName);
                        break;
                    case "Category":
                        Category = reader.GetString(NodeName);
                        break;
                    case "Units":
                        Units = reader.GetString(NodeName);
                        break;
                    case "ValuePersists":
                        ValuePersists = reader.GetBool(NodeName);
                        break;
                    default:
                        return false;
                }
                break;
            } while (retValue);

            return true;
        }

        /// <summary>
        /// Element names match the case labels in Import, so output from here can be fed back
        /// through Import node by node.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("Measurement");

            writer.WriteElementString("Measurement_ID", Measurement_ID);
            writer.WriteElementString("Measurement_Ext_ID", Measurement_Ext_ID);
            writer.WriteElementString("Label", Label);
            writer.WriteElementString("Description", Description);
            Location.WriteXml(writer);
            writer.WriteElementString("Position", Position);
            writer.WriteElementString("Category", Category);
            writer.WriteElementString("Units", Units);
            // Lower-casing turns .NET's "True"/"False" into "true"/"false".
            writer.WriteElementString("ValuePersists", ValuePersists.ToString().ToLower());
            writer.WriteEndElement();
        }

        #endregion
    }

    public class MeasurementCollection : IEnumerable<Measurement>, IDSISerializer
    {
        private List<Measurement> _list;

        // File-format version - bump this whenever Read() or Write() is changed to ensure compatibility
        static readonly short FILEVER = 5;

        #region Class Implementation

        #region Constructor
        public MeasurementCollection()
        {
            _list = new List<Measurement>();
        }
        #endregion

        #region Public Properties

        public int Count { get { return _list.Count; } }

        public Measurement this[int index] { get { return _list[index]; } }

        #endregion

        #region Public Methods

        /// <summary>
        /// Lower-bound binary search that returns the first element whose ID equals id, or null.
        /// With IDs [2,5,9] and id 6: mid 1 (5&lt;6) moves low to 2, mid 2 (9 is not below 6) moves
        /// high to 2, and the loop ends at index 2, where ID 9 does not match, so the result is
        /// null. With id 5 the search ends at index 1 and returns that element.
        /// </summary>
        public Measurement FindById(int id)
        {
            var lowIndex = 0;
            var highIndex = Count;
            while (lowIndex < highIndex)
            {
                // Computing the midpoint from the difference avoids overflowing lowIndex +
                // highIndex.
                int midIndex = lowIndex + (highIndex - lowIndex) / 2;
                if (this[midIndex].ID < id)
                {
                    lowIndex = midIndex + 1;
                    continue;
                }
                highIndex = midIndex;
            }
            // Guards the case where id is larger than every ID, which leaves lowIndex equal to
            // Count.
            if (lowIndex < Count)
            {
                if (this[lowIndex].ID == id)
                {
                    return this[lowIndex];
                }
            }
            return null;
        }

        /// <summary>
        /// Appends without keeping ID order, so call Sort before relying on FindById.
        /// </summary>
        public void Add(Measurement measurement)
        {
            _list.Add(measurement);
        }

        /// <summary>
        /// Reports every node as not handled.
        /// </summary>
        public bool ImportNode(MlReader reader, string NodeName)
        {
            return false;
        }

        #endregion

        #endregion // end Class Implementation

        #region IEnumerable methods

        public IEnumerator<Measurement> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() { return _list.GetEnumerator(); }

        #endregion

        #region IDSISerializer methods

        /// <summary>
        /// Appends to whatever the list already holds. Null results from ReadObject are skipped, so
        /// Count can end up smaller than the stored count.
        /// </summary>
        public void Read(ProjectReader reader)
        {
            short version = reader.ReadInt16();  // always version number first

            var cnt = reader.ReadInt32();
            for (int x = 0; x < cnt; x++)
            {
                var measurement = reader.ReadObject<Measurement>();
                if (measurement != null)
                {
                    _list.Add(measurement);
                }
            }
        }

        /// <summary>
        /// Layout is version tag, item count, then each Measurement. The returned total counts only
        /// the bytes reported by the item writes.
        /// </summary>
        public int Write(ProjectWriter writer)
        {
            int nbytes = 0;

            writer.Write(FILEVER); // 2-byte signed integer, Version of our file

            // Adding to list?  Update FILEVER (above).

            int count = this.Count;
            writer.Write(count);
            for (int i = 0; i < count; i++)
            {
                nbytes += writer.Write(_list[i]);
            }
            return nbytes;
        }

        #endregion

        /// <summary>
        /// Puts the list in ascending ID order, which FindById needs. List.Sort is not stable, so
        /// items with equal IDs may change their relative order.
        /// </summary>
        public void Sort()
        {
            _list.Sort((m1, m2) => m1.ID.CompareTo(m2.ID));
        }
    }
}
