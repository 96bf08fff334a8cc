/*
 * Holds five text fields that describe a unit under test (model, version, unit ID, location and
 * comment) and moves them between XML, a versioned binary project stream, and session report or
 * list records. XML comes in one element at a time through Import and goes out as a single UUT
 * element from WriteXml. Binary Read must take the fields in the same order that Write emits them,
 * after the version number. The static helpers test flag bits on TechnicianDisplay and UUTDisplay
 * values and build such values from '|'-separated member names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

using EVRALIX;
using EVRALIX.Common;
using EVRALIX.Project;
using EVRALIX.Project.Tests;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using EVRALIX.Reports;
using EVRALIX.Workbench.Reports;
using EVRALIX.Workbench.Session.Report;
using EVRALIX.Project.Tests.Results;
using EVRALIX.Project.Diagnostics;

namespace EVRALIX.Workbench.Session
{
    public class SystemInfo : IXmlReader, IDSISerializer
    {
        /// <summary>
        /// Shared by every instance; Write puts this number ahead of the five strings.
        /// </summary>
        static readonly short FILEVER = 5;

        public event EventHandler UnitIdChanged;

        /// <summary>
        /// The null check covers the case where nothing has subscribed; handlers receive this
        /// instance as the sender.
        /// </summary>
        protected virtual void OnUnitIDChanged(EventArgs e)
        {
            if (UnitIdChanged == null)
                return;

            UnitIdChanged(this, e);
        }
        public string Model { get; set; }
        public string Version { get; set; }

        string _unitID;
        public string UnitID
        {
            get { return _unitID; }
            set
            {
                // The event fires only when the new string differs by value, so assigning the same
                // text again, or null over null, raises nothing.
                if(_unitID != value)
                {
                    _unitID = value;
                    OnUnitIDChanged(EventArgs.Empty);
                }
            }
        }

        public string Location { get; set; }
        public string Comment { get; set; }

        public SystemInfo()
        {
        }

        /// <summary>
        /// The clone copies the five values but none of the UnitIdChanged subscribers, so it starts
        /// with no handlers.
        /// </summary>
        public SystemInfo Clone()
        {
            return new SystemInfo()
            {
                Model = this.Model,
                Version = this.Version,
                _unitID = this._unitID,
                Location = this.Location,
                Comment = this.Comment
            };
        }
        /// <summary>
        /// Returns true only for the five element names this class owns, so the caller can offer
        /// the name to other readers when false comes back. Setting _unitID directly means an XML
        /// import raises no UnitIdChanged.
        /// </summary>
        public bool Import(MlReader r, string name)
        {
            // Element names are matched case-sensitively, so "model" falls through to the false
            // branch.
            if(name == "Model")
                Model = r.GetSingleNode(name);
            else if(name == "Version")
                Version = r.GetSingleNode(name);
            else if(name == "UnitID")
                _unitID = r.GetSingleNode(name);
            else if(name == "Location")
                Location = r.GetSingleNode(name);
            else if(name == "Comment")
                Comment = r.GetSingleNode(name);
            else
                return false;

            return true;
        }

        /// <summary>
        /// Writes the UUT element the session reads back, with children in a fixed order. The XML reader looks entries up
        /// by name, so order matters less here than in the binary form.
        /// </summary>
        public void WriteXml(XmlWriter w)
        {
            w.WriteStartElement("UUT");

            w.WriteElementString("Model", Model);
            w.WriteElementString("Version", Version);
            w.WriteElementString("UnitID", _unitID);
            w.WriteElementString("Location", Location);
            w.WriteElementString("Comment", Comment);

            w.WriteEndElement();
        }

        /// <summary>
        /// When GeneralOptions.DisplayUUT is false the result is an empty array. Otherwise each
        /// header is checked in a fixed order, and a record is added only if the header exists and
        /// Display is set. For example, with only ST_UNIT_ID and COMMENT shown, the array holds two
        /// records with UnitID first. Model is labelled with the literal "Model", while the other
        /// four use SessionSpecData constants.
        /// </summary>
        public ReportRecord[] GetReportRecords(SessionReportOptions options, TestResultsCollection session)
        {
            List<ReportRecord> records = new List<ReportRecord>();

            if(options.GeneralOptions.DisplayUUT)
            {
                SessionHeaderOption option = options.Headers[SessionHeaders.ST_MODEL];
                if (option != null && option.Display)
                    records.Add(session.GetReportRecord(option, session, "Model", Model));

                option = options.Headers[SessionHeaders.ST_VERSION];
                if (option != null && option.Display)
                    records.Add(session.GetReportRecord(option, session, SessionSpecData.VERSION, Version));

                option = options.Headers[SessionHeaders.ST_UNIT_ID];
                if (option != null && option.Display)
                    records.Add(session.GetReportRecord(option, session, SessionSpecData.UNIT_ID, UnitID));

                option = options.Headers[SessionHeaders.LOCATION];
                if (option != null && option.Display)
                    records.Add(session.GetReportRecord(option, session, SessionSpecData.LOCATION, Location));

                option = options.Headers[SessionHeaders.COMMENT];
                if(option != null && option.Display == true)
                    records.Add(session.GetReportRecord(option, session, SessionSpecData.COMMENT, Comment));
            }

            return records.ToArray();
        }

        /// <summary>
        /// Forwards straight to GetListRecords with the same arguments.
        /// </summary>
        internal ListRecord[] GetListRecord(SessionReportOptions options, TestResultsCollection session) => GetListRecords(options, session);

        /// <summary>
        /// Forwards straight to GetReportRecords, so both names give the same array.
        /// </summary>
        public ReportRecord[] UUTRecords(SessionReportOptions options, TestResultsCollection session) => GetReportRecords(options, session);

        /// <summary>
        /// Unlike GetReportRecords, this does not consult GeneralOptions.DisplayUUT, so the header
        /// options alone decide which of the five list records appear, still in Model-to-Comment
        /// order.
        /// </summary>
        internal ListRecord[] GetListRecords(SessionReportOptions options, TestResultsCollection session)
        {
            List<ListRecord> records = new List<ListRecord>();

            SessionHeaderOption option = options.Headers[SessionHeaders.ST_MODEL];
            if (option != null && option.Display)
                records.Add(session.GetListRecord(option, session, "Model", Model));

            option = options.Headers[SessionHeaders.ST_VERSION];
            if (option != null && option.Display)
                records.Add(session.GetListRecord(option, session, SessionSpecData.VERSION, Version));

            option = options.Headers[SessionHeaders.ST_UNIT_ID];
            if (option != null && option.Display)
                records.Add(session.GetListRecord(option, session, SessionSpecData.UNIT_ID, UnitID));

            option = options.Headers[SessionHeaders.LOCATION];
            if (option != null && option.Display)
                records.Add(session.GetListRecord(option, session, SessionSpecData.LOCATION, Location));

            option = options.Headers[SessionHeaders.COMMENT];
            if(option != null && option.Display == true)
                records.Add(session.GetListRecord(option, session, SessionSpecData.COMMENT, Comment));

            return records.ToArray();
        }
        /// <summary>
        /// Consumes the version number first, then the five strings in Write's order. UnitID is
        /// assigned through its setter, so a binary read can raise UnitIdChanged, unlike an XML
        /// Import.
        /// </summary>
        public void Read(ProjectReader pr)
        {
            pr.ReadVersion();

            Model = pr.StringReader();
            Version = pr.StringReader();
            UnitID = pr.StringReader();
            Location = pr.StringReader();
            Comment = pr.StringReader();
        }
        /// <summary>
        /// Returns the sum of the counts that each ProjectWriter call reports, version included.
        /// </summary>
        public int Write(ProjectWriter pw)
        {
            int cbTotal = 0;

            // The version Read takes first; bump FILEVER when the field layout changes so Read
            // can tell old files apart.
            cbTotal += pw.WriteVersion(FILEVER);

            // This order must match Read, which takes the strings back positionally without names.
            cbTotal += pw.Write(Model);
            cbTotal += pw.Write(Version);
            cbTotal += pw.Write(UnitID);
            cbTotal += pw.Write(Location);
            cbTotal += pw.Write(Comment);

            return cbTotal;
        }
    }

    /// <summary>
    /// Each test masks td with one member and compares the result to that whole member, so it is
    /// true only when every bit of the member is set in td.
    /// </summary>
    static class TechnicianDisplayExtensions
    {
        public static bool HasTechnicianFlagMask1(this TechnicianDisplay td)
        {
            return ((int)td & (int)TechnicianDisplay.MODEL) == (int)TechnicianDisplay.MODEL;
        }

        public static bool HasTechnicianFlagMask0(this TechnicianDisplay td)
        {
            return ((int)td & (int)TechnicianDisplay.DESCRIPTION) == (int)TechnicianDisplay.DESCRIPTION;
        }

        public static bool HasTechnicianFlagMask2(this TechnicianDisplay td)
        {
            return ((int)td & (int)TechnicianDisplay.SERIAL_NUMBER) == (int)TechnicianDisplay.SERIAL_NUMBER;
        }

        public static bool HasTechnicianFlagMask20(this TechnicianDisplay td)
        {
            return ((int)td & (int)TechnicianDisplay.REPORT_INFORMATION) == (int)TechnicianDisplay.REPORT_INFORMATION;
        }

        public static bool HasTechnicianFlagMask48(this TechnicianDisplay td)
        {
            return ((int)td & (int)TechnicianDisplay.TOP_BOTTOM_ONLY) == (int)TechnicianDisplay.TOP_BOTTOM_ONLY;
        }

        /// <summary>
        /// Replaces underscores in the enum's name with spaces; for example, SERIAL_NUMBER becomes
        /// "SERIAL NUMBER".
        /// </summary>
        public static string TechnicianDisplayText(this TechnicianDisplay td)
        {
            return td.ToString().Replace("_", " ");
        }
    }
    static class TechnicianDisplayClass
    {
        /// <summary>
        /// Splits on '|' and compares each piece with every member name. The comparison is exact
        /// and case-sensitive, with no trimming, so "MODEL | SERIAL_NUMBER" matches only "MODEL".
        /// Matches are ORed into the result and unknown pieces are ignored; an empty string gives
        /// 0.
        /// </summary>
        public static TechnicianDisplay GetValue(string val)
        {
            string[] vals = val.Split('|');

            TechnicianDisplay td = 0;
            for(int i = 0; i < vals.Length; ++i)
                foreach(TechnicianDisplay t in Enum.GetValues(typeof(TechnicianDisplay)))
                    if(t.ToString() == vals[i])
                        td |= t;

            return td;
        }
    }
    /// <summary>
    /// Uses the same all-bits mask test as the technician helpers, applied to UUTDisplay members.
    /// </summary>
    static class UUTDisplayExtensions
    {
        public static bool HasUutFlagMask1(this UUTDisplay ud)
        {
            return ((int)ud & (int)UUTDisplay.MODEL) == (int)UUTDisplay.MODEL;
        }

        public static bool HasUutFlagMask0(this UUTDisplay ud)
        {
            return ((int)ud & (int)UUTDisplay.DESCRIPTION) == (int)UUTDisplay.DESCRIPTION;
        }

        public static bool HasUutFlagMask2(this UUTDisplay ud)
        {
            return ((int)ud & (int)UUTDisplay.SERIAL_NUMBER) == (int)UUTDisplay.SERIAL_NUMBER;
        }

        public static bool HasUutFlagMask18(this UUTDisplay ud)
        {
            return ((int)ud & (int)UUTDisplay.TOP_BOTTOM_ONLY) == (int)UUTDisplay.TOP_BOTTOM_ONLY;
        }

        public static bool HasUutFlagMask20(this UUTDisplay ud)
        {
            return ((int)ud & (int)UUTDisplay.REPORT_INFORMATION) == (int)UUTDisplay.REPORT_INFORMATION;
        }

        public static bool HasUutFlagMask22(this UUTDisplay ud)
        {
            return ((int)ud & (int)UUTDisplay.ADDITIONAL_FIELDS) == (int)UUTDisplay.ADDITIONAL_FIELDS;
        }

        public static bool HasUutFlagMask48(this UUTDisplay ud)
        {
            return ((int)ud & (int)UUTDisplay.LOCAL_IP_INFO) == (int)UUTDisplay.LOCAL_IP_INFO;
        }

        /// <summary>
        /// Underscores in the enum's name become spaces, as in the technician version.
        /// </summary>
        public static string UutDisplayText(this UUTDisplay ud)
        {
            return ud.ToString().Replace("_", " ");
        }
    }
    static class UUTDisplayClass
    {
        /// <summary>
        /// Parses a '|'-separated list in the same way as TechnicianDisplayClass.GetValue: exact
        /// name matches are ORed together, other pieces are skipped, and an input with no matches
        /// yields 0.
        /// </summary>
        public static UUTDisplay GetValue(string val)
        {
            string[] vals = val.Split('|');

            UUTDisplay ud = 0;
            for(int i = 0; i < vals.Length; ++i)
                foreach(UUTDisplay u in Enum.GetValues(typeof(UUTDisplay)))
                    if(u.ToString() == vals[i])
                        ud |= u;

            return ud;
        }
    }
}
