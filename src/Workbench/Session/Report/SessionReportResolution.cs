/*
 * Describes one resolution entry of a session report: its category, type, repair list and
 * feedback, plus either an entry time or a count. Each constructor sets one of those two and
 * leaves the other at its default.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace EVRALIX.Workbench.Session.Report
{
    public class SessionReportResolution
    {
        public string ResolutionCategory { get; private set; }
        public string ResolutionType { get; private set; }
        /// <summary>
        /// This is the only property with a public setter, so the repair list can be swapped later;
        /// both constructors keep the caller's list reference rather than a copy.
        /// </summary>
        public List<SessionReportRepair> Repairs { get; set; }
        public DateTime EnteredOn { get; private set; }
        public int Count { get; private set; }
        public string Feedback { get; private set; }

        public SessionReportResolution(string n, String type, List<SessionReportRepair> members, DateTime entered, string feedback)
        {
            ResolutionCategory = n;
            ResolutionType = type;
            Repairs = members;
            Count = 0;
            EnteredOn = entered;
            Feedback = feedback;

        }
        public SessionReportResolution(string n, String type, List<SessionReportRepair> members, int count, string feedback)
        {
            ResolutionCategory = n;
            ResolutionType = type;
            Repairs = members;
            // default(DateTime) is DateTime.MinValue, so resolutions built from a count carry no
            // real entry time.
            EnteredOn = default(DateTime);
            Count = count;
            Feedback = feedback;

        }
    }
}
