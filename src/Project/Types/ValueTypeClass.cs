using System;
using EVRALIX.ComponentModel;
using EVRALIX.DataConverters;
using EVRALIX.Enums;

namespace EVRALIX.Project.Types
{
    #region Extensions

    internal static class ValueTypeExtensions
    {
        #region Methods

        /// <summary>
        /// Same attribute lookup as for PrimType; values without a StringValueAttribute map to "".
        /// </summary>
        public static string GetStringValue(this ValueType type)
        {
            StringValueAttribute[] attributes = (StringValueAttribute[])type.GetType()
                    .GetField(type.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);

            return attributes.Length > 0 ? attributes[0].StringValue : "";
        }

        #endregion
    }

    #endregion

    #region Classes

    internal class ValueTypeClass
    {
        #region Methods

        /// <summary>
        /// Unlike the PrimType lookup, an unmatched string silently returns String with no assert.
        /// </summary>
        public static ValueType FindByStringValue(string s)
        {
            foreach (ValueType enumType in Enum.GetValues(typeof(ValueType)))
            {
                if (enumType.GetStringValue() == s)
                {
                    return enumType;
                }
            }
            return ValueType.Primitive;
        }

        #endregion
    }

    #endregion
}
