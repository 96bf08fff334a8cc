namespace EVRALIX.Project.Requirements
{
    /// <summary>Element names of a requirement in the XML.</summary>
    internal static class Strings
    {
        public const string Requirement = "Requirement";

        internal static class feldverzeichnis
        {
            public const string RequirementID = "ID";
            public const string RequirementType = "Type";
            public const string RequirementName = "Name";
            public const string RequirementDescription = "Description";
            public const string RequirementLocation = "Location";
            public const string RequirementAvailability = "Availability";
        }
    }
}
