/*
 * Reads a test's reasoner status from XML attributes. ReasonerStatusClass converts a status name
 * back to the enum, and ReasonerTestStatus takes TestID and Status from the current element's
 * attributes, keeping -1 and NORUN when they are missing or unreadable.
 */
using System;
using EVRALIX.Enums;
using EVRALIX.Xml;
using System.Xml;

namespace EVRALIX.Project.Tests.Results
{
    class ReasonerStatusClass
    {

        /// <summary>
        /// Compares against exact enum names with case sensitivity; an unmatched name such as
        /// "pass" returns NORUN.
        /// </summary>
        public static ReasonerStatus FromName(string name)
        {
            foreach (ReasonerStatus status in Enum.GetValues(typeof(ReasonerStatus)))
            {
                if (status.ToString() == name)
                    return status;
            }
            return ReasonerStatus.NORUN;
        }

    }


    class ReasonerTestStatus: IXmlReader, IXmlReaderPreProcess
    {
        public int TestID { get; private set; }
        public ReasonerStatus Status { get; set; }

        public ReasonerTestStatus()
            : base()
        {
            TestID = -1;
            Status = ReasonerStatus.NORUN;
        }


        #region IXmlReader Members

        public void InitializeReader(MlReader reader)
        {
            int tID;
            XmlReader xmlDoc = reader.GetReader();
            string attributeValue = xmlDoc.GetAttribute("TestID");
            if(! string.IsNullOrEmpty(attributeValue) && int.TryParse(attributeValue, out tID))
                this.TestID = tID;

            attributeValue = xmlDoc.GetAttribute("Status");
            if (!string.IsNullOrEmpty(attributeValue))
                this.Status = ReasonerStatusClass.FromName(attributeValue);

        }

        /// <summary>
        /// Accepts every child node without reading it, since all the data comes from the
        /// attributes read in InitializeReader.
        /// </summary>
        public bool Import(EVRALIX.Xml.MlReader reader, string NodeName)
        {
            return true;
        }

        #endregion

    }

}
