using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.XPath;


using EVRALIX.Enums;

namespace EVRALIX.DataConverters.DASH
{
	#region Source Interface Enums

	/// <summary>
	/// All of the enum strings that have been defined for use in
	/// DASH XML Shape Types.
	/// </summary>
	public enum DASHShapeType
	{
		// The string values assigned here must exactly match the
		// XML CDATA strings used in the DASH XML.
		[StringValue("NotSpecified"),DisplayValue("Not Specified"),Description("")]
		NotSpecified,
		[StringValue("AddFaultFilters"),DisplayValue("Add Fault Filters"),Description("")]
		AddFaultFilters,
		[StringValue("AddFaultShape"),DisplayValue("Add Fault Shape"),Description("")]
		AddFaultShape,
		[StringValue("AddIETMShape"),DisplayValue("Add IETM Shape"),Description("")]
		AddIETMShape,
		[StringValue("AlertShape"),DisplayValue("Alert Shape"),Description("")]
		AlertShape,
		[StringValue("ClearFaultFilters"),DisplayValue("Clear Fault Filters"),Description("")]
		ClearFaultFilters,
		[StringValue("ClearFaultsShape"),DisplayValue("Clear Faults Shape"),Description("")]
		ClearFaultsShape,
		[StringValue("CommitActionsShape"),DisplayValue("Commit Actions Shape"),Description("")]
		CommitActionsShape,
		[StringValue("DataDecisionShape"),DisplayValue("Data Decision Shape"),Description("")]
		DataDecisionShape,
		[StringValue("DecisionSwitchShape"),DisplayValue("Decision Switch Shape"),Description("")]
		DecisionSwitchShape,
		[StringValue("IBITDecisionShape"),DisplayValue("IBIT Decision Shape"),Description("")]
		IBITDecisionShape,
		[StringValue("InformationalStatementShape"),DisplayValue("Informational Statement Shape"),Description("")]
		InformationalStatementShape,
		[StringValue("MaintenanceModeShape"),DisplayValue("Maintenance Mode Shape"),Description("")]
		MaintenanceModeShape,
		[StringValue("ModifyFaultDetailsShape"),DisplayValue("Modify Fault Details Shape"),Description("")]
		ModifyFaultDetailsShape,
		[StringValue("RemoveAmbiguityShape"),DisplayValue("Remove Ambiguity Shape"),Description("")]
		RemoveAmbiguityShape,
		[StringValue("ReturnShape"),DisplayValue("Return Shape"),Description("")]
		ReturnShape,
		[StringValue("RuntimeDataRequestShape"),DisplayValue("Runtime DataRequest Shape"),Description("")]
		RuntimeDataRequestShape,
		[StringValue("ScriptDecisionShape"),DisplayValue("Script Decision Shape"),Description("")]
		ScriptDecisionShape,
		[StringValue("SetAmbiguityShape"),DisplayValue("Set Ambiguity Shape"),Description("")]
		SetAmbiguityShape,
		[StringValue("SetVariablesShape"),DisplayValue("Set Variables Shape"),Description("")]
		SetVariablesShape,
		[StringValue("StartShape"),DisplayValue("Start Shape"),Description("")]
		StartShape,
		[StringValue("SubFunctionShape"),DisplayValue("Sub-Function Shape"),Description("")]
		SubFunctionShape,
		[StringValue("UncertaintyShape"),DisplayValue("Uncertainty Shape"),Description("")]
		UncertaintyShape,
		[StringValue("UserDecisionShape"),DisplayValue("User Decision Shape"),Description("")]
		UserDecisionShape,
		[StringValue("WaitShape"),DisplayValue("Wait Shape"),Description("")]
		WaitShape,
        [StringValue("Subscriptions"),DisplayValue("Subscriptions"),Description("")]
        Subscriptions,
		[StringValue("InputVariables"),DisplayValue("Input Variables"),Description("")]
		InputVariables,
		[StringValue("ErrorSequenceStart"),DisplayValue("Error Sequence Start"),Description("")]
		ErrorSequenceStart
	}

	/// <summary>
	/// The Description texts are user-facing explanations of each ambiguity update mode. Only
	/// DoNotUpdate leaves ambiguities unchanged.
	/// </summary>
	enum AmbiguityUpdate
	{
		[StringValue("DoNotUpdate"),DisplayValue("Do Not Update"),Description("Do not update ambiguities.")]
		DoNotUpdate,
		[StringValue("UpdateDeltaItems"),DisplayValue("Update Changed Items"),Description("Update only the changes to the suspected items using the Set/Remove Ambiguity shapes.  Fault Codes will be updated using the Set/Remove Fault Code shapes.")]
		UpdateDeltaItems,
		[StringValue("UpdateDeltaFaultCodes"),DisplayValue("Update Changed Fault Codes"),Description("Update only changes to suspected fault codes.  One set/remove ambiguity shape will be included for each fault code set or removed.")]
		UpdateDeltaFaultCodes,
		[StringValue("FullItemList"),DisplayValue("Full Item List"),Description("Uses one Set Ambiguity shape to list the items and one Add Fault Filters")]
		FullItemList,
		[StringValue("FullFaultCodeList"),DisplayValue("Full Fault Code List"),Description("List all suspected fault groups.")]
		FullFaultCodeList,
	}
	
	/// <summary>
	/// All of the enum strings that have been defined for use in
	/// DASH XML Decision Operators.
	/// </summary>
	public enum DecisionOperator
	{
		// The string values assigned here must exactly match the
		// XML CDATA strings used in the DASH XML.
		[StringValue("EQ"),DisplayValue("equal")]
		EQ,
		/// <summary>
		/// The member names are compared against the XML as StringValues. A DisplayValue is only
		/// the text shown in the dropdown, and it can be edited without affecting parsing.
		/// </summary>
		[StringValue("LT"),DisplayValue("less than")]
		LT,
		[StringValue("GT"),DisplayValue("greater than")]
		GT,
		[StringValue("LE"),DisplayValue("less than or equal to")]
		LE,
		[StringValue("GE"),DisplayValue("greater than or equal to")]
		GE,
		[StringValue("NE"),DisplayValue("not equal")]
		NE,
		/// <summary>
		/// For EXISTS only the key is checked and the value is ignored. For EXPRESSION the reverse
		/// holds: the value is used and the key is ignored.
		/// </summary>
		[StringValue("EXISTS"),DisplayValue("field value exists (value is ignored)")]
		EXISTS,
		[StringValue("EXPRESSION"),DisplayValue("value is an expression (key is ignored)")]
		EXPRESSION,
		/// <summary>
		/// DEFAULT has no counterpart in ConditionOperator. It marks the decision path that has no
		/// key, operator or value, and that path is taken when every other condition fails.
		/// </summary>
		[StringValue("DEFAULT"),DisplayValue("Default path if all conditions fail (default is a decision path with no key/operator/value specified)")]
		DEFAULT,
	}

	/// <summary>
	/// All of the enum strings that have been defined for use in
	/// DASH XML SwitchCondition Operators.
	/// </summary>
	enum ConditionOperator
	{
		// The string values assigned here must exactly match the
		// XML CDATA strings used in the DASH XML.
		[StringValue("NotSpecified"),DisplayValue("Not Specified")]
		NotSpecified,
		[StringValue("EQ"),DisplayValue("equal")]
		EQ,
		[StringValue("LT"),DisplayValue("less than")]
		LT,
		[StringValue("GT"),DisplayValue("greater than")]
		GT,
		[StringValue("LE"),DisplayValue("less than or equal to")]
		LE,
		[StringValue("GE"),DisplayValue("greater than or equal to")]
		GE,
		[StringValue("NE"),DisplayValue("not equal")]
		NE,
		[StringValue("EXISTS"),DisplayValue("field value exists (value is ignored)")]
		EXISTS,
		[StringValue("EXPRESSION"),DisplayValue("value is an expression (key is ignored)")]
		EXPRESSION,
	}


	/// <summary>
	/// All of the enum strings that have been defined for use in
	/// DASH XML ModifyFaultDetailsShape Actions.
	/// </summary>
	enum ModifyAction
	{
		// The string values assigned here must exactly match the
		// XML CDATA strings used in the DASH XML.
		[StringValue("NotSpecified"),DisplayValue("Not Specified"),Description("The modify action has not been specified.")]
		NotSpecified,
		[StringValue("APPEND"),DisplayValue("APPEND"),Description("Append the detail text to the specified type.")]
		APPEND,
		[StringValue("REPLACE"),DisplayValue("REPLACE"),Description("Replace all of the detail text for the specified type.")]
		REPLACE,
		[StringValue("CLEAR"),DisplayValue("CLEAR"),Description("Clear all of the detail text for the specified type.")]
		CLEAR,
		/// <summary>
		/// The XML string contains a space, unlike the member name, so the member name cannot be
		/// used to parse or write this value. Go through the StringValue.
		/// </summary>
		[StringValue("CLEAR ALL"),DisplayValue("CLEAR ALL"),Description("Clears all of the detail text for all fault detail categories.")]
		CLEAR_ALL,
		[StringValue("Add")] Add,
		[StringValue("Delete")] Delete,
		[StringValue("SetTo")] SetTo,
		[StringValue("Multiply")] Multiply,
		[StringValue("WeightedAvg")] WeightedAvg,
	}

	/// <summary>
	/// All of the enum strings that have been defined for use in
	/// DASH XML MaintenanceModeShapes.
	/// </summary>
	enum MaintenanceState
	{
		// The string values assigned here must exactly match the
		// XML CDATA strings used in the DASH XML.
		[StringValue("ON")]
		On,
		[StringValue("OFF")]
		Off,
		[StringValue("RUN")] Run,
		[StringValue("ANTI-ICING")] AntiIcing,
		[StringValue("NUMERIC")] Numeric,
		[StringValue("TEXT")] Text,
	}

	/// <summary>
	/// All of the enum strings that have been defined for use in
	/// DASH XML FunctionShape sources.
	/// </summary>
	public enum FunctionSource
	{
		// The string values assigned here must exactly match the
		// XML CDATA strings used in the DASH XML.
		[StringValue("TestName"),DisplayValue("Test Name")]
		TestName,
		[StringValue("TestAttribute"),DisplayValue("Test Attribute")]
		TestAttribute,
	}

	/// <summary>
	/// All of the enum strings that have been defined for use in
	/// DASH XML test instruction sources.
	/// </summary>
	enum TestInstructionSource
	{
		// The string values assigned here must exactly match the
		// XML CDATA strings used in the DASH XML.
		[StringValue("TestDescription"),DisplayValue("Test Description")]
		TestDescription,
		[StringValue("TestAttribute"),DisplayValue("Test Attribute")]
		TestAttribute,
		[StringValue("UserChoice"),DisplayValue("User Choice")] UserChoice,
		[StringValue("TestCondition"),DisplayValue("Test Condition")] TestCondition,
	}

	/// <summary>
	/// All of the enum strings that have been defined for use in
	/// DASH XML Condition sources.
	/// </summary>
	enum ConditionSource
	{
		// The string values assigned here must exactly match the
		// XML CDATA strings used in the DASH XML.
		[StringValue("Test"),DisplayValue("Single Text Attribute"),Description("A single test attribute that contains the full condition expression as text.")]
		TestTextAttribute,
		[StringValue("Field"),DisplayValue("Multiple Field Attributes"),Description("Multiple test attribute where each attribute contains one field of the expression.")]
		TestFieldAttributes,
	}

	#region Exposed enums (also in DTC interface enum def)
	/// <summary>
	/// All of the enum strings that have been defined for use in
	/// DASH XML Test Shape Types.
	/// </summary>
	public enum TestShapeType
	{
		// The string values assigned here must exactly match the
		// XML CDATA strings used in the DASH XML.
		[StringValue("NotSpecified")]
		NotSpecified,
		[StringValue("BIT Entry")]
		BITEntry,
		[StringValue("User Decision")]
		UserDecision,
		[StringValue("Data Decision")]
		DataDecision,
		[StringValue("Uncertainty")]
		Uncertainty,
		[StringValue("Decision Switch")]
		DecisionSwitch,
		[StringValue("IBIT Decision")]
		IBITDecision,
		[StringValue("Script Decision")]
		ScriptDecision
	}


	/// <summary>
	/// This is NOT an enum parsed from DASH.XML, but it is used when we build
	/// the Test Path connectors.
	/// </summary>
	[Flags]
	public enum PathType
	{
		/// <summary>
		/// The values are bit flags, so paths can be combined with OR. NA is 0 and carries no
		/// bit, which means a HasFlag(NA) test always returns true.
		/// </summary>
		[StringValue("None")]		NA		= (0x00),
		[StringValue("on_exit")]	OnExit		= (0x01),
		[StringValue("on_error")]	Error		= (0x02),
		[StringValue("next")]		NextPath	= (0x04),
        [StringValue("pass")] PassPath = (0x08),
        [StringValue("fail")] FailPath = (0x10),
        /// <summary>
        /// Sequential is 0x11, the bits of FailPath (0x10) and OnExit (0x01) together, so a flag
        /// test for FailPath or OnExit on a Sequential path also returns true. PathIsDecision
        /// is 0x12 in the same way, FailPath plus Error.
        /// </summary>
        [StringValue("ordered")] Sequential = (0x11),
        [StringValue("decision")] PathIsDecision = (0x12),
        [StringValue("phase")] Phase = (0x20),
        [StringValue("switch")] DecisionSwitchPath = (0x40),
        [StringValue("refresher")] Refresher = (0x80),
        [StringValue("retrain")] Retrain = (0x100),
        [StringValue("lrn_retrain")] LrnRetrain = (0x200),
        [StringValue("post_alarm")] PostAlarm = (0x400),
        [StringValue("post_trip")] PostTrip = (0x800),
	}

	/// <summary>
	/// Used for indicating why a path is being followed 
	/// </summary>
	public enum PathErrorReason : byte
	{
		[StringValue("NONE"),Description("The error type has not been specified.")]
		None=0,
		[StringValue("INVALID"),Description("An invalid request was made to an LRU.")]
		INVALID=1,
		[StringValue("INTERLOCKS"),Description("An LRU cannot execute a request due to interlocks not being satisfied.")]
		INTERLOCKS=2,
		[StringValue("USER_ABORT"),Description("A user presses the abort button during the procedure.")]
		USER_ABORT=3,
		[StringValue("LRU_ABORT"),Description("A LRU aborted the procedure.")]
		LRU_ABORT=4,
		[StringValue("ALL_ABORTS"),Description("If any of the above reasons occurred.")]
		ALL_ABORTS=5,
		[StringValue("UNKNOWN")] Unknown=6,
		[StringValue("SUBCALC_FAILED")] SubCalcFailed=7,
		[StringValue("SHORT_CIRCUIT")] ShortCircuit=8,
		[StringValue("OLD_TO_NEW_FAILURE")] OldToNewFailure=9,
		[StringValue("OTHER")] Other=10
	}

	#endregion Exposed enums (also in DTC interface enum def)

	#endregion
}
