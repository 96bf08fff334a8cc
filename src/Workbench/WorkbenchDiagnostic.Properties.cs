/*
 * Exposes the state of a workbench diagnostic through properties and events. Most scalar setters
 * store a value only when it differs from the current one and then set UpdateRequired, so
 * assigning an equal value leaves that flag alone. Name and Thumbnail_Image also raise a change
 * notification. Four events use custom add/remove accessors that update their backing delegate
 * field with a compare-and-exchange retry loop, so concurrent subscribe or unsubscribe calls
 * cannot overwrite one another. Collections have private setters or are getter-only over backing
 * fields, so only code inside the class can replace them.
 */
namespace EVRALIX.Workbench {
    using System;
    using CombinationSubsetCollection = EVRALIX.Project.Subsets.CombinationSubsetCollection;
    using DiagMLVersion = EVRALIX.Project.Types.DiagMLVersion;
    using DocumentReferenceCollection = EVRALIX.Project.References.DocumentReferenceCollection;
    using EmbeddedDiagnosticConfiguration = EVRALIX.EmbeddedFormat.EmbeddedDiagnosticConfiguration;
    using FaultGroupCollection = EVRALIX.Project.Maintenance.FaultGroupCollection;
    using FaultGroupDefaults = EVRALIX.Workbench.Defaults.FaultGroupDefaults;
    using FaultGroupHashListCollection = EVRALIX.Project.Maintenance.FaultGroupHashListCollection;
    using FaultGroupRepairItemHashListCollection = EVRALIX.Project.Maintenance.FaultGroupRepairItemHashListCollection;
    using InfoDesignCollection = EVRALIX.Project.Info.InfoDesignCollection;
    using IXmlReader = EVRALIX.Xml.IXmlReader;
    using IXmlReaderPostProcessing = EVRALIX.Xml.IXmlReaderPostProcessing;
    using IXmlReaderPreProcess = EVRALIX.Xml.IXmlReaderPreProcess;
    using ItemAspectCollection = EVRALIX.Project.Design.ItemAspectCollection;
    using LayoutList = EVRALIX.Project.Scripting.LayoutList;
    using MessageSetCollection = EVRALIX.Workbench.PopupMessages.MessageSetCollection;
    using MessagesCollection = EVRALIX.Workbench.PopupMessages.MessagesCollection;
    using NodeViewCollection = EVRALIX.Project.NodeViewCollection;
    using ObjectReferenceCollection = EVRALIX.Project.ObjectReferenceCollection;
    using ObjectScriptCollection = EVRALIX.Project.Scripting.ObjectScriptCollection;
    using PanelDefaultsCollection = EVRALIX.Workbench.PanelDefaults.PanelDefaultsCollection;
    using PanelLayoutCollection = EVRALIX.Project.Views.PanelLayoutCollection;
    using ProjectData = EVRALIX.Project.ProjectData;
    using ProjectViewCollection = EVRALIX.Project.Views.ProjectViewCollection;
    using ReportConfigurationCollection = EVRALIX.Workbench.Reports.ReportConfigurationCollection;
    using RequirementCollection = EVRALIX.Project.Requirements.RequirementCollection;
    using SelectionSetCollection = EVRALIX.Project.Subsets.SelectionSetCollection;
    using SessionOptions = EVRALIX.Workbench.Session.SessionOptions;
    using StartupConfiguration = EVRALIX.Workbench.Configuration.StartupConfiguration;
    using SubsetCollection = EVRALIX.Project.Subsets.SubsetCollection;
    using TestDefaults = EVRALIX.Workbench.Defaults.TestDefaults;
    using TestDetailsCollection = EVRALIX.Project.Tests.TestDetailsCollection;
    using UserAgreementCollection = EVRALIX.Project.Banners.UserAgreementCollection;
    using ViewCategoryList = EVRALIX.Project.Views.ViewCategoryList;
    using ViewDetailsChangedEventArgs = EVRALIX.Project.Views.ViewDetailsChangedEventArgs;
    using ViewDetailsChangedEventHandler = EVRALIX.Project.Views.ViewDetailsChangedEventHandler;
    using WebPublishOptions = EVRALIX.Project.Publishing.WebPublishOptions;
    using WorkbenchConfiguration = EVRALIX.Workbench.Configuration.WorkbenchConfiguration;

    public sealed partial class WorkbenchDiagnostic : IXmlReader, IXmlReaderPreProcess, IXmlReaderPostProcessing, IDisposable {
        /// <summary>
        /// Subscribing snapshots the current delegate, builds a combined delegate from it, and
        /// publishes it only if the field still holds the snapshot. If another thread changed the
        /// field in the meantime, the loop retries. For example, if two threads both read null and
        /// one publishes first, the other's CompareExchange returns the winner's delegate rather
        /// than null, so it loops and combines onto that delegate instead of discarding it.
        /// </summary>
        public event EventHandler ViewListChangedEvent {
            add {
                EventHandler newHandler;
                EventHandler oldHandler = this.ViewListChanged;
                while (true) {
                    EventHandler handlerIn = oldHandler;
                    // Combine with a null snapshot simply returns value, which is how the first
                    // subscriber becomes the whole invocation list.
                    newHandler = (EventHandler)System.Delegate.Combine(handlerIn, value);
                    // CompareExchange writes newHandler only when the field still equals
                    // handlerIn, and it always returns what the field held before the call. That
                    // returned value both decides the exit and becomes the next snapshot.
                    oldHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.ViewListChanged, newHandler, handlerIn);
                    if (oldHandler == handlerIn) {
                        break;
                    }
                }
            }
            // Unsubscribing uses the same retry loop. Delegate.Remove drops the last matching
            // entry in the list. Removing the only handler yields null, which leaves the event
            // with no subscribers. Removing a handler that was never added returns the snapshot
            // unchanged, so the exchange succeeds at once and nothing changes.
            remove {
                EventHandler newHandler;
                EventHandler oldHandler = this.ViewListChanged;
                while (true) {
                    EventHandler handlerIn = oldHandler;
                    newHandler = (EventHandler)System.Delegate.Remove(handlerIn, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.ViewListChanged, newHandler, handlerIn);
                    if (oldHandler == handlerIn) {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The sender argument is ignored, so subscribers always receive this instance as the
        /// sender. The event args are passed through unchanged. The parameter list matches
        /// EventHandler.
        /// </summary>
        private void OnViewListChanged(object sender, EventArgs e) {
            if (this.ViewListChanged != null) {
                this.ViewListChanged(this, e);
            }
        }

        /// <summary>
        /// Uses the same lock-free add/remove pattern as ViewListChangedEvent, applied to the
        /// NameChanged delegate field.
        /// </summary>
        public event EventHandler NameChangedEvent {
            add {
                EventHandler newHandler;
                EventHandler oldHandler = this.NameChanged;
                while (true) {
                    EventHandler handlerIn = oldHandler;
                    newHandler = (EventHandler)System.Delegate.Combine(handlerIn, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.NameChanged, newHandler, handlerIn);
                    if (oldHandler == handlerIn) {
                        break;
                    }
                }
            }
            remove {
                EventHandler newHandler;
                EventHandler oldHandler = this.NameChanged;
                while (true) {
                    EventHandler handlerIn = oldHandler;
                    newHandler = (EventHandler)System.Delegate.Remove(handlerIn, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.NameChanged, newHandler, handlerIn);
                    if (oldHandler == handlerIn) {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Invoked by the Name setter after the new value is stored and UpdateRequired is set, so
        /// handlers already read the new name.
        /// </summary>
        private void OnNameChanged(EventArgs e) {
            if (this.NameChanged != null) {
                this.NameChanged(this, e);
            }
        }

        /// <summary>
        /// Uses the same compare-and-exchange loop, typed to ViewDetailsChangedEventHandler. The
        /// cast is needed because Combine and Remove return the base Delegate type.
        /// </summary>
        public event ViewDetailsChangedEventHandler ViewDetailsChangedCategoryEvent {
            add {
                ViewDetailsChangedEventHandler newHandler;
                ViewDetailsChangedEventHandler oldHandler = this.ViewDetailsChangedCategory;
                while (true) {
                    ViewDetailsChangedEventHandler handlerIn = oldHandler;
                    newHandler = (ViewDetailsChangedEventHandler)System.Delegate.Combine(handlerIn, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange<ViewDetailsChangedEventHandler>(ref this.ViewDetailsChangedCategory, newHandler, handlerIn);
                    if (oldHandler == handlerIn) {
                        break;
                    }
                }
            }
            remove {
                ViewDetailsChangedEventHandler newHandler;
                ViewDetailsChangedEventHandler oldHandler = this.ViewDetailsChangedCategory;
                while (true) {
                    ViewDetailsChangedEventHandler handlerIn = oldHandler;
                    newHandler = (ViewDetailsChangedEventHandler)System.Delegate.Remove(handlerIn, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange<ViewDetailsChangedEventHandler>(ref this.ViewDetailsChangedCategory, newHandler, handlerIn);
                    if (oldHandler == handlerIn) {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Forwards the caller's ViewDetailsChangedEventArgs unchanged, with this instance as the
        /// sender.
        /// </summary>
        private void OnViewDetailsChangedCategory(ViewDetailsChangedEventArgs e) {
            if (this.ViewDetailsChangedCategory != null) {
                this.ViewDetailsChangedCategory(this, e);
            }
        }

        /// <summary>
        /// Uses the same retry-loop accessors for the FileReferenceChanged delegate field.
        /// </summary>
        public event EventHandler FileReferenceChangedEvent {
            add {
                EventHandler newHandler;
                EventHandler oldHandler = this.FileReferenceChanged;
                while (true) {
                    EventHandler handlerIn = oldHandler;
                    newHandler = (EventHandler)System.Delegate.Combine(handlerIn, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.FileReferenceChanged, newHandler, handlerIn);
                    if (oldHandler == handlerIn) {
                        break;
                    }
                }
            }
            remove {
                EventHandler newHandler;
                EventHandler oldHandler = this.FileReferenceChanged;
                while (true) {
                    EventHandler handlerIn = oldHandler;
                    newHandler = (EventHandler)System.Delegate.Remove(handlerIn, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.FileReferenceChanged, newHandler, handlerIn);
                    if (oldHandler == handlerIn) {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Public trigger for the file-reference event, always raised with EventArgs.Empty. Copying
        /// the field into a local means the null check and the invocation use the same delegate
        /// snapshot, even if a handler is added or removed in between.
        /// </summary>
        public void RaiseFileReferenceChanged() {
            EventHandler ev = this.FileReferenceChanged;
            if (ev != null) {
                ev(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Guid is a value type, so the comparison is by value. Assigning an identical Guid leaves
        /// UpdateRequired untouched.
        /// </summary>
        public Guid Guid { 
            get { 
                return this._guid;
            }
            set {
                if (this._guid != value) {
                    this._guid = value;
                    this.UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Only a different integer marks the diagnostic as needing an update. Re-assigning the
        /// current ID has no effect.
        /// </summary>
        public int ID { 
            get { 
                return this._id;
            }
            set {
                if (this._id != value) {
                    this._id = value;
                    this.UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// String != compares contents ordinally, so assigning an equal string from a different
        /// instance neither flags an update nor raises NameChanged. Null and the empty string count
        /// as different, so changing null to "" does both. The order is store, flag, then notify.
        /// </summary>
        public string Name { 
            get { 
                return this._name;
            }
            set {
                if (this._name != value) {
                    this._name = value;
                    this.UpdateRequired = true;
                    this.OnNameChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Uses the same change-only pattern as Name but raises no event.
        /// </summary>
        public string Description { 
            get { 
                return this._description;
            }
            set {
                if (this._description != value) {
                    this._description = value;
                    this.UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Changing the design file path only sets UpdateRequired. Nothing in this setter loads or
        /// checks the file.
        /// </summary>
        public string DesignFile { 
            get { 
                return this._designFile;
            }
            set {
                if (this._designFile != value) {
                    this._designFile = value;
                    this.UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Uses the same change-only pattern: a new path sets UpdateRequired, and an equal path is
        /// ignored.
        /// </summary>
        public string DynamicReasonerFile { 
            get { 
                return this._dynamicReasonerFile;
            }
            set {
                if (this._dynamicReasonerFile != value) {
                    this._dynamicReasonerFile = value;
                    this.UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// The collection instance can be replaced only from inside the class. Callers change its
        /// contents rather than the reference.
        /// </summary>
        public ProjectViewCollection Views { get; private set; }

        /// <summary>
        /// Replacing the version disposes the previous instance before storing the new one, so
        /// callers must not keep using an old DiagMLVersion after assigning a different one.
        /// Assigning null disposes the current instance and stores null. Re-assigning the current
        /// instance skips disposal.
        /// </summary>
        public DiagMLVersion Version { 
            get { 
                return this._version;
            }
            set {
                if (this._version != value) {
                    if (this._version != null) {
                        this._version.Dispose();
                    }
                    this._version = value;
                    this.UpdateRequired = true;
                }
            }
        }
        /// <summary>
        /// Unlike Name, the thumbnail notification fires before UpdateRequired is set, so handlers
        /// run while the flag may still hold its earlier value.
        /// </summary>
        public string Thumbnail_Image {
            get {
                return this._thumbnailImage;
            }
            set {
                if (this._thumbnailImage != value) {
                    this._thumbnailImage = value;
                    this.OnThumbnailChanged(System.EventArgs.Empty);
                    this.UpdateRequired = true;
                }
            }
        }
        /// <summary>
        /// This and the following collection properties have private setters, so outside code
        /// reaches them only through the returned instances. Changes made inside those collections
        /// do not pass through this class and do not set UpdateRequired here.
        /// </summary>
        public InfoDesignCollection InfoDesigns { get; private set; }

        public ObjectReferenceCollection References { get; private set; }

        public NodeViewCollection NodeViews { get; private set; }

        public RequirementCollection Requirements { get; private set; }

        public PanelLayoutCollection DefaultViews { get; private set; }

        public WebPublishOptions WebPublishOptions { get; private set; }

        public FaultGroupCollection FaultGroups { get; private set; }

        public TestDetailsCollection Tests { get; private set; }

        /// <summary>
        /// Written with a fully qualified type name instead of an alias, but it behaves like the
        /// other privately set properties.
        /// </summary>
        public EVRALIX.Project.Tests.Results.TestResultsConfiguration TestResultsConfiguration { get; private set; }

        /// <summary>
        /// A flag that sets UpdateRequired only on a true/false transition.
        /// </summary>
        public bool UseMatchingUutInResults {
            get {
                return this._useMatchingUutInResults;
            }
            set {
                if (this._useMatchingUutInResults != value) {
                    this._useMatchingUutInResults = value;
                    this.UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Script, strategy and GUID-history collections follow the same private-setter rule as the
        /// collections above.
        /// </summary>
        public ObjectScriptCollection ObjectScripts { get; private set; }

        public WorkbenchStrategyCollection WorkbenchStrategies { get; private set; }

        public GuidHistoryCollection GuidHistory { get; private set; }

        /// <summary>
        /// View categories and layouts are also replaceable only inside the class.
        /// </summary>
        public ViewCategoryList ViewCategories { get; private set; }

        public LayoutList Layouts { get; private set; }

        public DocumentReferenceCollection DocumentReferences { get; private set; }

        public ItemAspectCollection ItemAspects { get; private set; }

        /// <summary>
        /// Compared with !=, and a replaced StartupConfiguration is not disposed, unlike Version.
        /// Only a change of value sets UpdateRequired.
        /// </summary>
        public StartupConfiguration Startup {
            get {
                return this._startup;
            }
            set {
                if (this._startup != value) {
                    this._startup = value;
                    this.UpdateRequired = true;
                }
            }
        }
        public ReportConfigurationCollection Reports { get; private set; }
        /// <summary>
        /// Unlike its neighbours, PopupMessages has a public auto setter, so outside code can
        /// replace the whole collection, and doing so never sets UpdateRequired.
        /// </summary>
        public MessagesCollection PopupMessages { get; set; }
        public MessageSetCollection MessageSets { get; private set; }
        public SelectionSetCollection SelectionSets { get; private set; }

        public CombinationSubsetCollection CombinationSubsets { get; private set; }

        public UserAgreementCollection UserAgreements { get; private set; }

        /// <summary>
        /// AllSubsets sits alongside the selection-set and combination-subset collections. How its
        /// contents relate to theirs is not decided by these accessors.
        /// </summary>
        public SubsetCollection AllSubsets { get; private set; }

        /// <summary>
        /// Uses the same change-only pattern: a different TestDefaults sets UpdateRequired, and the
        /// previous instance is simply dropped.
        /// </summary>
        public TestDefaults TestDefaults {
            get {
                return this._testDefaults;
            }
            set {
                if (this._testDefaults != value) {
                    this._testDefaults = value;
                    this.UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Behaves like TestDefaults: replacing it flags an update and does not dispose the old
        /// instance.
        /// </summary>
        public FaultGroupDefaults FaultGroupDefaults {
            get {
                return this._faultGroupDefaults;
            }
            set {
                if (this._faultGroupDefaults != value) {
                    this._faultGroupDefaults = value;
                    this.UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// This and the following properties are getter-only over backing fields, so they have no
        /// setter path and never touch UpdateRequired. Only assignments to the fields inside the
        /// class can change which instance they return.
        /// </summary>
        public FaultGroupHashListCollection FaultGroupHash {
            get {
                return this._faultGroupHashListCollection;
            }
        }

        public FaultGroupRepairItemHashListCollection RepairItemFaultGroups {
            get {
                return this._repairItemFaultGroups;
            }
        }

        public PanelDefaultsCollection PanelDefaults {
            get {
                return this._panelDefaults;
            }
        }

        /// <summary>
        /// Returns the embedded-format configuration instance stored in its field. No copy is made,
        /// so callers share and can change that same object.
        /// </summary>
        public EmbeddedDiagnosticConfiguration EmbeddedConfiguration {
            get {
                return this._embeddedConfiguration;
            }
        }

        /// <summary>
        /// Returns the stored session options instance directly. Edits made through it are not
        /// tracked by UpdateRequired here.
        /// </summary>
        public SessionOptions SessionOptions {
            get {
                return this._sessionOptions;
            }
        }

    }

}
