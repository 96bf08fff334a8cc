/*
 * Keeps a list of description source entries in insertion order and carries it to and from XML.
 * Import adds one entry per DescriptionSource tag, and WriteXml writes every entry inside a
 * DescriptionSourceDefinitionCollection element. NextId hands out a fresh entry with an unused ID
 * without storing it, and enumeration walks the list directly.
 */
using EVRALIX.Project.Text;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using EVRALIX.Project;
using EVRALIX.Xml;

namespace EVRALIX.Project.Text
{
	internal class DescriptionSourceDefinitionCollection : IXmlReader, IEnumerable<DescriptionSourceDefinition>
	{
		#region Members
        List<DescriptionSourceDefinition> _list;
        #endregion // Members

		#region Construction and Destruction
		public DescriptionSourceDefinitionCollection(): base()
		{
            _list = new List<DescriptionSourceDefinition>();
		}
		#endregion // Construction and Destruction

        #region Public Methods
        /// <summary>
        /// Picks one more than the largest ID present, or 0 for an empty list; for IDs 0, 3 and 1
        /// the loop moves id to 1 and then 4, and returns 4. The new entry is not added, and a
        /// nonzero ID leaves its UpdateRequired true.
        /// </summary>
        public DescriptionSourceDefinition NextId()
        {
            int id = 0;

            foreach (DescriptionSourceDefinition def in _list)
            {
                if (def.ID >= id)
                    id = def.ID + 1;
            } // foreach-def

            DescriptionSourceDefinition src = new DescriptionSourceDefinition()
            {
                ID = id
            };

            return src;
        } // NextId()

        /// <summary>
        /// Compares by reference and scans from the end, so only the last occurrence of a repeated
        /// entry is removed; returns false when the entry is absent.
        /// </summary>
        public bool Remove(DescriptionSourceDefinition src)
        {
            for (int i = _list.Count; --i >= 0; )
            {
                DescriptionSourceDefinition def = _list[i];

                if (def == src)
                {
                    _list.RemoveAt(i);
                    return true;
                }
            } // for

            return false;
        } // Remove()

        public void RemoveAt(int index)
        {
            int min = 0;
            // Checks the range itself so the message carries the bad index; with 3 entries, index
            // 3 or -1 throws.
            if ((index >= _list.Count) || (index < min))
                throw new ArgumentOutOfRangeException("index", "Value = " + index.ToString() + " Min = " + min);
            _list.RemoveAt(index);
        }
        #endregion // Public Methods

        #region IXmlReader
        public virtual bool Import(MlReader reader, string tag)
        {
            switch (tag)
            {
                case "DescriptionSource":
                    DescriptionSourceDefinition src = reader.ReadClassData< DescriptionSourceDefinition>(tag);
                    // Entries the reader returns as null are skipped.
                    if(src!=null)
                        _list.Add(src);
                    break;
                default:
                    return false;
            }

            return true;
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("DescriptionSourceDefinitionCollection");
            foreach (DescriptionSourceDefinition src in _list)
            {
                src.WriteXml(writer);
            }
            writer.WriteEndElement();
        }
        #endregion IXmlReader

        #region IEnumerable Interface

        /// <summary>
        /// Every enumerator walks the underlying list, so changing the collection during a foreach
        /// throws InvalidOperationException.
        /// </summary>
        public IEnumerator<DescriptionSourceDefinition> GetEnumerator()
        {
            return _list.GetEnumerator();
        } // GetEnumerator()

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        } // IEnumerable.GetEnumerator()

        IEnumerator<DescriptionSourceDefinition> IEnumerable<DescriptionSourceDefinition>.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion // IEnumerable Interface Methods
    }
}
