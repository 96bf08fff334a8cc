/*
 * Holds one test location as an integer ID plus a LocationType kind. It is stored in binary
 * through Read and Write, whose field order must match. It is also imported from XML nodes whose
 * names decide both the kind and the ID lookup used through ProjectLoader.loader. Helper classes
 * turn a LocationType into its StringValue text and parse that text back.
 */
using System;
using EVRALIX.Xml;
using EVRALIX.Serialization;
using EVRALIX.Project;
using EVRALIX.Project.Diagnostics;
using EVRALIX.DataConverters;
using EVRALIX.Project.Views;
using EVRALIX.Reports;
using EVRALIX.Enums;

namespace EVRALIX.Project.Tests
{
    /// <summary>
    /// Location is a part of test views which has ID and enum types
    /// </summary>
    public class Location : IDSISerializer, IXmlReader
    {

        #region properties
        public int ID { get; set; }

        public LocationType Kind { get; set; }
        #endregion Properties

        #region constructors
        public Location()
            : base()
        {
            // The constructor calls ResetDefaults, so a new Location starts with ID 1 and kind
            // Path.
            ResetDefaults();
        }

        /// <summary>
        /// Initializes Location fields to default values
        /// </summary>
        public void ResetDefaults()
        {
            ID = 1;
            // Path is also the fallback of ParseLocationType.
            Kind = LocationType.Path;
        }

        #endregion constructors
        #region Att
        static readonly short FILEVER = 1;
        #endregion

        #region public methods

        public void Read(ProjectReader r)
        {
            r.BeginElement();
            // Reads the ID first and then the kind byte, the same order Write uses.
            ID = r.ReadInt();
            Kind = (LocationType)r.ReadByte();
        }

        public int Write(ProjectWriter w)
        {
            w.Write(Location.FILEVER);


            //WHEN YOU MAKE A CHANGE TO THIS FILE REMEMBER TO 
            // UPDATE Location.FileVer// SEE ABOVE

            w.Write(ID);
            // The kind is written as one byte, so its enum values must fit in 0 to 255.
            w.Write((Byte)Kind);

            // The size returned is a fixed value and does not depend on ID or Kind.
            return sizeof(short) + 8;
        }

        public override string ToString()
        {
            // Uses the enum name, not its StringValue description. For example, kind Path with ID
            // 3 gives "Path ID = 3".
            string id = Kind.ToString();
            string idone = " ID = ";
            return string.Format("{0}{1}{2}", id, idone, ID);
        }
        #endregion public methods
        /// <summary>
        /// Every recognised node sets both ID and Kind, so the last such node read decides the
        /// result. Returns false when a node is handled and true otherwise.
        /// </summary>
        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            if (NodeName == "Output")
            {
                this.Kind = LocationType.Path;
                // Output nodes take their ID from the sorted I/O object ID list.
                ID = ProjectLoader.loader.SortedIoObjectIDs.IDList(reader.Value());
            }
            else if (NodeName == "Path")
            {
                ID = ProjectLoader.loader.FindItemIntID(reader.Value());
                // default(LocationType) is the enum's zero value.
                this.Kind = default(LocationType);
            }
            else if (NodeName == "Behavior")
            {
                ID = ProjectLoader.loader.SortedObjectIDs.IDList(reader.Value());
                // Behavior and Net nodes both give the Decision kind but look up their IDs in
                // different lists.
                this.Kind = LocationType.Decision;
            }
            else if (NodeName == "Net")
            {
                ID = ProjectLoader.loader.SortedNetIDs.IDList(reader.Value());
                this.Kind = LocationType.Decision;
            }
            else
                return true;

            return false;
        }
    }

    #region Extensions class for the Enummm

    static class LocationTypeExtensions
    {
        /// <summary>
        /// returns the Location type in text form
        /// </summary>
        /// <param name="v"></param> LocationType
        /// <returns>text</returns>
        public static String GetDescription(this LocationType v)
        {
            // Reads the StringValueAttribute on the matching enum field through reflection. A
            // field without the attribute gives an empty string.
            var attributes = (EVRALIX.Enums.StringValueAttribute[])v.GetType().GetField(v.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.StringValueAttribute), true);

            return attributes.Length > 0
                ? attributes[0].ToString()
                : String.Empty;
        }
    }

    #endregion

    class LocationTypeClass
    {

        /// <summary>
        /// takes in text and returns a LocationType
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static LocationType ParseLocationType(String text)
        {
            foreach (LocationType v in Enum.GetValues(typeof(LocationType)))
            {
                // Exact, case-sensitive comparison; the first value whose description matches is
                // returned.
                if (v.GetDescription().Equals(text))
                    return v;
            }

            return LocationType.Path;
        }
    }

}
