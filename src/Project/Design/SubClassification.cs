/*
 * Holds one subclassification record (an id, name, description and a collection of classification
 * items) and tracks unsaved edits through UpdateRequired, which raises StateChanged. Import reads
 * the record's fields one XML element at a time, and WriteXml writes them back out under a single
 * subclassification element. Import assigns the fields directly, so loading raises no events and
 * leaves UpdateRequired unchanged. Two helper types read the StringValue and DisplayValue
 * attributes on ClassificationDefinedBy members, and map a string back to the member that carries
 * it.
 */
using System;
using System.Windows;
using System.Security.Permissions;

namespace EVRALIX.Project.Design
{
    #region Classification Supporting Classes
    internal class SubClassification : EVRALIX.Xml.IXmlReader, IDisposable, EVRALIX.Project.Text.INameChanged
    {
        private int _id;
        private string _name;
        private string _description;
        private ClassificationItemCollection _classifications;
        private bool disposedValue;
        public event EventHandler StateChanged;
        private void OnUpdateStateChanged(EventArgs e)
        {
            if (StateChanged != null) StateChanged(this, e);
        }
        public event EventHandler NameChange;
        /// <summary>
        /// Subscriptions made through the interface event are forwarded to NameChange, so both
        /// share one handler list and OnNameChanged raises them together.
        /// </summary>
        event EventHandler EVRALIX.Project.Text.INameChanged.NameChangedEvent { add { NameChange += value; } remove { NameChange -= value; } }

        private void OnNameChanged(EventArgs e)
        {
            if (NameChange != null) NameChange(this, e);
        }

        public int ID
        {
            get { return _id; }
            set
            {
                // Assigning the current value does nothing, so no change is flagged and no event
                // is raised.
                if (_id != value)
                {
                    _id = value;
                    UpdateRequired = true;
                }
            }
        }
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    // NameChange is raised before UpdateRequired is set, so name handlers still
                    // see the old UpdateRequired value.
                    OnNameChanged(EventArgs.Empty);
                    UpdateRequired = true;
                }
            }
        }


        public string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    UpdateRequired = true;
                }
            }
        }

        public ClassificationItemCollection Items
        {
            get { return _classifications; }
        }


        private bool updateRequired = false;
        public bool UpdateRequired
        {
            get { return updateRequired; }
            set
            {
                // StateChanged fires only when the flag changes, so setting it to true twice
                // raises the event once.
                if (updateRequired != value)
                {
                    updateRequired = value;
                    OnUpdateStateChanged(EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// This writes the field directly, so clearing the flag raises no StateChanged, unlike
        /// assigning UpdateRequired = false.
        /// </summary>
        public void ClearUpdateRequired() { updateRequired = false; }

        public SubClassification()
            : base()
        {
            this._id = 0;
            this._name = null;
            this._description = null;
            this._classifications = new ClassificationItemCollection();
        }


        internal SubClassification(int id, string name, string description)
        {
            this._id = id;
            this._name = name;
            this._description = description;
            this._classifications = new ClassificationItemCollection();

        }

        #region IDisposable Support
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                // Only StateChanged subscribers are detached here; NameChange handlers stay
                // attached.
                if (disposing)
                {
                    if (StateChanged != null)
                        foreach (Delegate handler in StateChanged.GetInvocationList())
                            StateChanged -= (EventHandler)handler;
                }
            }
            this.disposedValue = true;
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion


        /// <summary>
        /// The caller passes one element name per call, and a false result tells it the name was
        /// not handled. For example, "subclassid" reads an int into _id, while an unknown name
        /// reads nothing and returns false.
        /// </summary>
        public bool Import(EVRALIX.Xml.MlReader source, string elementName)
        {
            if (elementName == "subclassid")
                this._id = source.ReadElementData<int>(elementName);
            else if (elementName == "subclassname")
                this._name = source.ReadElementData<string>(elementName);
            else if (elementName == "subclassdesc")
                this._description = source.ReadElementData<string>(elementName);
            else if (elementName == "classification")
                source.ReadObjectData<ClassificationItemCollection>(this._classifications, elementName);
            else
                return false;
            return true;
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("subclassification");
            EVRALIX.Xml.MlWriter.WriteElementString(writer, "subclassname", this._name);
            EVRALIX.Xml.MlWriter.WriteElementString(writer, "subclassid", this._id);
            // An empty or null description is left out of the output, so reading it back leaves
            // _description at its constructor value.
            if (!string.IsNullOrEmpty(this._description))
                EVRALIX.Xml.MlWriter.WriteElementString(writer, "subclassdesc", this._description);
            // The item collection writes its own elements inside the open subclassification
            // element, which the following line then closes.
            this._classifications.SaveXml(writer);
            EVRALIX.Xml.MlWriter.WriteEndElement(writer);
        }
    }

    internal static class ClassificationDefinedByExtensions
    {
        public static string GetStringValue(this ClassificationDefinedBy a)
        {
            // The member's field is found by its ToString name, and an empty string is returned
            // when that field has no StringValue attribute.
            EVRALIX.Enums.StringValueAttribute[] attributes = (EVRALIX.Enums.StringValueAttribute[])a.GetType().GetField(a.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.StringValueAttribute), false);
            if ((attributes.Length == 0))
                return "";
            else
                return attributes[0].ToString();
        }
        public static string GetDisplayValue(this ClassificationDefinedBy a)
        {
            EVRALIX.Enums.DisplayValueAttribute[] attributes = (EVRALIX.Enums.DisplayValueAttribute[])a.GetType().GetField(a.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.DisplayValueAttribute), false);
            if ((attributes.Length == 0))
                return "";
            else
                return attributes[0].ToString();
        }
    }
    #endregion
    internal class ClassificationDefinedByClass
    {
        public static bool TryGetByStringValue(string source, out ClassificationDefinedBy result)
        {
            // All enum members are scanned in order and the first match wins. Because
            // GetStringValue returns an empty string for members without the attribute, an empty
            // source matches the first such member. When nothing matches, result is the enum
            // default and false is returned.
            foreach (ClassificationDefinedBy enumValue in Enum.GetValues(typeof(ClassificationDefinedBy)))
            {
                if (enumValue.GetStringValue() == source)
                {
                    result = enumValue;
                    return true;
                }
            }
            result = default(ClassificationDefinedBy);
            return false;
        }
    }

}
