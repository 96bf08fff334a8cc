/*
 * Holds one dependency matrix workbook: an ID, name, description, file name and a worksheet
 * collection, loaded from and saved to XML. The public setters record unsaved edits in the
 * UpdateRequired flag, which raises StateChanged when it flips, and a Name change also raises
 * NameChangeNotified. Loading goes through LoadFromPath: it resolves the file, opens an MlReader,
 * and lets the reader build the instance through InitializeReader for the root attributes and then
 * Import for each child element. WriteXml writes the same element names back, apart from the root
 * name. Dispose detaches StateChanged listeners and disposes the worksheets.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using EVRALIX.Xml;
using EVRALIX.Licensing;

namespace EVRALIX.DataConverters.DependencyMatrix
{
    public class DependencyMatrixConverter : IDisposable, IXmlReader, IXmlReaderPreProcess
    {

        #region Events
        /// <summary>
        /// Raised only when UpdateRequired actually changes value, in either direction.
        /// </summary>
        public event EventHandler StateChanged;
        private void OnUpdateStateChanged(EventArgs e)
        {
            if (StateChanged != null)
            {
                StateChanged(this, e);
            }
        }

        /// <summary>
        /// Raised by the Name setter after the new value is stored, so handlers read the new name.
        /// </summary>
        public event EventHandler NameChangeNotified;
        protected virtual void OnNameChanged(EventArgs e)
        {
            if (NameChangeNotified != null)
            {
                NameChangeNotified(this, e);
            }
        }
        #endregion

        private int _id;
        public int ID
        {
            get { return _id; }
            set
            {
                // Assigning the same ID again returns early, so UpdateRequired is not set.
                if (_id == value)
                    return;
                _id = value;
                this.UpdateRequired = true;
            }
        }

        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                // Comparison is by string value, so assigning an equal string does not mark the
                // object changed or raise NameChangeNotified.
                if (_name != value)
                {
                    _name = value;
                    this.UpdateRequired = true;
                    this.OnNameChanged(EventArgs.Empty);
                }
            }
        }

        private string _description;
        public string Description
        {
            get { return _description; }
            set 
            {
                if (_description != value)
                {
                    _description = value;
                    this.UpdateRequired = true;
                }
            }
        }

        private string _filename;
        public string Filename
        {
            get { return _filename; }
            set 
            {
                if (_filename != value)
                {
                    _filename = value;
                    this.UpdateRequired = true;
                }
            }
        }

        private DependencyMatrixWorksheetCollection _worksheets;
        public DependencyMatrixWorksheetCollection Worksheets
        {
            get { return _worksheets; }
        }

        /// <summary>
        /// Dirty flag: every public setter sets it to true on a real change, and it starts false.
        /// </summary>
        private bool updateRequired;
        public bool UpdateRequired
        {
            get
            {
                return this.updateRequired;
            }
            set
            {
                bool before = this.updateRequired;
                bool after = value;

                // Firing only on a transition means a run of edits raises StateChanged once, not
                // once per edit.
                if (before != after)
                {
                    updateRequired = value;
                    OnUpdateStateChanged(EventArgs.Empty);
                }
            }
        }
        public void MarkUpdateRequired()
        {
            this.updateRequired = false;
        }

        #region Constructors
        /// <summary>
        /// Constructors assign the backing fields directly, so a new instance starts with
        /// UpdateRequired false and raises no events.
        /// </summary>
        public DependencyMatrixConverter()
        {
            this._id = -1;
            this._name = String.Empty;
            this._description = String.Empty;
            this._filename = String.Empty;
            this._worksheets = new DependencyMatrixWorksheetCollection();
        }
        public DependencyMatrixConverter(int id)
        {
            this._id = id;
            this._name = String.Empty;
            this._description = String.Empty;
            this._filename = String.Empty;
            this._worksheets = new DependencyMatrixWorksheetCollection();
        }
        /// <summary>
        /// The name and description are stored as given, so null is kept rather than replaced with
        /// String.Empty.
        /// </summary>
        public DependencyMatrixConverter(int id, string name, string description)
        {
            this._id = id;
            this._name = name;
            this._description = description;
            this._filename = String.Empty;
            this._worksheets = new DependencyMatrixWorksheetCollection();
        }
        #endregion

        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Each StateChanged subscriber is removed in turn, so listeners no longer hold
                    // this object after disposal.
                    if (StateChanged != null)
                    {
                        Delegate[] delegates = StateChanged.GetInvocationList();

                        int i = 0;

                        while (i < delegates.Length)
                        {
                            EventHandler x = (EventHandler)delegates[i];
                            StateChanged -= x;

                            i++;
                        }
                    }

                    _worksheets.Dispose();
                }

                // Set even when disposing is false, so a second Dispose call does nothing.
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// A null source is ignored. Fields are copied straight into the backing fields, so no
        /// change events fire and UpdateRequired is left as it was. Worksheets are appended to the
        /// existing collection, not replacing it: copying a two-sheet matrix into one that already
        /// has three leaves five.
        /// </summary>
        public void CopyFrom(DependencyMatrixConverter ApplicabilityMatrix)
        {
            if (ApplicabilityMatrix == null)
            {
                return;
            }
            _id = ApplicabilityMatrix.ID;
            _name = ApplicabilityMatrix.Name;
            _filename = ApplicabilityMatrix.Filename;
            _description = ApplicabilityMatrix.Description;
            _worksheets.AppendWorksheets( ApplicabilityMatrix.Worksheets );
        }

        #region IXmlReader

        /// <summary>
        /// Goes through the public setters, so a loaded ID or name that differs from the defaults
        /// sets UpdateRequired and, for the name, raises NameChangeNotified.
        /// </summary>
        public void InitializeReader(MlReader reader)
        {
            ID = reader.ReadAttributeInt("ID");
            Name = reader.ReadAttribute("NAME");
        }

        /// <summary>
        /// Matches qualifiers case-insensitively, and accepts both "filename" and "file" for the
        /// same field. It returns true once the value is read and false for any other qualifier,
        /// reading nothing.
        /// </summary>
        public bool Import(MlReader reader, string qualifier)
        {
            if (String.Compare(qualifier, "description", true) == 0)
                _description = reader.ReadString(qualifier);
            else
            if (String.Compare(qualifier, "filename", true) == 0)
                _filename = reader.ReadString(qualifier);
            else
            if (String.Compare(qualifier, "file", true) == 0)
                _filename = reader.ReadString(qualifier);
            else
            if (String.Compare(qualifier, "worksheets", true) == 0)
                reader.ReadObjectData<DependencyMatrixWorksheetCollection>(_worksheets, qualifier);
            else
                return false;
            
            return true;
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("WORKBOOK");
            writer.WriteAttributeString("ID", _id.ToString());
            writer.WriteAttributeString("NAME", this._name);

            // Description and file elements are left out when empty, and ID, NAME and the
            // worksheets are always written. On reload, a missing element leaves the default
            // String.Empty.
            if (!String.IsNullOrEmpty(this.Description))
                writer.FormatElementCDATA("description", this._description);

            if (!String.IsNullOrEmpty(this.Filename))
                writer.FormatElementCDATA("file", _filename);

             _worksheets.ExportXml(writer, "worksheets");

            writer.WriteEndElement();
        }

        #endregion

        public static DependencyMatrixConverter LoadFromUri(Uri uri, LicensedProduct product, string licenseType)
        {
            // The file name is taken from the URI's local path, and the unescaped query string is
            // passed on as the license type.
            string uriLicenseType = Uri.UnescapeDataString(uri.Query);
            return LoadFromPath(uri.LocalPath, uriLicenseType);
        }

        public static DependencyMatrixConverter LoadFromPath(String sPath, String strLicenseType)
        {
            XmlNamespaceManager nsMgr;
            XmlParserContext context;
            DependencyMatrixConverter matrix = null;

            try
            {
                // Inst mode support.
                if (System.IO.File.Exists(sPath) == false)
                {
                    try
                    {
                        sPath = EVRALIX.Utilities.FileLocationManager.GetInstallModeFilePath(strLicenseType, sPath);
                    }
                    catch
                    {
                        // No-Op.
                    }
                }

                // A file that still cannot be found is reported to the user in a message box, and
                // null is returned.
                if (!System.IO.File.Exists(sPath))
                {
                    System.Windows.Forms.MessageBox.Show("Could not locate file: " + sPath, "Dependency Matrix Converter", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return matrix;
                }

                {
                    nsMgr = new XmlNamespaceManager(new NameTable());
                    // XmlSpace.Preserve keeps whitespace in element text, such as CDATA
                    // descriptions, as written.
                    context = new XmlParserContext(null, nsMgr, null, XmlSpace.Preserve);
                    using (System.IO.Stream fs = System.IO.File.Open(sPath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                    {
                        using (XmlTextReader xmlReader = new XmlTextReader(fs, XmlNodeType.Element, context))
                        {
                            // With no resolver, external DTDs and entities referenced by the file
                            // are not fetched while parsing.
                            xmlReader.XmlResolver = null;
                            using (MlReader reader = MlReader.CreateMlReader(xmlReader))
                            {
                                if (reader != null)
                                {
                                    // Only a document whose root class is "DependencyMatrixCNVT"
                                    // is read. Any other root leaves the result null.
                                    if (reader.ReadStartClass("DependencyMatrixCNVT"))
                                    {
                                        // The path and license type are exposed to the objects
                                        // built during ReadClassData, then cleared so they do not
                                        // carry over to later reads.
                                        reader.Parameters = new object[] { sPath, strLicenseType };
                                        matrix = reader.ReadClassData<DependencyMatrixConverter>("DependencyMatrixCNVT");
                                        reader.Parameters = null;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while opening or parsing is logged, not thrown, so callers must
                // expect a null result.
                EVRALIX.IO.ErrorLogger.LogException(ex, typeof(DependencyMatrixConverter));
            }
            return matrix;
        }
    }
}
