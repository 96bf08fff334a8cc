using System;
using System.Diagnostics;
using System.IO;
using System.Xml;

namespace EVRALIX.DataConverters.DependencyMatrix
{
    /// <summary>Element and attribute names of a saved dependency matrix worksheet.</summary>
    internal static class DependencyMatrixWorksheetIdentifier
    {
        public const string DependencyMatrixWorksheet = "WORKSHEET";
        public const string ID = "ID";
        public const string SheetName = "NAME";
        public const string SheetDescription = "description";
        public const string DependencyType = "dependencyType";
        public const string SelectionType = "selectionType";
        public const string SubsetID = "subsetID";
        public const string DetectedSymbol = "detectedSymbol";
        public const string NotDetectedSymbol = "notDetectedSymbol";
        public const string ProvenSymbol = "provenSymbol";
        public const string NotProvenSymbol = "notProvenSymbol";
        public const string SymbolDisplayType = "symbolDisplayType";
        public const string IncludedGroups = "includedGroups";
        public const string BackGroundColorType = "backgroundColorType";
    }

    internal static class ExportDataSettings
    {
        /// <summary>The element wrapping a project item's dependency matrices.</summary>
        public const string XmlDependencyMatrixTag = "DependencyMatrices";
    }

    /// <summary>Default cell symbols of a new worksheet.</summary>
    internal static class Resources
    {
        public const string UDGMDetectedSymbol = "X";
        public const string UDGMNotDetectedSymbol = "";
        public const string UDGMProvenSymbol = "P";
        public const string UDGMNotProvenSymbol = "";
    }

    internal static class PredefinedItems
    {
        /// <summary>The first test ID after the predefined ones.</summary>
        public const int PredefinedItems2 = 2;
    }

    internal static class DependencyMatrixXmlExtensions
    {
        public static void FormatElementCDATA(this XmlWriter writer, string name, string value)
        {
            writer.WriteStartElement(name);
            writer.WriteCData(value);
            writer.WriteEndElement();
        }
    }
}

namespace EVRALIX.Utilities
{
    internal static class FileLocationManager
    {
        /// <summary>Where a file of this name lies when installed for a licence type: the program folder's licence-type subfolder.</summary>
        public static string GetInstallModeFilePath(string licenseType, string path) =>
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, licenseType ?? string.Empty, Path.GetFileName(path));
    }
}

namespace EVRALIX.IO
{
    internal static class ErrorLogger
    {
        public static void LogException(Exception ex, Type source) => Trace.TraceError("{0}: {1}", source.Name, ex);
    }
}
