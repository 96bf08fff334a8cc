/*
 * Holds the property and state-setup part of the diagnostic class. The default address and port
 * setters carry a changed default over to tests that still hold the old default. They then flag
 * the diagnostic for update, and that flag's setter raises the update-state event. InitializeState
 * creates the collections, defaults and configuration, and both constructors call it; the overload
 * with a flag also calls SetupEvents. ParentItem, RootPath and DiagnosticDirectory keep directory
 * data in step with the parent item, the design and the embedded configuration. ClearCollections
 * clears the update flag and then resets or reinitializes the collections.
 */
using EVRALIX.DataConverters.DASH;
using EVRALIX.EmbeddedFormat;
using EVRALIX.Licensing;
using EVRALIX.Project;
using EVRALIX.Project.Banners;
using EVRALIX.Project.Design;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Info;
using EVRALIX.Project.Maintenance;
using EVRALIX.Project.Publishing;
using EVRALIX.Project.References;
using EVRALIX.Project.Requirements;
using EVRALIX.Project.Scripting;
using EVRALIX.Project.Subsets;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Tests.Results;
using EVRALIX.Project.Types;
using EVRALIX.Project.Views;
using EVRALIX.Reports;
using EVRALIX.Workbench.Configuration;
using EVRALIX.Workbench.Defaults;
using EVRALIX.Workbench.PanelDefaults;
using EVRALIX.Workbench.PopupMessages;
using EVRALIX.Workbench.Reports;
using EVRALIX.Workbench.Session;
using EVRALIX.Workbench.Session.Report;
using EVRALIX.Xml;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace EVRALIX.Workbench
{
	public sealed partial class WorkbenchDiagnostic : IXmlReader, IXmlReaderPreProcess, IXmlReaderPostProcessing, IDisposable
	{
		#region Properties

		/// <summary>
		/// Default IP Address used when adding a new test to the diagnostic.
		/// </summary>
		public string DefaultIPAddress
		{
			get
			{
				return _defaultIPAddress;
			}
			set
			{
				if ( _defaultIPAddress != value )
				{
					string oldAddress = _defaultIPAddress;
					_defaultIPAddress = value;

					foreach( TestDetails test in Tests )
					{
						if ( test.SendIPAddress == oldAddress )
							test.SendIPAddress = value;
					}

					// Reached only when the value really changed; going through the property
					// raises the update-state event.
					UpdateRequired = true;
				}
			}
		}
		
		/// <summary>
		/// Default TCP Port number used when adding a new test to the diagnostic.
		/// </summary>
		public int DefaultTcpPort
		{
			get { return _defaultTcpPort; }
			set
			{
				if ( _defaultTcpPort != value )
				{
					// Same pattern as the address: with the port going from 3001 to 4000, tests on
					// 3001 follow to 4000 and tests on other ports are untouched.
					int oldPort = _defaultTcpPort;
					_defaultTcpPort = value;

					foreach ( TestDetails test in Tests )
					{
						if ( test.SendTcpPort == oldPort )
							test.SendTcpPort = value;
					}

					UpdateRequired = true;
				}
			}
		}

		/// <summary>
		/// Workbench File on disk
		/// </summary>
		public string Filename
		{
			get; set;
		}
		
		/// <summary>
		/// Root directory where Workbench resides.
		/// </summary>
		public string RootPath
		{
			get
			{
				return rootPath;
			}
			set
			{
				if( rootPath != value )
				{
					rootPath = value;

					// Only pushed to a design that already exists; a design assigned later does
					// not get RootPath from this setter.
					if( design != null )
						design.RootPath = value;
				}
			}
		}

		/// <summary>
		/// Design for Diagnostic Project
		/// </summary>
		public ProjectData Design
		{
			get
			{
				return design;
			}
			set
			{
				if ( design != value )
				{
					design = value;
					
					// Post-assessment processing runs before DesignChanged is raised, so handlers
					// observe the design after that processing.
					PostDesignAssementProcesses();
					
					OnDesignChanged( EventArgs.Empty );
				}
			}
		}
		
		/// <summary>
		/// Directory relative root to diagnostic directory
		/// </summary>
		public ProjectItem ParentItem
		{
			get
			{
				return parentItem;
			}
			set
			{
				// Unlike the other setters there is no equality check; assigning null clears the
				// parent but leaves the directory, embedded configuration and diagsheet link as
				// they were.
				parentItem = value;
				
				if( parentItem != null )
				{	// Wicked add-on in here.
					// The diagnostic directory is rebuilt from the parent's root path plus its
					// subdirectory.
					diagnosticDirectory = Path.Combine( parentItem.RootPath, parentItem.SubDirectory );

					// Update Embedded Configuration Options
					EmbeddedConfiguration.UpdateDirectory( parentItem.SubDirectory );

					// Splice in the RALNEREL Diagsheet
					parentItem.RALNERELDiagSheetOptions.Diagnostic = this;
				}
			}
		}

		private string DiagnosticDirectory
		{
			get
			{
				return diagnosticDirectory;
			}
			set
			{
				diagnosticDirectory  = value;
				
				// The subdirectory is derived by deleting the RootPath text wherever it occurs in
				// the value. With RootPath "C:\WB" and value "C:\WB\Diag", SubDirectory becomes
				// "\Diag".
				if( parentItem != null )
					parentItem.SubDirectory = value.Replace( RootPath, "" );
			}
		}

		public SessionReportOptions DefaultSessionReportOptions
		{
			get
			{
				// Get Report Configurations
				List<IReportConfiguration> lst = Reports.GetReportConfigurations( ReportType.SessionReport );

				// see if there is a default session request already set up.
				foreach( SessionReportOptions cfg in lst )
				{
					// The first configuration flagged as default is returned; entries are cast to
					// SessionReportOptions while iterating.
					if ( cfg.IsDefault )
						return cfg;
				}

				// if not, see if there are any, if there are take the first one.
				if( lst.Count > 0 )
				{
					( lst[0] as SessionReportOptions ).IsDefault = true;
					// With no entry flagged, the first one is promoted, so later reads find it
					// through the loop above.
					return lst[0] as SessionReportOptions;
				}

				// finally create one and return it, adding it to the configurations
				SessionReportOptions rcfg = SessionReportOptions.CreateDefault();
				// Only when no session report configuration exists, a new one is created and added
				// to Reports, so reading this property can change the collection.
				Reports.AddReportConfiguration( rcfg );
				rcfg.IsDefault = true;
				return rcfg;
			}
		}
		
		public IWBLicenseManager LicenseManager
		{
			get
			{
				return _licenseManager;
			}
			set
			{
				// Null is ignored; otherwise settings are copied into the existing manager instead
				// of replacing it, so the getter keeps returning the same instance.
				if ( value == null )
					return;
				
				_licenseManager.CopySettingsFrom( value );
			}
		}

		public bool IsDisposed
		{
			get { return _isDisposed; }
		}

		public WorkbenchConfiguration Configuration
		{
			get { return configuration; }
		}
		
		#endregion Properties
		#region Object based properties which are stored in separate files.
		
		#region External Properties
		
		/// <summary>
		/// Indicates that there are changes made to this Diagnostic since last save.
		/// </summary>
		public bool UpdateRequired
		{
			get
			{
				return _updateRequired;
			}
			set
			{
				// The event is raised on every assignment, even when the value is unchanged.
				_updateRequired = value;
				OnUpdateStateChanged( EventArgs.Empty );
			}
		}
		
		/// <summary>
		/// Resets the update state of this diagnostic and of its collections.
		/// </summary>
		public void ClearCollections()
		{
			// The field is written directly, so clearing the flag here raises no update-state
			// event.
			_updateRequired = false;
			Views.InitializeViews();

			// The version is null after InitializeState, hence the check.
			if ( _version != null )
				_version.MarkRequiresUpdate();
			
			InfoDesigns.RefreshDesigns();
			DefaultViews.ResetViews();
			CombinationSubsets.ResetUpdateFlag();
			PopupMessages.ResetUpdateFlag();
			AllClassificationItems.ClearUpdateRequired();
			EmbeddedConfiguration.ResetUpdateRequired();
			NodeViews.Initialize();
			Reports.ResetUpdateRequired();
			References.RefreshReferences();
			ViewCategories.DisposeCategories();
			TestResultsConfiguration.MarkUpdateRequired();
			DocumentReferences.ResetItems();
			ItemAspects.RefreshItems();
			Requirements.InitializeItems();
			MessageSets.ClearUpdateRequired();
			Classifications.ClearUpdateRequired();
			FaultGroups.RefreshAll();
			Layouts.ActivateAll();
			WebPublishOptions.MarkUpdateRequired();
			Configuration.ResetUpdateRequired();
			SelectionSets.ResetUpdateFlag();
			Tests.Initialize();
			return;
		}

		#endregion External Properties
		#region Internal Properties

		public List<ViewDetails> AllViews { get; private set; }

		public SortedViewDetailsCollection SortAllViews { get; private set; }
				
		public ClassificationCollection Classifications { get; private set; }

		public ClassificationItemCollection AllClassificationItems { get; private set; }

		#endregion Internal Properties
		#endregion Object based properties which are stored in separate files.
		#region Constructors

		/// <summary>
		/// This overload does not call SetupEvents.
		/// </summary>
		public WorkbenchDiagnostic()
		{
			InitializeState();
		}

		/// <summary>
		/// The setupEvents argument is not read; this overload calls SetupEvents after
		/// initialization.
		/// </summary>
		public WorkbenchDiagnostic( bool setupEvents )
		{
			InitializeState();

			// Need this because we are overlapping defaults from the workbench
			SetupEvents();
		}
		
		#endregion Constructors
		#region local Constructor
		
		/// <summary>
		/// One Constructor to rule the system.
		/// </summary>
		public void InitializeState()
		{
			// A fresh diagnostic starts with an empty GUID and an id of 1.
			_guid = Guid.Empty;
			this.Reports = new ReportConfigurationCollection();
			_startup = new StartupConfiguration();
			_id = 1;
			_name = _description = _designFile = string.Empty;
			_dynamicReasonerFile = string.Empty;
			_version = null;
			_thumbnailImage = string.Empty;

			PopupMessages = new MessagesCollection();
			Views = new ProjectViewCollection();
			DefaultViews = new PanelLayoutCollection();
			InfoDesigns = new InfoDesignCollection();
			References = new ObjectReferenceCollection();
			Tests = new TestDetailsCollection();
			TestResultsConfiguration = new TestResultsConfiguration();
			_testDefaults = new TestDefaults();
			ObjectScripts = new ObjectScriptCollection();
			_faultGroupDefaults = new FaultGroupDefaults();
			FaultGroups = new FaultGroupCollection();
			_faultGroupHashListCollection = new FaultGroupHashListCollection();
			_repairItemFaultGroups = new FaultGroupRepairItemHashListCollection();
			SelectionSets = new SelectionSetCollection();
			CombinationSubsets = new CombinationSubsetCollection();
			WebPublishOptions = new WebPublishOptions();
			AllSubsets = new SubsetCollection();
			ViewCategories = new ViewCategoryList();
			WorkbenchStrategies = new WorkbenchStrategyCollection();
			GuidHistory = new GuidHistoryCollection();

			AllViews = new List<ViewDetails>();
			SortAllViews = new SortedViewDetailsCollection( 20 );

			Classifications = new ClassificationCollection();
			AllClassificationItems = new ClassificationItemCollection();
			Layouts = new LayoutList();
			DocumentReferences = new DocumentReferenceCollection();
			ItemAspects = new ItemAspectCollection();
			Requirements = new RequirementCollection();
			NodeViews = new NodeViewCollection();
			MessageSets = new MessageSetCollection();
			_panelDefaults = new PanelDefaultsCollection();
			_licenseManager = new WBLicenseManager2();
			_sessionOptions = new SessionOptions();
			// New state starts marked as needing an update until ClearCollections clears it; the
			// field is set directly, so no event is raised.
			_updateRequired = true;

			// Moves from Project Item, when that class goes away.
			configuration = new WorkbenchConfiguration( true );
			configuration.ConfigurationLevel = StringResolver.GetString( 9455 );

			// When InitializeState runs from a constructor, parentItem is still null, so the
			// embedded configuration gets an empty directory. Calling this public method again on
			// an object that has a parent uses that parent's subdirectory.
			string directory = ( parentItem != null) ? parentItem.SubDirectory : string.Empty;
			_embeddedConfiguration = new EmbeddedDiagnosticConfiguration( directory );
			UserAgreements = new UserAgreementCollection();

			// Defaults are written to the fields directly, bypassing the setters, so no tests are
			// rewritten and the update flag is not touched.
			_defaultTcpPort = 3001;
			_defaultIPAddress = "0.0.0.0";			
		}

		#endregion local Constructor
	}
}
