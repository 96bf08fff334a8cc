using EVRALIX.Enums;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace EVRALIX.DataConverters.MSWordReports
{
    static class DataSelectionClass
    {
        /// <summary>
        /// Retrieves the enum item name associated with the StringValueAttribute associated 
        /// with this enum item.
        /// </summary>
        /// <param name="a">The enum item.</param>
        /// <returns>The enum item name, if an associated StringValueAttribute was found; 
        /// otherwise an empty string.</returns>
        public static string GetStringValue(this DataSelection a)
        {
            // GetField looks up the enum member by its name, so a value that is not a named member
            // (such as the -1 returned by a failed TryParse) gives null here and throws. Only the
            // first matching attribute is used.
            foreach (StringValueAttribute attribute in a.GetType().GetField(a.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false))
            {
                return attribute.Value;
            }
            return String.Empty;
        }
        public static string GetDisplayValue(this DataSelection a)
        {
            foreach (DisplayValueAttribute attribute in a.GetType().GetField(a.ToString()).GetCustomAttributes(typeof(DisplayValueAttribute), false))
            {
                return attribute.Name;
            }
            return String.Empty;
        }

        public static bool TryParse(string name, out DataSelection status)
        {
            // Members are compared by their stored string, not by their enum name, and the first
            // match wins. A member with no StringValueAttribute compares as an empty string, so
            // passing an empty name can match it.
            foreach (DataSelection astatus in typeof(DataSelection).GetEnumValues())
            {
                if (astatus.GetStringValue() == name)
                {
                    status = astatus;
                    return true;
                }
            }
            // On failure the out value is -1, which is not meant to be used; callers should check
            // the return value first.
            status = (DataSelection)(-1);
            return false;
        }
    }
    static class TemplateTypeClass
    {
        /// <summary>
        /// Retrieves the enum item name associated with the StringValueAttribute associated 
        /// with this enum item.
        /// </summary>
        /// <param name="a">The enum item.</param>
        /// <returns>The enum item name, if an associated StringValueAttribute was found; 
        /// otherwise an empty string.</returns>
        public static string GetStringValue(this TemplateType a)
        {
            foreach (StringValueAttribute attribute in a.GetType().GetField(a.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false))
            {
                return attribute.Value;
            }
            return String.Empty;
        }
        public static string GetDisplayValue(this TemplateType a)
        {
            foreach (DisplayValueAttribute attribute in a.GetType().GetField(a.ToString()).GetCustomAttributes(typeof(DisplayValueAttribute), false))
            {
                return attribute.Name;
            }
            return String.Empty;
        }

        public static bool TryParse(string name, out TemplateType status)
        {
            foreach (TemplateType astatus in typeof(TemplateType).GetEnumValues())
            {
                if (astatus.GetStringValue() == name)
                {
                    status = astatus;
                    return true;
                }
            }
            // As with DataSelection, -1 is only a placeholder for the out parameter when no stored
            // string matches.
            status = (TemplateType)(-1);
            return false;
        }
    }
    public class TRDDefinition : EVRALIX.Xml.IXmlReader, IDisposable
    {
        #region private members
        private string _name;
        private string _description;
        private string _filename;
        private bool _updateRequired;
        #endregion
        #region public properties
        /// <summary>
        /// The ID of the definition
        /// </summary>
        public int ID
        {
            get;
            private set;
        }
        /// <summary>
        /// The name of the definition
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Setting the same name again changes nothing and raises no events; only a real
                // change marks the definition dirty and fires NameChanged2.
                if (_name != value)
                {
                    _name = value;
                    this.UpdateRequired = true;
                    this.OnNameChanged();
                }
            }
        }   // name
        public event EventHandler NameChanged2;
        protected void OnNameChanged()
        {
            if (this.NameChanged2 != null)
            {
                this.NameChanged2(this, System.EventArgs.Empty);
            }
        }
        /// <summary>
        /// The description of the definition.
        /// </summary>
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                // As with Name, an unchanged description does not mark the definition dirty. No
                // event other than UpdateStateChanged3 announces a description change.
                if (_description != value)
                {
                    _description = value;
                    this.UpdateRequired = true;
                }
            }
        }   // description
        /// <summary>
        /// all the commands to perform the data stuff correctly
        /// </summary>
        public EVRALIX.DataConverters.MSWordReports.DataFields.ScriptItemCollection Script
        {
            get;
            private set;
        }
        /// <summary>
        /// all the output fields to apply parameters to
        /// </summary>
        public DataFieldCollection Fields
        {
            get;
            private set;
        }   // fields
        public bool UpdateRequired
        {
            get
            {
                return _updateRequired;
            }
            set
            {
                // The event is raised on every assignment, even when the value is unchanged, so
                // listeners may see repeated notifications with the same state.
                _updateRequired = value;
                this.OnUpdateStateChanged(System.EventArgs.Empty);
            }
        }
        public event EventHandler UpdateStateChanged3;
        private void OnUpdateStateChanged(EventArgs e)
        {
            if (UpdateStateChanged3 != null)
            {
                UpdateStateChanged3(this, e);
            }
        }
        #endregion
        /// <summary>
        /// Sets the current state to not updating.
        /// </summary>
        public void Reset()
        {
            // The field is set directly so that UpdateStateChanged3 is not raised when clearing
            // the dirty state; setting UpdateRequired to false would notify listeners.
            this._updateRequired = false;

            this.Script.RefreshItems();
            this.Fields.RefreshFields();
        }
        /// <summary>
        /// reads in the data for a trd file from the xml reader
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="pathName"></param>
        /// <returns></returns>
        public bool Import(EVRALIX.Xml.MlReader reader, string pathName)
        {
            // Import is called once per recognised path; returning false tells the reader the
            // element was not consumed. Name and description are set through the fields, so
            // loading never raises NameChanged2 or marks the definition as needing an update.
            if (pathName.Equals(EVRALIX.DataConverters.Strings.TemplateDataDefinitionRoot))   // name
            {
                this._name = reader.ReadText(pathName);
            }
            else if (pathName.Equals(EVRALIX.DataConverters.Strings.TemplateDataDefinitionDescription))
            {
                _description = reader.ReadText(pathName);
            }
            else if (pathName.Equals(EVRALIX.DataConverters.Strings.TemplateDataDefinitionScript))
            {
                reader.ReadObjectData(this.Script, pathName);
            }
            else if (pathName.Equals(EVRALIX.DataConverters.Strings.TemplateDataDefinitionFields))
            {
                reader.ReadObjectData(this.Fields, pathName);
            }
            else // invalid path
            {
                return false;
            }
            return true;
        }   // Import
        /// <summary>
        /// writes the state of the parameters
        /// </summary>
        /// <param name="writer"></param>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            // The element order written here is script, name, fields, then description. Import
            // matches by path rather than position, so reading back does not depend on this order.
            writer.WriteStartElement(EVRALIX.DataConverters.Strings.TemplateDataDefinition);

            Script.WriteXml(writer);

            writer.WriteElementString(EVRALIX.DataConverters.Strings.TemplateDataDefinitionRoot, _name);

            Fields.WriteXml(writer);

            writer.WriteElementString(EVRALIX.DataConverters.Strings.TemplateDataDefinitionDescription, _description);

            writer.WriteEndElement();
        }
        public TRDDefinition()
        {
            // An ID of -1 marks a definition made from scratch rather than one created through the
            // copy constructor with a given id.
            ID = -1;
            this.Fields = new DataFieldCollection();
            this.Script = new EVRALIX.DataConverters.MSWordReports.DataFields.ScriptItemCollection();
            this._name = String.Empty;
            this._description = String.Empty;
        }   // TemplateDataDefinition constructor
        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="orig"></param>
        public TRDDefinition(int id, string name, string description, TRDDefinition orig)
        {
            this.ID = id;
            // In this constructor name and description are taken as given, so unlike the default
            // constructor they may be null; WriteXml then writes whatever these fields hold.
            this._name = name;
            this.Fields = new DataFieldCollection();
            this.Script = new EVRALIX.DataConverters.MSWordReports.DataFields.ScriptItemCollection();
            // copy the orig data into this one
            if (orig != null)
            {
                // Script items are added as the same instances held by orig, while fields are
                // cloned, so a later change to a script item is seen by both definitions.
                using (var items = orig.Script.GetItemEnumerator())
                {
                    while (items.MoveNext())
                    {
                        this.Script.AddItem(items.Current);
                    }
                }
                // and the fields
                using (var fields = orig.Fields.Enumerate())
                {
                    while (fields.MoveNext())
                    {
                        this.Fields.AddField(fields.Current.Clone());
                    }
                }
            }
            this._description = description;
        }
        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            // Disposal only records that it happened; this class releases nothing and never checks
            // the flag elsewhere.
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
        /// <summary>
        /// Creates and configures a save file dialog (SaveFileDialog) for the template file.
        /// </summary>
        public void ConfigureSaveDialog()
        {
            // The dialog is configured but never shown or returned, and _filename is never
            // assigned in this class, so FileName starts as null.
            SaveFileDialog dlg = new SaveFileDialog();
            // configure extension-specific behavior
            dlg.ValidateNames = true;
            dlg.CheckPathExists = true;
            dlg.OverwritePrompt = true;
            dlg.AddExtension = true;
            dlg.RestoreDirectory = false;
            dlg.Filter = EVRALIX.DataConverters.Strings.TemplateFileDialogFilter;
            dlg.FileName = _filename;
            dlg.Title = EVRALIX.DataConverters.Strings.TemplateWordFileDialogTitle;
            dlg.FilterIndex = 0;
        }   // ConfigureSaveDialog
        public void DoNothing()
        {
        }
        /// <summary>
        /// performs the data export
        /// </summary>
        public void AttachToProject(EVRALIX.Project.ProjectData project)
        {
            // The scripts run against the project when this is called; nothing here checks the
            // dirty state or resets it afterwards.
            TRDScriptingFactory.RunScripts(this, project);
        }
    }   // TemplateDataDefinition
}
