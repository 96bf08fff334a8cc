using System;
using System.Xml;
using EVRALIX.Serialization;

namespace EVRALIX.Project.Tests.Implement
{
    /// <summary>
    /// Arithmetic limit that compares a measured value with either a fixed number in CompareWith
    /// or, for check_value, the value of another measurement, after both are rounded to
    /// SignificantDigits.
    /// </summary>
    internal class ComparisonArithmetic : LimitComparison
    {
        /// <summary>
        /// Written ahead of the fields so Read can verify the record version before decoding them.
        /// </summary>
        static readonly short FILEVER = 5;
        
        // LimitComparition class provides virtual types for convenience
        // So we can reference stuff without casting in other parts of code
        public override ComparisonType Type
        {
            get { return ComparisonType.Arithmetic; }
        }

        // Properties
        public ComparisonOperator Operator { get; set; }

        /// <summary>
        /// Defines the comparison rule to use when evaluating two values
        /// </summary>
        public ArithmeticComparisonType Comparison { get; set; }
        /// <summary>
        /// Defines the measurement, by intID *that should be compared with the designated comparison rule*
        /// </summary>
        public int MeasurementIntID { get; set; }
        /// <summary>
        /// Defines the measurement to compare the MeasurementIntID to with the designated comparison rule
        /// </summary>
        public string CompareWith { get; set; }
        /// <summary>
        /// Defines the significant digits to apply to evaluate the designated comparison rule
        /// </summary>
        public int SignificantDigits { get; set; }
        /// <summary>
        /// Defines the units applied to the MeasurementIntID and CompareWith values in the evaluation of the designated comparison rule
        /// </summary>
        public string Units { get; set; }

        // Auxiliary Properties

        /// <summary>
        /// Provides the internal measurement value of the measurement that can be referenced when evaluating the comparison
        /// </summary>
        public Measurement Measurement { get; set; }

        /// <summary>
        /// Defaults give an Unspecified operator, so Evaluate fails until an operator is set or
        /// read.
        /// </summary>
        public ComparisonArithmetic()
        {
            Operator = ComparisonOperator.Unspecified;
            Comparison = default(ArithmeticComparisonType);
            MeasurementIntID = 0;
            CompareWith = string.Empty;
            SignificantDigits = 0;
            Units = string.Empty;
            Measurement = null;
        }

        // Read/Write Routines
        public override void Read(EVRALIX.Serialization.ProjectReader p)
        {
            // Field order below must match Write exactly; the binary record carries no field
            // names.
            p.VerifyFILEVER();

            // Both enums are stored as single bytes, so their underlying values must stay within 0
            // to 255.
            Operator = (ComparisonOperator)p.ReadByte();
            Comparison = (ArithmeticComparisonType)p.ReadByte();
            CompareWith = p.ReadString();
            MeasurementIntID = p.ReadInt32();
            SignificantDigits = p.ReadInt32();
            Units = p.ReadString();
        }

        /// <summary>
        /// Returns the total byte count of the record, summed from each write in the same order
        /// Read expects.
        /// </summary>
        public override int Write(EVRALIX.Serialization.ProjectWriter p)
        {
            int totalBytes = ProjectWriter.Write(p, FILEVER);

            totalBytes += ProjectWriter.Write(p, (byte)Operator);  // Operator
            totalBytes += ProjectWriter.Write(p, (byte)(int)Comparison);  // Comparison
            totalBytes += ProjectWriter.BinaryWrite(p, CompareWith);  // CompareWith
            totalBytes += ProjectWriter.Write(p, MeasurementIntID);  // MeasuredIntID
            totalBytes += ProjectWriter.Write(p, SignificantDigits);  // SignificantDigits
            totalBytes += ProjectWriter.BinaryWrite(p, Units);  // Units

            return totalBytes;
        }
        
        /// <summary>
        /// Handles one XML field per call; returns false for fields this class does not own so the
        /// caller can try elsewhere.
        /// </summary>
        public bool Import(EVRALIX.Xml.MlReader reader, string field)
        {
            switch (field)
            {
                case ProjectXml.LimitComparison.Operator:
                    ComparisonOperator compOp;
                    if (ComparisonOperatoreClass.TryGetEnumDisplay(reader.ReadString(field), out compOp))
                    {
                        Operator = compOp;
                    }
                    break;
                // The comparison element carries the rule in its "is" attribute and the compared
                // value as its text; an unrecognised rule keeps the current Comparison.
                case ProjectXml.ComparisonArithmetic.Comparison:
                    ArithmeticComparisonType arrComp;
                    if (ArithmeticComparisonTypeClass.TryParse(reader.ReadString("is"), out arrComp))
                    {
                        Comparison = arrComp;
                    }
                    // Read after the rule so check_value is known before CompareWith is treated as
                    // a measurement name.
                    CompareWith = reader.ReadString(field);
                    if (Comparison == ArithmeticComparisonType.check_value)
                        MeasurementIntID = ProjectLoader.loader.SortedMeasurementIDs.AddString(CompareWith, null);
                    break;

                case ProjectXml.ComparisonArithmetic.SignificantDigits:
                    SignificantDigits = reader.ReadStringAsInteger(field);
                    break;

                case ProjectXml.ComparisonArithmetic.Units:
                    Units = reader.ReadString(field);
                    break;

                default: return false;
            }
            return true;
        }
        
        public override void WriteXml(XmlWriter xw)
        {
            xw.WriteStartElement(ProjectXml.LimitComparison.ComparisonArithmetic);

            ProjectXml.Writer.Write(xw, ProjectXml.LimitComparison.Operator, ComparisonOperatoreClass.GetEnumDisplay(Operator));

            // The rule goes in an attribute and CompareWith in CDATA inside the same element,
            // mirroring Import; an empty CompareWith writes an empty element.
            xw.WriteStartElement(ProjectXml.ComparisonArithmetic.Comparison);
            xw.WriteAttributeString("is", ArithmeticComparisonTypeClass.GetStringValue(Comparison));

            if (!string.IsNullOrEmpty(CompareWith))
            {
                ProjectXml.Writer.WriteCData(xw, CompareWith);
            }

            xw.WriteEndElement();

            ProjectXml.Writer.Write(xw, ProjectXml.ComparisonArithmetic.SignificantDigits, SignificantDigits.ToString());
            ProjectXml.Writer.Write(xw, ProjectXml.ComparisonArithmetic.Units, Units);

            xw.WriteEndElement();
        }

        /// <summary>
        /// Returns whether the limit passes; pass is true only when value is null or empty, which
        /// also returns false, and false on every other return.
        /// </summary>
        public override bool Compare(string value, out bool pass)
        {
            double dblResult;
            pass = true;

            if (string.IsNullOrEmpty(value))
                return false;

            switch (Comparison)
            {
                // check_value takes the reference number from the linked Measurement, which must
                // be set before evaluation.
                case ArithmeticComparisonType.check_value:
                    if (Measurement == null)
                        throw new Exception(string.Format("Measurement {0} is not found in the database", CompareWith));
                    if (!double.TryParse(Measurement.MeasuredValue, out dblResult))
                        throw new Exception(string.Format("Measurement {0} has a value ([{1}]) that cannot be converted to a number", Measurement.Label, Measurement.MeasuredValue));
                    break;

                // Every other rule treats CompareWith as a literal number, parsed with the current
                // culture.
                default:
                    // For numerical comparison
                    if (!double.TryParse(CompareWith, out dblResult))
                        throw new Exception(string.Format("Comparision value ([{0}]) cannot be converted to a number", CompareWith));
                    break;
            }

            // Rounds the measurement and the comparison value to the correct
            // number of significant digits
            double localMeasurement_double = Common.Utilities.Numeric.RoundToSig(dblResult, SignificantDigits);

            // If the value evaluated during processing can not be converted to a double, throw exception
            if (!double.TryParse(value, out dblResult))
                throw new Exception("Evalated Value cannont be converted to a number");

            // Rounds the value to the correct number of significant digits for the following evaluation
            double local_value_double = Common.Utilities.Numeric.RoundToSig(dblResult, SignificantDigits);

            // From here pass stays false whatever the comparison gives, so callers read the
            // outcome from the return value.
            pass = false;

            // Check to see that our requested comparison evaluates to true,
            // return false if not true
            ComparisonOperator comparisionOperator = Operator;

            // An unset or unknown operator fails the limit rather than throwing.
            if (comparisionOperator == ComparisonOperator.Unspecified)
                return false;

            // Exact equality only holds because both sides are rounded first; for example, 1.234
            // and 1.236 both round to 1.2 at two significant digits and compare equal.
            if (comparisionOperator == ComparisonOperator.EQ)
                return local_value_double == localMeasurement_double;

            if (comparisionOperator == ComparisonOperator.LT)
                return local_value_double < localMeasurement_double;

            if (comparisionOperator == ComparisonOperator.GT)
                return local_value_double > localMeasurement_double;

            if (comparisionOperator == ComparisonOperator.LTE)
                return local_value_double <= localMeasurement_double;

            if (comparisionOperator == ComparisonOperator.GTE)
                return local_value_double >= localMeasurement_double;

            // If we haven't returned yet, we return false
            return false;
        }
    }
}
