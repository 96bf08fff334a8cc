using System;
using System.Xml;

using EVRALIX.Project.Types;
using EVRALIX.Project.Design;
using EVRALIX.Project.Maintenance;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Workbench;
using EVRALIX.DataConverters.MSWordReports;
using EVRALIX.Xml;

namespace EVRALIX.DataConverters.MSWordReports.DataFields
{
	/// <summary>
	/// Explicit data fields are used to bookmark a tag in the Word document and
	/// replace the tag content with a certain string
	/// </summary>
	internal class ExplicitDataField : DataField
	{
        #region Data Members
        /// <summary>
        /// Never null after the default constructor, although the other constructor and Import may
        /// store null.
        /// </summary>
        private string _fieldValue;
        #endregion

        #region Public Properties
        public override DataFieldSource Source
		{
			get
			{
				// Marks this field as fixed text, as opposed to template-driven data.
				return DataFieldSource.Explicit;
            } // end get
        } // end public override DataFieldSource Source

        /// <summary>
        /// The string value used to replace the tag content in the Word document
        /// </summary>
        public string FieldValue
        {
            get
            {
                return _fieldValue;
            }
            set
            {
                // UpdateRequired is raised only when the text actually changes.
                if (!string.Equals(_fieldValue, value))
                {
                    _fieldValue = value;
                    UpdateRequired = true;
                } // end if (_fieldValue != value)
            } // end  set
        } // end public string FieldValue
        #endregion

        #region Constructor
        /// <summary>
        /// Default constructor
        /// </summary>
        public ExplicitDataField()
		{
            _fieldValue = string.Empty;
        } // end ReportDataHandler.ExplicitDataField()

        /// <summary>
        /// Constructor with the overloads.
        /// </summary>
        public ExplicitDataField(string FieldValue, string Name, string PromptText)
            : base(Name, PromptText)
		{
			// Stored as given; no null check is made.
			_fieldValue = FieldValue;
        } // end ReportDataHandler.ExplicitDataField(string FieldValue, string Name, string PromptText)

        /// <summary>
        /// Constructor for explicit data clone.
        /// </summary>
        public ExplicitDataField(ExplicitDataField sourceObject)
            : base(sourceObject)
        {
            _fieldValue = sourceObject._fieldValue;
        } // end ExplicitDataField(ExplicitDataField sourceObject)
        #endregion

        #region Import
        /// <summary>
        /// Reads the field parameters from the specified XML reader.
        /// </summary>
        /// <param name="reader">Specifies the XML reader where the properties are specified.</param>
        /// <param name="Section">Specifies the XML element that identifies the attribute being read from the XML reader.</param>
        /// <returns>True if the attribute is recognized.
        /// If false then the field is assumed corrupt and the import fails.</returns>
        public override bool Import(MlReader reader, string Section)
        {
            if (base.Import(reader, Section))
            {
                return true;
            } // end if (base.Import(reader, Section))

            if (Section.Equals(LRSK.KeySection))
            {
                // Assigned directly, so a load does not raise UpdateRequired.
                _fieldValue = reader.Value(Section);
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
        protected override void WriteXmlElements(XmlWriter writer)
        {
            base.WriteXmlElements(writer);
            writer.WriteElementString(LRSK.KeySection, _fieldValue);
        } // end protected override void WriteXmlElements(XmlWriter writer)
        #endregion

        #region Compute
        /// <summary>
        /// Replaces the content of the given range with the field value.
        /// </summary>
        /// <param name="documentRange">The range inside the document whose content is to be replaced</param>
        /// <returns>True</returns>
        public override bool Accepts(ITextContent documentRange)
        {
            documentRange.Text = _fieldValue;
            return true;
        } // end public override bool Accepts
        #endregion

        #region Copy
        public override DataField Clone()
        {
            return new ExplicitDataField(this);
        } // end public override DataField Clone
        #endregion
	} // end public ReportDataHandler.ExplicitDataField
}
