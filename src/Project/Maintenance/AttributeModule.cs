namespace EVRALIX.Project.Maintenance
{
    internal static class AttributeModule
    {
        public static string GetTextValue(EVRALIX.Project.Types.Attr attribute) => attribute.ToString();
    }
}
