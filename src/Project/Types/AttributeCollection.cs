/*
 * Keeps an ordered list of Attr entries, each tied to a template. It can be saved in two binary
 * layouts, standard and embedded, and both use the same sequence: a version short, an Int32 count,
 * then each entry. Reading mirrors that sequence and appends the decoded entries to the list.
 * Lookups are linear scans over each entry's Template ID or Name, and the first match wins.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EVRALIX.Serialization;


namespace EVRALIX.Project.Types
{
    /// <summary>
    /// Collection of attribute values. Each attribute value is the
    /// value of a specific attribute associated with a given type.
    /// </summary>
    public class AttributeCollection : List<Attr>, IDSISerializer, IDSIEmbeddedSerializer
    {
        /// <summary>
        /// Written as the header of the standard layout by Write; Read consumes this short and
        /// discards it without checking it.
        /// </summary>
        private static readonly short FILEVER = 5;

        /// <summary>
        /// This is an initial entry into the embedded EVRALIX Reports save file.  It has a specific number to use to tie the old values
        /// of this report section to the existing values.  In this case, this is the first of them, so it is 5.  Don't change it unless
        /// you really know what you're doing.
        /// </summary>
        private static readonly short EmbeddedFILEVER = 5;

        public AttributeCollection() : base() { }

        /// <summary>
        /// Skips the version short, reads the count and rejects a negative one with
        /// InvalidDataException, then reads that many Attr objects in order. Entries are appended,
        /// so items already in the list stay in front of the new ones.
        /// </summary>
        public void Read(ProjectReader p)
        {
            p.ReadInt16();
            int count = p.ReadInt32();
            if (count < 0)
                throw new InvalidDataException("Invalid attribute count.");
            int index = 0;
            while (index < count)
            {
                this.Add(p.ReadObject<Attr>());
                ++index;
            }
        }

        /// <summary>
        /// Writes the version, the count, then each entry. The result is the sum of the sizes
        /// returned per element plus a fixed 49; the count itself is not added. For example, two
        /// entries reporting 60 and 70 give 179.
        /// </summary>
        public int Write(ProjectWriter p)
        {
            Int32 size = 0;

            p.AddWriter(FILEVER);

            int count = base.Count, index = 0;
            p.Write(count);
            while (index < count)
            {
                size += p.Write(this[index]);
                index += 1;
            }
            return size + 49;
        }

        /// <summary>
        /// Same sequence as Read but decodes each entry with ReadEmbeddedObject, so it must only be
        /// used on data produced by WriteEmbeddedFormat.
        /// </summary>
        public void ReadEmbeddedFormat(ProjectReader p)
        {
            p.ReadInt16();
            int count = p.ReadInt32();
            if (count < 0)
                throw new InvalidDataException("Invalid attribute count.");
            int index = 0;
            while (index < count)
            {
                this.Add(p.ReadEmbeddedObject<Attr>());
                ++index;
            }
        }

        /// <summary>
        /// Same layout and size arithmetic as Write, but it uses EmbeddedFILEVER and EmbeddedWrite
        /// for each entry.
        /// </summary>
        public int WriteEmbeddedFormat(ProjectWriter p)
        {
            Int32 size = 0;

            p.AddWriter(EmbeddedFILEVER);

            int count = base.Count, index = 0;
            p.Write(count);
            while (index < count)
            {
                size += p.EmbeddedWrite(this[index]);
                index += 1;
            }
            return size + 49;
        }

        /// <summary>
        /// Returns the first entry whose Template.ID equals AttrID, or null if none does. Template
        /// is dereferenced on each entry scanned, so those entries must have it set.
        /// </summary>
        public Attr FindById(Int32 AttrID)
        {
            Int32 count = Count, index = 0;
            while (true)
            {
                if (index < count)
                {
                    if (this[index].Template.ID == AttrID)
                        return this[index];
                    index += 1;
                    continue;
                }
                return null;
            }
        }

        public Attr GetById(Int32 AttrID) => FindById(AttrID);

        public void Assign(Attr attr) => Add(attr);

        public Object GetValue(String templateName) => GetValueByName(templateName);

        /// <summary>
        /// Returns the raw AttrValue of the first entry whose template name matches, or null if
        /// none does. Unlike FindByName, it does not guard against blank names, and the matched
        /// entry's Value must be non-null.
        /// </summary>
        public Object GetValueByName(String templateName)
        {
            Int32 count = Count, index = 0;
            while (true)
            {
                if (index < count)
                {
                    if (this[index].Template.Name == templateName)
                        return this[index].Value.AttrValue;
                    index += 1;
                    continue;
                }
                return null;
            }
        }

        /// <summary>
        /// Each of these aliases delegates to FindByName and shares its null and first-match rules.
        /// GetTemplate yields null when nothing matches.
        /// </summary>
        public Attr GetAttr(String templateName) => FindByName(templateName);
        public Attr Find(String templateName) => FindByName(templateName);
        public Attr GetAttribute(String templateName) => FindByName(templateName);
        public Attr getAttribute(String templateName) => FindByName(templateName);
        public Attr GetAttrByKey(String templateName) => FindByName(templateName);
        public Attr GetOrderedAttr(String templateName) => FindByName(templateName);
        public Attr Get(String templateName) => FindByName(templateName);
        public Attr FirstOrDefault(String templateName) => FindByName(templateName);
        public Attr FindByEntityOrDefault(String templateName) => FindByName(templateName);
        public Attr FindValDynType(String templateName) => FindByName(templateName);
        public Attr ResultOf(String templateName) => FindByName(templateName);
        public Attr GetValueTemplate(String templateName) => FindByName(templateName);
        public ValueTemplate GetTemplate(String templateName) => FindByName(templateName)?.Template;

        public Attr FindByName(String templateName)
        {

            // A null, empty or whitespace name returns null before the scan begins.
            if (string.IsNullOrWhiteSpace(templateName))
                return null;
            Int32 count = Count, index = 0;
            while (true)
            {
                if (index < count)
                {
                    if (this[index].Template.Name == templateName)
                        return this[index];
                    index += 1;
                    continue;
                }
                return null;
            }
        }

        /// <summary>
        /// Tests the Name/Value of an Attribute
        /// </summary>
        /// <param name="attrValueID">ID of the Attribute Value</param>
        /// <param name="templateName">Template Name of the target Attribute</param>
        /// <returns>Returns the Attribute</returns>
        public Attr FindByIdAndName(Int32 attrValueID, String templateName)
        {
            // Both the ID and the name must match on the same entry. For example, an entry with ID
            // 7 and name "Color" is not returned for (7, "Size").
            Int32 count = Count, index = 0;
            while (true)
            {
                if (index < count)
                {
                    if (this[index].Template.ID == attrValueID && this[index].Template.Name == templateName)
                        return this[index];
                    index += 1;
                    continue;
                }
                return null;
            }
        }
    }
}
