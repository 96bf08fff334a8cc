/*
 * Holds a script action that targets a panel through three values: the panel type, a dock
 * reference and a panel action. Each setter marks the action as needing an update only when the
 * value really changes. The values are loaded either from XML tags through Import or from a binary
 * project stream through Read, and saved by WriteMembers and Write. Read and Write must handle the
 * fields in the same order.
 */
using System;
using EVRALIX.Xml;
using EVRALIX.Project.Views;
using System.Xml;
using EVRALIX.Serialization;

namespace EVRALIX.Project.Scripting
{
    internal class ScriptPanelReference : ScriptAction
    {
        private PanelType panelType;
        private DockReference dockReference;
        private PanelAction action;

        /// <summary>
        /// Always reports Panel; the setter discards any value it is given.
        /// </summary>
        public override ScriptActionType type
        {
            get
            {
                return ScriptActionType.Panel;
            }
            internal set { }
        }

        public override int ReferenceTypeID
        {
            get { return (int)ScriptActionType.Panel; }
        }

        public PanelType PanelType
        {
            get
            {
                return this.panelType;
            }
            set
            {
                // An equal value returns early, so UpdateRequired is left unchanged; the
                // DockReference and Action setters follow the same rule.
                if (this.panelType == value)
                {
                    return;
                }
                this.panelType = value;
                this.UpdateRequired = true;
            }
        }

        public DockReference DockReference
        {
            get
            {
                return this.dockReference;
            }
            set
            {
                if (this.dockReference == value)
                {
                    return;
                }
                this.dockReference = value;
                this.UpdateRequired = true;
            }
        }

        public PanelAction Action
        {
            get
            {
                return this.action;
            }
            set
            {
                if (this.action == value)
                {
                    return;
                }
                this.action = value;
                this.UpdateRequired = true;
            }
        }

        public ScriptPanelReference()
        {
            // PanelType goes through its setter, so UpdateRequired becomes true unless Blank
            // equals the field's default; the other two fields are assigned directly.
            this.PanelType = PanelType.Blank;
            this.action = default(PanelAction);
            this.dockReference = null;
        }

        /// <summary>
        /// The base class gets the first chance at the tag. Returns true when either the base or
        /// one of the three panel tags handles it, and false otherwise. Fields are assigned
        /// directly here, so UpdateRequired is not set.
        /// </summary>
        public override bool Import(MlReader xml, string parentTag)
        {
            if (base.Import(xml, parentTag))
            {
                return true;
            }
            if (parentTag == ScriptActionTag.panelTypeTag)
            {
                this.panelType = PanelTypeClass.FromDescription(xml.ReadString(parentTag));
            }
            else if (parentTag == ScriptActionTag.dockReferenceTag)
            {
                this.dockReference = xml.ReadClassData<DockReference>(parentTag);
            }
            else if (parentTag == ScriptActionTag.panelActionTag)
            {
                this.action = PanelActionClass.ParsePanelAction(xml.ReadString(parentTag));
            }
            else { return false; }
            return true;
        }

        protected override void WriteMembers(XmlWriter writer)
        {
            base.WriteMembers(writer);
            writer.WriteAttributeString(ScriptActionTag.panelActionTag, PanelActionExtensions.GetStringValue(this.action));
            // Writes the dock reference as part of this element. A null dock reference, as left by
            // the constructor, is skipped.
            if (this.dockReference != null)
            {
                this.dockReference.SaveXml(writer);
            }
            writer.WriteAttributeString(ScriptActionTag.panelTypeTag, PanelTypeExtensions.GetStringValue(this.panelType));
        }

        private static readonly short FILEVER = 1;

        public override void Read(ProjectReader reader)
        {
            base.Read(reader);
            // Reads the version short that Write puts first and discards it.
            reader.ReadInt16();
            // Each enum is stored as a single byte, so Write truncates values above 255.
            this.action = (PanelAction)reader.ReadByte();
            this.dockReference = reader.ReadObject<DockReference>();
            this.panelType = (PanelType)reader.ReadByte();
        }

        public override int Write(ProjectWriter writer)
        {
            int ReturnValue = base.Write(writer);
            writer.Write(FILEVER);
            writer.Write((byte)this.action);
            ReturnValue += writer.WriteSerializable(this.dockReference);
            writer.Write((byte)this.panelType);

            // Adds the version short's size to the counts from the base class and the dock
            // reference.
            return sizeof(short) + ReturnValue;
        }
    }
}
