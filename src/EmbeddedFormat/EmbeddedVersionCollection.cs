using System;
using System.Collections.Generic;
using System.Xml;
using EVRALIX.Serialization;
using EVRALIX.Workbench;
using EVRALIX.Xml;

namespace EVRALIX.EmbeddedFormat
{
    /// <summary>
    /// Serializable list of EmbeddedVersion
    /// </summary>
    public class EmbeddedVersionCollection : IEnumerable<EmbeddedVersion>, IXmlReader, IDSISerializer, IDSIEmbeddedSerializer
    {
        private List<EmbeddedVersion> _list;
        public int Count
        {
            get
            {
                return _list.Count;
            }
        }
        public EmbeddedVersion this[int index]
        {
            get
            {
                return _list[index];
            }
        }

        /// <summary>
        /// Create the collection
        /// </summary>
        public EmbeddedVersionCollection()
        {
            _list = new List<EmbeddedVersion>();
        }

        /// <summary>
        /// Add a new object, create and return it
        /// </summary>
        /// <param name="d"></param>
        /// <param name="action"></param>
        /// <param name="username"></param>
        public EmbeddedVersion AddNew(WorkbenchDiagnostic d, string action, string username)
        {
            EmbeddedVersion version;
            // The first entry has no predecessor; every later entry is linked to the entry
            // currently last in the list, so entries must be added in history order.
            if (_list.Count == 0)
                version = new EmbeddedVersion(d, action, username);
            else
                version = new EmbeddedVersion(d, _list[_list.Count - 1], action, username);
            _list.Add(version);
            return version;
        }

        /// <summary>
        /// Find and remove an object from the collection
        /// </summary>
        /// <param name="version"></param>
        public bool Remove(EmbeddedVersion version)
        {
            // Scans from the end, so the most recently added match is removed; comparison is by
            // reference and only one occurrence is removed.
            for (int i = _list.Count; --i >= 0;)
            {
                if (_list[i] == version)
                {
                    _list.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Get the Enumerator
        /// </summary>
        public IEnumerator<EmbeddedVersion> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        /// <summary>
        /// Get the Enumerator
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        /// <summary>
        /// Import the object from XML
        /// XML origined from a call to SaveXml
        ///
        /// Return true if success
        /// </summary>
        /// <param name="X"></param>
        /// <param name="ATag"></param>
        public bool Import(MlReader X, string ATag)
        {
            // process child tags
            while (X.FindStartTag(ATag))
            {
                EmbeddedVersion version = X.ReadClassData<EmbeddedVersion>(ATag);
                if (version != null)
                {
                    _list.Add(version);
                }
            }
            return true;
        }

        /// <summary>
        /// Software interface
        /// </summary>
        /// <param name="XW"></param>
        /// <param name="Tag"></param>
        public void SaveXml(XmlWriter XW, string Tag)
        {
            XW.WriteStartElement(Tag);

            foreach (EmbeddedVersion value in _list)
            {
                // Each entry is written under the generic item tag, and the outer tag is the one
                // passed in.
                value.WriteXml(XW, XmlDoc.STR_CLASS_ITEM);
            }

            XW.WriteEndElement();
        }

        private static readonly short FILEVER = 5;
        private static readonly short EmbeddedFILEVER = 5;

        public void Read(ProjectReader XR)
        {
            // The version is read to advance past it; the item layout does not depend on it here.
            short version = XR.ReadVersion();

            // The count is read before the items; a null item is skipped, so the list may end up
            // shorter than the count.
            int cnt = XR.ReadInt32();
            for (int i = 0; i < cnt; i++)
            {
                EmbeddedVersion value = XR.ReadObject<EmbeddedVersion>();
                if (value != null)
                {
                    _list.Add(value);
                }
            }
        }

        public int Write(ProjectWriter XW)
        {
            XW.WriteVersion(FILEVER);

            int cnt = 0;
            XW.WriteInt32(_list.Count);
            for (int i = 0; i < _list.Count; i++)
            {
                cnt += XW.WriteObject(_list[i]);
            }

            // The returned size counts the two-byte version, the four-byte count and the object
            // sizes.
            return sizeof(short) + sizeof(int) + cnt;
        }

        public void ReadEmbeddedFormat(ProjectReader EXR)
        {
            short version = EXR.ReadVersion();

            int cnt = EXR.ReadInt32();
            for (int i = 0; i < cnt; i++)
            {
                EmbeddedVersion value = EXR.ReadEmbeddedObject<EmbeddedVersion>();
                if (value != null)
                {
                    _list.Add(value);
                }
            }
        }

        public int WriteEmbeddedFormat(ProjectWriter EXW)
        {
            // The embedded format writes the same version value as the project format and the same
            // layout: version, count, then each item.
            EXW.WriteVersion(FILEVER);

            int cnt = 0;
            EXW.WriteInt32(_list.Count);
            for (int i = 0; i < _list.Count; i++)
            {
                cnt += EXW.WriteEmbeddedObject(_list[i]);
            }

            return sizeof(short) + sizeof(int) + cnt;
        }
    }
}
