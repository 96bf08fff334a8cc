/*
 * Holds one set of repair item ids together with the fault groups linked to it, their message ids,
 * description sources, and display and retest settings. The main constructor seeds everything from
 * a first fault group, and AddFaultGroup links more groups later. Property setters, plus change
 * events from the Messages and DescriptionSources collections, all funnel into UpdateRequired so
 * that listeners can track unsaved edits. Import is called once per XML child tag and writes
 * fields directly, so loading does not mark the object dirty; WriteXml emits the same tags. After
 * loading, ApplyDefaults binds description sources to their definitions and drops message ids that
 * are unknown to the project.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using EVRALIX.Collections;
using EVRALIX.Project.Design;
using EVRALIX.Utility;
using EVRALIX.Workbench.PopupMessages;
using EVRALIX.Project.Info;
using EVRALIX.Project.Text;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Types;
using EVRALIX.Xml;
using EVRALIX.Workbench.Defaults;

namespace EVRALIX.Project.Maintenance
{
    /// <summary>
    /// Each fault group added here gets its RepairItemGroup pointed back at this instance, so the
    /// link runs both ways.
    /// </summary>
    public class FaultGroupRepairItemHashList :
        IXmlReader,
        IDescriptionSourceObject,
        IDisposable,
        INameChanged,
        IMessagingObject,
        IInfoObject
    {
        public event EventHandler DefaultNameStatusChangedEvent;
        public event EventHandler NameChangedEvent;
        /// <summary>
        /// UpdateStateChanged is raised from the UpdateRequired setter, so any tracked property
        /// change or child collection change reaches subscribers through it.
        /// </summary>
        public event EventHandler UpdateStateChanged;

        /// <summary>
        /// HashCode is never computed here. It is copied from the first fault group's
        /// RepairItemsHashCode or read back from XML.
        /// </summary>
        public int HashCode { get; private set; }

        public int ID { get; set; }

        /// <summary>
        /// The getter ignores this field while _defaultName is true. It only matters once a custom
        /// name has been set or imported.
        /// </summary>
        string _name;
        public string Name
        {
            get
            {
                // While the name is the default, it is rebuilt from the current repair items on
                // every read. If Design is null, BuildDefaultName returns null or the word table's
                // error text.
                if (_defaultName) return BuildDefaultName(Design);

                return _name;
            }
            set
            {
                if (_name == value) return;

                // Assigning any new value, including an empty string, turns the default name off.
                // From then on the stored text is returned as is.
                _name = value;
                UpdateRequired = true;
                _defaultName = false;
            }
        }

        public string Description
        {
            get { return description; }
            // Unlike the other setters, this one does not set UpdateRequired, so a description
            // change alone does not raise UpdateStateChanged.
            set { if (description == value) return; description = value; }
        }

        public AttributeCollection Attributes
        {
            // The Attributes getter always returns null. This type carries no attribute
            // collection.
            get { return null; }
        }

        string description;

        public bool DefaultName
        {
            get { return _defaultName; }
            set
            {
                // Switching the default on clears _name, so a later switch back off makes Name
                // return an empty string until a new name is assigned.
                if (_defaultName == value) return;

                _defaultName = value;

                if (_defaultName) _name = string.Empty;

                UpdateRequired = true;
            }
        }
        bool _defaultName;

        /// <summary>
        /// Initialize sets this to MainType.Replace. The maintenance type decides the "Type: "
        /// prefix and which list each repair item goes into when names and descriptions are built.
        /// </summary>
        MainType maintenanceType;

        public string ButtonText
        {
            get { return _buttonText; }
            set
            {
                if (_buttonText == value) return;

                _buttonText = value;
                UpdateRequired = true;
            }
        }
        string _buttonText;

        public DescriptionSourceCollection DescriptionSources { get; private set; }

        /// <summary>
        /// Resolution order: a lone source is returned whether or not it is flagged default. With
        /// several sources, the first one with IsDefault is returned. Otherwise a new
        /// DescriptionSource with this as parent is created on each call and is not added to the
        /// collection.
        /// </summary>
        public DescriptionSource DescriptionSource
        {
            get
            {
                if (DescriptionSources.Count == 1)
                    return DescriptionSources[0];

                foreach (DescriptionSource r in DescriptionSources)
                {
                    if (r.IsDefault)
                        return r;
                }

                return new DescriptionSource(null, this);
            }
        }

        public MainType MaintenanceType
        {
            get { return maintenanceType; }
            set { if (maintenanceType == value) return; maintenanceType = value; UpdateRequired = true; }
        }

        /// <summary>
        /// Holds item ids, which the name and description builders resolve through
        /// design.Items.Find. Ids that no longer resolve are skipped or shown as a placeholder,
        /// depending on the builder.
        /// </summary>
        public SortedIntList RepairItems { get; private set; }

        public int ScreenLayoutID
        {
            get { return _screenLayoutID; }
            set
            {
                if (_screenLayoutID == value) return;

                _screenLayoutID = value;
                UpdateRequired = true;
            }
        }
        /// <summary>
        /// Initialize starts this at -1. Import reads it back as a plain integer without checking
        /// it.
        /// </summary>
        int _screenLayoutID;

        /// <summary>
        /// Changes to this list set UpdateRequired through Member_UpdateStateChanged. The
        /// subscription is made in Initialize and removed in DetachEventHandlers.
        /// </summary>
        public SortedIntList Messages { get; set; }

        public RetestBehavior RetestBehavior
        {
            get { return _retestBehavior; }
            set
            {
                if (_retestBehavior == value) return;
                _retestBehavior = value;
                UpdateRequired = true;
            }
        }
        RetestBehavior _retestBehavior;

        public FaultGroupBehavior FaultGroupBehavior
        {
            get { return _faultGroupBehavior; }
            set
            {
                if (_faultGroupBehavior == value) return;
                _faultGroupBehavior = value;
                UpdateRequired = true;
            }
        }
        FaultGroupBehavior _faultGroupBehavior;

        bool updateRequired;

        /// <summary>
        /// Get a value that indicates if there have been changes since the last save
        /// </summary>
        public bool UpdateRequired
        {
            get { return updateRequired; }
            // Raises UpdateStateChanged on every set, even when the value does not change.
            set { updateRequired = value; OnUpdateStateChanged(EventArgs.Empty); }
        }

        protected void OnDefaultNameStatusChanged()
        {
            if (DefaultNameStatusChangedEvent != null) DefaultNameStatusChangedEvent(this, EventArgs.Empty);
        }

        protected void OnNameChanged()
        {
            if (NameChangedEvent != null) NameChangedEvent(this, EventArgs.Empty);
        }

        private void OnUpdateStateChanged(EventArgs e)
        {
            if (UpdateStateChanged != null) UpdateStateChanged(this, e);
        }

        /// <summary>
        /// Clears the unsaved flag through the field, so UpdateStateChanged is not raised,
        /// then calls DescriptionSources.Initialize.
        /// </summary>
        public void ClearUpdateRequired() => MarkUpdateRequired();

        public void MarkUpdateRequired()
        {
            updateRequired = false;
            DescriptionSources.Initialize();
        }

        public FaultGroup FirstFaultGroup
        {
            get { return FaultGroups.FirstFaultGroup; }
        }

        public bool IsMultipleGroups
        {
            // True whenever more than one fault group is held.
            get { return FaultGroups.Count > 1; }
        }

        /// <summary>
        /// Creates an empty instance with default settings. Import then fills it from XML.
        /// </summary>
        public FaultGroupRepairItemHashList()
        {
            Initialize();
        }

        public FaultGroupCollection FaultGroups { get; set; }

        public ProjectData Design { get; set; }

        /// <summary>
        /// The order of steps matters: Initialize must create the collections before anything is
        /// copied into them. The fault group's repair items, hash code, messages and description
        /// sources are then taken over. Each description source is cloned with this as its new
        /// parent, so the fault group's own sources are left attached to it.
        /// </summary>
        public FaultGroupRepairItemHashList(int id, FaultGroup fg, ProjectData design)
        {
            Initialize();

            Design = design;

            if (fg != null)
            {
                fg.RepairItemGroup = this;
                foreach (int i in fg.RepairItems) RepairItems.Add(i);
            }

            ID = id;

            if (fg != null)
            {
                HashCode = fg.RepairItemsHashCode;
                FaultGroups.InsertSorted(fg);

                foreach (int i in fg.Messages) Messages.Add(i);

                foreach (DescriptionSource ds in fg.DescriptionSources)
                {
                    DescriptionSources.Add(ds.CloneWithParent(this));
                }

                // Runs only when a fault group was given. It stores the generated text in _name
                // but keeps _defaultName true.
                ApplyGeneratedName(design);
            }
        }

        /// <summary>
        /// Shared by both constructors. It sets every default that WriteXml later compares against,
        /// such as DoNotDisplay and NotApplicable, and hooks child change events so that edits
        /// inside Messages or DescriptionSources mark this object as needing an update.
        /// </summary>
        void Initialize()
        {
            ID = 0;

            _buttonText = WinFormStrings.RetestButtonText;
            FaultGroups = new FaultGroupCollection();
            _retestBehavior = RetestBehavior.NotApplicable;
            Messages = new SortedIntList();
            RepairItems = new SortedIntList();
            Messages.UpdateStateChanged += Member_UpdateStateChanged;
            DescriptionSources = new DescriptionSourceCollection();
            DescriptionSources.StateChanged += Member_UpdateStateChanged;
            _faultGroupBehavior = FaultGroupBehavior.DoNotDisplay;
            _name = string.Empty;
            _defaultName = true;
            maintenanceType = MainType.Replace;
            _screenLayoutID = -1;
        }

        /// <summary>
        /// Forwards a child collection change to this object's flag. Going through the
        /// UpdateRequired setter means UpdateStateChanged is raised as well.
        /// </summary>
        private void Member_UpdateStateChanged(object sender, System.EventArgs e)
        {
            UpdateRequired = true;
        }

        public void Dispose()
        {
            DetachEventHandlers(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Does nothing when disposing is false. Each event's invocation list is copied first, so
        /// removing handlers while looping does not disturb the loop.
        /// </summary>
        public void DetachEventHandlers(
            bool disposing)
        {
            if (disposing)
            {
                if (UpdateStateChanged != null)
                {
                    Delegate[] delegates = UpdateStateChanged.GetInvocationList();

                    for (int i = 0; i < delegates.Length; ++i)
                    {
                        EventHandler d = (EventHandler)delegates[i];
                        UpdateStateChanged -= d;
                    }
                }

                if (DefaultNameStatusChangedEvent != null)
                {
                    Delegate[] delegates = DefaultNameStatusChangedEvent.GetInvocationList();

                    for (int i = 0; i < delegates.Length; ++i)
                    {
                        EventHandler d = (EventHandler)delegates[i];
                        DefaultNameStatusChangedEvent -= d;
                    }
                }

                if (NameChangedEvent != null)
                {
                    Delegate[] delegates = NameChangedEvent.GetInvocationList();

                    for (int i = 0; i < delegates.Length; ++i)
                    {
                        EventHandler d = (EventHandler)delegates[i];
                        NameChangedEvent -= d;
                    }
                }

                if (Messages != null)
                    Messages.UpdateStateChanged -= Member_UpdateStateChanged;
            }
        }

        public void AddLink(FaultGroup fg) => AddFaultGroup(fg);

        /// <summary>
        /// ContainsFaultGroup treats null as already present, so a null argument or a duplicate is
        /// ignored. A new group is pointed back at this instance and inserted in sorted position.
        /// </summary>
        public void AddFaultGroup(FaultGroup fg)
        {
            if (ContainsFaultGroup(fg) == false)
            {
                fg.RepairItemGroup = this;

                FaultGroups.InsertSorted(fg);
            }
        }

        public bool ContainsFaultGroup(FaultGroup fg)
        {
            // Returning true for null is what lets AddFaultGroup skip a null argument without
            // throwing.
            if (fg == null) return true;

            return FaultGroups.Contains(fg);
        }

        public string BuildDefaultName(
            ProjectData design)
        {
            // The Name getter passes Design here. When both the argument and Design are null, the
            // null-conditional makes the result null.
            if (design == null)
            {
                return Design?.WordTable.ErrorOccurred;
            }

            StringBuilder nameBuilder = new StringBuilder();

            List<string> proceduresToInspect = new List<string>();

            // Unlike BuildGeneratedName, ids that no longer resolve are left out here instead of
            // being shown as a placeholder. An item's Context, when present, is prefixed directly
            // onto its Name with no separator.
            foreach (int i in RepairItems)
            {
                EVRALIX.Project.Design.Item item = design.Items.Find(i);
                if (item != null)
                {
                    string name = string.Format("{0}{1}",
                        string.IsNullOrEmpty(item.Context)
                            ? string.Empty
                            : item.Context,
                        item.Name);

                    proceduresToInspect.Add(name);
                }
            }

            bool firstOne = true;

            // Entries are sorted with StringUtil.partcomp and joined with WinFormStrings.Comma.
            // For example, resolved entries "XValve" and "Fan" come out in the comparer's order,
            // separated by the comma text.
            proceduresToInspect.Sort(StringUtil.partcomp);

            foreach (string text in proceduresToInspect)
            {
                if (firstOne == false)
                    nameBuilder.Append(WinFormStrings.Comma);

                nameBuilder.Append(text);
                firstOne = false;
            }

            // The type prefix is inserted only after joining, so with no resolvable items the
            // result is just the prefix, for example "Replace: ".
            nameBuilder.Insert(0, $"{MaintenanceType}: ");

            return nameBuilder.ToString();
        }

        public void ApplyGeneratedName(
            ProjectData design)
        {
            _name = BuildGeneratedName(design);
            _defaultName = true;
        }

        /// <summary>
        /// With no diagnostic defaults, the text is built from the repair items and the control is
        /// told false. With defaults, the first fault group's processed result is used if a group
        /// exists, otherwise the repair-item text, and the control is told true.
        /// </summary>
        public void EditDescription(
            EVRALIX.Workbench.WorkbenchDiagnostic testConfig,
            DescriptionControl ctl,
            DescriptionSource desSrc)
        {
            DiagnosticDefaults diagDefs = testConfig.GetDefaults();

            ProjectData design = testConfig.Design;

            if (diagDefs == null)
            {
                ctl.LoadDescription(testConfig, desSrc, FaultGroupDescriptionFromRepairItems(design), false);
                return;
            }

            FaultGroup fg = FirstFaultGroup;

            string s = fg != null
                ? diagDefs.FaultGroupDefaults.ProcessResultMethod(design, fg)
                : FaultGroupDescriptionFromRepairItems(design);

            ctl.LoadDescription(testConfig, desSrc, s, true);
        }

        /// <summary>
        /// Every item goes into the list for the current MaintenanceType, so at most one of the
        /// four lists is filled. For example, with type Repair and ids 3 and 7 where only 3
        /// resolves to "Pump", the result is "Repair: " followed by "Pump" and the unknown-item
        /// text, comma-joined in partcomp order.
        /// </summary>
        string FaultGroupDescriptionFromRepairItems(ProjectData design)
        {
            // An empty repair list gives the no-maintenance text instead of an empty string.
            if (RepairItems.Count == 0) return WinFormStrings.NoMaintanance;

            StringBuilder text = new StringBuilder();
            List<string> adjustProcs = new List<string>();
            List<string> repairProcs = new List<string>();
            List<string> replaceProcs = new List<string>();
            List<string> inspectProcs = new List<string>();

            foreach (int i in RepairItems)
            {
                EVRALIX.Project.Design.Item item = design.Items.Find(i);
                if (item != null)
                {
                    switch (MaintenanceType)
                    {
                        case MainType.Adjust:
                            adjustProcs.Add(item.Name);
                            break;
                        case MainType.Repair:
                            repairProcs.Add(item.Name);
                            break;
                        case MainType.Replace:
                            replaceProcs.Add(item.Name);
                            break;
                        case MainType.Inspect:
                            inspectProcs.Add(item.Name);
                            break;
                    }
                }
                else
                {
                    switch (MaintenanceType)
                    {
                        case MainType.Adjust:
                            adjustProcs.Add(WinFormStrings.UnknownRepairItem);
                            break;
                        case MainType.Repair:
                            repairProcs.Add(WinFormStrings.UnknownRepairItem);
                            break;
                        case MainType.Replace:
                            replaceProcs.Add(WinFormStrings.UnknownRepairItem);
                            break;
                        case MainType.Inspect:
                            inspectProcs.Add(WinFormStrings.UnknownRepairItem);
                            break;
                    }
                }
            }

            // The four lists are emitted in a fixed order, Adjust, Repair, Replace, Inspect. Empty
            // lists write nothing, so no separator appears between them.
            AppendFGRepairType(text, MainType.Adjust, adjustProcs);
            AppendFGRepairType(text, MainType.Repair, repairProcs);
            AppendFGRepairType(text, MainType.Replace, replaceProcs);
            AppendFGRepairType(text, MainType.Inspect, inspectProcs);

            return text.ToString();
        }

        /// <summary>
        /// Sorts the list it is given in place. The comma goes before every entry except the first.
        /// </summary>
        private void AppendFGRepairType(StringBuilder text, MainType mainType, List<string> repairs)
        {
            if (repairs.Count == 0) return;

            text.Append($"{mainType}: ");

            int c = 0;
            int type = repairs.Count;

            repairs.Sort(StringUtil.partcomp);

            for (; c < type; ++c)
            {
                if (c > 0)
                {
                    text.Append(WinFormStrings.Comma);
                }

                text.Append(repairs[c]);
            }
        }

        /// <summary>
        /// Works like FaultGroupDescriptionFromRepairItems but has no Inspect case. When
        /// MaintenanceType is Inspect or any other value, no list is filled and the result is an
        /// empty string, although the repair list is not empty.
        /// </summary>
        public string BuildGeneratedName(
            ProjectData design)
        {
            if (RepairItems.Count == 0) return WinFormStrings.NoMaintanance;

            StringBuilder text = new StringBuilder();

            List<string> adjustProcs = new List<string>();
            List<string> repairProcs = new List<string>();
            List<string> replaceProcs = new List<string>();

            foreach (int i in RepairItems)
            {
                EVRALIX.Project.Design.Item item = design.Items.Find(i);
                if (item != null)
                {
                    switch (MaintenanceType)
                    {
                        case MainType.Adjust:
                            adjustProcs.Add(item.Name);
                            break;
                        case MainType.Repair:
                            repairProcs.Add(item.Name);
                            break;
                        case MainType.Replace:
                            replaceProcs.Add(item.Name);
                            break;
                    }
                }
                else
                {
                    switch (MaintenanceType)
                    {
                        case MainType.Adjust:
                            adjustProcs.Add(WinFormStrings.UnknownRepairItem);
                            break;
                        case MainType.Repair:
                            repairProcs.Add(WinFormStrings.UnknownRepairItem);
                            break;
                        case MainType.Replace:
                            replaceProcs.Add(WinFormStrings.UnknownRepairItem);
                            break;
                    }
                }
            }

            AppendNameRepairType(text, MainType.Adjust, adjustProcs);
            AppendNameRepairType(text, MainType.Repair, repairProcs);
            AppendNameRepairType(text, MainType.Replace, replaceProcs);

            return text.ToString();
        }

        /// <summary>
        /// Produces the same layout as AppendFGRepairType: the "Type: " prefix, then the entries
        /// sorted in place with partcomp and joined with the comma text.
        /// </summary>
        private void AppendNameRepairType(StringBuilder text, MainType mainType, List<string> repairs)
        {
            if (repairs.Count == 0) return;

            text.Append(
                $"{mainType}: ");

            repairs.Sort(StringUtil.partcomp);

            bool firstProcedure = true;

            foreach (string repair in repairs)
            {
                if (firstProcedure == false)
                    text.Append(WinFormStrings.Comma);

                text.Append(repair);

                firstProcedure = false;
            }
        }

        /// <summary>
        /// Called once per child tag. It returns true when the tag is handled and false for an
        /// unknown tag. Fields are written directly rather than through setters, so loading does
        /// not set UpdateRequired or raise its event.
        /// </summary>
        public bool Import(
          MlReader reader,
          string tagName)
        {
            if (string.Equals(tagName, Tag.ID))
            {
                ID = reader.ReadInt(tagName);
            }
            else if (string.Equals(tagName, Tag.Name))
            {
                string name = reader.ReadString(tagName);

                // An empty Name element means the default name. This matches WriteXml, which
                // writes an empty Name element whenever _defaultName is set.
                if (String.Equals(name, string.Empty))
                {
                    _defaultName = true;
                    _name = string.Empty;
                }
                else
                {
                    _defaultName = false;
                    _name = name;
                }
            }
            else if (string.Equals(tagName, Tag.DescriptionSources))
            {
                // This tag can appear more than once, and each occurrence appends one source. A
                // null read is still reported as handled, so the tag is consumed.
                DescriptionSource ds = reader.ReadClassData<DescriptionSource>(tagName);

                if (ds == null) return true;

                ds.Parent = this;

                DescriptionSources.Add(ds);
            }
            else if (string.Equals(tagName, Tag.DescriptionSourceCollection))
            {
                // The collection tag replaces whatever sources were read so far. The reader's
                // Parent is set so that the sources read inside it can attach to this instance.
                DescriptionSources.Clear();
                reader.Parent = this;
                reader.ReadObjectData(DescriptionSources, tagName);
            }
            else if (string.Equals(tagName, Tag.MaintenanceType))
            {
                MainType maintenanceType;

                // If the stored text does not parse, the current type (Replace by default) is
                // kept.
                if (MainTypeClass.TryGetByStringValue(reader.ReadString(tagName), out maintenanceType))
                    this.maintenanceType = maintenanceType;
            }
            else if (string.Equals(tagName, Tag.RepairItems))
            {
                // Each RepairItems element carries one id, added without raising a change
                // notification.
                RepairItems.ImportWithoutUpdate(reader.ReadInt(tagName));
            }
            else if (string.Equals(tagName, Tag.ScreenLayoutID))
            {
                _screenLayoutID = reader.ReadInt(tagName);
            }
            else if (string.Equals(tagName, Tag.ButtonLabel))
            {
                _buttonText = reader.ReadString(tagName);
            }
            else if (string.Equals(tagName, Tag.Messages))
            {
                // Child elements of Messages are handed to ImportMessage, which accepts only ID
                // tags.
                reader.ReadObjectData(Messages, tagName, ImportMessage);
            }
            else if (string.Equals(tagName, Tag.HashCode))
            {
                HashCode = reader.ReadInt(tagName);
            }
            else if (string.Equals(tagName, Tag.MaintenanceBehavior))
            {
                FaultGroupBehavior behavior;

                if (FaultGroupBehaviorClass.TryParseBehaviorStringValue(reader.ReadString(tagName), out behavior))
                    _faultGroupBehavior = behavior;
            }
            else if (string.Equals(tagName, Tag.RetestBehavior))
            {
                string rb = reader.ReadString(tagName);
                RetestBehavior retestBehavior;

                // Tries the stored string form first, then the display form. If neither parses,
                // NotApplicable from Initialize stays in place.
                if (RetestBehaviorClass.TryParseByStringValue(rb, out retestBehavior))
                    _retestBehavior = retestBehavior;

                else if (RetestBehaviorClass.TryParseByDisplayValue(rb, out retestBehavior))
                    _retestBehavior = retestBehavior;
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Accepts only ID child tags, adding each one to Messages. Any other tag is reported as
        /// not handled.
        /// </summary>
        public bool ImportMessage(
            MlReader reader,
            string tagName)
        {
            if (string.Equals(tagName, Tag.ID))
            {
                Messages.Add(reader.ReadInt(tagName));
            }
            else
            {
                return false;
            }
            return true;
        }

        public void Export(XmlWriter writer) => WriteXml(writer);

        /// <summary>
        /// Writes elements in a fixed order inside one RepairItemGroup element. When the name is
        /// not the default and _name is empty, no Name element is written, and Import then keeps
        /// the default name from Initialize.
        /// </summary>
        public void WriteXml(
            XmlWriter writer)
        {
            writer.WriteStartElement(Tag.RepairItemGroup);

            writer.WriteElementString(Tag.ID, ID.ToStringInvariant());

            if (_defaultName)
            {
                writer.WriteElementString(Tag.Name, string.Empty);
            }
            else if (string.IsNullOrEmpty(_name) == false)
            {
                writer.WriteElementString(Tag.Name, _name);
            }

            // A lone description source is written whatever its IsDefault flag. Among several,
            // only those flagged default are written, so the rest are not saved.
            if (DescriptionSources.Count == 1)
            {
                DescriptionSources[0].WriteXml(writer);
            }
            else
            {
                foreach (DescriptionSource ds in DescriptionSources)
                {
                    if (ds.IsDefault)
                        ds.WriteXml(writer);
                }
            }

            writer.WriteElementString(Tag.MaintenanceType, MaintenanceType.GetStringValue());

            RepairItems.WriteIntList(writer, Tag.RepairItems);

            writer.WriteElementString(Tag.ScreenLayoutID, _screenLayoutID.ToStringInvariant());

            writer.WriteElementString(Tag.ButtonLabel, _buttonText);

            WriteMessageToXml(writer);

            writer.WriteElementString(Tag.HashCode, HashCode.ToStringInvariant());

            // Behaviours still at their Initialize defaults are left out. Import leaves those
            // defaults untouched when the tags are absent, so the values survive a round trip.
            if (_faultGroupBehavior != FaultGroupBehavior.DoNotDisplay)
            {
                writer.WriteElementString(Tag.MaintenanceBehavior, _faultGroupBehavior.GetBehaviorStringValue());
            }

            if (_retestBehavior != RetestBehavior.NotApplicable)
            {
                writer.WriteElementString(Tag.RetestBehavior, _retestBehavior.GetStringValue());
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a Messages wrapper holding one ID element per message id, which is the shape
        /// ImportMessage reads back.
        /// </summary>
        private void WriteMessageToXml(XmlWriter writer)
        {
            writer.WriteStartElement(Tag.Messages);

            foreach (int i in Messages)
            {
                writer.WriteElementString(Tag.ID, i.ToStringInvariant());
            }

            writer.WriteEndElement();
        }

        public void Validate(ProjectData design, FaultGroupDefaults defaults, MessagesCollection messages) => ApplyDefaults(design, defaults, messages);

        /// <summary>
        /// Sets Design first, because the Name getter and BuildDefaultName rely on it. It then
        /// binds description sources to the defaults' definitions and finally prunes message ids.
        /// </summary>
        public void ApplyDefaults(
            ProjectData design,
            FaultGroupDefaults defaults,
            MessagesCollection messages)
        {
            Design = design;

            // The single-to-single case binds the lone source to the lone default definition. That
            // definition object is itself flagged IsDefault, so the change is visible to anyone
            // else holding the defaults.
            if (DescriptionSources.Count == 1 && defaults.DescriptionSources.Count == 1)
            {
                DescriptionSource frs = DescriptionSources[0];
                DescriptionSourceDefinition dsd = defaults.DescriptionSources[0];
                dsd.IsDefault = true;
                frs.Definition = dsd;

                if (DescriptionSource != null)
                    DescriptionSource.Definition = dsd;

                // When the source already matches its definition, the collection is emptied.
                // Otherwise the source keeps the definition's ID and has UseTestConfiguration set
                // to false.
                if (frs.MatchesDefinition)
                {
                    DescriptionSources.Clear();

                    if (DescriptionSource != null)
                    {
                        DescriptionSource.Definition = dsd;
                        DescriptionSource.ApplyDefinition(dsd);
                    }
                }
                else
                {
                    frs.SourceDefinitionID = dsd.ID;
                    frs.UseTestConfiguration = false;

                    if (DescriptionSource != null)
                    {
                        DescriptionSource.Definition = dsd;
                        DescriptionSource.SourceDefinitionID = dsd.ID;
                        DescriptionSource.UseTestConfiguration = false;
                    }
                }
            }
            else
            {
                // In every other case, each source looks up the definition whose ID equals its
                // SourceDefinitionID, working from the last source to the first.
                for (int i = DescriptionSources.Count; i > 0; --i)
                {
                    DescriptionSource f = DescriptionSources[i - 1];

                    f.Definition = defaults.DescriptionSources.Find(d => d.ID == f.SourceDefinitionID);
                }
            }

            // Walks backwards so that RemoveAt only shifts entries that have already been checked.
            // For example, with ids [4, 9, 12] where 9 is unknown, index 1 is removed and index 0
            // is still visited.
            for (int i = Messages.Count; i-- > 0; )
            {
                if (messages.FindById(Messages[i]) == null)
                    Messages.RemoveAt(i);
            }
        }

        /// <summary>
        /// Returns Name, so while the name is the default this rebuilds it from the repair items
        /// and Design on every call.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
