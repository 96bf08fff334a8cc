/*
 * Holds a report definition (a name, page margins, a table grid-line flag and an ordered list of
 * document objects) and moves it between XML files and a TextControl. Save writes the definition
 * as a UTF-8 XML document through WriteXml. Load reads it back through MlReader, which hands each
 * child of the Report root to Import. ApplyTo replays the definition onto a TextControl. The order
 * of DocumentObjects is kept in the XML and when building the document, and errors in Save and
 * Load are swallowed rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using EVRALIX.Xml;
using TXTextControl;

namespace EVRALIX.Reports
{
	/// <summary>
	/// This class allows us to create an output document from the Workbench which
	/// may be viewed in EDV.  In order to make this work:
	/// - The Name, Margins, and TableGridLines fields must be imported and exported from and to XML respectively.
	/// - The lists of DocumentObject objects must be imported and exported from and to XML respectively.
	/// - All of the document objects in the report definition must be imported and exported from and to XML respectively.
	/// </summary>
    class TXTextReport : IXmlReader
    {
        public string Name { get; set; }

        public PageMargins Margins { get; set; }

        public bool TableGridLines { get; set; }

        #region DocumentObject related stuff
        public List<IDocumentObject> DocumentObjects { get; private set; }
        #endregion

        #region Constructors and Static Methods

        /// <summary>
        /// Starts with no name, no document objects, grid lines off and default margins, so Import
        /// has a clean object to fill while loading.
        /// </summary>
        public TXTextReport()
        {
            this.Name = String.Empty;
            this.DocumentObjects = new List<IDocumentObject>();
            this.TableGridLines = false;
            this.Margins = new PageMargins();
        }

        /// <summary>
        /// Uses the same defaults as the parameterless constructor, except that the caller supplies
        /// the name and the margins.
        /// </summary>
        public TXTextReport(string name, PageMargins margins)
        {
            this.Name = name;
            this.DocumentObjects = new List<IDocumentObject>();
            this.TableGridLines = false;
            this.Margins = margins;
        }

		#endregion

		#region Shared Properties
        /// <summary>
        /// Holds the path last passed to Save or set by Load; Save() with no argument writes to
        /// this path, so it must be set first.
        /// </summary>
        public string Filename { get; set; }

        public void Save(string filename)
        {
            Filename = filename;
            Save();
        }

        public void Save(Uri filename)
        {
            // The Uri is turned into a local path by UriHelper before saving.
            Filename = UriHelper.AbsolutePath(filename);
            Save();
        }

        public void Save()
        {
			try
			{
				// For non-UNC paths, Save quietly does nothing if the existing file is read-only
				// or the target directory does not exist; UNC paths skip these checks.
				if (!UriHelper.IsUNC(Filename))
				{
					if (File.Exists(Filename))
					{
						FileInfo info = new FileInfo(Filename);
						if (info.IsReadOnly)
							return;
					}
					else
					{
						if (!Directory.Exists(Path.GetDirectoryName(Filename)))
							return;
					}

				}
				// The old file is deleted first so the writer starts from an empty file.
				if (File.Exists(Filename))
                {
                    File.Delete(Filename);
                }

                XmlWriterSettings xws = new XmlWriterSettings();
                // Passing true to UTF8Encoding makes the file begin with a byte-order mark.
                xws.Encoding = new System.Text.UTF8Encoding(true);

				XmlWriter xw = XmlWriter.Create(Filename, xws);

 				// The finally block disposes the writer even if WriteXml throws, so the file
 				// handle is released before the outer catch swallows the error.
 				try
				{
					xw.WriteStartDocument();
					WriteXml(xw);
					xw.WriteEndDocument();
					xw.Flush();
				}
				finally
				{
					if (xw != null)
						xw.Dispose();
				}
			}
			catch { }
        }

        #endregion

        #region TXTextReport specific
		public static TXTextReport Load(Uri FileName)
        {
            return Load(UriHelper.UnEscape(FileName));
        }

        /// <summary>
        /// Returns null if the file is missing, its root element is not Report, or reading throws;
        /// the settings turn off character checking and drop whitespace.
        /// </summary>
        public static TXTextReport Load(string FileName)
        {
            MlReader xr = null;
            TXTextReport report = null;

            try
            {
                if (File.Exists(FileName))
                {
                    XmlReaderSettings xrs = new XmlReaderSettings();

                    xrs.CheckCharacters = false;
                    xrs.ConformanceLevel = System.Xml.ConformanceLevel.Document;
                    xrs.IgnoreWhitespace = true;

                    xr = new MlReader(XmlReader.Create(FileName, xrs));

                    if (xr != null)
                    {
                        if (IsTXTextReport(xr))
                        {
                            report = xr.ReadClassData<TXTextReport>("Report");

                            if (report != null)
                                report.Filename = FileName;
                        }

                        xr.Close();
                    }

                    // Once reading finishes without throwing, the file is deleted whether or not
                    // it held a report, and a failed delete is ignored.
                    try
                    {
                        File.Delete(FileName);
                    }
                    catch { }
                }
                else
                {
                    // A missing file is the only case reported to the user; other failures are
                    // silent.
                    MessageBox.Show("No report found at " + FileName, "No Report", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception)
            {
            }

            return report;
        }

        #region TXTextReport import related stuff

        /// <summary>
        /// MoveToContent skips the declaration and whitespace, so the name test is made on the root
        /// element.
        /// </summary>
        private static bool IsTXTextReport(MlReader reader)
        {
            return reader.Reader.MoveToContent() == XmlNodeType.Element && reader.ElementIs(reader.Name, "Report");
        }

        /// <summary>
        /// Handles one child element of Report by its name, returning true when it was read here;
        /// document objects are appended in file order, and MoveToEnd adds a marker object yet
        /// returns false like an unknown name.
        /// </summary>
        public bool Import(MlReader reader, string name)
        {
            if (name == "Name")
            {
                this.Name = reader.ReadString(name);
                return true;
            }
            if (name == "Margins")
            {
                this.Margins = reader.ReadClassData<PageMargins>(name);
                return true;
            }
            if (name == "TableGridLines")
            {
                this.TableGridLines = reader.ReadBoolean(name);
                return true;
            }

            if (name == "TextObject")
            {
                this.DocumentObjects.Add(reader.ReadClassData<TextObject>(name));
                return true;
            }
            if (name == "SimpleListObject")
            {
                this.DocumentObjects.Add(reader.ReadClassData<SimpleListObject>(name));
                return true;
            }
            if (name == "TableObject")
            {
                this.DocumentObjects.Add(reader.ReadClassData<TableObject>(name));
                return true;
            }
            if (name == "MoveToEnd")
            {
                this.DocumentObjects.Add(new MoveToEnd());
                return false;
            }

            return false;
        }
        #endregion

        #region TXTextReport export related stuff

        /// <summary>
        /// Name and TableGridLines come before the margins and document objects; the flag is
        /// written with bool.ToString, so as True or False.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("Report");

            writer.WriteElementString("Name", this.Name);
            writer.WriteElementString("TableGridLines", this.TableGridLines.ToString());
            this.Margins.WriteXml(writer);

            foreach (IDocumentObject documentObject in this.DocumentObjects)
            {
                documentObject.Write(writer);
            }

            writer.WriteEndElement();
        }

        #region methods to create TXTextReport  using TextObject and SimpleListObject
        /// <summary>
        /// Grid lines and margins are set before any document object builds its content; each
        /// object's BuildListTable is then called in list order.
        /// </summary>
        public void ApplyTo(TextControl textControl)
        {
            TableCollection Tables = textControl.Tables;
            bool Tables_GridLines = this.TableGridLines;
            Tables.GridLines = Tables_GridLines;

            textControl.PageMargins = Margins.ToTextControlMargins();

            foreach (IDocumentObject documentObject in DocumentObjects)
            {
                documentObject.BuildListTable(textControl);
            }
        }
		
		#endregion

		#endregion

		#endregion
	}
}
