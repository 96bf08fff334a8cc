/*
 * Holds the helper types WorkbenchSession uses while reading its XML: two list readers, a
 * per-entry reader for reasoner verdicts, and static holders for setting a test's InSequence flag.
 * Each Import gets the reader and a child element name and returns true only when it consumed that
 * element, so unrelated names are left for other handling. ReasonerResult can fill itself from
 * attributes through InitializeReader or from child elements through Import. Both paths map the
 * same nine Status and OutcomeType pairs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Tests.Results;
using EVRALIX.Serialization;
using EVRALIX.Xml;


namespace EVRALIX.Workbench.Session
{
    public partial class WorkbenchSession : IXmlReader, IXmlReaderPreProcess, IXmlReaderPostProcessing, IDSISerializer, IDisposable
    {
        private partial class TestSequence : IXmlReader, IEnumerable<TestSeqResult>, IEnumerable
        {
            /// <summary>
            /// Yields results in the order their elements were read, because Import only appends.
            /// </summary>
            public IEnumerator<TestSeqResult> GetEnumerator()
            {
                return this.Sequence.GetEnumerator();
            }

            public bool Import(MlReader reader, string element)
            {
                bool result;
                // Only TestSeqResult children are taken; ReadClassData reads each one in full and
                // appends it, so repeated elements build the list in document order.
                if (element == "TestSeqResult")
                {
                    this.Sequence.Add(reader.ReadClassData<TestSeqResult>(element));
                    result = true;
                    return result;
                }
                result = false;
                return result;
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return this.Sequence.GetEnumerator();
            }
        }

        /// <summary>
        /// One reasoner verdict for a test: TestID, plus a Status and OutcomeType that together say
        /// whether it passed or failed and how that was decided.
        /// </summary>
        private class ReasonerResult : IXmlReader, IXmlReaderPreProcess
        {
            public int TestID { get; set; }

            public Result Status { get; set; }

            public OutcomeType OutcomeType { get; set; }

            /// <summary>
            /// These defaults mark an entry that was never filled in: TestID -1 and Status
            /// Undefined, with OutcomeType starting at Tested.
            /// </summary>
            public ReasonerResult()
            {
                this.TestID = -1;
                this.OutcomeType = OutcomeType.Tested;
                this.Status = Result.Undefined;
            }

            public bool Import(MlReader reader, string element)
            {
                // A matching name sets TestID from the element's integer content.
                if (element == StringResolver.GetString(8350))
                {
                    this.TestID = reader.ReadElementInt32(element);
                    return true;
                }
                // Any name other than the ID or status element returns false so the caller can
                // handle it.
                if (element != StringResolver.GetString(8347))
                {
                    return false;
                }
                // Each recognised text sets both fields together; Pass and Fail pair with Tested,
                // Inferred, Assumed or Suspected, and one text gives Unknown with None.
                string text = reader.ReadElementString(element);
                if (text == StringResolver.GetString(8420))
                {
                    this.Status = Result.Pass;
                    this.OutcomeType = OutcomeType.Tested;
                }
                else if (text == StringResolver.GetString(8431))
                {
                    this.Status = Result.Fail;
                    this.OutcomeType = OutcomeType.Tested;
                }
                else if (text == StringResolver.GetString(8426))
                {
                    this.Status = Result.Unknown;
                    this.OutcomeType = OutcomeType.None;
                }
                else if (text == StringResolver.GetString(8445))
                {
                    this.Status = Result.Pass;
                    this.OutcomeType = OutcomeType.Inferred;
                }
                else if (text == StringResolver.GetString(8405))
                {
                    this.Status = Result.Pass;
                    this.OutcomeType = OutcomeType.Assumed;
                }
                else if (text == StringResolver.GetString(15840))
                {
                    this.Status = Result.Pass;
                    this.OutcomeType = OutcomeType.Suspected;
                }
                else if (text == StringResolver.GetString(15863))
                {
                    this.Status = Result.Fail;
                    this.OutcomeType = OutcomeType.Inferred;
                }
                else if (text == StringResolver.GetString(15041))
                {
                    this.Status = Result.Fail;
                    this.OutcomeType = OutcomeType.Assumed;
                }
                else if (text == StringResolver.GetString(15049))
                {
                    this.Status = Result.Fail;
                    this.OutcomeType = OutcomeType.Suspected;
                }
                // Unrecognised status text still counts as consumed and leaves Status and
                // OutcomeType unchanged.
                return true;
            }

            public void InitializeReader(MlReader reader)
            {
                // Reads the same data from attributes, but the attribute names and status texts
                // are looked up under different string IDs from Import, so a change to one mapping
                // needs a matching change in the other.
                this.TestID = reader.ReadAttributeInt32(StringResolver.GetString(15119));
                string text = reader.ReadAttributeString(StringResolver.GetString(15116));
                if (text == StringResolver.GetString(15125))
                {
                    this.Status = Result.Pass;
                    this.OutcomeType = OutcomeType.Tested;
                }
                else if (text == StringResolver.GetString(15120))
                {
                    this.Status = Result.Fail;
                    this.OutcomeType = OutcomeType.Tested;
                }
                else if (text == StringResolver.GetString(15214))
                {
                    this.Status = Result.Unknown;
                    this.OutcomeType = OutcomeType.None;
                }
                else if (text == StringResolver.GetString(13766))
                {
                    this.Status = Result.Pass;
                    this.OutcomeType = OutcomeType.Inferred;
                }
                else if (text == StringResolver.GetString(13625))
                {
                    this.Status = Result.Pass;
                    this.OutcomeType = OutcomeType.Assumed;
                }
                else if (text == StringResolver.GetString(13569))
                {
                    this.Status = Result.Pass;
                    this.OutcomeType = OutcomeType.Suspected;
                }
                else if (text == StringResolver.GetString(13108))
                {
                    this.Status = Result.Fail;
                    this.OutcomeType = OutcomeType.Inferred;
                }
                else if (text == StringResolver.GetString(13155))
                {
                    this.Status = Result.Fail;
                    this.OutcomeType = OutcomeType.Assumed;
                }
                else if (text == StringResolver.GetString(2273))
                {
                    this.Status = Result.Fail;
                    this.OutcomeType = OutcomeType.Suspected;
                }
            }
        }

        /// <summary>
        /// Collects ReasonerResult entries in reading order for iteration.
        /// </summary>
        private class ReasonerResults : IXmlReader, IEnumerable<ReasonerResult>, IEnumerable
        {
            private List<ReasonerResult> Sequence;

            public ReasonerResults()
            {
                this.Sequence = new List<ReasonerResult>();
            }

            public IEnumerator<ReasonerResult> GetEnumerator()
            {
                return this.Sequence.GetEnumerator();
            }

            public bool Import(MlReader reader, string element)
            {
                bool result;
                // Each ReasonerResult child is read in full by ReadClassData and appended; any
                // other name returns false.
                if (element == "ReasonerResult")
                {
                    this.Sequence.Add(reader.ReadClassData<ReasonerResult>(element));
                    result = true;
                    return result;
                }
                result = false;
                return result;
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return this.Sequence.GetEnumerator();
            }
        }

        /// <summary>
        /// Provides one shared Instance whose methods set Test.InSequence to false or true.
        /// SetInSequenceFalse and SetInSequenceTrue are static fields this class never assigns;
        /// they match the signatures of ClearInSequence and MarkInSequence, so either method can be
        /// stored in them.
        /// </summary>
        [Serializable]
        private sealed class InSequenceSetters
        {
            public static readonly WorkbenchSession.InSequenceSetters Instance = new WorkbenchSession.InSequenceSetters();

            public static Action<EVRALIX.Project.Tests.Test> SetInSequenceFalse;

            public static Action<EVRALIX.Project.Tests.Test> SetInSequenceTrue;

            /// <summary>
            /// A null test throws NullReferenceException here and in MarkInSequence.
            /// </summary>
            internal void ClearInSequence(EVRALIX.Project.Tests.Test test)
            {
                test.InSequence = false;
            }

            internal void MarkInSequence(EVRALIX.Project.Tests.Test test)
            {
                test.InSequence = true;
            }
        }
    }
}
