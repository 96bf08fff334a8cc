/*
 * Extends a project version with an export tool and carries that tool through binary,
 * embedded-binary and XML persistence. Each binary reader and writer first delegates to the base
 * class, then handles a short version header followed by the tool, so reads must mirror writes in
 * the same order. Assigning the tool moves its UpdateStateChanged4 subscription to the new tool
 * and sets UpdateRequired. XML import looks at the extra node names only when the base import
 * declines the node.
 */
using System;
using System.Xml;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using EVRALIX.Project.Types;

namespace EVRALIX.Project
{
	public class DiagnosticVersion : ProjectVersion, IDSISerializer, IXmlReader, IDSIEmbeddedSerializer
	{
        private Tool exportTool;

        public DiagnosticVersion()
        { }

        public Tool ExportTool 
        {
            get
            {
                return exportTool;
            }
            set
            {
                // The equality check keeps a reassignment of the same tool from setting
                // UpdateRequired or subscribing twice.
                if (exportTool != value)
                {
                    if (exportTool != null)
                    {
                        // Detach from the previous tool so it no longer forwards state changes to
                        // this version.
                        exportTool.UpdateStateChanged4-=new System.EventHandler(Object_UpdateStateChanged);
                    }
                    exportTool = value;
                    UpdateRequired = true;
                    if (exportTool != null)
                    {
                        exportTool.UpdateStateChanged4+=new System.EventHandler(Object_UpdateStateChanged);
                    }
                }
            }
        }

        public override void Initialize()
        {
            base.Initialize();

            // Start with a tool whose two constructor strings are empty, so ExportTool is non-null
            // after Initialize.
            ExportTool = new Tool("", "");
        }

		static readonly short FILEVER = 5;
		public override void Read(ProjectReader Reader)
		{
			base.Read (Reader);

			// Consume the header short written by Write; its value is not checked, but it must be
			// read so the stream lines up with the tool that follows.
			Reader.ReadShort ();
			ExportTool = Reader.ReadObject<Tool>();
		}

		#region IDSIEmbeddedSerializer Members

		static readonly short EmbeddedFILEVER = 5;
		public override void ReadEmbeddedFormat(ProjectReader Reader)
		{
			base.ReadEmbeddedFormat (Reader);

			// Same header skip as Read, matching the header written by WriteEmbeddedFormat.
			Reader.ReadShort ();
			ExportTool = Reader.ReadEmbeddedObject<Tool>();
		}

		#endregion
		#region IDSISerializer Members

		public override int Write(ProjectWriter Writer)
		{
			int total = 0;
			total = base.Write (Writer);
			Writer.WriteHeader (FILEVER);
			total += Writer.Write (ExportTool);
            // The WriteHeader result is not captured, so sizeof(short), 2 bytes, counts the
            // header; for example, base 40 plus tool 12 returns 54.
            return total + sizeof(short);
		}

		public override int WriteEmbeddedFormat(ProjectWriter Writer)
		{
			int total = 0;
			total = base.WriteEmbeddedFormat (Writer);
			Writer.WriteHeader (EmbeddedFILEVER);
			total += Writer.WriteEmbeddedObject (ExportTool);
            return total + sizeof(short);
		}

		#endregion

		#region IXmlReader Members

		bool IXmlReader.Import(MlReader reader, string NodeName)
		{
			// The base import gets first claim on a node; when it returns true the chain ends and
			// true is returned.
			if (base.Import (reader, NodeName)) {}
			else if (NodeName == Reader.PROJECT_VERSION)
			{
				// A project-version node builds a fresh tool from its name and path attributes,
				// replacing the current one.
				ExportTool = new Tool (reader.GetAttribute(Reader.PROJECT_NAME), reader.GetAttribute(Reader.PROJECT_PATH));
			}
			else if (NodeName == Reader.TOOL_NODE)
			{
				ExtendedDataImporter.Import (reader, NodeName);
			}
			else
				return false;
			// True means one of the branches above took the node; false means it was not
			// recognised.
			return true;
		}

		#endregion
		#region IXmlWriter Members

		public override void ExportXml(XmlWriter Writer, string NodeName)
		{
			WriteXmlContent(Writer, NodeName, false);
		}

		public void WriteXmlContent(XmlWriter Writer, string NodeName, bool noPrefix)
		{
			Writer.WriteStartElement (NodeName);
			// The date element records the moment of export rather than a stored value, so
			// repeated exports differ.
			Writer.WriteElementString (Reader.ATTRIBUTE_DATE, string.Format (Reader.DATE_FORMAT, DateTime.Now));
			Writer.WriteElementString (Reader.ATTRIBUTE_REVISION, Revision.ToString ());
			if (Implementer.Trim ().Length > 0)
				Writer.WriteElementString (Reader.ATTRIBUTE_IMPLEMENTER, Implementer);
			// With noPrefix the export tool is written under the project-version name and the
			// publish tool is skipped; otherwise each tool is written under its own name only when
			// its Name is non-empty.
			if (noPrefix)
			{
				if ((exportTool != null) && exportTool.HasData)
					exportTool.WriteXml (Writer, Reader.PROJECT_VERSION);
			}
			else
			{
			    if ((exportTool != null) && exportTool.Name != null && exportTool.Name.Length > 0)
			        exportTool.WriteXml(Writer, Reader.EXPORT_TOOL);
			    if ((publishTool != null) && publishTool.Name != null && publishTool.Name.Length > 0)
			        publishTool.WriteXml(Writer, Reader.PUBLISH_TOOL);
			}
			if (Purpose.Trim ().Length > 0)
				Writer.WriteElementString (Reader.PURPOSE, Purpose);
			if (History.Trim ().Length > 0)
				Writer.WriteElementString (Reader.PROJECT_HISTORY, History);
			Writer.WriteEndElement ();
		}

		public bool HasData
		{
			get
			{
				// The nested checks return the tool's HasData only when revision, implementer,
				// purpose and history are all null or empty; any one of them present yields true.
				if (string.IsNullOrEmpty (Revision))
					if (string.IsNullOrEmpty (Implementer))
						if (string.IsNullOrEmpty (Purpose))
							if (string.IsNullOrEmpty (History))
								return exportTool.HasData;
				return true;
			}
		}

		#endregion
    }
}
