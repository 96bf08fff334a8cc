/*
 * Holds one coverage link: three sorted integer ID lists for outcomes, test functions and test
 * failure modes, plus a CoverageType. It is loaded and saved in two ways. The binary path runs
 * through Read and Write, which must handle the fields in the same order. The XML path passes each
 * child node to Import, which resolves text to integer IDs through ProjectLoader.loader, and then
 * ReaderPostProcessing calls RemoveMissingItems on all three lists. CoverageTypeClass turns text
 * back into an enum value by matching the StringValue descriptions that CoverageTypeExtensions
 * reads.
 */
using System;
using System.Linq;
using EVRALIX.Xml;
using EVRALIX.Serialization;
using EVRALIX.Project;
using EVRALIX.Project.Diagnostics;
using EVRALIX.DataConverters;
using EVRALIX.Project.Views;
using EVRALIX.Reports;
using EVRALIX.Enums;
using EVRALIX.Collections;

namespace EVRALIX.Project.Tests
{
    /// <summary>
    /// Purpose: Represents a link between zero or more Outcomes, zero or more test targets (i.e., outputs or failure modes), and zero or more test functions
    /// Inputs: none
    /// Outputs: none
    /// </summary>
    public class Coverage : IDSISerializer, IXmlReader, IXmlReaderPostProcessing
    {
        #region Error Messages


        /// <summary>
        /// Handed to ImportElement when an Interpretations node is met during XML import.
        /// </summary>
        internal readonly string Error_Interpretations = "This SpecExplorer file was written with an earlier version of SpecExplorer and " +
                                                                         "has Coverage interpretations which are not supported.\n" +
                                                                         "The project's Coverage interpretations will be removed.\n" +
                                                                         "Save the project to complete the conversion.";
        #endregion Error Messages


        #region properties
        public SortedIntList Outcome_IDs { get; set; }
        public CoverageType CoverageType { get; set; }

        public SortedIntList TestFunction_IDs { get; set; }
        public SortedIntList TestFailureMode_IDs { get; set; }
        #endregion Properties

        #region constructors
        public Coverage() : base()
        {
            // The constructor delegates here, so new objects and a later call to Initialize get
            // the same empty lists and the same type.
            Initialize();
        }

        /// <summary>
        /// Initializes Coverage fields to default values
        /// </summary>
        public void Initialize()
        {
            Outcome_IDs = new SortedIntList();
            // TestFunction is also the value ParseCoverageType falls back to when no description
            // matches.
            CoverageType = CoverageType.TestFunction;

            TestFunction_IDs = new SortedIntList();         
            TestFailureMode_IDs = new SortedIntList();         
        }

        #endregion constructors

        #region public methods

        public void Read(ProjectReader r)
        {
            // After BeginElement, the fields are read in the order Write emits them: outcomes,
            // type byte, functions, failure modes.
            r.BeginElement();
            Outcome_IDs = r.ReadSortIntList();
            // The type travels as one byte, so an enum value must fit in 0 to 255 to survive the
            // cast and come back the same.
            this.CoverageType = (CoverageType)r.ReadByte();
            TestFunction_IDs = r.ReadSortIntList();
            TestFailureMode_IDs = r.ReadSortIntList();
        }


        public int Write(ProjectWriter w)
        {
            int rc = 0;

            w.Write(Coverage.FILEVER);


            //WHEN YOU MAKE A CHANGE TO THIS FILE REMEMBER TO 
            // UPDATE Coverage.FileVer// SEE ABOVE


            rc += w.Write(Outcome_IDs);
            // The return value of this byte write is not added to rc.
            w.Write((Byte)this.CoverageType);
            rc += w.Write(TestFunction_IDs);
            rc += w.Write(TestFailureMode_IDs);
            // The total is the two bytes of the short version plus the sizes reported by the three
            // list writes.
            return sizeof(short) + rc;
        }

        public override string ToString()
        {
            // Outcome IDs are left out, so a coverage with three function IDs and no failure modes
            // prints as "TestFunction 3 0".
            return String.Format("{0} {1} {2}",
                this.CoverageType,
                TestFunction_IDs.Count(),
                TestFailureMode_IDs.Count()
                );
        }

        #endregion public methods

        #region IXmlReader Members

        /// <summary>
        /// Returns false once a node is consumed and true for any other name. Each Outcomes,
        /// TestFunctions or TestFailureModes node adds one ID, so repeated nodes add up in the
        /// lists.
        /// </summary>
        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            if (NodeName == "Outcomes")
            {
                Outcome_IDs.Add(ProjectLoader.loader.FindTestOutcomeIntID(reader.Value()));
            }
            else if (NodeName == "Interpretations")
            {
                // Children of Interpretations go to ImportInterpretations, and the error text is
                // passed along to the reader.
                reader.ImportElement(ImportInterpretations, NodeName, Error_Interpretations);
            }
            else
                if (NodeName == "TestFunctions")
                {
                    TestFunction_IDs.Add(ProjectLoader.loader.SortedFunctionIDs.IDList(reader.Value()));
                }
                else if (NodeName == "TestFailureModes")
                {
                    TestFailureMode_IDs.Add(ProjectLoader.loader.SortedFailureModeIDs.IDList(reader.Value()));
                }
                else
                    return true;

            return false;
        }

        private bool ImportInterpretations(MlReader reader, string NodeName)
        {
            // CoverageType is the only child recognised here. Its text becomes an enum value
            // through ParseCoverageType.
            if (NodeName == "CoverageType")
                this.CoverageType = CoverageTypeClass.ParseCoverageType(reader.Value());
            else
                return true;
            return false;
        }

        #endregion

        #region IXmlReaderPostProcessing Members

        /// <summary>
        /// Runs once the reader has finished with this object, after all Import calls.
        /// </summary>
        void IXmlReaderPostProcessing.ReaderPostProcessing(MlReader reader)
        {
            PostProcessing();
        }

        #endregion IXmlReaderPostProcessing Members


        private void PostProcessing()
        {
            Outcome_IDs.RemoveMissingItems();
            TestFailureMode_IDs.RemoveMissingItems();
            TestFunction_IDs.RemoveMissingItems();
        }

        #region GetHashCode

        public override int GetHashCode()
        {
            // Only the function and failure-mode lists affect the hash. Outcome IDs and
            // CoverageType do not.
            return 23 + TestFunction_IDs.GetHashCode() +
                19 + TestFailureMode_IDs.GetHashCode();
        }

        #endregion

        #region Att
        static readonly short FILEVER = 1;
        #endregion


    }
    #region Coverage Extenstion CLasss

    static class CoverageTypeExtensions
    {
        /// <summary>
        ///  returns the CoverageType in text form (i.e. English)
        /// </summary>
        /// <param name="v">CoverageType value</param>
        /// <returns>CoverageType in text</returns>
        public static String GetDescription(this CoverageType v)
        {
            // Uses reflection to find the enum field whose name matches the value and read its
            // StringValueAttribute. A field without the attribute gives an empty description.
            var attributes = (EVRALIX.Enums.StringValueAttribute[])v.GetType().GetField(v.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.StringValueAttribute), true);

            return attributes.Length > 0
                ? attributes[0].ToString()
                : String.Empty;
        }
    }

    #endregion

    class CoverageTypeClass
    {

        /// <summary>
        /// takes in a string and returns the object of CoverageType
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static CoverageType ParseCoverageType(String text)
        {
            // Scans the enum values in order and compares descriptions with Equals, which is
            // case-sensitive. The first match is returned.
            foreach (CoverageType v in Enum.GetValues(typeof(CoverageType)))
            {
                if (v.GetDescription().Equals(text))
                    return v;
            }

            // Text that matches no description falls back to the same default that Initialize
            // sets.
            return CoverageType.TestFunction;
        }
    }

}
