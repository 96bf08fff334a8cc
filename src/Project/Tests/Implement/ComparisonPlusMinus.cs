/*
 * Checks whether a measured value lies within a plus-or-minus band of a reference value, and
 * stores that test's settings in a binary project stream and in XML. The settings come from Read,
 * from Import (one tag per call) or from the setters; Compare then parses every string setting as
 * it runs. The reference is either the number in CompareWith or, for an equal comparison, the
 * value of a linked Measurement object. That object is never loaded here, so it must be assigned
 * before Compare. Read and Write must keep the same field order.
 */
using System;
using System.Xml;
using EVRALIX.Xml;
using EVRALIX.Project.Diagnostics;

namespace EVRALIX.Project.Tests.Implement
{
    internal class ComparisonPlusMinus : LimitComparison, EVRALIX.Serialization.IDSISerializer,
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
                return ComparisonType.PlusMinus;
            }
        }

        /// <summary>
        /// ArithmeticEqual makes Compare take its reference from Measurement; any other value makes
        /// it parse CompareWith as a number.
        /// </summary>
        public ArithmeticComparisonType Comparison { get; set; }
        public int MeasurementIntID { get; set; }
        public string CompareWith { get; set; }
        public PlusMinusType PlusMinusType { get; set; }
        public string PlusMinus { get; set; }
        public bool Inclusive { get; set; }
        public int SignificantDigits { get; set; }
        public string Units { get; set; }
        /// <summary>
        /// Not set by Read, Import or the constructor, so it stays null unless assigned before
        /// Compare is called with ArithmeticEqual.
        /// </summary>
        public Measurement Measurement { get; set; }
        #endregion // PROPERTIES

        /// <summary>New.
        /// </summary>
        public ComparisonPlusMinus()
        {
            Comparison = ArithmeticComparisonType.ArithmeticLess;
            SignificantDigits = 0;
            Inclusive = true;
            PlusMinus = "";
            PlusMinusType = PlusMinusType.Unspecified;
            CompareWith = "";
            MeasurementIntID = 0;
            Units = "";
            Measurement = null;
        }

        #region NEW
        /// <summary>
        /// Fields are consumed in exactly the order Write emits them, so a change to either method
        /// must be made to both.
        /// </summary>
        public override void Read(EVRALIX.Serialization.ProjectReader Reader)
        {
            Int16 ver = (Int16)Reader.ReadUInt16();

            Comparison = (ArithmeticComparisonType)Reader.ReadByte();
            CompareWith = Reader.ReadString();
            PlusMinusType = (PlusMinusType)Reader.ReadByte();
            PlusMinus = Reader.ReadString();
            Inclusive = Reader.ReadBoolean();
            MeasurementIntID = Reader.ReadInt32();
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

            Writer.Write((byte)Comparison);

            intRetVal = Writer.WriteString(CompareWith);

            Writer.Write((byte)PlusMinusType);

            intRetVal += Writer.WriteString(PlusMinus);

            Writer.Write(Inclusive);

            Writer.Write(MeasurementIntID);

            Writer.Write(SignificantDigits);

            intRetVal += Writer.WriteString(Units);

            return intRetVal + 1;
        }
        #endregion // NEW

        #region EDF

        /// <summary>
        /// Returns true when the element was consumed, false for an unknown tag so the caller can
        /// route it elsewhere.
        /// </summary>
        public bool Import(MlReader reader, string localName)
        {
            if (localName.Equals(Constants.TAG_REPORT_LIMIT_PM_DELTA))
            {
                ArithmeticComparisonType compType;
                // The type is parsed first so that Comparison is current for the equal check
                // below; if parsing fails, the previous Comparison is kept (ArithmeticLess after
                // construction).
                bool success = ArithmeticComparisonTypeClass.TryParse(reader.ReadString(Constants.TAG_TYPE),
                        out compType);
                if (success)
                    Comparison = compType;

                CompareWith = reader.ReadStringElement(localName);

                // For an equal comparison, CompareWith holds a measurement key, not a number, and
                // is resolved to its integer ID through the loader's sorted ID map.
                if (Comparison == ArithmeticComparisonType.ArithmeticEqual)
                    MeasurementIntID = ProjectLoader.loader.SortedMeasurementIDs[CompareWith];

                return true;
            }

            if (localName.Equals(Constants.TAG_REPORT_LIMIT_ABS))
            {
                // The tag alone decides the delta type; the content is kept as text and only
                // parsed in Compare.
                PlusMinusType = PlusMinusType.Tolerance;
                PlusMinus = reader.ReadStringElement(localName);
                return true;
            }

            if (localName.Equals(Constants.TAG_REPORT_LIMIT_PCT))
            {
                PlusMinusType = PlusMinusType.Percentage;
                PlusMinus = reader.ReadStringElement(localName);
                return true;
            }

            if (localName.Equals(Constants.TAG_REPORT_LIMIT_INCLUSIVE))
            {
                Inclusive = reader.ReadBoolElement(localName);
                return true;
            }

            if (localName.Equals(Constants.TAG_REPORT_LIMIT_PM_SIG_DIG))
            {
                SignificantDigits = reader.ReadIntElement(localName);
                return true;
            }

            if (localName.Equals(Constants.TAG_UNITS))
            {
                Units = reader.ReadStringElement(localName);
                return true;
            }

            // An unknown tag is left unread so the caller can pass it elsewhere.
            return false;
        }
        #endregion // EDF

        #region XML

        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(Constants.TAG_REPORT_LIMIT_PM);

            writer.WriteStartElement(Constants.TAG_REPORT_LIMIT_PM_DELTA);

            // The type attribute is always written; the element text only when CompareWith is
            // non-empty.
            writer.WriteAttributeString(
                    Constants.TAG_TYPE,
                    ArithmeticComparisonTypeClass.GetStringValue(Comparison));

            if (!string.IsNullOrEmpty(CompareWith))
                writer.WriteString(CompareWith);

            writer.WriteEndElement();

            // An empty PlusMinus writes neither tag, so a re-import leaves PlusMinusType
            // unchanged. Any type other than Tolerance, Unspecified included, goes under the
            // percentage tag and comes back from Import as Percentage.
            if (!string.IsNullOrEmpty(PlusMinus))
            {
                if (PlusMinusType == PlusMinusType.Tolerance)
                    writer.WriteElementString(
                        Constants.TAG_REPORT_LIMIT_ABS,
                        PlusMinus);
                else
                    writer.WriteElementString(
                        Constants.TAG_REPORT_LIMIT_PCT,
                        PlusMinus);
            }

            // bool.ToString gives "True" or "False".
            writer.WriteElementString(
                    Constants.TAG_REPORT_LIMIT_INCLUSIVE, 
                    Inclusive.ToString());

            writer.WriteElementString(
                    Constants.TAG_REPORT_LIMIT_PM_SIG_DIG,
                    SignificantDigits.ToString());           

            writer.WriteElementString(
                    Constants.TAG_UNITS,
                    Units);

            writer.WriteEndElement();
        }

        #endregion // XML

        /// <summary>
        /// Builds the reference and the tested value, passes both through RemoveInsignificance,
        /// parses the delta, then checks whether the reference falls in the band around the tested
        /// value.
        /// </summary>
        public override bool Compare(string value, out bool error)
        {
            // Stays true when value is null or empty and while an exception is thrown; it becomes
            // false only after all numbers parse.
            error = true;

            if (string.IsNullOrEmpty(value)) return false;

            // The comparison type.
            ArithmeticComparisonType comp = Comparison;
            // The value to compare.
            double doubleValue;

            // Every parse here uses double.TryParse without a format provider, so text is read in
            // the current culture.
            if (comp == ArithmeticComparisonType.ArithmeticEqual)
            {
                #region HANDLE IF COMPARING FOR EQUAL

                // Measurement is only supplied from outside, so an equal comparison with no linked
                // measurement fails here rather than returning false.
                if (Measurement == null)
                {
                    throw new Exception(string.Format(StringResources
                            .Unable_to_compare_no_corresponding_measurement_found,
                            CompareWith));
                }

                if (double.TryParse(Measurement.MeasuredValue, out doubleValue) == false)
                {
                    throw new Exception(string.Format(StringResources
                            .Unable_to_compare_the_value_0_for_the_measurement_1,
                            Measurement.Label, Measurement.MeasuredValue));
                }

                #endregion // HANDLE IF COMPARING FOR EQUAL
            }
            else if (double.TryParse(CompareWith, out doubleValue) == false)
            {
                throw new Exception(string.Format(StringResources
                        .Unable_to_compare_the_comparison_value_0, CompareWith));
            }

            // The significant digits amount.
            var sigDigits = SignificantDigits;
            // The reference and the tested value are rounded with the same SignificantDigits; the
            // delta is used as parsed.
            double comparisonDouble = MathE.RemoveInsignificance(
                doubleValue, sigDigits);

            if (double.TryParse(value, out doubleValue) == false)
            {
                throw new Exception(string.Format(StringResources
                    .An_error_has_occurred_while_validating_measurements_0,
                    value));
            }

            double doubleManipulated = MathE.RemoveInsignificance(doubleValue,
                    sigDigits);

            if (double.TryParse(PlusMinus, out doubleValue) == false)
                throw new Exception(string.Format(StringResources
                        .An_error_has_occurred_while_validating_measurements_1,
                        PlusMinusTypeClass.GetDisplayValue(PlusMinusType), PlusMinus));

            double delta = doubleValue;

            error = false;

            // The plus-or-minus delta type.
            PlusMinusType deltaType = PlusMinusType;

            switch (deltaType)
            {
                // True when the rounded reference is within delta of the rounded tested value.
                // With reference 10, value 10.5 and delta 0.5 the band is 10 to 11, so an
                // inclusive test passes and an exclusive one fails.
                case PlusMinusType.Tolerance:
                    if (Inclusive)
                        return (comparisonDouble >= (doubleManipulated - delta)) &&
                                (comparisonDouble <= (doubleManipulated + delta));
                    else
                        return (comparisonDouble > (doubleManipulated - delta)) &&
                                (comparisonDouble < (doubleManipulated + delta));
                case PlusMinusType.Percentage:
                    // The percentage band is the size of the reference times the delta, so delta is
                    // a fraction: 0.05 with a reference of 200 or -200 gives a band of ±10.
                    double percentage = Math.Abs(comparisonDouble * delta);

                    // The band is scaled by the reference but centred on the tested value, so a
                    // reference of 0 gives a zero band that matches only an equal value and only
                    // when Inclusive.
                    if (Inclusive)
                        return (comparisonDouble >= (doubleManipulated - percentage)) &&
                                (comparisonDouble <= (doubleManipulated + percentage));
                    else
                        return (comparisonDouble > (doubleManipulated - percentage)) &&
                                (comparisonDouble < (doubleManipulated + percentage));
                // Unspecified and any other type return false with error already false, so they
                // count as a failed limit rather than an error.
                default:
                    return false;
            }
        }
    }
}
