/*
 * Loads the import error logging settings from an XML options file and maps stored log-name labels
 * back to enum values. LoadOptions starts from defaults, overrides only the options present in the
 * file, and wraps the result in an ImportErrorOptions instance.
 */
using System;

namespace EVRALIX.Project.Tests.Results
{
	static class ErrorLogFilenameTypeExtensions
	{

		/// <summary>
		/// Only UniqueFileName yields a format string, with two placeholders; Primary and Secondary
		/// yield an empty string.
		/// </summary>
		public static string GetLabel(this ErrorLogFilenameType aType)
		{
			if (aType == ErrorLogFilenameType.UniqueFileName)
				return "_IBMReferenceError_{0}.{1}";
			else
				return "";
		}

		/// <summary>
		/// Matches the exact, case-sensitive enum name, so "Primary" gives Primary while "primary"
		/// falls back to UniqueFileName.
		/// </summary>
		public static ErrorLogFilenameType FromLabel(string label)
		{
			foreach (ErrorLogFilenameType type in Enum.GetValues(typeof(ErrorLogFilenameType)))
			{
				if (type.ToString() == label)
					return type;
			}
			return ErrorLogFilenameType.UniqueFileName;
		}

	}

	class ImportErrorOptions
	{
		public bool LogErrors { get; set; }
		public ErrorLogFilenameType LogFilenameType { get; set; }
		public string LogLocation { get; set; }
		public string DefaultLogFileName { get; set; }

		public ImportErrorOptions(bool aLogErrors, ErrorLogFilenameType aLogFilenameType, string aLogLocation, string aDefaultLogFileName)
		{
			this.LogErrors = aLogErrors;
			this.LogFilenameType = aLogFilenameType;
			this.LogLocation = aLogLocation;
			this.DefaultLogFileName = aDefaultLogFileName;
		}


		public static ImportErrorOptions LoadOptions()
		{
			bool logErrors = false;
			string logLocation = "", defaultLogFileName = "";
			ErrorLogFilenameType logFilenameType = ErrorLogFilenameType.UniqueFileName;


            // Only names listed in the file are read; a missing option keeps its default of false,
            // an empty string or UniqueFileName.
            foreach (string FLDName in Tools.GetXmlOptionNames("FLD\\ImportErrorOptions.xml"))
			{
				if (FLDName == "LogLocation")
					logLocation = Tools.GetXmlOption("FLD\\ImportErrorOptions.xml", "LogLocation", "");

				if (FLDName == "LogErrors")
					Boolean.TryParse(Tools.GetXmlOption("FLD\\ImportErrorOptions.xml", "LogErrors", false.ToString()), out logErrors);

				if (FLDName == "DefaultLogFileName")
					defaultLogFileName = Tools.GetXmlOption("FLD\\ImportErrorOptions.xml", "DefaultLogFileName", "");

				if (FLDName == "LogFilenameType")
				{
					string typeLabel = Tools.GetXmlOption("FLD\\ImportErrorOptions.xml", "LogFilenameType", ErrorLogFilenameType.UniqueFileName.ToString());
					logFilenameType = ErrorLogFilenameTypeExtensions.FromLabel(typeLabel);
				}

			}

			return new ImportErrorOptions(logErrors, logFilenameType, logLocation, defaultLogFileName);
		}

	}
}
