/*
 * Holds insertion-ordered lists of limit sets and system conditions, a resource record, and a
 * helper that maps MaskType values to and from their attribute strings. Each serializable type
 * writes a version stamp from the same ResourceArrays element. On read, each type consumes the
 * version first and then its fields or, for collections, an Int16 count and that many objects.
 * Resources can also be filled node by node from XML and written back with the same tag names. The
 * system-condition collection must be sorted by ID before FindById can find anything reliably.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using EVRALIX.Enums;
using EVRALIX.Project;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project.Tests.Implement
{
    internal static class MaskTypeClass
    {
        /// <summary>
        /// Finds the enum field that has the value's name and returns its first
        /// StringValueAttribute text, or an empty string when the member has no such attribute.
        /// </summary>
        public static string GetStringValue(this MaskType a) { StringValueAttribute[] d = (StringValueAttribute[])a.GetType().GetField(a.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false); return d.Length > 0 ? d[0].StringVal : ""; }
        public static string GetDisplayValue(this MaskType a) { DisplayValueAttribute[] d = (DisplayValueAttribute[])a.GetType().GetField(a.ToString()).GetCustomAttributes(typeof(DisplayValueAttribute), false); return d.Length > 0 ? d[0].DisplayVal : ""; }
        /// <summary>
        /// Scans every MaskType member and compares attribute strings exactly. If two members share
        /// a string, the one declared first wins. With no match, d is default and the result is
        /// false.
        /// </summary>
        public static bool TryParse(string a, out MaskType d) { foreach (MaskType i in Enum.GetValues(typeof(MaskType))) if (i.GetStringValue() == a) { d = i; return true; } d = default(MaskType); return false; }
    }

    public class LimitSetCollection : IEnumerable<LimitSet>, IEnumerable, IDSISerializer
    {
        private List<LimitSet> _list;
        public int Count { get { return _list.Count; } }
        public LimitSet this[int index] { get { return _list[index]; } }
        public LimitSetCollection() { _list = new List<LimitSet>(); }
        public void Add(LimitSet a) { _list.Add(a); }

        public IEnumerator<LimitSet> GetEnumerator() { return _list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return _list.GetEnumerator(); }

        /// <summary>
        /// Version stamp written ahead of the count; Resource and SystemConditionCollection read
        /// the same element.
        /// </summary>
        private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);
        public bool ImportXml(MlReader reader, string NodeName) { return false; }
        /// <summary>
        /// After the version comes an Int16 count, then that many objects. Null results are
        /// dropped, so Count can end up lower than the stored count.
        /// </summary>
        public void Read(ProjectReader reader) { int c, i; reader.ReadFileVersion(); 
            for(c = reader.ReadInt16(), i = 0; i < c; i++){LimitSet l = reader.ReadObject<LimitSet>(); if(l!=null)_list.Add(l);}
        }
        /// <summary>
        /// Returns 6 plus the byte counts reported by each element's write.
        /// </summary>
        public int Write(ProjectWriter w)
        { int r, c; int i; w.WriteFileVersion(FILEVER); for(w.Write(c=_list.Count), r = 6, i=0; i<c; i++)r+=w.Write(_list[i]); return r;}
    }
    public class Resource : IDSISerializer, IXmlReader
    {
        public int ID { get; set; }
        public string Resource_ID { get; set; }
        public string Resource_Ext_ID { get; set; }
        public string Label { get; set; }
        public string Description { get; set; }
        public string Type { get; set; }
        public string Category { get; set; }

        /// <summary>
        /// A fresh instance writes empty strings rather than nulls in both the binary and XML
        /// forms.
        /// </summary>
        public Resource() { ID = 0; Type = Resource_ID = Resource_Ext_ID = Description = Label = Category = string.Empty; }

        /// <summary>
        /// The field order must match Write exactly: ID, both resource IDs, label, description,
        /// type, category.
        /// </summary>
        public void Read(ProjectReader r) { r.ReadFileVersion(); ID = r.ReadInt16(); Resource_ID = r.ReadString(); Resource_Ext_ID = r.ReadString(); Label = r.ReadString(); Description = r.ReadString(); Type = r.ReadString(); Category = r.ReadString(); }
        private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);
        /// <summary>
        /// The byte counts of ID and the version are not added to i. The result is 6 plus the sizes
        /// of the six strings.
        /// </summary>
        public int Write(ProjectWriter w) { int i = 0; w.WriteFileVersion(FILEVER); w.Write(ID); i += w.Write(Resource_ID); i += w.Write(Resource_Ext_ID); i += w.Write(Label); i += w.Write(Description); i += w.Write(Type); i += w.Write(Category); return 6 + i; }
        /// <summary>
        /// The loader calls this once per child node. Unknown node names return false so the caller
        /// can deal with them.
        /// </summary>
        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            if (NodeName == "RSN")
            {
                Resource_ID = reader.ReadString(NodeName);
                // Besides storing the text, registers this resource in the loader's sorted ID set
                // and adopts the integer it returns as ID.
                ID = ProjectLoader.loader.SortedResourceIDs.Add(Resource_ID, this);
            }
            else if (NodeName == "ExtRSN")
                Resource_Ext_ID = reader.ReadString(NodeName);
            else if (NodeName == "Label")
                Label = reader.ReadString(NodeName);
            else if (NodeName == "Desc")
                Description = reader.ReadString(NodeName);
            else if (NodeName == "Type")
                Type = reader.ReadString(NodeName);
            else if (NodeName == "Category")
                Category = reader.ReadString(NodeName);
            else
                return false;
            return true;
        }
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            // The element name comes from the string resolver. The child tags match the names
            // Import accepts, so the output can be read back.
            writer.WriteStartElement(StringResolver.GetString(69082));
            writer.WriteElementString("RSN", Resource_ID);
            writer.WriteElementString("ExtRSN", Resource_Ext_ID);
            writer.WriteElementString("Label", Label);
            writer.WriteElementString("Desc", Description);
            writer.WriteElementString("Type", Type);
            writer.WriteElementString("Category", Category);
            writer.WriteEndElement();
        }
    }
    #region Sytem Condition related class

    /// <Summary>
    /// A class to store a collection of system conditions
    /// </Summary> 
    public class SystemConditionCollection : IEnumerable<SystemCondition>, IEnumerable, IDSISerializer
    {
        #region Fields

        // the actual list
        private List<SystemCondition> _list;

        #endregion

        #region Semi-propties

        public int Count { get { return _list.Count; } }

        public SystemCondition this[int index]
        {
            get
            {
                return _list[index];
            }
        }
        #endregion

        #region construction

        /// <Summary>
        /// Create an empty collection
        /// </Summary> 
        public SystemConditionCollection()
        {
            _list = new List<SystemCondition>();
        }

        public SystemCondition getCondition(int c) => FindById(c);

        /// <summary>
        /// Lower-bound binary search that assumes the list is sorted ascending by ID. For IDs
        /// [2,5,5,9] and c=5, u narrows 4→2→1 and l rises to 1, returning the first 5. For c=6, l
        /// ends at 3, whose ID 9 differs, so the result is null.
        /// </summary>
        public SystemCondition FindById(int c)
        {
            int l = 0, n = Count, u = n, i;
            while (l < u)
            { i = l + (u - l) / 2; if (this[i].ID >= c) u = i; else l = i + 1; }
            if (l < n && this[l].ID == c) return this[l];
            return null;
        }
        // this does not check for duplicate names!
        public void Add(SystemCondition sys) { _list.Add(sys); }

        #endregion


        #region IEnumerator<SystemCondition> interface implementations

        public IEnumerator<SystemCondition> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }
        
        #endregion IEnumerator<SystemCondition> interface implementations 

        #region IDSIIO interface methods

        private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);

        public bool ImportXml(MlReader reader, string NodeName)
        {
            return false;
        }

        public void Read(ProjectReader reader)
        {
            int c, i; reader.ReadFileVersion();
            // Same layout as the limit-set read. Null objects are skipped, so Count can end up
            // lower than the stored count.
            for (c = reader.ReadInt16(), i = 0; i < c; i++) { SystemCondition sys = reader.ReadObject<SystemCondition>(); if (sys != null) _list.Add(sys); }
        }

        public int Write(ProjectWriter writer)
        {
            // write out the length value
            int len = 0, c, i; writer.WriteFileVersion(FILEVER); for (writer.Write(c = _list.Count), i = 0; i < c; i++) len += writer.Write(_list[i]); return len;
        }
        #endregion IDSIIO interface methods 

        #region Sort

        public void Sort()
        {
            // List.Sort is not stable, so conditions with equal IDs may change their relative
            // order.
            _list.Sort((SystemCondition s1, SystemCondition s2) => (s1.ID.CompareTo(s2.ID)));
        }

        #endregion
    }
    #endregion
}
