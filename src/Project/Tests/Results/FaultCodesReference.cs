/*
 * Holds the fault-code settings of a test results reference and writes them to and reads them from
 * XML. Each of the four setters sets UpdateRequired only when the value really changes. Import
 * lets the base class handle an element first. It then tries the four fault-code element names and
 * returns false for any other name. WriteXmlValues writes the base values first and then the four
 * settings, using the element names that Import accepts.
 */
using System.Xml;
using System.Xml.Serialization;

using EVRALIX.Xml;


namespace EVRALIX.Project.Tests.Results
{
    public class FaultCodesReference : TestResultsReference
    {
        protected bool _unselectedCodes;
        protected bool _defineByEmpty;
        protected string _testTypeAttribute;
        protected string _testTypeValue;

        public override TestResultsType ResultsType
        {
            get { return TestResultsType.FaultCodes; }
        }

        public bool UnselectedCodes
        {
            get { return _unselectedCodes; }
            set
            {
                // Setting the same value again returns early, so UpdateRequired is not set by a
                // write that changes nothing.
                if (_unselectedCodes == value) return;

                _unselectedCodes = value;
                this.UpdateRequired = true;
            }
        }

        public bool DefineByEmpty
        {
            get { return _defineByEmpty; }
            set
            {
                if (_defineByEmpty == value) return;

                _defineByEmpty = value;
                this.UpdateRequired = true;
            }
        }

        public string TestTypeAttribute
        {
            get { return _testTypeAttribute; }
            set
            {
                if (_testTypeAttribute == value) return;

                _testTypeAttribute = value;
                this.UpdateRequired = true;
            }
        }

        public string TestTypeValue
        {
            get { return _testTypeValue; }
            set
            {
                if (_testTypeValue == value) return;

                _testTypeValue = value;
                this.UpdateRequired = true;
            }
        }

        public FaultCodesReference()
            : base()
        {
            this.InitializeReferenceValues();
        }

        /// <summary>
        /// If the old reference is itself a FaultCodesReference, its four settings are copied. Any
        /// other reference type gets the defaults: false flags and empty strings.
        /// </summary>
        internal FaultCodesReference(TestResultsReference oldreference)
            : base(oldreference)
        {
            if (oldreference as FaultCodesReference != null)
            {
                FaultCodesReference reference = oldreference as FaultCodesReference;

                // The fields are assigned directly rather than through the setters, so copying
                // does not set UpdateRequired.
                this._unselectedCodes = reference.UnselectedCodes;
                this._defineByEmpty = reference.DefineByEmpty;
                this._testTypeAttribute = reference.TestTypeAttribute;
                this._testTypeValue = reference.TestTypeValue;
            }
            else
            {
                this.InitializeReferenceValues();
            }
        }

        private void InitializeReferenceValues()
        {
            this._unselectedCodes = false;
            this._defineByEmpty = false;
            this._testTypeAttribute = string.Empty;
            this._testTypeValue = string.Empty;
        }

        public override bool Import(MlReader xreader, string element_type)
        {
            // Base elements take precedence, and true here means the base class already consumed
            // the element.
            if (base.Import(xreader, element_type))
            {
                return true;
            }

            if (element_type == "UnselectedCodes")
            {
                _unselectedCodes = xreader.ReadBoolean();
            }
            else if (element_type == "DefineByEmptyFaultCode")
            {
                _defineByEmpty = xreader.ReadBoolean();
            }
            else if (element_type == "TestTypeAttribute")
            {
                _testTypeAttribute = xreader.ReadElementContentAsString();
            }
            else if (element_type == "TestTypeValue")
            {
                _testTypeValue = xreader.ReadElementContentAsString();
            }
            else
            {
                return false;
            }

            return true;
        }

        protected override void WriteXmlValues(XmlWriter writer)
        {
            base.WriteXmlValues(writer);

            // The write order differs from the order of checks in Import, which is harmless
            // because Import dispatches on each element's name.
            writer.WriteElementString("TestTypeAttribute", this._testTypeAttribute);

            writer.WriteElementString("DefineByEmptyFaultCode", this._defineByEmpty.ToString());

            writer.WriteElementString("TestTypeValue", this._testTypeValue);

            writer.WriteElementString("UnselectedCodes", this._unselectedCodes.ToString());
        }
    }
}
