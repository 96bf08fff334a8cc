namespace EVRALIX.Workbench
{
    /// <summary>
    /// Message texts of the workbench configuration file dialogs.
    /// </summary>
    internal static class ResourceManager
    {
        public const string DIRECTORYNOEXSISTWARNING = "The configuration path is not a full path: ";
        public const string CLASSIFICATIONDATAERRORCAPTION = "Configuration Error";
        public const string CONFIRMDOWNCONVERTATION = "The configuration file exists. Replace it?";
        public const string CLASSIFICATIONFILETYPECONVERTCAPTION = "Replace Configuration";
        public const string FILENOTFOUNDWARNING = "The configuration file was not found: ";
        public const string CLASSIFICATIONNOTFOUNDCAPTION = "Configuration Not Found";
    }
}
