namespace EVRALIX.Project.Subsets
{
    internal static class Definitions
    {
        internal static class XML_FILE
        {
            internal const string ATTRIBUTENAME = "ATTRIBUTENAME";
            internal const string ATTRIBUTEVALUE = "ATTRIBUTEVALUE";
            internal const string COMPILETYPE = "COMPILETYPE";
            internal const string DESCRIPTION = "DESCRIPTION";
            internal const string ENTRIES = "ENTRIES";
            internal const string ID = "ID";
            internal const string ITEMTYPE = "ITEMTYPE";
            internal const string NAME = "NAME";
            internal const string SELECTIONSET = "SELECTIONSET";
        }
    }

    internal static class Elements
    {
        internal const string SelectionSetCombination = "SelectionSetCombination";
    }

    internal static class Attributes
    {
        internal const string At = "At";
        internal const string Operator = "Operator";
        internal const string References = "References";
    }

    internal static class MlElements
    {
        internal const string DESCRIPTION = "DESCRIPTION";
        internal const string ID = "ID";
        internal const string NAME = "NAME";
        internal const string SUBSETNAME = "SUBSETNAME";
    }
}
