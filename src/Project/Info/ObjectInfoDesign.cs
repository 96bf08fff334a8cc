/*
 * Holds the settings that only object info designs have, namely whether and where the repair item
 * and the context are shown, on top of the base InfoDesign settings. Each setter sets
 * UpdateRequired only when the value actually changes. Read and Write must keep the same order:
 * the base data, an Int16 version, then a bool and a byte for the repair item and a bool and a
 * byte for the context. Import consumes one key per call, letting the base claim the key first.
 */
using System;
using System.Xml;

using EVRALIX.Common;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project.Info
{
    internal class ObjectInfoDesign : InfoDesign
    {
        /// <summary>
        /// Written after the base data; Read reads it and discards it.
        /// </summary>
        private static readonly Int16 FILEVER = 5;

        private bool displayRepairItem;
        private DisplayLocation repairItemLocation;
        private bool displayContext;
        private DisplayLocation contextLocation;

        /// <summary>
        /// Fixed to Object, which is what makes the property grid cast the design to
        /// ObjectInfoDesign.
        /// </summary>
        public override InfoType InfoType
        {
            get { return InfoType.Object; }
        }

        /// <summary>
        /// This setter and those below mark the design for update only on a real change, so
        /// assigning the current value again does nothing.
        /// </summary>
        public bool DisplayRepairItem
        {
            get { return displayRepairItem; }
            set
            {
                if (displayRepairItem != value)
                {
                    displayRepairItem = value;
                    UpdateRequired = true;
                }
            }
        }

        public DisplayLocation RepairItemLocation
        {
            get { return repairItemLocation; }
            set
            {
                if (repairItemLocation != value)
                {
                    repairItemLocation = value;
                    UpdateRequired = true;
                }
            }
        }

        public bool DisplayContext
        {
            get { return displayContext; }
            set
            {
                if (displayContext != value)
                {
                    displayContext = value;
                    UpdateRequired = true;
                }
            }
        }

        public DisplayLocation ContextLocation
        {
            get { return contextLocation; }
            set
            {
                if (contextLocation != value)
                {
                    contextLocation = value;
                    UpdateRequired = true;
                }
            }
        }

        public ObjectInfoDesign()
            : base()
        {
        }

        public ObjectInfoDesign(bool singleOnly)
            : base(singleOnly)
        {
        }
        
        /// <summary>
        /// By default the context is shown but its location is None, and the repair item is hidden
        /// at Name; the property grid lists neither row unless the location is Property.
        /// </summary>
        public override void InitializeDefaults()
        {
            base.InitializeDefaults();

            contextLocation = DisplayLocation.None;
            displayContext = true;

            repairItemLocation = DisplayLocation.Name;
            displayRepairItem = false;
        }

        public override void Read(ProjectReader reader)
        {
            base.Read(reader);

            // The version is read but not checked, so every stored version is read with the same
            // layout.
            reader.ReadInt16();

            displayRepairItem = reader.ReadBoolean();
            // The location is stored as a single byte and cast back to DisplayLocation.
            repairItemLocation = (DisplayLocation)reader.ReadByte();

            displayContext = reader.ReadBoolean();
            contextLocation = (DisplayLocation)reader.ReadByte();
        }

        public override int Write(ProjectWriter writer)
        {
            int n = base.Write(writer);

            writer.Write(FILEVER);
            writer.Write(displayRepairItem);
            writer.Write((byte)repairItemLocation);

            writer.Write(displayContext);
            writer.Write((byte)contextLocation);

            // The six bytes are two for the Int16 version plus one for each bool and each location
            // byte.
            return (n + 6);
        }

        public override bool Import(MlReader reader, string keyName)
        {
            // Returns true when the base has already consumed the key; a key that is recognised by
            // neither returns false.
            if (base.Import(reader, keyName) == true)
                return true;

            if (keyName == ProjectReader.FLD_NAME_REPAIR_ITEM_LOCATION)
                repairItemLocation = DisplayLocationClass.FromStringValue(reader.ReadLine(keyName, null));
            else if (keyName == ProjectReader.FLD_NAME_DISPLAY_REPAIR_ITEM)
                displayRepairItem = reader.ReadLine(keyName, null).ToBool();
            else if (keyName == ProjectReader.FLD_NAME_DISPLAY_CONTEXT)
                displayContext = reader.ReadLine(keyName, null).ToBool();
            else if (keyName == ProjectReader.FLD_NAME_CONTEXT_LOCATION)
                contextLocation = DisplayLocationClass.FromStringValue(reader.ReadLine(keyName, null));
            else
                return false;

            return true;
        }
        
        /// <summary>
        /// Wraps the base fields and this class's own fields in one description element, with the
        /// own fields written after the base ones.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            ProjectWriter.WriteElementStart(writer, ProjectReader.ELE_NAME_DESCRIPTION);

            base.WriteXml(writer);
            // Booleans are written with bool.ToString, giving "True" or "False".
            ProjectWriter.WriteElementValue(writer, ProjectReader.FLD_NAME_DISPLAY_REPAIR_ITEM, displayRepairItem.ToString());
            ProjectWriter.WriteElementValue(writer, ProjectReader.FLD_NAME_REPAIR_ITEM_LOCATION, DisplayLocationExtensions.GetStringValue(repairItemLocation));
            ProjectWriter.WriteElementValue(writer, ProjectReader.FLD_NAME_DISPLAY_CONTEXT, displayContext.ToString());

            ProjectWriter.WriteElementValue(writer, ProjectReader.FLD_NAME_CONTEXT_LOCATION, DisplayLocationExtensions.GetStringValue(contextLocation));

            ProjectWriter.WriteElementEnd(writer);
        }
    }
}
