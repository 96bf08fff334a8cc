/*
 * Extension methods turn a ClassificationItemType value into text. One builds a short flag string
 * from the value's bits; the other returns the DisplayValue attribute text declared on its enum
 * member.
 */
using System;
using System.Linq;
using System.Text;
using EVRALIX.Enums;

namespace EVRALIX.Project.Design
{
    internal static class ClassificationItemTypeExtensions
    {
        #region Public
        /// <summary>
        /// Checks bit 1, bit 2 and the FailureMode bits in turn, putting a space before each later
        /// entry. A value with bits 1 and 2 gives " UNK  C"; a value with none of these bits gives
        /// an empty string.
        /// </summary>
        public static string ToFlagString(this ClassificationItemType classificationItemType)
        {
            StringBuilder typeName = new StringBuilder();
            if (((Byte)classificationItemType & 1) == 1)
                typeName.Append(" UNK ");

            if (((Byte)classificationItemType & 2) == 2)
            {
                if (typeName.Length > 0)
                    typeName.Append(" ");

                typeName.Append("C");

            }

            if (((Byte)classificationItemType & (Byte)ClassificationItemType.FailureMode) == (Byte)ClassificationItemType.FailureMode)
            {
                if (typeName.Length > 0)
                    typeName.Append(" ");

                typeName.Append("S");

            }

            if (typeName.Length == 0)
                return "";

            return typeName.ToString();

        }

        /// <summary>
        /// Looks up the enum member named by the value's ToString. An undefined value, or a member
        /// without the attribute, yields an empty string.
        /// </summary>
        public static string GetDisplayValue(this ClassificationItemType classificationItemType)
        {
            // get the member
            var memInfo = typeof(ClassificationItemType).GetMember(classificationItemType.ToString());
            if (memInfo.Length == 0) return String.Empty;

            // get display value attribute
            var attributes = memInfo[0].GetCustomAttributes(typeof(DisplayValueAttribute), true) as DisplayValueAttribute[];

            // return the value
            if (attributes.Length == 0) return "";
            return attributes[0].Value;
        }
        #endregion
    }
}
