namespace EVRALIX.Project.Design
{
    public partial class ClassificationItem
    {
        // XML names: the element, then the attributes InitializeReader reads and WriteXml writes.
        private const string XMLClassificationItem = "ClassificationItem", XMLID = "ID", XMLIndex = "Index",
            XMLName = "Name", XMLAttributeMatch = "AttributeMatch", XMLParentID = "ParentID";
    }

    internal static class LanguageStrings
    {
        /// <summary>Joins a parent classification item's name and a child's name.</summary>
        public const string ItemNameSeparator = " / ";
    }
}
