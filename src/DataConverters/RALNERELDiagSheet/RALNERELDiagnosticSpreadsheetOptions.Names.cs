namespace EVRALIX.DataConverters.RALNERELDiagSheet;

/// <summary>Element names of the options in project XML.</summary>
public partial class RALNERELDiagnosticSpreadsheetOptions
{
    public const string DefaultFailPrompt_Name = "DefaultFailPrompt";
    public const string DefaultPassPrompt_Name = "DefaultPassPrompt";
    public const string FaultCodeAttribute_Name = "FaultCodeAttribute";
    public const string IsolationPromptAttribute_Name = "IsolationPromptAttribute";
    public const string IsolationTestPromptSource_Name = "IsolationTestPromptSource";
    public const string LimitPrompt_Name = "LimitPrompt";
    public const string Outcome_Name = "Outcome";
    public const string ProcedureAuthorAttribute_Name = "ProcedureAuthorAttribute";
    public const string ProcedureAuthorExplicit_Name = "ProcedureAuthorExplicit";
    public const string ProcedureAuthorSource_Name = "ProcedureAuthorSource";
    public const string ProcedureConditionAttribute_Name = "ProcedureConditionAttribute";
    public const string ProcedureConditionExplicit_Name = "ProcedureConditionExplicit";
    public const string ProcedureConditionSource_Name = "ProcedureConditionSource";
    public const string ProcedureFCAttribute_Name = "ProcedureFCAttribute";
    public const string ProcedureFCExplicit_Name = "ProcedureFCExplicit";
    public const string ProcedureFCSource_Name = "ProcedureFCSource";
    public const string ProcedureTaskAttribute_Name = "ProcedureTaskAttribute";
    public const string ProcedureTaskExplicit_Name = "ProcedureTaskExplicit";
    public const string ProcedureTaskSource_Name = "ProcedureTaskSource";
    public const string ProcedureTitleAttribute_Name = "ProcedureTitleAttribute";
    public const string ProcedureTitleExplicit_Name = "ProcedureTitleExplicit";
    public const string ProcedureTitleSource_Name = "ProcedureTitleSource";
    public const string RALNERELDiagnosticSpreadsheetOptions_Name = "RALNERELDiagnosticSpreadsheetOptions";
    public const string RequiredResourcesAttribute_Name = "RequiredResourcesAttribute";
    public const string RequiredResourcesExplicit_Name = "RequiredResourcesExplicit";
    public const string RequiredResourcesSource_Name = "RequiredResourcesSource";
    public const string StepFormat_Name = "StepFormat";
    public const string SubstepDelimeter_Name = "SubstepDelimeter";
    public const string TestLimitDescription_Name = "TestLimitDescription";
}
