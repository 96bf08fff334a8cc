namespace EVRALIX.Project.Maintenance
{
    internal static class Constants
    {
        internal const string DEFAULT_NO_FAULTS_FOUND_TEXT = "No faults found";
        internal const string NEWLINE = "\r\n";
        internal const int SIZEOF_INT = 4;
        internal const int SIZEOF_SHORT = 2;
        internal const string TAB = "\t";
    }

    internal static class GlobalXml
    {
        internal const string XML_ATTR = "XML_ATTR";
        internal const string XML_DESC = "XML_DESC";
        internal const string XML_DIAGMLVERSION = "XML_DIAGMLVERSION";
        internal const string XML_EQUIPMENTACTION = "XML_EQUIPMENTACTION";
        internal const string XML_IDNAME = "XML_IDNAME";
        internal const string XML_NAME = "XML_NAME";
    }

    internal static class Tag
    {
        internal const string ButtonLabel = "ButtonLabel";
        internal const string DescriptionSourceCollection = "DescriptionSourceCollection";
        internal const string DescriptionSources = "DescriptionSources";
        internal const string HashCode = "HashCode";
        internal const string ID = "ID";
        internal const string MaintenanceBehavior = "MaintenanceBehavior";
        internal const string MaintenanceType = "MaintenanceType";
        internal const string Messages = "Messages";
        internal const string Name = "Name";
        internal const string RepairItemGroup = "RepairItemGroup";
        internal const string RepairItems = "RepairItems";
        internal const string RetestBehavior = "RetestBehavior";
        internal const string ScreenLayoutID = "ScreenLayoutID";
    }

    internal static class XmlMl
    {
        internal const string Attribute = "Attribute";
        internal const string Sel = "Sel";
    }
}
