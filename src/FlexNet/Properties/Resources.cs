namespace FlexNet.Properties
{
    /// <summary>Messages of the activation library wrapper.</summary>
    internal static class Resources
    {
        internal static string Application => "Application";
        internal static string FailedToCloseHandle => "Failed to close the activation library handle.";
        internal static string TrustedStorageNeedsToBeSynched => "Trusted storage needs to be synchronized with the license server.";
    }
}
