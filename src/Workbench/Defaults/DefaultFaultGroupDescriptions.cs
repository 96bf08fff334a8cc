/*
 * Holds the text templates that describe fault groups, turns them into RTF descriptions and
 * suspect listings, and saves and loads the templates as XML. Templates get default values in
 * Initialize. They change through the property setters, which set UpdateRequired and raise
 * StateChanged, or through Import, which sets them without any notification. A description is
 * built in three stages: GetFaultGroupDescription or GetSuspectsDescription gathers the suspects,
 * AddRepairItemsSection moves message-only failures into a leading sentence, and the {key}
 * placeholders of the format are then expanded into text, attribute values and bulleted or comma
 * lists. The per-item text comes from the Parent's GetFormattedValues and
 * FormatForWindowsControls, so every formatting path needs Parent to be set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

using EVRALIX.Project;
using EVRALIX.Project.Types;
using EVRALIX.Project.Design;
using EVRALIX.Project.Maintenance;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Diagnostics.Suspects;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Tests.Results;

using EVRALIX.Xml;

using EVRALIX.Rtf;

using EVRALIX.Utility;
using EVRALIX.Workbench.Session;

namespace EVRALIX.Workbench.Defaults
{
    public class DefaultFaultGroupDescriptions : IXmlReader, IDisposable
    {
        /// <summary>
        /// Backing delegate for StateChanged. The custom accessors swap it with
        /// compare-and-exchange, and ReleaseResources clears it.
        /// </summary>
        private EventHandler UpdateStateChanged;

        /// <summary>
        /// Template for the whole description; GetDefaultFaultGroupDescription scans it for {key}
        /// placeholders.
        /// </summary>
        private string _faultGroupDescriptionFormat;
        /// <summary>
        /// Name of the attribute whose value serves as the repair instructions of an item or
        /// failure item.
        /// </summary>
        private string _repairInstructionsAttribute;
        private string _bulletedListRepairItemFormat;
        private string _bulletedListObjectFormat;
        private string _bulletedListTopLevelRootFailureFormat;
        private string _bulletedListLowerLevelRootFailureFormat;
        /// <summary>
        /// Flags that choose which kinds of entries appear in the bulleted suspect list: repair
        /// items, repair objects and root failures.
        /// </summary>
        private BulletedListFormat _bulletedListFormat;
        private string _commaDelimitedRepairItemFormat;
        private string _itemAspectFormat;

        public event EventHandler StateChanged
        {
            add
            {
                // Adding a handler without a lock: combine it with the current delegate and store
                // the result only if the field still holds the value that was read. If another
                // thread changed the field in between, the loop retries with the newer value, so
                // no concurrent subscription is lost.
                EventHandler current = UpdateStateChanged;
                EventHandler previous;
                do
                {
                    previous = current;
                    EventHandler combined = (EventHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref UpdateStateChanged, combined, previous);
                }
                while (current != previous);
            }
            remove
            {
                // Mirrors the add accessor. Delegate.Remove builds the reduced delegate, and the
                // loop repeats until the compare-and-exchange stores it over an unchanged field.
                EventHandler current = UpdateStateChanged;
                EventHandler previous;
                do
                {
                    previous = current;
                    EventHandler reduced = (EventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref UpdateStateChanged, reduced, previous);
                }
                while (current != previous);
            }
        }

        /// <summary>
        /// Raises StateChanged with this object as sender. With no subscribers it does nothing.
        /// </summary>
        void OnUpdateStateChanged(EventArgs e)
        {
            if (UpdateStateChanged != null)
                UpdateStateChanged(this, e);
        }

        /// <summary>
        /// Gets or sets the fault group description format.
        /// </summary>
        /// <value>The fault group description format.</value>
        public string FaultGroupDescriptionFormat
        {
            get { return _faultGroupDescriptionFormat; }
            set
            {
                // The flag is set only on a real change, so assigning the current value again
                // raises no StateChanged. The other template setters below follow the same rule.
                if (_faultGroupDescriptionFormat != value)
                {
                    _faultGroupDescriptionFormat = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Changing the attribute name changes which attribute GetRepairInstructionsText and
        /// GetRepairObjects read.
        /// </summary>
        public string RepairInstructionsAttribute
        {
            get { return _repairInstructionsAttribute; }
            set
            {
                if (_repairInstructionsAttribute != value)
                {
                    _repairInstructionsAttribute = value;
                    UpdateRequired = true;
                }
            }
        }
        public string BulletedListRepairItemFormat
        {
            get { return _bulletedListRepairItemFormat; }
            set
            {
                if (_bulletedListRepairItemFormat != value)
                {
                    _bulletedListRepairItemFormat = value;
                    UpdateRequired = true;
                }
            }
        }

        public string BulletedListObjectFormat
        {
            get { return _bulletedListObjectFormat; }
            set
            {
                if (_bulletedListObjectFormat != value)
                {
                    _bulletedListObjectFormat = value;
                    UpdateRequired = true;
                }
            }
        }
        public string BulletedListTopLevelRootFailureFormat
        {
            get { return _bulletedListTopLevelRootFailureFormat; }
            set
            {
                if (_bulletedListTopLevelRootFailureFormat != value)
                {
                    _bulletedListTopLevelRootFailureFormat = value;
                    UpdateRequired = true;
                }
            }
        }

        public string BulletedListLowerLevelRootFailureFormat
        {
            get { return _bulletedListLowerLevelRootFailureFormat; }
            set
            {
                if (_bulletedListLowerLevelRootFailureFormat != value)
                {
                    _bulletedListLowerLevelRootFailureFormat = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Setting the same flag combination again returns early and raises no event.
        /// </summary>
        public BulletedListFormat BulletedListFormat
        {
            get { return _bulletedListFormat; }
            set
            {
                if (_bulletedListFormat == value)
                    return;

                _bulletedListFormat = value;
                UpdateRequired = true;
            }
        }
        public string CommaDelimitedRepairItemFormat
        {
            get { return _commaDelimitedRepairItemFormat; }
            set
            {
                if (_commaDelimitedRepairItemFormat != value)
                {
                    _commaDelimitedRepairItemFormat = value;
                    UpdateRequired = true;
                }
            }
        }
        public string ItemAspectFormat
        {
            get { return _itemAspectFormat; }
            set
            {
                if (_itemAspectFormat != value)
                {
                    _itemAspectFormat = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Dirty flag. It starts false, and every template setter that changes a value sets it.
        /// </summary>
        bool _updateRequired = false;
        public bool UpdateRequired
        {
            get { return _updateRequired; }
            // Raises StateChanged on every assignment, even when the value is the same or false.
            // Use ClearUpdateRequired to reset the flag quietly.
            set
            {
                _updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// clears the update flag without raising the state changed event
        /// </summary>
        public void ClearUpdateRequired()
        {
            // Only the field is written here, so StateChanged subscribers are not told that the
            // flag went back to false.
            _updateRequired = false;
        }

        /// <summary>
        /// Owning defaults object. The formatting methods call its GetFormattedValues,
        /// GetFormatedValue, FormatForWindowsControls and GetObjectListForAttribute, so it must be
        /// non-null whenever they run.
        /// </summary>
        public DiagnosticDefaults Parent
        {
            get;
            private set;
        }

        /// <summary>
        /// determing if BL contains repair items
        /// </summary>
        public bool BLContainsRepairItems
        {
            // Bit test on the flags. For example, a format of RepairItems|RootFailures makes this
            // property and BLContainsRootFailures true and BLContainsRepairObjects false.
            get { return (this._bulletedListFormat & BulletedListFormat.RepairItems) == BulletedListFormat.RepairItems; }
        }
        /// <summary>
        /// determing if BL contains repair objects
        /// </summary>
        public bool BLContainsRepairObjects
        {
            get { return (this._bulletedListFormat & BulletedListFormat.RepairObjects) == BulletedListFormat.RepairObjects; }
        }
        /// <summary>
        /// determing if BL contains root failures
        /// </summary>
        public bool BLContainsRootFailures
        {
            get { return (this._bulletedListFormat & BulletedListFormat.RootFailures) == BulletedListFormat.RootFailures; }
        }

        /// <summary>
        /// Bullet glyphs for nested list levels. AddSuspectChildren indexes them with level % 5, so
        /// only the first five characters are ever picked.
        /// </summary>
        string bullets = new String(new[] { '·', '¨', '°', '§', '•', '›', 'þ', '²', 'º' });

        /// <summary>
        ///     creates the descriptions for the specified diagnostic defaults
        /// </summary>
        public DefaultFaultGroupDescriptions(DiagnosticDefaults parent)
        {
            // The templates are filled before Parent is assigned. Neither step depends on the
            // other, and both must finish before any formatting method runs.
            Initialize();
            Parent = parent;
        }

        /// <summary>
        /// Initialize the format properties to default values.
        /// </summary>
        private void Initialize()
        {
            // Default description: fixed text around placeholders. {FaultGroup} and
            // {MessageListing} are expanded when they match the key constants that
            // GetDefaultFaultGroupDescription checks, and any other key is looked up as a
            // procedure attribute.
            _faultGroupDescriptionFormat = "Fault Group {FaultGroup}: Suspect Component {Suspect} failed while {SourceOperation}.\n\n{MessageListing}";
            _repairInstructionsAttribute = string.Empty;
            _bulletedListRepairItemFormat = "{SuspectName}";
            _bulletedListTopLevelRootFailureFormat = "{ItemName}\n\t{AspectListing}";
            _bulletedListLowerLevelRootFailureFormat = "{ItemName}\n\t{AspectListing}";
            _bulletedListObjectFormat = "{Designator}";
            // By default all three kinds of entries appear in the bulleted list.
            _bulletedListFormat = BulletedListFormat.RepairItems | BulletedListFormat.RepairObjects | BulletedListFormat.RootFailures;
            _commaDelimitedRepairItemFormat = "{SuspectName}";
            _itemAspectFormat = "{AspectName}";
        }

        /// <summary>
        /// release resources
        /// </summary>
        public void Dispose()
        {
            // Runs the releasing path and then suppresses finalization. The class declares no
            // finalizer, so that call changes nothing here.
            ReleaseResources(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose pattern.  this is used so that descendants get to participate in the dispose process.
        /// </summary>
        /// <param name="disposing">true to release the event handlers, the formats and the parent</param>
        public void ReleaseResources(bool disposing)
        {
            // With disposing false nothing is released. Only the explicit Dispose path clears
            // state.
            if (!disposing)
                return;

            // Dropping the delegate means no later UpdateRequired assignment reaches any former
            // subscriber.
            UpdateStateChanged = null;

            // After this every template string is null, so the formatting methods, such as
            // GetDefaultFaultGroupDescription reading format.Length, cannot be used on a released
            // instance.
            _faultGroupDescriptionFormat = _repairInstructionsAttribute = _bulletedListRepairItemFormat = _bulletedListObjectFormat = _bulletedListTopLevelRootFailureFormat = _bulletedListLowerLevelRootFailureFormat = _commaDelimitedRepairItemFormat = _itemAspectFormat = null;

            Parent = null;
        }

        //----------------------------------------------
        // XML SERIALIZATION
        //----------------------------------------------

        #region Xml Stuff
        /// <summary>
        /// Read the DefaultFaultGroupDescriptions information from an Xml Reader
        /// </summary>
        /// <param name="reader">MlReader object that is being used as the Xml file is read</param>
        /// <param name="element">Name of the element being read.</param>
        /// <returns></returns>
        public bool Import(MlReader reader, string element)
        {
            // Each recognized tag stores its text directly in the backing field, so an import
            // neither sets UpdateRequired nor raises StateChanged. Returning false for any other
            // tag lets the caller handle that element itself.
            if (element == MlTags.DefaultFaultGroupDescriptions)
            {
                // The description format is stored under the DefaultFaultGroupDescriptions tag,
                // the same tag WriteToXml uses for it, so a save followed by a load restores the
                // format.
                _faultGroupDescriptionFormat = XmlHelper.ReadString(reader, element);
                return true;
            }
            if (element == MlTags.RepairInstructionsAttribute)
            {
                _repairInstructionsAttribute = XmlHelper.ReadString(reader, element);
                return true;
            }
            if (element == MlTags.BulletedListRepairItemFormat)
            {
                _bulletedListRepairItemFormat = XmlHelper.ReadString(reader, element);
                return true;
            }
            if (element == MlTags.BulletedListObjectFormat)
            {
                _bulletedListObjectFormat = XmlHelper.ReadString(reader, element);
                return true;
            }
            if (element == MlTags.BulletedListTopLevelRootFailureFormat)
            {
                _bulletedListTopLevelRootFailureFormat = XmlHelper.ReadString(reader, element);
                return true;
            }
            if (element == MlTags.BulletedListLowerLevelRootFailureFormat)
            {
                _bulletedListLowerLevelRootFailureFormat = XmlHelper.ReadString(reader, element);
                return true;
            }
            if (element == MlTags.BulletedListFormat)
            {
                // The flag set travels as text. BulletedListFormatClass.ParseStringValue converts
                // it back, matching the GetStringValue call in WriteToXml.
                _bulletedListFormat = BulletedListFormatClass.ParseStringValue(XmlHelper.ReadString(reader, element));
                return true;
            }
            if (element == MlTags.CommaDelimitedRepairItemFormat)
            {
                _commaDelimitedRepairItemFormat = XmlHelper.ReadString(reader, element);
                return true;
            }
            if (element == MlTags.ItemAspectFormat)
            {
                _itemAspectFormat = XmlHelper.ReadString(reader, element);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Writes the DefaultFaultGroupDescriptions information to the XmlWriter
        /// </summary>
        /// <param name="writer">the XmlWriter for the output</param>
        public void WriteToXml(System.Xml.XmlWriter writer)
        {
            // All templates are written as child elements of one DiagnosticDefaults element.
            // Import reads those children by the same tag names.
            writer.WriteStartElement(MlTags.DiagnosticDefaults);

            XmlHelper.WriteElement(writer, MlTags.DefaultFaultGroupDescriptions, _faultGroupDescriptionFormat);
            XmlHelper.WriteElement(writer, MlTags.RepairInstructionsAttribute, _repairInstructionsAttribute);
            XmlHelper.WriteElement(writer, MlTags.BulletedListRepairItemFormat, _bulletedListRepairItemFormat);
            XmlHelper.WriteElement(writer, MlTags.BulletedListObjectFormat, _bulletedListObjectFormat);
            XmlHelper.WriteElement(writer, MlTags.BulletedListTopLevelRootFailureFormat, _bulletedListTopLevelRootFailureFormat);
            XmlHelper.WriteElement(writer, MlTags.BulletedListLowerLevelRootFailureFormat, _bulletedListLowerLevelRootFailureFormat);
            // The flag enum is written as its string form so that Import can parse it back.
            XmlHelper.WriteElement(writer, MlTags.BulletedListFormat, BulletedListFormatExtensions.GetStringValue(this._bulletedListFormat));
            XmlHelper.WriteElement(writer, MlTags.CommaDelimitedRepairItemFormat, _commaDelimitedRepairItemFormat);
            XmlHelper.WriteElement(writer, MlTags.ItemAspectFormat, _itemAspectFormat);

            writer.WriteEndElement();  
        }
        #endregion

        #region DefaultSuspectDescriptions Implementation

        /// <summary>
        ///     return repar instructions attribute value
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public string GetRepairInstructionsText(IItemObject item)
        {
            // A null item yields empty instructions rather than an exception.
            if (item == null)
                return string.Empty;

            // Looks the attribute up by the configured name. If no attribute has that name, the
            // result is an empty string.
            Attr attr = item.Attributes.FindByName(_repairInstructionsAttribute);
            return attr != null ? attr.ToString() : string.Empty;
        }
        /// <summary>
        ///     return the repair instruction objects of the specified item
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public List<object> GetRepairObjects(FailureItem item)
        {
            // This empty list is returned only for a null item. Otherwise the Parent builds the
            // list from the attribute found, which may be null.
            List<object> list = new List<object>();

            if (item == null)
                return list;

            Attr attr = item.Attributes.FindByName(_repairInstructionsAttribute);
            return Parent.GetObjectListForAttribute(attr);
        }
        /// <summary>
        /// Dispatches on the runtime type. Item is tested first, so an object that is both an Item
        /// and an ItemObject goes to FormatRepairItems. Any other type, or null, gives an empty
        /// list.
        /// </summary>
        public List<object> GetRepairItemsFor(FaultGroup faultGroup, IItemObject item)
        {
            List<object> values = new List<object>();

            if (item is Item)
                return FormatRepairItems(faultGroup, item as Item);

            if (item is ItemObject)
                return FormatRepairObjects(faultGroup, item as ItemObject);

            return values;
        }
        public List<object> FormatRepairItems(FaultGroup faultGroup, Item item)
        {
            if (item == null)
                return new List<object>();

            // The repair instructions text is passed under the SourceOperation key, so a template
            // that uses that key shows the instructions.
            string repairInstructions = GetRepairInstructionsText(item);
            DiagnosticDefaults.paramvalues[] paramvalues = new DiagnosticDefaults.paramvalues[]
            {
                new DiagnosticDefaults.paramvalues(SuspectKeys.SuspectName, item.Name),
                new DiagnosticDefaults.paramvalues(SuspectKeys.SuspectID, item.GetContextPath()),
                new DiagnosticDefaults.paramvalues(FaultGroupDescriptionKeys.FaultGroup, faultGroup.MaintenanceType.ToString()),
                new DiagnosticDefaults.paramvalues(FaultGroupDescriptionKeys.SourceOperation, repairInstructions)
            };

            //default values...
            List<object> values = Parent.GetFormattedValues(_bulletedListRepairItemFormat, paramvalues, item.Attributes);
            //format the values....
            for (int i = 0; i < values.Count; i++)
            {
                // Only string entries are adjusted for display. Other entries stay in place so
                // that their position in the list is kept.
                if (values[i] is string)
                    values[i] = Parent.FormatForWindowsControls((string)values[i]);
            }
            return values;
        }
        public List<object> FormatRepairObjects(FaultGroup faultGroup, ItemObject item)
        {
            if (item == null)
                return new List<object>();

            string repairInstructions = GetRepairInstructionsText(item);
            DiagnosticDefaults.paramvalues[] paramvalues = new DiagnosticDefaults.paramvalues[]
			{
				new DiagnosticDefaults.paramvalues(SuspectKeys.ParentItemName, item.ParentItem.Name),
				new DiagnosticDefaults.paramvalues(SuspectKeys.ItemObjectName, item.Name),
                new DiagnosticDefaults.paramvalues(SuspectKeys.SuspectID, item.GetContextPath()),
                new DiagnosticDefaults.paramvalues(FaultGroupDescriptionKeys.FaultGroup, faultGroup.MaintenanceType.ToString()),
                new DiagnosticDefaults.paramvalues(FaultGroupDescriptionKeys.SourceOperation, repairInstructions)
			};
            //default values...
            List<object> values = Parent.GetFormattedValues(_bulletedListObjectFormat, paramvalues, item.Attributes);
            //format the values....
            for (int i = 0; i < values.Count; i++)
            {
                if (values[i] is string)
                    values[i] = Parent.FormatForWindowsControls((string)values[i]);
            }
            return values;
        }

        public string GetAspectText(FaultGroup faultGroup, FailureItem item)
        {
            // Capacity estimate for the joined text: each name plus two characters for ", ". For
            // names "Open" and "Short" it gives 4+2+5+2 = 13, which covers "Open, Short" (11
            // characters).
            int aspectCount = 0;
            List<string> aspectNames = new List<string>(item.Aspects.Count);

            foreach (ItemAspect aspect in item.Aspects)
            {
                aspectCount += aspect.Name.Length + 2;
                aspectNames.Add(aspect.Name);
            }

            // Sorting uses StringUtil.partcomp rather than plain ordinal order. It runs before the
            // empty check, which is harmless for an empty list.
            aspectNames.Sort(StringUtil.partcomp);

            // An item without aspects yields an empty string, not an expanded empty template.
            if (aspectNames.Count == 0)
                return string.Empty;

            StringBuilder aspectList = new StringBuilder(aspectCount);
            // The first name is added alone and each later one with a leading ", ", so the list
            // has no trailing separator.
            aspectList.Append(aspectNames[0]);
            for (int i = 1; i < aspectNames.Count; i++)
                aspectList.Append(string.Format(", {0}", aspectNames[i]));

            DiagnosticDefaults.paramvalues[] paramvalues = new DiagnosticDefaults.paramvalues[]
			{
				new DiagnosticDefaults.paramvalues(AspectKeys.AspectList, aspectList.ToString())
			};
            // Only the AspectList value is supplied, and null is passed instead of an attribute
            // collection, so placeholders in the aspect template that match neither find no value
            // here.
            return Parent.FormatForWindowsControls(Parent.GetFormatedValue(_itemAspectFormat, paramvalues, null));
        }

        public List<object> FormatRootFailures(FaultGroup faultGroup, FailureItem item)
        {
            // Failure items that carry a fault group message are reported in the message section
            // and produce an empty list here. All others produce root failure text.
            if (item.FaultGroupMessage)
                return new List<object>();

            //get the root failure information....
            List<object> repairInstructions = this.GetRepairObjects(item);
            DiagnosticDefaults.paramvalues[] paramvalues = null;
            MainType mainType = faultGroup.MaintenanceType;

            string item_name;
            string part_number;
            string designator;
            // The kind of parent decides the three names. An Item parent gives its own name and
            // path with no part number. An ItemObject parent gives its owning item's name, its own
            // name as the part number, and its own path.
            if (item.ParentItemObject is Item)
            {
                Item parent = item.ParentItemObject as Item;
                item_name = parent.Name;
                part_number = string.Empty;
                designator = parent.GetContextPath();
            }
            else if (item.ParentItemObject is ItemObject)
            {
                ItemObject parent = item.ParentItemObject as ItemObject;
                item_name = parent.ParentItem.Name;
                part_number = parent.Name;
                designator = parent.GetContextPath();
            }
            else
            {
                // With any other parent, or none, all three values are empty strings.
                string parent = string.Empty;
                designator = parent;
                part_number = parent;
                item_name = parent;
            }

            // GetAspectText runs here, so the joined aspect names are ready for the root failure
            // templates.
            paramvalues = new DiagnosticDefaults.paramvalues[]
			{
				new DiagnosticDefaults.paramvalues(SuspectKeys.SuspectItemName, item_name),
				new DiagnosticDefaults.paramvalues(SuspectKeys.SuspectItemObjectName, part_number),
				new DiagnosticDefaults.paramvalues(SuspectKeys.SuspectID, designator),
				new DiagnosticDefaults.paramvalues(SuspectKeys.SuspectName, item.Name),
				new DiagnosticDefaults.paramvalues(FaultGroupDescriptionKeys.FaultGroup, mainType.ToString()),
				new DiagnosticDefaults.paramvalues(FaultGroupDescriptionKeys.SourceOperation, repairInstructions),
				new DiagnosticDefaults.paramvalues(AspectKeys.AspectList, GetAspectText(faultGroup, item))
			};

            List<object> values;
            // Only failures whose parent is an Item use the top-level template. Every other case,
            // including no parent, uses the lower-level template.
            if (item.ParentItemObject is Item)
            {
                //default values...
                values = Parent.GetFormattedValues(_bulletedListTopLevelRootFailureFormat, paramvalues, item.Attributes);
            }
            else
            {
                //default values...
                values = Parent.GetFormattedValues(_bulletedListLowerLevelRootFailureFormat, paramvalues, item.Attributes);
            }

            //format the values....
            for (int i = 0; i < values.Count; i++)
            {
                if (values[i] is string)
                    values[i] = Parent.FormatForWindowsControls((string)values[i]);
            }
            return values;
        }

        public string GetFaultGroupDescription(ProjectData design, FaultGroup faultGroup)
        {
            MaintenanceProcedure procedure = null;
            SuspectedFailures suspects = new SuspectedFailures();

            // With locations, the suspects and procedure come from the diagnostic step of the
            // first location only.
            if (faultGroup.HasLocations)
            {
                AbstractStep step = faultGroup.Locations[0].DiagnosticStep;
                procedure = design.FindMaintenanceProcedureByID(step.Execution.ID);
                // The step's execution ID identifies the maintenance procedure whose description
                // and attributes feed the placeholders.
                suspects.LoadFromStepExecution(design, step, true);
            }
            else
            {
                // Without locations no procedure is found, so only {MessageListing} (from the
                // fault group's description), {FaultGroup} and the list placeholders produce text;
                // other keys find no attributes.
                foreach (int id in faultGroup.RootFailureMode_IDs)
                    suspects.SuspectedFailureModes.Add(id, true);

                foreach (int id in faultGroup.RootFunction_IDs)
                    suspects.SuspectedFunctions.Add(id, true);
            }

            return GetDefaultFaultGroupDescription(design, procedure, faultGroup, suspects, _faultGroupDescriptionFormat);
        }

        /// <summary>
        /// Expression-bodied alias that returns the same RTF as GetFaultGroupDescription.
        /// </summary>
        public string ProcessResultMethod(ProjectData design, FaultGroup faultGroup) => GetFaultGroupDescription(design, faultGroup);

        public string GetLocationDescription(WorkbenchDiagnostic diagnostic, WorkbenchSession session, FaultGroupLocation location)
        {
            AbstractDiagnosis diagnosis = session.CurrentMainDiagnosis;

            // In a procedure diagnosis with independent procedures, the diagnosis the user
            // selected supplies the suspects when there is one. Otherwise the procedure
            // diagnosis's own suspects are used.
            if (diagnosis is DiagnosticProcedureDiagnosis)
            {
                DiagnosticProcedureDiagnosis procedureDiagnosis = diagnosis as DiagnosticProcedureDiagnosis;
                if (procedureDiagnosis.DiagnosticProcedure.IsIndependentProcedures && session.SelectedDiagnosis != null)
                    return GetSuspectsDescription(diagnostic, location, session.SelectedDiagnosis.SuspectedFailures);

                return GetSuspectsDescription(diagnostic, location, procedureDiagnosis.SuspectedFailures);
            }

            if (diagnosis is IndependentProcedureDiagnosis)
            {
                IndependentProcedureDiagnosis independentDiagnosis = diagnosis as IndependentProcedureDiagnosis;
                return GetSuspectsDescription(diagnostic, location, independentDiagnosis.SuspectedFailures);
            }

            // Other diagnosis kinds, or no current diagnosis, give no description.
            return string.Empty;
        }

        public string GetSuspectsDescription(WorkbenchDiagnostic diagnostic, FaultGroupLocation location, SuspectedFailures suspects)
        {
            DiagnosticStep step = location.DiagnosticStep;
            string outcomeDescription = null;

            // The outcome lookup needs a design, a step and a prior step. Without them the method
            // goes straight to the template-based description.
            if (diagnostic != null && diagnostic.Design != null && step != null && step.PriorStep != null)
            {
                DiagnosticStep priorStep = step.PriorStep.GetDiagnosticStep();

                // find out how the prior step led to this step
                Result result = Result.Unknown;
                // Finds the branch taken from the prior step. It is Pass when this step is the
                // pass successor, and Fail when it is among the fail successors. A step reached by
                // neither branch stays Unknown and gets no outcome text.
                if (priorStep.NextPassStep == step)
                {
                    result = Result.Pass;
                }
                else
                {
                    foreach (AbstractStep failStep in priorStep.NextFailSteps)
                    {
                        if (failStep.GetDiagnosticStep() == step)
                        {
                            result = Result.Fail;
                            break;
                        }
                    }
                }

                Test test = null;
                // The test is found directly for a test execution, or through the procedure of a
                // diagnostic procedure execution. Other execution kinds leave it null.
                switch (priorStep.Execution.ExecutionKind)
                {
                    case ExecutionType.Test:
                        test = ((TestExecution)priorStep.Execution).Test;
                        break;
                    case ExecutionType.DiagnosticProcedure:
                        DiagnosticProcedureExecution procedureExecution = (DiagnosticProcedureExecution)priorStep.Execution;
                        if (procedureExecution.Procedure != null)
                            test = procedureExecution.Procedure.Test;
                        break;
                }

                if (result != Result.Unknown && test != null && test.Procedure != null)
                {
                    string outcomeId = step.PriorStepOutcomeID;
                    TestProcedure testProcedure = test.Procedure;
                    TestOutcome outcome = null;
                    switch (result)
                    {
                        case Result.Pass:
                            // A pass branch uses the single pass outcome. A fail branch finds the
                            // particular fail outcome by the step's recorded prior outcome ID.
                            outcome = testProcedure.Outcomes.GetPassOutcome();
                            break;
                        case Result.Fail:
                            outcome = testProcedure.Outcomes.FindFailOutcome(outcomeId);
                            break;
                    }

                    if (outcome != null)
                        outcomeDescription = outcome.Description;
                }
            }

            // A non-blank outcome description replaces the whole template-based description, so
            // the templates are used only when there is no such text.
            if (!string.IsNullOrWhiteSpace(outcomeDescription))
            {
                RtfDocument document = RtfDescriptionsHelper.CreateDocument();
                RtfDescriptionsHelper.AppendFormattedText(document, outcomeDescription);
                return document.Flush();
            }

            // The fallback needs the step to run a maintenance procedure, because its ID selects
            // the procedure for placeholders.
            MaintenanceProcedureExecution execution = step.Execution as MaintenanceProcedureExecution;
            MaintenanceProcedure procedure = diagnostic.Design.FindMaintenanceProcedureByID(execution.ID);
            FaultGroup faultGroup = step.FaultGroup;
            if (faultGroup == null)
                faultGroup = new FaultGroup(0, location, diagnostic);

            return GetDefaultFaultGroupDescription(diagnostic.Design, procedure, faultGroup, suspects, _faultGroupDescriptionFormat);
        }

        private string GetDefaultFaultGroupDescription(ProjectData design, MaintenanceProcedure procedure, FaultGroup faultGroup, SuspectedFailures suspects, string format)
        {
            RtfDocument document = RtfDescriptionsHelper.CreateDocument();
            // Attribute placeholders resolve only against the procedure. Without a procedure,
            // unknown keys produce no text.
            AttributeCollection attributes = procedure != null ? procedure.Attributes : null;

            int length = format.Length;
            // The message section works on a clone and removes entries from it. The bulleted and
            // comma-delimited lists later read the original suspects.
            SuspectedFailures repairableSuspects = suspects.Clone();
            AddRepairItemsSection(document, design, faultGroup, repairableSuspects);
            // If the message section used up every suspect, the result is that sentence alone and
            // the template is not expanded.
            if (repairableSuspects.RepairItems.Count == 0 && repairableSuspects.SuspectedFailureModes.Count == 0 && repairableSuspects.SuspectedFunctions.Count == 0)
                return document.Flush();

            int offset = 0;
            // Template scan. Text between placeholders is copied as is, and each {key} is
            // replaced. For "A{Key}B": "A" is appended, key "Key" is resolved, offset moves past
            // "}", and the rest "B" is appended when no further "{" is found.
            while (offset < length)
            {
                int start = format.IndexOf('{', offset);
                if (start < 0)
                {
                    RtfDescriptionsHelper.AppendFormattedText(document, format.Substring(offset));
                    break;
                }

                int end = format.IndexOf('}', start);
                // A "{" without a closing "}" is no placeholder: the rest of the format, brace
                // included, is copied literally.
                if (end < 0)
                {
                    RtfDescriptionsHelper.AppendFormattedText(document, format.Substring(offset));
                    break;
                }

                if (offset < start)
                {
                    RtfDescriptionsHelper.AppendFormattedText(document, format.Substring(offset, start - offset));
                }

                // Empty braces "{}" give no key and no output. In either case the scan continues
                // after the closing brace.
                if (end - start > 1)
                {
                    int i = start + 1;
                    string key = format.Substring(i, end - i);
                    if (key == FaultGroupDescriptionKeys.MessageListing)
                    {
                        // For the message listing, the procedure's description comes first, then
                        // the fault group's. If neither exists, the key's own text is written.
                        RtfDescriptionsHelper.AppendFormattedText(document, procedure != null ? procedure.Description : faultGroup != null ? faultGroup.Description : FaultGroupDescriptionKeys.MessageListing);
                    }
                    else if (key == FaultGroupDescriptionKeys.FaultGroup)
                    {
                        RtfDescriptionsHelper.AppendFormattedText(document, faultGroup.MaintenanceType.ToString());
                    }
                    else if (key == FaultGroupDescriptionKeys.BulletedRepairObjectList)
                    {
                        AddBulletedSuspectList(document, design, faultGroup, suspects);
                    }
                    else if (key == FaultGroupDescriptionKeys.CommaDelimitedRepairObjectList)
                    {
                        AddCommaDelimitedSuspectList(document, design, suspects);
                    }
                    else if (attributes != null)
                    {
                        Attr attribute = attributes.FindByName(key);
                        if (attribute != null)
                            RtfDescriptionsHelper.AppendFormattedText(document, attribute.Value.ToString());
                    }
                }
                offset = end + 1;
            }
            return document.Flush();
        }

        public void AddRepairItemsSection(RtfDocument document, ProjectData design, FaultGroup faultGroup, SuspectedFailures suspects)
        {
            StringBuilder messages = new StringBuilder();

            // Only top-level SuspectItem entries are searched. AddMessageChildren strips
            // message-type failures from their children, and an item left with no children is
            // removed from the repair items, so later stages skip it.
            foreach (object o in suspects.ToSuspectList(design))
            {
                if (!(o is SuspectItem))
                    continue;

                SuspectItem suspectItem = o as SuspectItem;
                AddMessageChildren(messages, document, faultGroup, suspectItem.Children, suspects);
                if (suspectItem.Children.Count == 0)
                    suspects.RepairItems.Remove(suspectItem.ItemObject.ID);
            }

            // The collected failure names form one sentence that ends with a period. If no failure
            // was collected, nothing is written.
            if (messages.Length > 0)
            {
                messages.Append(".");
                RtfDescriptionsHelper.AppendFormattedText(document, messages.ToString());
            }
        }

        private void AddMessageChildren(StringBuilder messages, RtfDocument document, FaultGroup faultGroup, List<object> list, SuspectedFailures suspects)
        {
            // Walks backwards so that RemoveAt does not shift entries that are still to be
            // visited.
            int index = list.Count;
            while (--index >= 0)
            {
                object o = list[index];

                if (o is ItemList)
                {
                    ItemList itemList = o as ItemList;
                    // Nested lists are handled depth-first. A list emptied by this pass is removed
                    // from its parent list and from the repair items. A non-empty one is kept.
                    AddMessageChildren(messages, document, faultGroup, itemList.Children, suspects);
                    if (itemList.Children.Count != 0)
                        continue;

                    list.RemoveAt(index);
                    suspects.RepairItems.Remove(itemList.ItemObject.ID);
                    continue;
                }

                if (!(o is Failure))
                    continue;

                Failure failure = o as Failure;
                Item parent = failure != null && failure.FailureItem != null ? failure.FailureItem.ParentItemObject as Item : null;
                // A failure whose parent is not an Item is treated as RepairObject visibility,
                // which alone never moves it into the message.
                RepairItemVisibility visibility = parent != null ? parent.RepairItemVisibility : RepairItemVisibility.RepairObject;

                if (failure.FailureItem == null)
                    continue;

                // A failure goes into the message when it carries a fault group message or when
                // its parent item's visibility is Hidden or either root-failure kind. All other
                // failures stay in the list.
                if (!failure.FailureItem.FaultGroupMessage
                    && visibility != RepairItemVisibility.Hidden
                    && visibility != RepairItemVisibility.TopLevelRootFailure
                    && visibility != RepairItemVisibility.LowerLevelRootFailure)
                    continue;

                // The failure is removed from the matching suspect set as well, so its ID no
                // longer counts as remaining in the emptiness check of
                // GetDefaultFaultGroupDescription.
                if (failure.FailureItem is FailureMode)
                    suspects.SuspectedFailureModes.Remove(failure.FailureItem.ID);
                else if (failure.FailureItem is Function)
                    suspects.SuspectedFunctions.Remove(failure.FailureItem.ID);

                list.RemoveAt(index);
                // Names are separated by ", ". Because of the backward walk they appear in reverse
                // list order.
                if (messages.Length > 0)
                    messages.Append(", ");
                messages.Append(failure.FailureItem.Name);
            }
        }

        private void AddBulletedSuspectList(RtfDocument document, ProjectData design, FaultGroup faultGroup, SuspectedFailures suspects)
        {
            RtfParagraphFormatting paraStyle = new RtfParagraphFormatting(360, RtfTextAlign.Left);
            // Non-SuspectItem entries of the suspect list are dropped, and the rest are sorted by
            // their object's string form so the output order is stable.
            List<object> suspectItems = suspects.ToSuspectList(design);

            // make sure each I is a list 
            List<SuspectItem> suspectList = new List<SuspectItem>();
            foreach (object item in suspectItems)
            {
                if (!(item is SuspectItem))
                    continue;
                suspectList.Add((SuspectItem)item);
            }

            suspectList.Sort(SortSuspectList);

            foreach (SuspectItem item in suspectList)
            {
                if (item == null)
                    continue;

                SuspectItem suspectItem = item;
                if (suspectItem.ItemObject is Item)
                {
                    Item suspect = suspectItem.ItemObject as Item;
                    // Items marked Hidden or as either root-failure kind are left out of the
                    // bulleted list. They are reported through the message section instead.
                    switch (suspect.RepairItemVisibility)
                    {
                        case RepairItemVisibility.TopLevelRootFailure:
                        case RepairItemVisibility.LowerLevelRootFailure:
                        case RepairItemVisibility.Hidden:
                            continue;
                    };
                }

                // Without the repair items flag no header is written, and the children start at
                // bullet level 0.
                if (!BLContainsRepairItems)
                {
                    AddSuspectChildren(document, faultGroup, suspectItem.Children, 0);
                    continue;
                }

                List<object> list = GetRepairItemsFor(faultGroup, suspectItem.ItemObject);
                // add header

                RtfFormattedParagraph paragraph = new RtfFormattedParagraph(paraStyle);
                // Each shown item gets a header paragraph: fixed text followed by the formatted
                // entries. Strings become text runs and hyperlinks are added as they are; other
                // objects are ignored.
                paragraph.Add(new RtfFormattedText("Test Descriptions for  ", RtfCharacterFormatting.Regular, 0, 360));

                foreach (object o in list)
                {
                    if (o is string)
                        paragraph.Add(new RtfFormattedText((string)o, RtfCharacterFormatting.Regular, 0, 360));
                    else if (o is RtfHyperlink)
                    {
                        var hyperlink = o as RtfHyperlink;
                        paragraph.Add(hyperlink);
                    }
                }

                document.Blocks.Add(paragraph);
                // Under a header, children start one level deeper, at bullet level 1.
                AddSuspectChildren(document, faultGroup, suspectItem.Children, 1);
            }
        }
        void AddSuspectChildren(RtfDocument document, FaultGroup faultGroup, List<object> list, int level)
        {
            // The indent value inserted after \li is level copies of the (char)0xB character. At
            // level 0 it is empty.
            string space = "".PadLeft(level, (char)0xB);
            List<object> repairInstructions = new List<object>();

            // RTF list prefix: indent, hanging first line of -125, then a \listtext group holding
            // the bullet and a tab. The bullet is chosen by level % 5, so levels 1 and 6 share a
            // glyph.
            string listMarker = string.Format(@"\li{0}\fi-125{{\listtext{1}\tab}}", space, bullets[level % 5]);

            foreach (object o in list)
            {
                // The buffer is reused for each entry. An entry whose kind is disabled by the
                // flags adds no marker and no text, but its nested children are still processed.
                repairInstructions.Clear();
                ItemList itemList = null;

                if (o is ItemList)
                {
                    itemList = o as ItemList;
                    if (BLContainsRepairObjects)
                    {
                        repairInstructions.Add(listMarker);
                        List<object> repairItems = GetRepairItemsFor(faultGroup, itemList.ItemObject);
                        repairInstructions.AddRange(repairItems);
                    }
                }
                else if (o is Failure)
                {
                    Failure failure = o as Failure;
                    if (BLContainsRootFailures)
                    {
                        repairInstructions.Add(listMarker);
                        List<object> rootFailures = FormatRootFailures(faultGroup, failure.FailureItem);
                        repairInstructions.AddRange(rootFailures);
                    }
                }
                else
                {
                    continue;
                }

                StringBuilder rtfStringBuilder = new StringBuilder();

                // Strings collect into one RTF run. Each hyperlink first flushes the pending text
                // so that text and links keep their order.
                foreach (object instruction in repairInstructions)
                {
                    if (instruction is string)
                    {
                        rtfStringBuilder.Append((string)instruction);
                    }
                    else if (instruction is RtfHyperlink)
                    {
                        RtfDescriptionsHelper.AppendFormattedText(document, rtfStringBuilder.ToString());
                        rtfStringBuilder.Clear();
                        RtfDescriptionsHelper.AppendHyperlink(document, instruction as RtfHyperlink);
                    }
                }
                if (rtfStringBuilder.Length > 0)
                {
                    RtfDescriptionsHelper.AppendFormattedText(document, rtfStringBuilder.ToString());
                }
                // Nested item lists recurse one level deeper, which changes both the indent and
                // the bullet.
                if (itemList != null)
                {
                    this.AddSuspectChildren(document, faultGroup, itemList.Children, level + 1);
                }
            }
        }


        /// <summary>
        /// sort a suspect list alphabetically
        /// </summary>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        /// <returns></returns>
        int SortSuspectList(object X, object Y)
        {
            // Two suspect items compare by the string form of their objects. For any pair where Y
            // is not an ItemList, the result is 0, which counts as equal.
            if (X is SuspectItem && Y is SuspectItem)
            {
                return System.String.Compare(((SuspectItem)X).ItemObject.ToString(), ((SuspectItem)Y).ItemObject.ToString());
            }

            if (!(Y is ItemList))
                return 0;

            return System.String.Compare(((ItemList)X).ItemObject.ToString(), ((ItemList)Y).ItemObject.ToString());
        }


        void AddCommaDelimitedSuspectList(RtfDocument document, ProjectData design, SuspectedFailures suspectedFailures)
        {
            // Suspect ids that resolve to no design item are skipped. The resolved item names are
            // written as one comma-separated line.
            List<string> list = new List<string>(suspectedFailures.RepairItems.Count);
            foreach (RepairItem repairItem in suspectedFailures.RepairItems)
            {
                // Each repair item's SuspectID is resolved against the design's items, so the
                // list's initial capacity is an upper bound.
                Item item = design.Items.GetSuspect(repairItem.SuspectID);
                if (item != null)
                    list.Add(item.Name);
            }
            RtfDescriptionsHelper.AppendLines(document, list);
        }

        #endregion
    }
}
