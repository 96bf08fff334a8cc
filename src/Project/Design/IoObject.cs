/*
 * Adds a context string and an external ID to a FunctionalObject, and reads and writes them in
 * three forms: design XML, a versioned binary stream and an embedded binary form. Every binary
 * reader and writer calls the base class first, then a short version number, then Context and
 * IoObject_Ext_ID, so each reader must keep the same field order as its writer. The FlagType
 * property folds the object's port types into one direction flag.
 */
using EVRALIX.Project.Design.ports;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.IDs;
using EVRALIX.Project.Views;
using EVRALIX.Reports;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using System;
using System.Xml;

namespace EVRALIX.Project.Design {
    [Serializable]
    public class IoObject : FunctionalObject, IID, IDSISerializer, IXmlReader, IDSIEmbeddedSerializer {

        /// <summary>
        /// Version stamped by Write; Read accepts older streams and reads the external ID only when
        /// the stamp is above 1.
        /// </summary>
        private static readonly short FILEVER = 2;
        private static readonly short EmbeddedFILEVER = 1;

        #region DesignXML Import/Export

        /// <summary>
        /// The base class gets the first chance at each element; false means neither this class nor
        /// the base class knows the element name.
        /// </summary>
        bool IXmlReader.Import(MlReader reader, string elementName) {
            if (base.Import(reader, elementName)) {
                return true;
            }
                if (elementName.Equals("FunctionID")) {
                    // The stored FunctionID text is mapped to an ID through the loader's sorted
                    // I/O object IDs; this needs ProjectLoader.loader to be set up before the
                    // import runs.
                    ID = ProjectLoader.loader.SortedIoObjectIDs.getKey(reader.ReadString(elementName), null);
                } else {
                    if (elementName.Equals("Ext_ID")) {
                        IoObject_Ext_ID = reader.ReadString(elementName);
                    } else {
                        if (elementName.Equals("Context")) {
                            Context = reader.ReadString(elementName);
                        } else {
                            return false;
                        }
                    }
                }
            return true;
        }

        /// <summary>
        /// XmlWriter allows attributes only before child content, so all attributes are written
        /// before the version, port and appearance child elements.
        /// </summary>
        public void WriteXml(XmlWriter writer, string elementName) {
            writer.WriteStartElement(elementName);
            writer.WriteAttributeString("FunctionID", ID.ToString());
            writer.WriteAttributeString("eXpressID", eXpressID.ToString());
            writer.WriteAttributeString("Parent_ID", Parent_Item_ID.ToString());
            writer.WriteAttributeString("Related_Object_ID", Parent_Object_ID.ToString());
            writer.WriteAttributeString("Context", Context);
            // The Related_Name attribute carries Name, and the Name attribute carries
            // MultiLine_Name.
            writer.WriteAttributeString("Related_Name", Name);
            writer.WriteAttributeString("Name", MultiLine_Name);
            writer.WriteAttributeString("Description", Description);
            if (Version != null) {
                Version.WriteXml(writer, "FPDversion", false);
            }
            foreach (Port port in Ports) {
                port.WriteXml(writer, "DPViewPort");
            }
            if (Appearance != null) {
                Appearance.WriteXml(writer, "DA");
            }
            writer.WriteEndElement();
        }

        #endregion

        #region EVRALIX Serialization

        public override void Read(ProjectReader reader) {
            base.Read(reader);
            short fileVersion = reader.ReadInt16();
            Context = reader.ReadString();
            // Streams stamped 1 have no external ID, so the property keeps whatever value it
            // already had.
            if (fileVersion > 1) {
                IoObject_Ext_ID = reader.ReadString();
            }
        }

        public override int Write(ProjectWriter writer) {
            int size = base.Write(writer);
            writer.Write(FILEVER);
            size += writer.WriteString(Context);
            size += writer.WriteString(IoObject_Ext_ID);
            // Adds 2 to the total for the Int16 version, because that write returns no size; for
            // example, base 10 + Context 5 + ID 7 gives 24.
            return 2 + size;
        }

        public override void ReadEmbeddedFormat(ProjectReader reader) {
            base.ReadEmbeddedFormat(reader);
            // The embedded version is read but ignored, and both strings are always read, so this
            // reader depends on WriteEmbeddedFormat always writing both strings.
            reader.ReadInt16();
            Context = reader.ReadString();
            IoObject_Ext_ID = reader.ReadString();
        }

        public override int WriteEmbeddedFormat(ProjectWriter writer) {
            int size = base.WriteEmbeddedFormat(writer);
            writer.Write(EmbeddedFILEVER);
            size += writer.WriteString(Context);
            size += writer.WriteString(IoObject_Ext_ID);
            return 2 + size;
        }
        #endregion

        #region Getters and Setters
        public string IoObject_Ext_ID { get; set; }
        public string Context { get; set; }

        public FlagType FlagType {
            get {
                // Port types other than the four listed add nothing, so an object with no ports is
                // Unknown.
                FlagType flagType = FlagType.Unknown;
                for (int i = 0; i < Ports.Count; i++) {
                    // Control ports count as inputs; for example, one Control port and one Output
                    // port give Input | Output.
                    switch (Ports.List[i].PortType) {
                        case PortType.Input:
                        case PortType.Control:
                            flagType |= FlagType.Input;
                            break;
                        case PortType.Output:
                            flagType |= FlagType.Output;
                            break;
                        case PortType.Bidirectional:
                            flagType |= FlagType.Bidirectional;
                            break;
                    }
                    // Once every bit of Bidirectional is set, further ports cannot change the result, so
                    // the loop stops early.
                    if (flagType == FlagType.Bidirectional) {
                        break;
                    }
                }
                return flagType;
            }
        }

        public override ObjectType ObjectType
        {
            get
            {
                return ObjectType.State;
            }
        }

        /// <summary>Every I/O flag object is an I/O device.</summary>
        public IoType DesignObjectType => IoType.IoDevice;

        #endregion

        #region Constructors and Initializers

        /// <summary>
        /// initVariables sets Context to an empty string, so an object whose Context was never read
        /// writes "" instead of null. IoObject_Ext_ID stays null until it is set.
        /// </summary>
        public IoObject() {
            initVariables();
        }

        private void initVariables() {
            Context = "";
        }

        #endregion
    }
}
