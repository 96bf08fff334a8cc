/*
 * Supplies per-row data for the load status display. One extension reads a DatumType member's
 * display text from its StringValueAttribute, another picks one of three sizes by DatumStatus, and
 * DatumTypeItem holds a type's count and status.
 */
using EVRALIX.DataConverters.DASH;
using EVRALIX.Enums;
using System;

namespace EVRALIX.Project.Forms
{
    internal static class DatumTypeExtensions
    {
        public static String GetStringValue(this DatumType a)
        {
            // Reads the attribute from the enum member's reflected field; a member without the
            // attribute yields an empty string.
            StringValueAttribute[] attributes = (StringValueAttribute[])a.GetType().GetField(a.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);
            return attributes.Length > 0 ? attributes[0].Value : String.Empty;
        }
    }


    internal static class DatumStatusExtensions
    {
        public static System.Drawing.SizeF ChooseSize(this DatumStatus a, System.Drawing.SizeF totalsize, System.Drawing.SizeF validsize, System.Drawing.SizeF unvalidatedsize)
        {
            // None selects the total size, Valid the valid size, and every other status the
            // unvalidated size.
            switch (a)                
	        {
                case DatumStatus.None: 
                    return totalsize;
                case DatumStatus.Valid:
                    return validsize;
		        default:
                    return unvalidatedsize;
	        }
        }
    }

    public class DatumTypeItem
    {
        public DatumType DatumType { get; set; }
        public int Count { get; set; }
        public DatumStatus Status { get; set; }
        public Boolean IsSubType { get; private set; }

        /// <summary>
        /// A new item starts with a zero count and None status; IsSubType can only be set here.
        /// </summary>
        public DatumTypeItem(DatumType datumType, Boolean issubtype)
        {
            DatumType = datumType;
            IsSubType = issubtype;
            Count = 0;
            Status = DatumStatus.None;
        }
    }
}
