/*
 * Holds an ordered list of IBITParameter items alongside a cloned snapshot, so the collection can
 * report whether the list changed since the last AcceptChanges. Items arrive through Add or
 * through Import and TryImport, which the XML reader calls once per tag, and both drop any entry
 * lacking a key or a value. WriteXml emits both the current list and the snapshot, while AppendTo
 * builds a text form holding only the current items.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace EVRALIX.DataConverters.DASH
{

    internal class IBITParameterCollection : IEnumerable<IBITParameter>, EVRALIX.Xml.IXmlReader
    {
        private int OriginalCount;
        private List<IBITParameter> _list;
        /// <summary>
        /// Snapshot filled by AcceptChanges; HasChanged compares it against _list.
        /// </summary>
        private List<IBITParameter> OriginalParameters;

        public bool HasChanged
        {
            #region Function: get: HasChanged()

            // A length mismatch answers at once; otherwise items at the same index are compared
            // with !=, so reordering counts as a change. Two empty lists give false.
            get
            {
                if (_list.Count != OriginalParameters.Count)
                {
                    return true;
                }

                for(var i = _list.Count - 1; i >= 0; i--)
                {
                    if (_list[i] != OriginalParameters[i]) return true;
                }

                return false;
            }

            #endregion
        }

        public int Count => _list.Count;

        public IBITParameterCollection()
        {
            _list = new List<IBITParameter>();
            OriginalParameters = new List<IBITParameter>();
        }

        /// <summary>
        /// Copies the item references from src but starts with an empty snapshot, so HasChanged is
        /// true whenever src held items, until AcceptChanges is called.
        /// </summary>
        public IBITParameterCollection(IBITParameterCollection src)
        {
            _list = new List<IBITParameter>();
            foreach (var param in src._list) _list.Add(param);
            OriginalParameters = new List<IBITParameter>();
        }

        /// <summary>
        /// Replaces the snapshot with one Clone of each current item, kept in the same order that
        /// HasChanged compares them.
        /// </summary>
        public void AcceptChanges()
        {
            OriginalParameters.Clear();
            foreach (var param in _list)
            {
                OriginalParameters.Add(param.Clone());
            }
        }

        /// <summary>
        /// Empties only the live list and leaves the snapshot, so HasChanged reports true if the
        /// snapshot held items.
        /// </summary>
        public void ClearParameters()
        {
            _list.Clear();
        }

        public void Add(IBITParameter param)
        {
            _list.Add(param);
        }

        public IEnumerator<IBITParameter> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        /// <summary>Parameters held as XML text in a test attribute; empty text gives an empty collection.</summary>
        public static IBITParameterCollection FromXmlString(string xml) =>
            string.IsNullOrWhiteSpace(xml) ? new IBITParameterCollection() : EVRALIX.Xml.MlReader.LoadDetailType<IBITParameterCollection>("ParametersData", xml);

        /// <summary>
        /// Each IBITParameterCollection element is read as one parameter and kept only if both Key
        /// and Value are non-empty. Returns true to claim that tag, true for the ParametersData
        /// container, and false for any other tag.
        /// </summary>
        public bool Import(EVRALIX.Xml.MlReader xml, string tag)
        {
            if (tag == "IBITParameterCollection")
            {
                var param = xml.ReadClassData<IBITParameter>(tag);
                if (!string.IsNullOrEmpty(param.Key) && !string.IsNullOrEmpty(param.Value))
                {
                    _list.Add(param);
                }

                return true;
            }

            return tag == "ParametersData";
        }

        /// <summary>
        /// Handles items the same way as Import, but does not claim the ParametersData container
        /// tag and returns false for it.
        /// </summary>
        public bool TryImport(EVRALIX.Xml.MlReader xml, string tag)
        {
            if (tag != "IBITParameterCollection")
            {
                return false;
            }

            var param = xml.ReadClassData<IBITParameter>(tag);
            if (!string.IsNullOrEmpty(param.Key) && !string.IsNullOrEmpty(param.Value))
            {
                _list.Add(param);
            }

            return true;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            #region Function: GetEnumerator()

            return _list.GetEnumerator();

            #endregion
        }

        public bool HasParameters
        {
            #region Function: HasParameters()

            get
            {
                return (_list.Count > 0);
            }

            #endregion
        }

        /// <summary>
        /// Nests the snapshot inside the same element after the current items, so a reader sees
        /// both lists.
        /// </summary>
        public void WriteXml(XmlWriter xml, string tag)
        {
            #region Function: WriteXml(XmlWriter xml, string tag)
            xml.WriteStartElement(tag);

            foreach (var param in _list) param.WriteXml(xml);

            xml.WriteStartElement("OriginalParameters");

            foreach (var param in OriginalParameters) param.WriteXml(xml);

            xml.WriteEndElement();

            xml.WriteEndElement();

            #endregion
        }

        /// <summary>
        /// Indents by two spaces per indentCount level (2 gives four spaces) and writes the items
        /// one level deeper; zero or negative skips the padding. The tag is written as the
        /// Description text as is, and the opening element always gets a fixed two-space prefix.
        /// </summary>
        public void AppendTo(StringBuilder xml, string tag, int indentCount)
        {
            #region Function: AppendTo(StringBuilder xml, string tag, indentCount)
            xml.Append("  <IBITParameterCollection>");

            if (indentCount > 0)
            {
                xml.Append("".PadLeft(2 * indentCount));
            }
            xml.Append("<Description>" + tag + "</Description>");

            foreach (var param in _list) param.AppendIndented(xml, indentCount + 1);

            xml.AppendLine();

            if (indentCount > 0)
            {
                xml.Append("".PadLeft(2 * indentCount));
            }
            xml.Append("</IBITParameterCollection>");

            #endregion
        }

    }
}
