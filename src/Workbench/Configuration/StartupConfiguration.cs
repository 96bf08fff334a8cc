namespace EVRALIX.Workbench.Configuration
{
	using System;
	using EVRALIX.Serialization;
	using EVRALIX.Xml;

	/// <summary>
	/// StartupConfiguration is the class that contains all of the major 
	/// configuration information relating to DesignViewer startup.
	/// </summary>
	public class StartupConfiguration : IDSISerializer, IXmlReader
	{
		private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);
		private EventHandler UpdateStateChanged;

		#region event definition
		/// <summary>
		/// Occurs to indicate an event to the UpdateState object.
		/// </summary>
		public event EventHandler StateChanged
		{
			add
			{
				EventHandler currentHandler = this.UpdateStateChanged;

				EventHandler oldHandler;

				do
				{
					oldHandler = currentHandler;
					// The compare-exchange loop adds the handler without a lock. If another thread
					// changed the delegate between the read and the exchange, the returned value
					// differs from the oldHandler, and the combine is retried on the fresh delegate
					// so neither subscription is lost.
					currentHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.UpdateStateChanged, oldHandler + value, oldHandler);
				}
				while (currentHandler != (object)oldHandler);
			}
			remove
			{
				EventHandler currentHandler = this.UpdateStateChanged;

				EventHandler oldHandler;

				do
				{
					oldHandler = currentHandler;
					// This mirrors the add accessor. Removal is retried until the delegate it was
					// computed from is still the current one. Removing a handler that was never
					// added leaves the list unchanged.
					currentHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.UpdateStateChanged, oldHandler - value, oldHandler);
				}
				while (currentHandler != (object)oldHandler);
			}
		}

		private void OnUpdateStateChanged(EventArgs e)
		{
			// The field is read once for the test and again for the call. An unsubscribe on
			// another thread in between can leave it null at the call.
			if (this.UpdateStateChanged != null)
				this.UpdateStateChanged(this, e);
		}
		#endregion

		#region private data members

		OperatingMode _mode;
		bool monitorModeActive;
		bool viewToolTipsActive;
		StartupProportions _startupProportions;
		string _defaultLayout;
		int _defaultLayoutID;
		ResolutionHistoryConfiguration _resolutionHistoryConfiguration;
		SuspectListConfiguration _suspectListConfiguration;
		SuspectedConnectionsConfiguration _suspectedConnectionsConfiguration;
		GuidedTroubleshootingConfiguration _guidedTroubleshootingConfiguration;
		TestResultsStartupConfiguration _testResultsConfiguration;
		IsolationSequenceConfiguration _isolationSequenceConfiguration;
		bool _updateRequired;
		#endregion

		#region public properties

		/// <summary>
		/// Represents the operating mode that the application was in before it closed
		/// including the active report, if there is one
		/// </summary>
		public OperatingMode Mode
		{
			get { return this._mode; }
			set
			{
				// Assigning the current value is ignored, so no update is flagged and no event is
				// raised.
				if (this._mode == value)
					return;

				this._mode = value;
				this.UpdateRequired = true;
			}
		}

		/// <summary>
		/// Gets or sets a value that indicates if Monitor Mode was active at startup.
		/// </summary>
		public bool MonitorModeActive
		{
			get { return this.monitorModeActive; }
			set
			{
				if (this.monitorModeActive == value)
					return;

				this.monitorModeActive = value;
				this.UpdateRequired = true;
			}
		}

		/// <summary>
		/// Gets or sets a value that indicates if view hover tool tips are active
		/// in the graph-based views.
		/// </summary>
		public bool ViewToolTipsActive
		{
			get { return this.viewToolTipsActive; }
			set
			{
				if( this.viewToolTipsActive == value )
					return;

				this.viewToolTipsActive = value;
				this.UpdateRequired = true;
			}
		}

		/// <summary>
		/// Gets or sets the StartupProportions object which defines the dock sizes 
		/// at application startup.
		/// </summary>
		public StartupProportions StartupProportions
		{
			get { return this._startupProportions; }
			set
			{
				// For the reference-typed members this compares references by default. Replacing
				// one with a new object always flags an update and moves the child
				// subscription to the new object.
				if (this._startupProportions == value)
					return;

				if (this._startupProportions != null)
					this._startupProportions.StateChanged -= new EventHandler(this.Member_UpdateStateChanged);
				this._startupProportions = value;
				if (this._startupProportions != null)
					this._startupProportions.StateChanged += new EventHandler(this.Member_UpdateStateChanged);
				this.UpdateRequired = true;
			}
		}

		/// <summary>
		/// Gets the DefaultLayout to be used when searching for diagnostic 
		/// reports. When searches are made, if IndividualReportDisplay is set to 
		/// "Default", then the application will attempt to match to a layout that
		/// has the same name.
		/// </summary>
		public string DefaultLayout
		{
			get { return this._defaultLayout; }
		}

		/// <summary>
		/// Gets or sets the DefaultLayoutID
		/// </summary>
		public int DefaultLayoutID
		{
			get { return this._defaultLayoutID; }
			set
			{
				if (this._defaultLayoutID == value)
					return;

				this._defaultLayoutID = value;
				this.UpdateRequired = true;
			}
		}

		/// <summary>
		/// Gets or sets the GuidedTroubleshootingConfiguration object which specifies 
		/// the angles of the nodes in the Guided Troubleshooting window.
		/// </summary>
		public GuidedTroubleshootingConfiguration GuidedTroubleshootingConfiguration
		{
			get { return this._guidedTroubleshootingConfiguration; }
			set
			{
				if (this._guidedTroubleshootingConfiguration == value)
					return;

				if (this._guidedTroubleshootingConfiguration != null)
					this._guidedTroubleshootingConfiguration.StateChanged -= new EventHandler(this.Member_UpdateStateChanged);
				this._guidedTroubleshootingConfiguration = value;
				if (this._guidedTroubleshootingConfiguration != null)
					this._guidedTroubleshootingConfiguration.StateChanged += new EventHandler(this.Member_UpdateStateChanged);
				this.UpdateRequired = true;
			}
		}

		/// <summary>
		/// Gets or sets the ResolutionHistoryConfiguration object which specifies 
		/// the angles of the nodes in the Previous Resolutions window.
		/// </summary>
		public ResolutionHistoryConfiguration ResolutionHistoryConfiguration
		{
			get { return this._resolutionHistoryConfiguration; }
			set
			{
				if (this._resolutionHistoryConfiguration == value)
					return;

				if (this._resolutionHistoryConfiguration != null)
					this._resolutionHistoryConfiguration.StateChanged -= new EventHandler(this.Member_UpdateStateChanged);
				this._resolutionHistoryConfiguration = value;
				if (this._resolutionHistoryConfiguration != null)
					this._resolutionHistoryConfiguration.StateChanged += new EventHandler(this.Member_UpdateStateChanged);
				this.UpdateRequired = true;
			}
		}

		/// <summary>
		/// Gets or sets the SuspectListConfiguration object which specifies how the 
		/// suspect list is drawn in the application.
		/// </summary>
		public SuspectListConfiguration SuspectListConfiguration
		{
			get { return this._suspectListConfiguration; }
			set
			{
				if (this._suspectListConfiguration == value)
					return;

				if (this._suspectListConfiguration != null)
					this._suspectListConfiguration.StateChanged -= new EventHandler(this.Member_UpdateStateChanged);
				this._suspectListConfiguration = value;
				if (this._suspectListConfiguration != null)
					this._suspectListConfiguration.StateChanged += new EventHandler(this.Member_UpdateStateChanged);
				this.UpdateRequired = true;
			}
		}

		/// <summary>
		/// Gets or sets the SuspectedConnectionsConfiguration object which specifies how the 
		/// suspect list is drawn in the application.
		/// </summary>
		public SuspectedConnectionsConfiguration SuspectedConnectionsConfiguration
		{
			get { return this._suspectedConnectionsConfiguration; }
			set
			{
				if (this._suspectedConnectionsConfiguration == value)
					return;

				if (this._suspectedConnectionsConfiguration != null)
					this._suspectedConnectionsConfiguration.StateChanged -= new EventHandler(this.Member_UpdateStateChanged);
				this._suspectedConnectionsConfiguration = value;
				if (this._suspectedConnectionsConfiguration != null)
					this._suspectedConnectionsConfiguration.StateChanged += new EventHandler(this.Member_UpdateStateChanged);
				this.UpdateRequired = true;
			}
		}

		/// <summary>
		/// Gets or sets the TestResultsStartupConfiguration object which specifies how the
		/// test results are filtered in the main application window.
		/// </summary>
		public TestResultsStartupConfiguration TestResultsConfiguration
		{
			get { return this._testResultsConfiguration; }
			set
			{
				if (this._testResultsConfiguration == value)
					return;

				if (this._testResultsConfiguration != null)
					this._testResultsConfiguration.StateChanged -= new EventHandler(this.Member_UpdateStateChanged);
				this._testResultsConfiguration = value;
				if (this._testResultsConfiguration != null)
					this._testResultsConfiguration.StateChanged += new EventHandler(this.Member_UpdateStateChanged);
				this.UpdateRequired = true;
			}
		}

		/// <summary>
		/// Gets or sets the IsolationSequenceConfiguration object which specifies how the
		/// isolation sequence is drawn
		/// </summary>
		public IsolationSequenceConfiguration IsolationSequenceConfiguration
		{
			get { return this._isolationSequenceConfiguration; }
			set
			{
				if (this._isolationSequenceConfiguration == value)
					return;

				if (this._isolationSequenceConfiguration != null)
					this._isolationSequenceConfiguration.StateChanged -= new EventHandler(this.Member_UpdateStateChanged);
				this._isolationSequenceConfiguration = value;
				if (this._isolationSequenceConfiguration != null)
					this._isolationSequenceConfiguration.StateChanged += new EventHandler(this.Member_UpdateStateChanged);
				this.UpdateRequired = true;
			}
		}

		/// <summary>
		/// Gets or sets a boolean to indicate if the database requires an upgrade due to
		/// the update of one of the member classes.
		/// </summary>
		public bool UpdateRequired
		{
			get { return this._updateRequired; }
			set
			{
				// The flag is assigned and the event raised on every set, even when the value does
				// not change. Raising the event is the signal subscribers act on, while
				// ResetUpdateRequired clears the flag silently.
				this._updateRequired = value;
				this.OnUpdateStateChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Clears the update flag without raising the state changed event.
		/// </summary>
		public void ResetUpdateRequired()
		{
			this._updateRequired = false;
		}
		#endregion

		#region internal helper functions
		/// <summary>
		/// This bubbles a change in any child configuration up as a change of this object.
		/// Subscribers to StateChanged therefore also hear about nested edits.
		/// </summary>
		private void Member_UpdateStateChanged(object sender, EventArgs e)
		{
			this.UpdateRequired = true;
		}
		#endregion

		#region constructor
		/// <summary>
		/// Creates a new instance of a StartupConfiguration object with default values assigned.
		/// </summary>
		public StartupConfiguration()
		{
			_mode = default(OperatingMode);
			monitorModeActive = false;
			viewToolTipsActive = false;
			_startupProportions = new StartupProportions();
			_defaultLayout = string.Empty;
			// A value of -1 marks that no default layout ID has been chosen.
			_defaultLayoutID = -1;
			_resolutionHistoryConfiguration = new ResolutionHistoryConfiguration();
			_suspectedConnectionsConfiguration = new SuspectedConnectionsConfiguration();
			_suspectListConfiguration = new SuspectListConfiguration();
			_guidedTroubleshootingConfiguration = new GuidedTroubleshootingConfiguration();
			_testResultsConfiguration = new TestResultsStartupConfiguration();
			_isolationSequenceConfiguration = new IsolationSequenceConfiguration();

			// Every child created above is wired to Member_UpdateStateChanged. A child assigned
			// later through a property setter is not subscribed here.
			_startupProportions.StateChanged += new EventHandler(this.Member_UpdateStateChanged);
			_resolutionHistoryConfiguration.StateChanged += new EventHandler(this.Member_UpdateStateChanged);
			_suspectedConnectionsConfiguration.StateChanged += new EventHandler(this.Member_UpdateStateChanged);
			_suspectListConfiguration.StateChanged += new EventHandler(this.Member_UpdateStateChanged);
			_guidedTroubleshootingConfiguration.StateChanged += new EventHandler(this.Member_UpdateStateChanged);
			_testResultsConfiguration.StateChanged += new EventHandler(this.Member_UpdateStateChanged);
			_isolationSequenceConfiguration.StateChanged += new EventHandler(this.Member_UpdateStateChanged);
		}
		#endregion

		#region release
		/// <summary>
		/// Releases the member configurations and the event subscribers.
		/// </summary>
		public void Release() 
		{
			// Only the disposing path does work, so Release is what actually frees the children
			// and subscribers.
			this.DetachChildren( true );
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Detaches and releases the member configurations.
		/// </summary>
		public void DetachChildren( bool isDisposing )
		{
			if( isDisposing )
			{
				if( this.UpdateStateChanged != null )
				{
					// GetInvocationList returns a copy, so removing handlers through StateChanged
					// while looping does not disturb the enumeration.
					foreach( EventHandler handler in this.UpdateStateChanged.GetInvocationList() )
						this.StateChanged -= handler;
				}

				// Each child is detached before it is released and nulled. Any later Read, Write
				// or WriteXml on this instance will then meet null members.
				if (this._startupProportions != null)
				{
					// A new delegate over the same target and method compares equal, so this
					// removes the subscription added in the constructor.
					_startupProportions.StateChanged -= new EventHandler(this.Member_UpdateStateChanged);
					_startupProportions.ApplyProportions();
					_startupProportions  = null;
				}
				if (this._resolutionHistoryConfiguration != null)
				{
					_resolutionHistoryConfiguration.StateChanged -= new EventHandler(this.Member_UpdateStateChanged);
					_resolutionHistoryConfiguration.Release();
					_resolutionHistoryConfiguration = null;
				}
				if (this._suspectedConnectionsConfiguration != null)
				{
					_suspectedConnectionsConfiguration.StateChanged -= new EventHandler(this.Member_UpdateStateChanged);
					_suspectedConnectionsConfiguration.Reset();
					_suspectedConnectionsConfiguration = null;
				}
				if (this._suspectListConfiguration != null)
				{
					_suspectListConfiguration.StateChanged -= new EventHandler(this.Member_UpdateStateChanged);
					_suspectListConfiguration.ResetSubscriptions();
					_suspectListConfiguration = null;
				}
				if (this._guidedTroubleshootingConfiguration != null)
				{
					_guidedTroubleshootingConfiguration.StateChanged -= new EventHandler(this.Member_UpdateStateChanged);
					_guidedTroubleshootingConfiguration.Reset();
					_guidedTroubleshootingConfiguration = null;
				}
				if (this._testResultsConfiguration != null)
				{
					_testResultsConfiguration.StateChanged -= new EventHandler(this.Member_UpdateStateChanged);
					_testResultsConfiguration.ResetConfiguration();
					_testResultsConfiguration = null;
				}
				if (this._isolationSequenceConfiguration != null)
				{
					_isolationSequenceConfiguration.StateChanged -= new EventHandler(this.Member_UpdateStateChanged);
					_isolationSequenceConfiguration.Release();
					_isolationSequenceConfiguration = null;
				}
			}
		}
		#endregion

		#region IDSISerializer Members

		/// <summary>
		/// ReadData Method
		/// </summary>
		/// <param name="pr">project reader</param>
		public void Read( ProjectReader pr )
		{
			// The fields below are read back in a fixed sequence with no names or lengths, so each
			// read must line up with the matching write in Write.
			pr.ReadVersion();

			// The mode is stored as a single byte, so only enum values from 0 to 255 survive the
			// round trip.
			this._mode = (OperatingMode)(pr.ReadB());

			// These assignments go straight to the fields and bypass the setters, so loading
			// neither sets UpdateRequired nor raises StateChanged.
			this.monitorModeActive = pr.ReadBool();
			this.viewToolTipsActive = pr.ReadBool();

			// The child objects are filled in place rather than replaced, which keeps the
			// subscriptions made in the constructor.
			pr.ReadClassData(this._startupProportions);

			this._defaultLayout = pr.ReadS(); // project extraction requirement

			this._defaultLayoutID = pr.ReadI(); // project extraction requirement

			pr.ReadClassData(this._resolutionHistoryConfiguration);
			pr.ReadClassData(this._suspectListConfiguration);
			pr.ReadClassData(this._suspectedConnectionsConfiguration);
			pr.ReadClassData(this._guidedTroubleshootingConfiguration);
			pr.ReadClassData(this._testResultsConfiguration);
			pr.ReadClassData(this._isolationSequenceConfiguration);
		}

		/// <summary>
		/// WriteData Method
		/// </summary>
		/// <param name="pw">project writer</param>
		public int Write( ProjectWriter pw )
		{
			// The version is written first, and Read consumes it with ReadVersion before any
			// field.
			pw.WriteVersion( FILEVER );
			pw.Write( (byte)this.Mode );

			// The running total only counts the lengths returned by calls that report one. The
			// mode, the two flags and the layout ID add nothing to it.
			int i = 0;
			pw.Write( this.monitorModeActive );
			pw.Write( this.viewToolTipsActive );
			i += this._startupProportions.Write(pw);
			i += pw.Write( this._defaultLayout );
			pw.Write( this._defaultLayoutID );
			i += this._resolutionHistoryConfiguration.Write(pw);
			i += this._suspectListConfiguration.Write(pw);
			i += this._suspectedConnectionsConfiguration.Write(pw);
			i += this._guidedTroubleshootingConfiguration.Write(pw);
			i += this._testResultsConfiguration.Write(pw);
			i += this._isolationSequenceConfiguration.Write(pw);

			// The fixed amount from ResourceArrays is added to the summed child and string lengths
			// to give the value returned to the caller.
			return ResourceArrays.GetInt32Element(28) + i;
		}
		#endregion

		#region IXmlReader Members

		/// <summary>
		/// Import routine to import XML into this object
		/// </summary>
		/// <param name="reader"></param>
		/// <param name="node"></param>
		public bool Import(MlReader reader, string node)
		{
			// Node names are compared exactly and case-sensitively. Returning false tells the
			// caller that this node is not handled here.
			if( node.Equals( "Mode" ) )
				_mode = (OperatingMode)(Enum.Parse(typeof(OperatingMode), reader.GetXml(node)));
			else if( node.Equals( "DefaultLayout" ) )
				_defaultLayout = reader.GetXml(node);
			else if( node.Equals( "DefaultLayoutID" ) )
				_defaultLayoutID = reader.GetInt(node);
			else if( node.Equals( "ResolutionHistoryConfiguration/ResolutionHistoryMethod" ) )
				_resolutionHistoryConfiguration.ResolutionHistoryMethod = ResolutionHistoryMethodClass.FindResolutionHistoryMethod(reader.GetXml(node));
			else if( node.Equals( "ResolutionHistoryConfiguration/StartDateRange" ) )
				_resolutionHistoryConfiguration.ResolutionStartDateRange = DateRangeClass.FindByDisplayValue(reader.GetXml(node));
			else if( node.Equals( "ResolutionHistoryConfiguration/MostRecentCount" ) )
				_resolutionHistoryConfiguration.MostRecentCount = reader.GetInt(node);
			else if( node.Equals( "MonitorModeActive" ) )
				monitorModeActive = reader.GetBool(node);
			else if( node.Equals( "ViewToolTipsActive" ) )
				viewToolTipsActive = reader.GetBool(node);
			else if( node.Equals( "StartupProportions") )
				reader.ReadObjectData(_startupProportions,node);
			else if( node.Equals( "ResolutionHistoryConfiguration" ) )
				reader.ReadObjectData(_resolutionHistoryConfiguration,node);
			else if( node.Equals( "SuspectListConfiguration" ) )
				reader.ReadObjectData(_suspectListConfiguration,node);
			else if( node.Equals( "breadcrumbConfig" ) )
				reader.ReadObjectData(_suspectedConnectionsConfiguration,node);
			else if( node.Equals( "GuidedTroubleshootingConfiguration" ) )
				reader.ReadObjectData(_guidedTroubleshootingConfiguration,node);
			else if( node.Equals( "TestResultsStartupConfiguration" ) )
				reader.ReadObjectData(_testResultsConfiguration,node);
			else if( node.Equals( "IsolationSequenceConfiguration" ) )
				reader.ReadObjectData(_isolationSequenceConfiguration,node);
			else
				return false;

			return true;
		}

		/// <summary>
		/// Export routine to export this object into XML
		/// </summary>
		/// <param name="writer"></param>
		public void WriteXml(System.Xml.XmlWriter writer)
		{
			// The elements are written inside a StartupConfiguration element. Each child then
			// writes its own element in the order listed.
			writer.WriteStartElement("StartupConfiguration");
			// The mode is written by name, which is the form Import parses back with Enum.Parse.
			writer.WriteElementString("Mode", _mode.ToString());
			writer.WriteElementString("DefaultLayout", _defaultLayout);
			writer.WriteElementString("DefaultLayoutID", _defaultLayoutID.ToString() );

			// Boolean.ToString gives "True" or "False".
			writer.WriteElementString("MonitorModeActive", this.monitorModeActive.ToString() );
			writer.WriteElementString("ViewToolTipsActive", this.viewToolTipsActive.ToString() );

			_startupProportions.WriteXml( writer );
			_resolutionHistoryConfiguration.WriteXml( writer );
			_suspectListConfiguration.WriteXml( writer );
			_suspectedConnectionsConfiguration.WriteXml( writer );
			_guidedTroubleshootingConfiguration.WriteXml( writer );
			_testResultsConfiguration.WriteXml( writer );
			_isolationSequenceConfiguration.WriteXml( writer );

			writer.WriteEndElement();
		}
		#endregion
	}
}
