using System;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Forms;

namespace EVRALIX.Common
{
	public static class EVRALIXMessageBox
	{
		public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => MessageBoxEVRALIX.Show(text, caption, buttons, icon);
	}

	public static class Localize
	{
		public static string Format(string format, params object[] args) => string.Format(CultureInfo.CurrentCulture, format, args);
	}

	/// <summary>Logs a caught exception and shows its message, captioned with the type that caught it.</summary>
	public static class EVRALIXExceptionHandler
	{
		public static void ShowException(Exception ex, Type source)
		{
			ExceptionLogger.Log(ex);
			EVRALIX.Workbench.Configuration.ExceptionHandling.Show(ex, source);
		}
	}

	public static class Common
	{
		public static void ShowException(Exception ex, Type source) => EVRALIXExceptionHandler.ShowException(ex, source);
	}
}

namespace EVRALIX.Common.Log
{
	public class Log
	{
		public static readonly Log GlobalInstance = new Log();

		/// <summary>Writes the exception, after the given text, to the trace listeners.</summary>
		public void GenerateLogFromException(string text, Exception ex) => Trace.WriteLine(text + ExceptionLogger.Describe(ex));
	}
}

namespace EVRALIX
{
	public static class AppLog
	{
		public static void ShowException(Exception ex) => EVRALIX.Common.EVRALIXExceptionHandler.ShowException(ex, typeof(AppLog));
	}

	/// <summary>Texts of the workbench's open-file messages.</summary>
	public static class EVRALIXResources
	{
		public static class Strings
		{
			public const string InvalidName = "The file '{0}' does not exist or its name is not valid.";
			public const string OpenError = "Open Error";
		}
	}
}

namespace EVRALIX.Utility
{
	public static class StringUtil
	{
		public static int partcomp(string a, string b) => EVRALIX.Project.Maintenance.StringUtil.partcomp(a, b);
	}
}
