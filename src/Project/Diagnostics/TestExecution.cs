/*
 * TestExecution is a diagnostic step that runs a test. It holds messages, purpose text, one pass
 * successor, a list of fail successors and a reverse-diagnosis flag. Write stores a version-25
 * binary layout in which the first fail step is written alone, followed by a count and the
 * remaining fail steps. Read accepts older versions and reads later fields only when the version
 * allows. Import fills the same state from XML nodes, resolving test keys through the loader
 * tables. The lists must exist before Read or Import runs, because both add to them.
 */
using System.Collections.Generic;
using EVRALIX.Project.Types;

namespace EVRALIX.Project.Diagnostics
{
    public class TestExecution : StepExecution, Serialization.IDSISerializer, Xml.IXmlReader
    {
        public override ExecutionType ExecutionKind { get { return ExecutionType.TEST_EXEC; } }

        /// <summary>
        /// The messages of the execution.
        /// </summary>
        public List<Message> Messages { get; set; }

        /// <summary>
        /// The purpose text of the step.
        /// </summary>
        public string Purpose { get; set; }

        /// <summary>
        /// Is the step in reverse diagnosis mode?
        /// </summary>
        public bool ReverseDiagnosis { get; set; }

        /// <summary>
        /// What happens next in pass.
        /// </summary>
        public NextTestStep PassStep { get; set; }

        /// <summary>
        /// What happens next in fail.
        /// </summary>
        public List<NextTestStep> FailSteps { get; set; }


        /// <summary>
        /// The test for the step
        /// </summary>
        public EVRALIX.Project.Tests.Test Test { get; set; }

        /// <summary>
        /// Returns ID; values assigned here are discarded, so set ID instead.
        /// </summary>
        public override int TestID
        {
            get
            {
                return ID;
            }
            set
            {
            }
        }


        public TestExecution()
        {
            Initialize();
        }

        /// <summary>
        /// Leaves both lists empty rather than null, which Read's FailSteps.Add and Import's list
        /// additions rely on.
        /// </summary>
        public void Initialize()
        {
            Messages = new List<Message>();
            ID = 0;
            Purpose = string.Empty;
            PassStep = null;
            FailSteps = new List<NextTestStep>();
            Test = null;
            ReverseDiagnosis = false;
        }

        protected override void Dispose(bool disposing)
        {
            // The lists are nulled after clearing, so any later Read or Import that adds to them
            // would fail.
            if (true == disposing)
            {
                if (null != Messages)
                {
                    ListProc<Message>.ClearAndDisposeList(Messages);
                    Messages = null;
                }

                if (null != FailSteps)
                {
                    ListProc<NextTestStep>.ClearList(FailSteps);
                    FailSteps = null;
                }

                PassStep = null;

                Purpose = null;

            }
        }


        ////////////////////////////////////////////
        //
        // Serialization Routines
        //
        ////////////////////////////////////////////
        static private readonly short FILEVER = 25;
        public void Read(Serialization.ProjectReader rdr)
        {
            short ver;
            int FailCount;

            // The version decides which optional trailing fields follow.
            ver = rdr.ReadInt16();

            Messages = rdr.ReadList<Message>();

            ID = rdr.ReadInt32();

            Purpose = rdr.ReadString();

            PassStep = rdr.ReadObject<NextTestStep>();

            // A null in this slot means there are no fail steps.
            NextTestStep firstFail = rdr.ReadObject<NextTestStep>();
            if (null != firstFail)
                FailSteps.Add(firstFail);

            // From version 11 a count of extra fail steps follows. The position check lets a
            // stream that ends here still load.
            if (ver >= 11 && rdr.BaseStream.Position < rdr.BaseStream.Length)
            {
                FailCount = rdr.ReadInt32();
                // A count of -1, as written for no fail steps, skips this loop because -1 > 0 is
                // false.
                while (FailCount-- > 0)
                    FailSteps.Add(rdr.ReadObject<NextTestStep>());
            }

            // The flag is present only from version 25 onward; older data leaves it false.
            if (ver >= FILEVER)
                ReverseDiagnosis = rdr.ReadBoolean();
        }

        public int Write(Serialization.ProjectWriter wtr)
        {
            // Starts at 2 for the Int16 version. The writes of ID, the count and the flag add
            // nothing to ret, and 4 is added on return.
            int ret = 2;
            int tmp;
            short ver = FILEVER;

            wtr.Write(ver);

            ret += wtr.WriteList(Messages);

            wtr.Write(ID);

            ret += wtr.Write(Purpose);

            ret += wtr.Write(PassStep);

            if (null == FailSteps || 0 == FailSteps.Count)
            {
                ret += wtr.Write((NextTestStep)null);
                // -1 marks "no extra fail steps" for Read's loop.
                tmp = -1;

            }
            else
            {
                ret += wtr.Write(FailSteps[0]);
                // For example, with 3 fail steps, index 0 is written above, tmp is 2, and the loop
                // below writes indices 1 and 2.
                tmp = FailSteps.Count - 1;
            }

            wtr.Write(tmp);

            int i = 1;
            while (i <= tmp)
            {
                ret += wtr.Write(FailSteps[i++]);
            }

            wtr.Write(ReverseDiagnosis);

            return 4 + ret;

        }

        bool Xml.IXmlReader.Import(Xml.MlReader reader, string NodeName)
        {
            Project.IDs.DiagStratIDs stratid;
            int testid;

            if (NodeName == "Messages")
            {
                Messages.Add(reader.ReadClassData<Project.Types.Message>(NodeName));
            }
            else if (NodeName == "TestID")
            {
                string s = Export.ReadValueNode(reader, NodeName);

                // Looks the key text up in the sorted test IDs; -1 means it was not found.
                ID = ProjectLoader.loader.SortedTestIDs.Binarysearchkey(s);

                if (ID == -1)
                {
                    // Falls back to the first diagnostic strategy's mapping of the key when any
                    // strategy exists.
                    if (ProjectLoader.loader.DiagnosticStrategyIDs.Count > 0)
                    {
                        stratid = ProjectLoader.loader.DiagnosticStrategyIDs[0];
                        ID = stratid.GetIntID(s);
                    }
                }

                Test = ProjectData.project.Tests.GetObjectByKey(ID);
                // When no test matches, numeric key text such as "42" becomes the ID directly;
                // otherwise ID keeps the looked-up value.
                if (Test == null)
                {
                    if (int.TryParse(s, out testid) == true)
                    {
                        ID = testid;
                    }
                }


            }
            else if (NodeName == "Purpose")
            {
                Purpose = Export.ReadValueNode(reader, NodeName);
            }
            else if (NodeName == "PassStep")
            {
                // Passes the current Test, which is null unless a TestID node came before this
                // node.
                reader.Parameters = new object[] { Test };
                NextTestStep next = reader.ReadClassData<NextTestStep>(NodeName);
                // A step that is neither a pass nor a fail step is dropped.
                if (next.IsPassStep())
                {
                    PassStep = next;
                }
                else if (next.IsFailStep())
                {
                    FailSteps.Add(next);
                }

            }
            else if (NodeName == "ReverseDiagnosis")
            {
                ReverseDiagnosis = Export.ReadValueNodeBoolean(reader, NodeName);
            }
            else
            {
                // Returning false tells the caller this node name is not handled here.
                return false;
            }

            return true;
        }
    }
}
