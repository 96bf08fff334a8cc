namespace EVRALIX.Workbench.Configuration
{
    public partial class SuspectListConfiguration
    {
        private const string X_SuspectSettings = "SuspectListConfiguration";
        private const string A_Suspect_SortType = "SortType";
        private const string A_Suspect_ShowSuspectedConnections = "ShowSuspectedConnections";
        private const string A_Suspect_ShowProbability = "ShowProbability";
        private const string A_Suspect_ShowRootFailures = "ShowRootFailures";
        private const string N_Suspect_DisplayAttribute = "DisplayAttribute";
        private const string A_Suspect_IndependentMode = "IndependentMode";
        private const string A_Suspect_AlwaysDisplayType = "AlwaysDisplayType";
    }
}
