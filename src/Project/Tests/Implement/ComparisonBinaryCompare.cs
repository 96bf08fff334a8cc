/*
 * Tests a measured value, read as a hex or binary number, against a bit mask, either on its own or
 * together with a reference value that is either literal text or the value of another Measurement.
 * Settings come from the binary project stream through Read, which must take fields in the order
 * Write emits them, or from legacy XML through Import, one element per call; WriteXml emits XML.
 * Compare parses the input and, when CompareWith is empty, checks it against Mask alone. Otherwise
 * it first resolves the reference (the Measurement property for ReferenceMeasurement, else the
 * CompareWith text), then compares the masked bits of both values.
 */
using EVRALIX.Serialization;
using System;
using System.Xml;

namespace EVRALIX.Project.Tests.Implement
{
    class ComparisonBinaryCompare : LimitComparison, IDSISerializer, EVRALIX.Xml.IXmlReader
    {
        public override ComparisonType Type { get { return ComparisonType.BinaryCompare; } }
        /// <summary>
        /// Written as the first two bytes of each binary record by Write.
        /// </summary>
        static private readonly Int16 FILEVER = (Int16)ResourceArrays.GetInt32Element(5);
        private ArithmeticComparisonType _Comparison;
        public ArithmeticComparisonType Comparison { get { return this._Comparison; } set { this._Comparison = value; } }
        public int MeasurementIntID { get;set;}
        public string CompareWith { get; set; }
        /// <summary>
        /// MaskType picks the radix (16 for Hex, otherwise 2) used to parse StringMask,
        /// CompareWith, the reference measurement's value and the input alike.
        /// </summary>
        public MaskType MaskType { get; set; }
        public string StringMask { get; set; }
        /// <summary>
        /// Parsed numeric form of StringMask, set by Import; stays 0 when StringMask cannot be
        /// parsed.
        /// </summary>
        public uint Mask { get; set; }
        /// <summary>
        /// When true, every bit under Mask must satisfy the test in Compare; when false, one
        /// qualifying bit is enough.
        /// </summary>
        public bool MatchAll { get; set; }

        /// <summary>
        /// Consulted only when CompareWith is non-empty and Comparison is ReferenceMeasurement;
        /// Compare throws if it is still null at that point.
        /// </summary>
        public Measurement Measurement { get; set; }

        public ComparisonBinaryCompare()
            : base()
        {
            this._Comparison = ArithmeticComparisonType.EqualTo;
            this.MatchAll  = true;
            this.CompareWith = string.Empty;
            this.StringMask = string.Empty;
            this.Measurement = null;
            this.Mask = 0;
            this.MaskType = MaskType.Hex;
            this.MeasurementIntID = 0;
        }
        /// <summary>
        /// Fields are read in exactly Write's order: version, comparison byte, CompareWith,
        /// mask-type byte, StringMask, measurement id, Mask, MatchAll. Changing one side without
        /// the other misaligns every later field in the stream.
        /// </summary>
        public override void Read(ProjectReader inReader)
        {
            UInt16 fileVersion = inReader.ReadUInt16();
            this.Comparison = (ArithmeticComparisonType)inReader.ReadByte();
            this.CompareWith = inReader.ReadString();
            this.MaskType = (MaskType)inReader.ReadByte();
            this.StringMask = inReader.ReadString();
            this.MeasurementIntID = inReader.ReadInt32();
            this.Mask = inReader.ReadUInt32();
            this.MatchAll = inReader.ReadBoolean();
        }

        public override Int32 Write(ProjectWriter outWriter)
        {
            Int32 stringsLength = 0;
            outWriter.Write(FILEVER);
            outWriter.Write((byte)this.Comparison);
            stringsLength = outWriter.Write(this.CompareWith);
            outWriter.Write((byte)this.MaskType);
            stringsLength += outWriter.Write(this.StringMask);
            outWriter.Write(this.MeasurementIntID);
            outWriter.Write(this.Mask);
            outWriter.Write(this.MatchAll);
            // The fixed part is 13 bytes: 2 version + 1 comparison + 1 mask type + 4 measurement
            // id + 4 mask + 1 bool. The byte counts that Write reported for the two strings are
            // added to it.
            return 13 + stringsLength;
        }

        /// <summary>
        /// Handles one legacy element per call and returns false for unrecognised names so the
        /// caller can route them elsewhere. Problem supplies the operation and reference, Mask the
        /// mask, and UserDefined the MatchAll flag.
        /// </summary>
        public bool Import(EVRALIX.Xml.MlReader aReader, string elementName)
        {
            if (string.Compare(elementName, "Problem") == 0)
            {
                ArithmeticComparisonType compTemp;
                // An unparseable Operation leaves the current Comparison unchanged, which is
                // EqualTo for a fresh instance.
                if (ArithmeticComparisonTypeClass.TryParse(aReader.ReadToEndChildElement("Operation"), out compTemp))
                    this.Comparison = compTemp;
                this.CompareWith = aReader.ReadLegacyReference(elementName);
                // For a reference measurement, the reference name is also translated into an
                // integer id through the loader's lookup table.
                if (this.Comparison == ArithmeticComparisonType.ReferenceMeasurement)
                    this.MeasurementIntID = ProjectLoader.loader.SortedMeasurementIDs[this.CompareWith];
            }
            else if (string.Compare(elementName, "Mask") == 0)
            {
                MaskType mt;
                string tempStr;
                if (MaskTypeClass.TryParse(aReader.ReadToEndChildElement("MaskType"), out mt))
                {
                    this.MaskType = mt;
                }
                tempStr = this.StringMask = aReader.ReadLegacyReference(elementName);
                // A mask that fails to parse in the chosen radix, such as "1G" as hex or "12" as
                // binary, or that exceeds 32 bits, is swallowed. Mask is then left at 0 while
                // StringMask keeps the raw text.
                uint newMask = 0;
                try
                {
                    if (this.MaskType == MaskType.Hex)
                    {
                        newMask = Convert.ToUInt32(tempStr, 16);
                    }
                    else
                    {
                        newMask = Convert.ToUInt32(tempStr, 2);
                    }
                }
                catch
                {
                    // Ignore
                }
                this.Mask = newMask;
            }
            else if (string.Compare(elementName, "UserDefined") == 0)
            {
                this.MatchAll = aReader.ReadXmlBool(elementName);
            }
            else
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Writes a Problem element holding a Reference child (the operation plus the raw
        /// CompareWith text), an optional Mask element and a MatchAll element.
        /// </summary>
        public override void WriteXml(System.Xml.XmlWriter outWriter)
        {
            outWriter.WriteStartElement("Problem");
            outWriter.WriteStartElement("Reference");
            outWriter.WriteElementString("Operation", ArithmeticComparisonTypeClass.GetStringValue(this.Comparison));
            if (!string.IsNullOrEmpty(this.CompareWith))
            {
                outWriter.WriteRawXmlChars(this.CompareWith);
            }
            outWriter.WriteEndElement();
            // The Mask element is written only for a non-empty mask.
            if (!string.IsNullOrEmpty(this.StringMask))
            {
                outWriter.WriteStartElement("Mask");
                outWriter.WriteElementString("MaskType", MaskTypeClass.GetStringValue(this.MaskType));
                outWriter.WriteRawXmlChars(this.StringMask);
                outWriter.WriteEndElement();
            }

            outWriter.WriteElementString("MatchAll", XmlConvert.ToString(this.MatchAll));

            outWriter.WriteEndElement();
        }
        /// <summary>
        /// Returns the pass or fail result. isDifferent stays true for empty input and becomes
        /// false only after the input has been parsed, so a false return with isDifferent still
        /// true marks an input that was never evaluated.
        /// </summary>
        public override bool Compare(string input, out bool isDifferent)
        {
            uint inputmask;
            uint comparemask;
            string tempStr;
            isDifferent = true;
            if (string.IsNullOrEmpty(input))
                return false;
            // Without a reference value, the input is tested against Mask alone.
            if (string.Compare(string.Empty, this.CompareWith) == 0)
            {

                tempStr = input;
                // The prefix is added when missing and then always stripped, so "1F" and "0x1F"
                // both parse as 0x1F, and "0x" alone yields 0.
                if (this.MaskType == MaskType.Hex)
                {
                    if (!tempStr.StartsWith("0x", StringComparison.Ordinal))
                        tempStr = "0x" + tempStr;
                }
                else if (!tempStr.StartsWith("0b", StringComparison.Ordinal))
                {
                    tempStr = "0b" + tempStr;
                }

                try
                {
                    tempStr = (tempStr.Length > 2) ? tempStr.Substring(2) : string.Empty;
                    inputmask = string.IsNullOrEmpty(tempStr) ? 0 : Convert.ToUInt32(tempStr, (this.MaskType == MaskType.Hex) ? 16 : 2);
                    isDifferent = false;
                }
                catch
                {
                    // Format and overflow errors from Convert alike are rethrown as XmlException
                    // naming the input.
                    if (this.MaskType == MaskType.Hex)
                        throw new EVRALIX.Xml.XmlException("Invalid value in Hex input [" + input.ToString() + "]");
                    else
                        throw new EVRALIX.Xml.XmlException("Invalid value in Binary input [" + input.ToString() + "]");
                }
                comparemask = inputmask;

                // Example with Mask 0x0C: input 0x04 fails MatchAll (0x04 != 0x0C) but passes the
                // any-bit test. With Mask 0, MatchAll always passes and the any-bit test always
                // fails.
                if (this.MatchAll)
                {
                    return ((comparemask & this.Mask) == this.Mask);
                }
                else
                {
                    return ((comparemask & this.Mask) > 0);
                }

            }
            else
            {
                // The reference value is the linked measurement's MeasuredValue, parsed with the
                // same prefix and radix rules as the input.
                if (this.Comparison == ArithmeticComparisonType.ReferenceMeasurement)
                {
                    if (this.Measurement == null)
                    {
                        throw new EVRALIX.Xml.XmlException("Could not find measurement with name " + this.CompareWith);
                    }
                    else
                        tempStr = this.Measurement.MeasuredValue;

                    if (this.MaskType == MaskType.Hex)
                    {
                        if (!tempStr.StartsWith("0x", StringComparison.Ordinal))
                            tempStr = "0x" + tempStr;
                    }
                    else if (!tempStr.StartsWith("0b", StringComparison.Ordinal))
                    {
                        tempStr = "0b" + tempStr;
                    }

                    try
                    {
                        tempStr = (tempStr.Length > 2) ? tempStr.Substring(2) : string.Empty;
                        inputmask = string.IsNullOrEmpty(tempStr) ? 0 : Convert.ToUInt32(tempStr, (this.MaskType == MaskType.Hex) ? 16 : 2);
                    }
                    catch
                    {
                        if (this.MaskType == MaskType.Hex)
                            throw new EVRALIX.Xml.XmlException("Invalid value in Hex input [" + input.ToString() + "]");
                        else
                            throw new EVRALIX.Xml.XmlException("Invalid value in Binary input [" + input.ToString() + "]");
                    }
                    comparemask = inputmask;
                }
                else
                {
                    // For any other comparison, the CompareWith text itself is the literal
                    // reference value.
                    tempStr = this.CompareWith;
                    if (this.MaskType == MaskType.Hex)
                    {
                        if (!tempStr.StartsWith("0x", StringComparison.Ordinal))
                            tempStr = "0x" + tempStr;
                    }
                    else if (!tempStr.StartsWith("0b", StringComparison.Ordinal))
                    {
                        tempStr = "0b" + tempStr;
                    }

                    try
                    {
                        tempStr = (tempStr.Length > 2) ? tempStr.Substring(2) : string.Empty;
                        inputmask = string.IsNullOrEmpty(tempStr) ? 0 : Convert.ToUInt32(tempStr, (this.MaskType == MaskType.Hex) ? 16 : 2);
                    }
                    catch
                    {
                        if (this.MaskType == MaskType.Hex)
                            throw new EVRALIX.Xml.XmlException("Invalid value in Hex input [" + input.ToString() + "]");
                        else
                            throw new EVRALIX.Xml.XmlException("Invalid value in Binary input [" + input.ToString() + "]");
                    }
                    comparemask = inputmask;


                }
                #region Input Check
                // The input is parsed after the reference, so an invalid reference throws before
                // the input is examined.
                tempStr = input;
                if (this.MaskType == MaskType.Hex)
                {
                    if (!tempStr.StartsWith("0x", StringComparison.Ordinal))
                        tempStr = "0x" + tempStr;
                }
                else if (!tempStr.StartsWith("0b", StringComparison.Ordinal))
                {
                    tempStr = "0b" + tempStr;
                }

                try
                {
                    tempStr = (tempStr.Length > 2) ? tempStr.Substring(2) : string.Empty;
                    inputmask = string.IsNullOrEmpty(tempStr) ? 0 : Convert.ToUInt32(tempStr, (this.MaskType == MaskType.Hex) ? 16 : 2);
                }
                catch
                {
                    if (this.MaskType == MaskType.Hex)
                        throw new EVRALIX.Xml.XmlException("Invalid value in Hex input [" + input.ToString() + "]");
                    else
                        throw new EVRALIX.Xml.XmlException("Invalid value in Binary input [" + input.ToString() + "]");
                }
                isDifferent = false;
                #endregion

                if (this.MatchAll)
                {
                    // Only bits under Mask must agree: Mask 0xF0, reference 0x3A and input 0x35
                    // give 0x30 == 0x30, so the result is true.
                    return ((comparemask & this.Mask) == (inputmask & this.Mask));
                }
                else
                {
                    // The scan covers bits 0 to 31 (toCheck runs 0x1 to 0x80000000) and stops when
                    // the shift carries it out to 0.
                    uint tempmask = 0x0;
                    uint toCheck = 0x1;
                    while (true)
                    {
                        // Binary mode passes when any bit set in Mask has the same value in the
                        // reference and the input. Hex mode passes when any bit is set in both
                        // values, independent of Mask.
                        if (this.MaskType != MaskType.Hex)
                        {
                            if (((this.Mask & toCheck) > 0) && ((comparemask & toCheck) == (inputmask & toCheck)))
                                return true;
                        }
                        else
                        {
                            if (((comparemask & toCheck) > 0) && ((inputmask & toCheck) > 0))
                                return true;
                        }
                        toCheck <<= 1;
                        if (toCheck == tempmask)
                            break;
                    }
                    return false;
                }

            }
        }
    }
}
