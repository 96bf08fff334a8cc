using System;
using System.Collections.Generic;
using System.Reflection;

using EVRALIX.Enums;

namespace EVRALIX.Project.Tests.DiagnosticActions
    {
    internal static class DiagnosticActionTypeExtensions
        {
        /// <summary>
        /// Looks up the StringValue attribute on the member. A member without one maps to an empty
        /// string.
        /// </summary>
        public static String GetDiagnosticActionStringValue(this DiagnosticActionType Type)
            {
            StringValueAttribute[] Descriptions = (StringValueAttribute[]) typeof(DiagnosticActionType).GetField(Type.ToString())
                .GetCustomAttributes(typeof(StringValueAttribute), true);

            if (Descriptions.Length > 0)
                return Descriptions[0].Value;

            return "";
            }
        }

    /// <summary>
    /// Same lookup as above, applied to ModifierType.
    /// </summary>
    internal static class ModifierTypeExtensions
        {
        public static String GetModifierStringValue(this ModifierType Type)
            {
            StringValueAttribute[] Descriptions = (StringValueAttribute[]) typeof(ModifierType).GetField(Type.ToString())
                .GetCustomAttributes(typeof(StringValueAttribute), true);

            if (Descriptions.Length > 0)
                return Descriptions[0].Value;

            return "";
            }
        }

    /// <summary>
    /// List of possible diagnostic actions
    /// </summary>
    internal class DiagnosticActionTypeClass
        {
        /// <summary>
        /// Matches the text exactly, including case. The first member with that description wins.
        /// Text that is unknown, or empty when no member's description is empty, falls back to
        /// None, so an unknown text becomes indistinguishable from an explicit None.
        /// </summary>
        public static DiagnosticActionType ParseDiagnosticActionType(String a)
            {
            foreach (DiagnosticActionType Type in Enum.GetValues(typeof(DiagnosticActionType)))
                if (Type.GetDiagnosticActionStringValue() == a) 
                    return Type;

            return DiagnosticActionType.None;
            }

        }

    /// <summary>
    /// The type of actions that might apply to a module on the exemplar (sequence). Other 
    /// applications of modifiers are always a part of simulated paths or guided paths.
    /// </summary>
    internal class ModifierTypeClass
        {
        /// <summary>
        /// Text with no matching description returns ErrorValue rather than throwing, so callers
        /// must check for it.
        /// </summary>
        public static ModifierType ParseModifierType(String a)
            {
            foreach (ModifierType Type in Enum.GetValues(typeof(ModifierType)))
                if (Type.GetModifierStringValue() == a) return Type;

            return ModifierType.ErrorValue; // this should not happen
            }
        }
    }
