namespace EVRALIX.DataConverters
{
    /// <summary>Texts of the converters: element names of a report definition, dialog texts, node captions.</summary>
    internal static class Strings
    {
        public const string TemplateDataDefinition = "TRDDefinition";
        public const string TemplateDataDefinitionRoot = "Name";
        public const string TemplateDataDefinitionDescription = "Description";
        public const string TemplateDataDefinitionScript = "ScriptItemCollection";
        public const string TemplateDataDefinitionFields = "DataFields";
        public const string TemplateFileDialogFilter = "Word templates (*.doc;*.dot;*.docx;*.dotx)|*.doc;*.dot;*.docx;*.dotx|All files (*.*)|*.*";
        public const string TemplateWordFileDialogTitle = "Select a Word template";
        public const string UndefinedName = "Undefined";
        public const string UncertaintyNodeType = "Uncertainty";
        public const string UncertaintyShapeHeaderText = "Uncertainty {0}";

        /// <summary>The text of the given name, or the name itself when there is none.</summary>
        public static string Item(string name) => typeof(Strings).GetField(name)?.GetValue(null) as string ?? name;
    }
}

namespace EVRALIX.DataConverters.MSWordReports.DataFields
{
    /// <summary>Element names of the report data fields.</summary>
    internal static class LRSK
    {
        public const string KeySection = "Value";
        public const string TemplateType = "TemplateType";
        public const string _DataSelection = "DataSelection";
        public const string _CollectionFields = "DataFields";
    }

    /// <summary>The marks round a field name in a formatted text.</summary>
    internal static class TextExtractField
    {
        public const char BeginSubstitutionCharacter = '{';
        public const char EndSubstitutionCharacter = '}';
    }
}
