namespace EVRALIX.Project.Design
{
    /// <summary>Captions of the fixed diagnostic and test-coverage legends built by ColorLabels.</summary>
    internal static class MyRes
    {
        internal enum id
        {
            id_object_is_isolated, id_object_is_isolated_within, id_object_is_primary_suspect, id_object_is_secondary_suspect,
            id_object_is_good, id_object_is_partially_good, id_session, id_location, id_stimulus,
            id_connected, id_interferenced, id_microcircuit_related_net
        }

        private static readonly string[] texts =
        {
            "Isolated", "Isolated Within", "Primary Suspect", "Secondary Suspect",
            "Good", "Partially Good", "Session", "Location", "Stimulus",
            "Connected", "Interference", "Related Net"
        };

        internal static string Get(id key) => texts[(int)key];
    }
}
