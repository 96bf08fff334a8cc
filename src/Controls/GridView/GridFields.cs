/// <summary>Names of the fixed grid columns and tree entries (column names, headers and data fields).</summary>
internal static partial class GridFields
{
    public const string ID = "ID";
    public const string CID = "CID";
    public const string ItemID = "Item ID";
    public const string Name = "Name";
    public const string Property = "Property";
    public const string Value = "Value";
    public const string Context = "Context";
    public const string Contexts = "Contexts";
    public const string FailureContext = "Failure Context";
    public const string Systems = "Systems";
    public const string HasItem = "Has Item";
    public const string FailureModeKey = "Failure Mode Key";
    public const string Assignment = "Assignment";
    public const string Severity = "Severity";
    public const string FailureRate = "Failure Rate";
    public const string RelativeFailureProbability = "Relative Failure Probability";
    public const string RawRateValue = "Raw Rate Value";
    public const string UnitReference = "Unit Reference";
    public const string UnitDesignation = "Unit Designation";
    public const string Relationships = "Relationships";
    public const string AdditionalData = "Additional Data";
}
