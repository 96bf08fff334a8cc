/*
 * Implements the string limit comparison. It tests a value for equality, with or without case,
 * against either a fixed text or the current value of another measurement. Settings come from the
 * project binary through Read or from XML elements through Import, and go back out through Write
 * and WriteXml. For measurement comparisons only the measurement id is persisted, so the
 * Measurement property must be assigned before Compare runs.
 */
using EVRALIX.Xml;
using EVRALIX.Serialization;
using EVRALIX.Project.Views;
using EVRALIX.Project.Diagnostics;
using System;
using System.Xml;

namespace EVRALIX.Project.Tests.Implement
{
    class ComparisonStringCompare : LimitComparison, IDSISerializer, IXmlReader
    {
        private static readonly Int16 FILEVER = 0x5;

        public override ComparisonType Type
        {
            get { return ComparisonType.String; }
        }

        public ArithmeticComparisonType Comparison { get; set; }
        public int MeasurementIntID { get; set; }
        public string CompareWith { get; set; }
        public bool MatchCase { get; set; }
        public Measurement Measurement { get; set; }

        public ComparisonStringCompare()
        {
            // A new instance is case-sensitive, has an empty compare text and no measurement, and
            // its comparison type is AlwaysTrue.
            Comparison = ArithmeticComparisonType.AlwaysTrue;
            MeasurementIntID = 0;
            CompareWith = string.Empty;
            MatchCase = true;
            Measurement = null;
        }


        public override void Read(ProjectReader reader)
        {
            reader.ReadInt16();
            MeasurementIntID = reader.ReadInt32();
            MatchCase = reader.ReadBoolean();
            CompareWith = reader.ReadString();
            Comparison = (ArithmeticComparisonType)reader.ReadByte();
        }

        public override int Write(ProjectWriter writer)
        {
            int count = 0;
            writer.Write(FILEVER);
            writer.Write(MatchCase);
            writer.Write((Byte)Comparison);
            writer.Write(MeasurementIntID);
            count += (writer.Write(CompareWith));
            // 8 is the fixed amount added for the version word, case flag, comparison byte and
            // measurement id.
            return count + 8;
        }

        public Boolean Import(EVRALIX.Xml.MlReader node, string name)
        {
            if (name == "Uut_Comparison_String")
            {
                ArithmeticComparisonType result;
                // The comparison type is parsed from the text of the
                // Uut_Comparison_With_Measurement child. If that text doesn't parse, the earlier
                // Comparison value stays.
                if (EVRALIX.Project.Tests.Implement.ArithmeticComparisonTypeClass.TryParse(node.GetText("Uut_Comparison_With_Measurement"), out result))
                    Comparison = result;
                // For WithMeasurement comparisons this text is a measurement name rather than a
                // literal to compare against.
                CompareWith = node.GetMultiLine(name);
                // The name is looked up in the loader's sorted measurement id map, and
                // GetValueOrDefault yields the default id when the name is absent.
                if (Comparison == ArithmeticComparisonType.WithMeasurement)
                    MeasurementIntID = ProjectLoader.loader.SortedMeasurementIDs.GetValueOrDefault(CompareWith);
            }
            else if (name == "Uut_Comparison_String_Matchcase")
            {
                MatchCase = node.GetBool(name);
            }
            else
                return false;
            // Returning true tells the caller that this element was consumed.
            return true;
        }

        public override void WriteXml(System.Xml.XmlWriter wri)
        {
            wri.WriteStartElement("Uut_Comparison_String");
            // The comparison type is written as an attribute, using its string value rather than
            // its number.
            wri.WriteAttributeString("Uut_Comparison_Type", EVRALIX.Project.Tests.Implement.ArithmeticComparisonTypeClass.GetStringValue(Comparison));
            wri.WriteStartElement("Uut_Comparison_With_Measurement");
            // An empty compare text produces an empty element instead of writing empty content.
            if (!String.IsNullOrEmpty(CompareWith))
                wri.WriteString(CompareWith);
            wri.WriteEndElement();
            wri.WriteElementString("Uut_Comparison_String_Matchcase", MatchCase.ToString());
            wri.WriteEndElement();
        }

        public override bool Compare(string value, out bool sourceEqual)
        {
            // A null or empty value fails at once, and sourceEqual is left true.
            sourceEqual = true;
            if (String.IsNullOrEmpty(value))
                return false;
            string compareWith;
            if (Comparison == ArithmeticComparisonType.WithMeasurement)
            {
                // Compare never looks up the measurement from MeasurementIntID itself, so a
                // missing Measurement object stops the test with an exception.
                if (Measurement == null)
                    throw new EVRALIX.EVRALIXException(String.Format("SetAndTestLogicValue - Measurement {0} not found", MeasurementIntID));
                // Measurement comparison
                compareWith = Measurement.MeasuredValue;

            }
            else
            {
                compareWith = CompareWith;
            }
            // Once a comparison is actually made, sourceEqual is always false, whatever the
            // result.
            sourceEqual = false;
            // Both paths use culture-sensitive CompareTo. With MatchCase false, "OK" against "ok"
            // lowers both to "ok" and passes, but with MatchCase true it fails.
            if (MatchCase)
                return (value.CompareTo(compareWith) == 0);
            return (value.ToLower().CompareTo(compareWith.ToLower()) == 0);
        }
    }

} // namespace EVRALIX.Project.Tests.Implement
