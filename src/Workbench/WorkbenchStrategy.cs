using System;

using System.Xml;

using EVRALIX.Xml;

using EVRALIX.Project.Diagnostics;

using EVRALIX.Workbench.Defaults;

namespace EVRALIX.Workbench
{
    /// <summary>
    /// Runtime container for diagnostics
    /// </summary>
    public sealed class WorkbenchStrategy : IXmlReader, IDisposable
    {
        /// <summary>
        /// UpdateRequired change event handler
        /// </summary>
        private EventHandler UpdateStateChanged;

        /// <summary>
        /// Adds and removes with a compare-and-swap loop so concurrent subscribers never overwrite
        /// each other; the loop retries until the field still holds the value the new delegate was
        /// built from.
        /// </summary>
        public event EventHandler StateChanged
        {
            add
            {
                EventHandler old = UpdateStateChanged; // Set to existing value
                EventHandler origValue;               // To store the value

                // Do until the Add function succeeds
                do
                {
                    origValue = old;
                    EventHandler newValue = (EventHandler)Delegate.Combine(origValue, value);
                    // CompareExchange returns the value it found; if that differs from origValue
                    // another thread changed the field, so the combine is redone against the newer
                    // list.
                    old = System.Threading.Interlocked.CompareExchange<EventHandler>(ref UpdateStateChanged, newValue, origValue);
                } while (origValue != old);
            }

            remove
            {
                EventHandler old = UpdateStateChanged;
                EventHandler origValue;
                do
                {
                    origValue = old;
                    EventHandler newValue = (EventHandler)Delegate.Remove(origValue, value);
                    old = System.Threading.Interlocked.CompareExchange<EventHandler>(ref UpdateStateChanged, newValue, origValue);
                } while (origValue != old);
            }
        }

        /// <summary>
        /// Handles dispatching UpdateStateChanged events
        /// </summary>
        /// <param name="e">UpdateRequired change event arguments</param>
        private void OnUpdateStateChanged(EventArgs e)
        {
            // Checks and invokes the field separately, so a handler removed on another thread
            // between the two steps could leave the call on null.
            if (UpdateStateChanged != null)
                UpdateStateChanged(this, e);
        }

        /// <summary>
        /// Unique ID for this diagnostic
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Name of this diagnostic
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Workbench target for the diagnostic
        /// </summary>
        public WorkbenchProcedureCollection WorkbenchProcedures { get; private set; }

        /// <summary>
        /// Design container for this diagnostic
        /// </summary>
        public DiagnosticStrategy DesignStrategy { get; internal set; }

        /// <summary>
        /// Defaults container on this diagnostic
        /// </summary>
        public DiagnosticDefaults Defaults { get; set; }

        private bool updateRequired;

        /// <summary>
        /// Flag for whether this diagnostic has any active workings
        /// </summary>
        public bool UpdateRequired
        {
            get { return updateRequired; }
            // Raises the event on every assignment, even when the value does not change, so
            // setting true twice notifies listeners twice.
            set
            {
                updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }

        internal bool found;

        /// <summary>
        /// Reset diagnostics
        /// </summary>
        public void UpdateProcedures()
        {
            // Writes the field rather than the property, so clearing the flag here raises no
            // StateChanged event.
            updateRequired = false;
            foreach (WorkbenchProcedure p in WorkbenchProcedures)
                p.ResetState();
        }

        /// <summary>
        /// Standard Constructor
        /// </summary>
        public WorkbenchStrategy(DiagnosticStrategy a)
        {
            // Runs before any handler can subscribe, so the event it raises reaches no one.
            UpdateRequired = false;
            ID = a.ID;
            Name = a.Name;
            DesignStrategy = a;
            WorkbenchProcedures = new WorkbenchProcedureCollection();
            foreach (DiagnosticProcedure p in a.DiagnosticProcedures)
            {
                WorkbenchProcedure target = new WorkbenchProcedure(p);
                // Any change in a procedure marks the whole strategy as needing an update.
                target.StateChanged += Member_UpdateStateChanged;
                target.ParentStrategy = this;
                // Procedures are taken from the design strategy in its order; each one points back
                // to this strategy as its parent.
                WorkbenchProcedures.Insert(target, false);
            }
            Defaults = new DiagnosticDefaults();
            // Fresh defaults are created rather than copied from the design strategy, and their
            // changes also set UpdateRequired.
            Defaults.StateChanged += Member_UpdateStateChanged;
        }

        /// <summary>
        /// Standard Constructor
        /// </summary>
        public WorkbenchStrategy()
        {
            UpdateRequired = false;
            Name = String.Empty;
            Defaults = new DiagnosticDefaults();
            Defaults.StateChanged += Member_UpdateStateChanged;
            ID = 0;
            WorkbenchProcedures = new WorkbenchProcedureCollection();
        }

        /// <summary>
        /// Update state changed handler for constituent items
        /// </summary>
        private void Member_UpdateStateChanged(object sender, EventArgs e)
        {
            // Only ever sets the flag; it is cleared through the property setter or by
            // UpdateProcedures.
            UpdateRequired = true;
        }

        /// <summary>
        /// Release memory
        /// </summary>
        public void Dispose()
        {
            Dispose10(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Release memory
        /// </summary>
        public void Dispose10(bool proceed)
        {
            // A false argument does nothing, so only a Dispose10(true) call releases anything.
            if (!proceed)
                return;
            if (UpdateStateChanged != null)
            {
                // Takes a snapshot of the invocation list so each handler can be removed through
                // the event accessor while looping.
                Delegate[] invocationList = UpdateStateChanged.GetInvocationList();
                for (int x = 0; x < invocationList.Length; x++)
                {
                    EventHandler e = (EventHandler)invocationList[x];
                    StateChanged -= e;
                }
            }
            // Unhooks each procedure before disposing it, so late notifications no longer reach
            // this strategy.
            foreach (WorkbenchProcedure p in WorkbenchProcedures)
            {
                p.StateChanged -= Member_UpdateStateChanged;
                p.Dispose();
            }
            if (Defaults != null)
            {
                Defaults.StateChanged -= Member_UpdateStateChanged;
                Defaults.Dispose();
            }
        }

        /// <summary>
        /// Import the element
        /// </summary>
        /// <param name="name">Name of the element</param>
        /// <param name="reader">Reader</param>
        public Boolean Import(MlReader reader, String name)
        {
            if (name == "ConfigID")
            {
                // A missing or unreadable ConfigID raises an exception
                // instead of leaving ID unchanged.
                ID = reader.ReadInt32(name);
                return true;
            }
            if (name == "Name")
            {
                Name = reader.ReadString(name);
                return true;
            }
            if (name == "Procedure")
            {
                // Procedures read from XML get the same parent link and change hook as those built
                // from a design strategy.
                WorkbenchProcedure wProcedure = reader.ReadClassData<WorkbenchProcedure>(name);
                wProcedure.ParentStrategy = this;
                wProcedure.StateChanged += Member_UpdateStateChanged;
                WorkbenchProcedures.Insert(wProcedure, false);
                return true;
            }
            if (name == "DiagnosticDefaults")
            {
                reader.ReadObjectData(Defaults, name);
                return true;
            }

            // False tells the reader this element name is not handled here.
            return false;
        }

        /// <summary>
        /// Record the element in XML format
        /// </summary>
        /// <param name="writer">XML Writer</param>
        public void WriteXml(XmlWriter writer)
        {
            // The element is named DesignProcedure, and its child names match those accepted by
            // Import, so written output can be read back.
            writer.WriteStartElement("DesignProcedure");

            writer.WriteElementString("ConfigID", ID.ToString());
            writer.WriteElementString("Name", Name);
            foreach (WorkbenchProcedure wProcedure in WorkbenchProcedures)
                wProcedure.WriteXml(writer);
            // Defaults are written after all procedures; Defaults must not be null here, unlike in
            // Dispose10.
            Defaults.WriteXml(writer);

            writer.WriteEndElement();
        }
    }
}
