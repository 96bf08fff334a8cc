using EVRALIX.Enums;


namespace EVRALIX.Workbench.PopupMessages
{
	/// <summary>
	/// Icon size enumeration.
	/// </summary>
	public enum IconSize
	{
		/// <summary>
		/// 16x16 Pixel Icons.
		/// </summary>
		[StringValue("Size16X16")]
		[DisplayValue("Very Small")]
		Size16X16 = 16,

		/// <summary>
		/// 20x20 Pixel Icons.
		/// </summary>
		[StringValue("Size20X20")]
		[DisplayValue("Small")]
		Size20X20 = 20,

		/// <summary>
		/// 24x24 Pixel Icons.
		/// </summary>
		[StringValue("Size24X24")]
		[DisplayValue("Medium Small")]
		Size24X24 = 24,

		/// <summary>
		/// 32x32 Pixel Icons.
		/// </summary>
		[StringValue("Size32X32")]
		[DisplayValue("Medium")]
		Size32X32 = 32,

		/// <summary>
		/// 48x48 Pixel Icons.
		/// </summary>
		[StringValue("Size48X48")]
		[DisplayValue("Medium Large")]
		Size48X48 = 48,

		/// <summary>
		/// 64x64 Pixel Icons.
		/// </summary>
		[StringValue("Size64X64")]
		[DisplayValue("Large")]
		Size64X64 = 64,

		/// <summary>
		/// 92x92 Pixel Icons.
		/// </summary>
		[StringValue("Size92X92")]
		[DisplayValue("Very Large")]
		Size92X92 = 92,

		[StringValue("Size16X16")] [DisplayValue("Very Small")] Tiny = Size16X16,
		[StringValue("Size20X20")] [DisplayValue("Small")] Small = Size20X20,
		// Sizes named by where the icon is shown; pixel sizes chosen between the sizes above.
		[StringValue("Button")] [DisplayValue("Button")] Button = 18,
		[StringValue("Tab")] [DisplayValue("Tab")] Tab = 22,
		[StringValue("ActualSmall")] [DisplayValue("Actual Small")] ActualSmall = 28,
		[StringValue("Title")] [DisplayValue("Title")] Title = 40,
		[StringValue("Actual")] [DisplayValue("Actual")] Actual = 56,
	}
}
