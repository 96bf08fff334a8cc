/*
 * Holds editable defaults for fault groups: a layout style, a default button text and an ordered
 * list of description source definitions. Edits are reported through the StateChanged event.
 * Setting LayoutStyle or DefaultButtonText to a different value sets UpdateRequired, and that
 * setter raises StateChanged. Loading from XML runs InitializeReader, which empties the list, then
 * Import for each child node, then ReaderPostProcessing, which restores a default source if none
 * were read and renumbers sort orders. WriteDescriptionSources sorts and renumbers the list before
 * writing a FaultGroupDefaults element with the same child names Import accepts.
 */
using System;
using System.Collections.Generic;
using EVRALIX.Project.Text;
using EVRALIX.Xml;

namespace EVRALIX.Workbench.Defaults
{
    public class FaultGroupDefaults : IXmlReaderPreProcess, IXmlReader, IXmlReaderPostProcessing, IDisposable
    {
        #region ------------------------ Data Members ----------------------------

        /// <summary>
        /// Backing delegate for StateChanged; it is null while no handler is attached.
        /// </summary>
        private EventHandler UpdateStateChanged;

        private GuidedTroubleshootingLayoutStyle _layoutStyle;

        private string _defaultButtonText;


        private bool _updateRequired;

        #endregion

        #region ----------------------- Public Events ----------------------------

        public event EventHandler StateChanged
        {
            // Combine with a null delegate yields just the new handler, and removing the last
            // handler leaves the field null again.
            add { UpdateStateChanged = (EventHandler)Delegate.Combine(UpdateStateChanged, value); }
            remove { UpdateStateChanged = (EventHandler)Delegate.Remove(UpdateStateChanged, value); }
        }

        private void OnUpdateStateChanged(EventArgs e)
        {
            // The null check is needed because an event with no subscribers has a null delegate.
            if (UpdateStateChanged != null)
                UpdateStateChanged(this, e);
        }

        #endregion

        #region ----------------------- Public Properties ------------------------

        public GuidedTroubleshootingLayoutStyle LayoutStyle
        {
            get { return _layoutStyle; }
            set
            {
                // An unchanged value returns early, so assigning the current style again neither
                // marks the defaults dirty nor raises StateChanged.
                if (_layoutStyle == value)
                    return;
                _layoutStyle = value;
                UpdateRequired = true;
            }
        }

        public string DefaultButtonText
        {
            get { return _defaultButtonText; }
            set
            {
                // String == compares content, so assigning equal text held in a different string
                // instance is also a no-op.
                if (_defaultButtonText == value)
                    return;
                _defaultButtonText = value;
                UpdateRequired = true;
            }
        }

        public List<DescriptionSourceDefinition> DescriptionSources { get; private set; }

        /// <summary>
        /// Indicates that this instance of the defaults has been altered and needs to be saved.
        /// </summary>
        public bool UpdateRequired
        {
            get { return _updateRequired; }
            set
            {
                // StateChanged is raised on every assignment, even when the flag already had that
                // value and when it is set to false.
                _updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }

        #endregion

        #region ---------------------- Public Methods ----------------------------

        /// <summary>
        /// Unlike assigning UpdateRequired = false, this clears the flag without raising
        /// StateChanged.
        /// </summary>
        public void ClearUpdateRequired()
        {
            _updateRequired = false;
        }

        public int NextSourceID
        {
            get
            {
                // The result is one more than the highest ID, or 0 when the list is empty or holds
                // only negative IDs. Gaps are not reused: IDs 0, 3, 1 give 4.
                int nextID = 0;
                foreach (DescriptionSourceDefinition dsd in DescriptionSources)
                    if (dsd.ID >= nextID)
                        nextID = dsd.ID + 1;
                return nextID;
            }
        }

        /// <summary>
        /// Construct a new FaultGroupDefaults
        /// </summary>
        public FaultGroupDefaults()
        {
            _layoutStyle = GuidedTroubleshootingLayoutStyle.SimpleVertical;

            // A new instance starts with one default source, so the list is not empty until a
            // reader clears it.
            DescriptionSources = new List<DescriptionSourceDefinition>();
            DescriptionSources.Add(DescriptionSourceDefinition.DefaultFaultGroupDefinition);
            _defaultButtonText = WinFormStrings.RepairAndRetest;
        }

        #endregion

        #region -------------------------- IDisposable ---------------------------

        /// <summary>
        /// Standard IDisposable implementation
        /// </summary>
        public void Dispose()
        {
            // Passing true removes every StateChanged handler.
            DetachStateHandlers(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Called by the public Dispose() method. When disposing is true,
        /// all handlers registered for the StateChanged event are removed.
        /// </summary>
        /// <param name="disposing"></param>
        public void DetachStateHandlers(bool disposing)
        {
            if (UpdateStateChanged != null)
            {
                // Use disposing to decide whether to dispose managed or unmanaged
                // resources.  
                // If this instance is being disposed of...
                if (disposing)
                {

                    // ... release the managed resources held by this instance.

                    // Unregister event handlers
                    Delegate[] invocationList = UpdateStateChanged.GetInvocationList();
                    // GetInvocationList returns an array, so removing handlers through the event
                    // does not disturb this loop. When the loop finishes, UpdateStateChanged is
                    // null. With disposing false, nothing is removed.
                    for (int i = 0; i < invocationList.Length; i++)
                    {
                        EventHandler eh = (EventHandler)invocationList[i];
                        this.StateChanged -= eh;
                    }
                }
            }
        }

        #endregion

        #region -------------------------- IXMLReader ----------------------------

        public void InitializeReader(MlReader reader)
        {
            // This also drops the constructor's default source, so after loading the list holds
            // only what was read; ReaderPostProcessing puts the default back if nothing was read.
            DescriptionSources.Clear();
        }

        public bool Import(MlReader reader, string nodeName)
        {
            // Fields are assigned directly rather than through the property setters, so loading
            // neither sets UpdateRequired nor raises StateChanged. Any node name other than the
            // three handled here returns false.
            if (nodeName == "LayoutStyle")
                _layoutStyle = GuidedTroubleshootingLayoutStyleClass.ParseLayoutStyle(reader.ReadString(nodeName));
            else if (nodeName == "DefaultButtonText")
                _defaultButtonText = reader.ReadString(nodeName);
            else if (nodeName == "DescriptionSources")
                reader.ReadClassDataList<DescriptionSourceDefinition>(ReadDescriptionSource, nodeName, "DescriptionSource");
            else
                return false;
            return true;
        }

        public bool ReadDescriptionSource(MlReader reader, string nodeName)
        {
            if (nodeName == "DescriptionSource")
            {
                // A null result is skipped, so a source that fails to read is left out of the
                // list.
                DescriptionSourceDefinition dsd = reader.ReadClassData<DescriptionSourceDefinition>(nodeName);
                if (dsd != null)
                    DescriptionSources.Add(dsd);
            }
            else
                return false;
            return true;
        }

        public void ReaderPostProcessing(MlReader reader)
        {
            // An empty list after loading gets the default source, so the list is never empty
            // after post-processing.
            if (DescriptionSources.Count == 0)
            {
                DescriptionSources.Add(DescriptionSourceDefinition.DefaultFaultGroupDefinition);
            }

            // We need to do a sanity check on the sort order.
            for (int i = 0; i < DescriptionSources.Count; i++)
            {
                // Position in the list as read becomes the sort order, overwriting any stored
                // values; sources read with orders 5 and 2 become 0 and 1 in file order.
                DescriptionSources[i].SortOrder = i;
            }
            SortDescriptionSources();
        }

        #endregion

        #region -------------------------- IXMLWriter ----------------------------

        public void WriteDescriptionSources(System.Xml.XmlWriter writer)
        {
            // Sorting first lets the stored SortOrder values decide the sequence. Renumbering then
            // closes gaps: orders 10, 3 and 7 sort to 3, 7, 10 and become 0, 1, 2. List.Sort is
            // not stable, so sources with equal orders may come out in either order.
            SortDescriptionSources();

            // We need to do a sanity check on the sort order.
            for (int i = 0; i < DescriptionSources.Count; i++)
            {
                DescriptionSourceDefinition dsd = DescriptionSources[i];
                dsd.SortOrder = i;
            }
            SortDescriptionSources();

            writer.WriteStartElement("FaultGroupDefaults");
            // A style with no StringValueAttribute is written as an empty string.
            writer.WriteElementString("LayoutStyle", _layoutStyle.GetLayoutStringValue());
            writer.WriteElementString("DefaultButtonText", _defaultButtonText);
            WriteSourceList(writer);
            writer.WriteEndElement();
        }

        public void WriteSourceList(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("DescriptionSources");
            // Sources are written in the current list order; WriteSourceList does not sort on its
            // own.
            foreach (DescriptionSourceDefinition dsd in DescriptionSources)
                dsd.WriteXml(writer);
            writer.WriteEndElement();
        }

        #endregion

        #region ------------------------ Private Methods -------------------------

        public void SortDescriptionSources()
        {
            DescriptionSources.Sort(DescriptionSourceDefinition.CompareBySortOrder);
        }

        #endregion
    }
}
