/*
 * Holds the four string values of one statement, loads them one element at a time through Import,
 * and writes them back either as a Statement XML element or as a comma-separated line. Each
 * property setter sets UpdateRequired only when its value actually differs. UpdateRequired raises
 * StateChanged only when the flag itself flips, so listeners hear about the first change rather
 * than every edit. Import and the constructors write the backing fields directly, so loading data
 * leaves the flag untouched.
 */
using EVRALIX.Xml;
using System;
using System.Text;
using System.Xml;

namespace EVRALIX.DataConverters.DASH
{
    public class Statement : IXmlReader, IDisposable
    {
        /// <summary>
        /// Raised on each transition of UpdateRequired, whether to true or to false; Dispose
        /// detaches every subscriber.
        /// </summary>
        public event EventHandler StateChanged;

        private string _key;
        public string Key
        {
            get { return _key; }
            set
            {
                // Strings are compared by value, so assigning the same text again neither sets the
                // flag nor raises an event.
                if (_key != value)
                {
                    _key = value;

                    UpdateRequired = true;
                }
            }
        }
        private string _text;
        public string Text
        {
            get { return _text; }
            set
            {
                if (_text != value)
                {
                    _text = value;

                    UpdateRequired = true;
                }
            }
        }
        private string _image;
        public string Image
        {
            get { return _image; }
            set
            {
                if (_image != value)
                {
                    _image = value;

                    UpdateRequired = true;
                }
            }
        }
        private string _file;
        public string File
        {
            get { return _file; }
            set
            {
                if (_file != value)
                {
                    _file = value;

                    UpdateRequired = true;
                }
            }
        }
        public bool Valid { get; set; }
        private bool _updateRequired;
        /// <summary>
        /// Example: changing Key from "a" to "b" flips the flag from false to true and raises
        /// StateChanged once. Changing Text afterwards leaves the flag true, so no second event
        /// fires until the flag is set back to false.
        /// </summary>
        public bool UpdateRequired
        {
            get { return _updateRequired; }
            set
            {
                if (_updateRequired != value)
                {
                    _updateRequired = value;

                    OnUpdateStateChanged(EventArgs.Empty);
                }
            }
        }
        public void MarkUpdateRequired()
        {
            _updateRequired = false;
        }
        public Statement()
        {
            _key = string.Empty;
            _updateRequired = false;
            _text = string.Empty;
            _image = string.Empty;
            _file = string.Empty;
        }

        /// <summary>
        /// Arguments are stored as given, including null; WriteXml then omits null fields, and
        /// AppendTo renders them as empty text.
        /// </summary>
        public Statement(string key, string text, string image, string file)
        {
            _key = key;
            _text = text;
            _updateRequired = false;
            _image = image;
            _file = file;
        }

        /// <summary>
        /// Returns true when the element name matches one of the four fields and its value is
        /// consumed; false lets the caller handle or skip other elements. Values assigned here
        /// bypass the setters, so neither UpdateRequired nor StateChanged changes.
        /// </summary>
        public bool Import(MlReader reader, string element)
        {
            if (element == EL.Key)
            {
                _key = reader.GetValue(element);
                return true;
            }
            if (element == EL.Text)
            {
                _text = reader.GetValue(element);
                return true;
            }
            if (element == EL.Image)
            {
                _image = reader.GetValue(element);
                return true;
            }
            if (element == EL.File)
            {
                _file = reader.GetValue(element);
                return true;
            }
            return false;
        }
        /// <summary>
        /// A null or empty field produces no child element, so a statement with only a key writes
        /// just the key child inside the Statement element.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(EL.Statement);
            if (!string.IsNullOrEmpty(_key))
                writer.WriteElementString(EL.Key, _key);
            if (!string.IsNullOrEmpty(_text))
                writer.WriteElementString(EL.Text, _text);
            if (!string.IsNullOrEmpty(_image))
                writer.WriteElementString(EL.Image, _image);
            if (!string.IsNullOrEmpty(_file))
                writer.WriteElementString(EL.File, _file);
            writer.WriteEndElement();
        }
        public void AppendTo(StringBuilder sb)
        {
            // Example: key "k1", text "Hi", and empty image and file yield "k1, Hi, , ".
            sb.AppendFormat("{0}, {1}, {2}, {3}", _key, _text, _image, _file);
        }
        /// <summary>
        /// Walks a snapshot of the invocation list and removes each handler, so the event no longer
        /// holds its subscribers. The disposedValue flag makes repeated calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (StateChanged != null)
                    {
                        Delegate[] invkList = StateChanged.GetInvocationList();

                        foreach (EventHandler handler in invkList)
                        {
                            StateChanged -= handler;
                        }
                    }
                }
                disposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool disposedValue;
        void OnUpdateStateChanged(EventArgs e)
        {
            StateChanged?.Invoke(this, e);
        }

        /// <summary>
        /// The copy starts with UpdateRequired false and no StateChanged subscribers, because
        /// handlers belong to the original object's event.
        /// </summary>
        public Statement Clone()
        {
            return new Statement(_key, _text, _image, _file);
        }
    }
}
