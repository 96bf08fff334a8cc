/*
 * Keeps a list of Statement entries that Import fills from markup, that callers search by key and
 * copy by cloning, and that is written out either as markup through WriteXml or as text through
 * ToText, which SaveToFile writes to disk. A separate update flag raises StateChanged whenever the
 * UpdateRequired property actually changes its value, and Dispose detaches every subscriber from
 * that event. IBITParameter is a key/value pair that also remembers a captured original pair, so
 * HasChanged compares the current values against the captured ones; it takes its data from markup
 * attributes and writes both pairs back out.
 */
using EVRALIX.Xml;
using EVRALIX;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml;
using System.Windows.Forms;

namespace EVRALIX.DataConverters.DASH
{
    public partial class StatementCollection:IXmlReader, IDisposable, IEnumerable<Statement>
    {
        private List<Statement> _list;
        /// <summary>
        /// Backs UpdateRequired; writes that go straight to this field, as in CopyFrom, raise no
        /// StateChanged.
        /// </summary>
        private bool _updateRequired;
        private bool disposedValue;

        #region Constructor

        public event EventHandler StateChanged;

        private void OnUpdateStateChanged(EventArgs e)
        {
            // The event is skipped when it has no subscribers, so raising it with none attached is
            // harmless.
            if (StateChanged != null) { StateChanged(this, e); }
        }

        public StatementCollection()
        {
            _list = new List<Statement>();
            _updateRequired = false;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    //Release managed resources
                    if (StateChanged != null)
                    {
                        // Each delegate is taken from a snapshot of the invocation list, so
                        // removing handlers while looping does not disturb the iteration.
                        Delegate[] dList = StateChanged.GetInvocationList();
                        for (int i = 0; i < dList.Length; i++)
                        {
                            EventHandler temp = (EventHandler)dList[i];
                            StateChanged -= temp;
                        }
                    }
                }

                // Set whether or not disposing is true, so a second Dispose call does nothing.
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Properties

        public int Count { get { return _list.Count; } }

        /// <summary>
        /// An index outside 0 to Count - 1 throws, as List indexing does.
        /// </summary>
        public Statement this[int index] { get { return _list[index]; } }
        public Statement this[string key] => FindByKey(key);
        public Statement Find(string key) => FindByKey(key);
        private const string Name = EL.Statement;

        public bool UpdateRequired
        {
            get { return _updateRequired; }
            set
            {
                // Comparing first means StateChanged fires only on a real change, for example
                // false to true, and not when the same value is set again.
                if (_updateRequired != value) { _updateRequired = value; OnUpdateStateChanged(EventArgs.Empty); }
            }
        }

        #endregion

        #region Setup

        public void MarkUpdateRequired() { _updateRequired = false; }

        #endregion

        #region Utility methods

        public void Add(Statement item)
        {
            // A null item is dropped silently, so Count grows only for real entries.
            if (item != null) { _list.Add(item); }
        }

        public bool Contains(Statement item) { return _list.Contains(item); }

        public void RemoveAt(int idx) { _list.RemoveAt(idx); }

        public void Clear() { _list.Clear(); }
        
        /// <summary>
        /// A linear scan that returns the first entry whose Key equals key by string equality, or
        /// null when none matches; the two indexers and Find all route here.
        /// </summary>
        public Statement FindByKey(string key)
        {
            foreach (Statement s in _list)
            {
                if (s.Key == key) { return s; }
            }
            return null;
        }

        /// <summary>
        /// Returns the first entry with a matching key that is not skip, which lets a caller test
        /// whether a key is already used by some other entry; null when there is none.
        /// </summary>
        public Statement FindByKeyAndItem(string key, Statement skip)
        {
            foreach (Statement s in _list)
            {
                if (s.Key == key)
                {
                    if (s != skip) { return s; }
                }
            }
            return null;
        }

        #endregion

        #region Import data

        public bool Import(MlReader r, string tag)
        {
            // Only a tag equal to Name is read, and returning true claims the tag even when
            // ReadClassData yields null and nothing is added.
            if (tag == Name)
            {
                Statement item = r.ReadClassData<Statement>(tag);
                if (item != null) { _list.Add(item); }

                return true;
            }

            return false;
        }

        #endregion

        #region File I/O methods

        public void SaveWithDialog(ref string fileName)
        {
            SaveFileDialog sfd = new SaveFileDialog();

            sfd.AddExtension = true;
            sfd.AutoUpgradeEnabled = true;
            sfd.CreatePrompt = true;
            sfd.CheckPathExists = true;
            sfd.DefaultExt = ".pos";
            sfd.DereferenceLinks = false;
            sfd.FileName = fileName;
            sfd.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            sfd.Filter = "Position statments (*.pos)|*.pos|All Files (*.*)|*.*";
            sfd.FilterIndex = 1;
            sfd.OverwritePrompt = true;
            sfd.RestoreDirectory = true;
            sfd.Title = "Select position statement file";
            sfd.ValidateNames = true;

            // Cancelling the dialog leaves fileName unchanged and writes nothing.
            if (sfd.ShowDialog() != DialogResult.OK) { return; }

            // fileName is passed by reference, so the caller gets back the path the user picked.
            fileName = sfd.FileName;
            SaveToFile(ref fileName);
        }

        public void SaveToFile(ref string fileName)
        {
            try
            {
                // Deleting an existing file first means the new text fully replaces the old
                // contents.
                if (File.Exists(fileName)) { File.Delete(fileName); }

                StreamWriter fs = File.CreateText(fileName);

                fs.WriteLine(ToText());

                fs.Flush();
                fs.Close();
            }
            catch (IOException e)
            {
                // Only IOException is caught here and shown in a message box; other exceptions
                // reach the caller.
                MessageBox.Show(e.ToString());
            }
        }

        #endregion

        #region For display

        public string ToText()
        {
            StringBuilder output = new StringBuilder();

            output.Append("< associations =");

            // Each Statement appends its own text after the fixed header, in list order.
            foreach (Statement s in _list) { s.AppendTo(output); }

            return output.ToString();
        }

        #endregion

        #region XML data exchange routines

        public void WriteXml(XmlWriter output, string tagName)
        {
            output.WriteStartElement(tagName);

            foreach (Statement item in this) { item.WriteXml(output); }

            output.WriteEndElement();
        }

        public IEnumerator<Statement> GetEnumerator() { return _list.GetEnumerator(); }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return _list.GetEnumerator(); }

        #endregion

        #region Copy

        public void CopyFrom(StatementCollection source)
        {
            // Existing entries are discarded, so the result holds exactly one clone per source
            // entry.
            _list.Clear();

            using (IEnumerator<Statement> i = source.GetEnumerator())
            {
                while (i.MoveNext())
                {
                    Statement statement = i.Current;
                    _list.Add(statement.Clone());
                }
            }

            _updateRequired = source._updateRequired;
        }

        #endregion
    }

    internal class IBITParameter : IXmlReader, IXmlReaderScanAttributes
    {
        private string OriginalKey;
        private string OriginalValue;

        public string Key { get; set; }

        public string Value { get; set; }

        /// <summary>
        /// True when either current value differs from the captured one; the captured values start
        /// empty, so a new parameter with a non-empty key reports a change until CaptureOriginal
        /// runs.
        /// </summary>
        public bool HasChanged { get { return (Key != OriginalKey) || (Value != OriginalValue); } }


        #region Construction / Destruction

        public IBITParameter()
        {
            Key = String.Empty;
            Value = String.Empty;
            OriginalKey = String.Empty;
            OriginalValue = String.Empty;
        }

        public IBITParameter(string key, string value)
        {
            Key = key;
            Value = value;
            OriginalKey = String.Empty;
            OriginalValue = String.Empty;
        }

        #endregion

        /// <summary>
        /// Records the current pair as the baseline, making HasChanged false until Key or Value is
        /// edited.
        /// </summary>
        public void CaptureOriginal() { OriginalKey = Key; OriginalValue = Value; }

        public void WriteXml(XmlWriter output)
        {
            output.WriteStartElement("IBITParameter");
            output.WriteAttributeString("Key", Key);
            output.WriteAttributeString("Value", Value);
            output.WriteAttributeString("OriginalKey", OriginalKey);
            output.WriteAttributeString("OriginalValue", OriginalValue);
            output.WriteEndElement();
        }

        public void AppendIndented(StringBuilder output, int level)
        {
            output.AppendLine();
            // Indents two spaces per level, so level 3 starts the line with six spaces.
            output.Append(new string(' ', level * 2));

            output.AppendFormat("<IBIT Parameter key = \"{0}\" value = \"{1}\"", Key, Value);
        }

        public void ScanAttributes(string Name, string value)
        {
            // Lowercasing makes the match case-insensitive, so "Key" and "KEY" both set Key; any
            // other attribute name is ignored.
            string name = Name.ToLower();

            switch (name)
            {
                case "key":
                    {
                        Key = value;
                        break;
                    }
                case "value":
                    {
                        Value = value;
                        break;
                    }
                case "originalkey":
                    {
                        OriginalKey = value;
                        break;
                    }
                case "originalvalue":
                    {
                        OriginalValue = value;
                        break;
                    }
            }
        }

        public bool Import(MlReader input, string tag)
        {
            // Every child tag is reported as handled without being read, so this type's data comes
            // only from its attributes.
            return true;
        }

        /// <summary>
        /// The copy starts with empty originals, so its HasChanged depends only on whether Key or
        /// Value is non-empty.
        /// </summary>
        public IBITParameter Clone() { return new IBITParameter(Key, Value); }

        #region For display

        public override string ToString() { return String.Format("{0}: {1}", Key, Value); }

        #endregion
    }
}
