/*
 * Base class for instructions that holds their shared data: index, title, description, file path,
 * step collection and requirement IDs. It tracks unsaved changes through UpdateRequired, which
 * raises StateChanged. It persists itself both as a versioned binary record through
 * ProjectReader/ProjectWriter and as XML elements. Read must consume fields in exactly the order
 * Write emits them. Helper classes at the end map EditType values to and from the strings held in
 * their enum attributes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;

using EVRALIX.Attributes;
using EVRALIX.Serialization;
using EVRALIX.Project.Requirements;

namespace EVRALIX.Project.Instructions
{
    public abstract class AbstractInstructions : IDSISerializer, EVRALIX.Xml.IXmlReader, IDisposable
    {
        /// <summary>
        /// Written as the leading short of every binary record; Read consumes it through
        /// ReadFileVersion before any field.
        /// </summary>
        private static readonly short FILEVER = 6;


        #region Protected members

        public event EventHandler StateChanged;

        /// <summary>
        /// Called only from the UpdateRequired setter, so listeners hear about transitions of the
        /// dirty flag, not every edit.
        /// </summary>
        protected void OnUpdateStateChanged(EventArgs e)
        {
            if (StateChanged != null)
                StateChanged(this, e);
        }

        protected int id;
        [EVRALIXParameter(0, DisplayName = "Index", Description = "The Instruction Index", ParameterCategory = ParameterCategory.General)]
        public int ID
        {
            get { return id; }
            set
            {
                // Assigning the current value again leaves the instruction clean; the same guard
                // appears in each property below.
                if (id != value)
                {
                    id = value;
                    UpdateRequired = true;
                }
            }
        }

        protected string name;
        [EVRALIXParameter(100, DisplayName = "Title", Description = "The Instruction Title", ParameterCategory = ParameterCategory.General)]
        public string Name
        {
            get { return name; }
            set
            {
                if (name != value)
                {
                    name = value;
                    UpdateRequired = true;
                }
            }
        }

        protected string description;
        [EVRALIXParameter(200, DisplayName = "Description", Description = "The Instruction Description", ParameterCategory = ParameterCategory.General)]
        public string Description
        {
            get { return description; }
            set
            {
                if (description != value)
                {
                    description = value;
                    UpdateRequired = true;
                }
            }
        }

        protected string instructionFile;
        [EVRALIXParameter(300, DisplayName = "Instruction File", Description = "The Instruction File", ParameterCategory = ParameterCategory.General)]
        [TypeConverter(typeof(FileSelectorConverter))]
        [EditorWithStyle(EVRALIX.Attributes.EditType.FileSelect, null, FileDialogModes.SingleFile)]
        public string InstructionFile
        {
            get { return instructionFile; }
            set
            {
                if (instructionFile != value)
                {
                    instructionFile = value;
                    UpdateRequired = true;
                }
            }
        }


        [EVRALIXParameter(1000, DisplayName = "Instruction Steps", Description = "The Instruction Steps", ParameterCategory = ParameterCategory.General)]
        public InstructionStepCollection Steps { get;  private set; }

        public List<int> RequirementIDs { get; private set; }

        protected bool updateRequired;
        /// <summary>
        /// Dirty flag: setting true twice in a row raises StateChanged once, because only real
        /// transitions fire the event.
        /// </summary>
        public bool UpdateRequired
        {
            get { return updateRequired; }
            set
            {
                if (updateRequired != value)
                {
                    updateRequired = value;
                    OnUpdateStateChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Writes the backing field directly, so the flag becomes false without raising
        /// StateChanged.
        /// </summary>
        public void MarkUpdateRequired()
        {
            updateRequired = false;
        }

        public abstract InstructionType type { get; }

        public List<Requirement> Requirements { get; private set; }
        #endregion

        /// <summary>
        /// Setters run here, so a new instance ends up dirty: Name goes from null to "", which
        /// flips UpdateRequired to true before any subscriber exists.
        /// </summary>
        public AbstractInstructions()
        {
            ID = 0;
            Name = string.Empty;
            Description = string.Empty;
            InstructionFile = string.Empty;
            RequirementIDs = new List<int>();
            Steps = new InstructionStepCollection();
            // Edits inside the step collection propagate up and mark this instruction dirty.
            Steps.StateChanged += Steps_UpdateStateChanged;
            Steps.ListChanged += Steps_CollectionChanged;
            this.Requirements = new List<Requirement>();
        }

        /// <summary>Restores the default values; derived instructions reset their own fields after this.</summary>
        public virtual void Reset()
        {
            Name = string.Empty;
            Description = string.Empty;
            InstructionFile = string.Empty;
            // Only these fields are reset; ID, Steps and Requirements keep their contents.
            RequirementIDs = new List<int>();
        }

        void Steps_UpdateStateChanged(object sender, EventArgs e)
        {
            UpdateRequired = true;
        }

        /// <summary>
        /// List changes alone do not touch UpdateRequired; only the collection's StateChanged does.
        /// </summary>
        void Steps_CollectionChanged(object sender, EventArgs e)
        {
        }

        #region IDispose
        public void Dispose()
        {
            ReleaseResources(true); GC.SuppressFinalize(this);
        }
        public void ReleaseResources(bool disposing)
        {
            if (!disposing)
                return;

            if (StateChanged != null)
            {
                // Detaches every subscriber so the disposed instance keeps no references to
                // listeners.
                foreach (Delegate d in StateChanged.GetInvocationList())
                {
                    StateChanged -= (EventHandler)d;
                }
            }


            Steps.RefreshAll();
            // Disposes the Requirement objects; the RequirementIDs list is left as it is.
            foreach (Requirement r in this.Requirements)
            {
                r.Dispose();
            }
        }
        #endregion

        #region Serializer
        /// <summary>
        /// Assigns backing fields directly, so loading neither sets UpdateRequired nor raises
        /// StateChanged.
        /// </summary>
        public virtual void Read(ProjectReader reader)
        {
            reader.ReadFileVersion();

            this.id = reader.ReadInt32();
            this.name = reader.ReadString();
            this.description = reader.ReadString();
            this.instructionFile = reader.ReadString();
            // Replaces the step collection, so the handler must be attached to the new instance
            // for step edits to keep marking this instruction dirty.
            this.Steps = reader.ReadObject<InstructionStepCollection>();
            this.Steps.StateChanged += Steps_UpdateStateChanged;

            // Count-prefixed list of IDs, appended after any IDs already present. List.Capacity
            // may not be set below the list's current Count, or it throws.
            int count = reader.ReadInt32();
            this.RequirementIDs.Capacity = count;
            for (int i = 0; i < count; i++)
                this.RequirementIDs.Add(reader.ReadInt32());
        }

        /// <summary>
        /// Returns the byte total. It adds 2 for the version and 4 for the ID, whatever the writer
        /// reports for the three strings and the steps, then 4 for the count plus 4 per ID. For
        /// example, three requirement IDs contribute 4 + 3×4 = 16 bytes.
        /// </summary>
        public virtual int Write(ProjectWriter writer)
        {
            int size = sizeof(short);
            writer.Write(FILEVER);

            writer.Write(id);
            size += sizeof(int);

            size += writer.Write(name);
            size += writer.Write(description);
            size += writer.Write(instructionFile);
            size += writer.Write(Steps);

            int count = this.RequirementIDs.Count;
            writer.Write(count); size += sizeof(int);
            for (int i = 0; i < count; i++)
            {
                writer.Write(this.RequirementIDs[i]);
                size += sizeof(int);
            }

            return size;
        }
        #endregion

        public override string ToString() { return Name; }

        /// <summary>
        /// Dispatches on the element name and returns false for names it does not know, so an
        /// override or caller can handle them. Steps and requirement IDs are appended once per
        /// element, so repeated elements accumulate. Assignments go through the setters and mark
        /// the instruction dirty.
        /// </summary>
        public virtual bool Import(Xml.MlReader xml, string name)
        {
            if (name.Equals("Name"))
                Name = xml.ReadStringData(name);
            else if (name.Equals("Description"))
                Description = xml.ReadStringData(name);
            else if (name.Equals("InstructionFile"))
                InstructionFile = xml.ReadStringData(name);
            else if (name.Equals("InstructionSteps"))
                Steps.Add(xml.ReadClassData<InstructionStep>(name));
            else if (name.Equals("Requirements"))
                RequirementIDs.Add(xml.ReadClassData<int>(name));
            else
                return false;

            return true;
        }

        public virtual void WriteXml(System.Xml.XmlWriter xml)
        {
            // The ID is not written to XML, and Import has no branch that reads one back.
            xml.WriteElementString("Name", name);
            xml.WriteElementString("Description", description);
            xml.WriteElementString("InstructionFile", instructionFile);
            Steps.WriteXml(xml);

            int count = RequirementIDs.Count;
            // Each ID becomes its own "Requirements" element, matching Import, which adds one ID
            // per element.
            for (int i = 0; i < count; i++)
            {
                int index = RequirementIDs[i];
                xml.WriteElementString("Requirements", index.ToString());
            }
        }
    }

    /// <summary>A static class for extending the EditType enum.</summary>
    internal static class EditTypeExtensions
    {
        /// <summary>Returns the display name of an EditType enum.</summary>
        public static string GetDisplayValue(this EditType et)
        {
            // Looks up the enum field by its name through reflection. It returns the first
            // DisplayValueAttribute's Value, or "" when the field has none.
            var displayName = typeof(EditType).GetField(et.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.DisplayValueAttribute), true);
            return (displayName.Length > 0) ? (displayName[0]as EVRALIX.Enums.DisplayValueAttribute).Value : "";
        }

        /// <summary>Returns the string value of an EditType enum.</summary>
        public static string GetStringValue(this EditType et)
        {
            var displayName = typeof(EditType).GetField(et.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.StringValueAttribute), true);
            return (displayName.Length > 0) ? (displayName[0] as EVRALIX.Enums.StringValueAttribute).Value : "";
        }
    }

    /// <summary>This class will allow for EditType objects to be converted from string</summary>
    internal class EditTypeClass
    {
        /// <summary>Converts a string value to the matching EditType enum</summary>
        public static EditType ParseEditType(string str)
        {
            // Linear scan over all EditType values that returns the first one whose StringValue
            // matches exactly, with case-sensitive ordinal comparison.
            foreach (EditType et in Enum.GetValues(typeof(EditType)))
                if (EditTypeExtensions.GetStringValue(et).Equals(str))
                    return et;

            // Unmatched strings, "" included when no value carries an empty StringValue, fall back
            // to the enum's default, the value 0.
            return default(EditType);
        }
    }
}
