/*
 * Holds an ordered list of result headers and moves it between XML and two binary project formats,
 * a standard one and an embedded one. Both binary writers emit a version short, then the item
 * count, then each header, and return a byte total. The matching readers skip the version, read
 * the count and append each non-null header, so they add to whatever the list already holds. XML
 * import appends one header per Header element, and export wraps every header in a single Headers
 * element. Setting UpdateRequired notifies StateChanged listeners, and Dispose detaches all of
 * them.
 */
using EVRALIX.Serialization;
using EVRALIX.Xml;
using System;
using System.Collections.Generic;
using System.Xml;

namespace EVRALIX.Project.Tests.Results
{
    internal partial class ResultHeaderCollection : IXmlReader, IDSISerializer, IDSIEmbeddedSerializer, IDisposable
    {
        private const string RESULT_HEADER = "Header";
        private const string XMLTAG_COLLECTION = "Headers";

        private List<ResultHeader> _list;

        /// <summary>
        /// Dirty flag, set through UpdateRequired (which also raises StateChanged) or cleared
        /// quietly by ClearUpdateRequired.
        /// </summary>
        private bool updateRequired;

        public event EventHandler StateChanged;

        private void OnUpdateStateChanged(EventArgs e)
        {
            if (StateChanged != null)
            {
                this.StateChanged(this, e);
            }
        }

        public int Count
        {
            get
            {
                return this._list.Count;
            }
        }

        public ResultHeader this[int index]
        {
            get
            {
                // Valid indexes run from 0 to Count - 1; for example, with three headers, index 3
                // or -1 throws ArgumentOutOfRangeException.
                if (index >= 0 && index < this._list.Count)
                {
                    return this._list[index];
                }
                else
                {
                    throw new ArgumentOutOfRangeException("index");
                }
            }
            set
            {
                if (index < 0 || index >= this._list.Count)
                {
                    throw new ArgumentOutOfRangeException("index");
                }

                // Null headers are refused here, just as Add and every reader skip nulls, so the
                // list never holds a null entry.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                // Replacing a header neither sets UpdateRequired nor raises StateChanged.
                if (this._list[index] != value)
                {
                    this._list[index] = value;
                }
            }
        }
        private static readonly short FILEVER = 2;
        private static readonly short EmbeddedFILEVER = 2;

        public bool UpdateRequired
        {
            get
            {
                return this.updateRequired;
            }
            set
            {
                // The event fires on every assignment, even when the new value equals the old one.
                this.updateRequired = value;
                this.OnUpdateStateChanged(EventArgs.Empty);
            }
        }

        public void ClearUpdateRequired()
        {
            // The field is written directly, so clearing the flag does not notify StateChanged
            // listeners.
            this.updateRequired = false;
        }

        public ResultHeaderCollection()
        {
            this._list = new List<ResultHeader>();
            this.updateRequired = false;
        }

        #region IDisposable Members

        public void Dispose()
        {
            this.DetachStateHandlers(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        public void DetachStateHandlers(bool disposing)
        {
            // With disposing false this does nothing; with true it removes each subscribed
            // delegate in turn, leaving StateChanged with no handlers.
            if (disposing && this.StateChanged != null)
            {
                foreach (EventHandler d in this.StateChanged.GetInvocationList())
                {
                    this.StateChanged -= d;
                }
            }
        }

        internal void Add(ResultHeader header)
        {
            // A null header is silently ignored rather than stored.
            if (header != null)
            {
                this._list.Add(header);
            }
        }

        #region IDSISerializer Members

        public void Read(ProjectReader pr)
        {
            // The format version is read and discarded without being checked.
            pr.ReadInt16();
            int count = pr.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                ResultHeader header = pr.ReadObject<ResultHeader>(new object[] { });
                if (header != null)
                    this._list.Add(header);
            }
        }

        public int Write(ProjectWriter pr)
        {
            pr.Write(FILEVER);
            int count = this._list.Count;
            int DataWritten = 0;
            pr.Write(count);
            for (int i = 0; i < count; i++)
            {
                ResultHeader item = _list[i];
                // For example, two headers reporting 30 and 40 bytes make the method return
                // UnsignedShort + 70.
                DataWritten += pr.Write(item);
            }

            return SIZEOF.UnsignedShort + DataWritten;
        }
        #endregion
        #region IDSIEmbeddedSerializer Members
        public void ReadEmbeddedFormat(ProjectReader reader)
        {
            // As in Read, the embedded version is consumed only to advance the reader.
            reader.ReadInt16();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                ResultHeader header = reader.ReadEmbeddedObject<ResultHeader>(new object[] { });
                if (header != null)
                    this._list.Add(header);
            }
        }

        public int WriteEmbeddedFormat(ProjectWriter writer)
        {
            writer.Write(EmbeddedFILEVER);
            int count = this._list.Count;
            int DataWritten = 0;
            writer.Write(count);
            for (int i = 0; i < count; i++)
            {
                ResultHeader item = _list[i];
                // Each header is stored in its embedded form, so it has to be read back with
                // ReadEmbeddedObject rather than ReadObject.
                DataWritten += writer.WriteEmbeddedObject(item);
            }
            return SIZEOF.UnsignedShort + DataWritten;
        }
        #endregion


        #region Import/Export methods

        public bool Import(MlReader reader, string readString)
        {
            if (readString == RESULT_HEADER)
            {
                ResultHeader result = reader.ReadClassData<ResultHeader>(readString);

                // A header element that yields null is still treated as consumed, so the import
                // carries on with the next element.
                if (result != null)
                    _list.Add(result);
            }
            else
            {
                // returning false causes the class import to finish
                return false;
            }

            return true;
        }

        #endregion

        public void WriteXml(XmlWriter writer)
        {
            // An empty collection still produces an empty Headers element, since the start and end
            // tags are written regardless of count.
            writer.WriteStartElement(XMLTAG_COLLECTION);
            int count = this._list.Count;
            for (int i = 0; i < count; i++)
            {
                var val = this._list[i];
                val.WriteXml(writer);
            }
            writer.WriteEndElement();
        }
    }
}
