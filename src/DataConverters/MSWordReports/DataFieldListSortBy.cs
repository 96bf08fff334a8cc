namespace EVRALIX.DataConverters.MSWordReports
{
    /// <summary>
    /// Defines the sort options
    /// </summary>
    public enum DataFieldListSortBy
    {
        /// <summary>
        /// No order that usually correlates to what is displayed in tool.
        /// </summary>
        Original,

        /// <summary>
        /// Order of the list is alphabetical by names
        /// </summary>
        AlphabeticalByName,

        /// <summary>
        /// Order of the list is alphabetical by fully qualified names
        /// </summary>
        AlphabeticalByFullyQualifiedName,

        /// <summary>
        /// Order of the list is failure probability
        /// </summary>
        FailureProbability,

        /// <summary>
        /// Order of the list is by attribute value
        /// </summary>
        AttributeValue
    }
}
