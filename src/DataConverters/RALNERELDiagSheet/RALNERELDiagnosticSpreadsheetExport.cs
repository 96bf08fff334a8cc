/*
 * Builds the text and worksheet cells of a diagnostic spreadsheet from a diagnostic design.
 * ExportDiagnosticSheet stores the diagnostic, its design and the options in static properties,
 * starts a hidden Excel application and walks the detection steps of the design's first procedure.
 * Most helpers read those static properties rather than taking them as arguments, so Design and
 * Options must be set before they run. The header and task helpers return lists of lines such as
 * "PROCEDURE title" and "FAULT CODES: ...". Recursive walkers follow each step's fail steps and
 * then its pass step, some also descending into called diagnostic procedures, to gather tests,
 * maintenance procedures, conditions and resources. The isolation region writes one block of cells
 * per test step, threading the current row and test number through ref parameters so blocks stack
 * down the sheet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Telerik.WinControls.UI;
using System.Drawing;
using EVRALIX.Project;
using EVRALIX.Workbench;
using EVRALIX.Project;
using EVRALIX.Project.Types;
using EVRALIX.Project.Design;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Maintenance;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Tests.Implement;

namespace EVRALIX.DataConverters.RALNERELDiagSheet
{
    internal static partial class RALNERELDiagnosticSpreadsheetExport
    {
        public static WorkbenchDiagnostic Diagnostic { get; set; }

        /// <summary>
        /// Must hold the design being exported before any walker runs; lookups such as
        /// Design.Tests.FindTestById dereference it without a null check.
        /// </summary>
        public static ProjectData Design { get; set; }

        /// <summary>
        /// Selects, for each output field, which source its value comes from; its properties are
        /// read without null checks, so it must be assigned first.
        /// </summary>
        public static RALNERELDiagnosticSpreadsheetOptions Options { get; set; }

        /// <summary>
        /// A new instance is created by each accepted ExportDiagnosticSheet call, replacing the
        /// previous one.
        /// </summary>
        private static ExcelApplication xlApp { get; set; }

        /// <summary>
        /// Does nothing unless the diagnostic, its design and the options are all non-null. Only
        /// then are the static properties overwritten, so a rejected call leaves the previous
        /// export state in place.
        /// </summary>
        public static void ExportDiagnosticSheet(WorkbenchDiagnostic workbenchdiag, RALNERELDiagnosticSpreadsheetOptions options)
        {
            if (workbenchdiag != null)
            {
                if (workbenchdiag.Design != null)
                {
                    if (options != null)
                    {
                        Diagnostic = workbenchdiag;
                        Design = workbenchdiag.Design;
                        Options = options;
                        xlApp = new ExcelApplication();
                        if (xlApp != null)
                        {
                            // The application stays hidden but interactive while the sheet is
                            // built.
                            xlApp.Visible = false;
                            xlApp.Interactive = true;
                            // Only the design's first procedure is exported.
                            ExportProcedure(Design.FirstProcedure);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// procedure must be non-null, since its DetectionSteps is enumerated directly;
        /// ExportProcedureHeader runs once per detection step, in list order.
        /// </summary>
        private static void ExportProcedure(DiagnosticProcedure procedure)
        {
            foreach (DiagnosticStep s in procedure.DetectionSteps)
            {
                ExportProcedureHeader(s);
            }
        }

        /// <summary>
        /// Finds three sources for BuildProcedureHeaderRow: the design-level comments and
        /// attributes, meaning those whose Parent_Item_ID is 0, and the test of a called secondary
        /// procedure. All three outputs start as null and stay null when diag or its design is null
        /// or nothing matches.
        /// </summary>
        public static void FindDiagnosticSources(WorkbenchDiagnostic diag, out DesignComments dcomments, out DesignAttributes dtattr, out Test test)
        {
            dcomments = null;
            dtattr = null;
            test = null;
            if (diag != null)
                if (diag.Design != null)
                {
                    ProjectData dsnTarget = diag.Design;
                    // Only the first comments and the first attributes with Parent_Item_ID 0 are
                    // taken; later matches are ignored.
                    dcomments = dsnTarget.DesignComments.Find(dc => dc.Parent_Item_ID == 0);
                    foreach (DesignAttributes da in dsnTarget.DesignAttributes)
                        if (da.Parent_Item_ID == 0)
                        {
                            dtattr = da;
                            break;
                        }

                    DiagnosticProcedure firstProcedure = dsnTarget.FirstProcedure;
                    // A test is resolved only when the first procedure has exactly one detection
                    // step and that step calls a diagnostic procedure; any other shape leaves test
                    // null.
                    if (firstProcedure.DetectionSteps.Count == 1 &&
                        firstProcedure.FirstStep.Execution.ExecutionKind == ExecutionType.DiagnosticProcedure)
                    {
                        DiagnosticProcedureExecution dpe = firstProcedure.FirstStep.Execution as DiagnosticProcedureExecution;
                        // The called procedure is looked up by the execution's ID among the first
                        // strategy's secondary procedures, not read from dpe.Procedure.
                        DiagnosticProcedure secondaryProc = dsnTarget.FirstStrategy.SecondaryProcedures.FindById(dpe.ID);
                        if (secondaryProc != null)
                        {
                            test = secondaryProc.Test;
                            // When the procedure carries no Test object, the test is looked up by
                            // the procedure's own ID.
                            if (test == null)
                                test = dsnTarget.Tests.FindTestById(secondaryProc.ID);
                        }
                    }
                }
        }

        /// <summary>
        /// Returns two lines, "PROCEDURE &lt;title&gt;" and "MODIFIED BY: &lt;author&gt;", or an
        /// empty list when options, diag or its design is null. The other arguments may be null;
        /// any source that needs a missing one yields no value.
        /// </summary>
        public static List<string> BuildProcedureHeaderRow(RALNERELDiagnosticSpreadsheetOptions options, WorkbenchDiagnostic diag, DesignComments dcomments, DesignAttributes dtattr, Test firstProcTest)
        {
            if (options == null || diag == null || diag.Design == null)
                return new List<string>();

            ProjectData dsnTarget = diag.Design;

            string title = string.Empty;
            // Attribute sources match ProcedureTitleAttribute against each attribute's template
            // name and use the matching attribute's ToString.
            switch (options.ProcedureTitleSource)
            {
                case ProcedureTitleSource.DesignName:
                    title = diag.Name;
                    break;
                case ProcedureTitleSource.DesignAttribute:
                    if (dtattr != null)
                    {
                        Attr a = dtattr.Attributes.Find(find => find.Template.Name == options.ProcedureTitleAttribute);
                        if (a != null)
                            title = a.ToString();
                    }
                    break;
                case ProcedureTitleSource.ExplicitlyDefined:
                    title = options.ProcedureTitleExplicit;
                    break;
                case ProcedureTitleSource.ProcedureTestName:
                    if (firstProcTest != null)
                        title = firstProcTest.Name;
                    break;
                case ProcedureTitleSource.ProcedureTestPrompt:
                    if (firstProcTest != null)
                        title = firstProcTest.Prompt;
                    break;
                case ProcedureTitleSource.ProcedureTestAttribute:
                    if (firstProcTest != null)
                    {
                        Attr a = firstProcTest.Attributes.Find(find => find.Template.Name == options.ProcedureTitleAttribute);
                        if (a != null)
                            title = a.ToString();
                    }
                    break;
            }
            // Any source that produced null or an empty string, including an unlisted enum value,
            // falls back to the diagnostic's name. For example, ProcedureTestName with a null test
            // gives "PROCEDURE " followed by diag.Name.
            if (String.IsNullOrEmpty(title))
                title = diag.Name;

            //author
            List<string> format = new List<string>();
            format.Add("PROCEDURE " + title);
            string author = string.Empty;
            // The author has no fallback: an unresolved source or an unlisted enum value gives the
            // line "MODIFIED BY: " with nothing after it.
            switch (options.ProcedureAuthorSource)
            {
                case ProcedureAuthorSource.DesignContact:
                    if (dcomments != null)
                        author = dcomments.Contact;
                    break;
                case ProcedureAuthorSource.DesignAttribute:
                    if (dtattr == null)
                        break;
                    // The author attribute is matched by ProcedureAuthorAttribute, independent of
                    // the attribute name used for the title.
                    Attr dta = dtattr.Attributes.Find(a => a.Template.Name == options.ProcedureAuthorAttribute);
                    if (dta == null)
                        break;
                    author = dta.ToString();
                    break;
                case ProcedureAuthorSource.ProcedureTestAttribute:
                    if (firstProcTest == null)
                        break;
                    Attr testAttr = firstProcTest.Attributes.Find(a => a.Template.Name == options.ProcedureAuthorAttribute);
                    if (testAttr == null)
                        break;
                    author = testAttr.ToString();
                    break;
                case ProcedureAuthorSource.ExplicitlyDefined:
                    author = options.ProcedureAuthorExplicit;
                    break;
            }
            format.Add("MODIFIED BY: " + author);
            return format;
        }

        /// <summary>
        /// Picks the isolation prompt for a test. options and test must be non-null, since both are
        /// dereferenced on every path. An empty result from any source, including a missing
        /// attribute, is replaced by test.Name.
        /// </summary>
        public static string GetIsolationPrompt(RALNERELDiagnosticSpreadsheetOptions options, Test test)
        {
            string text = string.Empty;
            switch (options.IsolationPromptSource)
            {
                case IsolationTestPromptSource.TestName:
                    text = test.Name;
                    break;
                case IsolationTestPromptSource.TestPrompt:
                    // TestPrompt reads the prompt of the test's procedure, not a prompt on the
                    // test itself.
                    text = test.Procedure.Prompt;
                    break;
                case IsolationTestPromptSource.TestAttribute:
                    Attr a = test.Attributes.Find(m => m.Template.Name == options.IsolationPromptAttribute);
                    if (a != null)
                        text = a.ToString();
                    break;
            }

            if (String.IsNullOrEmpty(text))
                text = test.Name;

            return text;
        }

        /// <summary>
        /// Builds the task block: a "PROCEDURE TASKS" heading, a "FAULT CODES: " line and a "TASK:
        /// " line, reading the static Options and Design. A null step yields the heading plus two
        /// error lines instead.
        /// </summary>
        public static List<string> CollectProcedureTasks(AbstractStep step)
        {
            List<string> list = new List<string>();
            list.Add("PROCEDURE TASKS");
            if (step == null)
            {
                list.Add("EDV_ERROR_0");
                list.Add("EDV_ERROR_1");
                return list;
            }
            // test and att are shared with the task switch below, so a value found for the fault
            // codes is reused there rather than looked up again.
            Test test = null;
            // The SortedSet drops duplicate codes and orders them with the default string
            // comparer, so the joined line does not follow the order in which codes were found.
            SortedSet<string> fcTokens = new SortedSet<string>();
            DesignAttributes att = null;
            switch (Options.ProcedureFCSource)
            {
                case ProcedureFCSource.DesignAttribute:
                    // The design-level attributes are chosen here by ID 0.
                    att = Design.DesignAttributes.Find(da => da.ID == 0);
                    if (att == null)
                        break;
                    Attr a = att.Attributes.FindByName(Options.ProcedureFCAttribute);
                    if (a == null)
                        break;
                    string s = a.ToString();
                    fcTokens.Add(s);
                    break;
                case ProcedureFCSource.ProcedureTestAttribute:
                    // Only a step that calls a diagnostic procedure yields a test, found by the
                    // execution's TestID; other step kinds leave test null and add no code.
                    if (step.Execution.ExecutionKind == ExecutionType.DiagnosticProcedure)
                    {
                        DiagnosticProcedureExecution exec = (DiagnosticProcedureExecution)step.Execution;
                        test = Design.Tests.FindTestById(exec.TestID);
                    }
                    if (test == null)
                        break;
                    Attr testAttr = test.Attributes.FindByName(Options.ProcedureFCAttribute);
                    if (testAttr == null)
                        break;
                    string testCode = testAttr.ToString();
                    fcTokens.Add(testCode);
                    break;
                case ProcedureFCSource.CombinedTestAttributes:
                    var tests = new List<Test>();
                    // Gathers tests from the whole step graph below the step, including the
                    // detection steps of called procedures.
                    getStepAttributeTests(step, tests);
                    foreach (var t in tests)
                    {
                        Attr attr = t.Attributes.FindByName(Options.ProcedureFCAttribute);
                        if (attr == null)
                            continue;
                        string codes = attr.ToString();
                        if (!String.IsNullOrEmpty(codes))
                        {
                            // An attribute may hold several codes separated by backticks. Empty
                            // pieces are dropped and the rest are trimmed, so " A1 `B2``" adds A1
                            // and B2.
                            string[] split = codes.Split(new char[] { '`' }, StringSplitOptions.RemoveEmptyEntries);
                            for (int i = 0; i < split.Length; i++)
                            {
                                string ssp = split[i].Trim();
                                if (!fcTokens.Contains(ssp))
                                {
                                    fcTokens.Add(ssp);
                                }
                            }
                        }
                    }
                    break;
                case ProcedureFCSource.FaultGroupAttribute:
                    var procedures = new List<MaintenanceProcedure>();
                    // Maintenance procedures reached from the step supply their attribute values
                    // whole, without splitting on backticks.
                    CollectStepMaintenanceProcedures(step, procedures);
                    foreach (var mp in procedures)
                    {
                        Attr fcAttr = mp.Attributes.FindByName(Options.ProcedureFCAttribute);
                        if (fcAttr == null)
                            continue;
                        string fcAtt = fcAttr.ToString();
                        if (!String.IsNullOrEmpty(fcAtt))
                        {
                            fcTokens.Add(fcAtt);
                        }
                    }
                    break;
                case ProcedureFCSource.ExplicitlyDefined:
                    if (!String.IsNullOrEmpty(Options.ProcedureFCExplicit))
                    {
                        fcTokens.Add(Options.ProcedureFCExplicit);
                    }
                    break;
            }
            var sb = new StringBuilder();
            sb.Append("FAULT CODES: ");
            bool bFirst = true;
            // Codes are joined with a backtick, the same separator the combined source splits on.
            // Tokens {B2, A1} give "FAULT CODES: A1`B2", and no codes give "FAULT CODES: ".
            foreach (var fc in fcTokens)
            {
                if (bFirst == false)
                {
                    sb.Append("`");
                }
                else
                {
                    bFirst = false;
                }
                sb.Append(fc);
            }
            list.Add(sb.ToString());

            // The builder is cleared and reused for the task line.
            sb.Clear();
            sb.Append("TASK: ");
            switch (Options.ProcedureTaskSource)
            {
                case ProcedureTaskSource.DesignName:
                    string designName = Design.Name;
                    sb.Append(designName);
                    break;
                case ProcedureTaskSource.DesignAttribute:
                    // Reuses the attributes found for the fault codes, or looks them up by ID 0
                    // when the fault code source did not.
                    if (att == null)
                        att = Design.DesignAttributes.Find(da => da.ID == 0);
                    if (att == null)
                        break;
                    Attr a = att.Attributes.FindByName(Options.ProcedureTaskAttribute);
                    if (a == null)
                        break;
                    sb.Append(a.ToString());
                    break;
                case ProcedureTaskSource.ProcedureTestAttribute:
                    // A test found by the fault code switch is reused. Otherwise the called
                    // procedure's TestID is tried first and its ID second.
                    if (test == null)
                    {
                        if (step.Execution.ExecutionKind == ExecutionType.DiagnosticProcedure)
                        {
                            DiagnosticProcedureExecution exec = (DiagnosticProcedureExecution)(step.Execution);
                            test = Design.Tests.FindTestById(exec.TestID);
                            if (test == null)
                                test = Design.Tests.FindTestById(exec.ID);
                        }
                    }
                    if (test == null)
                        break;
                    Attr testAttr = test.Attributes.FindByName(Options.ProcedureTaskAttribute);
                    if (testAttr == null)
                        break;
                    sb.Append(testAttr.ToString());
                    break;
                case ProcedureTaskSource.ExplicitlyDefined:
                    // An explicit task is appended as is; a null value appends nothing.
                    sb.Append(Options.ProcedureTaskExplicit);
                    break;
            }
            list.Add(sb.ToString());
            return list;
        }

        /// <summary>
        /// Extension method that appends to tests every test reachable from step. A test step adds
        /// its test, falling back to a lookup by step ID, then follows its fail steps and then its
        /// pass step. A step calling a diagnostic procedure adds that procedure's test and the test
        /// named by the execution's TestID, then walks the procedure's detection steps instead of
        /// its own next steps. Nothing is checked for duplicates, so a test reached by several
        /// paths appears once per path.
        /// </summary>
        public static void getStepAttributeTests(this AbstractStep step, List<Test> tests)
        {
            Test test;
            DiagnosticProcedure secondaryProcedure;
            switch (step.Execution.ExecutionKind)
            {
                case ExecutionType.Test:
                    Test testT = (step.Execution as TestExecution).Test;
                    test = (testT != null) ? testT : Design.Tests.FindTestById(step.ID);
                    if (test != null)
                    {
                        tests.Add(test);
                    }
                    foreach (AbstractStep s in step.NextFailSteps)
                    {
                        s.getStepAttributeTests(tests);
                    }
                    if (step.NextPassStep != null)
                        step.NextPassStep.getStepAttributeTests(tests);
                    break;
                case ExecutionType.DiagnosticProcedure:
                    DiagnosticProcedureExecution dpe = (DiagnosticProcedureExecution)(step.Execution);
                    secondaryProcedure = dpe.Procedure;
                    // dpe.Procedure is dereferenced directly, so it must already be set;
                    // AppendStepDetails fills it in when it is null.
                    test = secondaryProcedure.Test;
                    if (test == null)
                        test = Design.Tests.FindTestById(secondaryProcedure.TestID);
                    if (test != null)
                        tests.Add(test);

                    test = Design.Tests.FindTestById(dpe.TestID);
                    if (test != null)
                        tests.Add(test);

                    foreach (AbstractStep s in secondaryProcedure.DetectionSteps)
                    {
                        if (s != null)
                            s.getStepAttributeTests(tests);
                    }
                    break;
                // Maintenance and end steps close a branch, and nothing below them is visited.
                case ExecutionType.MaintenanceProcedure:
                case ExecutionType.End:
                    return;
            }
        }

        /// <summary>
        /// Collects the maintenance procedures at the ends of the step graph. Test steps recurse
        /// into their fail steps and then the pass step. Diagnostic procedure steps recurse into
        /// the called procedure's detection steps. A maintenance step adds the procedure found by
        /// its execution ID, when one exists. Duplicates are kept, one per path that reaches the
        /// procedure.
        /// </summary>
        public static void CollectStepMaintenanceProcedures(this AbstractStep step, List<MaintenanceProcedure> mp)
        {
            switch (step.Execution.ExecutionKind)
            {
                case ExecutionType.Test:
                    foreach (AbstractStep s in step.NextFailSteps)
                    {
                        s.CollectStepMaintenanceProcedures(mp);
                    }
                    if (step.NextPassStep != null)
                        step.NextPassStep.CollectStepMaintenanceProcedures(mp);
                    break;
                case ExecutionType.DiagnosticProcedure:
                    // The as cast relies on the execution kind matching the execution type, and
                    // the resulting Procedure must be non-null.
                    DiagnosticProcedure secondaryProcedure = (step.Execution as DiagnosticProcedureExecution).Procedure;
                    foreach (AbstractStep s in secondaryProcedure.DetectionSteps)
                    {
                        if (s != null)
                            s.CollectStepMaintenanceProcedures(mp);
                    }
                    break;
                case ExecutionType.MaintenanceProcedure:
                    MaintenanceProcedureExecution mpe = step.Execution as MaintenanceProcedureExecution;
                    MaintenanceProcedure procedure = Design.FindMaintenanceProcedureByID(mpe.ID);
                    if (procedure != null)
                        mp.Add(procedure);
                    break;
                case ExecutionType.End:
                    return;
            }
        }

        /// <summary>
        /// Gathers system conditions, keyed by condition ID, for the step and everything after it.
        /// A step that calls a diagnostic procedure contributes only that procedure's test and does
        /// not walk its detection steps. For every step kind, the walk then continues through the
        /// step's own fail and pass steps. A null step ends that branch.
        /// </summary>
        public static void CollectStepConditions(SortedList<int, SystemCondition> conditions, AbstractStep step)
        {
            if (step == null)
                return;

            Test test;
            switch (step.Execution.ExecutionKind)
            {
                case ExecutionType.Test:
                    test = (step.Execution as TestExecution).Test;
                    CollectTestConditions(conditions, test);
                    break;
                case ExecutionType.DiagnosticProcedure:
                    DiagnosticProcedure secondaryProcedure = (step.Execution as DiagnosticProcedureExecution).Procedure;
                    test = secondaryProcedure.Test;
                    if (test == null)
                        test = Design.Tests.FindTestById(secondaryProcedure.TestID);
                    if (test != null)
                        CollectTestConditions(conditions, test);
                    break;
                case ExecutionType.MaintenanceProcedure:
                case ExecutionType.End:
                    break;
            }

            // The loop variable is typed DiagnosticStep, so each fail step is cast to it as it is
            // read.
            foreach (DiagnosticStep s in step.NextFailSteps)
            {
                CollectStepConditions(conditions, s);
            }

            if (step.NextPassStep != null)
                CollectStepConditions(conditions, step.NextPassStep);
        }

        /// <summary>
        /// Adds each condition of the test's implementation that resolves in the design, is not yet
        /// present and is not excluded by one already present. The result depends on arrival order.
        /// If condition 5 lists 3 among its exclusions and 3 was added first, 5 is skipped. If 5
        /// comes first and 3 does not list 5, both are kept.
        /// </summary>
        public static void CollectTestConditions(SortedList<int, SystemCondition> conditions, Test test)
        {
            if (test == null)
                return;
            foreach (ConditionMatch cm in test.Procedure.Implementation.ConditionIDs)
            {
                SystemCondition sc = Design.Conditions.FindById(cm.ConditionID);
                if (sc == null)
                    continue;
                // A condition already in the list is skipped, so a condition shared by several
                // tests is kept once.
                if (conditions.ContainsKey(sc.ID))
                    continue;

                bool excluded = false;
                foreach (int exclusionID in sc.Int_Exclusion_IDs)
                {
                    if (conditions.ContainsKey(exclusionID))
                    {
                        excluded = true;
                        break;
                    }
                }
                if (!excluded)
                    conditions.Add(cm.ConditionID, sc);
            }
        }

        /// <summary>
        /// Gathers the resources of every test reached from step, keyed by resource ID. It walks
        /// fail steps and then the pass step in the same way as CollectStepConditions, and a called
        /// diagnostic procedure contributes only its own test.
        /// </summary>
        public static void getResources(SortedList<int, Resource> resources, AbstractStep step)
        {
            if (step == null)
                return;

            Test test;
            switch (step.Execution.ExecutionKind)
            {
                case ExecutionType.Test:
                    test = (step.Execution as TestExecution).Test;
                    AddTestResource(resources, test);
                    break;
                case ExecutionType.DiagnosticProcedure:
                    DiagnosticProcedureExecution dpe = step.Execution as DiagnosticProcedureExecution;
                    DiagnosticProcedure secondaryProcedure = dpe.Procedure;
                    test = secondaryProcedure.Test;
                    if (test == null)
                        test = Design.Tests.FindTestById(secondaryProcedure.TestID);
                    if (test != null)
                        AddTestResource(resources, test);
                    break;
                case ExecutionType.MaintenanceProcedure:
                case ExecutionType.End:
                    break;
            }

            foreach (AbstractStep s in step.NextFailSteps)
            {
                getResources(resources, s);
            }

            if (step.NextPassStep != null)
                getResources(resources, step.NextPassStep);
        }


        /// <summary>
        /// Adds the test's resources that resolve in the design and are not yet present; IDs with
        /// no matching resource are ignored.
        /// </summary>
        private static void AddTestResource(SortedList<int, Resource> resources, Test test)
        {
            if (test == null)
                return;
            foreach (int resID in test.Procedure.Implementation.ResourceIDs)
            {
                Resource rs = Design.Resources.FindById(resID);
                if (rs != null)
                    if (!resources.ContainsKey(rs.ID))
                        resources.Add(resID, rs);
            }
        }

        /// <summary>
        /// Returns the labels of the test's inhibit conditions, sorted with string.CompareTo, and
        /// adds one to countFactors per label. countFactors is not reset here, so it accumulates
        /// across calls: entering with 2 and finding 3 inhibit conditions leaves 5.
        /// </summary>
        public static List<string> GetTestConditionLabels(Test test, ref int countFactors)
        {
            List<string> list = new List<string>();
            foreach (ConditionMatch cm in test.Procedure.Implementation.ConditionIDs)
            {
                // Conditions of any type other than Inhibit are skipped.
                if (cm.ConditionType != ConditionType.Inhibit)
                    continue;
                SystemCondition sc = Design.Conditions.FindById(cm.ConditionID);
                if (sc == null)
                    continue;

                list.Add(sc.Label);
                countFactors += 1;
            }
            list.Sort((s1, s2) => s1.CompareTo(s2));
            return list;
        }

        /// <summary>
        /// Adds one to count for each resource ID of the test that resolves in Design.Resources;
        /// IDs that resolve to nothing leave it unchanged.
        /// </summary>
        public static List<string> GetTestResourceNames(Test test, ref int count)
        {
            List<string> list = new List<string>();
            foreach (int resID in test.Procedure.Implementation.ResourceIDs)
            {
                Resource rs = Design.Resources.FindById(resID);
                if (rs != null)
                    count += 1;
            }
            return list;
        }


        /// <summary>
        /// For a test step, runs AppendStepDetails on each fail step and then on the pass step. The
        /// step itself adds nothing, and steps of any other kind add nothing at all.
        /// </summary>
        public static void AppendStepLabels(List<string> list, StringBuilder sb, AbstractStep step)
        {
            switch (step.Execution.ExecutionKind)
            {
                case ExecutionType.Test:
                    foreach (AbstractStep s in step.NextFailSteps)
                    {
                        AppendStepDetails(list, sb, s);
                    }
                    if (step.NextPassStep != null)
                        AppendStepDetails(list, sb, step.NextPassStep);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Walks the graph below step and writes into both outputs. list receives the fault code
        /// attribute of each maintenance procedure reached, and sb receives the qualified item
        /// names of that procedure's actions. Test steps recurse into their fail steps and then the
        /// pass step.
        /// </summary>
        public static void AppendStepDetails(List<string> list, StringBuilder sb, AbstractStep step)
        {
            switch (step.Execution.ExecutionKind)
            {
                case ExecutionType.Test:
                    foreach (AbstractStep s in step.NextFailSteps)
                    {
                        AppendStepDetails(list, sb, s);
                    }
                    if (step.NextPassStep != null)
                        AppendStepDetails(list, sb, step.NextPassStep);
                    break;
                case ExecutionType.DiagnosticProcedure:

                    DiagnosticProcedureExecution dpe = step.Execution as DiagnosticProcedureExecution;
                    DiagnosticProcedure secondaryProcedure = dpe.Procedure;
                    // A missing Procedure is found by matching the execution ID among the first
                    // strategy's secondary procedures. It is then stored back on the execution, so
                    // later reads of dpe.Procedure, including those in the other walkers, see it.
                    if (secondaryProcedure == null)
                    {
                        foreach (DiagnosticProcedure p in Design.FirstStrategy.SecondaryProcedures)
                        {
                            if (p.ID == dpe.ID)
                            {
                                secondaryProcedure = p;
                                dpe.Procedure = p;
                                break;
                            }
                        }
                    }
                    // Only the fail and pass steps of each detection step are walked, not the
                    // detection steps themselves.
                    if (secondaryProcedure != null)
                        foreach (DiagnosticStep s in secondaryProcedure.DetectionSteps)
                        {
                            foreach (AbstractStep fs in s.NextFailSteps)
                            {
                                AppendStepDetails(list, sb, fs);
                            }
                            if (s.NextPassStep != null)
                                AppendStepDetails(list, sb, s.NextPassStep);
                        }
                    break;
                case ExecutionType.MaintenanceProcedure:
                    MaintenanceProcedureExecution me = step.Execution as MaintenanceProcedureExecution;
                    if (me == null)
                        break;

                    MaintenanceProcedure procedure = Design.FindMaintenanceProcedureByID(me.ID);
                    if (procedure == null)
                        break;

                    // Without a configured fault code attribute name, the procedure adds nothing,
                    // not even its action names.
                    if (String.IsNullOrEmpty(Options.FaultCodeAttribute))
                        break;

                    var att = procedure.Attributes.FindByName(Options.FaultCodeAttribute);
                    if (att == null)
                        break;

                    var fc = att.ToString();
                    // An empty code is not listed, but the action names below are still appended.
                    if (!String.IsNullOrEmpty(fc))
                        list.Add(fc);

                    // Each procedure with actions appends the marker and its names to the same
                    // builder. Items that cannot be found are skipped, so actions on X, a missing
                    // item and Y give "#FAULT GROUP PROCEDURE:X#-#Y".
                    if (procedure.Actions.Count <= 0)
                        break;
                    sb.Append("#FAULT GROUP PROCEDURE:");
                    int iAction = 1;
                    foreach (MaintenanceAction action in procedure.Actions)
                    {
                        Item item = Design.Items.GetItemByID(action.DesignItem);
                        if (item == null)
                            continue;
                        // iAction advances only for found items, so the separator falls between
                        // names and never leads.
                        if (iAction > 1)
                            sb.Append("#-#");
                        sb.Append(item.BuildQualifiedName());
                        iAction++;
                    }
                    break;
                case ExecutionType.End:
                    break;

            }
        }

        #region CreateIsolationTable
        /// <summary>
        /// Exports one isolation block for each non-null fail step whose execution is a test, in
        /// list order. Then, unless step is a detection test, it exports one block for its pass
        /// step. Other execution kinds are skipped. currentRow and testnumber pass through each
        /// call, so each block starts on the row after the previous one and tests are numbered
        /// consecutively.
        /// </summary>
        private static void ProcessIsolation(DiagnosticStep step, WorkbenchWorksheet ws,
                                            ref int currentRow, ref int testnumber)
        {
            foreach (AbstractStep s in step.NextFailSteps)
            {
                if (s == null)
                    continue;

                switch (s.GetDiagnosticStep().Execution.ExecutionKind)
                {
                    case ExecutionType.Test:
                        ExportTestIsolationStep(s.GetDiagnosticStep(), ws, ref currentRow, ref testnumber);
                        break;
                }
            }

            // For a detection test, the pass step is not exported here.
            if (!step.IsDetectionTest)
            {
                AbstractStep pStep = step.NextPassStep;
                if (pStep == null)
                    return;

                switch (pStep.GetDiagnosticStep().Execution.ExecutionKind)
                {
                    case ExecutionType.Test:
                        ExportTestIsolationStep(pStep.GetDiagnosticStep(), ws, ref currentRow, ref testnumber);
                        break;
                }
            }
        }

        /// <summary>
        /// Writes one isolation block. The factor text goes into column C of the current row. The
        /// next row gets the grey header cells in A to G. The row after it starts the coloured
        /// test cells, which span extra rows for multi-outcome tests. Non-test executions and
        /// missing tests write nothing and leave the counters unchanged.
        /// </summary>
        private static void ExportTestIsolationStep(DiagnosticStep step, WorkbenchWorksheet ws,
                                                ref int rownumber, ref int testnumber)
        {
            TestExecution tsStep = step.Execution as TestExecution;
            if (tsStep == null)
                return;

            Test test = tsStep.Test;
            if (test == null)
                return;

            Implementation imp = test.Procedure.Implementation;
            ISheetBase sheet = ws;

            StringBuilder sbFactors = new StringBuilder();
            // Builds the factor text for column C of the entry row. TestConditions joins the
            // labels of inhibit conditions with "#-#", so labels A and B give "A#-#B".
            // TestAttribute copies one attribute, and any other source leaves the cell empty.
            switch (Options.ProcedureConditionSource)
            {
                case ProcedureConditionSource.TestConditions:
                    foreach (var factor in imp.ConditionIDs)
                    {
                        if (factor.ConditionType == ConditionType.Inhibit)
                        {
                            var cond = Design.Conditions.FindById(factor.ConditionID);
                            if (cond == null)
                                continue;
                            if (sbFactors.Length > 0)
                            {
                                sbFactors.Append("#-#");
                            }
                            sbFactors.Append(cond.Label);
                        }
                    }
                    break;
                case ProcedureConditionSource.TestAttribute:
                    var attr = test.Attributes.Find(a => a.Template.Name == Options.ProcedureConditionAttribute);
                    if (attr != null)
                        sbFactors.Append(attr.ToString());
                    break;

            }
            // The factor cell sits on the entry row, above the header row, so a block uses the
            // entry row, the header row and at least one test row.
            string stepRange = rownumber.ToString();
            IWorkbookView firstCell = sheet["C" + stepRange, "C" + stepRange];
            firstCell.Label = sbFactors.ToString();

            // Each cell of the range gets a border; here the range is the single C cell of the
            // entry row.
            foreach (IWorkbookView c in firstCell)
                SetCellBorder(c);

            Color lightGrey = Color.FromArgb(255, 217, 217, 217);
            // From here, rownumber points at the header row, and then at the first test row. It
            // ends on the row after the block's last test row, where the next block starts.
            rownumber += 1;
            stepRange = rownumber.ToString();
            IWorkbookView xlrng = sheet["A" + stepRange, "A" + stepRange];
            FullCellSet(xlrng, "ISOLATION STEP", lightGrey,
                        32, true, true,
                        StyleCode.xlHAlignCenter,
                        PositionCode.xlVAlignCenter);

            string text = string.Empty;
            // Unlike GetIsolationPrompt, an unlisted source falls to the procedure prompt, and a
            // missing attribute leaves the text empty with no fallback to the test name.
            IsolationTestPromptSource type = Options.IsolationPromptSource;
            switch (type)
            {
                case IsolationTestPromptSource.TestName:
                    text = test.Name;
                    break;
                case IsolationTestPromptSource.TestPrompt:
                default:
                    text = test.Procedure.Prompt;
                    break;
                case IsolationTestPromptSource.TestAttribute:
                    Attr a = test.Attributes.Find(find => find.Template.Name == Options.IsolationPromptAttribute);
                    if (a != null)
                        text = a.ToString();
                    break;
            }
            // The same text fills column B of the header row and column B of the test rows below.
            xlrng = sheet["B" + stepRange, "B" + stepRange];
            FullCellSet(xlrng, text, lightGrey,
                        32, true, true,
                        StyleCode.xlHAlignCenter,
                        PositionCode.xlVAlignCenter);


            xlrng = sheet["C" + stepRange, "C" + stepRange];
            FullCellSet(xlrng, "READ BEFORE TEST", lightGrey,
                        32, true, true,
                        StyleCode.xlHAlignCenter,
                        PositionCode.xlVAlignCenter);

            xlrng = sheet["D" + stepRange, "D" + stepRange];
            FullCellSet(xlrng, "Check boxes only for the applicable items.", lightGrey,
                        32, true, true, StyleCode.xlHAlignCenter, PositionCode.xlVAlignCenter);

            // Columns E and F share one range. Apply(Type.Missing) is called on it before it is
            // filled, as on the test ranges below.
            xlrng = sheet["E" + stepRange, "F" + stepRange];
            xlrng.Apply(Type.Missing);
            FullCellSet(xlrng, "One or more required LRU cable(s) are not available", lightGrey,
                        32, true, true, StyleCode.xlHAlignCenter, PositionCode.xlVAlignCenter);

            xlrng = sheet["G" + stepRange, "G" + stepRange];
            FullCellSet(xlrng, "The current ISOLATION step is not to be performed in this configuration", lightGrey,
                        32, true, true, StyleCode.xlHAlignCenter, PositionCode.xlVAlignCenter);

            // The coloured test cells start on the row beneath the header row, and a
            // multi-outcome test reserves one extra row per fail step. With header row 11 and 2
            // fail steps, columns A to C span rows 12 to 14. A single-outcome test uses row 12 only.
            rownumber += 1;
            stepRange = rownumber.ToString();
            // count comes from the execution's FailSteps, not from the step's NextFailSteps.
            int count = 0;
            if (test.IsMultiOutcomeTest)
                count = tsStep.FailSteps.Count;

            int lastRow = rownumber + count;
            string stepRangeEnd = lastRow.ToString();

            Color stepColor = Color.FromArgb(255, 217, 152, 52);
            xlrng = sheet["A" + stepRange, "A" + stepRangeEnd];
            xlrng.Apply(Type.Missing);
            // The test cell shows the current number, then testnumber advances for the next block.
            FullCellSet(xlrng, testnumber.ToString(), stepColor, 32, false, false,
                            StyleCode.xlHAlignCenter, PositionCode.xlVAlignCenter);
            testnumber = testnumber + 1;

            xlrng = sheet["B" + stepRange, "B" + stepRangeEnd];
            xlrng.Apply(Type.Missing);
            FullCellSet(xlrng, text, stepColor, 32, false, false,
                        StyleCode.xlHAlignCenter,
                        PositionCode.xlVAlignCenter);

            xlrng = sheet["C" + stepRange, "C" + stepRangeEnd];
            xlrng.Apply(Type.Missing);

            // Substeps are joined with "#" and numbered from 0. With delimiter "-" and prompts
            // "Power on" and "Read", TsOnly gives "0-Power on#1-Read". Detailed uses labels in
            // place of prompts, and Expanded writes label, delimiter and prompt with no number.
            StringBuilder sb = new StringBuilder();
            int iTestStepCount = 0;
            foreach (var sub in imp.Substeps)
            {
                if (sb.Length > 0)
                {
                    sb.Append("#");
                }

                // Any format value other than Detailed or Expanded behaves like TsOnly.
                switch (Options.StepFormat)
                {
                    case TestStepFormat.Detailed:
                        sb.AppendFormat("{0}{1}{2}", iTestStepCount, Options.SubstepDelimeter, sub.Label);
                        break;
                    case TestStepFormat.TsOnly:
                    default:
                        sb.AppendFormat("{0}{1}{2}", iTestStepCount, Options.SubstepDelimeter, sub.Prompt);
                        break;
                    case TestStepFormat.Expanded:
                        sb.AppendFormat("{0}{1}{2}", sub.Label, Options.SubstepDelimeter, sub.Prompt);
                        break;
                }
                ++iTestStepCount;
            }

            String strTitle = sb.ToString();
            FullCellSet(xlrng, strTitle, stepColor, 32, false, false,
                        StyleCode.xlHAlignCenter,
                        PositionCode.xlVAlignCenter);
            // Entering with row 10 and a single-outcome test, the block uses rows 10 to 12 and
            // leaves rownumber at 13.
            rownumber = lastRow + 1;
        }
        #endregion

    }
}
