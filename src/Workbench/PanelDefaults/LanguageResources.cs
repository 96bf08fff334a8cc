namespace EVRALIX
{
    /// <summary>Panel names shown in the workbench.</summary>
    internal static class LanguageResources
    {
        public const string ReferenceDocuments = "Reference Documents";
    }
}
