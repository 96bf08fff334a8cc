using System;
using System.Xml;
using System.Windows;
using System.Windows.Forms;
using System.ComponentModel.Design.Serialization;

using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Forms;
using EVRALIX.Project.Publishing;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using EVRALIX.Project.Design;

namespace EVRALIX.Project
{
    /// <summary>
    /// A single data structure representing all of the data in a project. 
    /// </summary>
    public sealed partial class ProjectData : EVRALIX.Serialization.IDSISerializer, IDisposable, EVRALIX.Xml.IXmlReader, EVRALIX.Xml.IXmlReaderPreProcess, EVRALIX.Xml.IXmlReaderPostProcessing, EVRALIX.Serialization.IDSIEmbeddedSerializer
    {
        #region Class Events
        /// <summary>
        /// Listeners are notified through OnCurrentStrategyChanged with this instance as the
        /// sender.
        /// </summary>
        private EventHandler CurrentStrategyChanged;

        private Events.ObjectSelectedHandler ObjectSelected;

        private Events.AppearanceChangedHandler AppearanceChanged;

        private EventHandler UpdateStateChanged;

        private EventHandler AnyCurrentStepChanged;

        /// <summary>
        /// These are explicit add and remove accessors over private delegate fields. They let
        /// ReleaseResources clear every subscriber at once by nulling the field.
        /// </summary>
        public event EventHandler CurrentStrategyChangedEvent
        {
            add { CurrentStrategyChanged += value; }
            remove { CurrentStrategyChanged -= value; }
        }

        /// <summary>
        /// Triggered when the user selects a design item in the user interface.
        /// </summary>
        public event Events.ObjectSelectedHandler ObjectSelectedEvent
        {
            add { ObjectSelected += value; }
            remove { ObjectSelected -= value; }
        }

        /// <summary>
        /// Triggered when an object's appearance may have changed.
        /// </summary>
        public event Events.AppearanceChangedHandler AppearanceChangedEvent
        {
            add { AppearanceChanged += value; }
            remove { AppearanceChanged -= value; }
        }

        public event EventHandler UpdateStateChangedEvent
        {
            add { UpdateStateChanged += value; }
            remove { UpdateStateChanged -= value; }
        }

        public event EventHandler AnyCurrentStepChangedEvent
        {
            add { AnyCurrentStepChanged += value; }
            remove { AnyCurrentStepChanged -= value; }
        }
        #endregion

        #region Module Variables

        /// <summary>
        /// <para>The file version Write stamps. Write stores every section, so the stamp is at or
        /// above every version threshold Read checks.</para>
        /// </summary>
        private static readonly short FILEVER = short.MaxValue;

        /// <summary>The version in the file header SaveProject writes; it is the body's FILEVER.</summary>
        public static readonly short DatabaseVersion = FILEVER;

        /// <summary>
        /// A single snapshot instance of the data in a project.
        /// </summary>
        public static ProjectData project = null;

        /// <summary>
        /// Active dynamic procedure
        /// </summary>
        public DynamicProcedure DynamicProcedure { get; private set; }

        /// <summary>
        /// Currently selected object
        /// </summary>
        private object selectedObject = null;

        private bool _isDynamicProcedure = false;

        /// <summary>
        /// Set when consistency checking indicated changes
        /// </summary>
        private bool updateRequired = false;

        /// <summary>
        /// The encoding to use when reading and writing text in database objects.
        /// </summary>
        public string TextEncoding { get; set; }

        public string DiagML_Version { get; set; }

        public string DataKind { get; set; }

        public string Name { get; set; }
        public ProjectWordTable WordTable { get; } = new ProjectWordTable();

        public string Description { get; set; }

        /// <summary>
        /// Local field to check if procedures have already been assigned.  
        /// </summary>
        private bool proceduresAssigned = false;

        #endregion

        #region Embedded serializer "private" variables
        /// <summary>
        /// The embedded serializer version fields are static, so they are shared by every
        /// ProjectData instance, not kept per loaded project.
        /// </summary>
        private static Int16 DiagnosticDesignFILEVER;

        private static Int16 EmbeddedFaultGroupCollectionFILEVER;

        private static Int16 EmbeddedFaultGroupFILEVER;

        private DiagnosticStep _faultGroupStep;

        private static Int16 MaintenanceActionCollectionFILEVER;

        private double _isolatedProbability = 0;

        /// <summary>
        /// <para>The minimum file version we know how to deal with.</para>
        /// </summary>
        private static Int16 EmbeddedAnnoObjectCollectionFILEVER;

        private static Int16 EmbeddedDesignCommentsCollectionFILEVER;

        /// <summary>
        /// <para>The minimum file version we know how to deal with.</para>
        /// </summary>
        private static Int16 EmbeddedItemCollectionFILEVER;

        /// <summary>
        /// <para>The minimum file version we know how to deal with.</para>
        /// </summary>
        private static Int16 EmbeddedIoOjbectCollectionFILEVER;

        /// <summary>
        /// <para>The minimum file version we know how to deal with.</para>
        /// </summary>
        private static Int16 EmbeddedFunctionCollectionFILEVER;

        /// <summary>
        /// <para>The minimum file version we know how to deal with.</para>
        /// </summary>
        private static Int16 EmbeddedSeveritiesCollectionFILEVER;

        /// <summary>
        /// <para>The minimum file version we know how to deal with.</para>
        /// </summary>
        private static Int16 EmbeddedFailureModeCollectionFILEVER;

        /// <summary>
        /// <para>The minimum file version we know how to deal with.</para>
        /// </summary>
        private static Int16 EmbeddedNetCollectionFILEVER;

        /// <summary>
        /// <para>The minimum file version we know how to deal with.</para>
        /// </summary>
        private static Int16 EmbeddedSymbolCollectionFILEVER;

        private static Int16 UnitSystemInfoFILEVER;
        #endregion

        #region Database table errors
        internal static readonly string Error_DesignData;
        internal static readonly string Error_DiagnosticData;

        /// <summary>
        /// The loading status callbacks are static and shared across all projects. Callers must
        /// check them for null, since nothing here assigns them.
        /// </summary>
        public static StatusHandler StatusLoading;
        public static StatusCountHandler SetStatusCount;
        public static StatusHandler StatusComplete;

        internal static readonly string Error_MaintenanceData;
        internal static readonly string Error_TestData;
        internal static readonly string Error_TestInterpretations;
        internal static readonly string Error_TestImplementations;
        internal static readonly string Error_RepairItem;
        #endregion

        #region Publishing
        internal WebPublishOptions webPublishingOptions = null;
        #endregion

        #region Loading
        public static LoadDialog loadDialog;
        public static LoadCallback callback;
        /// <summary>
        /// This static flag is shared by every load in the process, so one cancel request applies
        /// to whichever load reads it.
        /// </summary>
        public static bool CancelPending;
        #endregion

        #region Methods
        /// <summary>
        /// The raisers test the delegate field directly and then invoke it. A handler removed
        /// between the test and the call on another thread would leave the field null. The raisers
        /// assume events are raised and subscribed on one thread, such as the UI thread.
        /// </summary>
        private void OnCurrentStrategyChanged(EventArgs e)
        {
            if (CurrentStrategyChanged != null)
                CurrentStrategyChanged(this, e);

            return;
        }

        private void OnObjectSelected(Events.ObjectSelectedArgs e)
        {
            if (ObjectSelected != null)
                ObjectSelected(this, e);

            return;
        }

        private void OnAppearanceChanged(EventArgs e)
        {
            if (AppearanceChanged != null)
                AppearanceChanged(this, e);

            return;
        }

        private void OnUpdateStateChanged(EventArgs e)
        {
            if (UpdateStateChanged != null)
                UpdateStateChanged(this, e);

            return;
        }

        private void OnAnyCurrentStepChanged(EventArgs e)
        {
            if (AnyCurrentStepChanged != null)
                AnyCurrentStepChanged(this, e);

            return;
        }
        #endregion


        #region "IDispose implementation"
        public void Dispose()
        {
            // Dispose runs the managed cleanup once and then suppresses finalization. A finalizer
            // pass never reaches ReleaseResources with true, so nothing below runs from the
            // finalizer thread.
            ReleaseResources(true);
            GC.SuppressFinalize(this);

            return;
        }

        public void ReleaseResources(bool isDisposing)
        {
            // With false, nothing is released. Every step below touches managed objects and other
            // subscribers, so it only runs when called with true, as Dispose does.
            if (!isDisposing)
                return;

            #region Clear event handler references
            // Dropping the delegates stops this instance from keeping its listeners reachable. It
            // also means no On... raiser fires after disposal, because each raiser checks for null
            // first.
            CurrentStrategyChanged = null;
            ObjectSelected = null;
            AppearanceChanged = null;
            UpdateStateChanged = null;
            AnyCurrentStepChanged = null;
            #endregion

            #region clear diagnostic strategies
            // Each strategy is disposed, but the DiagnosticStrategies collection itself is left in
            // place. A null collection here would throw before the comment, attribute and symbol
            // cleanup runs.
            foreach (DiagnosticStrategy ds in DiagnosticStrategies)
                ds.Dispose();
            #endregion

            #region Clean up any design data
            if (this.DesignComments != null)
            {
                // The loop counts down from Count - 1 to 0 and does nothing when the list is
                // empty. Unsubscribing with a new delegate over the same method removes the
                // handler added earlier, because delegate equality compares target and method.
                for (int i = this.DesignComments.Count; --i >= 0;)
                {
                    DesignComments[i].StateChanged -= new System.EventHandler(Object_UpdateStateChanged);
                }
            }

            if (this.DesignAttributes != null)
            {
                // This undoes the same subscription as for comments, so design attributes no
                // longer call back into this instance.
                for (int i = this.DesignAttributes.Count; --i >= 0;)
                {
                    DesignAttributes[i].StateChanged -= new System.EventHandler(Object_UpdateStateChanged);
                }
            }
            #endregion

            #region clean up project.
            // This clears the shared static snapshot only when it points to the ProjectData
            // being disposed.
            if (ReferenceEquals(project, this))
                project = null;
            #endregion

            // clear any selected object.
            selectedObject = null;

            #region Clean up any symbols
            // Each symbol is disposed before the collection is cleared, so no disposed symbol
            // stays reachable through Symbols. Disposing inside the foreach must not change the
            // collection, or the enumeration fails.
            if (this.Symbols != null)
            {
                foreach (Symbol item in this.Symbols)
                {
                    item.Dispose();
                }
                this.Symbols.Clear();
            }
            #endregion

            return;
        }
        #endregion
    }
}
