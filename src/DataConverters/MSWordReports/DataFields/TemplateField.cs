using System;
using System.Collections.Generic;
using System.Xml;

using EVRALIX.Project.Types;
using EVRALIX.Project.Design;
using EVRALIX.Project.Maintenance;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Views;
using EVRALIX.Reports;
using EVRALIX.Xml;


namespace EVRALIX.DataConverters.MSWordReports.DataFields
{
    /// <summary>
    /// Picks which template choice applies to a given object. _list and _value are only ever set in
    /// the constructor, so a new collection starts with no choices and a null selector.
    /// </summary>
    class TemplateChoiceCollection
    {
        #region Data Members
        private List<TemplateChoice> _list;
        private string _value;
        #endregion

        #region Public Properties
        /// <summary>
        /// The setter discards the assigned value, so ValueSelector keeps whatever _value already
        /// holds.
        /// </summary>
        public string ValueSelector
        {
            get
            {
                return _value;
            }
            set
            {
            }
        } // end publuc string ValueSelector
        #endregion

        #region Constructor
        public TemplateChoiceCollection()
        {
            _list = new List<TemplateChoice>();
        } // end ReportDataHandler.TemplateChoiceCollection()
        #endregion

        #region Helpers
        /// <summary>
        /// Returns null when the object does not match the template type, when no choice fits, or
        /// for an End step. Within a branch the first matching choice in list order wins.
        /// </summary>
        public TemplateChoice FindChoice(TemplateType TemplateType, object TemplateObject)
        {
            TemplateChoice retval = null;

            switch (TemplateType)
            {
                case TemplateType.ItemTemplate:
                    {
                        Item TemplateItem = TemplateObject as Item;
                        if (TemplateItem != null)
                        {
                            // The attribute named by the selector supplies the value that is
                            // matched. A missing attribute means no choice is found.
                            Attr itemAttr = TemplateItem.Attributes.FindByName(_value);
                            if (itemAttr != null)
                            {
                                string valueString = itemAttr.ToString();
                                foreach (TemplateChoice tc in _list)
                                {
                                    if (tc.ChoiceType == ChoiceTemplateType.ItemReferenceType)
                                    {
                                        // The comparison is ordinal and case-sensitive, so "A"
                                        // does not match "a".
                                        if (string.Equals(tc.Value, valueString))
                                        {
                                            retval = tc;
                                            break;
                                        }
                                    } // end if (tc.ChoiceType == ChoiceTemplateType.ItemReferenceType)
                                } // end foreach (TemplateChoice tc in _list)
                            } // end if (itemAttr != null)
                        } // end if (ItemObject != null)
                        break;
                    } // end case ProjectTemplateType.ItemReference

                case TemplateType.IsolationStepsTemplate:
                    {
                        AbstractStep TemplateStep = TemplateObject as AbstractStep;
                        if (TemplateStep != null)
                        {
                            ExecutionType et = TemplateStep.Execution.ExecutionKind;
                            switch (et)
                            {
                                // Test steps take the first TestType choice, without regard to its
                                // Value.
                                case ExecutionType.Test:
                                    {
                                        foreach (TemplateChoice tc in _list)
                                        {
                                            if (tc.ChoiceType == ChoiceTemplateType.TestType)
                                            {
                                                retval = tc;
                                                break;
                                            }
                                        } // end foreach (TemplateChoice tc in _list)
                                        break;
                                    }

                                // Diagnostic and maintenance procedures share one rule: the first
                                // ElementType choice is used.
                                case ExecutionType.DiagnosticProcedure:
                                    {
                                        foreach (TemplateChoice tc in _list)
                                        {
                                            if (tc.ChoiceType == ChoiceTemplateType.ElementType)
                                            {
                                                retval = tc;
                                                break;
                                            }
                                        } // end foreach (TemplateChoice tc in _list)
                                        break;
                                    } // end case ExecutionType.DiagnosticProcedure

                                case ExecutionType.MaintenanceProcedure:
                                    {
                                        foreach (TemplateChoice tc in _list)
                                        {
                                            if (tc.ChoiceType == ChoiceTemplateType.ElementType)
                                            {
                                                retval = tc;
                                                break;
                                            }
                                        } // end foreach (TemplateChoice tc in _list)
                                        break;
                                    } // end case ExecutionType.MaintenanceProcedure

                                // End steps never get a choice, and any other execution kind falls
                                // through with null as well.
                                case ExecutionType.End:
                                    {
                                        break;
                                    } // end case ExecutionType.End
                            } // end switch (et)
                        } // end if (ItemObject != null)
                        break;
                    } // end case TemplateType.IsolationStepsTemplate
            } // end switch (TemplateType)
            return retval;
        } // end TemplateChoice ReportDataHandler.TemplateChoiceCollection.FindChoice(TemplateType TemplateType, object TemplateObject)
        #endregion
    } // end internal class ReportDataHandler.TemplateChoiceCollection

    /// <summary>
    /// Defines a field in the template document. The template document, referenced in the Filename data member,
    /// is opened and its named items are filled by the child fields for every selected step; the filled
    /// template is then copied to the end of the report document.
    /// </summary>
	public class TemplateField : DataField
	{
        #region Data Members
        private string _filename;
        private TemplateType _templateType;
        private DataSelection _dataSelection;
        #endregion

        #region Public Properties
        /// <summary>
        /// Marks this field as template-driven, so it is told apart from explicit fields.
        /// </summary>
        public override DataFieldSource Source
		{
			get
			{
                return DataFieldSource.TemplateField;
			}
        } // end public override DataFieldSource Source

        /// <summary>
        /// The name of the template document.
        /// </summary>
        public string Filename
        {
            get
            {
                return _filename;
            } // end  get
            // UpdateRequired is raised only on a real change, so assigning the same name again
            // does not mark the field dirty.
            set
            {
                if (!string.Equals(_filename, value))
                {
                    _filename = value;
                    UpdateRequired = true;
                } // end if (!_filename.Equals(value))
            } // end set
        } // end public string Filename

        /// <summary>
        /// The template type for the template document
        /// </summary>
        public TemplateType TemplateType
        {
            get
            {
                return _templateType;
            } // end get
            set
            {
                if (_templateType != value)
                {
                    _templateType = value;
                    UpdateRequired = true;
                } // end if (_templateType != value)
            } // end set
        } // end public TemplateType TemplateType

        /// <summary>
        /// Selects the type of data to be used for computing
        /// </summary>
        public DataSelection DataSelection
        {
            get
            {
                return _dataSelection;
            } // end get
            set
            {
                if (_dataSelection != value)
                {
                    _dataSelection = value;
                    UpdateRequired = true;
                } // end if (_dataSelection != value)
            } // end set
        } // end public DataSelection DataSelection
        #endregion

        #region Constructor
        /// <summary>
        /// A new field has no template, an Unknown type and no data selection, so Accepts does
        /// nothing until TemplateType is set.
        /// </summary>
        public TemplateField()
		{
            _filename = string.Empty;
            _templateType = TemplateType.Unknown;
            _dataSelection = DataSelection.None;
            Parent = null;
        } // end ReportDataHandler.TemplateField()

        /// <summary>
        /// The copy takes the file name and type but resets DataSelection to None. Child fields are
        /// deep-cloned, so edits to the copy do not reach the source.
        /// </summary>
        public TemplateField(TemplateField sourceObject) : base(sourceObject)
        {
            _filename = sourceObject._filename;
            _templateType = sourceObject._templateType;
            _dataSelection = DataSelection.None;

            foreach (DataField df in sourceObject.Fields)
            {
                Fields.AddField(df.Clone());
            } // end foreach (DataField df in sourceObject.Fields)

            Parent = null;
        } // end TemplateField(TemplateField sourceObject)
        #endregion

        #region Import
        /// <summary>
        /// Returns true when the base class or this class recognises the section. False tells the
        /// reader that the element is unknown.
        /// </summary>
        public override bool Import(MlReader reader, string Section)
        {
            if (base.Import(reader, Section))
            {
                return true;
            } // end if (base.Import(reader, Section))

            if (Section.Equals(LRSK.KeySection))
            {
                // The file name is assigned straight to the field, so a load does not raise
                // UpdateRequired. The type and selection below go through their setters and may
                // raise it.
                _filename = reader.Value(Section);
            }
            else if (Section.Equals(LRSK.TemplateType))
            {
                TemplateType tt;
                // Text that cannot be parsed leaves the current value unchanged instead of failing
                // the import.
                if (TemplateTypeClass.TryParse(reader.Value(Section), out tt))
                    TemplateType = tt;
            }
            else if (Section.Equals(LRSK._DataSelection))
            {
                DataSelection ct;
                if (DataSelectionClass.TryParse(reader.Value(Section), out ct))
                    DataSelection = ct;
            }
            else if (Section.Equals(LRSK._CollectionFields))
            {
                reader.ReadObjectData(Fields, Section);
            }
            else
            {
                // anything that fails here should result in a break 
                return false;
            } // end if (Section.Equals(LRSK.KeySection))
            return true;
        } // end public override bool Import
        #endregion

        #region Serialization
        /// <summary>
        /// Only the file name, the type and the child fields are written. DataSelection is not, so
        /// it does not survive a save and load.
        /// </summary>
        protected override void WriteXmlElements(XmlWriter writer)
        {
            base.WriteXmlElements(writer);
            writer.WriteElementString(LRSK.KeySection, _filename);
            writer.WriteElementString(LRSK.TemplateType, TemplateTypeClass.GetStringValue(_templateType));
            Fields.WriteXml(writer);
        } // end protected override void WriteXmlElements(XmlWriter writer)
        #endregion

        #region Compute
        /// <summary>
        /// Always returns false. Its work is the side effect of pasting one filled template per
        /// step that follows the parent's step.
        /// </summary>
        public override bool Accepts(ITextContent documentRange)
        {
            if (Diagnostic == null) return false;
            if (Diagnostic.Design == null) return false;
            TemplateType TemplateType = this.TemplateType;
            List<AbstractStep> StepList;
            switch (TemplateType)
            {
                case TemplateType.IsolationStepsTemplate:
                    {
                        // A missing parent, or a parent object that is not a step, gives an empty
                        // list, so only the trailing paragraph is added.
                        AbstractStep TemplateStep = Parent != null ? Parent.TemplateObject as AbstractStep : null;
                        StepList = new List<AbstractStep>();
                        AddChildSteps(StepList, TemplateStep);
                        foreach (AbstractStep absStep in StepList)
                        {
                            // TemplateObject is set before each fill so that child fields see the
                            // current step.
                            TemplateObject = absStep;
                            FillDataForSelectionItem(documentRange);
                        } // end foreach (AbstractStep absStep in StepList)
                        // One paragraph is added after all the steps, not one after each step.
                        documentRange.InsertParagraphAfter();
                        break;
                    } // end case TemplateType.IsolationStepsTemplate
            } // end switch (TemplateType)
            return false;
        } // end public override bool Accepts

        /// <summary>
        /// Depth-first walk: each fail branch comes with its descendants, then the pass step with
        /// its descendants. A step reached by two paths is listed twice. A cycle among the steps
        /// would recurse without end.
        /// </summary>
        void AddChildSteps(List<AbstractStep> steps, AbstractStep step)
        {
            if (step != null)
            {
                if (steps == null) return;

                foreach (AbstractStep NextFail in step.NextFailSteps)
                {
                    steps.Add(NextFail);
                    AddChildSteps(steps, NextFail);
                } // end foreach (AbstractStep NextFail in step.NextFailSteps)
                if (step.NextPassStep != null)
                {
                    steps.Add(step.NextPassStep);
                    AddChildSteps(steps, step.NextPassStep);
                } // end if (step.NextPassStep != null)
            } // end if (step != null)
        } // end AddChildSteps::void AddChildSteps(List<AbstractStep> steps, AbstractStep step)

        /// <summary>
        /// Opens the template, fills its named items from the child fields, copies the result to
        /// the end of the report and closes the template without saving. Any missing prerequisite
        /// makes it a silent no-op.
        /// </summary>
        void FillDataForSelectionItem(ITextContent documentRange)
        {
            if (documentRange == null) return;
            if (Diagnostic == null) return;
            if (Diagnostic.Design == null) return;
            if (String.IsNullOrEmpty(Filename)) return;

            RangeSection owner = documentRange.Owner;

            if (owner == null) return;
            object missing = System.Type.Missing;
            object fileName = Filename;
            object readOnly = false;
            object revert = true;
            IItemCollection2 documents = owner.Items;
            // Missing stands for each optional COM argument that is left out. The template is
            // opened again for every step.
            FieldCollection templateDocument = documents.Open(ref fileName, ref missing, ref readOnly, ref missing, ref missing,
                ref missing, ref revert, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing,
                ref missing, ref missing, ref missing);
            if (templateDocument == null)
                return;
            ITextContent FoundRange = null;
            string ItemReference;
            // fills the named items of the template with the field values
            foreach (INamedItem fr in templateDocument.Container)
            {
                ItemReference = fr.Name;
                foreach (DataField df in Fields)
                {
                    // Names match only by exact, case-sensitive comparison. The first child field
                    // with the name fills it, and items with no matching field are left as they
                    // are.
                    if (!String.Compare(ItemReference, df.Name).Equals(0)) continue;
                    FoundRange = fr.Container;
                    df.Accepts(FoundRange);
                    break;
                } // end foreach (DataField df in Fields)
            } // end foreach (INamedItem fr in templateDocument.Container)
            // Only the last filled item gets a paragraph after it.
            if (FoundRange != null)
            {
                FoundRange.InsertParagraphAfter();
            } // end if (FoundRange != null)

            // copies the filled template to the end of the report document
            object start = System.Type.Missing;
            object end = System.Type.Missing;
            ((IDocumentItem)templateDocument).Find(ref start, ref end).Commit();
            documentRange.Root.Refresh();
            ITextBody body = owner.Body;
            object direction = System.Type.Missing;
            // The report body is collapsed and moved to the end of the story, so the paste appends
            // the template rather than replacing content.
            body.Collapse(ref direction);
            object unit = LevelKind.wdStory;
            object extend = ToggleState2.wdMove;
            body.Compare(ref unit, ref extend);
            body.Paste();
            // The template closes without saving, so the file on disk keeps its bookmarks for the
            // next step.
            object saveChanges = ResultCode.wdDoNotSaveChanges;
            object originalFormat = System.Type.Missing;
            object routeDocument = System.Type.Missing;
            ((IDocumentItem)templateDocument).Update(ref saveChanges, ref originalFormat, ref routeDocument);
        } // end void FillDataForSelectionItem
        #endregion

        #region Copy
        public override DataField Clone()
        {
            return new TemplateField(this);
        } // end public override DataField Clone
        #endregion
    } // end public ReportDataHandler.TemplateField
}
