
/*
 * Maps RedlineEntityType values to short display labels through one switch, keeping no state.
 */
namespace EVRALIX.Redlining
{
	internal static class RedlineEntityTypeClass
	{
		/// <summary>
		/// This is an extension method, so callers write value.ToDisplayName(); multi-word members
		/// become hyphenated, e.g. FailureMode gives failure-mode.
		/// </summary>
		public static string ToDisplayName(this RedlineEntityType a)
		{
			switch (a)
			{
			case RedlineEntityType.Unknown:
				return "unknown";
			case RedlineEntityType.Design:
				return "design";
			case RedlineEntityType.Item:
				return "item";
			case RedlineEntityType.ItemObject:
				return "item-object";
			case RedlineEntityType.IoObject:
				return "io-object";
			case RedlineEntityType.Annotation:
				return "annotation";
			case RedlineEntityType.Function:
				return "function";
			case RedlineEntityType.FailureMode:
				return "failure-mode";
			case RedlineEntityType.Test:
				return "test";
			case RedlineEntityType.TestGroup:
				return "";
			case RedlineEntityType.FaultTemplate:
				return "fault-template";
			case RedlineEntityType.Net:
				return "net";
			case RedlineEntityType.Port:
				return "port";
			case RedlineEntityType.Symbol:
				return "symbol";
			case RedlineEntityType.AttributeValue:
				return "attribute-value";
			case RedlineEntityType.AttributeDefinition:
				return "attribute-definition";
			// Any value outside the listed members, such as an integer cast to the enum, gets the
			// same label as Unknown.
			default:
				return "unknown";
			}
		}
	}
}
