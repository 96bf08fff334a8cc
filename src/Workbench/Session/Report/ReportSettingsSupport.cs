using System.Xml;
using EVRALIX.Xml;
using Microsoft.Win32;

namespace EVRALIX.Workbench.Session.Report
{
    internal static class EVRALIXDefs
    {
        public const string RegistryKeyReportSettings = @"Software\EVRALIX.Workbench\Settings\Report";
    }

    /// <summary>
    /// String values under HKEY_CURRENT_USER.
    /// </summary>
    internal static class SettingsRegistry
    {
        public static string GetRegistryEntry(string keyPath, string name, string defaultValue)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(keyPath))
                return key?.GetValue(name) as string ?? defaultValue;
        }

        public static void SetRegistryEntry(string keyPath, string name, string value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(keyPath))
                key.SetValue(name, value);
        }
    }

    internal class RegistryView
    {
        public const string SessionReportDatabaseOptionsRegistryPath = @"Software\EVRALIX.Workbench\Settings\Report\Database";
        private readonly string _keyPath;

        public RegistryView(string keyPath) { _keyPath = keyPath; }

        public string QueryValue(string name, string defaultValue) => SettingsRegistry.GetRegistryEntry(_keyPath, name, defaultValue);
        public void AddValue(string name, object value) => SettingsRegistry.SetRegistryEntry(_keyPath, name, value.ToString());
    }

    internal static class MlUtils
    {
        public static bool getBoolFromValue(MlReader reader, string name) => reader.ReadBoolean(name);
        public static string getStringFromValue(MlReader reader, string name) => reader.ReadString(name);
        public static void writeBoolIntoElement(XmlWriter writer, string name, ref bool value) => writer.WriteElementString(name, value.ToString());
    }

    /// <summary>
    /// Values go into child elements, the form MlReader hands to Import.
    /// </summary>
    internal static class ReportXmlWriterExtensions
    {
        public static void WriteAttribute(this XmlWriter writer, string name, ref bool value) => writer.WriteElementString(name, value.ToString());
        public static void WriteAttribute(this XmlWriter writer, string name, ref int value) => writer.WriteElementString(name, value.ToString());
    }
}
