using EVRALIX.Enums;
using System;

namespace EVRALIX.DataConverters.RALNERELDiagSheet
{
    /// <summary>
    /// Sets where an exported procedure takes its author from; ExplicitlyDefined uses a value
    /// entered directly.
    /// </summary>
    public enum ProcedureAuthorSource
    {
        [StringValue("DesignContact")]
        [DisplayValue("Design Contact")]
        DesignContact,

        [StringValue("DesignAttribute")]
        [DisplayValue("Design Attribute")]
        DesignAttribute,

        [StringValue("ProcedureTestAttribute")]
        [DisplayValue("Procedure Test Attribute")]
        ProcedureTestAttribute,

        [StringValue("ExplicitlyDefined")]
        [DisplayValue("Explicitly Defined")]
        ExplicitlyDefined

    }

    /// <summary>
    /// Sets where the procedure conditions come from; the Combined option merges pre-conditions
    /// across tests, the Procedure option takes only the procedure test's.
    /// </summary>
    public enum ProcedureConditionSource
    {
        [StringValue("DesignAttribute")]
        [DisplayValue("Design Attribute")]
        DesignAttribute,

        [StringValue("CombinedTestPreConditions")]
        [DisplayValue("Combined Test Pre-Conditions")]
        CombinedTestPreConditions,

        [StringValue("ProcedureTestPreConditions")]
        [DisplayValue("Procedure Test Pre-Conditions")]
        ProcedureTestPreConditions,

        [StringValue("ProcedureTestAttribute")]
        [DisplayValue("Procedure Test Attribute")]
        ProcedureTestAttribute,

        [StringValue("ExplicitlyDefined")]
        [DisplayValue("Explicitly Defined")]
        ExplicitlyDefined
    }

    /// <summary>
    /// Sets the source of the FC value, from the design, a test, combined tests, the fault group,
    /// or an explicit value.
    /// </summary>
    public enum ProcedureFCSource
    {
        [StringValue("DesignAttribute")]
        [DisplayValue("Design Attribute")]
        DesignAttribute,

        [StringValue("ProcedureTestAttribute")]
        [DisplayValue("Procedure Test Attribute")]
        ProcedureTestAttribute,

        /// <summary>
        /// StringValue is plural while the display title is singular; match on StringValue, not the
        /// title.
        /// </summary>
        [StringValue("CombinedTestAttributes")]
        [DisplayValue("Combined Test Attribute")]
        CombinedTestAttributes,

        [StringValue("FaultGroupAttribute")]
        [DisplayValue("Fault Group Attribute")]
        FaultGroupAttribute,

        [StringValue("ExplicitlyDefined")]
        [DisplayValue("Explicitly Defined")]
        ExplicitlyDefined
    }

    /// <summary>
    /// Sets where the procedure task text comes from.
    /// </summary>
    public enum ProcedureTaskSource
    {
        [StringValue("DesignName")]
        [DisplayValue("Design Name")]
        DesignName,

        [StringValue("DesignAttribute")]
        [DisplayValue("Design Attribute")]
        DesignAttribute,

        [StringValue("ProcedureTestAttribute")]
        [DisplayValue("Procedure Test Attribute")]
        ProcedureTestAttribute,

        [StringValue("ExplicitlyDefined")]
        [DisplayValue("Explicitly Defined")]
        ExplicitlyDefined
    }

    /// <summary>
    /// Sets which test field becomes the isolation prompt.
    /// </summary>
    public enum IsolationTestPromptSource
    {
        [StringValue("TestPrompt")]
        [DisplayValue("Test Prompt")]
        TestPrompt,

        [StringValue("TestName")]
        [DisplayValue("Test Name")]
        TestName,

        [StringValue("TestAttribute")]
        [DisplayValue("Test Attribute")]
        TestAttribute
    }

    /// <summary>
    /// Picks whether an outcome prompt uses the outcome's name or its description.
    /// </summary>
    public enum OutcomePromptType
    {
        [StringValue("OutcomeNameField")]
        [DisplayValue("Outcome Name Field")]
        OutcomeNameField,

        [StringValue("OutcomeDescField")]
        [DisplayValue("Outcome Description Field")]
        OutcomeDescField
    }
}
