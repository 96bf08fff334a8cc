/*
 * Holds an ordered list of instruction objects and a collection-wide update-required flag, and
 * raises events when that flag or the membership changes. Each add or insert subscribes the
 * collection to the item's StateChanged event, so an item reporting that it needs an update sets
 * the collection flag too; removals unsubscribe. Items arrive from XML through LoadInstruction or
 * from the binary stream through Read, both adding without setting the flag, while Add, InsertAt,
 * Remove and RemoveAt set it. Write emits a version, the count and a type byte plus object per
 * item in the layout Read consumes.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.IO;
using EVRALIX.Serialization;
using EVRALIX.Xml;

#endregion

namespace EVRALIX.Project.Instructions
{
    internal sealed class InstructionCollection : IDSISerializer, IDisposable
    {
        /// <summary>
        /// Version stamp written at the head of the binary form; Read skips over the matching Int16
        /// without using it.
        /// </summary>
        private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);

        public event EventHandler StateChanged;

        private void OnUpdateStateChanged(EventArgs e)
        {
            if (StateChanged != null)
                StateChanged(this, e);
        }

        public event EventHandler ItemsChanged;

        private void OnCollectionChanged(EventArgs e)
        {
            if (ItemsChanged != null)
                ItemsChanged(this, e);
        }

        private List<AbstractInstructions> instructions;

        private bool updateRequired;
        /// <summary>
        /// The setter raises StateChanged only when the value actually flips, so repeated true
        /// assignments from many items fire at most one event.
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
        /// Clears the flag through the field, so no StateChanged event is raised, then asks each
        /// held item to mark itself as needing an update. From the constructor the list is empty,
        /// so only the flag reset takes effect.
        /// </summary>
        public void Initialize()
        {
            updateRequired = false;

            int index = instructions.Count;

            while (--index >= 0)
            {
                instructions[index].MarkUpdateRequired();
            }
        }

        public InstructionCollection()
        {
            instructions = new List<AbstractInstructions>();

            Initialize();
        }
        
        public void Dispose()
        {
            ReleaseItems(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Detaches every subscriber of both events by walking each invocation list, then disposes
        /// each item; the list itself stays populated. With disposing false nothing happens.
        /// </summary>
        public void ReleaseItems(bool disposing)
        {
            if (disposing)
            {
                if (StateChanged != null)
                {
                    Delegate[] handlers = StateChanged.GetInvocationList();

                    for (int i = 0; i < handlers.Length; i++)
                    {
                        EventHandler eh = (EventHandler)handlers[i];

                        StateChanged -= eh;
                    }
                }

                if (ItemsChanged != null)
                {
                    Delegate[] handlers = ItemsChanged.GetInvocationList();

                    for (int i = 0; i < handlers.Length; i++)
                    {
                        EventHandler eh = (EventHandler)handlers[i];

                        ItemsChanged -= eh;
                    }
                }

                foreach (AbstractInstructions i in instructions)
                {
                    i.Dispose();
                }
            }
        }

        #region IDSISerializer Members

        public AbstractInstructions this[int index] { get { return instructions[index]; } }

        public void LoadInstruction<T>(MlReader reader, string elementName) where T : AbstractInstructions, IXmlReader, new()
        {
            AbstractInstructions element = reader.ReadClassData<T>(elementName);

            AddInstruction(element, false);
        }

        /// <summary>
        /// Propagates only the true direction: an item whose flag turns false leaves the collection
        /// flag as it is, so the collection flag is cleared only by Initialize or an explicit false
        /// assignment.
        /// </summary>
        private void AbstractInstructions_UpdateStateChanged(object sender, EventArgs e)
        {
            if (((AbstractInstructions)sender).UpdateRequired)
            {
                UpdateRequired = true;
            }
        }
        
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            int count = instructions.Count;

            for (int i = 0; i < count; i++)
            {
                instructions[i].WriteXml(writer);
            }
        }

        /// <summary>
        /// Replaces the list with count items, each preceded by a type byte that selects the
        /// concrete class. A negative count is rejected before any item is read. Items are added
        /// with markChanged false, so loading does not flag the collection, though ItemsChanged is
        /// raised once per item.
        /// </summary>
        public void Read(ProjectReader reader)
        {
            int count = default;

            AbstractInstructions instruction = null;

            reader.ReadInt16();

            count = reader.ReadInt32();

            if (count < 0)
                throw new InvalidDataException();

            instructions = new List<AbstractInstructions>();

            for (int index = 0; index < count; index++)
            {
                InstructionType type = (InstructionType)reader.ReadByte();
                switch (type)
                {
                    case InstructionType.Test:
                        instruction = reader.ReadObject<TestInstructions>();
                        break;

                    case InstructionType.Setup:
                        instruction = reader.ReadObject<TestSetup>();
                        break;

                    case InstructionType.Remediation:
                        instruction = reader.ReadObject<RemediationInstructions>();
                        break;

                    case InstructionType.Enclosure:
                        instruction = reader.ReadObject<EnclosureInstructions>();
                        break;
                }

                AddInstruction(instruction, false);
            }
        }

        /// <summary>
        /// Length counts one byte per type tag plus what writer.Write reports for each item; two
        /// items reporting 10 and 20 give 1+10+1+20 = 32, and the result adds a fixed amount from
        /// ResourceArrays to that.
        /// </summary>
        public int Write(ProjectWriter writer)
        {
            int count = default;

            int length = 0;

            writer.Write(FILEVER);

            count = Count;

            writer.Write(count);

            for (int i = 0; i < count; i++)
            {
                writer.Write((byte)this[i].type);

                length += 1;

                length += writer.Write(this[i]);
            }

            return ResourceArrays.GetInt32Element(49) + length;
        }

        #endregion

        public int Capacity
        {
            get { return instructions.Capacity; }
            set { instructions.Capacity = value; }
        }

        public int Count { get { return instructions.Count; } }

        public void Add(AbstractInstructions instruction)
        {
            AddInstruction(instruction, true);
        }

        /// <summary>
        /// The loading paths pass markChanged false so items read from storage do not mark the
        /// collection as needing an update; ItemsChanged is raised either way.
        /// </summary>
        public void AddInstruction(AbstractInstructions instruction, bool markChanged)
        {
            instructions.Add(instruction);

            instruction.StateChanged += new EventHandler(AbstractInstructions_UpdateStateChanged);

            OnCollectionChanged(EventArgs.Empty);

            if (markChanged)
                UpdateRequired = true;
        }

        public bool Remove(AbstractInstructions instruction)
        {
            bool removed = instructions.Remove(instruction);

            // A new delegate with the same target and method compares equal, so this detaches the
            // handler added earlier, and does nothing for an item never added. ItemsChanged and
            // the flag are raised even when nothing was removed.
            instruction.StateChanged -= new EventHandler(AbstractInstructions_UpdateStateChanged);

            OnCollectionChanged(EventArgs.Empty);

            UpdateRequired = true;

            return removed;
        }

        public void RemoveAt(int index)
        {
            // Fetched before removal so its handler can be detached afterwards; an out-of-range
            // index throws here, before the list or the events change.
            AbstractInstructions instruction = instructions[index];

            instructions.RemoveAt(index);

            instruction.StateChanged -= new EventHandler(AbstractInstructions_UpdateStateChanged);

            OnCollectionChanged(EventArgs.Empty);

            UpdateRequired = true;
        }

        /// <summary>
        /// Scans from the end, so with duplicate IDs the last matching item is returned; null when
        /// none match.
        /// </summary>
        public AbstractInstructions FindById(int id)
        {
            int length = instructions.Count;

            while (--length >= 0)
            {
                if (instructions[length].ID == id)
                    return instructions[length];
            }

            return null;
        }

        public int IndexOf(AbstractInstructions instruction)
        {
            return instructions.IndexOf(instruction);
        }

        /// <summary>
        /// The index may run from 0 to Count inclusive, Count appending; outside that range
        /// List.Insert throws before the handler is attached.
        /// </summary>
        public void InsertAt(int index, AbstractInstructions instruction)
        {
            instructions.Insert(index, instruction);

            instruction.StateChanged += new EventHandler(AbstractInstructions_UpdateStateChanged);

            OnCollectionChanged(EventArgs.Empty);

            UpdateRequired = true;
        }
    }
}
