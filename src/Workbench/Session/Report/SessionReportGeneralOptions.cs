/*
 * Holds the display options for a session report, tracks whether they changed, and moves them
 * between XML, a settings registry and copies. Each public option setter writes its field only
 * when the value differs and then sets UpdateRequired, which raises StateChanged for subscribers.
 * ResetUpdateRequired clears the flag without raising anything. Import, LoadFromRegistry, Clone
 * and the constructor assign the fields directly, so they neither set the flag nor raise
 * StateChanged. WriteXml emits one child element per option under the same key names Import
 * accepts, so written settings can be read back key by key.
 */
using System;
using System.Threading;
using System.Xml;
using EVRALIX.Xml;

namespace EVRALIX.Workbench.Session.Report
{
	public class SessionReportGeneralOptions : IXmlReader, IDisposable
	{
		/// <summary>
		/// Backing delegate for StateChanged; null while nobody is subscribed, and read directly by
		/// OnUpdateStateChanged and ClearStateChangedHandlers.
		/// </summary>
		private EventHandler UpdateStateChanged;

		private bool _combineSections;

		private bool _allowUserConfig;

		private bool _displayUUT;

		private bool _displayOperator;

		private bool _displaySessionStatus;

		/// <summary>
		/// The only non-boolean option; it is stored in XML and the registry as a string and mapped
		/// back to the enum on load.
		/// </summary>
		private SessionReportTestResults _displayTestResults;

		private bool _displayRootFailures;

		private bool _displaySuspectedConnections;

		private bool _displayCost;

		private bool _displayTime;

		private bool _displayProbability;

		private bool _displaySource;

		private bool _displayResultValues;

		/// <summary>
		/// Custom accessors give lock-free, thread-safe subscription instead of the compiler's
		/// default accessors.
		/// </summary>
		public event EventHandler StateChanged
		{
			add
			{
				EventHandler currentHandler = UpdateStateChanged;
				EventHandler oldHandler;
				// Builds the combined delegate from a snapshot and swaps it in only if the field
				// still holds that snapshot; if another thread changed it meanwhile,
				// CompareExchange returns the newer value and the loop retries with it.
				do
				{
					oldHandler = currentHandler;
					EventHandler newHandler = (EventHandler)Delegate.Combine(oldHandler, value);
					currentHandler = Interlocked.CompareExchange(ref UpdateStateChanged, newHandler, oldHandler);
				}
				while ((object)currentHandler != oldHandler);
			}
			remove
			{
				EventHandler currentHandler = UpdateStateChanged;
				EventHandler oldHandler;
				// Same retry pattern as add, using Delegate.Remove; removing a handler that is not
				// subscribed leaves the list unchanged.
				do
				{
					oldHandler = currentHandler;
					EventHandler newHandler = (EventHandler)Delegate.Remove(oldHandler, value);
					currentHandler = Interlocked.CompareExchange(ref UpdateStateChanged, newHandler, oldHandler);
				}
				while ((object)currentHandler != oldHandler);
			}
		}

		/// <summary>
		/// Raises StateChanged with the options object as sender and EventArgs.Empty; with no
		/// subscribers it does nothing.
		/// </summary>
		private void OnUpdateStateChanged()
		{
			if (UpdateStateChanged != null)
			{
				UpdateStateChanged(this, EventArgs.Empty);
			}
		}

		public bool CombineSections
		{
			get
			{
				return _combineSections;
			}
			set
			{
				// Equal values return early, so assigning the current value raises no
				// StateChanged; every option setter below follows this pattern.
				if (_combineSections != value)
				{
					_combineSections = value;
					UpdateRequired = true;
				}
			}
		}

		public bool AllowUserConfig
		{
			get
			{
				return _allowUserConfig;
			}
			set
			{
				if (_allowUserConfig != value)
				{
					_allowUserConfig = value;
					UpdateRequired = true;
				}
			}
		}

		public bool DisplayUUT
		{
			get
			{
				return _displayUUT;
			}
			set
			{
				if (_displayUUT != value)
				{
					_displayUUT = value;
					UpdateRequired = true;
				}
			}
		}

		public bool DisplayOperator
		{
			get
			{
				return _displayOperator;
			}
			set
			{
				if (_displayOperator != value)
				{
					_displayOperator = value;
					UpdateRequired = true;
				}
			}
		}

		public bool DisplaySessionStatus
		{
			get
			{
				return _displaySessionStatus;
			}
			set
			{
				if (_displaySessionStatus != value)
				{
					_displaySessionStatus = value;
					UpdateRequired = true;
				}
			}
		}

		/// <summary>
		/// Same change check as the boolean options, comparing enum values.
		/// </summary>
		public SessionReportTestResults DisplayTestResults
		{
			get
			{
				return _displayTestResults;
			}
			set
			{
				if (_displayTestResults != value)
				{
					_displayTestResults = value;
					UpdateRequired = true;
				}
			}
		}

		public bool DisplaySource
		{
			get
			{
				return _displaySource;
			}
			set
			{
				if (_displaySource != value)
				{
					_displaySource = value;
					UpdateRequired = true;
				}
			}
		}

		public bool DisplayResultValues
		{
			get
			{
				return _displayResultValues;
			}
			set
			{
				if (_displayResultValues != value)
				{
					_displayResultValues = value;
					UpdateRequired = true;
				}
			}
		}

		public bool DisplayRootFailures
		{
			get
			{
				return _displayRootFailures;
			}
			set
			{
				if (_displayRootFailures != value)
				{
					_displayRootFailures = value;
					UpdateRequired = true;
				}
			}
		}

		public bool DisplaySuspectedConnections
		{
			get
			{
				return _displaySuspectedConnections;
			}
			set
			{
				if (_displaySuspectedConnections != value)
				{
					_displaySuspectedConnections = value;
					UpdateRequired = true;
				}
			}
		}

		public bool DisplayCost
		{
			get
			{
				return _displayCost;
			}
			set
			{
				if (_displayCost != value)
				{
					_displayCost = value;
					UpdateRequired = true;
				}
			}
		}

		public bool DisplayTime
		{
			get
			{
				return _displayTime;
			}
			set
			{
				if (_displayTime != value)
				{
					_displayTime = value;
					UpdateRequired = true;
				}
			}
		}

		public bool DisplayProbability
		{
			get
			{
				return _displayProbability;
			}
			set
			{
				if (_displayProbability != value)
				{
					_displayProbability = value;
					UpdateRequired = true;
				}
			}
		}

		/// <summary>
		/// Dirty flag for the options. Its setter raises StateChanged on every assignment,
		/// including assigning the value it already holds.
		/// </summary>
		public bool UpdateRequired
		{
			get
			{
				return updateRequired;
			}
			set
			{
				updateRequired = value;
				OnUpdateStateChanged();
			}
		}

		private bool updateRequired;

		/// <summary>
		/// Writes the backing field directly, so clearing the flag raises no StateChanged.
		/// </summary>
		public void ResetUpdateRequired()
		{
			updateRequired = false;
		}

		/// <summary>
		/// One column is always present, plus one per enabled Cost, Time and Probability option.
		/// With the hard-coded defaults only Probability is on, giving 2; with all three on it
		/// gives 4.
		/// </summary>
		public int FailureColumnCount
		{
			get
			{
				int count = 1;
				if (DisplayCost)
				{
					count++;
				}
				if (DisplayTime)
				{
					count++;
				}
				if (DisplayProbability)
				{
					count++;
				}
				return count;
			}
		}

		/// <summary>
		/// True loads every option from the registry and returns early; false applies the fixed
		/// defaults below. Neither path touches UpdateRequired.
		/// </summary>
		public SessionReportGeneralOptions(bool UseDefault)
		{
			if (UseDefault)
			{
				LoadFromRegistry();
				return;
			}
			// These fixed values are what CreateDefault returns and what Clone starts from before
			// overwriting each field.
			_combineSections = false;
			_allowUserConfig = true;
			_displayUUT = true;
			_displayOperator = false;
			_displaySessionStatus = true;
			_displayTestResults = SessionReportTestResults.DisplayNone;
			_displayRootFailures = true;
			_displaySuspectedConnections = false;
			_displayCost = false;
			_displayTime = false;
			_displayProbability = true;
			_displaySource = true;
			_displayResultValues = false;
		}

		/// <summary>
		/// Detaches all StateChanged subscribers.
		/// </summary>
		public void Dispose()
		{
			ClearStateChangedHandlers(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Does nothing when disposing is false or nobody is subscribed.
		/// </summary>
		public void ClearStateChangedHandlers(bool disposing)
		{
			if (disposing && UpdateStateChanged != null)
			{
				// Takes a snapshot of the invocation list, then removes each handler through the
				// thread-safe remove accessor, so the loop is unaffected by the field changing as
				// handlers are removed.
				Delegate[] handlers = UpdateStateChanged.GetInvocationList();
				for (int i = 0; i < handlers.Length; i++)
				{
					EventHandler eventHandler = (EventHandler)handlers[i];
					StateChanged -= eventHandler;
				}
			}
		}

		public static SessionReportGeneralOptions CreateDefault()
		{
			return new SessionReportGeneralOptions(false);
		}

		/// <summary>
		/// Copies every option value, but not the subscribers or UpdateRequired, so the copy starts
		/// with no handlers and a cleared flag.
		/// </summary>
		public SessionReportGeneralOptions Clone()
		{
			return new SessionReportGeneralOptions(false)
			{
				_combineSections = _combineSections,
				_allowUserConfig = _allowUserConfig,
				_displayUUT = _displayUUT,
				_displayOperator = _displayOperator,
				_displaySessionStatus = _displaySessionStatus,
				_displayTestResults = _displayTestResults,
				_displayRootFailures = _displayRootFailures,
				_displaySuspectedConnections = _displaySuspectedConnections,
				_displayCost = _displayCost,
				_displayTime = _displayTime,
				_displayProbability = _displayProbability,
				_displaySource = _displaySource,
				_displayResultValues = _displayResultValues
			};
		}

		/// <summary>
		/// Sets the option whose XML key matches Key exactly and returns true. For any other key it
		/// returns false and leaves all fields unchanged.
		/// </summary>
		public bool Import(MlReader Port, string Key)
		{
			if (Key.CompareTo("Combine_Sections") == 0)
			{
				_combineSections = MlUtils.getBoolFromValue(Port, Key);
			}
			else if (Key.CompareTo("Allow_User_Config") == 0)
			{
				_allowUserConfig = MlUtils.getBoolFromValue(Port, Key);
			}
			else if (Key.CompareTo("Display_UUT") == 0)
			{
				_displayUUT = MlUtils.getBoolFromValue(Port, Key);
			}
			else if (Key.CompareTo("Display_Operator") == 0)
			{
				_displayOperator = MlUtils.getBoolFromValue(Port, Key);
			}
			else if (Key.CompareTo("Display_Session_Status") == 0)
			{
				_displaySessionStatus = MlUtils.getBoolFromValue(Port, Key);
			}
			else if (Key.CompareTo("Display_Root_Failures") == 0)
			{
				_displayRootFailures = MlUtils.getBoolFromValue(Port, Key);
			}
			else if (Key.CompareTo("Display_Test_Results") == 0)
			{
				// Reads the element as text and maps it back to the enum, the reverse of the
				// GetStringValue call in WriteXml.
				_displayTestResults = SessionReportTestResultsClass.FindByStringValue(MlUtils.getStringFromValue(Port, Key));
			}
			else if (Key.CompareTo("Display_Suspected_Connections") == 0)
			{
				_displaySuspectedConnections = MlUtils.getBoolFromValue(Port, Key);
			}
			else if (Key.CompareTo("Display_Cost") == 0)
			{
				_displayCost = MlUtils.getBoolFromValue(Port, Key);
			}
			else if (Key.CompareTo("Display_Time") == 0)
			{
				_displayTime = MlUtils.getBoolFromValue(Port, Key);
			}
			else if (Key.CompareTo("Display_Probability") == 0)
			{
				_displayProbability = MlUtils.getBoolFromValue(Port, Key);
			}
			else if (Key.CompareTo("Display_Source") == 0)
			{
				_displaySource = MlUtils.getBoolFromValue(Port, Key);
			}
			else if (Key.CompareTo("Display_Result_Values") == 0)
			{
				_displayResultValues = MlUtils.getBoolFromValue(Port, Key);
			}
			else
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Writes a Report_Settings element whose children are named with the same keys Import
		/// recognises.
		/// </summary>
		public void WriteXml(XmlWriter writer)
		{
			writer.WriteStartElement("Report_Settings");
			MlUtils.writeBoolIntoElement(writer, "Combine_Sections", ref _combineSections);
			MlUtils.writeBoolIntoElement(writer, "Allow_User_Config", ref _allowUserConfig);
			MlUtils.writeBoolIntoElement(writer, "Display_UUT", ref _displayUUT);
			MlUtils.writeBoolIntoElement(writer, "Display_Operator", ref _displayOperator);
			MlUtils.writeBoolIntoElement(writer, "Display_Session_Status", ref _displaySessionStatus);
			// The enum is written as its string form rather than a boolean.
			writer.WriteElementString("Display_Test_Results", SessionReportTestResultsExtensions.GetStringValue(_displayTestResults));
			MlUtils.writeBoolIntoElement(writer, "Display_Root_Failures", ref _displayRootFailures);
			MlUtils.writeBoolIntoElement(writer, "Display_Suspected_Connections", ref _displaySuspectedConnections);
			MlUtils.writeBoolIntoElement(writer, "Display_Cost", ref _displayCost);
			MlUtils.writeBoolIntoElement(writer, "Display_Time", ref _displayTime);
			MlUtils.writeBoolIntoElement(writer, "Display_Probability", ref _displayProbability);
			MlUtils.writeBoolIntoElement(writer, "Display_Source", ref _displaySource);
			MlUtils.writeBoolIntoElement(writer, "Display_Result_Values", ref _displayResultValues);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Every boolean read here falls back to true when its entry is missing or unparseable.
		/// </summary>
		public void LoadFromRegistry()
		{
			_combineSections = GetBooleanRegistryEntry("Combine_Sections", true);
			_allowUserConfig = GetBooleanRegistryEntry("Allow_User_Config", true);
			_displayUUT = GetBooleanRegistryEntry("Display_UUT", true);
			_displayOperator = GetBooleanRegistryEntry("Display_Operator", true);
			_displaySessionStatus = GetBooleanRegistryEntry("Display_Session_Status", true);
			// When there is no stored entry, the DisplayUseful string value is used as the default before it
			// is mapped back to the enum.
			_displayTestResults = SessionReportTestResultsClass.FindByStringValue(GetStringRegistryEntry("Display_Test_Results", SessionReportTestResultsExtensions.GetStringValue(SessionReportTestResults.DisplayUseful)));
			_displayRootFailures = GetBooleanRegistryEntry("Display_Root_Failures", true);
			_displaySuspectedConnections = GetBooleanRegistryEntry("Display_Suspected_Connections", true);
			_displaySource = GetBooleanRegistryEntry("Display_Source", true);
			_displayResultValues = GetBooleanRegistryEntry("Display_Result_Values", true);
		}

		/// <summary>
		/// The default is passed to the registry as "True" or "False" and parsed with
		/// bool.TryParse, which ignores case. A stored "false" yields false, while a stored "yes"
		/// fails to parse and yields defaultValue.
		/// </summary>
		private bool GetBooleanRegistryEntry(string ValueName, bool defaultValue)
		{
			bool result = default(bool);
			if (!bool.TryParse(SettingsRegistry.GetRegistryEntry(EVRALIXDefs.RegistryKeyReportSettings, ValueName, defaultValue.ToString()), out result))
			{
				result = defaultValue;
			}
			return result;
		}

		/// <summary>
		/// Returns the stored string, or defaultValue when the registry supplies it.
		/// </summary>
		private string GetStringRegistryEntry(string ValueName, string defaultValue)
		{
			return SettingsRegistry.GetRegistryEntry(EVRALIXDefs.RegistryKeyReportSettings, ValueName, defaultValue);
		}

		/// <summary>
		/// Writes booleans through bool.ToString ("True"/"False"), which GetBooleanRegistryEntry
		/// parses back, and writes the test-results enum as its string form.
		/// </summary>
		public void SaveToRegistry()
		{
			SettingsRegistry.SetRegistryEntry(EVRALIXDefs.RegistryKeyReportSettings, "Combine_Sections", _combineSections.ToString());
			SettingsRegistry.SetRegistryEntry(EVRALIXDefs.RegistryKeyReportSettings, "Display_Operator", _displayOperator.ToString());
			SettingsRegistry.SetRegistryEntry(EVRALIXDefs.RegistryKeyReportSettings, "Display_Suspected_Connections", _displaySuspectedConnections.ToString());
			SettingsRegistry.SetRegistryEntry(EVRALIXDefs.RegistryKeyReportSettings, "Display_Root_Failures", _displayRootFailures.ToString());
			SettingsRegistry.SetRegistryEntry(EVRALIXDefs.RegistryKeyReportSettings, "Display_Source", _displaySource.ToString());
			SettingsRegistry.SetRegistryEntry(EVRALIXDefs.RegistryKeyReportSettings, "Display_Result_Values", _displayResultValues.ToString());
			SettingsRegistry.SetRegistryEntry(EVRALIXDefs.RegistryKeyReportSettings, "Display_Session_Status", _displaySessionStatus.ToString());
			SettingsRegistry.SetRegistryEntry(EVRALIXDefs.RegistryKeyReportSettings, "Display_Test_Results", SessionReportTestResultsExtensions.GetStringValue(_displayTestResults));
			SettingsRegistry.SetRegistryEntry(EVRALIXDefs.RegistryKeyReportSettings, "Allow_User_Config", _allowUserConfig.ToString());
			SettingsRegistry.SetRegistryEntry(EVRALIXDefs.RegistryKeyReportSettings, "Display_UUT", _displayUUT.ToString());
		}
	}
}
