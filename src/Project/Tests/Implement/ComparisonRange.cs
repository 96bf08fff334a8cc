/*
 * Checks whether a measured value lies between a lower and an upper bound. Reads and writes its
 * settings in a binary project stream and in XML. The bounds are kept as text and parsed only in
 * Compare, so bad text in a bound is reported by an exception at comparison time. Read and Write
 * must keep the same field order.
 */
using System;
using System.Xml;
using EVRALIX.Xml;
using EVRALIX.Project.Diagnostics;

namespace EVRALIX.Project.Tests.Implement
{
    internal class ComparisonRange : LimitComparison, EVRALIX.Serialization.IDSISerializer,
            EVRALIX.Xml.IXmlReader
    {
        /// <summary>
        /// Written at the head of every binary record; Read reads it back but does not branch on
        /// it.
        /// </summary>
        private static readonly Int16 FILEVER = 5;

        #region PROPERTIES
        public override ComparisonType Type
        {
            get
            {
                return ComparisonType.Range;
            }
        }

        public bool Inclusive { get; set; }
        public int SignificantDigits { get; set; }
        /// <summary>
        /// Lower and Upper stay as text until Compare, so Import and Read accept any text.
        /// </summary>
        public string Lower { get; set; }
        public string Upper { get; set; }
        public string Units { get; set; }
        #endregion // PROPERTIES

        /// <summary>New.
        /// </summary>
        public ComparisonRange()
        {
            Inclusive = true;
            SignificantDigits = 0;
            Lower = "";
            Upper = "";
            Units = "";
        }

        #region NEW
        /// <summary>
        /// Fields are consumed in exactly the order Write emits them, so both methods must change
        /// together.
        /// </summary>
        public override void Read(EVRALIX.Serialization.ProjectReader Reader)
        {
            Int16 ver = (Int16)Reader.ReadUInt16();

            Lower = Reader.ReadString();
            Upper = Reader.ReadString();
            Inclusive = Reader.ReadBoolean();
            SignificantDigits = Reader.ReadInt32();
            Units = Reader.ReadString();
        }

        /// <summary>
        /// The result is the sum of the three WriteString results plus one; the fixed-size fields
        /// add nothing to it.
        /// </summary>
        public override int Write(EVRALIX.Serialization.ProjectWriter Writer)
        {
            int intRetVal = 0;

            Writer.Write(FILEVER);

            intRetVal = Writer.WriteString(Lower);
            intRetVal += Writer.WriteString(Upper);

            Writer.Write(Inclusive);

            Writer.Write(SignificantDigits);

            intRetVal += Writer.WriteString(Units);

            return intRetVal + 1;
        }
        #endregion // NEW

        #region EDF

        public bool Import(MlReader reader, string localName)
        {
            if (localName.Equals(Constants.TAG_REPORT_LIMIT_RANGE_LOWER))
            {
                Lower = reader.ReadStringElement(localName);
                return true;
            }

            if (localName.Equals(Constants.TAG_REPORT_LIMIT_RANGE_UPPER))
            {
                Upper = reader.ReadStringElement(localName);
                return true;
            }

            if (localName.Equals(Constants.TAG_REPORT_LIMIT_INCLUSIVE))
            {
                Inclusive = reader.ReadBoolElement(localName);
                return true;
            }

            if (localName.Equals(Constants.TAG_REPORT_LIMIT_RANGE_SIG_DIG))
            {
                SignificantDigits = reader.ReadIntElement(localName);
                return true;
            }

            // Any tag other than the five handled ones returns false and is left for the caller.
            if (localName.Equals(Constants.TAG_UNITS))
                Units = reader.ReadStringElement(localName);
            else
                return false;

            return true;
        }
        #endregion // EDF

        #region XML
        /// <summary>
        /// All five child elements are always written, including empty strings, unlike the
        /// plus-minus form.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        { 
            writer.WriteStartElement(Constants.TAG_REPORT_LIMIT_RANGE);

            writer.WriteElementString(
                Constants.TAG_REPORT_LIMIT_RANGE_LOWER,
                Lower);

            writer.WriteElementString(
                Constants.TAG_REPORT_LIMIT_RANGE_UPPER,
                Upper);

            writer.WriteElementString(
                Constants.TAG_REPORT_LIMIT_INCLUSIVE,
                Inclusive.ToString());

            writer.WriteElementString(
                Constants.TAG_REPORT_LIMIT_RANGE_SIG_DIG,
                SignificantDigits.ToString());

            writer.WriteElementString(
                Constants.TAG_UNITS,
                Units);

            writer.WriteEndElement();
        }

        #endregion // XML

        /// <summary>
        /// Parses the value, then Upper, then Lower, each as a current-culture double, and throws
        /// on the first one that fails.
        /// </summary>
        public override bool Compare(string value, out bool error)
        {
            // Stays true for a null or empty value and while an exception is thrown; it becomes
            // false only after all three numbers parse.
            error = true;

            if (string.IsNullOrEmpty(value)) return false;

            double doubleValue;

            if (double.TryParse(value, out doubleValue) == false)
            {
                throw new Exception(StringResources.
                    An_error_has_occurred_while_validating_measurements_0);
            }

            double valueDouble = doubleValue;

            if (double.TryParse(Upper, out doubleValue) == false)
            {
                throw new Exception(string.Format(StringResources.
                    An_error_has_occurred_while_validating_measurements_1, Upper));
            }

            var upperDouble = doubleValue;

            if (double.TryParse(Lower, out doubleValue) == false)
            {
                throw new Exception(string.Format(StringResources.
                    An_error_has_occurred_while_validating_measurements_2, Lower));
            }

            double lowerDouble = doubleValue;

            error = false;

            // With bounds 1 and 5 a value of 5 passes when Inclusive and fails otherwise. If Lower
            // exceeds Upper, no value can pass either test.
            if (Inclusive)
            {
                if (valueDouble >= lowerDouble)
                    return valueDouble <= upperDouble;

                return false;
            }

            if (valueDouble > lowerDouble)
                return valueDouble < upperDouble;

            return false;
        }
    }
}
