/*
 * Contact records pair a primary flag, email, phone and comment with a ContactNameDetails that
 * holds five name parts. Both classes load from XML element by element through Import, which a
 * reader calls once per element name and which returns false for names it does not handle. Both
 * write themselves back out as XML attributes, with the name details nested as a child element of
 * the contact. ContactNameDetails can also turn free text into name parts, build display strings
 * from them, and round-trip through a project stream that starts with a file version.
 */
using System;
using System.Xml;
using System.Text;

namespace EVRALIX.Workbench.Customer
{
    /// <summary>
    /// Owns its NameDetails instance: Copy gives the new contact its own copy, and Import fills the
    /// existing instance in place rather than replacing it.
    /// </summary>
    public class Contact : EVRALIX.Xml.IXmlReader
    {
        #region Public Properties

        public ContactNameDetails NameDetails { get; set; }
        public bool IsPrimaryContact { get; set; }
        public string EmailAddress { get; set; }
        public string PhoneNumber { get; set; }
        public string Comment { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Every property starts as empty or false rather than null, so Import, Copy and WriteXml
        /// can use NameDetails and the strings without null checks.
        /// </summary>
        public Contact()
        {
            NameDetails = new ContactNameDetails();
            IsPrimaryContact = false;
            EmailAddress = string.Empty;
            PhoneNumber = string.Empty;
            Comment = string.Empty;
        }

        #endregion

        #region Overridden And Public Methods

        /// <summary>
        /// The new contact receives its own copy of the NameDetails, not the same instance.
        /// </summary>
        public Contact Copy()
        {
            return new Contact
            {
                NameDetails = this.NameDetails.Copy(),
                IsPrimaryContact = this.IsPrimaryContact,
                EmailAddress = this.EmailAddress,
                PhoneNumber = this.PhoneNumber,
                Comment = this.Comment
            };
        }

        #endregion

        #region IXmlReader Implementation

        /// <summary>
        /// Each call handles one element; the return value tells the caller whether the name was
        /// recognised, so unknown elements fall through to false and leave the contact unchanged.
        /// </summary>
        public bool Import(EVRALIX.Xml.MlReader reader, string elementName)
        {
            if (elementName == "NameDetails")
            {
                // Reads into the current NameDetails object, which therefore must not be null when
                // an import runs.
                reader.ReadObjectData<ContactNameDetails>(this.NameDetails, elementName);
            }
            else if (elementName == "IsPrimary")
            {
                this.IsPrimaryContact = reader.ReadBool(elementName);
            }
            else if (elementName == "EmalAddr")
            {
                this.EmailAddress = reader.ReadString(elementName);
            }
            else if (elementName == "PhoneNum")
            {
                this.PhoneNumber = reader.ReadString(elementName);
            }
            else if (elementName == "Comment")
            {
                this.Comment = reader.ReadString(elementName);
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes one Contact element whose scalar values are attributes, followed by a nested
        /// Details element that holds the name parts.
        /// </summary>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("Contact");

            {
                bool isPrimary = this.IsPrimaryContact;
                // XmlConvert.ToString writes the flag in XML schema form, "true" or "false".
                EVRALIX.Xml.ElementWriter.WriteAttribute(writer, "IsPrimaryContact", XmlConvert.ToString(isPrimary));
            }
            EVRALIX.Xml.ElementWriter.WriteAttribute(writer, "EmailAddress", this.EmailAddress);
            EVRALIX.Xml.ElementWriter.WriteAttribute(writer, "PhoneNumber", this.PhoneNumber);
            EVRALIX.Xml.ElementWriter.WriteAttribute(writer, "Comment", this.Comment);

            // Must come after the attributes: once a child element has been started, the writer
            // can no longer add attributes to Contact.
            this.NameDetails.WriteXml(writer, "Details");

            writer.WriteEndElement();
        }

        #endregion
    }

    public class ContactNameDetails : EVRALIX.Xml.IXmlReader, EVRALIX.Serialization.IDSISerializer
    {
        /// <summary>
        /// The file version saved in files.
        /// </summary>
        private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);

        #region Public Properties

        public string Title { get; set; }

        public string First { get; set; }

        public string Middle { get; set; }

        public string Last { get; set; }

        public string Suffix { get; set; }

        /// <summary>
        /// Joins the non-empty parts in the order Title, First, Middle, Last, Suffix, with one
        /// space between them and none at either end; for example, Title "Mr.", First "John" and
        /// Last "Doe" give "Mr. John Doe", and all-empty parts give an empty string.
        /// </summary>
        public string FullName
        {
            get
            {
                StringBuilder s = new StringBuilder();

                if (!string.IsNullOrEmpty(this.Title))
                {
                    s.Append(this.Title);
                }

                if (!string.IsNullOrEmpty(this.First))
                {
                    if (s.Length > 0)
                    {
                        s.Append(" ");
                    }

                    s.Append(this.First);
                }

                if (!string.IsNullOrEmpty(this.Middle))
                {
                    if (s.Length > 0)
                    {
                        s.Append(" ");
                    }

                    s.Append(this.Middle);
                }

                if (!string.IsNullOrEmpty(this.Last))
                {
                    if (s.Length > 0)
                    {
                        s.Append(" ");
                    }

                    s.Append(this.Last);
                }

                if (!string.IsNullOrEmpty(this.Suffix))
                {
                    if( s.Length > 0 )
                    {
                        s.Append(" ");
                    }

                    s.Append(this.Suffix);
                }

                return s.ToString();
            }
        }

        /// <summary>
        /// Uses the order Title, Last, First, Middle, Suffix, puts ", " before every non-empty part
        /// except the first one appended, and adds a comma directly after Last in addition to that
        /// separator.
        /// </summary>
        public string FullNameLastFirst
        {
            get
            {
                StringBuilder s = new StringBuilder();

                if (!string.IsNullOrEmpty(this.Title))
                {
                    s.Append(this.Title);
                }

                if (!string.IsNullOrEmpty(this.Last))
                {
                    if (s.Length > 0)
                    {
                        s.Append(", ");
                    }

                    s.Append(this.Last + ",");
                }

                if (!string.IsNullOrEmpty(this.First))
                {
                    if (s.Length > 0)
                    {
                        s.Append(", ");
                    }

                    s.Append(this.First);
                }

                if (!string.IsNullOrEmpty(this.Middle))
                {
                    if (s.Length > 0)
                    {
                        s.Append(", ");
                    }

                    s.Append(this.Middle);
                }

                if (!string.IsNullOrEmpty(this.Suffix))
                {
                    if( s.Length > 0 )
                    {
                        s.Append(", ");
                    }

                    s.Append(this.Suffix);
                }

                return s.ToString();
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Empty strings rather than null keep the Length and IsNullOrEmpty checks in the name
        /// builders and the writers consistent.
        /// </summary>
        public ContactNameDetails()
        {
            this.Title = string.Empty;
            this.First = string.Empty;
            this.Middle = string.Empty;
            this.Last = string.Empty;
            this.Suffix = string.Empty;
        }

        /// <summary>
        /// A new instance with the same five name parts.
        /// </summary>
        public ContactNameDetails Copy()
        {
            return new ContactNameDetails { Title = this.Title, First = this.First, Middle = this.Middle, Last = this.Last, Suffix = this.Suffix };
        }

        #endregion

        #region IXmlReader Implementation

        /// <summary>
        /// Follows the same protocol as Contact.Import: one recognised element per call, false for
        /// any other name.
        /// </summary>
        public bool Import(EVRALIX.Xml.MlReader reader, string elementName)
        {
            if (elementName == "Title")
            {
                this.Title = reader.ReadString(elementName);
            }
            else if (elementName == "First")
            {
                this.First = reader.ReadString(elementName);
            }
            else if (elementName == "Middle")
            {
                this.Middle = reader.ReadString(elementName);
            }
            else if (elementName == "Last")
            {
                this.Last = reader.ReadString(elementName);
            }
            else if (elementName == "Suffix")
            {
                this.Suffix = reader.ReadString(elementName);
            }
            else
            {
                return false;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// name must not be null, because Split is called on it directly; repeated spaces produce
        /// no empty tokens.
        /// </summary>
        public void ParseFullName(string name)
        {
            string[] nameParts = name.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            bool foundLast = false;
            bool foundFirst = false;
            bool foundMiddle = false;
            int i = 0;

            // All five parts are cleared first, so a part the text does not supply ends up empty
            // rather than keeping an earlier value.
            this.First = String.Empty;
            this.Last = String.Empty;
            this.Middle = String.Empty;
            this.Title = String.Empty;
            this.Suffix = String.Empty;

            // Tokens are matched exactly and case-sensitively, and a later title or suffix token
            // overwrites an earlier one; for example, "Doe, John Quincy Jr." gives Last "Doe",
            // First "John", Middle "Quincy" and Suffix "Jr.".
            while (i < nameParts.Length)
            {
                string candidate = nameParts[i];

                if (candidate == "Mr." ||
                    candidate == "Ms." ||
                    candidate == "Mrs." ||
                    candidate == "Prof.")
                {
                    this.Title = candidate;
                }
                else if (candidate == "Mr" ||
                    candidate == "Ms" ||
                    candidate == "Mrs" ||
                    candidate == "Prof")
                {
                    // Titles written without a period are stored with one added, so "Mr" and "Mr."
                    // both give "Mr.".
                    this.Title = candidate + ".";
                }
                else if (candidate == "M.D." ||
                    candidate == "P.E." ||
                    candidate == "Jr." ||
                    candidate == "Junior")
                {
                    this.Suffix = candidate;
                }
                else if (candidate == "M.D" ||
                    candidate == "P.E" ||
                    candidate == "Jr")
                {
                    this.Suffix = candidate + ".";
                }
                else if (!foundLast && candidate.EndsWith(","))
                {
                    this.Last = candidate.Substring(0, candidate.Length - 1);
                    foundLast = true;
                }
                else if (!foundFirst)
                {
                    this.First = candidate;
                    foundFirst = true;
                }
                else if (!foundMiddle && candidate.Length > 2)
                {
                    this.Middle = candidate;
                    foundMiddle = true;
                }
                else if (!foundMiddle && candidate.Length == 2)
                {
                    string nextEntry = i + 1 < nameParts.Length ? nameParts[i + 1] : string.Empty;
                    if (nextEntry == "M.D." ||
                        nextEntry == "P.E." ||
                        nextEntry == "Jr." ||
                        nextEntry == "Junior" ||
                        nextEntry == "M.D" ||
                        nextEntry == "P.E" ||
                        nextEntry == "Jr")
                    {
                        this.Middle = candidate;
                        foundMiddle = true;
                    }
                    else
                    {
                        this.Last = candidate;
                        foundMiddle = true;
                        foundLast = true;
                    }
                }
                else if (!foundLast)
                {
                    this.Last = candidate;
                    foundLast = true;
                }
                else
                {
                    this.Suffix = candidate;
                }

                ++i;
            }
        }

        /// <summary>
        /// The caller chooses the element name; Contact.WriteXml uses "Details".
        /// </summary>
        public void WriteXml(System.Xml.XmlWriter writer, string elementName)
        {
            writer.WriteStartElement(elementName);

            EVRALIX.Xml.ElementWriter.WriteAttribute(writer, "Title", this.Title);
            EVRALIX.Xml.ElementWriter.WriteAttribute(writer, "First", this.First);
            EVRALIX.Xml.ElementWriter.WriteAttribute(writer, "Middle", this.Middle);
            EVRALIX.Xml.ElementWriter.WriteAttribute(writer, "Last", this.Last);
            EVRALIX.Xml.ElementWriter.WriteAttribute(writer, "Suffix", this.Suffix);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Produces the same space-separated text as FullName, but writes it as one attribute on
        /// the element the writer currently has open.
        /// </summary>
        public void WriteFullName(System.Xml.XmlWriter writer, string attribute)
        {
            StringBuilder s = new StringBuilder();
            AppendNotNullStrings(s, this.Title);
            AppendNotNullStrings(s, this.First);
            AppendNotNullStrings(s, this.Middle);
            AppendNotNullStrings(s, this.Last);
            AppendNotNullStrings(s, this.Suffix);
            EVRALIX.Xml.ElementWriter.WriteAttribute(writer, attribute, s.ToString());
        }

        /// <summary>
        /// Adds a separating space only between non-empty parts, so a missing part leaves no double
        /// space.
        /// </summary>
        private void AppendNotNullStrings(StringBuilder sb, string appendString)
        {
            if (!string.IsNullOrEmpty(appendString))
            {
                if (sb.Length > 0)
                {
                    sb.Append(" ");
                }

                sb.Append(appendString);
            }
        }

        #region EVRALIX.Serialization.IDSISerializer Implementation

        /// <summary>
        /// Fields must be read in exactly the order Write emits them: version, Title, First,
        /// Middle, Last, Suffix.
        /// </summary>
        public void Read(EVRALIX.Serialization.ProjectReader reader)
        {
            reader.ReadFileVersion();

            this.Title = reader.ReadString();
            this.First = reader.ReadString();
            this.Middle = reader.ReadString();
            this.Last = reader.ReadString();
            this.Suffix = reader.ReadString();
        }

        /// <summary>
        /// The version short is counted as sizeof(short), which is 2, because its own Write return
        /// value is not used; the result is that 2 plus the values returned by the five string
        /// writes.
        /// </summary>
        public int Write(EVRALIX.Serialization.ProjectWriter writer)
        {
            int items = 0;

            writer.Write(ContactNameDetails.FILEVER);
            items += writer.Write(this.Title);
            items += writer.Write(this.First);
            items += writer.Write(this.Middle);
            items += writer.Write(this.Last);
            items += writer.Write(this.Suffix);

            return sizeof(short) + items;
        }

        #endregion
    }
}
