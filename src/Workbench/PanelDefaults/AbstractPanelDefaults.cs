using System;
using EVRALIX.Project.Views;
using EVRALIX.Xml;
using System.Xml;

namespace EVRALIX.Workbench.PanelDefaults
{
    /// <summary>
    /// Base abstract class for panel defaults objects.
    /// </summary>
    public abstract class AbstractPanelDefaults : IXmlReader, IDisposable
    {
        #region Events

        /// <summary>
        /// Occurs when the update state changes.
        /// </summary>
        public event EventHandler StateChanged;
        
        /// <summary>
        /// Raises StateChanged event.
        /// </summary>
        /// <param name="e"></param>
        private void OnUpdateStateChanged(EventArgs e)
        {
            // Raised whenever UpdateRequired is assigned, including when a DockLocation change
            // sets it.
            if(StateChanged != null)
                StateChanged(this, e);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Default constructor
        /// </summary>
        public AbstractPanelDefaults()
        {
            // DefaultLocationKey is abstract, so a derived class's override runs here before that
            // class's own constructor body has run.
            string dockLocationString;
            // The panel starts at its default location; a location saved with the diagnostic
            // replaces it through Import. For example, a Bottom default gives "Bottom".
            dockLocationString = DefaultLocationKey.GetDockLocationName();

            // Set the local dock location
            this.DockLocation = DockLocationClass.ParseDockLocation(dockLocationString);
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public abstract string Name { get; }

        /// <summary>
        /// Gets the location key.
        /// </summary>
        /// <value>The location key.</value>
        public abstract string LocationKey { get; }

        /// <summary>
        /// Gets/Sets the visible location on the workbench.
        /// </summary>
        public DockLocation DockLocation
        {
            get
            {
                return _dockLocation;
            }

            set
            {
                // Only a different value marks the defaults as changed, so reassigning the same
                // location raises no event.
                if(_dockLocation != value)
                {
                    _dockLocation = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// The visible location on the workbench default value for reference
        /// </summary>
        public abstract DockLocation DefaultLocationKey { get; }

        private DockLocation _dockLocation;

        private bool _updateRequired;
        /// <summary>
        /// Gets or sets the update status.
        /// </summary>
        public bool UpdateRequired
        {
            get
            {
                return _updateRequired;
            }
            set
            {
                _updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Clears update state.
        /// </summary>
        public void ClearUpdateRequired()
        {
            // Clears the flag without notifying listeners, unlike the UpdateRequired setter.
            _updateRequired = false;
        }
        #endregion

        #region Methods

        private void Member_UpdateStateChanged(object sender, EventArgs e)
        {
            UpdateRequired = true;
        }

        /// <summary>
        /// Imports the specified reader.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="elementName">Name of the element.</param>
        /// <returns></returns>
        public bool Import(MlReader reader, string elementName)
        {
            if(elementName == "DockLocation")
            {
                // This sets the field directly, so loading a location neither marks the object as
                // changed nor raises StateChanged.
                _dockLocation = DockLocationClass.ParseDockLocation(reader.ReadElementValue(elementName));
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Exports the specified writer.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public void WriteXml(XmlWriter writer)
        {
            // Writes only the element and no enclosing start element, so the caller must supply
            // the wrapper element.
            writer.WriteElementString("DockLocation", _dockLocation.GetDockLocationName());
        }

        private bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing">
        /// true releases both managed and unmanaged resources; 
        /// false releases only unmanaged resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // The disposedValue flag makes repeated Dispose calls harmless. The handlers are only
            // removed on the first call with disposing true.
            if(!this.disposedValue)
            {
                if(disposing)
                {
                    // A local copy keeps the invocation list stable while handlers are being
                    // removed from the event.
                    var listeners = StateChanged;
                    if(listeners != null)
                    {
                        Delegate[] invocationList = listeners.GetInvocationList();
                        for(int i = 0; i < invocationList.Length; i++)
                        {
                            EventHandler eventToBeInvoked = (EventHandler)invocationList[i];
                            StateChanged -= eventToBeInvoked;
                        }
                    }
                }
                disposedValue = true;
            }
        }

        /// <summary>
        /// Free any held resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
