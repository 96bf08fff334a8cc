/*
 * Converts ProjectViewClassification values to and from their StringValue tokens by reflection.
 * GetStringValue reads the attribute off the enum field; Parse tries each defined value through
 * GetStringValue and returns the first match.
 */
#region Using Directives

using System;
using Telerik.WinControls;
using EVRALIX.Enums;

#endregion // Using Directives

namespace EVRALIX.Project.Views {
    internal static class ProjectViewClassificationExtensions {

        public static String GetStringValue(this ProjectViewClassification value) {
            Type type = value.GetType();
            // The field is looked up by member name; only the first StringValueAttribute is used,
            // and a member without one gives an empty string.
            System.Reflection.FieldInfo fieldInfo = type.GetField(value.ToString());
            StringValueAttribute[] attribs = fieldInfo.GetCustomAttributes(
                typeof(StringValueAttribute), false) as StringValueAttribute[];
            if (attribs != null && attribs.Length > 0)
                return attribs[0].Value;
            else
                return string.Empty;
        } // GetStringValue()

    } // ProjectViewClassificationExtensions

    internal class ProjectViewClassificationClass {

        /// <summary>
        /// Scans in declaration order; a string that matches no token returns the default value,
        /// which looks the same as a genuine match on the zero member.
        /// </summary>
        public static ProjectViewClassification Parse(String value) {
            foreach(ProjectViewClassification p in typeof(ProjectViewClassification).GetEnumValues()) {
                if (p.GetStringValue() == value)
                    return p;
            } // foreach-p-enum

            return default(ProjectViewClassification);
        } // Parse()

    } // ProjectViewClassificationClass

} // EVRALIX.Project.Views
