using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EVRALIX.Project;

namespace EVRALIX.DataConverters.MSWordReports.DataFields
{
    class FormattedTextField : DataField
    {
        #region Private Member Variables

        private string _format;

        #endregion // Private Member Variables


        #region Constructors

        public FormattedTextField()
        {
            _format = string.Empty;
            SavedFields = new DataFieldCollection();
            Parent = null;
        }

        public FormattedTextField(string name, string text, string format)
            : base(name, text)
        {
            _format = format;
            SavedFields = new DataFieldCollection();
            Parent = null;
        }

        /// <summary>
        /// Copy constructor.
        /// 
        /// Ensures that all child elements are deep copied.
        /// </summary>
        /// <param name="ff"></param>
        public FormattedTextField(FormattedTextField ff)
            : base(ff)
        {
            _format = ff._format;
            SavedFields = new DataFieldCollection();
            using (IEnumerator<DataField> fields = ff.Fields.Enumerate())
            {
                while (fields.MoveNext())
                    Fields.AddField(fields.Current.Clone());
            }
        }
        #endregion // Constructors

        #region Clone
        public override DataField Clone()
        {
            return new FormattedTextField(this);
        }
        #endregion //Clone


        #region Public Properties

        /// <summary>
        /// Setting a different format makes the field list match the placeholders in order.
        /// Position i holds the field named by the i-th placeholder. A displaced field is kept in
        /// SavedFields so it can be restored by name later. A name found in neither list gets an
        /// empty undefined field. An unclosed placeholder stops the scan.
        /// </summary>
        public string Format
        {
            get { return _format; }
            set
            {
                if (_format == value)
                    return; // nothing to change

                _format = value;

                // the format determines which data fields are needed, the field needs to be updated
                DataField f;

                int nameStart = _format.IndexOf(TextExtractField.BeginSubstitutionCharacter);
                int substitutionFound = 0;
                while (nameStart != -1)
                {
                    int nameEnd = _format.IndexOf(TextExtractField.EndSubstitutionCharacter, nameStart);
                    if (nameEnd == -1)
                        // there is a problem with the cache file
                        break;

                    // decode the name
                    string name = _format.Substring(nameStart + 1, nameEnd - nameStart - 1);

                    // check to see if we already have a substitution field
                    if (substitutionFound < this.Fields.Count)
                    {
                        f = this.Fields[substitutionFound];

                        // check to see if we need access the data value
                        if (f.Name != name)
                        {
                            // The field at this position belongs to another placeholder. It is
                            // parked in SavedFields, and the field for this name takes its place.
                            this.Fields.ReplaceField(f);

                            // remove from collections
                            DataField e = this.SavedFields.RemoveByName(name);
                            if (e != null)
                            {
                                this.Fields.AddField(e);
                            }
                            else
                            {
                                e = new ExplicitDataField(Strings.UndefinedName, name, string.Empty);
                                this.Fields.AddField(e);

                            }
                            this.SavedFields.AddField(f);
                        }
                    }
                    else
                    {

                        // see if we have missed the field
                        DataField e = this.SavedFields.RemoveByName(name);
                        if (e != null)
                        {
                            this.Fields.AddField(e);
                        }
                        else
                        {
                            e = new ExplicitDataField(Strings.UndefinedName, name, string.Empty);
                            this.Fields.AddField(e);
                        }
                    }
                    // Fields beyond the last placeholder are not removed, so Fields can hold more
                    // entries than the format has placeholders.
                    substitutionFound++;
                    nameStart = _format.IndexOf(TextExtractField.BeginSubstitutionCharacter, nameEnd + 1);
                }
                UpdateRequired = true;                

            }
        }

        public DataFieldCollection SavedFields
        {
            get;
            private set;
        }
        #endregion // Public Properties


        #region DataField interface implementation

        public override DataFieldSource Source
        {
            get { return DataFieldSource.FormattedTextField; }
        }
        #endregion // DataField interface implementation


        #region ITextContent Members
        /// <summary>
        /// Runs the same field alignment as the Format setter, then writes the format to the target
        /// with each placeholder replaced by the text its field writes into the target, and always
        /// returns true. An unclosed placeholder and the rest of the format are copied as they are.
        /// </summary>
        public override bool Accepts(ITextContent target)
        {
            // make a copy of the format description
            string working = _format;
            int substitutionFound = 0;
            int currentPosition = 0;

            StringBuilder s = new StringBuilder();

            int nameStart = working.IndexOf(TextExtractField.BeginSubstitutionCharacter);
            while (nameStart != -1)
            {
                int nameEnd = working.IndexOf(TextExtractField.EndSubstitutionCharacter, nameStart);
                if (nameEnd == -1)
                {
                    // should just copy to the end of the string
                    if (currentPosition <= working.Length)
                        s.Append(working.Substring(currentPosition));
                    break;
                }

                // copy the text before the placeholder
                s.Append(working, currentPosition, nameStart - currentPosition);

                // decode the name
                string name = working.Substring(nameStart + 1, nameEnd - nameStart - 1);

                // check to see if we already have a substitution field
                if (substitutionFound < this.Fields.Count)
                {
                    DataField f = this.Fields[substitutionFound];

                    // check to see if we need access the data value
                    if (f.Name != name)
                    {
                        this.Fields.ReplaceField(f);

                        // remove from collections
                        DataField e = this.SavedFields.RemoveByName(name);
                        if (e != null)
                        {
                            this.Fields.AddField(e);
                        }
                        else
                        {
                            // check to see if the saved fields is mplenished
                            e = new ExplicitDataField(Strings.UndefinedName, name, string.Empty);
                            this.Fields.AddField(e);
                        }
                        this.SavedFields.AddField(f);
                    }
                }
                else
                {

                    // see if we have missed the field
                    DataField e = this.SavedFields.RemoveByName(name);
                    if (e != null)
                    {
                        this.Fields.AddField(e);
                    }
                    else
                    {
                        e = new ExplicitDataField(Strings.UndefinedName, name, string.Empty);
                        this.Fields.AddField(e);
                    }
                }

                // substitute the field's text
                if (this.Fields.FindByName(name).Accepts(target))
                    s.Append(target.Text);

                substitutionFound++;
                currentPosition = nameEnd + 1;
                nameStart = working.IndexOf(TextExtractField.BeginSubstitutionCharacter, nameEnd + 1);
            }
            // copy the text after the last placeholder
            if (nameStart == -1)
                s.Append(working.Substring(currentPosition));
            target.Text = s.ToString();
            return true;
        }
        #endregion
    }
}
