/*
 * Builds entries for a session action log. Each static factory turns one event into a
 * SessionAction. Events are a test result, an import, a repair choice, a fault-group repair, a
 * model, unit or profile change, a session start or resume, a comment, or a revert. The repair
 * factories build a temporary SuspectItem tree from lists of IDs using SuspectItem.FindSuspect and
 * CollectSuspects, then flatten it to indented text with the recursive AddChildNodes. All text is
 * formatted with Globals.DesignerCulture. Calls share no state: each factory either builds a fresh
 * instance or returns null when a required input is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EVRALIX.Collections;
using EVRALIX.Project.Design;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Design.Suspects;
using EVRALIX.Project.Maintenance;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Tests.Results;
using EVRALIX.Project;

namespace EVRALIX.Workbench.ActionLog
{
    /// <summary>
    /// Container of 'Action Log' information.
    /// </summary>
    public class SessionAction
    {
        /// <summary>
        /// Gets or sets the action.
        /// </summary>
        /// <value>The action.</value>
        public string Action { get; set; }

        /// <summary>
        /// Gets or sets the summary.
        /// </summary>
        /// <value>The summary.</value>
        public string Summary { get; set; }

        /// <summary>
        /// Gets or sets the name of the user.
        /// </summary>
        /// <value>The name of the user.</value>
        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets the action date.
        /// </summary>
        /// <value>The action date.</value>
        public DateTime ActionDate { get; set; }

        /// <summary>
        /// Gets or sets the action object.
        /// </summary>
        /// <value>The action object.</value>
        public Object ActionObject { get; set; }

        /// <summary>
        /// Gets or sets the action detail.
        /// </summary>
        /// <value>The action detail.</value>
        public string ActionDetail { get; set; }

        /// <summary>
        /// Being internal, this constructor lets only code in this assembly, chiefly the factories
        /// below, create entries. It stores each argument as given without any checks, so any of
        /// them may be null.
        /// </summary>
        internal SessionAction(string action, string summary, string userName, DateTime actionDate, Object actionObject, string actionDetail)
        {
            this.Action = action;
            this.Summary = summary;
            this.UserName = userName;
            this.ActionDate = actionDate;
            this.ActionObject = actionObject;
            this.ActionDetail = actionDetail;
        }

        /// <summary>
        /// Returns null for a null result. Otherwise Summary is one sentence naming the test and
        /// its outcome, and Detail is a phrase built in this order: the reason for the result, then
        /// the failure ID or test name, the start time if set, the raw Result value and the
        /// measured value if present. The TestResult itself becomes ActionObject.
        /// </summary>
        internal static SessionAction GetTestResultAction ( TestResult testResult, string username )
        {
            if ( testResult == null )
            {
                return null;
            }
            // A default DateTime equals DateTime.MinValue and marks a start time that was never
            // set. StartDateTime is compared against it further down.
            DateTime dateTime = new DateTime();
            string action;
            string result;
            Result trResult = testResult.Result;
            String s;

            // Maps the outcome to a short action key and a verb phrase for the summary. Unknown
            // and Skip both give "Skip" and "was skipped". Any other value leaves both empty, so
            // the summary ends after "test " with no verb.
            switch ( trResult )
            {
                case global::EVRALIX.Project.Tests.Results.Result.Pass:
                    action = "Pass";
                    result = "passed";
                    break;
                case global::EVRALIX.Project.Tests.Results.Result.Fail:
                    action = "Fail";
                    result = "failed";
                    break;
                case global::EVRALIX.Project.Tests.Results.Result.Aborted:
                    action = "Abort";
                    result = "aborted";
                    break;
                case global::EVRALIX.Project.Tests.Results.Result.Unknown:
                    action = "Skip";
                    result = "was skipped";
                    break;
                case global::EVRALIX.Project.Tests.Results.Result.Skip:
                    action = "Skip";
                    result = "was skipped";
                    break;
                default:
                    action = string.Empty;
                    result = string.Empty;
                    break;
            } // Switch


            // Only a failure that has an outcome ID names that ID in the summary. Every other
            // case, including a failure with no ID, uses the plain form, e.g. "The 'Leak' test
            // passed".
            if (testResult.Result == global::EVRALIX.Project.Tests.Results.Result.Fail && !string.IsNullOrEmpty(testResult.FailOutcomeID))
            {
                s = string.Format(Globals.DesignerCulture, "The '{1}' test {0} and reported a Failure Outcome of '{2}'", result, testResult.TestName, testResult.FailOutcomeID);
            }
            else
            {
                s = String.Format(Globals.DesignerCulture, "The '{1}' test {0}", result, testResult.TestName);
            }

            StringBuilder builder = new StringBuilder();
            // Chooses the opening reason clause by how the result was obtained. Each clause begins
            // with a space so the pieces join into one phrase. A Skip result adds no clause under
            // any source, and FaultCodes covers only Pass and Fail, so in those cases the detail
            // begins directly with the next clause.
            switch ( testResult.ResultBy )
            {
                case global::EVRALIX.Project.Tests.Results.ResultBy.Import:
                    if ( trResult == global::EVRALIX.Project.Tests.Results.Result.Pass)
                    {
                        builder.Append(" because the imported test results passed");
                    }
                    else if (trResult == global::EVRALIX.Project.Tests.Results.Result.Fail )
                    {
                        builder.Append(" because the imported test results failed");
                    }
                    else if (trResult == global::EVRALIX.Project.Tests.Results.Result.Aborted )
                    {
                        builder.Append(" because the imported test results aborted");
                    }
                    else if (trResult == global::EVRALIX.Project.Tests.Results.Result.Unknown )
                    {
                        builder.Append(" because the imported test results was unknown");
                    }
                    break;

                case global::EVRALIX.Project.Tests.Results.ResultBy.ManualEntry:
                    if (trResult == global::EVRALIX.Project.Tests.Results.Result.Pass)
                    {
                        builder.Append(" because the technician entered a test result of pass");
                    }
                    else if (trResult == global::EVRALIX.Project.Tests.Results.Result.Fail)
                    {
                        builder.Append(" because the technician entered a test result of fail");
                    }
                    else if (trResult == global::EVRALIX.Project.Tests.Results.Result.Aborted)
                    {
                        builder.Append(" because the technician entered a test result of abort");
                    }
                    else if (trResult == global::EVRALIX.Project.Tests.Results.Result.Unknown)
                    {
                        builder.Append(" because the technician entered a test result of unknown");
                    }
                    break;

                case global::EVRALIX.Project.Tests.Results.ResultBy.Guided:
                    if ( trResult == global::EVRALIX.Project.Tests.Results.Result.Pass)
                    {
                        builder.Append(" because the technician guided through the test and it passed");
                    }
                    else if (trResult == global::EVRALIX.Project.Tests.Results.Result.Fail)
                    {
                        builder.Append(" because the technician guided through the test and it failed");
                    }
                    else if (trResult == global::EVRALIX.Project.Tests.Results.Result.Aborted)
                    {
                        builder.Append(" because the technician aborted during the test");
                    }
                    else if (trResult == global::EVRALIX.Project.Tests.Results.Result.Unknown)
                    {
                        builder.Append(" because the technician did not perform the test");
                    }
                    break;

                case global::EVRALIX.Project.Tests.Results.ResultBy.FaultCodes:
                    if ( trResult == global::EVRALIX.Project.Tests.Results.Result.Pass)
                    {
                        builder.Append(" because no fault codes were found");
                    }
                    else if (trResult == global::EVRALIX.Project.Tests.Results.Result.Fail)
                    {
                        builder.Append(" because fault codes were found");
                    }
                    break;

                case global::EVRALIX.Project.Tests.Results.ResultBy.History:
                    if (trResult == global::EVRALIX.Project.Tests.Results.Result.Pass)
                    {
                        builder.Append(" because the manual entered history passes");
                    }
                    else if (trResult == global::EVRALIX.Project.Tests.Results.Result.Fail)
                    {
                        builder.Append(" because the manual entered history fails");
                    }
                    else if (trResult == global::EVRALIX.Project.Tests.Results.Result.Aborted)
                    {
                        builder.Append(" because the manual entered history is an abort");
                    }
                    else if (trResult == global::EVRALIX.Project.Tests.Results.Result.Unknown)
                    {
                        builder.Append(" because the manual entered history is unknown");
                    }
                    break;

                case global::EVRALIX.Project.Tests.Results.ResultBy.Unknown:
                    break;

                default:
                    break;

            } // Switch


            // Uses the same condition as the summary. A failure with an ID appends the ID
            // (placeholder {1} is FailOutcomeID); otherwise the test name is appended. Example: a
            // manual-entry Fail with ID "F7" gives " because the technician entered a test result
            // of fail and the failure ID is 'F7'".
            if (testResult.Result == global::EVRALIX.Project.Tests.Results.Result.Fail && !string.IsNullOrEmpty(testResult.FailOutcomeID))
            {
                builder.Append(string.Format(Globals.DesignerCulture, " and the failure ID is '{1}'", testResult.TestName, testResult.FailOutcomeID));
            }
            else
            {
                builder.Append(string.Format(Globals.DesignerCulture, " on '{0}'", testResult.TestName));
            }

            // The start time is added only when it differs from the default value. ToLocalTime
            // leaves a Local value unchanged and treats an Unspecified value as UTC.
            if ( testResult.StartDateTime != dateTime )
            {
                builder.Append(string.Format(Globals.DesignerCulture, " at {0}", testResult.StartDateTime.ToLocalTime()));
            }

            // Appends the enum member's name, e.g. 'Fail', so the raw outcome appears even when no
            // reason clause was written.
            builder.Append(string.Format(Globals.DesignerCulture, " with a Pass/Fail result of '{0}'", testResult.Result));

            // A null or empty measured value adds nothing, leaving the Pass/Fail clause as the end
            // of the detail.
            if ( !string.IsNullOrEmpty( testResult.ResultValue ))
            {
                builder.Append(string.Format(Globals.DesignerCulture, " and measured value of '{0}'", testResult.ResultValue));
            }

            String actionName = action;
            string summary = String.Format(Globals.DesignerCulture, "{0}", s);
            string detail = builder.ToString();
            // The entry is stamped with the current time, not the test's start time.
            SessionAction sessionAction = new SessionAction(actionName, summary, username, DateTime.Now, testResult, detail);
            return sessionAction;
        }

        /// <summary>
        /// The action key is "ImportAt" followed by the import time, formatted with the designer
        /// culture, so the key records when the import happened. The entry uses importTime as its
        /// date and has no object and an empty detail.
        /// </summary>
        internal static SessionAction GetImportAction( TestResultsType resultsType, string filename, DateTime importTime, string username )
        {
            string action = String.Format(Globals.DesignerCulture, "ImportAt{0}", importTime);
            string summary = String.Format(Globals.DesignerCulture, "Test results imported from {0} file named '{1}'", TestResultsTypeExtensions.GetDescription(resultsType), filename);
            SessionAction sessionAction = new SessionAction( action, summary, username, importTime, null, string.Empty );
            return sessionAction;
        }

        /// <summary>
        /// Returns null when the test has no fail coverage. Otherwise it builds a suspect tree
        /// under a fresh root from the coverage's failure-mode IDs and then its function IDs, and
        /// renders the tree with AddChildNodes. The entry takes the count text as its Action and
        /// the rendered tree as its Summary, and leaves Detail empty.
        /// </summary>
        internal static SessionAction GetRepairAction( Test repairTest, string username, ProjectData design, RootFailureCollection repairItems )
        {
            SuspectedFailures fs = new SuspectedFailures();
            SuspectItem choiceTree = new SuspectItem(null, ResourceArrays.GetDoubleElement(6), new SuspectedConnectionCollection(), new SuspectedConnectionCollection());
            int index;

            Coverage coverage = repairTest.FailCoverage;
            if ( coverage == null )
            {
                return null;
            }
            // The same repair items are set on the SuspectedFailures object and passed together
            // with it to every FindSuspect call below.
            fs.RepairItems = repairItems;

            SortedIntList treeChoiceIDs = coverage.TestFailureMode_IDs;
            int count = treeChoiceIDs.Count;
            // An ID is skipped when the design has no failure mode with that ID or the mode has no
            // parent item object. Each one found is resolved to a suspect node, which is passed to
            // CollectSuspects with the root's children list.
            for ( int choiceID = 0; choiceID < count; choiceID += 1 )
            {
                FailureMode fm = design.FailureModes.FindByID(treeChoiceIDs[choiceID]);
                if ( fm != null && fm.ParentItemObject != null )
                {
                    SuspectItem treeSuspectItem = SuspectItem.FindSuspect(fm, repairItems, fs);
                    SuspectItem.CollectSuspects(choiceTree.Children, treeSuspectItem);
                }
            }
            // Repeats the same steps for the function IDs, so failure-mode suspects are collected
            // before function suspects.
            treeChoiceIDs = coverage.TestFunction_IDs;
            count = treeChoiceIDs.Count;
            index = 0;
            while ( index < count )
            {
                Function cs = design.Functions.FindByID(treeChoiceIDs[index]);
                if ( cs != null && cs.ParentItemObject != null )
                {
                    SuspectItem temTreeSuspectItem = SuspectItem.FindSuspect(cs, repairItems, fs);
                    SuspectItem.CollectSuspects(choiceTree.Children, temTreeSuspectItem);
                }
                index += 1;
            }

            // The placeholder receives the number of top-level children, e.g. three collected
            // nodes give "Choices for test '3'".
            string summary = String.Format(Globals.DesignerCulture, "Choices for test '{0}'", choiceTree.Children.Count);
            StringBuilder builder = new StringBuilder();
            // Rendering starts at depth 0 into an empty builder, so the text opens with "Choices:
            // " when the first child is an ItemList.
            AddChildNodes( builder, choiceTree.Children, 0 );
            return new SessionAction( summary, builder.ToString(), username, DateTime.Now, repairTest, string.Empty );
        }

        /// <summary>
        /// Returns null when step, faultGroup or design is null, when no maintenance procedure
        /// matches the group's ExecutionID, or when the step's Execution is not a
        /// MaintenanceProcedureExecution. The repair items are built from the procedure's own
        /// actions, and the suspect IDs come from the execution's root failure-mode and root
        /// function lists.
        /// </summary>
        internal static SessionAction GetFaultGroupRepair( DiagnosticStep step,
            FaultGroup faultGroup, string username, ProjectData design, string resetString )
        {
            const string RESET_STRING = "Reset: ";
            const string REPAIR_TYPE_SEPARATOR = ": ";

            if ( step == null || faultGroup == null || design == null )
            {
                return null;
            }

            MaintenanceProcedure mp = design.FindMaintenanceProcedureByID( faultGroup.ExecutionID );
            MaintenanceProcedureExecution execution = step.Execution as MaintenanceProcedureExecution;
            if ( execution == null || mp == null )
            {
                return null;
            }

            RootFailureCollection rootItems = new RootFailureCollection();
            var actions = mp.Actions;
            // Each action of the procedure records its design item as a repair failure, passing
            // true and the action's isolated failure probability.
            foreach ( MaintenanceAction action in actions )
            {
                rootItems.RecordRepairFailure( action.DesignItem, true, action.IsolatedFailProb );
            }

            SuspectedFailures fs = new SuspectedFailures();
            SuspectItem treeChoiceRoot = new SuspectItem(null, ResourceArrays.GetDoubleElement(6), new SuspectedConnectionCollection(), new SuspectedConnectionCollection());
            SortedIntList treeChoiceIDs = execution.RootFailureMode_IDs;
            int count = treeChoiceIDs.Count;
            // Skips IDs that are not in the design or whose failure mode has no parent item
            // object, as the function loop below also does.
            for ( int choiceID = 0; choiceID < count; choiceID += 1 )
            {
                FailureMode fm = design.FailureModes.FindByID(treeChoiceIDs[choiceID]);
                if ( fm != null && fm.ParentItemObject != null )
                {
                    SuspectItem choiceNode = SuspectItem.FindSuspect(fm, rootItems, fs);
                    SuspectItem.CollectSuspects(treeChoiceRoot.Children, choiceNode);
                }
            }

            treeChoiceIDs = execution.RootFunction_IDs;
            count = treeChoiceIDs.Count;
            for ( int i = 0; i < count; i += 1 )
            {
                Function cs = design.Functions.FindByID(treeChoiceIDs[i]);
                if ( cs != null && cs.ParentItemObject != null )
                {
                    SuspectItem treeChoiceNode = SuspectItem.FindSuspect(cs, rootItems, fs);
                    SuspectItem.CollectSuspects(treeChoiceRoot.Children, treeChoiceNode);
                }
            }

            // As in GetRepairAction, the count of top-level suspect nodes becomes the Action text.
            string mpName = String.Format(Globals.DesignerCulture, "Choices for test '{0}'", treeChoiceRoot.Children.Count);
            StringBuilder builder   = new StringBuilder();
            // The summary lists only the names of the top-level ItemList nodes, one per line.
            // Child nodes of any other type are left out of the summary.
            List<object> treeChoices = treeChoiceRoot.Children;
            foreach ( var child in treeChoices )
            {
                ItemList il = child as ItemList;
                if ( il != null )
                {
                    if ( builder.Length > 0 )
                    {
                        builder.Append( Environment.NewLine );
                    }
                    builder.Append( il.Item.Name );
                }
            }

            // The prefix is inserted after the loop so the line-break check above sees only the
            // names. With type text T and names A and B, the result is "T: A", a line break, then
            // "B".
            builder.Insert( 0, faultGroup.MaintenanceType.ToString() + REPAIR_TYPE_SEPARATOR );

            StringBuilder detail = new StringBuilder();
            // Because the detail already holds at least "Reset: ", AddChildNodes sees a non-empty
            // builder and starts each top-level item on a new line without the "Choices: " prefix.
            detail.Append( RESET_STRING + resetString );
            AddChildNodes( detail, treeChoiceRoot.Children, 0 );
            return new SessionAction( mpName, builder.ToString(), username, DateTime.Now, faultGroup, detail.ToString() );
        }

        /// <summary>
        /// Renders a suspect tree depth-first into the builder. count is the nesting depth and adds
        /// two spaces of indent per level. ItemList nodes print as "[name]" and recurse one level
        /// deeper, FailureItem nodes print as " as 'name'", and other objects are ignored. Example:
        /// an ItemList "Pump" holding a FailureItem "Seal", rendered at depth 0 into an empty
        /// builder, gives "Choices: [Pump]", a line break, two spaces, then " as 'Seal'".
        /// </summary>
        static void AddChildNodes( StringBuilder summary, List<object> children, int count )
        {
            foreach ( object child in children )
            {
                ItemList itemList = child as ItemList;
                if ( itemList != null )
                {
                    // The "Choices: " prefix is written only when nothing has been written yet and
                    // the depth is 0, which is the first top-level item list. Every later item
                    // list starts on a new line instead.
                    if ( summary.Length > 0 )
                    {
                        summary.Append( Environment.NewLine );
                    }
                    else if ( count == 0 )
                    {
                        summary.Append( "Choices: " );
                    }

                    for ( int index = 0; index < count; index += 1 )
                    {
                        summary.Append("  ");
                    }

                    summary.Append(String.Format(Globals.DesignerCulture, "[{0}]", itemList.Item.Name));
                    AddChildNodes( summary, itemList.Children, count + 1 );
                    // Skips the FailureItem check, since an ItemList has already been fully
                    // handled, including its children.
                    continue;
                } // if

                FailureItem failureItem = child as FailureItem;
                if ( failureItem == null )
                {
                    continue;
                } // if

                // A failure item always starts a new line, even when the builder is still empty.
                summary.Append( Environment.NewLine );

                int indent = 0;
                while ( indent < count )
                {
                    summary.Append("  ");
                    indent += 1;
                }

                summary.Append(String.Format(Globals.DesignerCulture, " as '{0}'", failureItem.Name));
            }
        }

        /// <summary>
        /// The model string is both the summary text and the ActionObject, under the fixed key
        /// "SetModel".
        /// </summary>
        internal static SessionAction GetSessionActionForSetModel(string model, string username )
        {
            SessionAction sessionAction = new SessionAction("SetModel",
                    String.Format(Globals.DesignerCulture, "{0}", model), username, DateTime.Now, model, string.Empty);
            return sessionAction;
        }

        /// <summary>
        /// The unit ID is quoted in the summary and kept as the ActionObject.
        /// </summary>
        internal static SessionAction GetSessionActionForSetUnitID( string unitID, string username )
        {
            SessionAction sessionAction = new SessionAction("SetUnitID",
                    String.Format(Globals.DesignerCulture, "Set Unit ID to '{0}'", unitID), username, DateTime.Now, unitID, string.Empty);
            return sessionAction;
        }

        /// <summary>
        /// The summary reads the UUT's Name and ID directly, so the UUT passed in must exist. The
        /// UUT itself is stored as ActionObject.
        /// </summary>
        internal static SessionAction GetSessionActionForSetUUT(UUT uut, string username )
        {
            SessionAction sessionAction = new SessionAction( "SetUUT",
                                                string.Format( Globals.DesignerCulture, 
                                                "Set {0} Profile to '{1}'",
                                                uut.Name, uut.ID), username, DateTime.Now, uut, string.Empty);
            return sessionAction;
        }

        /// <summary>
        /// ActionObject holds the session start time, while ActionDate is the moment the entry is
        /// made. The summary shows the start converted with ToLocalTime.
        /// </summary>
        internal static SessionAction GetSessionActionForBeginTroubleshooting( DateTime dateTime, string username )
        {
            SessionAction sessionAction = new SessionAction("Start Session",
                    String.Format(Globals.DesignerCulture, "Session Started at {0}", dateTime.ToLocalTime()), username, DateTime.Now, dateTime, string.Empty);
            return sessionAction;
        }

        /// <summary>
        /// Both the action key and the summary embed the local resume time, so each resume gets its
        /// own key text.
        /// </summary>
        internal static SessionAction GetSessionActionForRestartTroubleshooting(DateTime dateTime, string username)
        {
            string action = String.Format(Globals.DesignerCulture, "Resume Session at {0}", dateTime.ToLocalTime());
            string summary = String.Format(Globals.DesignerCulture, "Session Resumed at {0}", dateTime.ToLocalTime());
            SessionAction sessionAction = new SessionAction(action, summary, username, DateTime.Now, dateTime, string.Empty);
            return sessionAction;
        }

        /// <summary>
        /// As in GetImportAction, the caller supplies the timestamp. The caption becomes the Action
        /// key, and no object is attached.
        /// </summary>
        internal static SessionAction GetSessionActionForComment( string caption, string message, string detail, string username, DateTime dateTime)
        {
            SessionAction sessionAction = new SessionAction(caption, message, username, dateTime, null, detail);
            return sessionAction;
        }

        /// <summary>
        /// The prior step is kept as ActionObject, and its Description names the step in the
        /// summary, e.g. "Reset back to Step 'X'".
        /// </summary>
        internal static SessionAction GetBackupAction(AbstractStep priorStep, string username )
        {
            const string action = "Revert Session State";
            const string summaryFormat = "Reset back to Step '{0}'";
            SessionAction sessionAction = new SessionAction(action, string.Format(Globals.DesignerCulture, summaryFormat, priorStep.Description), username, DateTime.Now, priorStep, string.Empty);
            return sessionAction;
        }
    }
}
