namespace EVRALIX.Project.Scripting
{
    internal static class EVRALIXSizes
    {
        internal const int Integer = 4;
    }

    internal static class ScriptActionTag
    {
        internal const string dockReferenceTag = "dockReferenceTag";
        internal const string panelActionTag = "panelActionTag";
        internal const string panelTypeTag = "panelTypeTag";
    }

    internal static class XMLFields
    {
        internal const string SCRIPT_OBJECT = "SCRIPT_OBJECT";
        internal const string SCRIPT_OBJECT_COLLECTION = "SCRIPT_OBJECT_COLLECTION";
    }
}
