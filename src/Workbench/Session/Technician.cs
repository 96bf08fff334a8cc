/*
 * Holds one technician's employee id, name details and position, and moves them between XML, a
 * binary project stream and session reports. XML import works tag by tag, so elements may arrive
 * in any order and unknown tags are handed back to the caller. The binary form is order-dependent:
 * a version number, then the id, the name details and the position, and Read must consume them in
 * exactly the order Write produces them. The report methods emit one record per displayed header,
 * and the static factory fills in the id from the logged-in user's name.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using System.Xml;

using EVRALIX.Workbench.Reports;
using EVRALIX.Workbench.Session.Report;
using EVRALIX.Serialization;
using EVRALIX.Workbench.Customer;
using EVRALIX.Project.Tests.Results;
using EVRALIX.Reports;
using EVRALIX.Xml;

namespace EVRALIX.Workbench.Session
{
	public class Technician : IXmlReader, IDSISerializer
	{
		/// <summary>
		/// Version stamp written ahead of the fields by Write; Read consumes it before the fields
		/// so the following reads line up.
		/// </summary>
		static readonly short FILEVER = 1;

        /// <summary>
        /// Employee id
        /// </summary>
        public string ID { get; set; }
        public ContactNameDetails NameDetails { get; set; }
        public string Position { get; set; }

        /// <summary>
        /// Fields start as empty values rather than null, so a technician that is never loaded can
        /// still be written or reported.
        /// </summary>
        public Technician()
        {
            ID = string.Empty;

            NameDetails = new ContactNameDetails();
            Position = string.Empty;
        }

        #region Public Methods

        public Technician Clone()
        {
            Technician tech = new Technician();

            tech.ID = ID;
            // The clone gets its own copy of the name details, so editing one leaves the other alone.
            tech.NameDetails = NameDetails.Copy();
            tech.Position = Position;

            return tech;
        }

        #endregion // Public Methods
        #region IXmlReader Values

        /// <summary>
        /// Returns true when the tag belongs to a technician and was consumed, false otherwise so
        /// the caller can handle the tag itself.
        /// </summary>
        public bool Import(MlReader reader, string tag)
        {
            if (tag == "EmployeeID")
            {
                ID = reader.ReadString(tag);
            }
            else if (tag == "ContactName")
            {
                // Accepts a single full-name string as well as the structured details, and splits
                // it into the existing NameDetails object.
                NameDetails.ParseFullName(reader.ReadString(tag));
            }
            else if (tag == "ContactNameDetails")
            {
                reader.ReadObjectData<ContactNameDetails>(NameDetails, tag);
            }
            else if (tag == "Position")
            {
                Position = reader.ReadString(tag);
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The name is written under the ContactNameDetails tag, which Import reads back through
        /// its structured branch.
        /// </summary>
        public void WriteXml(XmlWriter writer, string tag)
        {
            writer.WriteStartElement(tag);
            NameDetails.WriteFullName(writer, "ContactNameDetails");
            writer.WriteElementString("EmployeeID", ID);
            writer.WriteElementString("Position", Position);
            writer.WriteEndElement();
        }

        #endregion // IXmlReader Values
        #region Report Data

        /// <summary>
        /// Looks up the ID, Name and Position headers in that order and adds a record only when the
        /// header exists and is displayed, so the array holds 0 to 3 entries. For example, with the
        /// Name header hidden the result is [ID, Position].
        /// </summary>
        public ReportRecord[] CreateReportRecords(SessionReportOptions options, TestResultsCollection results)
        {
            var records = new List<ReportRecord>();

            {
                var header = options.Headers.FindHeader(SessionReportHeaderCollection.ID);

                if (header != null)
                {
                    if (header.Display)
                        records.Add(results.GetReportRecord(header, results, SessionReportHeaderCollection.ID, this.ID));
                }
            }
            {
                var header = options.Headers.FindHeader(SessionReportHeaderCollection.Name);

                if (header != null)
                {
                    if (header.Display)
                        records.Add(results.GetReportRecord(header, results, SessionReportHeaderCollection.Name, this.NameDetails.FullName));
                }
            }
            {
                var header = options.Headers.FindHeader(SessionReportHeaderCollection.Position);

                if (header != null)
                {
                    if (header.Display)
                        records.Add(results.GetReportRecord(header, results, SessionReportHeaderCollection.Position, this.Position));
                }
            }

            return records.ToArray();
        }

        /// <summary>
        /// Alias for CreateListRecords, with identical output.
        /// </summary>
        internal ListRecord[] GetListRecord(SessionReportOptions options, TestResultsCollection results) => CreateListRecords(options, results);

        /// <summary>
        /// Alias for CreateReportRecords.
        /// </summary>
        public ReportRecord[] TechnicianRecords(SessionReportOptions options, TestResultsCollection results) => CreateReportRecords(options, results);

        /// <summary>
        /// Same header rules and order as CreateReportRecords, but builds list records from the
        /// same three values.
        /// </summary>
        internal ListRecord[] CreateListRecords(SessionReportOptions options, TestResultsCollection results)
        {
            var records = new List<ListRecord>();

            {
                var header = options.Headers.FindHeader(SessionReportHeaderCollection.ID);

                if (header != null)
                {
                    if (header.Display)
                        records.Add(results.GetListRecord(header, results, SessionReportHeaderCollection.ID, this.ID));
                }
            }
            {
                var header = options.Headers.FindHeader(SessionReportHeaderCollection.Name);

                if (header != null)
                {
                    if (header.Display)
                        records.Add(results.GetListRecord(header, results, SessionReportHeaderCollection.Name, this.NameDetails.FullName));
                }
            }
            {
                var header = options.Headers.FindHeader(SessionReportHeaderCollection.Position);

                if (header != null)
                {
                    if (header.Display)
                        records.Add(results.GetListRecord(header, results, SessionReportHeaderCollection.Position, this.Position));
                }
            }

            return records.ToArray();
        }

        #endregion // Report Data
        #region Static Values

        /// <summary>
        /// Only the ID is filled, taken from the login name of the user running the process; the
        /// name details and position stay empty.
        /// </summary>
        public static Technician CreateFromCurrentUser()
        {
            Technician tech = new Technician();

            PrincipalContext domain = new PrincipalContext(ContextType.Machine);
            try
            {
                tech.ID = Environment.UserName;
            }
            catch (Exception ex)
            {
                // A failure is logged rather than thrown, so the caller still gets a technician
                // whose ID is empty.
                ExceptionLogger.LogException(ex);
            }
            finally
            {
                // The context is released on every path, whether or not reading the user name
                // succeeded.
                if (domain != null)
                    domain.Dispose();
            } 

            return tech;
        }

        #endregion // Static Values
        #region IDSISerializer Methods

        public void Read(ProjectReader reader)
        {
            reader.ReadFileVersion();

            ID = reader.ReadString();
            // Passes the current NameDetails in and stores whatever object ReadClassData returns.
            NameDetails = reader.ReadClassData<ContactNameDetails>(NameDetails);
            Position = reader.ReadString();
        }

        /// <summary>
        /// Returns the number of bytes written, as summed from the writer's return values.
        /// </summary>
        public int Write(ProjectWriter writer)
        {
            int size = 0;

            writer.WriteFileVersion(FILEVER);

            size = writer.WriteString(this.ID);
            size += writer.WriteClassData(this.NameDetails);
            size += writer.WriteString(this.Position);

            // The extra 2 covers the version field: FILEVER is a two-byte short, and the value
            // returned by WriteFileVersion is not captured.
            return 2 + size;
        }

        #endregion // IDSISerializer Methods
	}
}
