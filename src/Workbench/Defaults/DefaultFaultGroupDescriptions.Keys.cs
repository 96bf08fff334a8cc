namespace EVRALIX.Workbench.Defaults
{
	// Placeholder names of the fault group templates, written "{Key}"; the built-in templates in
	// DefaultFaultGroupDescriptions.Initialize use FaultGroup, Suspect, SourceOperation,
	// MessageListing, SuspectName, ItemName, Designator and AspectListing.
	internal static class FaultGroupDescriptionKeys
	{
		public const string FaultGroup = "FaultGroup";
		public const string SourceOperation = "SourceOperation";
		public const string MessageListing = "MessageListing";
		public const string CommaDelimitedRepairObjectList = "Suspect";
		public const string BulletedRepairObjectList = "BulletedRepairObjectList";
	}

	internal static class SuspectKeys
	{
		public const string SuspectName = "SuspectName";
		public const string SuspectID = "Designator";
		public const string SuspectItemName = "ItemName";
		public const string SuspectItemObjectName = "PartNumber";
		public const string ParentItemName = "ItemName";
		public const string ItemObjectName = "PartNumber";
	}

	internal static class AspectKeys
	{
		public const string AspectList = "AspectListing";
	}
}
