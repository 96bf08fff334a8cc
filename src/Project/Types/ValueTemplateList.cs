/*
 * Keeps an ordered list of value templates that can be looked up by integer ID, by literal ID
 * string or by name, and that is saved and loaded through the project reader and writer in a plain
 * and an embedded form. Most string lookups scan from the end of the list and, when nothing
 * matches, create a template with the next free ID and append it, so many Get and Find calls
 * change the list. New IDs come from NextID, one above the highest ID present.
 */
using EVRALIX.Serialization;
using System;
using System.Collections;
using System.Collections.Generic;

namespace EVRALIX.Project.Types
{
    public class ValueTemplateList : IDSISerializer, IEnumerable<ValueTemplate>, IDSIEmbeddedSerializer
    {
        /// <summary>
        /// Version stamps written before the list; both read the same resource table element, so
        /// the plain and embedded forms carry one version value.
        /// </summary>
        private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);
        private static readonly short EmbeddedFILEVER = (short)ResourceArrays.GetInt32Element(5);

        /// <summary>
        /// Only the constructor and the two read methods replace the list; everything else changes
        /// it in place.
        /// </summary>
        public List<ValueTemplate> Templates { get; private set; }
        /// <summary>
        /// Scans every template and returns one past the largest ID, or 0 for a null or empty list;
        /// for IDs 3, 7 and 5 it yields 8. Gaps below the maximum are never filled.
        /// </summary>
        private int NextID
        {
            get
            {
                int next = 0;
                if (this.Templates != null)
                {
                    int index = this.Templates.Count - 1;
                    while (index >= 0)
                    {
                        if (this.Templates[index].ID >= next)
                            next = this.Templates[index].ID + 1;
                        int previousIndex = index - 1;
                        index = previousIndex;
                        if (previousIndex < 0)
                            break;
                    }
                }
                return next;
            }
        }

        public ValueTemplateList() => this.Templates = new List<ValueTemplate>();

        public void Read(ProjectReader reader)
        {
            Check.Require(reader != null, "reader is null");
            // The version is read to advance the reader, but its value is neither checked nor
            // kept.
            reader.ReadVersion();
            // Replaces the whole list, so templates added before Read are discarded.
            this.Templates = reader.ReadList<ValueTemplate>();
        }

        public int Write(ProjectWriter writer)
        {
            // The version goes out before the list, the same order Read consumes them in.
            writer.WriteVersion(ValueTemplateList.FILEVER);
            // The result adds a resource table element to the figure WriteList reports.
            return ResourceArrays.GetInt32Element(2) + writer.WriteList<ValueTemplate>(this.Templates);
        }

        public void ReadEmbeddedFormat(ProjectReader reader)
        {
            Check.Require(reader != null, "reader is null");
            reader.ReadVersion();
            // Same shape as Read, but uses the embedded list format.
            this.Templates = reader.ReadEmbeddedList<ValueTemplate>();
        }

        public int WriteEmbeddedFormat(ProjectWriter writer)
        {
            writer.WriteVersion(ValueTemplateList.EmbeddedFILEVER);
            return ResourceArrays.GetInt32Element(2) + writer.WriteEmbeddedList<ValueTemplate>(this.Templates);
        }

        /// <summary>
        /// A template matching both LiteralID and Name is updated in place with the new Entity and
        /// Description and keeps its own ID; the passed item is then not stored. Otherwise the item
        /// gets a fresh ID, replacing any ID it carried, and is appended.
        /// </summary>
        public void Add(ValueTemplate item)
        {
            bool found = false;
            foreach (ValueTemplate template in this.Templates)
            {
                if (template.LiteralID == item.LiteralID && template.Name == item.Name)
                {
                    template.Entity = item.Entity;
                    template.Description = item.Description;
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                item.ID = this.NextID;
                this.Templates.Add(item);
            }
        }

        /// <summary>
        /// These overloads only forward. The string overloads of GetTemplate and FindTemplate, and
        /// their Attr variants, append a new template when nothing matches, while the int overloads
        /// return null on a miss.
        /// </summary>
        public ValueTemplate GetTemplate(int id) => FindById(id);
        public ValueTemplate GetTemplate(string tin) => FindOrAddLiteral(tin);
        public ValueTemplate GetTemplateByClassSubclass(string tin) => GetTemplate(tin);
        public ValueTemplate GetTemplate(string tin, string name) => FindOrAddByName(tin, name);
        public ValueTemplate FindTemplate(string name) => FindOrAddByNameOnly(name);
        public ValueTemplate FindTemplate(string tin, string name) => FindOrAddLiteralNamed(tin, name);
        public ValueTemplate GetAttrTemplate(int id) => GetTemplate(id);
        public ValueTemplate GetAttrTemplate(string tin) => GetTemplate(tin);
        public ValueTemplate GetAttrTemplate(string tin, string name) => GetTemplate(tin, name);
        public ValueTemplate FindAttrTemplate(string name) => FindTemplate(name);
        public ValueTemplate FindAttrTemplate(string tin, string name) => FindTemplate(tin, name);

        /// <summary>
        /// Searches from the end so that, with duplicate literal IDs, the most recently appended
        /// match wins. A miss appends a template with an empty name and the next free ID.
        /// </summary>
        public ValueTemplate FindOrAddLiteral(string tin)
        {
            for (int index = this.Templates.Count - 1; index >= 0; --index)
            {
                if (this.Templates[index].LiteralID == tin)
                    return this.Templates[index];
            }
            ValueTemplate valueTemplate = new ValueTemplate(this.NextID, tin, string.Empty);
            this.Templates.Add(valueTemplate);
            return valueTemplate;
        }

        /// <summary>
        /// A match on LiteralID has its Name overwritten with name, even when it differs, before
        /// being returned.
        /// </summary>
        public ValueTemplate FindOrAddLiteralNamed(string tin, string name)
        {
            for (int index = this.Templates.Count - 1; index >= 0; --index)
            {
                if (this.Templates[index].LiteralID == tin)
                {
                    this.Templates[index].Name = name;
                    return this.Templates[index];
                }
            }
            ValueTemplate valueTemplate = new ValueTemplate(this.NextID, tin, name);
            this.Templates.Add(valueTemplate);
            return valueTemplate;
        }

        /// <summary>
        /// Matches on Name and then rewrites the match's LiteralID to tin, so two calls with the
        /// same name and different literals leave one template holding the latest literal.
        /// </summary>
        public ValueTemplate FindOrAddByName(string tin, string name)
        {
            for (int index = this.Templates.Count - 1; index >= 0; --index)
            {
                if (this.Templates[index].Name == name)
                {
                    this.Templates[index].LiteralID = tin;
                    return this.Templates[index];
                }
            }
            ValueTemplate valueTemplate = new ValueTemplate(this.NextID, tin, name);
            this.Templates.Add(valueTemplate);
            return valueTemplate;
        }

        /// <summary>
        /// The parameter is compared against Name, not LiteralID; a miss appends a template with an
        /// empty literal ID.
        /// </summary>
        public ValueTemplate FindOrAddByNameOnly(string tin)
        {
            for (int index = this.Templates.Count - 1; index >= 0; --index)
            {
                if (this.Templates[index].Name == tin)
                    return this.Templates[index];
            }
            ValueTemplate valueTemplate = new ValueTemplate(this.NextID, string.Empty, tin);
            this.Templates.Add(valueTemplate);
            return valueTemplate;
        }

        /// <summary>
        /// Read-only counterparts of the find-or-add methods: they return null on a miss and never
        /// change the list.
        /// </summary>
        public ValueTemplate FindByName(string tin)
        {
            for (int index = this.Templates.Count - 1; index >= 0; --index)
            {
                if (this.Templates[index].Name == tin)
                    return this.Templates[index];
            }
            return null;
        }

        public ValueTemplate FindByLiteral(string tin)
        {
            for (int index = this.Templates.Count - 1; index >= 0; --index)
            {
                if (this.Templates[index].LiteralID == tin)
                    return this.Templates[index];
            }
            return null;
        }

        /// <summary>
        /// int.Equals behaves like ==; the backward scan returns the last template holding the ID.
        /// </summary>
        public ValueTemplate FindById(int id)
        {
            for (int index = this.Templates.Count - 1; index >= 0; --index)
            {
                int templateID = this.Templates[index].ID;
                if (templateID.Equals(id))
                    return this.Templates[index];
            }
            return null;
        }

        /// <summary>
        /// Copies the templates whose Entity reports IsBaseFlag into a new list sorted by Name; the
        /// stored list order is untouched. string.CompareTo is culture-sensitive, and a null Name
        /// on the left side throws.
        /// </summary>
        public List<ValueTemplate> ListSortedByEntityFirst()
        {
            List<ValueTemplate> valueTemplateList = new List<ValueTemplate>();
            foreach (ValueTemplate valueTemplate in this.Templates)
            {
                if (valueTemplate.Entity.IsBaseFlag())
                    valueTemplateList.Add(valueTemplate);
            }
            valueTemplateList.Sort((t1, t2) => t1.Name.CompareTo(t2.Name));
            return valueTemplateList;
        }

        /// <summary>
        /// Same as ListSortedByEntityFirst, but filters with HasAllFlagBits.
        /// </summary>
        public List<ValueTemplate> ListSortedByEntitySecond()
        {
            List<ValueTemplate> valueTemplateList = new List<ValueTemplate>();
            foreach (ValueTemplate valueTemplate in this.Templates)
            {
                if (valueTemplate.Entity.HasAllFlagBits())
                    valueTemplateList.Add(valueTemplate);
            }
            valueTemplateList.Sort((t1, t2) => t1.Name.CompareTo(t2.Name));
            return valueTemplateList;
        }

        /// <summary>
        /// Same again, filtering with HasLowNibbleFlags.
        /// </summary>
        public List<ValueTemplate> ListSortedByEntityThird()
        {
            List<ValueTemplate> valueTemplateList = new List<ValueTemplate>();
            foreach (ValueTemplate valueTemplate in this.Templates)
            {
                if (valueTemplate.Entity.HasLowNibbleFlags())
                    valueTemplateList.Add(valueTemplate);
            }
            valueTemplateList.Sort((t1, t2) => t1.Name.CompareTo(t2.Name));
            return valueTemplateList;
        }

        /// <summary>
        /// Returns the live list enumerator; adding a template during enumeration, including
        /// through a find-or-add call, makes the next MoveNext throw InvalidOperationException.
        /// </summary>
        public IEnumerator<ValueTemplate> GetTemplateEnumerator() => this.Templates.GetEnumerator();
        public ValueTemplate GetValueTemplate(string name) => FindByName(name);

        /// <summary>
        /// Both interface implementations walk the stored list in insertion order, not sorted.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator() => this.Templates.GetEnumerator();

        IEnumerator<ValueTemplate> IEnumerable<ValueTemplate>.GetEnumerator() => this.Templates.GetEnumerator();
    }
}
