/*
 * Models a fault group: a set of repair item IDs plus root function and root failure mode IDs,
 * together with a name, description sources, messages and behavior settings. A group is built from
 * a diagnostic step's maintenance procedure, read from XML, or read from an embedded binary
 * stream. Many getters forward to RepairItemGroup when UseRepairItemSettings is on and a group is
 * set; otherwise they return local fields. Setters of editable settings go through UpdateRequired
 * and so raise UpdateStateChanged, while import and construction write fields directly. Hash codes
 * summed from the three ID lists, and equality checks on them, let callers match one group against
 * another or against raw ID lists.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Xml;

using EVRALIX.Collections;
using EVRALIX.DataConverters;
using EVRALIX.DataConverters.DASH;
using EVRALIX.Project;
using EVRALIX.Project.Design;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.IDs;
using EVRALIX.Project.Info;
using EVRALIX.Project.Scripting;
using EVRALIX.Project.Text;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Types;
using EVRALIX.Utility;
using EVRALIX.Workbench;
using EVRALIX.Workbench.Defaults;
using EVRALIX.Workbench.PopupMessages;
using EVRALIX.Xml;
using EVRALIX.Serialization;
using EVRALIX.Reports;


namespace EVRALIX.Project.Maintenance
{
	public class FaultGroup:  IDescriptionSourceObject, IScriptedObject, IInfoObject, IXmlReader, Project.IDs.IID,
		IDisposable, Text.INameChanged, IMessagingObject, EVRALIX.Serialization.IDSIEmbeddedSerializer
	{
		/// <summary>
		/// Written as the two-byte version at the start of WriteEmbeddedFormat; ReadEmbeddedFormat
		/// checks a version at the same position before reading anything else.
		/// </summary>
		private static readonly short EmbeddedFILEVER = 5;
		/// <summary>
		/// Written at the head of the nested maintenance action collection; the second version
		/// check in ReadEmbeddedFormat reads it back at that position.
		/// </summary>
		private static readonly short MaintenanceActionCollectionFILEVER = 5;

		#region Members
		public event EventHandler DefaultNameStatusChange;
		public event EventHandler NameChangedEvent;
		public event EventHandler UpdateStateChanged;

		private bool _useRepairItemSettings;
		private string _name;
		private string description;
		private bool _defaultName;
		private MainType maintenanceType;
		private int _screenLayoutID;
		private string _buttonText;
		private RetestBehavior _retestBehavior;
		private FaultGroupBehavior _faultGroupBehavior;
		private DescriptionSourceCollection _descriptionSources;
		private SortedIntList _messages;
		private bool updateRequired;
		/// <summary>
		/// Set only by CalculateItemHashCode and kept apart from _faultGroupHashCode; the two sums
		/// use different seeds and terms.
		/// </summary>
		private int itemHashCode;
		private int _faultGroupHashCode;
		private int _repairItemsHashCode;
		/// <summary>
		/// WriteEmbeddedFormat resets this to 0.0 just before writing it, so the embedded stream
		/// always carries 0.0 in this slot.
		/// </summary>
		private double _isolatedProbability;
		#endregion

		#region Public
		protected void OnDefaultNameStatusChanged()
		{
			if (DefaultNameStatusChange != null)
				DefaultNameStatusChange(this, EventArgs.Empty);
			return;
		}


		protected void OnNameChanged()
		{
			if (NameChangedEvent != null)
				NameChangedEvent(this, EventArgs.Empty);
			return;
		}


		private void OnUpdateStateChanged(EventArgs e)
		{
			if (UpdateStateChanged != null)
				UpdateStateChanged(this, e);
			return;
		}

		/// <summary>
		/// Only a real change marks the group for update. While this is on and RepairItemGroup is
		/// set, Name, DefaultName, ButtonText, DescriptionSources, Messages, MaintenanceType,
		/// RetestBehavior and FaultGroupBehavior read from the group instead of the local fields;
		/// their setters still write the local fields.
		/// </summary>
		public bool UseRepairItemSettings {
			get { return _useRepairItemSettings; }
			set {
				if (_useRepairItemSettings == value)
					return;
				_useRepairItemSettings = value;
				UpdateRequired = true;
				return;
			}
		}

		public int ID { get; set; }

		public string Name {
			// Resolution order: the repair item group's name when forwarding applies, then a name
			// built from Design when in default-name mode, else the stored _name. While
			// _defaultName is true, any text kept in _name is hidden.
			get { if (_useRepairItemSettings) {
					if (RepairItemGroup != null)
						return RepairItemGroup.Name;
				}
				
				if (_defaultName)
					return BuildDefaultName(this.Design);

				return _name;
			}
			// An explicit name always leaves default-name mode. The comparison is against _name,
			// not the getter, so assigning the text currently shown as a built default name still
			// switches modes.
			set {
				if (_name == value)
					return;

				_name = value;
				_defaultName = false;
				OnNameChanged();
				UpdateRequired = true;
				
				return;
			}
		}

		public string Description {
			get { return description; }
			// Unlike the other editable settings, a description change does not set
			// UpdateRequired.
			set {	if (description != value)
					description = value;
				return;
			}
		}

		public bool DefaultName {
			get { if (_useRepairItemSettings && RepairItemGroup != null)
					return RepairItemGroup.DefaultName;

				return _defaultName;
			}
			set {
				// Entering default-name mode empties _name. If the flag is later set back to
				// false, Name returns an empty string until a name is assigned.
				if (_defaultName == value)
					return;

				_defaultName = value;
				
				if (_defaultName)
					_name = string.Empty;

				UpdateRequired = true;
				
				return;
			}
		}

		public string ButtonText {
			get { if (_useRepairItemSettings && RepairItemGroup != null)
					return RepairItemGroup.ButtonText;
				
				return _buttonText;
			}
			set {
				if (_buttonText == value)
					return;
				
				_buttonText = value;
				UpdateRequired = true;
				return;
			}
		}

		public bool HasLocations {
			get { return Locations.HasLocations; }
		}

		public DescriptionSourceCollection DescriptionSources {
			get { if (_useRepairItemSettings && RepairItemGroup != null)
					return RepairItemGroup.DescriptionSources;
				
				return _descriptionSources;
			}
		}

		public DescriptionSource DescriptionSource {
			// Picks the only source when there is exactly one; otherwise it picks the first
			// flagged IsDefault. If none qualifies, a new DescriptionSource is built on each call,
			// so values set on that fallback are not kept on a later read.
			get {
				if (DescriptionSources.Count == 1)
					return DescriptionSources[0];

				foreach (DescriptionSource ds in DescriptionSources) {
					if (ds.IsDefault) {
						return ds;
					}
				}
				return new DescriptionSource(null, this);
			}
		}


		public MainType MaintenanceType {
			get { if (_useRepairItemSettings && RepairItemGroup != null)
					return RepairItemGroup.MaintenanceType;
				return this.maintenanceType;
			}
			set {
				if (this.maintenanceType != value) {
					this.maintenanceType = value;
					UpdateRequired = true;
				}
				return;
			}
		}

		public SortedIntList RepairItems { get; set; }
		public SortedIntList RootFunction_IDs { get; set; }
		public SortedIntList RootFailureMode_IDs { get; set; }

		public ScriptedObjectObjectScriptCollection Scripts { get; private set; }


		public int ScreenLayoutID {
			get { return _screenLayoutID; }
			set {
				if (_screenLayoutID == value)
					return;

				_screenLayoutID = value;
				UpdateRequired = true;
				return;
			}
		}

		public SortedIntList Messages {
			get { if (_useRepairItemSettings) {
					if (RepairItemGroup != null)
						return RepairItemGroup.Messages;
				}
				return _messages;
			}
		}

		public RetestBehavior RetestBehavior {
			get { if (_useRepairItemSettings && RepairItemGroup != null)
					return RepairItemGroup.RetestBehavior;
				
				return _retestBehavior;
			}
			set {
				if (_retestBehavior == value)
					return;

				_retestBehavior = value;
				UpdateRequired = true;
				return;
			}
		}

		public FaultGroupBehavior FaultGroupBehavior {
			get { if (_useRepairItemSettings && RepairItemGroup != null)
					return RepairItemGroup.FaultGroupBehavior;
				
				return _faultGroupBehavior;
			}
			set {
				if (_faultGroupBehavior == value)
					return;

				_faultGroupBehavior = value;
				UpdateRequired = true;
				return;
			}
		}

		public FaultGroupRepairItemHashList RepairItemGroup { get; set; }
		public ProjectData Design { get; set; }
		public bool FoundFaultGroup { get; set; }
		public AttributeCollection Attributes { get; private set; }
		public FaultGroupLocationCollection Locations { get; private set; }

		public int ExecutionID {
			// Taken from the first location's step only; 0 stands for "no location", which is also
			// what WriteEmbeddedFormat writes as the ID in that case.
			get { if (Locations.HasLocations == false)
					return 0;

				return Locations[0].DiagnosticStep.Execution.ID;
			}
		}

		public bool UpdateRequired {
			get {
				return this.updateRequired;
			}
			// UpdateStateChanged is raised on every assignment, even when the value is unchanged.
			set {	this.updateRequired = value;
				OnUpdateStateChanged(EventArgs.Empty); }
		}

		/// <summary>
		/// Both aliases clear the update flag through MarkUpdateRequired; neither one sets it.
		/// </summary>
		public void ResetUpdateState() => MarkUpdateRequired();
		public void UpdateHie() => MarkUpdateRequired();

		/// <summary>
		/// Despite its name, this clears updateRequired and then reinitializes the description
		/// sources.
		/// </summary>
		public void MarkUpdateRequired()
		{
			// The field is written directly, so no UpdateStateChanged is raised for this clear.
			updateRequired = false;
			this.DescriptionSources.Initialize();

			return;
		}

		public MaintenanceProcedure AssignedMaintenanceProcedure { get; set; }

		#endregion
		#region Construction
		/// <summary>
		/// Every constructor chains here, so the collections exist before any Fill or Locations
		/// call.
		/// </summary>
		public FaultGroup()
		{
			Initialize();
		}

		public FaultGroup(int i) : this()
		{
			this.ID = i;
			return;
		}



		public FaultGroup(int id, FaultGroupLocation fgl, WorkbenchDiagnostic wbd) : this()
		{
			ProjectData design = null;
			
			DiagnosticStep step = fgl.DiagnosticStep;
			this.ID = id;
			
			if (wbd != null)
				design = wbd.Design;

			FillRepairItems(step, design);
			FillRootFailures(step, design);
			
			this.Locations.AddIfNewStep(fgl);
			
			this.UpdateNameFromDiagnostic(wbd);
			return;
		}

		public FaultGroup(int id, FaultGroupLocation fgl, ProjectData design, DiagnosticStep m_exec,
			DiagnosticDefaults diagnosticDefaults) : this()
		{
			MaintenanceProcedure m_proc = null;

			this.ID = id;
			this.FillRepairItems(m_exec, design);
			this.FillRootFailures(m_exec, design);

			this.Locations.AddIfNewStep(fgl);

			m_proc = design.FindMaintenanceProcedureByID(m_exec.Execution.ID);

			if (m_proc != null)
				this._name = m_proc.GetDefaultsText(this, design, diagnosticDefaults);
			else
				this._name = m_exec.Name;

			this._defaultName = true;
		}


		/// <summary>
		/// The Messages and DescriptionSources getters used below return the local fields only
		/// because _useRepairItemSettings is still false here. _messages and _descriptionSources
		/// must therefore be created before the handlers are attached.
		/// </summary>
		private void Initialize()
		{
			ID = 0;
			this._name = string.Empty;
			RootFailureMode_IDs = SortedIntListExtensions.CreateSortedIntList();
			this.maintenanceType = MainType.Undetermined;
			this.RootFunction_IDs = SortedIntListExtensions.CreateSortedIntList();
			this._descriptionSources = new DescriptionSourceCollection();
			Locations = new FaultGroupLocationCollection();
			Scripts = new ScriptedObjectObjectScriptCollection();
			this._faultGroupBehavior = FaultGroupBehavior.MultiFailure;
			RepairItemGroup = null;
			this.RepairItems = SortedIntListExtensions.CreateSortedIntList();
			this._messages = SortedIntListExtensions.CreateSortedIntList();
			SortedIntListExtensions.AddHandler(Messages, Member_UpdateStateChanged);
			this._useRepairItemSettings = false;
			DescriptionSources.StateChanged += Member_UpdateStateChanged;
			this.Attributes = new AttributeCollection();

			// Defaults: -1 for no screen layout, NoRetest, the standard retest button text,
			// default-name mode, and hash 0 until CalculateFaultGroupHashCode runs.
			this._screenLayoutID = -1;
			this._retestBehavior = RetestBehavior.NoRetest;
			this._buttonText = WinFormStrings.RetestButtonText;

			this._defaultName = true;

			this._faultGroupHashCode = 0;

			return;
		}

		/// <summary>
		/// Shared handler for the Messages list and the description sources, so a change in either
		/// marks the whole group for update.
		/// </summary>
		private void Member_UpdateStateChanged(object sender, EventArgs e)
		{
			this.UpdateRequired = true;
			return;
		}


		public void OverwriteWith(FaultGroup fg) => CopyFrom(fg);

		public void CopyFrom(FaultGroup fg)
		{
			this.ID = fg.ID;
			this.DescriptionSource.CopyFrom(fg.DescriptionSource);
			this._name = fg.Name;
			this.MaintenanceType = fg.MaintenanceType;
			this.Scripts = fg.Scripts;
			this._buttonText = fg._buttonText;
			this._defaultName = fg.DefaultName;

			return;
		}

		public void Dispose()
		{
			ReleaseSubscriptions(true);
			GC.SuppressFinalize(this);
		}

		public void ReleaseSubscriptions(bool disposing)
		{
			if (!disposing)
				return;

			if (UpdateStateChanged != null)
			{
				foreach (EventHandler handler in UpdateStateChanged.GetInvocationList())
					UpdateStateChanged -= handler;
			}

			if (DefaultNameStatusChange != null)
			{
				foreach (EventHandler handler in DefaultNameStatusChange.GetInvocationList())
					DefaultNameStatusChange -= handler;
			}

			if (NameChangedEvent != null)
			{
				foreach (EventHandler handler in NameChangedEvent.GetInvocationList())
					NameChangedEvent -= handler;
			}

			if (this.Messages != null)
				SortedIntListExtensions.RemoveHandler(this.Messages, new EventHandler(Member_UpdateStateChanged));

			return;
		}



		#endregion

		#region Import/Export
		public bool Import(MlReader r, string e)
		{
			if (e == "ID")
				ID = r.ReadInt32(e);
			else if (e == "NAME") {
				string name = r.ReadString(e);

				// "default" is the marker SaveToXml writes for default-name mode.
				if (name == "default") {
					this._defaultName = true;
					_name = string.Empty;
				}
				else {
					this._defaultName = false;
					_name = name;
				}
			}
			else if (e == "DESCRIPTION") {
				DescriptionSource new_ds = r.ReadClassData<DescriptionSource>(e);
				
				// A description element that yields no object is consumed without changing the
				// collection.
				if (new_ds == null)
					return true;

				new_ds.Parent = this;
				this.DescriptionSources.Add(new_ds);
			}
			else if (e == "DESCRIPTIONSOURCES") {
				// The collection is replaced, not merged, and r.Parent is set so the sources read
				// can attach to this group.
				this.DescriptionSources.Clear();
				r.Parent = this;
				r.ReadObjectData(this.DescriptionSources, e);
			}
			else if (e == "TYPE")
			{
				MainType mt;

				// An unknown type string keeps the previous type, which is Undetermined after
				// construction.
				if (!MainTypeClass.TryGetByStringValue(r.ReadString(e), out mt))
					return true;

				this.maintenanceType = mt;
			}
			else if (e == "REPAIRITEM")
				SortedIntListExtensions.Add(this.RepairItems, r.ReadInt32(e));
			else if (e == "FAULTFUNC")
				SortedIntListExtensions.Add(this.RootFunction_IDs, r.ReadInt32(e));
			else if (e == "FAULTMODE")
				SortedIntListExtensions.Add(this.RootFailureMode_IDs, r.ReadInt32(e));
			else if (e == "SCREENLAYOUTID")
				this._screenLayoutID = r.ReadInt32(e);
			else if (e == "MESSAGES")
				r.ReadArray(new MlReader.Import(this.ImportMessage), e, "ID");
			else if (e == "FAULTGROUPHASHCODE")
				this._faultGroupHashCode = r.ReadInt32(e);
			else if (e == "BEHAVIOR")
			{
				FaultGroupBehavior fgb;
				
				if (!FaultGroupBehaviorClass.TryParseBehaviorStringValue(r.ReadString(e), out fgb))
					return true;
				this._faultGroupBehavior = fgb;
			}
			else if (e == "RETESTBEHAVIOR")
			{
				string rts_str = r.ReadString(e);

				RetestBehavior rts;
					
				// The value is first matched as a stored string value and then as a display value.
				// If both fail, the retest behavior stays unchanged.
				if (Project.Tests.RetestBehaviorClass.TryParseByStringValue(rts_str, out rts))
				{
					this._retestBehavior = rts;
				}
				else if (Project.Tests.RetestBehaviorClass.TryParseByDisplayValue(rts_str, out rts))
				{
					this._retestBehavior = rts;
				}
			}
			else
			{	return false;	}

			return true;
		}


		public bool ImportMessage(MlReader r, string elem)
		{
			if (elem == "ID")
				this.Messages.Add(r.ReadInt32(elem));
			else
				return false;
			return true;
		}


		public void WriteXml(XmlWriter w) => SaveToXml(w);

		public void SaveToXml(XmlWriter w)
		{
			w.WriteStartElement("FAULTGROUP");
			w.WriteElementString("ID", ID.ToString());
			
			if (_defaultName)
				w.WriteElementString("NAME", "default");
			else if (!string.IsNullOrEmpty(_name))
			{
				w.WriteElementString("NAME", _name);
			}
			// Mirrors the DescriptionSource getter: the single source, or else each source flagged
			// IsDefault. With several sources and none flagged, no description is written.
			if (this.DescriptionSources.Count == 1)
			{
				this.DescriptionSources[0].WriteXml(w);
			}
			else
			{
				foreach (DescriptionSource ds in this.DescriptionSources)
				{
					if (ds.IsDefault)
						ds.WriteXml(w);
				}
			}
			// TYPE and the message IDs are read through getters, so with forwarding active they
			// come from RepairItemGroup, while NAME uses the local fields.
			w.WriteElementString("TYPE", MainTypeExtensions.GetStringValue(this.MaintenanceType));
			SortedIntListExtensions.WriteIntList(this.RepairItems, w, "REPAIRITEM");
			SortedIntListExtensions.WriteIntList(this.RootFunction_IDs, w, "FAULTFUNC");
			SortedIntListExtensions.WriteIntList(this.RootFailureMode_IDs, w, "FAULTMODE");
			w.WriteElementString("SCREENLAYOUTID", _screenLayoutID.ToString());
			WriteMessageToXml(w);

			if (_faultGroupBehavior != FaultGroupBehavior.MultiFailure)
				w.WriteElementString("BEHAVIOR", FaultGroupBehaviorExtensions.GetBehaviorStringValue(_faultGroupBehavior));

			if (_retestBehavior != default(RetestBehavior))
				w.WriteElementString("RETESTBEHAVIOR", RetestBehaviorExtensions.GetStringValue(_retestBehavior));

			w.WriteEndElement();
			return;
		}


		private void WriteMessageToXml(XmlWriter writer)
		{
			writer.WriteStartElement("MESSAGES");
			foreach (int i in Messages)
				writer.WriteElementString("ID", i.ToString());
			writer.WriteEndElement();
			return;
		}

		#endregion
		#region Infofile
		

		public void ShowInfoPanelDescription(InfoPanel infoPanel)
		{
			this.DescriptionSource.ApplyToControl(infoPanel.DescriptionControl1,
				infoPanel.Diagnostic, infoPanel.InfoObject as IScriptedObject, infoPanel.InfoDesign);
			return;
		}

		public void ShowDescriptionControl(DescriptionControl des, WorkbenchDiagnostic msdg,
			IScriptedObject script_obj, InfoDesign design)
		{
			this.DescriptionSource.ApplyToControl(des, msdg, script_obj, design);
			return;
		}

		public string BuildDefaultName(ProjectData design)
		{
			if (design==null)
				return "error";

			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			List<string> strings = new List<string>();

			foreach (int i in this.RepairItems) {
				Item im = design.Items.GetItem(i);

				if (im == null)
					continue;

				string s =
					(!string.IsNullOrEmpty(im.Context) ? im.Context : string.Empty) + im.Name;
				strings.Add(s);
			}
			bool rfp = true;

			strings.Sort(StringUtil.partcomp);

			foreach (string s in strings)
			{
				if (!rfp)
					sb.Append(", ");
				sb.Append(s);
				rfp = false;
			}

			sb.Insert(0, this.MaintenanceType.ToString() + ": ");
			
			return sb.ToString();
		}


		private void AppendString(StringBuilder sb, List<FailureSet> failures)
		{
			foreach (FailureSet fs in failures)
			{
				if (sb.Length > 0)
					sb.Append(" and ");
				sb.Append(fs.ToString());
			}
			return;
		}


		public static string BuildFailureText(SortedIIDList<Item> items,
			ItemSortOrder oderType)
		{
			
			if (items.Count==0)
				return "error";

			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			List<string> strings = new List<string>(items.Count);

			if (oderType == ItemSortOrder.Alphabetical)
			{
				foreach (Item im in items)
				{
					strings.Add(im.Name);
				}

				strings.Sort(StringUtil.partcomp);
			}
			else
			{
				items.Sort(SortByProbability);

				foreach (Item im in items)
				{
					strings.Add(im.Name);
				}
			}


			foreach (string s in strings)
			{
				sb.Append(" / ");
				sb.Append(s);
			}

			return sb.ToString();
		}



		private static int SortByProbability(Item i1, Item i2)
		{
			double fp = i2.RelativeFailProb;
			return fp.CompareTo(i1.RelativeFailProb);
		}



		public void ReadEmbeddedFormat(ProjectReader reader)
		{
			WorkbenchDiagnostic d;
			int ra_cnt;
			int id;
			string temp;

			ReadAndWriteSupport.CheckAndThrowFileVersionNumberTwoBytes(reader);

			// reader.Parent must be a WorkbenchDiagnostic, because d.Design is used at the end.
			d = reader.Parent as WorkbenchDiagnostic;

			AssignedMaintenanceProcedure = new MaintenanceProcedure();

			this.ID = id = ReadAndWriteSupport.ReadSerializedInt32(reader);
			AssignedMaintenanceProcedure.ID = id;

			// Going through the Name setter clears the default-name flag and raises NameChangedEvent and
			// UpdateStateChanged.
			this.Name = temp = ReadAndWriteSupport.ReadSerializedString(reader);
			AssignedMaintenanceProcedure.Name = temp;
			this.Description = temp = ReadAndWriteSupport.ReadSerializedString(reader);
			AssignedMaintenanceProcedure.Description = temp;
			// The repair instructions are read only to move past them; their value is not kept.
			ReadAndWriteSupport.ReadSerializedString(reader);
			
			// This version belongs to the nested action collection written by
			// WriteEmbeddedMaintenanceActionCollection.
			ReadAndWriteSupport.CheckAndThrowFileVersionNumberTwoBytes(reader);
			
			ra_cnt = ReadAndWriteSupport.ReadSerializedInt32(reader);

			for (int i = 0; i < ra_cnt; i++)
			{
				MaintenanceAction ma = reader.ReadEmbeddedObject<MaintenanceAction>();
				
				if (ma != null)
				{
					AssignedMaintenanceProcedure.Actions.Add(ma);
				}
			}

			reader.ReadArray(this.RootFunction_IDs);
			reader.ReadArray(this.RootFailureMode_IDs);
			// The double is read only to keep the stream position; the value is dropped.
			ReadAndWriteSupport.ReadSerializedDouble(reader);
			reader.ReadClassData<AttributeCollection>(this.Attributes);
			d.Design.MaintenanceProcedures.Add(AssignedMaintenanceProcedure);

			return;
		}


		public int WriteEmbeddedFormat(ProjectWriter writer)
		{
			WorkbenchDiagnostic diag;
			ProjectData design;
			DiagnosticDefaults defaults;
			int len;
			string s;
			string source;

			ReadAndWriteSupport.WriteSerializedFileVersionNumberTwoBytes(writer, EmbeddedFILEVER);

			diag = writer.Parent as WorkbenchDiagnostic;
			design = diag.Design;
			defaults = diag.FindWorkbenchStrategy(design.FirstStrategy).Defaults;

			ReadAndWriteSupport.WriteSerializedInt32(writer, ExecutionID);
			
			len = ReadAndWriteSupport.WriteSerializedString(writer, Name);
			len += ReadAndWriteSupport.WriteSerializedString(writer, Description);

			s = null;
			// Chooses the text written in the repair instructions slot: "DESCRIPTION",
			// "DESCRIPTIONSOURCE", "ATTR:<name>" or "ITEM:<name>". Any other value leaves s null.
			source = diag.EmbeddedConfiguration.RepairInstructionsAttribute;

			if (source == "DESCRIPTION")
			{
				s = Description;
			}
			else if (source == "DESCRIPTIONSOURCE")
			{
				DescriptionSource ds = DescriptionSource;

				// Default asks the fault group defaults for text, Attribute looks up the attribute
				// named by the source definition, and NotShown writes an empty string. Other
				// kinds, or a missing attribute, leave s null.
				switch (ds.TextSource)
				{
					case TextSourceType.Default:
						s = defaults.FaultGroupDefaults.GetFaultGroupDescription(design, this);
						break;
					case TextSourceType.Attribute:
						Attr attr = Attributes.FindByName(ds.Definition.AttributeName);
						if (attr != null)
							s = attr.ToString();
						break;
					case TextSourceType.NotShown:
						s = string.Empty;
						break;
				}
			}
			else if (source.StartsWith("ATTR:"))
			{
				// Substring(5) strips the five-character "ATTR:" prefix; a missing group attribute
				// gives an empty string.
				Attr attr = Attributes.FindByName(source.Substring(5));

				if (attr != null)
					s = attr.ToString();
				else
					s = string.Empty;
			}
			else if (source.StartsWith("ITEM:"))
			{
				// Collects the named attribute from each resolvable repair item, skipping missing
				// or blank values. For example, "ITEM:PartNo" over items whose values are "A1",
				// blank and "B2" gives "A1, B2".
				string attrName = source.Substring(5);
				StringBuilder sb = new StringBuilder();
				int cnt = this.RepairItems.Count;

				for (int i = 0; i < cnt; i++)
				{
					Item item = design.Items.GetItem(this.RepairItems.GetItem(i));

					if (item == null)
						continue;

					Attr attr = item.Attributes.FindByName(attrName);

					if (attr == null)
						continue;

					string value = attr.ToString();

					if (string.IsNullOrWhiteSpace(value))
						continue;

					if (sb.Length > 0)
						sb.Append(", ");
					sb.Append(value);
				}

				s = sb.ToString();
			}

			len += ReadAndWriteSupport.WriteSerializedString(writer, s);

			this._isolatedProbability = 0.0;
			ProjectWriter.WriteData writeCollection = WriteEmbeddedMaintenanceActionCollection;

			len += writer.WriteNestedData(writeCollection);
			len += this.RootFunction_IDs.WriteEmbedded(writer);
			len += this.RootFailureMode_IDs.WriteEmbedded(writer);
			ReadAndWriteSupport.WriteSerializedDouble(writer, this._isolatedProbability);
			len += writer.WriteEmbeddedObject(this.Attributes);

			return 14 + len;
		}


		private int WriteEmbeddedMaintenanceActionCollection(ProjectWriter writer)
		{
			int cnt, len = 0;

			ReadAndWriteSupport.WriteSerializedFileVersionNumberTwoBytes(writer, MaintenanceActionCollectionFILEVER);

			if (AssignedMaintenanceProcedure != null)
			{
				MaintenanceProcedure mp = AssignedMaintenanceProcedure;
				cnt = mp.Actions.Count;
				ReadAndWriteSupport.WriteSerializedInt32(writer, cnt);

				for (int i = 0; i < cnt; i++)
				{
					MaintenanceAction action = mp.Actions[i];
					len += writer.WriteEmbeddedObject(action);
				}
			}
			else
			{
				cnt = this.RepairItems.Count;
				ReadAndWriteSupport.WriteSerializedInt32(writer, cnt);

				for (int i = 0; i < cnt; i++)
				{
					MaintenanceAction action = new MaintenanceAction();
					action.DesignItem = this.RepairItems.GetItem(i);
					len += writer.WriteEmbeddedObject(action);
				}
			}

			return len + 6;
		}


		#endregion
		#region Addition
		//Checks to see if the fault group has the same root functions and root failure modes
		public bool HasSameRootCauses(FaultGroup g)
		{
			// When both root function lists are non-empty and of equal size, the failure mode
			// counts are not compared. Otherwise both failure mode lists must be non-empty and of
			// equal size. Both loops then require every ID of this group to appear in g, checked
			// in one direction only; an empty list passes its loop.
			if (!(this.RootFunction_IDs.Count > 0 && g.RootFunction_IDs.Count > 0 &&
				this.RootFunction_IDs.Count == g.RootFunction_IDs.Count))
			{
				if (this.RootFailureMode_IDs.Count <= 0 || g.RootFailureMode_IDs.Count <= 0 ||
					this.RootFailureMode_IDs.Count != g.RootFailureMode_IDs.Count)
					return false;
			}

			foreach (int i in this.RootFunction_IDs)
			{
				if (!g.RootFunction_IDs.Contains(i))
					return false;
			}
			foreach (int x in this.RootFailureMode_IDs)
			{
				if (!g.RootFailureMode_IDs.Contains(x))
					return false;
			}

			return true;
		}

		//Checks to see if the fault group has the same repair items as well as
		//the same root failures
		public bool ContainsAllIds(SortedIntList repairItems,
			SortedIntList rootFunction_Ids, SortedIntList rootFailureMode_Ids)
		{
			// All three lists must match by SortedIntList.Equals; this is the same test as
			// IsEquivalentTo, but against raw lists.
			if (this.RepairItems.Equals(repairItems) && this.RootFunction_IDs.Equals(rootFunction_Ids))
				return this.RootFailureMode_IDs.Equals(rootFailureMode_Ids);

			return false;
		}


		public bool ContainsFaultGroup(FaultGroup g) => IsEquivalentTo(g);
		public bool EqualFaultGroup(SortedIntList repairItems, SortedIntList rootFunction_Ids, SortedIntList rootFailureMode_Ids) => ContainsAllIds(repairItems, rootFunction_Ids, rootFailureMode_Ids);

		public bool IsEquivalentTo(FaultGroup g)
		{
			if (!this.RepairItems.Equals(g.RepairItems))
				return false;
			else if (!this.RootFailureMode_IDs.Equals(g.RootFailureMode_IDs))
				return false;
			else if (this.RootFunction_IDs.Equals(g.RootFunction_IDs))
				return true;

			return false;
		}

		private void FillRootFailures(AbstractStep step, ProjectData design)
		{
			MaintenanceProcedureExecution exec;
			if (step == null || step.Execution.ExecutionKind != ExecType.MProc)
				return;

			RootFunction_IDs = SortedIntListExtensions.CreateSortedIntList();

			bool changed = false;

			RootFailureMode_IDs = SortedIntListExtensions.CreateSortedIntList();
			exec = step.Execution as MaintenanceProcedureExecution;

			foreach (int i in exec.RootFunction_IDs)
			{
				this.RootFunction_IDs.Add(i);
				changed = true;
			}

			foreach (int i in exec.RootFailureMode_IDs)
			{
				this.RootFailureMode_IDs.Add(i);
				changed = true;
			}

			MaintenanceProcedure mp = design.FindMaintenanceProcedureByID(exec.ID);
		
			this.RepairItems.Clear();

			if (mp != null)
			{
				foreach (MaintenanceAction ma in mp.Actions)
					this.RepairItems.Add(ma.DesignItem);
			}

			this.CalculateFaultGroupHashCode();

			if (changed)
				this.UpdateRequired = true;

			return;
		}


		private void FillRepairItems(AbstractStep step, ProjectData design)
		{
			this.RepairItems.Clear();

			MaintenanceProcedureExecution m_exec = step.Execution as MaintenanceProcedureExecution;
			MaintenanceProcedure mp = design.FindMaintenanceProcedureByID(m_exec.ID);

			bool changed = false;

			if (mp != null)
			{
				foreach (MaintenanceAction m_action in mp.Actions)
				{
					if (design.Items.GetItem(m_action.DesignItem) != null)
					{
						this.RepairItems.Add(m_action.DesignItem);
						changed = true;
					}
				}
			}

			if (changed)
				this.UpdateRequired = true;
		}


		public int ItemHashCode {
			get { return this.itemHashCode; }
		}

		public void CalculateItemHashCode()
		{
			this.itemHashCode = 84;

			foreach (int i in this.RepairItems)
			{
				itemHashCode += 50 + 86 * i;
			}

			return;
		}

		public int FaultGroupHashCode {
			get { return this._faultGroupHashCode; }
		}

		public void ComputeFaultGroupHashCode() => CalculateFaultGroupHashCode();
		public void RecalculateHashCode() => CalculateFaultGroupHashCode();
		public void AssignFaultGroupHashCode() => CalculateFaultGroupHashCode();
		public void ClearRepairItemsHashCode() => CalculateFaultGroupHashCode();

		public void CalculateFaultGroupHashCode()
		{
			_repairItemsHashCode = FaultGroup.ComputeRepairItemsHash(RepairItems);

			_faultGroupHashCode = _repairItemsHashCode;

			_faultGroupHashCode += MaintenanceProcedureExecution.ComputeFailureModesHash(RootFailureMode_IDs);

			_faultGroupHashCode += MaintenanceProcedureExecution.ComputeFunctionsHash(RootFunction_IDs);

			return;
		}


		public static int ComputeRepairItemsHash(SortedIntList repairItems)
		{
			int i = 50;
			foreach (int j in repairItems)
			{
				i += 86 * j;
			}
			return i;
		}


		public static int ComputeCombinedHashCode(SortedIntList repairItems,
			SortedIntList fail_Ids, SortedIntList func_Ids)
		{
			return ComputeRepairItemsHash(repairItems) + 
				MaintenanceProcedureExecution.ComputeFailureModesHash(fail_Ids) +
				MaintenanceProcedureExecution.ComputeFunctionsHash(func_Ids);
		}

		public int RepairItemsHashCode {
			get { return this._repairItemsHashCode; }
			set { this._repairItemsHashCode = value; }
		}


		public void ResolveDesignData(ProjectData design, FaultGroupDefaults defaults, MessagesCollection mm) => ApplyDefaults(design, defaults, mm);

		public void ApplyDefaults(ProjectData design, FaultGroupDefaults defaults, MessagesCollection mm)
		{
			this.Design = design;

			// With exactly one source and one default definition, the definition is marked default
			// and linked. A source that matches it is dropped, so later reads go through the
			// DescriptionSource fallback. Otherwise the source keeps its own text but records the
			// definition ID and stops using the test configuration.
			if (DescriptionSources.Count == 1 && defaults.DescriptionSources.Count == 1)
			{
				DescriptionSource ds = DescriptionSources[0];
				DescriptionSourceDefinition def = defaults.DescriptionSources[0];

				def.IsDefault = true;
				ds.Definition = def;

				if (this.DescriptionSource != null)
					this.DescriptionSource.Definition = def;

				if (ds.MatchesDefinition)
				{
					DescriptionSources.Clear();

					if (this.DescriptionSource != null)
					{
						this.DescriptionSource.Definition = def;
						this.DescriptionSource.ApplyDefinition(def);
					}
				}
				else
				{
					ds.SourceDefinitionID = def.ID;
					ds.UseTestConfiguration = false;

					if (this.DescriptionSource != null)
					{
						this.DescriptionSource.Definition = def;
						this.DescriptionSource.SourceDefinitionID = def.ID;
						this.DescriptionSource.UseTestConfiguration = false;
					}
				}
			}
			else
			{
				// With any other mix, each source is relinked to the default definition whose ID
				// equals its SourceDefinitionID.
				for (int defIndex = DescriptionSources.Count - 1; defIndex >= 0; defIndex--)
				{
					DescriptionSource source = DescriptionSources[defIndex];
					source.Definition = defaults.DescriptionSources.Find(sd => sd.ID == source.SourceDefinitionID);
				}
			}

			// remove any messages that no longer exist in the configuration
			for (int i = this.Messages.Count - 1; i >= 0; i--)
			{
				// The loop walks backward so RemoveAt does not shift indices still to be visited.
				// For example, removing index 2 of four leaves 0 and 1 in place for the next
				// checks.
				if (mm.FindById(this.Messages.GetItem(i)) == null)
					this.Messages.RemoveAt(i);
			}

			return;
		}



		public void CreateDescription(WorkbenchDiagnostic wd, DescriptionControl des, DescriptionSource source) => EditDescription(wd, des, source);

		public void EditDescription(WorkbenchDiagnostic wd, DescriptionControl des,
			DescriptionSource source)
		{
			DiagnosticDefaults diag_def = wd.GetDefaults();
			ProjectData design = wd.Design;

			if (diag_def != null)
			{
				string elem = diag_def.FaultGroupDefaults.GetFaultGroupDescription(design, this);

				des.LoadDescription(wd, source, elem, true);
				return;
			}

			MaintenanceProcedure proc = design.FindMaintenanceProcedureByID(this.ExecutionID);

			if (proc != null)
			{
				des.LoadDescription(wd, source,
					proc.GetDiagnosticText(this, wd), false);
				return;
			}

			des.LoadDescription(wd, source,
				"", false);
		}


		//The class used for the sorted sets of failures
		private class FailureSet
		{
			public string Failure { get; private set; }
			public List<IItemObject> Items { get; private set; }

			/// <summary>
			/// A set starts with one item, the failure's parent item object, under the failure's
			/// name.
			/// </summary>
			public FailureSet(FailureItem fi)
			{
				this.Failure = fi.Name;
				this.Items = new List<IItemObject>();
				this.Items.Add(fi.ParentItemObject);

				return;
			}

			public override string ToString()
			{
				if (Items.Count != 1)
				{
					System.Text.StringBuilder sb = new System.Text.StringBuilder();
					foreach (IItemObject j in Items)
					{
						if (sb.Length > 0)
						{
							sb.Append(" / ");
						}
						if (j is ItemObject)
						{
							ItemObject k = j as ItemObject;
							if (!string.IsNullOrEmpty(k.ParentItem.Context))
								sb.Append(k.ParentItem.Context + k.ParentItem.Name + ": " + k.Name);
							else
								sb.Append(k.ParentItem.Name + ": " + k.Name);
						}
						else if (j is Item)
						{
							Item it = j as Item;
							if (!string.IsNullOrEmpty(it.Context))
								sb.Append(it.Context + it.Name);
							else
								sb.Append(it.Name);
						}
					}
					return sb.ToString() + ": " + Failure;
				}
				else
				{
					if (Items[0] is ItemObject)
					{
						ItemObject k = Items[0] as ItemObject;
						if (!string.IsNullOrEmpty(k.ParentItem.Context))
							return k.ParentItem.Context + k.ParentItem.Name + ": " + k.Name + ": " + this.Failure;
						else
							return k.ParentItem.Name + ": " + k.Name + ": " + this.Failure;
					}
					else if (Items[0] is Item)
					{
						Item it = Items[0] as Item;
						if (!string.IsNullOrEmpty(it.Context))
							return it.Context + it.Name + ": " + this.Failure;
						else
							return it.Name + ": " + this.Failure;
					}
					else
						return Items[0].Name + ": " + this.Failure;
				}
			}

		}


		public void UpdateNameFromDiagnostic(WorkbenchDiagnostic wd)
		{
			if (wd == null)
			{
				this._name = string.Empty;
				this._defaultName = false;
				return;
			}
			
			var d = wd.Design;

			if (d == null || !this.Locations.HasLocations)
			{
				this._name = string.Empty;
				this._defaultName = false;
				return;
			}

			EVRALIX.Project.Diagnostics.DiagnosticStep step =
				this.Locations[0].DiagnosticStep;

			MaintenanceProcedure proc =
				d.FindMaintenanceProcedureByID(step.Execution.ID);

			if (proc != null)
				this._name = proc.GetDiagnosticSummary(this, wd);
			else
				this._name = step.Name;

			this._defaultName = false;
			return;
		}

		#endregion
		#region Types

		/// <summary>
		/// Only Alphabetical is tested in BuildFailureText; any other value sorts by probability.
		/// </summary>
		public enum ItemSortOrder
		{
			Alphabetical = 0,
			ByProbability = 1,
		}

		#endregion
	}
}
