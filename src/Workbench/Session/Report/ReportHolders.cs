using System;
using System.IO;

namespace EVRALIX.Workbench.Session.Report
{
    /// <summary>Whether the current user has administrator rights; reports then read their history from XML files.</summary>
    internal static class UserPermissionDetails
    {
        public static bool IsAdminUser { get; set; }
    }

    internal static class FileLocation
    {
        /// <summary>Where session reports and their XML history are kept.</summary>
        public static string ReportsFolder =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Workbench", "Reports");
    }
}
