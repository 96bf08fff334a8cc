/*
 * Holds one repair's name, description and comments as read-only text; the constructor takes them
 * in that order and nothing changes them afterwards.
 */
using EVRALIX.DataConverters.DASH;

namespace EVRALIX.Workbench.Session.Report
{
    public class SessionReportRepair
    {
        public string Name { get; private set; }
        public string Description { get; private set; }
        public string Comments { get; private set; }

        public SessionReportRepair(string n, string d, string com)
        {
            Name = n;
            Description = d;
            Comments = com;
        }

    }
}
