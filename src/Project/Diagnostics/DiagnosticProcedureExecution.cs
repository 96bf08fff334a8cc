/*
 * Holds the outcome data of one diagnostic procedure step (messages, following steps, a procedure
 * reference and a test id) and moves it between a versioned binary stream and XML import. Read and
 * Write must handle fields in the same order, and TestID is present in the stream only from
 * version FILEVER onward. XML import is driven one node name at a time, and NextStep nodes depend
 * on the ID already imported.
 */
using System.Collections.Generic;
using System.Linq;
using EVRALIX.Project.IDs;
using EVRALIX.Project.Types;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project.Diagnostics
{
    internal class DiagnosticProcedureExecution : StepExecution, IDSISerializer, IXmlReader
    {
        #region Public Properties
        /// <summary>
        /// Version threshold taken from ConstantProvider; Write always stamps this version, so
        /// streams it writes are read back with their TestID.
        /// </summary>
        private static readonly short FILEVER = (short)ConstantProvider.GetInt32Element(403);

        public override ExecutionType ExecutionKind { get { return ExecutionType.diagnosticprocedure; } }
        public List<Message> Messages { get; set; }
        public List<NextTestStep> NextSteps { get; set; }
        public DiagnosticProcedure Procedure { get; set; }
        public override int TestID { get; set; }
        #endregion

        #region Constructor
        public DiagnosticProcedureExecution()
            : base()
        {
            Initialize();
        }

        public void Initialize()
        {
            Messages = new List<Message>();
            ID = 0;
            NextSteps = new List<NextTestStep>();
            Procedure = null;
            // TestID starts at -1 and keeps that value when Read meets a stream older than
            // FILEVER.
            TestID = -1;
        }
        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {

                if (Messages != null)
                {
                    foreach (var a in Messages)
                        a.Dispose();
                    Messages = null;
                }
                
                if (NextSteps != null)
                {
                    foreach (var a in NextSteps)
                        a.Dispose();
                }
                Procedure = null;
            }
        }

        #endregion

        #region Serialization

        public void Read(EVRALIX.Serialization.ProjectReader reader)
        {
            int count;

            // Reads must mirror Write exactly: version, Messages list, ID, step count, the steps,
            // then TestID when the version allows it.
            short ver = reader.ReadVersion();

            Messages = reader.ReadList<Message>();
            ID = reader.ReadInt32();
            // NextSteps is appended to, not replaced, so reading into an object that already holds
            // steps keeps the earlier ones, while Messages is replaced outright.
            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
                NextSteps.Add(reader.ReadObject<NextTestStep>());

            if (ver >= FILEVER)
                TestID = reader.ReadInt32();
        }

        /// <summary>
        /// Returns the total of the sizes reported by each writer call, version marker included.
        /// </summary>
        public int Write(EVRALIX.Serialization.ProjectWriter writer)
        {
            int count;
            int size;

            size = VersionWriter.WriteVersionMarker(writer, FILEVER);

            size += writer.WriteList(Messages);

            size += IntWriter.WriteMarker(writer, ID);
                
            count = NextSteps.Count;
            size += IntWriter.WriteMarker(writer, count);
            for (int i = 0; i < count; i++)
                size += writer.WriteObject(NextSteps[i]);

            size += IntWriter.WriteMarker(writer, TestID);

            return size;
        }

        #endregion

        #region Import

        /// <summary>
        /// Returns false for any node name it does not handle.
        /// </summary>
        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            NextTestStep nts;

            if (string.Equals(NodeName, "Message"))
                Messages.Add(reader.ReadClassData<Message>(NodeName));
            else if (string.Equals(NodeName, "ID"))
                ID = DiagStratIDs.StratIDs.GetIntID(reader.ElementValue());
            else if (string.Equals(NodeName, "NextStep"))
            {
                // The procedure IDs matching the current ID are handed to the NextTestStep reader
                // through reader.Parameters, so an ID element must come before NextStep elements;
                // without a match, FirstOrDefault passes null.
                DiagProcIDs procIDs = DiagStratIDs.StratIDs.DiagnosticProcedureIDs.FirstOrDefault(p => p.Int_ID == ID);
                reader.Parameters = new object[] { procIDs };

                nts = reader.ReadClassData<NextTestStep>(NodeName);

                NextSteps.Add(nts);
            }
            else if (string.Equals(NodeName, "TestID"))
                TestID = reader.ReadInt32(NodeName);
            else
                return false;

            return true;

        }

        #endregion
    }
}
