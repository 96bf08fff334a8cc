/*
 * Defines design-level enums for classification, view modes, I/O flags, object and item kinds,
 * rate units, repair-item visibility and symbol flags. Most members carry StringValue and some
 * DisplayValue text for their string forms. ItemType and IoType take their values from ObjectType,
 * so a number keeps one meaning across the three enums.
 */
using System;
using EVRALIX.Enums;

namespace EVRALIX.Project.Design
{
    /// <summary>
    /// ExplicitlyDefined is 0, so an unset ClassificationDefinedBy means explicitly defined.
    /// </summary>
    public enum ClassificationDefinedBy : int
    {
        [DisplayValue("Explicitly Defined")]
        [StringValue("ExplicitlyDefined")]
        ExplicitlyDefined = 0,
        [DisplayValue("Defined By Attribute")]
        [StringValue("DefinedByAttribute")]
        DefinedByAttribute = 1,
    }

    /// <summary>
    /// Members are distinct bits that can be combined. For example, Item | Function is 3, and None
    /// (0) is the empty set.
    /// </summary>
    [Flags]
    public enum ClassificationItemType : byte
    {
        [DisplayValue("None")]
        [StringValue("None")]
        None = 0,
        [DisplayValue("Item")]
        [StringValue("Item")]
        Item = 1,
        [DisplayValue("Function")]
        [StringValue("Function")]
        Function = 2,
        [DisplayValue("Failure Mode")]
        [StringValue("FailureMode")]
        FailureMode = 4,
        [DisplayValue("Tests")]
        [StringValue("Tests")]
        Tests = 8,
    }

    /// <summary>
    /// Diagnostic and Test are aliases of DiagnosticView (1) and TestView (2). CommandEquation
    /// takes the next free value, 3.
    /// </summary>
    public enum DesignViewMode : byte
    {
        [DisplayValue("Design View")]
        DesignView = 0,
        [DisplayValue("Diagnostic Status View")]
        DiagnosticView = 1,
        [DisplayValue("Test Coverage View")]
        TestView = 2,
        [DisplayValue("Diagnostic Status View")]
        Diagnostic = DiagnosticView,
        [DisplayValue("Test Coverage View")]
        Test = TestView,
        [DisplayValue("Command Equation View")]
        CommandEquation = 3,
    }

    /// <summary>
    /// Input (1) and Output (2) are bits, and Bidirectional is their union (3). No, Yes and
    /// Conditional sit on separate bits 4, 8 and 16, so one value can hold a direction plus these
    /// markers, e.g. Input | Yes = 9. Unknown is 0, the empty combination.
    /// </summary>
    [Flags]
    public enum FlagType : int
    {
        [StringValue("Unknown")]
        Unknown = 0,
        [StringValue("Input")]
        Input = 1,
        [StringValue("Output")]
        Output = 2,
        [StringValue("Bidirectional")]
        Bidirectional = 3,
        [StringValue("No")]
        No = 4,
        [StringValue("Yes")]
        Yes = 8,
        [StringValue("Conditional")]
        Conditional = 16,
    }

    /// <summary>
    /// Internal only; its StringValue texts contain spaces, unlike the member names.
    /// </summary>
    internal enum GridType : int
    {
        [StringValue("None")]
        None = 0,
        [StringValue("Dot Grid")]
        DotGrid = 1,
        [StringValue("Line Grid")]
        LineGrid = 2,
    }

    /// <summary>
    /// Carries no string attributes, so its string form is the member name.
    /// </summary>
    public enum ItemReferenceType : int
    {
        Unknown = 0,
        Item = 1,
        ItemObject = 2,
        ItemAspect = 3,
    }

    /// <summary>
    /// Several StringValue texts differ from the member names: Part is "Component", State is "I/O
    /// Flag", and AnnoObject is "Annotation". IO is an alias of State (3). Explicit values then
    /// continue from 7 to 12.
    /// </summary>
    public enum ObjectType : int
    {
        [StringValue("Unknown")]
        Unknown = 0,
        [StringValue("Component")]
        Part = 1,
        [StringValue("Assembly")]
        Assembly = 2,
        [StringValue("I/O Flag")]
        State = 3,
        [StringValue("Annotation")]
        AnnoObject = 4,
        [StringValue("Item")]
        Item = 5,
        [StringValue("Node")]
        Node = 6,
        [StringValue("I/O Flag")]
        IO = State,
        [StringValue("Design")] Design = 7,
        [StringValue("Block")] Block = 8,
        [StringValue("Function")] Function = 9,
        [StringValue("Block Path")] BlockPath = 10,
        [StringValue("Element")] Element = 11,
        [StringValue("Element Path")] ElementPath = 12,
    }

    /// <summary>Kind of an Item: a component or an assembly of further objects.</summary>
    public enum ItemType
    {
        /// <summary>
        /// Comp is ObjectType.Item (5) and Assembly is ObjectType.Assembly (2), so a cast between
        /// ItemType and ObjectType keeps the kind.
        /// </summary>
        Comp = ObjectType.Item,
        Assembly = ObjectType.Assembly,
    }

    /// <summary>Kind of an IoObject.</summary>
    public enum IoType
    {
        /// <summary>
        /// IoDevice equals ObjectType.IO, which is ObjectType.State (3).
        /// </summary>
        IoDevice = ObjectType.IO,
    }

    /// <summary>
    /// Specified is 0, so an unset rate unit reads as Specified.
    /// </summary>
    public enum RateUnit : byte
    {
        [StringValue("Specified")]
        Specified = 0,
        [StringValue("percent")]
        Percent = 1,
    }

    /// <summary>
    /// Values run from 0 to 13 with no aliases. Each value pairs a DisplayValue caption with a
    /// StringValue text that has no spaces.
    /// </summary>
    public enum RepairItemVisibility : byte
    {
        [DisplayValue("Primary Suspect")]
        [StringValue("PrimarySuspect")]
        PrimarySuspect = 0,
        [DisplayValue("Primary Suspect With Root Failures")]
        [StringValue("PrimarySuspectFailures")]
        PrimarySuspectFailures = 1,
        [DisplayValue("Secondary Suspect")]
        [StringValue("SecondarySuspect")]
        SecondarySuspect = 2,
        [DisplayValue("Secondary Suspect With Root Failures")]
        [StringValue("SecondarySuspectFailures")]
        SecondarySuspectFailures = 3,
        [DisplayValue("Never Displayed")]
        [StringValue("NeverDisplayed")]
        NeverDisplayed = 4,
        [DisplayValue("Off"), StringValue("Off")] Off = 5,
        [DisplayValue("All"), StringValue("All")] All = 6,
        [DisplayValue("On"), StringValue("On")] On = 7,
        [DisplayValue("Lowest Level"), StringValue("LowestLevel")] LowestLevel = 8,
        [DisplayValue("Parent Only"), StringValue("ParentOnly")] ParentOnly = 9,
        [DisplayValue("Repair Object"), StringValue("RepairObject")] RepairObject = 10,
        [DisplayValue("Hidden"), StringValue("Hidden")] Hidden = 11,
        [DisplayValue("Top Level Root Failure"), StringValue("TopLevelRootFailure")] TopLevelRootFailure = 12,
        [DisplayValue("Lower Level Root Failure"), StringValue("LowerLevelRootFailure")] LowerLevelRootFailure = 13,
    }

    /// <summary>
    /// Carries no string attributes; the names themselves are the string forms.
    /// </summary>
    public enum SymbolFlagType : byte
    {
        Unknown = 0,
        IDAWG = 1,
        CasualtiesDFD = 2,
        Checklist = 3,
        STRUCTURED_TEXT = 4,
        INFORMATION_RECORD = 5,
        ARTIFACT = 6,
        Shape = 7,
        Direction = 8,
    }

}
