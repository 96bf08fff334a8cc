/*
 * Reads diagnostic strategy and procedure ID sections from a DiagML document through MlReader
 * callbacks and gives each procedure an integer ID. DiagStratIDs.Import hands
 * ImportDiagnosticStrategyIDs to reader.ImportNode, which builds one DiagProcIDs per procedure-ID
 * child and calls its Import; that in turn routes step references and outcome IDs to nested
 * callbacks that count used steps and record whether step and outcome IDs are numeric. Once a
 * strategy is read, AssignIntIDs either parses the procedure IDs as integers or numbers them in
 * sequence. The remaining types are small ID holders, plus IDType, whose type codes are loaded
 * from ResourceArrays in a static constructor.
 */
using System;
using System.Collections.Generic;
using EVRALIX.Xml;
using EVRALIX.Reports;
using System.Windows.Forms;
using EVRALIX.Project;

namespace EVRALIX.Project.IDs
{
    #region Classes
    #region DiagProcedureIDs
    /// <summary>
    /// Holds what is gathered from one diagnostic procedure section: its DiagML ID, its later
    /// integer ID, and the count and numeric flag for its step and outcome IDs.
    /// </summary>
    internal class DiagProcIDs
    {
        #region Variables
        internal static readonly string Error_DiagProcIDs = Strings.Error_DiagnosticIDsImport;
        internal static readonly string Error_StepID      = Strings.Error_DiagnosticStepID;
        internal static readonly string Error_DiagOutcomeID = Strings.Error_DiagnosticOutcomeID;
        #endregion

        #region Members

        #region Static Members
        public static DiagProcIDs ProcIDs { get; set; }
        #endregion

        public string     DiagML_ID      { get; set; }
        public int              Int_ID         { get; set; }
        /// <summary>
        /// Scratch state shared by all reference elements of this procedure; ImportStepIDs fills it
        /// and ImportDiagnosticProjectIDs reads it afterwards to decide whether to count the step.
        /// </summary>
        public IDChecker        IdValidator;
        public SortedIDHashList SortedStepIDs { get; set; }
        public SortedIDHashList SortedOutcomeIDs { get; set; }
        #endregion

        #region Methods
        public DiagProcIDs()
        {
            Initialize();
        }

        /// <summary>
        /// The constructor calls this, so a new instance has an empty ID, Int_ID 0, and fresh step
        /// and outcome lists tagged DiagStep and DiagOutcome.
        /// </summary>
        public void Initialize()
        {
            DiagML_ID     = "";
            IdValidator   = new IDChecker(string.Empty);
            SortedStepIDs    = new SortedIDHashList(IDType.DiagStep);
            SortedOutcomeIDs = new SortedIDHashList(IDType.DiagOutcome);
            Int_ID        = 0;
        }

        /// <summary>
        /// ImportNode drives the read of NodeName and calls ImportDiagnosticProjectIDs for its
        /// children; Error_DiagProcIDs is passed as the error text and the result is converted to
        /// bool.
        /// </summary>
        public bool Import(MlReader reader, string NodeName)
        {
            return Convert.ToBoolean(reader.ImportNode(new MlReader.Import2(ImportDiagnosticProjectIDs),
                                                       NodeName, Error_DiagProcIDs));
        }
        #endregion

        #region Import
        /// <summary>
        /// Dispatches one child node by name and returns true when the name is recognised, false
        /// otherwise; the ref flag succeeded carries the outcome of the nested imports.
        /// </summary>
        private bool ImportDiagnosticProjectIDs(MlReader reader, string NodeName, ref bool succeeded)
        {
            bool returnValue = false;

            if(NodeName == DiagML.DiagnosticProcedureID)
            {
                // Only the string is kept here; Int_ID is set later by DiagStratIDs.AssignIntIDs.
                DiagML_ID = reader.GetString(NodeName);
                succeeded = true;
            }
            else if (NodeName == DiagML.ReferenceID)
            {
                // Clearing the shared checker's ID first means a reference with no DiagID child is
                // seen as empty instead of keeping the previous reference's ID.
                IdValidator.DiagMLID = String.Empty;//Reset checker
                //Import a step id
                reader.ImportNode(new MlReader.Import2(ImportStepIDs), NodeName, Error_StepID);
                // A reference is valid only if the nested import read a DiagID child into the
                // checker.
                returnValue = IdValidator.DiagMLID != String.Empty;

                // The AND keeps succeeded false once any reference has lacked an ID.
                succeeded = succeeded & returnValue;

                if(returnValue == false)
                {
                    // The node is still reported as recognised; the missing ID shows only through
                    // succeeded, and nothing is counted.
                    return true;
                }

                // A step is counted only while the checker's IsUsed flag is set, which
                // ImportStepIDs does on a QA_IsUsed, Use or Type child.
                if(IdValidator.IsUsed)
                {
                    SortedStepIDs.Count++;
                    if(IdValidator.CanParse == false)
                    {
                        // The list's CanParse flag never returns to true in this class, and once
                        // false it makes ImportStepIDs skip other child nodes of later references.
                        SortedStepIDs.CanParse = false;
                    }
                }
            }
            else if (NodeName == DiagML.DiagnosticOutcomeID)
            {
                // Outcome IDs are read by a nested ImportNode whose result is folded into
                // succeeded.
                succeeded = succeeded & 
                    Convert.ToBoolean(reader.ImportNode(new MlReader.Import2(ImportOutcomeIDs), NodeName, Error_DiagOutcomeID));
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Callback for the children of one reference element: DiagID stores the ID string in the
        /// checker, and any of the three marker elements only sets IsUsed; other names return
        /// false.
        /// </summary>
        private bool ImportStepIDs(MlReader reader, string NodeName, ref bool succeeded)
        {
            // Once the step list is known to be non-numeric, other reference contents are
            // skipped without being read.
            if(SortedStepIDs.CanParse == false && NodeName != DiagML.DiagID && NodeName != DiagML.QA_IsUsed &&
               NodeName != DiagML.Use && NodeName != DiagML.Type)
            {
                ExtendedDataImporter.SkipNode(reader, NodeName);
                succeeded = true;
                return true;
            }

            if(NodeName == DiagML.DiagID)
            {
                IdValidator.DiagMLID = reader.GetString(NodeName);
            }
            else if(NodeName == DiagML.QA_IsUsed)
            {
                IdValidator.IsUsed = true;
            }
            else if (NodeName == DiagML.Use)
            {
                IdValidator.IsUsed = true;
            }
            else if(NodeName == DiagML.Type)
            {
                IdValidator.IsUsed = true;
            }
            else
            {
                return false;
            }
	        return true;
        }

        /// <summary>
        /// Outcome IDs are not stored; only their parseability is checked. For example, "12" parses
        /// and leaves CanParse true, while "A12" sets it false, after which every later child is
        /// skipped unread.
        /// </summary>
        private bool ImportOutcomeIDs(MlReader reader, string NodeName, ref bool succeeded)
        {
            if(SortedOutcomeIDs.CanParse == false)
            {
                ExtendedDataImporter.SkipNode(reader, NodeName);
                succeeded = true;
                return true;
            }

            if(NodeName == DiagML.DiagID)
            {
                int i;
                if(Int32.TryParse(reader.GetString(NodeName), out i) == false)
                {
                    SortedOutcomeIDs.CanParse = false;
                }
                // A non-numeric outcome ID is not an import failure; it only clears CanParse.
                succeeded = true;
            }
	        else
            {
                return false;
            }
            return true;
        }
        #endregion
    }
    #endregion

    #region DiagnosticStrategyIDs
    /// <summary>
    /// Holds a strategy's name and the ID records of its diagnostic procedures, in document order.
    /// </summary>
    internal class DiagStratIDs
    {
        #region Variables
        internal static readonly string Error_DiagnosticStrategyIDs = Strings.Error_DiagnosticStrategyIDs;
        #endregion

        #region Members

        #region Static Members
        public static DiagStratIDs StratIDs { get; set; }
        #endregion

        public string                        Name            { get; set; }
        public List<DiagProcIDs>             DiagnosticProcedureIDs { get; set; }
        #endregion

        #region Methods
        public DiagStratIDs()
        {
            Initialize();
	    }

        public void Initialize()
        {
            Name = "";
            DiagnosticProcedureIDs = new List<DiagProcIDs>();
        }

        public bool Import(MlReader reader, ref string NodeName)
        {
            // Procedures are read first so that AssignIntIDs sees the complete list; the next free
            // ID it returns is not used here.
            bool returnValue = Convert.ToBoolean(reader.ImportNode(new MlReader.Import2(ImportDiagnosticStrategyIDs),
                                                                       NodeName, Error_DiagnosticStrategyIDs));

            AssignIntIDs(DiagnosticProcedureIDs, IDType.DiagProcedure);
            return returnValue;
        }
        #endregion

        #region Import
        /// <summary>
        /// Callback for the strategy's children: Name stores the text, each procedure-ID element
        /// adds a new DiagProcIDs, and other names return false.
        /// </summary>
        private bool ImportDiagnosticStrategyIDs(MlReader reader, string NodeName, ref bool succeeded)
        {
            if(NodeName == DiagML.Name)
            {             
                Name = reader.GetString(NodeName);
                succeeded = true;
            }
            
            else if(NodeName == DiagML.DiagnosticProcedureIDs)
            {
                DiagProcIDs diagIDs = new DiagProcIDs();
                succeeded = succeeded & diagIDs.Import(reader, NodeName);
               
                // The record is added even when its import failed; the failure shows only in
                // succeeded.
                DiagnosticProcedureIDs.Add(diagIDs);
            }
            else
            {
                return false;
            }
            return true;
        }
        #endregion

        #region Static Methods
        /// <summary>
        /// All or nothing: if every DiagML_ID parses, each Int_ID is the parsed value and StartID
        /// is returned unchanged; if any fails, all are renumbered from StartID. For example
        /// "3","X" with StartID 100 gives 3 in the first pass, then 100 and 101, and returns 102.
        /// An empty list returns StartID.
        /// </summary>
        public static int AssignIntIDs(List<DiagProcIDs> DiagnosticProcedureIDs, int StartID)
        {
            bool canParse = true;
            int count   = DiagnosticProcedureIDs.Count;
            int tempInt = 0;

            for(int i = 0; i < count; i++)
            {
                if(Int32.TryParse(DiagnosticProcedureIDs[i].DiagML_ID, out tempInt) == false)
                {
                    canParse = false;
                    break;
                }
                DiagnosticProcedureIDs[i].Int_ID = tempInt;
            }

            if(canParse == false)
            {
                //Create tempid's for int id's
                for(int i = 0; i < count; i++)
                {
                    DiagProcIDs diagProcIDs = DiagnosticProcedureIDs[i];
                    diagProcIDs.Int_ID      = StartID++;
                }
            }

            return StartID;
        }

        /// <summary>
        /// Linear search from the end, so with duplicate DiagML IDs the last added record wins;
        /// returns 0 when none matches, the same value a procedure whose ID parsed to 0 would give.
        /// </summary>
        public int GetIntID(string DiagML_ID)
        {
            for(int i = DiagnosticProcedureIDs.Count - 1; i >= 0; i--)
            {
                if(DiagnosticProcedureIDs[i].DiagML_ID == DiagML_ID)
                {
                    return DiagnosticProcedureIDs[i].Int_ID;
                }
            }
            return 0;
        }

        /// <summary>
        /// Matches on Int_ID, not on the DiagML string, searching from the end so the last match
        /// wins; returns null when none matches.
        /// </summary>
        public DiagProcIDs FindProcedureByID(int DiagML_ID)
        {
            for(int i = DiagnosticProcedureIDs.Count - 1; i >= 0; i--)
            {
                int tempInt = DiagnosticProcedureIDs[i].Int_ID;
                if(tempInt.Equals(DiagML_ID))
                {
                    return DiagnosticProcedureIDs[i];
                }
            }
            return null;
        }
        #endregion
    }
    #endregion

    #region DiagIDs
    #region ID
    /// <summary>
    /// Pairs a DiagML string ID with an integer ID, a hash and an arbitrary attached object.
    /// </summary>
    public class ID
    {
        public string DiagML_ID { get; set; }
        public int    Int_ID    { get; set; }
        public int    HashCode  { get; set; }

        public object IDObject  { get; set; }

        public ID(string DiagML_ID)
        {
            this.DiagML_ID = DiagML_ID;
            this.Int_ID    = 0;
            this.IDObject  = null;
            // The hash comes from the string, so a null DiagML_ID throws here.
            HashCode       = DiagML_ID.GetHashCode();
        }

	    public ID(string DiagML_ID, int Int_ID, int HashCode, object ItemObject)
        {
            this.DiagML_ID = DiagML_ID;
            this.Int_ID    = Int_ID;
            this.IDObject  = ItemObject;
            // As in the other constructor, the stored hash is taken from DiagML_ID, and a null
            // DiagML_ID throws.
            this.HashCode  = DiagML_ID.GetHashCode();
        }
    }
    #endregion

    #region IDType
    /// <summary>
    /// Integer codes for each kind of ID, used for example to tag the sorted ID lists and as the
    /// starting number in AssignIntIDs.
    /// </summary>
    internal class IDType
    {
        internal static readonly int TestResultsReferences;
        internal static readonly int Hier;
        internal static readonly int Object;
        internal static readonly int Port;
        internal static readonly int Net;
        internal static readonly int InputFunction;
        internal static readonly int OutputFunction;
        internal static readonly int TestGroup;
        internal static readonly int Test;
        internal static readonly int Attribute;
        internal static readonly int FailureMode;
        internal static readonly int DiagStrategy, DiagProcedure;
        internal static readonly int DiagStep;
        internal static readonly int Annotation;
        internal static readonly int Item;
        internal static readonly int IoObject;
        internal static readonly int DocumentView;
        internal static readonly int DiagOutcome;
        internal static readonly int DiagExecution;
        internal static readonly int MaintenanceProcedure;
        internal static readonly int Interpretation;
        internal static readonly int EquivalentStep;
        internal static readonly int Conditions;
        internal static readonly int Resources;
        public static readonly int ReservedType;

        /// <summary>
        /// The static constructor runs once before any field is first read, so every code is fixed
        /// for the life of the process and comes from the resource table, not from the code.
        /// </summary>
        static IDType()
        {
            TestResultsReferences = ResourceArrays.GetInt32Element(207);
            Hier                = ResourceArrays.GetInt32Element(229);
            Object              = ResourceArrays.GetInt32Element(282);
            Port                = ResourceArrays.GetInt32Element(462);
            Net                 = ResourceArrays.GetInt32Element(463);
            InputFunction       = ResourceArrays.GetInt32Element(464);
            OutputFunction      = ResourceArrays.GetInt32Element(465);
            TestGroup           = ResourceArrays.GetInt32Element(466);
            Test                = ResourceArrays.GetInt32Element(467);
            Attribute           = ResourceArrays.GetInt32Element(468);
            FailureMode         = ResourceArrays.GetInt32Element(469);
            DiagStrategy        = ResourceArrays.GetInt32Element(470);
            DiagProcedure       = ResourceArrays.GetInt32Element(471);
            DiagStep            = ResourceArrays.GetInt32Element(472);
            Annotation          = ResourceArrays.GetInt32Element(473);
            Item                = ResourceArrays.GetInt32Element(474);
            IoObject            = ResourceArrays.GetInt32Element(475);
            DocumentView        = ResourceArrays.GetInt32Element(476);
            DiagOutcome         = ResourceArrays.GetInt32Element(477);
            DiagExecution       = ResourceArrays.GetInt32Element(478);
            MaintenanceProcedure = ResourceArrays.GetInt32Element(479);
            Interpretation      = ResourceArrays.GetInt32Element(480);
            EquivalentStep      = ResourceArrays.GetInt32Element(481);
            Conditions          = ResourceArrays.GetInt32Element(482);
            Resources           = ResourceArrays.GetInt32Element(483);
            ReservedType        = ResourceArrays.GetInt32Element(484);
        }
    }
        #endregion

#region IDExt
    /// <summary>
    /// Pairs a DiagML ID with an external ID string; Int_ID starts at 0 and must be set later.
    /// </summary>
    internal class IDExt
    {
        internal string DiagML_ID { get; set; }
        internal string Ext_ID    { get; set; }
        internal int    Int_ID    { get; set; }

	    internal IDExt(string DiagML_ID, string Ext_ID)
        {
            this.DiagML_ID = DiagML_ID;
            this.Ext_ID    = Ext_ID;
            this.Int_ID    = 0;
        }
    }
    #endregion

    #region ParentChildIDExt
    /// <summary>
    /// Records a parent-to-child link between two integer IDs.
    /// </summary>
    internal class ParentChildID
    {
        internal int Parent_ID { get; set; }
        internal int Child_ID  { get; set; }

        public ParentChildID(int Parent_ID, int Child_ID)
        {
            this.Parent_ID = Parent_ID;
            this.Child_ID  = Child_ID;
        }
    }
    #endregion
    #endregion
    #endregion

}
