/*
 * Declares the enums behind the dropdown metadata fields. Each member pairs a StringValue, the
 * text form of the choice, with a DisplayValue, the label shown for it. Where the two differ, a
 * lookup by one text will not find the other, so changes must keep both in step.
 */
using System;
using System.Xml.XPath;

using EVRALIX.Enums;

namespace EVRALIX.DataConverters.RALNERELDiagSheet
{
	/// <summary>
	/// All of the enum strings that have been defined for use by the dropdown metadata fields
	/// </summary>

	public enum ProcedureTitleSource
	{
		/// <summary>
		/// Members take implicit values from 0, so DesignName is the default and
		/// DiagnosticProcedureTitle is 13; inserting a member mid-list renumbers every later one.
		/// </summary>
		[StringValue("DesignName"),DisplayValue("Design Name")]DesignName, 
		[StringValue("DesignAttribute"),DisplayValue("Design Attribute")]DesignAttribute, 
		[StringValue("ExplicitlyDefined"),DisplayValue("Explicitly Defined")]ExplicitlyDefined,
        [StringValue("ProcedureTestName"),DisplayValue("Procedure Test Name")]ProcedureTestName,
        [StringValue("ProcedureTestPrompt"),DisplayValue("Procedure Test Prompt")]ProcedureTestPrompt,
        [StringValue("ProcedureTestAttribute"),DisplayValue("Procedure Test Attribute")]ProcedureTestAttribute,
		/// <summary>
		/// From here through FC_SHORTDESC the StringValue equals the member name and the label adds
		/// the prefix "Defined in Data:". Separate bracketed attribute lists mean the same as one
		/// comma-separated list.
		/// </summary>
		[StringValue("PD_TITLE")][DisplayValue("Defined in Data: PD_TITLE")]PD_TITLE,
		[StringValue("POD_PROCEDURE_NAME")][DisplayValue("Defined in Data: POD_PROCEDURE_NAME")]POD_PROCEDURE_NAME,
		[StringValue("POD_QUERY")][DisplayValue("Defined in Data: POD_QUERY")]POD_QUERY,
		[StringValue("FC2_EXECTI_SHORTDESC")][DisplayValue("Defined in Data: FC2_EXECTI_SHORTDESC")]FC2_EXECTI_SHORTDESC,
		[StringValue("FC1_EXECTI_SHORTDESC")][DisplayValue("Defined in Data: FC1_EXECTI_SHORTDESC")]FC1_EXECTI_SHORTDESC,
		[StringValue("FC_SHORTDESC")][DisplayValue("Defined in Data: FC_SHORTDESC")]FC_SHORTDESC,
		/// <summary>
		/// Blank (12) is a separate choice from the sources above it, shown as "Leave Blank".
		/// </summary>
		[StringValue("Blank")][DisplayValue("Leave Blank")]Blank,
		[StringValue("DiagnosticProcedureTitle"), DisplayValue("DiagnosticProcedureTitle")]DiagnosticProcedureTitle
	}

	public enum TestStepFormat
	{
		[StringValue("TestDescription"),DisplayValue("Test Description")]TestDescription, 
		[StringValue("NumberedStepPrompts"),DisplayValue("Numbered Step Prompts")]NumberedStepPrompts, 
		[StringValue("NumberedStepLabels"),DisplayValue("Numbered Step Labels")]NumberedStepLabels,
		[StringValue("StepLabelStepPrompts"),DisplayValue("Step Label - Step Prompts")]StepLabelStepPrompts,
		/// <summary>
		/// These three StringValues hold spaces and a slash and differ from their member names;
		/// "Old Style List" is a prefix of "Old Style List/Chart", so only an exact text match
		/// keeps OLD and LIST apart.
		/// </summary>
		[StringValue("Old Style List/Chart")][DisplayValue("Do Not Use, Format Only")]OLD,
		[StringValue("Old Style List")][DisplayValue("Old Style List")]LIST,
		[StringValue("New Style List/Chart")][DisplayValue("New Style List/Chart")]NEW,
		[StringValue("Detailed"), DisplayValue("Detailed")]Detailed,
		[StringValue("TsOnly"), DisplayValue("TsOnly")]TsOnly,
		[StringValue("Expanded"), DisplayValue("Expanded")]Expanded,
		[StringValue("AlphaNumericNoSubsteps"), DisplayValue("AlphaNumericNoSubsteps")]AlphaNumericNoSubsteps
	}

	public enum TestLimitDescription
	{
		[StringValue("None"),DisplayValue("None")]						None,
		[StringValue("DerivedFromLimits"),DisplayValue("Derived From Limits")]	DerivedFromLimits,
        [StringValue("TestName"), DisplayValue("Test Name")]			            TestName,
		[StringValue("TestPrompt"),DisplayValue("Test Prompt")]					    TestPrompt,
        [StringValue("TestAttribute"), DisplayValue("Test Attribute")]			    TestAttribute,
        /// <summary>
        /// The label adds "With Steps", so it no longer matches the StringValue "TestDescription".
        /// </summary>
        [StringValue("TestDescription"), DisplayValue("Test Description With Steps")]     TestDescription,
		[StringValue("Range"), DisplayValue("Range")]Range
	}

	/// <summary>
	/// Both Blank (3) and None (4) exist as separate values; the default, at 0, is DesignAttribute,
	/// not None.
	/// </summary>
	public enum RequiredResourcesSource
	{
		[StringValue("DesignAttribute"),DisplayValue("Design Attribute")]DesignAttribute,
        [StringValue("AllTestResources"), DisplayValue("All Test Resources")] AllTestResources,
		[StringValue("ExplicitlyDefined")	,DisplayValue("Explicitly Defined")]ExplicitlyDefined,
		[StringValue("PD_REQ_RESOURCES")][DisplayValue("Defined in Data: PD_REQ_RESOURCES")]PD_REQ_RESOURCES,
		[StringValue("Blank")][DisplayValue("Leave Blank")]Blank,
		[StringValue("None"), DisplayValue("None")]None
	}
}
