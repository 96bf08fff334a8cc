/*
 * Tracks the suspected causes of a diagnostic fault and reads them from XML. Functions, failure
 * modes and repair items are held in three root-failure collections, and upstream and downstream
 * connections are held in sorted connection collections. Suspects arrive in one of three ways:
 * through the Add methods, by merging another instance with CopyFrom, or by XML import. Import may
 * also add failure probability to repair items in a collection passed in through the reader's
 * parameters. Enum string lookups and a disposable base for step executions support this code.
 */
using EVRALIX.Project.Design;
using EVRALIX.Project.Maintenance;
using System;
using System.Collections.Generic;
using System.Linq;
using EVRALIX.Xml;
using EVRALIX.DataConverters;
using EVRALIX.Enums;

namespace EVRALIX.Project.Diagnostics
{
    #region Extensions
    static class StatusMethodExtensions
    {
        /// <summary>
        /// Reads the StringValueAttribute on the enum member that matches the value's name. If the
        /// cast yields null or the member has no such attribute, it returns an empty string rather
        /// than failing.
        /// </summary>
        public static string GetStringValue(this StatusMethod value)
        {
            StringValueAttribute[] attributes = value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false) as StringValueAttribute[];

            if (attributes == null)
            {
                return "";
            }
            else if (attributes.Length == 0)
            {
                return "";
            }

            return attributes[0].StringValue;
        }
    }
    #endregion
    #region Utilities
    class StatusMethodClass
    {
        #region Static Methods
        /// <summary>
        /// Does a linear scan over every StatusMethod member and returns the first one whose
        /// attribute string equals the input. When nothing matches, it returns StatusMethod.None,
        /// so an unknown string cannot be told apart from a real None.
        /// </summary>
        public static StatusMethod FromStringValue(string
            value)
        {
            foreach (StatusMethod item in Enum.GetValues(typeof(StatusMethod)))
            {
                if (item.GetStringValue() == value) { return item; }
            }
            return StatusMethod.None;
        }
        #endregion
    }
    #endregion

    #region Classes
    /// <summary>
    /// Base for step executions. Subclasses supply the execution kind and test ID, and may override
    /// Dispose to free resources.
    /// </summary>
    public abstract class StepExecution
    {
        #region Properties
        public int ID { get; set; }
        public abstract ExecutionType ExecutionKind { get; }
        /// <summary>
        /// type and ProcedureType both return ExecutionKind and add no separate state.
        /// </summary>
        public ExecutionType type => ExecutionKind;
        public ExecutionType ProcedureType => ExecutionKind;
        /// <summary>
        /// True only for maintenance-procedure executions.
        /// </summary>
        public bool isFaultGroupType => ExecutionKind == ExecutionType.MaintenanceProcedure;
        public abstract int TestID { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Calls Dispose(true) and then suppresses finalization. The base Dispose does nothing, so
        /// any cleanup has to come from an override.
        /// </summary>
        public void Release()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing) { }
        #endregion
    }
    /// <summary>
    /// Each collection is created in the constructor, so a new instance can be read and merged into
    /// without null checks.
    /// </summary>
    public class SuspectedFailures : IXmlReader
    {
        #region Constructors
        public SuspectedFailures()
        {
            SuspectedFunctions
                = new RootFailureCollection();
            SuspectedFailureModes
                = new RootFailureCollection();
            RepairItems
                = new RootFailureCollection();
            UpdstreamConnections
                = new SuspectedConnectionCollection();
            DownstreamConnections
                = new SuspectedConnectionCollection();
            MaintenanceCount = 0;
        }
        #endregion

        #region Properties
        public RootFailureCollection SuspectedFunctions { get; set; }
        public RootFailureCollection SuspectedFailureModes { get; set; }
        public RootFailureCollection RepairItems { get; set; }
        public SuspectedConnectionCollection UpdstreamConnections { get; set; }
        public SuspectedConnectionCollection DownstreamConnections { get; set; }
        public int MaintenanceCount { get; set; }
        /// <summary>
        /// True only when MaintenanceCount is exactly 1. A count of 0 or 2 or more both count as
        /// not isolated.
        /// </summary>
        public bool IsFullyIsolated
        {
            get { return MaintenanceCount == 1; }
        }
        /// <summary>
        /// Only the three root-failure collections are checked. An instance that holds only
        /// connections reports no suspects.
        /// </summary>
        public bool HasSuspects
        {
            get
            {
                return RepairItems.Count > 0 ||
                    SuspectedFunctions.Count > 0 ||
                    SuspectedFailureModes.Count > 0;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Empties every collection and sets MaintenanceCount back to 0, which returns the instance
        /// to its constructed state.
        /// </summary>
        public void Reset()
        {
            SuspectedFunctions.ClearFailures();
            SuspectedFailureModes.ClearFailures();
            DownstreamConnections.Clear();
            RepairItems.ClearFailures();
            UpdstreamConnections.Clear();
            MaintenanceCount = 0;
        }
        public void AddFunction(int functionID, bool isolated)
        {
            SuspectedFunctions.RecordFailure(functionID, isolated);
        }
        public void AddFailureMode(int failureModeID, bool isolated)
        {
            SuspectedFailureModes.RecordFailure(failureModeID, isolated);
        }
        public void AddRepairItem(int itemID, bool isolated, double failProb)
        {
            RepairItems.RecordRepairFailure(itemID, isolated, failProb);
        }
        /// <summary>
        /// Insertion keeps the connection collection in its sorted order, so callers do not need to
        /// sort afterwards.
        /// </summary>
        public void AddUpstreamConnection(SuspectedConnection connection)
        {
            UpdstreamConnections.InsertSorted(connection);
        }
        public void AddDownstreamConnection(SuspectedConnection connection)
        {
            DownstreamConnections.InsertSorted(connection);
        }
        public bool RemoveRepairItem(int itemID)
        {
            return RepairItems.ContainsSuspect(itemID);
        }
        public RepairItem GetRepairItem(int itemID)
        {
            return RepairItems.FindBySuspect(itemID) as RepairItem;
        }
        /// <summary>
        /// Merges source into this instance without clearing it first, so existing suspects stay.
        /// MaintenanceCount is not copied.
        /// </summary>
        public void CopyFrom(SuspectedFailures
            source)
        {
            // Copying an instance into itself would add items to the same collections being
            // enumerated, so this case returns at once.
            if (this == source)
            {
                return;
            }

            using (IEnumerator<RootFailure> failures = source.SuspectedFunctions.GetFailureEnumerator())
            {
                while (failures.MoveNext())
                {
                    RootFailure item = failures.Current;
                    AddFunction(item.SuspectID, item.Isolated);
                }
            }
            using (IEnumerator<RootFailure> failures = source.SuspectedFailureModes.GetFailureEnumerator())
            {
                while (failures.MoveNext())
                {
                    RootFailure item = failures.Current;
                    AddFailureMode(item.SuspectID, item.Isolated);
                }
            }
            using (IEnumerator<RootFailure> failures = source.RepairItems.GetFailureEnumerator())
            {
                while (failures.MoveNext())
                {
                    RootFailure item = failures.Current;
                    // Only RepairItem entries carry a probability. Any other root failure in the
                    // repair collection is copied with probability 1.0.
                    if (item is RepairItem)
                    {
                        AddRepairItem(item.SuspectID, item.Isolated, ((RepairItem)item).IsolatedFailProb);
                    }
                    else
                    {
                        AddRepairItem(item.SuspectID, item.Isolated, 1.0);
                    }
                }
            }
            using (IEnumerator<SuspectedConnection> connections = source.DownstreamConnections.GetConnectionEnumerator())
            {
                while (connections.MoveNext())
                {
                    AddDownstreamConnection(connections.Current);
                }
            }
            // After the sorted inserts, each connection collection is also explicitly re-sorted by
            // fault group ID in ascending order.
            DownstreamConnections.SortByFaultGroupIDAscending();
            using (IEnumerator<SuspectedConnection> connections = source.UpdstreamConnections.GetConnectionEnumerator())
            {
                while (connections.MoveNext())
                {
                    AddUpstreamConnection(connections.Current);
                }
            }
            UpdstreamConnections.SortByFaultGroupIDAscending();
        }
        /// <summary>
        /// Adds both directions of the given connections through the sorted-insert methods. Unlike
        /// CopyFrom, it does not re-sort afterwards.
        /// </summary>
        public void AddConnections(SuspectedConnections connections)
        {
            using (IEnumerator<SuspectedConnection> inputs = connections.DownstreamInputs.GetConnectionEnumerator())
            {
                while (inputs.MoveNext())
                {
                    AddDownstreamConnection(inputs.Current);
                }
            }
            using (IEnumerator<SuspectedConnection> inputs = connections.UpstreamInputs.GetConnectionEnumerator())
            {
                while (inputs.MoveNext())
                {
                    AddUpstreamConnection(inputs.Current);
                }
            }
        }
        /// <summary>
        /// Every path through the loop ends in a break, so the body runs at most once for the given
        /// step. If the step's execution is not a MaintenanceProcedureExecution, nothing is
        /// recorded.
        /// </summary>
        public void LoadFromStepExecution(ProjectData project, AbstractStep step, bool isolated)
        {
            while (step != null)
            {
                var execution = step.Execution as MaintenanceProcedureExecution;
                if (execution == null)
                {
                    break;
                }
                MaintenanceProcedure procedure;
                foreach (var item in execution.RootFunction_IDs)
                {
                    SuspectedFunctions.RecordFailure(item, isolated);
                }
                foreach (var item in execution.RootFailureMode_IDs)
                {
                    SuspectedFailureModes.RecordFailure(item, isolated);
                }
                using (IEnumerator<SuspectedConnection> inputs = execution.SuspectedConnections.DownstreamInputs.GetConnectionEnumerator())
                {
                    while (inputs.MoveNext())
                    {
                        DownstreamConnections.InsertSorted(inputs.Current);
                    }
                }
                using (IEnumerator<SuspectedConnection> inputs = execution.SuspectedConnections.UpstreamInputs.GetConnectionEnumerator())
                {
                    while (inputs.MoveNext())
                    {
                        UpdstreamConnections.InsertSorted(inputs.Current);
                    }
                }
                // The root functions, failure modes and connections are already recorded at this
                // point. If no procedure matches the execution ID, only the repair actions are
                // skipped.
                procedure = project.FindMaintenanceProcedureByID(step.Execution.ID);
                if (procedure == null)
                {
                    break;
                }
                foreach (var item in procedure.Actions)
                {
                    // Each action of the procedure records its design item as a repair suspect,
                    // using the action's isolated failure probability.
                    RepairItems.RecordRepairFailure(item.DesignItem, isolated, item.IsolatedFailProb);
                }
                break;
            }
        }
        /// <summary>
        /// Sets the Isolated flag on every root failure in the three collections. Connections and
        /// MaintenanceCount are left unchanged.
        /// </summary>
        public void SetIsolated(bool isolated)
        {
            bool bl = isolated;
            //Isolate RootFailures
            SuspectedFunctions.ForEachFailure(new Action<RootFailure>((item) =>
                {
                    item.Isolated = bl;
                }));
            SuspectedFailureModes.ForEachFailure(new Action<RootFailure>((item) =>
                {
                    item.Isolated = bl;
                }));
            RepairItems.ForEachFailure(new Action<RootFailure>((item) =>
                {
                    item.Isolated = bl;
                }));
        }
        /// <summary>
        /// These members delegate directly. ZeroOutFailCount and CalculateSuspectsPassValues only
        /// set the Isolated flag, ClearFaultCodes resets, and AddFaultCodes merges.
        /// </summary>
        public void ZeroOutFailCount(bool isolated) => SetIsolated(isolated);
        public void CalculateSuspectsPassValues(bool isolated) => SetIsolated(isolated);
        public void ClearFaultCodes() => Reset();
        public void AddFaultCodes(SuspectedFailures source) => CopyFrom(source);
        public List<object> ToSuspectList(ProjectData design) => EVRALIX.Project.Diagnostics.Suspects.SuspectItemExtensions.CollectSuspects(this, design);
        public List<object> ConvertToSuspectItemObject(ProjectData design) => ToSuspectList(design);
        #endregion

        #region IXmlReader
        /// <summary>
        /// Builds an empty instance and merges this one into it. The clone's MaintenanceCount
        /// therefore stays 0.
        /// </summary>
        public SuspectedFailures Clone()
        {
            SuspectedFailures result = new SuspectedFailures();
            result.CopyFrom(this);
            return result;
        }
        /// <summary>
        /// Returns true when the element name is one this class handles, and false so the caller
        /// can try another handler. All imported suspects are recorded as not isolated.
        /// </summary>
        public bool Import(MlReader reader, string name)
        {
            if (name == StringTable.Lookup(125313))
            {
                // Splits the parameter text on the correspondence splitter and drops empty
                // entries. Tokens that are not integers are skipped silently. For example, if the
                // splitter were a comma, "3,,7,x" would record only 3 and 7.
                string[] values = reader.ReplaceParameter(name).Split(new char[] { StaticUtils.CorrespondenceSplitter }, StringSplitOptions.RemoveEmptyEntries);
                int functionID;
                for (int i = 0; i < values.Length; i++)
                {
                    if (int.TryParse(values[i], out functionID))
                    {
                        SuspectedFunctions.RecordFailure(functionID, false);
                    }
                }
                return true;
            }
            if (name == StringTable.Lookup(125336))
            {
                string[] values = reader.ReplaceParameter(name).Split(new char[] { StaticUtils.CorrespondenceSplitter }, StringSplitOptions.RemoveEmptyEntries);
                int failureModeID;
                for (int i = 0; i < values.Length; i++)
                {
                    if (int.TryParse(values[i], out failureModeID))
                    {
                        SuspectedFailureModes.RecordFailure(failureModeID, false);
                    }
                }
                return true;
            }

            EVRALIX.Project.Design.Function function;
            double failProb;
            if (name == StringTable.Lookup(125419))
            {
                // The function is recorded as a suspect before the project lookup. It is therefore
                // kept even when no matching function exists in the project.
                int functionID = reader.ReadInt(StringTable.Lookup(130281));
                SuspectedFunctions.RecordFailure(functionID, false);
                failProb = reader.ReadFloat(StringTable.Lookup(130294));
                {
                    // The reader must carry the project in Parameters[0] and a
                    // RootFailureCollection in Parameters[1], or these casts throw. The
                    // probability goes into that passed collection, not necessarily into
                    // RepairItems.
                    ProjectData project = (ProjectData)reader.Parameters[0];
                    var repairs = (RootFailureCollection)reader.Parameters[1];
                    function = project.Functions.FindByID(functionID);
                    if (function != null)
                    {
                        EVRALIX.Project.Design.IItemObject parent = function.ParentItemObject;
                        bool found = false;
                        // Walks up the ancestors of the function, starting with its direct parent.
                        // At each level it looks for a RepairItem whose SuspectID matches that
                        // ancestor, and adds failProb to the first match, then stops. For example,
                        // if the parent has no entry and the grandparent's entry is 0.2, a
                        // failProb of 0.3 makes the grandparent 0.5.
                        while (parent != null)
                        {
                            using (IEnumerator<RootFailure> failures = repairs.GetFailureEnumerator())
                            {
                                while (failures.MoveNext())
                                {
                                    RootFailure item = failures.Current;
                                    if (item is RepairItem)
                                    {
                                        var repair = (RepairItem)item;
                                        if (repair.SuspectID == parent.ID)
                                        {
                                            repair.IsolatedFailProb += failProb;
                                            found = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            // The inner break only leaves the scan of the repair collection, so
                            // this flag also ends the walk up the ancestors.
                            if (found == true) { break; }
                            parent = parent.ParentItemObject;
                        }
                    }
                }
                return true;
            }
            // Works the same way as the function case but looks up the ID among the project's
            // failure modes. Its probability goes to the nearest ancestor that has a repair entry.
            if (name == StringTable.Lookup(130247))
            {
                int failureModeID = reader.ReadInt(StringTable.Lookup(130281));
                SuspectedFailureModes.RecordFailure(failureModeID, false);
                failProb = reader.ReadFloat(StringTable.Lookup(130294));
                {
                    ProjectData project = (ProjectData)reader.Parameters[0];
                    var repairs = (RootFailureCollection)reader.Parameters[1];
                    var failureMode = project.FailureModes.FindByID(failureModeID);
                    if (failureMode != null)
                    {
                        EVRALIX.Project.Design.IItemObject parent = failureMode.ParentItemObject;
                        bool found = false;
                        while (parent != null)
                        {
                            using (IEnumerator<RootFailure> failures = repairs.GetFailureEnumerator())
                            {
                                while (failures.MoveNext())
                                {
                                    RootFailure item = failures.Current;
                                    if (item is RepairItem)
                                    {
                                        var repair = (RepairItem)item;
                                        if (repair.SuspectID == parent.ID)
                                        {
                                            repair.IsolatedFailProb += failProb;
                                            found = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            if (found == true) { break; }
                            parent = parent.ParentItemObject;
                        }
                    }
                }
                return true;
            }
            // Either element name records a repair item with probability 1. No probability is read
            // from the XML here.
            if (name == StringTable.Lookup(130266) || name == StringTable.Lookup(130099))
            {
                int itemID = reader.ReadInt(StringTable.Lookup(130281));
                RepairItems.RecordRepairFailure(itemID, false, 1);
                return true;
            }

            return false;
        }
        #endregion
    }
    #endregion
}
