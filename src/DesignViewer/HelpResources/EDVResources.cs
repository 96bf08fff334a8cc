namespace DesignViewer.HelpResources
{
    /// <summary>Texts of the About box.</summary>
    internal static class EDVResources
    {
        public const string Text_NA = "N/A";
        public const string Text_Version1Params = "{0}.{1}.{2}";
        public const string Text_Version2Params = "{0}.{1}.{2} {3}";
    }
}
