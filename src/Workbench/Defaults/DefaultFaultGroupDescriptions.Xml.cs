using System.Xml;
using EVRALIX.Xml;

namespace EVRALIX.Workbench.Defaults
{
	// XML element names DefaultFaultGroupDescriptions reads and writes.
	internal static class MlTags
	{
		public const string DiagnosticDefaults = "DiagnosticDefaults";
		public const string DefaultFaultGroupDescriptions = "DefaultFaultGroupDescriptions";
		public const string RepairInstructionsAttribute = "RepairInstructionsAttribute";
		public const string BulletedListRepairItemFormat = "BulletedListRepairItemFormat";
		public const string BulletedListObjectFormat = "BulletedListObjectFormat";
		public const string BulletedListTopLevelRootFailureFormat = "BulletedListTopLevelRootFailureFormat";
		public const string BulletedListLowerLevelRootFailureFormat = "BulletedListLowerLevelRootFailureFormat";
		public const string BulletedListFormat = "BulletedListFormat";
		public const string CommaDelimitedRepairItemFormat = "CommaDelimitedRepairItemFormat";
		public const string ItemAspectFormat = "ItemAspectFormat";
	}

	internal static class XmlHelper
	{
		public static string ReadString(MlReader reader, string name) => reader.ReadStringData(name);
		public static void WriteElement(XmlWriter writer, string name, string value) => writer.WriteElementString(name, value ?? string.Empty);
	}
}
