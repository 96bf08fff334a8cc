using System.Collections.Generic;

namespace EVRALIX.Workbench.Localization
{
    /// <summary>Texts of the redline popup by resource key; a key with no text is shown as it is.</summary>
    internal static class WorkbenchResourceManager
    {
        private static readonly Dictionary<string, string> Texts = new Dictionary<string, string>
        {
            ["EntityObjectLabel"] = "{0}:", ["FailuremodeRedlinesLabel"] = "Failure mode redlines",
            ["TestRedlinesLabel"] = "Test redlines", ["TestGroupRedlinesLabel"] = "Test group redlines",
            ["PortRedlinesLabel"] = "Port redlines", ["AttributeRedlineLabel"] = "{0} attribute redline",
            ["RedlineLabel"] = "Redline", ["RedlinesAddedLabel"] = "Added", ["RedlinesDeletedLabel"] = "Deleted",
            ["RedlineUndeleteLabel"] = "Undeleted", ["ModifiedLabel"] = "Modified",
            ["FaultTemplateRedlinesLabel"] = "Fault template redlines", ["ValueAddedToStateLabel"] = "Value added to {0}",
            ["ValueRemovedFromStateLabel"] = "Value removed from {0}", ["ValueModifiedInStateLabel"] = "Value modified in {0}",
            ["FailuremodeAddedToAattributeLabel"] = "Failure mode added to attribute",
        };

        public static string Localize(string key) => key != null && Texts.TryGetValue(key, out var text) ? text : key;
    }
}
