/*
 * Maps ScriptObjectType members to and from the text in their StringValue and DisplayValue
 * attributes. It finds that text by reflection on the enum field named by each member. It also
 * classifies an arbitrary object into a ScriptObjectType by its runtime type. Lookups by text scan
 * every member and fall back to Step when nothing matches.
 */
using EVRALIX.Enums;
using EVRALIX.Project.Design;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Maintenance;
using EVRALIX.Project.Tests;
using System;

namespace EVRALIX.Project.Scripting
{
    internal static class ScriptObjectTypeExtensions
    {
        public static string GetStringValue(this ScriptObjectType objectType)
        {
            var field = objectType.GetType().GetField(objectType.ToString());
            // Only the first attribute is used, and a member without one yields an empty string.
            StringValueAttribute[] attributes = (StringValueAttribute[])field.GetCustomAttributes(typeof(StringValueAttribute), true);
            if (attributes.Length == 0)
                return "";
            return attributes[0].StringValue;
        }

        public static string GetDisplayValue(this ScriptObjectType objectType)
        {
            var field = objectType.GetType().GetField(objectType.ToString());
            DisplayValueAttribute[] attributes = (DisplayValueAttribute[])field.GetCustomAttributes(typeof(DisplayValueAttribute), true);
            if (attributes.Length == 0)
                return "";
            return attributes[0].DisplayValue;
        }
    }

    internal class ScriptObjectTypeClass
    {
        public static ScriptObjectType FromStringValue(string stringVal)
        {
            // Enum.GetValues returns members ordered by their underlying values, so when two
            // members share a string, the lower-valued one wins.
            foreach (ScriptObjectType objectType in Enum.GetValues(typeof(ScriptObjectType)))
                if (objectType.GetStringValue() == stringVal)
                    return objectType;

            // Unmatched text, including null, yields Step rather than Unknown.
            return ScriptObjectType.Step;
        }

        public static ScriptObjectType FromDisplayValue(string displayVal)
        {
            foreach (ScriptObjectType objectType in Enum.GetValues(typeof(ScriptObjectType)))
                if (objectType.GetDisplayValue() == displayVal)
                    return objectType;

            return ScriptObjectType.Step;
        }


        public static ScriptObjectType ForObject(object o)
        {
            // The type tests run in this order and the first match wins, so an object of more than
            // one listed type gets the earliest one. Null and unlisted types give Unknown.
            object val = o as DiagnosticProcedure;
            if (val != null)
                return ScriptObjectType.Procedure;
            if (o as IndependentProcedure != null)
                return ScriptObjectType.IndependentProcedure;
            if (o as AbstractStep != null)
                return ScriptObjectType.Step;
            if (o as FaultGroup != null)
                return ScriptObjectType.FaultGroup;
            if (o as Test != null)
                return ScriptObjectType.Test;
            if (o as Item != null)
                return ScriptObjectType.Item;
            if (o as ItemObject != null)
                return ScriptObjectType.ItemObject;

            return ScriptObjectType.Unknown;
        }
    }
}
