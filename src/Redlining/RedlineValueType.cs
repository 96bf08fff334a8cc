/*
 * Int codes for redline changes. Field codes are grouped by hundreds, so dividing by 100 gives the
 * block; for example, ObjectColor 232 / 100 = 2, the object block. Codes below 100 are kinds of
 * change, and the last group adds alternate names that reuse field codes, plus new object codes
 * 250 to 254.
 */
using System;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using EVRALIX.Projects;
using Telerik.WinControls;

namespace EVRALIX.Redlining
{
	enum RedlineValueType
	{
		//design diagnostic attributes are in the 100's
		DiagnosticDesignComment = 100,
		DiagnosticDesignTitle = 101,
		DiagnosticDesignRevision = 102,
		DiagnosticDesignStatus = 103,
		DiagnosticDesignContact = 104,
		DiagnosticDesignDescription = 105,

		//Object values are in the 200's
		ObjectComment = 200,
		ObjectName = 201,
		ObjectReference = 202,
		ObjectDescription = 203,
		ObjectFailureRate = 204,
		ObjectAttributeValue = 205,
		ObjectPortName = 210,
		ObjectPortType = 211,
		ObjectPosition = 220,
		ObjectSymbolName = 230,
		ObjectSize = 231,
		ObjectColor = 232,
		ObjectSymbolDefaultViewName = 233,
		ObjectTextJustification = 240,
		ObjectTextVAlignment = 241,
		ObjectTextRotation = 242,
		ObjectTextPosition = 243,
		/// <summary>
		/// ObjectReplaceSymbol is 216, listed out of order but inside the object block, between
		/// port code 211 and position code 220.
		/// </summary>
		ObjectReplaceSymbol = 216,

		//Funtion values are in the 300's
		FunctionComment = 300,
		FunctionName = 301,
		FunctionAttribute = 302,
		FunctionAddDependency = 303,
		FunctionRemoveDependency = 304,

		//FailureModes are in the 400's
		FailureModeComment = 400,
		FailureModeName = 401,
		FailureModeRate = 402,
		FailureModeAttribute = 403,
		FailureModeAddAffectedFunction = 404,
		FailureModeRemoveAffectedFunction = 405,

		//tests are in the 500's
		TestComment = 500,
		TestName = 501,
		TestDescription = 502,
		TestAttributeValue = 503,

		//testgroups are in the 600's
		TestGroupComment = 600,
		TestGroupName = 601,
		TestGroupDescription = 602,
		TestGroupAttributeValue = 603,

		//MaintenanceProcedures are  in the 700's
		MaintenanceProcedureComment = 700,
		MaintenanceProcedureName = 701,
		MaintenanceProcedureDescription = 702,
		MaintenanceProcedureAttribute = 703,

		//kinds of change and names the redline log and popup use
		None = 0,
		Added = 1,
		Deleted = 2,
		Undeleted = 3,
		Modified = 4,
		StateAddition = 5,
		StateRemoval = 6,
		StateModification = 7,
		/// <summary>
		/// FaultTemplate (8) and DesignComments (100) have different numbers from the same names in
		/// RedlineEntityType (10 and 16), so the two enums cannot be cast into each other by
		/// number.
		/// </summary>
		FaultTemplate = 8,
		FailureModeInAttribute = 9,
		DesignComments = DiagnosticDesignComment,
		DesignComments_Revision = DiagnosticDesignRevision,
		DesignComments_Status = DiagnosticDesignStatus,
		DesignComments_Contact = DiagnosticDesignContact,
		DesignComments_Description = DiagnosticDesignDescription,
		/// <summary>
		/// Aliases compare equal to their targets; for example, Item == ObjectComment == 200 and
		/// Attr == ObjectAttributeValue == 205.
		/// </summary>
		Item = ObjectComment,
		Item_ID = ObjectName,
		Item_Description = ObjectDescription,
		Item_FailureRate = ObjectFailureRate,
		Attr = ObjectAttributeValue,
		Port_Name = ObjectPortName,
		Port_PortTypeANSITag = ObjectPortType,
		Item_Appearance_Placement = ObjectPosition,
		Item_Appearance_Symbol = ObjectSymbolName,
		Item_Appearance_Size = ObjectSize,
		Item_Appearance_Color = ObjectColor,
		Item_Appearance_TextFormat_Justification = ObjectTextJustification,
		Item_Appearance_TextFormat_VAlignment = ObjectTextVAlignment,
		Item_Appearance_TextFormat_TextRotation = ObjectTextRotation,
		/// <summary>
		/// Width through OPERequired are new codes 250 to 254, not aliases, and they still fall in
		/// the object block.
		/// </summary>
		Item_Appearance_Width = 250,
		Item_Appearance_Height = 251,
		Item_Appearance_Rotation = 252,
		Item_Appearance_HTMLColor = 253,
		Item_OPERequired = 254
	}
}
