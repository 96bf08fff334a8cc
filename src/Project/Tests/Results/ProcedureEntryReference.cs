/*
 * Holds the settings for a procedure-entry fault-code result reference: texts for the code name,
 * code description, button and form title, two flags, and an optional secondary assignment rule.
 * The property setters raise UpdateRequired only on a real change. Import fills the fields
 * directly from XML elements after the base class has had first claim on each element name.
 * WriteXmlValues emits the base values followed by this class's own, and both constructors seed
 * the defaults through InitializeLocalVariables before any import runs.
 */
using EVRALIX.Xml;
using System.Xml;

namespace EVRALIX.Project.Tests.Results
{
    public class ProcedureEntryReference : FaultCodesReference
    {
        private string _codeName;
        private string _codeDescription;
        private string _buttonText;
        private string _formTitle;
        private bool _displayTestName;
        private bool _promptToLoad;

        /// <summary>
        /// Stays null until Import meets one of its two elements, and setting it does not touch
        /// UpdateRequired.
        /// </summary>
        public ProcedureEntryReference.SecondaryAssignmentRule SecondaryAssignment
        {
            get;
            set;
        }

        public override TestResultsType ResultsType
        {
            get
            {
                return TestResultsType.ProcedureEntry;
            }
        }

        public string CodeName
        {
            get
            {
                return this._codeName;
            }
            set
            {
                // Uses string inequality, so null and an empty string count as different and
                // either change sets UpdateRequired. Assigning the current text leaves the flag
                // untouched; the other string setters follow the same rule.
                int changed;
                if (!(this._codeName != value))
                {
                    changed = 0;
                }
                else
                {
                    changed = 1;
                }
                if (changed == 0)
                    return;
                this._codeName = value;
                this.UpdateRequired = true;
            }
        }

        public string CodeDescription
        {
            get
            {
                return this._codeDescription;
            }
            set
            {
                int changed;
                if (!(this._codeDescription != value))
                {
                    changed = 0;
                }
                else
                {
                    changed = 1;
                }
                if (changed == 0)
                    return;
                this._codeDescription = value;
                this.UpdateRequired = true;
            }
        }

        public string ButtonText
        {
            get
            {
                return this._buttonText;
            }
            set
            {
                int changed;
                if (!(this._buttonText != value))
                {
                    changed = 0;
                }
                else
                {
                    changed = 1;
                }
                if (changed == 0)
                    return;
                this._buttonText = value;
                this.UpdateRequired = true;
            }
        }

        public string FormTitle
        {
            get
            {
                return this._formTitle;
            }
            set
            {
                int changed;
                if (!(this._formTitle != value))
                {
                    changed = 0;
                }
                else
                {
                    changed = 1;
                }
                if (changed == 0)
                    return;
                this._formTitle = value;
                this.UpdateRequired = true;
            }
        }

        public bool DisplayTestName
        {
            get
            {
                return this._displayTestName;
            }
            set
            {
                // Booleans compare directly, and only a real flip raises UpdateRequired.
                if (this._displayTestName == value)
                    return;
                this._displayTestName = value;
                this.UpdateRequired = true;
            }
        }

        public bool PromptToLoad
        {
            get
            {
                return this._promptToLoad;
            }
            set
            {
                if (this._promptToLoad == value)
                    return;
                this._promptToLoad = value;
                this.UpdateRequired = true;
            }
        }

        public ProcedureEntryReference()
        {
            this.InitializeLocalVariables();
        }

        /// <summary>
        /// Builds from an existing reference via the base constructor. InitializeLocalVariables
        /// then resets this class's fields and sets the inherited _unselectedCodes to false, so
        /// none of those values carry over from oldreference.
        /// </summary>
        internal ProcedureEntryReference(TestResultsReference oldreference)
          : base(oldreference)
        {
            this.InitializeLocalVariables();
        }

        /// <summary>
        /// Sets defaults from resolved resource strings and clears both flags. It writes the fields
        /// directly, so UpdateRequired is not raised.
        /// </summary>
        private void InitializeLocalVariables()
        {
            this._displayTestName = false;
            this._promptToLoad = false;
            this._unselectedCodes = false;
            this._codeName = StringResolver.GetString(80929);
            this._codeDescription = StringResolver.GetString(77938);
            this._buttonText = StringResolver.GetString(81172);
            this._formTitle = StringResolver.GetString(81507);
            this.SecondaryAssignment = null;
        }

        /// <summary>
        /// Returns true when qName was consumed, either by the base class or by one of the branches
        /// here, and false otherwise. Fields are assigned directly rather than through the setters,
        /// so importing does not raise UpdateRequired.
        /// </summary>
        public override bool Import(MlReader xmlClass, string qName)
        {
            if (base.Import(xmlClass, qName))
                return true;
            if (string.Equals(qName, StringResolver.GetString(67747)))
            {
                this._displayTestName = xmlClass.ReadBooleanData(qName);
            }
            else if (string.Equals(qName, StringResolver.GetString(67787)))
            {
                // The two rule elements may arrive in either order. Whichever comes first creates
                // the rule through the matching constructor, and the other only updates its own
                // member. Example: the boolean element with true first gives Required true and
                // Priority -1, and a later integer 3 sets Priority to 3 while keeping Required.
                if (this.SecondaryAssignment != null)
                    this.SecondaryAssignment.Required = xmlClass.ReadBooleanData(qName);
                else
                    this.SecondaryAssignment = new ProcedureEntryReference.SecondaryAssignmentRule(xmlClass.ReadBooleanData(qName));
            }
            else if (string.Equals(qName, StringResolver.GetString(66708)))
            {
                this._promptToLoad = xmlClass.ReadBooleanData(qName);
            }
            else if (string.Equals(qName, StringResolver.GetString(66797)))
            {
                // Mirror of the boolean branch: if this element comes first, Required starts as
                // false.
                if (this.SecondaryAssignment != null)
                    this.SecondaryAssignment.Priority = XmlIntReader.ReadInt32(xmlClass, qName);
                else
                    this.SecondaryAssignment = new ProcedureEntryReference.SecondaryAssignmentRule(XmlIntReader.ReadInt32(xmlClass, qName));
            }
            else if (string.Equals(qName, StringResolver.GetString(67511)))
            {
                this._codeName = xmlClass.ReadStringData(qName);
            }
            else if (string.Equals(qName, StringResolver.GetString(67457)))
            {
                this._codeDescription = xmlClass.ReadStringData(qName);
            }
            else if (string.Equals(qName, StringResolver.GetString(67556)))
            {
                this._buttonText = xmlClass.ReadStringData(qName);
            }
            else if (string.Equals(qName, StringResolver.GetString(66108)))
            {
                this._formTitle = xmlClass.ReadStringData(qName);
            }
            else
            {
                return false;
            }
            return true;
        }

        protected override void WriteXmlValues(XmlWriter writer)
        {
            // Base values are written first, then the two flags as bool.ToString text, then the
            // four strings in a fixed order.
            base.WriteXmlValues(writer);
            writer.WriteElementString(StringResolver.GetString(73512), this._displayTestName.ToString());
            writer.WriteElementString(StringResolver.GetString(66534), this._promptToLoad.ToString());
            writer.WriteElementString(StringResolver.GetString(73552), this._codeName);
            writer.WriteElementString(StringResolver.GetString(73690), this._codeDescription);
            writer.WriteElementString(StringResolver.GetString(66365), this._buttonText);
            writer.WriteElementString(StringResolver.GetString(72859), this._formTitle);
        }

        /// <summary>
        /// Pairs a required flag with an integer priority. AssignAll and WorkbenchMethodID are
        /// read-only aliases that return those same two values.
        /// </summary>
        public class SecondaryAssignmentRule
        {
            private bool _required;
            private int _priority;

            public bool Required
            {
                get
                {
                    return this._required;
                }
                set
                {
                    this._required = value;
                }
            }

            public int Priority
            {
                get
                {
                    return this._priority;
                }
                set
                {
                    this._priority = value;
                }
            }

            public bool AssignAll => Required;
            public int WorkbenchMethodID => Priority;

            /// <summary>
            /// -1 is the priority held when only the flag has been supplied.
            /// </summary>
            public SecondaryAssignmentRule(bool value)
            {
                this.Required = value;
                this.Priority = -1;
            }

            /// <summary>
            /// Required defaults to false when only the priority has been supplied.
            /// </summary>
            public SecondaryAssignmentRule(int paramValue)
            {
                this.Priority = paramValue;
                this.Required = false;
            }

        }
    }
}
