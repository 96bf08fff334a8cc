/*
 * Records one run of a maintenance procedure: its messages, the diagnostic step it belongs to, the
 * root failure-mode and function IDs, and the suspected connections. The object is filled either
 * by Read from the binary project stream or node by node through Import from XML. Either way, the
 * two root hashes are settled afterwards by UpdateHashCodes, which Write also calls before saving.
 * HasSameRootsAs uses those hashes as a quick filter before comparing the ID lists.
 * CollectRootItems turns the root IDs into a deduplicated, name-sorted list of owning items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVRALIX.Project.IDs;
using EVRALIX.Project.Maintenance;
using EVRALIX.Project.Types;

using EVRALIX.Collections;
using EVRALIX.Reports;
using EVRALIX.Xml;
using EVRALIX.Serialization;
using EVRALIX.Project.Design;
namespace EVRALIX.Project.Diagnostics
{
    class MaintenanceProcedureExecution : StepExecution, IDSISerializer, IXmlReader, IXmlReaderPostProcessing
    {

        #region Constants
        /// <summary>
        /// Write emits this version first. Read compares the stored value against 361 and 363 to
        /// decide which trailing fields are present.
        /// </summary>
        static readonly short FILEVER = 363;
        #endregion

        #region Public Properties

        public override ExecutionType ExecutionKind
        {
            get { return ExecutionType.SpecialProcedure; }
        }
        public List<Message> Messages { get; set; }
        public int DiagnosticStep_ID { get; set; }
        public SortedIntList RootFunction_IDs { get; set; }
        public SortedIntList RootFailureMode_IDs { get; set; }
        public SuspectedConnections SuspectedConnections { get; set; }

        /// <summary>
        /// Always reports -1 and ignores any assignment, so this execution carries no test.
        /// </summary>
        public override int TestID
        {
            get
            {
                return -1;
            }
            set
            {
            }
        }

        /// <summary>
        /// Copied from a procedure by UpdateRepairItemsHashCode; neither Write nor Read touches it.
        /// </summary>
        public int RepairItemsHashCode
        {
            get;
            private set;
        }

        /// <summary>
        /// Order-independent sums of the root IDs; zero is treated as not yet computed, because
        /// UpdateHashCodes recomputes only zero values.
        /// </summary>
        public int FailureModesHashCode
        {
            get;
            private set;
        }

        public int FunctionsHashCode
        {
            get;
            private set;
        }
        #endregion

        #region Constructors

        public MaintenanceProcedureExecution()
        {
            Initialize();

        }


        public MaintenanceProcedureExecution(int ID)
        {
            Initialize();
            this.ID = ID;


        }

        /// <summary>
        /// Resets every field to an empty or zero state. Both constructors call it first, so the
        /// lists exist once construction ends.
        /// </summary>
        public void Initialize()
        {
            this.Messages = new List<Types.Message>();
            this.ID = 0;
            this.DiagnosticStep_ID = 0;
            this.RootFunction_IDs = new SortedIntList();
            this.RootFailureMode_IDs = new SortedIntList();
            this.SuspectedConnections = new SuspectedConnections();
            this.RepairItemsHashCode = 0;
            this.FailureModesHashCode = 0;
            this.FunctionsHashCode = 0;
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Lets the base class clean up first, then, only for explicit disposal, empties and drops
        /// the lists and connections so no references remain.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                Messages.DeleteAndClear();
                this.Messages = null;

                if (this.RootFunction_IDs != null)
                {
                    this.RootFunction_IDs.Clear();
                }

                if (this.RootFailureMode_IDs != null)
                {
                    this.RootFailureMode_IDs.Clear();
                }
                this.RootFunction_IDs = null;
                this.RootFailureMode_IDs = null;
                this.SuspectedConnections = null;
            }
        }
        #endregion

        #region IDSISerializer Members
        public void Read(EVRALIX.Serialization.ProjectReader reader)
        {
            // Fields must be read in exactly the order Write emits them; the leading version
            // decides which later fields exist.
            short FileVer = reader.ReadShort();

            this.Messages = reader.ReadList<Message>();
            this.ID = reader.ReadInt32();
            this.DiagnosticStep_ID = reader.ReadInt32();
            this.RootFunction_IDs = reader.ReadSortedIntList();
            this.RootFailureMode_IDs = reader.ReadSortedIntList();
            if (FileVer >= 361)
            {
                // Files older than version 361 carry no suspected connections, so the empty
                // instance created by Initialize is kept.
                this.SuspectedConnections = reader.ReadClassData<SuspectedConnections>(this.SuspectedConnections);
            }
            if (FileVer >= 363)
            {
                this.FailureModesHashCode = reader.ReadInt32();
                this.FunctionsHashCode = reader.ReadInt32();
            }
            else
            {
                // Versions before 363 stored no hashes, so they are derived from the lists just
                // read.
                UpdateHashCodes();
            }

        }

        /// <summary>
        /// Fills in only hashes that are still zero, so a value read from a version 363 file or
        /// computed earlier is kept as is.
        /// </summary>
        public void UpdateHashCodes()
        {
            if (FailureModesHashCode == 0)
                FailureModesHashCode = ComputeFailureModesHash(RootFailureMode_IDs);

            if (FunctionsHashCode == 0)
                FunctionsHashCode = ComputeFunctionsHash(RootFunction_IDs);
        }

        /// <summary>
        /// Adds 7 times each ID to a start of 23, so order does not matter; IDs {2, 5} give 23 + 14
        /// + 35 = 72.
        /// </summary>
        public static int ComputeFailureModesHash(SortedIntList ids)
        {
            int hashCode = 23;
            foreach (int id in ids)
            {
                hashCode = (hashCode) + (id * 7);
            }
            return hashCode;
        }

        /// <summary>
        /// Same scheme with a start of 7 and a factor of 42; IDs {1, 3} give 7 + 42 + 126 = 175.
        /// </summary>
        public static int ComputeFunctionsHash(SortedIntList ids)
        {
            int hashCode = 7;
            foreach (int id in ids)
            {
                hashCode = (hashCode) + (id * 42);
            }
            return hashCode;

        }

        public int Write(ProjectWriter writer)
        {
            int size = 0;
            writer.Write(FILEVER);
            size += writer.WriteList<Message>(this.Messages);
            writer.Write(this.ID);
            writer.Write(this.DiagnosticStep_ID);
            size += writer.Write(RootFunction_IDs);
            size += writer.Write(RootFailureMode_IDs);
            size += writer.Write(SuspectedConnections);
            // Derives any hash still at zero from the lists, so the saved values match what Read
            // expects from version 363 on.
            UpdateHashCodes();
            writer.Write(FailureModesHashCode);
            writer.Write(FunctionsHashCode);

            // The constant 18 counts the fixed fields written directly: the short version (2
            // bytes) plus ID, DiagnosticStep_ID and the two hashes (4 bytes each).
            return 18 + size;
        }
        #endregion

        /// <summary>
        /// Handles one XML node per call and returns true only for a node name it recognises. Names
        /// and root IDs arrive as text keys and are mapped to numeric IDs through the loader's
        /// sorted lookup tables.
        /// </summary>
        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            if (this.Messages.IsNull())
            {
                this.Messages = new List<Message>();
            }
            if (NodeName == "Message")
            {
                this.Messages.Add(reader.ReadClassData<Message>(NodeName));
                return true;
            }

            if (NodeName == "EVRALIX.Project.Diagnostics.MaintenanceProcedureExecution")
            {
                ID = ProjectLoader.loader.SortedMaintenanceProcedureIDs.GetValueOrDefault(reader.ReadStringData(NodeName));
                return true;
            }

            if (NodeName == "DiagnosticStep_ID")
            {
                DiagnosticStep_ID = DiagProcIDs.ProcIDs.SortedStepIDs.GetValueOrDefault(reader.ReadStringData(NodeName));
                return true;
            }

            // Each root ID arrives as its own node, so repeated nodes append one ID at a time. If
            // the list is null, the node is left unhandled.
            if (NodeName == "RootFunction_IDs" && !RootFunction_IDs.IsNull())
            {
                RootFunction_IDs.Add(ProjectLoader.loader.SortedFunctionIDs.GetValueOrDefault(reader.ReadStringData(NodeName)));
                return true;
            }

            if (NodeName == "RootFailureMode_IDs" && !RootFailureMode_IDs.IsNull())
            {
                RootFailureMode_IDs.Add(ProjectLoader.loader.SortedFailureModeIDs.GetValueOrDefault(reader.ReadStringData(NodeName)));
                return true;
            }

            if (NodeName == "SuspectedConnections")
            {
                reader.ReadObjectData<SuspectedConnections>(this.SuspectedConnections, NodeName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs once XML import is finished; Import reads no hash nodes, so the hashes must be
        /// derived here from the collected root IDs.
        /// </summary>
        public void ReaderPostProcessing(MlReader reader)
        {
            UpdateHashCodes();
        }

        /// <summary>
        /// Returns false when this instance has no roots at all, even when compared against another
        /// empty one. Count and hash checks reject most mismatches cheaply. Because each hash is a
        /// plain sum, different sets can share it, so every ID is then searched for in the other
        /// instance's lists. Example: {4, 9} against {9, 4} passes every check and returns true.
        /// </summary>
        public bool HasSameRootsAs(MaintenanceProcedureExecution cur)
        {
            if (RootFailureMode_IDs.Count == 0 && RootFunction_IDs.Count == 0)
            {
                return false;
            }
            if (RootFailureMode_IDs.Count != cur.RootFailureMode_IDs.Count || RootFunction_IDs.Count != cur.RootFunction_IDs.Count)
            {
                return false;
            }

            if (this.FailureModesHashCode != cur.FailureModesHashCode 
                || this.FunctionsHashCode != cur.FunctionsHashCode)
            {
                return false;
            }

            for (int i = RootFailureMode_IDs.Count - 1; i >= 0; i--)
            {
                if (!(cur.RootFailureMode_IDs.Contains(RootFailureMode_IDs[i])))
                {
                    return false;
                }
            }
            for (int j = RootFunction_IDs.Count-1; j >= 0; j--)
            {
                if (!(cur.RootFunction_IDs.Contains(RootFunction_IDs[j])))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A null procedure leaves the current hash unchanged.
        /// </summary>
        public void UpdateRepairItemsHashCode(MaintenanceProcedure proc)
        {
            if (proc != null)
            {
                RepairItemsHashCode = proc.RepairItemHashCode;
            }
        }


        /// <summary>
        /// Walks the failure modes first, then the functions, and finds each one's owning item. A
        /// parent that is an Item is used directly, while a parent ItemObject contributes its
        /// ParentItem. ResolveDisplayItem may substitute a display item; when it returns null, the
        /// owner itself is kept. The shared ids list keeps each item ID only once across both
        /// loops, and the result is sorted by name.
        /// </summary>
        public List<Item> CollectRootItems(ProjectData projectData)
        {
            SortedIntList ids = new SortedIntList();
            List<Item> items = new List<Item>();
            foreach (int ids_ in RootFailureMode_IDs)
            {
                var fm = projectData.FailureModes[ids_];
                if (fm != null && fm.ParentItemObject != null && fm.ParentItemObject is Item)
                {
                    var item = projectData.ResolveDisplayItem((Item)fm.ParentItemObject);
                    if (item == null) item = (Item)fm.ParentItemObject;
                    if (item != null && !ids.Contains(item.ID))
                    {
                        ids.Add(item.ID);
                        items.Add(item);
                    }
                }
                else if (fm != null && fm.ParentItemObject != null && fm.ParentItemObject is Design.ItemObject)
                {
                    var parentIO = ((Design.ItemObject)fm.ParentItemObject).ParentItem;
                    if (parentIO != null)
                    {
                        var item = projectData.ResolveDisplayItem(parentIO);
                        if (item == null) item = parentIO;
                        if (item != null && !ids.Contains(item.ID))
                        {
                            ids.Add(item.ID);
                            items.Add(item);
                        }
                    }
                }

            }
            foreach (int id in RootFunction_IDs)
            {
                var func = projectData.Functions[id];
                if (func != null && func.ParentItemObject != null && func.ParentItemObject is Item)
                {
                    var item = projectData.ResolveDisplayItem((Item)func.ParentItemObject);
                    if (item == null) item = (Item)func.ParentItemObject;
                    if (item != null && !ids.Contains(item.ID))
                    {
                        ids.Add(item.ID);
                        items.Add(item);
                    }
                }
                else if (func != null && func.ParentItemObject != null && func.ParentItemObject is Design.ItemObject)
                {
                    var parentIO = ((Design.ItemObject)func.ParentItemObject).ParentItem;
                    if (parentIO != null)
                    {
                        var item = projectData.ResolveDisplayItem(parentIO);
                        if (item == null) item = parentIO;
                        if (item != null && !ids.Contains(item.ID))
                        {
                            ids.Add(item.ID);
                            items.Add(item);

                        }
                    }
                }

            }

            items.Sort(SortItemsByName);
            return items;

        }

        /// <summary>
        /// Uses string.CompareTo, a culture-sensitive comparison of the item names.
        /// </summary>
        private int SortItemsByName(Item i1, Item i2)
        {
            return i1.Name.CompareTo(i2.Name);
        }
    }
}
