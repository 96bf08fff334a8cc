/*
 * Maps the enum members used by prerequisites to the strings attached by StringValueAttribute or
 * DisplayValueAttribute, and maps those strings back to members. It also defines a failure
 * identifier that serialises itself to the project binary stream. Each extension method finds the
 * enum field by name through reflection and returns the first attribute's text, or an empty string
 * when there is none. Each TryParse method walks every enum member, calls the matching extension
 * method and stops at the first equal string, so parsing relies on the same attributes used for
 * output.
 */
namespace EVRALIX.Project.Types.Prerequisites {
    using System;
    using EVRALIX.Enums;

    static class FailureIDTypeExtensions {
        public static String GetStringValue(this FailureIDType value) {
            // The member's name from ToString selects its field, and only attributes[0] is used.
            StringValueAttribute[] attributes = (StringValueAttribute[])typeof(FailureIDType).GetField(value.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);

            if (attributes.Length > 0) {
                return attributes[0].Value;
            }
            // Members without the attribute yield an empty string, so an empty input to
            // TryParseStringValue matches the first such member.
            return "";
        }
        public static String GetDisplayValue(this FailureIDType value) {
            DisplayValueAttribute[] attributes = (DisplayValueAttribute[])typeof(FailureIDType).GetField(value.ToString()).GetCustomAttributes(typeof(DisplayValueAttribute), false);

            if (attributes.Length > 0) {
                // The text comes from GlobalFuncs.GetLocalizedDisplayString rather than the raw
                // attribute value, so TryParseDisplayValue compares against that returned text.
                return GlobalFuncs.GetLocalizedDisplayString(attributes[0]);
            }
            return "";
        }
    }
    
    class FailureIDTypeClass {
        public static bool TryParseStringValue(String value, out FailureIDType idtype){
            foreach(var val in Enum.GetValues(typeof(FailureIDType))){
                FailureIDType idValue = (FailureIDType)val;
                // The comparison is ordinal and case-sensitive. If two members share a string, the
                // one that comes earlier in Enum.GetValues order wins.
                if (idValue.GetStringValue() == value){
                    idtype = idValue;
                    return true;
                }
            }
            // On failure the out value is None, so callers must check the return value to tell a
            // parsed None from no match.
            idtype = FailureIDType.None;
            return false;
        }

        public static bool TryParseDisplayValue(String value, out FailureIDType idtype){
            foreach(var val in Enum.GetValues(typeof(FailureIDType))){
                FailureIDType idValue = (FailureIDType)val;
                if (idValue.GetDisplayValue() == value){
                    idtype = idValue;
                    return true;
                }
            }
            idtype = FailureIDType.None;
            return false;
        }
    }
}
namespace EVRALIX.Project.Types.Prerequisites {
    using System;
    using EVRALIX.Enums;

    static class PrerequisiteCoverageStatusExtensions {
        public static String GetStringValue(this PrerequisiteCoverageStatus value) {
            StringValueAttribute[] attributes = (StringValueAttribute[])typeof(PrerequisiteCoverageStatus).GetField(value.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);

            if (attributes.Length > 0) {
                return attributes[0].Value;
            }
            return "";
        }
    }
    class PrerequisiteCoverageStatusClass {
        public static bool TryParseStringValue(String value, out PrerequisiteCoverageStatus idtype){
            foreach(var val in Enum.GetValues(typeof(PrerequisiteCoverageStatus))){
                PrerequisiteCoverageStatus idValue = (PrerequisiteCoverageStatus)val;
                if (idValue.GetStringValue() == value){
                    idtype = idValue;
                    return true;
                }
            }
            // new on an enum gives its zero value, which is what callers receive when nothing
            // matches.
            idtype = new PrerequisiteCoverageStatus();
            return false;
        }
    }
}
namespace EVRALIX.Project.Types.Prerequisites {
    using System;
    using EVRALIX.Project.Types.Prerequisites;
    using EVRALIX.Project.Diagnostics;
    using System.Reflection;
    using EVRALIX.Serialization;
    using EVRALIX.Xml;

    class PrerequisiteFailureID : EVRALIX.Serialization.IDSISerializer {
        public FailureIDType IDType { get; set;}
        public int ID { get; set;}

        public PrerequisiteFailureID() {
            IDType = FailureIDType.None;
            ID = 0;
        }
        public PrerequisiteFailureID(FailureIDType idtype, int id) {
            IDType = idtype;
            ID = id;
        }

        /// <summary>
        /// The version number written ahead of the fields, read from the same resource index as the
        /// Weibull curve's version.
        /// </summary>
        private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);
        public virtual void Read(EVRALIX.Serialization.ProjectReader reader){
            ProjectReader.BeginRead(reader);
            // Fields are read in the same order Write emits them: one byte for the type, then a
            // 32-bit ID.
            IDType = (FailureIDType)ByteIO.Read(reader);
            ID = IntegerIO.Read32(reader);
        }
        public virtual Int32 Write(EVRALIX.Serialization.ProjectWriter writer){
            writer.Write(FILEVER);
            // IDType is stored as a single byte.
            ByteIO.Write(writer, (Byte)IDType);
            IntegerIO.Write(writer, ID);
            // The reported size comes from a resource value rather than being summed from the
            // writes above.
            return ResourceArrays.GetInt32Element(48);
        }
    }
}
namespace EVRALIX.Project.Types.Prerequisites {
    using System;
    using EVRALIX.Enums;

    static class PrerequisiteOperatorExtensions {
        public static String GetStringValue(this PrerequisiteOperator value) {
            StringValueAttribute[] attributes = (StringValueAttribute[])typeof(PrerequisiteOperator).GetField(value.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);

            if (attributes.Length > 0) {
                return attributes[0].Value;
            }
            return "";
        }
    }
    class PrerequisiteOperatorClass {
        public static bool TryParseStringValue(String value, out PrerequisiteOperator idtype){
            foreach(var val in Enum.GetValues(typeof(PrerequisiteOperator))){
                PrerequisiteOperator idValue = (PrerequisiteOperator)val;
                if (idValue.GetStringValue() == value){
                    idtype = idValue;
                    return true;
                }
            }
            // When nothing matches, the out value is the zero value of PrerequisiteOperator.
            idtype = new PrerequisiteOperator();
            return false;
        }
    }
}
namespace EVRALIX.Project.Types.Prerequisites {
    using System;
    using EVRALIX.Enums;

    static class PrerequisiteConditionExtensions {
        public static String GetStringValue(this PrequisiteCondition value) {
            StringValueAttribute[] attributes = (StringValueAttribute[])typeof(PrequisiteCondition).GetField(value.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);

            if (attributes.Length > 0) {
                return attributes[0].Value;
            }
            return "";
        }

    }
    class PrerequisiteConditionClass {
        public static bool TryParseStringValue(String value, out PrequisiteCondition idtype){
            foreach(var val in Enum.GetValues(typeof(PrequisiteCondition))){
                PrequisiteCondition idValue = (PrequisiteCondition)val;
                if (idValue.GetStringValue() == value){
                    idtype = idValue;
                    return true;
                }
            }
            // Unlike the other parsers, no match falls back to the named member Always.
            idtype = PrequisiteCondition.Always;
            return false;
        }
    }
}
