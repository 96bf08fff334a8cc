namespace EVRALIX
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	internal class WinFormStrings
	{
		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;

		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal WinFormStrings()
		{
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				global::System.Resources.ResourceManager resourceManager = resourceMan;
				if (resourceManager == null)
				{
					resourceMan = new global::System.Resources.ResourceManager("EVRALIXCommonLibraries.WinFormStrings", typeof(WinFormStrings).Assembly);
				}
				return resourceMan;
			}
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public static global::System.Globalization.CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

		public static string Comma => ResourceManager.GetString("Comma", resourceCulture);

		public static string NoMaintanance => ResourceManager.GetString("NoMaintanance", resourceCulture);

		public static string StartGlobalId => ResourceManager.GetString("StartGlobalId", resourceCulture);

		public static string StartTitleText => ResourceManager.GetString("StartTitleText", resourceCulture);

		public static string UnknownRepairItem => ResourceManager.GetString("UnknownRepairItem", resourceCulture);

		public static string EndText => ResourceManager.GetString("EndText", resourceCulture);

		public static string FailText1 => ResourceManager.GetString("FailText1", resourceCulture);

		public static string GTNotInProgress => ResourceManager.GetString("GTNotInProgress", resourceCulture);

		public static string GTNotStarted => ResourceManager.GetString("GTNotStarted", resourceCulture);

		public static string IsConfiguration => ResourceManager.GetString("IsConfiguration", resourceCulture);

		public static string IsNotConfiguration => ResourceManager.GetString("IsNotConfiguration", resourceCulture);

		public static string NoDiagnostic => ResourceManager.GetString("NoDiagnostic", resourceCulture);

		public static string PassText1 => ResourceManager.GetString("PassText1", resourceCulture);

		public static string ProbabilityColumnHeaderText => ResourceManager.GetString("ProbabilityColumnHeaderText", resourceCulture);

		public static string PromptAndRetest => ResourceManager.GetString("PromptAndRetest", resourceCulture);

		public static string PromptAndRetestButtonText => ResourceManager.GetString("PromptAndRetestButtonText", resourceCulture);

		public static string RepairAndContinue => ResourceManager.GetString("RepairAndContinue", resourceCulture);

		public static string RepairAndRetest => ResourceManager.GetString("RepairAndRetest", resourceCulture);

		public static string RepairInstructions => ResourceManager.GetString("RepairInstructions", resourceCulture);

		public static string RestartText => ResourceManager.GetString("RestartText", resourceCulture);

		public static string RetestButtonText => ResourceManager.GetString("RetestButtonText", resourceCulture);

		public static string RetestOnly => ResourceManager.GetString("RetestOnly", resourceCulture);

		public static string StartText => ResourceManager.GetString("StartText", resourceCulture);

		public static string SuspectColumnHeaderText => ResourceManager.GetString("SuspectColumnHeaderText", resourceCulture);

		public static string TestProcedure => ResourceManager.GetString("TestProcedure", resourceCulture);
	}
}
