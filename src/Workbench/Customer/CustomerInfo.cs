using System;
using System.Collections.Generic;
using System.Linq;
using EVRALIX.Collections;
using EVRALIX.Workbench.Reports;
using EVRALIX.Xml;

namespace EVRALIX.Workbench.Customer
{
    /// <summary>
    /// Holds a customer's id, name, address lines and contacts. The constructor leaves no member
    /// null, so Clone and ToReportRecords can enumerate without null checks.
    /// </summary>
    public class CustomerInfo
    {
        #region Properties

        /// <summary>
        /// Gets or sets the customer id
        /// </summary>
        public String CustomerID
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the customer name
        /// </summary>
        public String CustemerName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Address
        /// </summary>
        public StringCollection Address
        {
            get;
            set; 
        }

        /// <summary>
        /// Gets or sets the Contacts
        /// </summary>
        public List<Contact> Contacts
        {
            get;
            private set; 
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="CustomerInfo"/>
        /// </summary>
        public CustomerInfo()
        {
            CustomerID = string.Empty;
            Contacts = new List<Contact>();
            Address = new StringCollection();
            CustemerName = string.Empty;
        }

        #endregion

        /// <summary>
        /// Clone the customer info
        /// </summary>
        /// <returns>Clone of the customer info</returns>
        public CustomerInfo Clone()
        {
            var clone = new CustomerInfo();
            clone.Address = new StringCollection(this.Address.Count);
            clone.CustomerID = this.CustomerID;
            clone.CustemerName = this.CustemerName;

            foreach (var src in Address)
            {
                // The strings are shared, since strings are immutable, but the clone gets its own
                // collection, so adding or removing lines on one side leaves the other alone.
                clone.Address.Add(src);
            }

            foreach (var contact in this.Contacts)
            {
                // Each contact is copied through Copy(), so edits to a contact on the clone do not
                // reach the source.
                clone.Contacts.Add(contact.Copy());
            }

            return clone;
        }

        /// <summary>
        /// Generate report data records
        /// </summary>
        /// <returns><see cref="ReportRecord"/> collection</returns>
        public ReportRecord[] ToReportRecords()
        {
            // Find primary contact
            Contact primaryContact = null;
            foreach (Contact contact in this.Contacts)
            {
                if (contact.IsPrimaryContact)
                {
                    primaryContact = contact;
                    break;
                }
            }

            // If there is no specified primary contact and there is at least one contact, then take the
            // first contact as the primary
            if ((null == primaryContact) && (0 < this.Contacts.Count))
            {
                // Only reached when no contact has IsPrimaryContact set, so the first contact in
                // the list stands in for the primary one.
                primaryContact = this.Contacts.ElementAt(0);
            }

            // The array size must match the writes below. Two fixed records, one per address line,
            // and three more for a primary contact; three lines with a contact give 2 + 3 + 3 = 8.
            int totalRecordCount = 2 + this.Address.Count; // Customer ID, Customer name, address lines
            if (null != primaryContact)
            {
                totalRecordCount += 3;
            }

            // Create the report records
            var records = new ReportRecord[totalRecordCount];

            // Get customer ID
            records[0] = new ReportRecord("ETLMFD00000038", this.CustomerID, true, null);

            // Get customer name
            records[1] = new ReportRecord("ETLMFD00000039", this.CustemerName, true, null);

            // Get customer address
            int addressIndex = 2;
            foreach (string address in this.Address)
            {
                // Address keys are numbered from zero because the index starts at 2; with a prefix
                // P the lines get keys P0, P1, P2.
                records[addressIndex] = new ReportRecord(Constants.ReportProperty.Customer.AddressKeyPrefix + (addressIndex - 2), address, true, null);
                addressIndex++;
            }

            // Get primary contact
            if (null != primaryContact)
            {
                // addressIndex carries on from the address loop, so the contact records always
                // follow the last address line.
                records[addressIndex++] = new ReportRecord("ETLMFD00000049", primaryContact.NameDetails.FullName, true, null);
                records[addressIndex++] = new ReportRecord("ETLMFD00000050", primaryContact.PhoneNumber, true, null);
                records[addressIndex++] = new ReportRecord("ETLMFD00000051", primaryContact.EmailAddress, true, null);
            }
            return records;
        }
    }
}
