/*
 * Six option enums, each member carrying a StringValue equal to its own name and a DisplayValue
 * caption. Members named in upper case are captioned Defined in Data: followed by that name, and
 * Blank, where present, is captioned Leave Blank. No member has an explicit value, and None is
 * never first, so each enum defaults to its first member; for example,
 * default(ProcedureAuthorSource) is DesignContact.
 */
using EVRALIX.Enums;
using System;

namespace EVRALIX.DataConverters.RALNERELDiagSheet
{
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
        ExplicitlyDefined,
        /// <summary>
        /// The upper-case members start right after ExplicitlyDefined, here at 4 with
        /// PD_AUTHORED_BY, so adding a member above them renumbers them and everything after them.
        /// </summary>
        [StringValue("PD_AUTHORED_BY")][DisplayValue("Defined in Data: PD_AUTHORED_BY")]PD_AUTHORED_BY,
        [StringValue("POD_AUTHOR_NAME")][DisplayValue("Defined in Data: POD_AUTHOR_NAME")]POD_AUTHOR_NAME,
        [StringValue("POD_INVALID_TO_NAME")][DisplayValue("Defined in Data: POD_INVALID_TO_NAME")]POD_INVALID_TO_NAME,
        [StringValue("Blank")][DisplayValue("Leave Blank")]Blank,
        /// <summary>
        /// None is 8 here, after Blank at 7, so a check against None cannot rely on a zero value.
        /// </summary>
        [StringValue("None"), DisplayValue("None")]None

    }

    /// <summary>
    /// DesignAttribute is 0 here and in ProcedureFCSource but 1 in ProcedureAuthorSource and
    /// ProcedureTaskSource, so converting between these enums through their integers maps to
    /// different members.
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
        ExplicitlyDefined,
        [StringValue("PD_CONDITION")][DisplayValue("Defined in Data: PD_CONDITION")]PD_CONDITION,
        [StringValue("POD_STATEMENT")][DisplayValue("Defined in Data: POD_STATEMENT")]POD_STATEMENT,
        [StringValue("POD_CHANGED_VALUE")][DisplayValue("Defined in Data: POD_CHANGED_VALUE")]POD_CHANGED_VALUE,
        [StringValue("EDR_FC1_POSSIBVAL")][DisplayValue("Defined in Data: EDR_FC1_POSSIBVAL")]EDR_FC1_POSSIBVAL,
        [StringValue("EDR_FC2_POSSIBVAL")][DisplayValue("Defined in Data: EDR_FC2_POSSIBVAL")]EDR_FC2_POSSIBVAL,
        [StringValue("Blank")][DisplayValue("Leave Blank")]Blank,
        /// <summary>
        /// None sits at 11, with TestConditions (12) and TestAttribute (13) after it. Their
        /// captions repeat the member name without spacing, unlike the earlier members.
        /// </summary>
        [StringValue("None"), DisplayValue("None")]None,
        [StringValue("TestConditions"), DisplayValue("TestConditions")]TestConditions,
        [StringValue("TestAttribute"), DisplayValue("TestAttribute")]TestAttribute
    }

    public enum ProcedureFCSource
    {
        [StringValue("DesignAttribute")]
        [DisplayValue("Design Attribute")]
        DesignAttribute,

        [StringValue("ProcedureTestAttribute")]
        [DisplayValue("Procedure Test Attribute")]
        ProcedureTestAttribute,

        [StringValue("CombinedTestAttributes")]
        [DisplayValue("Combined Test Attribute")]
        CombinedTestAttributes,

        [StringValue("FaultGroupAttribute")]
        [DisplayValue("Fault Group Attribute")]
        FaultGroupAttribute,

        [StringValue("ExplicitlyDefined")]
        [DisplayValue("Explicitly Defined")]
        ExplicitlyDefined,
        /// <summary>
        /// FC2 is declared before FC1, giving FC2 the value 5 and FC1 the value 6.
        /// </summary>
        [StringValue("FC2")][DisplayValue("Defined in Data: FC2")]FC2,
        [StringValue("FC1")][DisplayValue("Defined in Data: FC1")]FC1,
        [StringValue("CASE_FC")][DisplayValue("Defined in Data: CASE_FC")]CASE_FC,
        [StringValue("EDR_FC2")][DisplayValue("Defined in Data: EDR_FC2")]EDR_FC2,
        [StringValue("Blank")][DisplayValue("Leave Blank")]Blank,
        [StringValue("None"), DisplayValue("None")]None
    }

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
        ExplicitlyDefined,
        [StringValue("PD_TASK")][DisplayValue("Defined in Data: PD_TASK")]PD_TASK,
        [StringValue("POD_NUMBER")][DisplayValue("Defined in Data: POD_NUMBER")]POD_NUMBER,
        [StringValue("POD_QUERY_COUNT")][DisplayValue("Defined in Data: POD_QUERY_COUNT")]POD_QUERY_COUNT,
        [StringValue("Blank")][DisplayValue("Leave Blank")]Blank,
        [StringValue("None"), DisplayValue("None")]None
    }

    /// <summary>
    /// IsolationTestPromptSource and OutcomePromptType have no Blank or None member. Their defaults
    /// are TestPrompt and OutcomeNameField.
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
        TestAttribute,
        [StringValue("PD_IT_COND_PROMPT")][DisplayValue("Defined in Data: PD_IT_COND_PROMPT")]PD_IT_COND_PROMPT,
        [StringValue("EDR_IT_COND_PROMPT")][DisplayValue("Defined in Data: EDR_IT_COND_PROMPT")]EDR_IT_COND_PROMPT,
        /// <summary>
        /// Name is captioned Name, unspaced like the last members of ProcedureConditionSource.
        /// </summary>
        [StringValue("Name"), DisplayValue("Name")]Name
    }

    public enum OutcomePromptType
    {
        [StringValue("OutcomeNameField")]
        [DisplayValue("Outcome Name Field")]
        OutcomeNameField,

        [StringValue("OutcomeDescField")]
        [DisplayValue("Outcome Description Field")]
        OutcomeDescField,
        [StringValue("EDR_OUTCOME_PROMPT")][DisplayValue("Defined in Data: EDR_OUTCOME_PROMPT")]EDR_OUTCOME_PROMPT,
        [StringValue("PD_OUTCOME_PROMPT")][DisplayValue("Defined in Data: PD_OUTCOME_PROMPT")]PD_OUTCOME_PROMPT,
        /// <summary>
        /// PassFail has value 4, and its caption is the bare member name.
        /// </summary>
        [StringValue("PassFail"), DisplayValue("PassFail")]PassFail
    }
}
