using EVRALIX.Enums;

namespace EVRALIX.Workbench.PopupMessages
{
	/// <summary>
	/// Popup message display style enumeration.
	/// </summary>
	public enum MessageDisplayStyle
	{
		/// <summary>
		/// Display both caption and text.
		/// </summary>
		[StringValue("CaptionAndText")]
		[DisplayValue("Display both caption and text.")]
		CaptionAndText = 0,

		/// <summary>
		/// Display caption only.
		/// </summary>
		[StringValue("CaptionOnly")]
		[DisplayValue("Display caption only.")]
		CaptionOnly = 1,

		/// <summary>
		/// Display text only.
		/// </summary>
		[StringValue("TextOnly")]
		[DisplayValue("Display text only.")]
		TextOnly = 2,

		[StringValue("CaptionAndText")] [DisplayValue("Display both caption and text.")] Box = CaptionAndText,
		[StringValue("CaptionOnly")] [DisplayValue("Display caption only.")] Caption = CaptionOnly,
		[StringValue("TextOnly")] [DisplayValue("Display text only.")] Message = TextOnly,
	}
}
