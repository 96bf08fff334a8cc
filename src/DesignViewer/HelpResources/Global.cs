namespace DesignViewer.HelpResources
{
	/// <summary>Product name and copyright, as AssemblyInfo gives them.</summary>
	internal static class Global
	{
		public const string DEFAULT_PRODUCT_NAME = "DesignViewer";
		public const string EVRALIX_COPYRIGHT = " Copyright © 2024";
	}
}
