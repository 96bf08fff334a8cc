using System;
using System.Xml.Serialization;
using EVRALIX.Enums;
namespace EVRALIX.Workbench
{
	namespace Defaults
	{
		/// <summary>
		/// Repair detail bulleted list formats enumeration.
		/// </summary>
		[Flags]
		public enum BulletedListFormat
		{
			/// <summary>
			/// Show nothing.
			/// </summary>
			[StringValue("None")]
			[DisplayValue("DisplayNothing")]
			None = 0x00,
			
			/// <summary>
			/// Show repair items only.
			/// </summary>
			[StringValue("RepairItems")]
			[DisplayValue("Display only repair items.")]
			RepairItems = 0x01,

			/// <summary>
			/// Show root failures only.
			/// </summary>
			[StringValue("RootFailures")]
			[DisplayValue("Display only root failures.")]
			RootFailures = 0x02,

			/// <summary>
			/// Show repair objects only.
			/// </summary>
			[StringValue("RepairObjects")]
			[DisplayValue("Display only repair objects.")]
			RepairObjects = 0x04,

			/// <summary>
			/// Show repair items and root failures.
			/// </summary>
			[StringValue("ItemsAndFailures")]
			[DisplayValue("Display only repair items and root failures.")]
			ItemsAndFailures = 0x01 | 0x02,

			/// <summary>
			/// Show repair objects and root failures.
			/// </summary>
			[StringValue("ObjectsAndFailures")]
			[DisplayValue("Display only repair objects and root failures.")]
			ObjectsAndFailures = 0x04 | 0x02,

			/// <summary>
			/// Show repair items and repair objects.
			/// </summary>
			[StringValue("ItemsAndObjects")]
			[DisplayValue("Display only repair items and repair objects.")]
			ItemsAndObjects = 0x01 | 0x04,

			/// <summary>
			/// Show all repair details.
			/// </summary>
			[StringValue("All")]
			[DisplayValue("Display all repair details.")]
			All = 0x01 | 0x02 | 0x04,
		}
	}
}

namespace EVRALIX.Workbench.Defaults
{
    internal static class BulletedListFormatExtensions
    {
        public static string GetStringValue(this BulletedListFormat format) => format.GetAttributeText<StringValueAttribute>();
    }

    internal static class BulletedListFormatClass
    {
        /// <summary>
        /// Unknown text gives None.
        /// </summary>
        public static BulletedListFormat ParseStringValue(string text)
        {
            EnumAttributeExtensions.TryParseStringValue(text, out BulletedListFormat format);
            return format;
        }
    }
}
