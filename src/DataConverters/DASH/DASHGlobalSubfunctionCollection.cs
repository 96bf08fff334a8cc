/*
 * Holds a flat list of DASH subfunctions that Import fills from XML, one subfunction per call, and
 * WriteXml writes back as one wrapper element around each subfunction's own XML. Import reads a
 * subfunction block, an optional separate name element and a shapes element, then fills in a blank
 * name or prefix before appending the result. AddRange replaces the contents with clones taken
 * from another collection.
 */
using System.Collections;
using System.Collections.Generic;

using System.Xml;
using EVRALIX.Xml;

namespace EVRALIX.DataConverters.DASH
{
    internal class DASHGlobalSubfunctionCollection : IXmlReader, IEnumerable<DASHSubfunction>, IEnumerable
    {
        public DASHConverter Converter { get; private set; }
        /// <summary>
        /// Backing list in insertion order; Add and Import do no sorting and no duplicate check.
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

        public DASHGlobalSubfunctionCollection()
        {
            _list = new List<DASHSubfunction>();
        }

        /// <summary>
        /// Linear scan using string.Equals, which is ordinal and case-sensitive; a null name
        /// matches only a subfunction whose FunctionName is also null.
        /// </summary>
        public bool ContainsFunction(string subfunctionName)
        {
            foreach (DASHSubfunction sf in _list)
            {
                if (string.Equals(sf.FunctionName, subfunctionName))
                    return true;
            }

            return false;
        }

        public void Add(DASHSubfunction subfunction)
        {
            _list.Add(subfunction);
        }

        /// <summary>
        /// Reads children until the end of nodeName, and any unrecognized element makes it return
        /// false at once without adding anything. If several subfunction elements appear, only the
        /// last one read is kept. It also returns false when no subfunction element was seen.
        /// </summary>
        public bool Import(MlReader reader, string nodeName)
        {
            DASHSubfunction subfunction = null;
            string convertedSubfunctionName = null;

            while (!reader.EndOfBlock(nodeName))
            {
                switch (reader.NodeName)
                {
                    case Constant.S_0040_Subfunction:
                        subfunction = reader.ReadClassData<DASHSubfunction>(Constant.S_0040_Subfunction);
                        break;
                    case Constant.S_0011_SubFunctionName:
                        convertedSubfunctionName = reader.ReadElementString(Constant.S_0011_SubFunctionName);
                        break;
                    // The name and prefix are filled in here, so this only affects a subfunction
                    // and name read before this element. The separate name is used only when the
                    // subfunction's own FunctionName is blank.
                    case Constant.S_0100_Shapes:
                        {
                            if (subfunction == null)
                            {
                                break;
                            }

                            if (string.IsNullOrWhiteSpace(subfunction.FunctionName))
                            {
                                if (string.IsNullOrWhiteSpace(convertedSubfunctionName) == false)
                                {
                                    subfunction.FunctionName = convertedSubfunctionName;
                                }
                            }

                            // A blank prefix is copied from the first shape only when that shape
                            // is a StartShape; otherwise the prefix stays blank.
                            if (string.IsNullOrWhiteSpace(subfunction.Prefix) == true)
                            {
                                if (subfunction.Shapes.Count > 0 && subfunction.Shapes[0] is StartShape)
                                {
                                    var shape = subfunction.Shapes[0] as StartShape;
                                    subfunction.Prefix = shape.Prefix;
                                }
                            }
                        }
                        break;
                    default:
                        return false;
                }
            }

            if (subfunction != null)
            {
                _list.Add(subfunction);
            }
            else
            {
                return false;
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
        /// Replaces rather than appends: the list is cleared first, so a null argument leaves this
        /// collection empty.
        /// </summary>
        public void AddRange(DASHGlobalSubfunctionCollection collection)
        {
            _list.Clear();

            if (collection == null)
                return;

            foreach (DASHSubfunction subfunction in collection)
            {
                _list.Add(subfunction.Clone());
            }
        }
    }
}
