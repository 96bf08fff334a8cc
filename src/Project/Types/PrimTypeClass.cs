using System;
using System.Diagnostics;
using EVRALIX.ComponentModel;
using EVRALIX.DataConverters;
using EVRALIX.Enums;

namespace EVRALIX.Project.Types
{
    #region Extensions

    internal static class PrimTypeExtensions
    {
        #region Methods

        public static string GetStringValue(this PrimType type)
        {
            // Reads the StringValueAttribute on the enum field of the same name; a value with no
            // attribute yields "", which FindByStringValue can then match.
            StringValueAttribute[] attributes = (StringValueAttribute[])type.GetType()
                .GetField(type.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);

            return attributes.Length > 0 ? attributes[0].StringValue : "";
        }

        #endregion
    }

    #endregion

    #region Classes

    internal class PrimTypeClass
    {
        #region Methods

        /// <summary>
        /// Linear scan over every PrimType; an unknown string trips the debug assert and falls back
        /// to String in release builds.
        /// </summary>
        public static PrimType FindByStringValue(string s)
        {
            foreach (PrimType enumType in Enum.GetValues(typeof(PrimType)))
            {
                if (enumType.GetStringValue() == s)
                {
                    return enumType;
                }
            }
            Debug.Assert(false);
            return PrimType.String;
        }

        #endregion
    }

    #endregion
}
