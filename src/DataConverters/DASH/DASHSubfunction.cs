/*
 * Builds and stores a DASH subfunction: a named flowchart of shapes made from a diagnostic test,
 * step or procedure. The static factories call a private constructor, which sets the names, the
 * prefix, the first shapes and the ID counter. BuildShapes then makes the test's main shape, and
 * the factory attaches it and wires its exits through post-step action shapes to return shapes.
 * Wiring uses a PathNode cursor: each step sets the cursor's NextNodeID to the new shape, then
 * moves the cursor to one of that shape's exits. ProcessDiagnosticStepForAmbiguityUpdates follows
 * later diagnostic steps recursively, fetching child subfunctions from the converter's
 * LocalSubfunctions and linking them with call shapes. Import and WriteXml read and write the same
 * fields as XML, and AcceptChanges sets the baseline that the change flags compare against.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using EVRALIX.Xml;
using System.Xml;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Types;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Maintenance;

namespace EVRALIX.DataConverters.DASH
{
    /// <summary>
    /// One generated subfunction with its shapes, shape-ID counter, name prefix and parent and
    /// child links. As an IXmlReader it is filled one attribute or element at a time through
    /// Import.
    /// </summary>
    public class DASHSubfunction : IXmlReader
    {
        /// <summary>
        /// Private delegate behind StateChanged; the explicit add and remove accessors only combine
        /// and remove handlers on it.
        /// </summary>
        private EventHandler UpdateStateChanged;
        public event EventHandler StateChanged
        {
            add { UpdateStateChanged += value; }
            remove { UpdateStateChanged -= value; }
        }
        /// <summary>
        /// Raises StateChanged with this instance as the sender; the null check skips the call when
        /// no handler is attached.
        /// </summary>
        private void OnUpdateStateChanged(EventArgs e)
        {
            if (UpdateStateChanged != null)
                UpdateStateChanged(this, e);
        }

        /// <summary>
        /// Set when this subfunction is linked as a child, either by CreateFromProcedure or by
        /// ProcessDiagnosticStepForAmbiguityUpdates.
        /// </summary>
        public DASHSubfunction Parent { get; set; }
        /// <summary>
        /// The source test's ID, or the procedure's own ID when a procedure has no test; 0 by
        /// default. Import can overwrite it.
        /// </summary>
        private int _testID;
        public int TestID { get { return _testID; } }
        public Test Test { get; set; }
        private string _functionName;
        public string FunctionName { get { return _functionName; } set { _functionName = value; } }
        /// <summary>
        /// Baseline for HasNameChange. Both building constructors and AcceptChanges set it equal to
        /// the current FunctionName.
        /// </summary>
        private string OriginalFunctionName;
        private DASHShapeCollection _shapes;
        public DASHShapeCollection Shapes { get { return _shapes; } }
        private TestShapeType _testType;
        public TestShapeType TestType { get { return _testType; } }
        /// <summary>
        /// Counter for shape IDs. Each new shape takes the current value and the counter then
        /// advances, either by post-increment here or by being passed by reference into collection
        /// methods such as AddAll and AddShape. Both building constructors start it at 1; the
        /// parameterless constructor starts it at 0.
        /// </summary>
        private int _nextID;
        public int NextID { get { return _nextID; } set { _nextID = value; } }
        public DASHConverter Converter { get; private set; }
        /// <summary>
        /// Prefix taken from converter.GetNextPrefix when the subfunction is built and handed to
        /// the DASHShapeCollection constructor.
        /// </summary>
        private string _prefix;
        public string Prefix { get { return _prefix; } set { _prefix = value; } }
        private List<DASHSubfunction> _children;
        public List<DASHSubfunction> Children { get { return _children; } }
        private string _displayName;
        public string DisplayName { get { return _displayName; } set { _displayName = value; } }
        private bool _updateRequired;
        /// <summary>
        /// Uses ordinal string inequality, so any rename, including a change of case only, counts
        /// until AcceptChanges copies the current name into OriginalFunctionName.
        /// </summary>
        public bool HasNameChange { get { return (FunctionName != OriginalFunctionName); } }
        /// <summary>
        /// True as soon as one shape reports HasChanged; an empty shape collection gives false.
        /// </summary>
        public bool HasShapeChanged { get { foreach (DASHShape shape in _shapes) { if (shape.HasChanged) return true; } return false; } }
        /// <summary>
        /// Same scan as HasShapeChanged, but it checks each shape's HasLimitedChange flag instead.
        /// </summary>
        public bool HasLimitedChange { get { foreach (DASHShape shape in _shapes) { if (shape.HasLimitedChange) return true; } return false; } }

        /// <summary>
        /// Empty instance with no converter, test or parent. Clone starts from this and then copies
        /// selected fields over it.
        /// </summary>
        public DASHSubfunction()
        {
            _children = new List<DASHSubfunction>();
            _testID = 0;
            _functionName = string.Empty;
            OriginalFunctionName = string.Empty;
            _shapes = new DASHShapeCollection();
            _testType = TestShapeType.NotSpecified;
            _nextID = 0;
            Converter = null;
            _prefix = string.Empty;
            _displayName = string.Empty;
        }

        /// <summary>
        /// Makes the current state the baseline. HasNameChange becomes false, and each shape is
        /// asked to save its current values as its originals.
        /// </summary>
        public void AcceptChanges()
        {
            OriginalFunctionName = FunctionName;
            foreach (DASHShape shape in _shapes)
                shape.SaveOriginalValues();
        }

        /// <summary>
        /// Builds the subfunction for a test. The display name comes from the converter's
        /// subfunction-ID attribute when that option is set and the attribute has a non-empty
        /// value; otherwise it is the test name. The shape collection is created last so that its
        /// first shapes use IDs counted up from 1.
        /// </summary>
        private DASHSubfunction(Test test, TestShapeType shapeType, DASHConverter converter, string startPrefix, out PathNode nextNodePath)
        {
            _children = new List<DASHSubfunction>();
            _nextID = 1;
            Test = test;
            Converter = converter;
            _testID = (test != null) ? test.ID : 0;
            // The custom ID is used only when the converter takes subfunction IDs from a test
            // attribute and names that attribute. A missing attribute or an empty value falls back
            // to the test name.
            if (converter.SubfunctionIDSource == FunctionSource.TestAttribute && !string.IsNullOrEmpty(converter.SubfunctionIDAttribute))
            {
                Attr subfunctionIDAttr = test.Attributes.FindByName(converter.SubfunctionIDAttribute);
                string customSubfunctionID = (subfunctionIDAttr == null) ? null : subfunctionIDAttr.ToString();
                _displayName = (string.IsNullOrEmpty(customSubfunctionID)) ? test.Name : customSubfunctionID;
            }
            else
                _displayName = test.Name;
            // Function name and original name start equal, so HasNameChange is false until
            // something renames the subfunction.
            _functionName = OriginalFunctionName = _displayName.MakeValidName('_', '9');
            _testType = shapeType;
            _prefix = startPrefix;
            SubscriptionShapeCollection subscriptionRoutines = SubscriptionShapeCollection.LoadSubscriptions(converter, test);
            // The collection adds its shapes, including any subscription routines, advances
            // _nextID past the IDs it used, and hands back through nextNodePath the open exit
            // where the next shape must attach.
            _shapes = new DASHShapeCollection(startPrefix, subscriptionRoutines, ref _nextID, out nextNodePath);
        }

        /// <summary>
        /// Builds the subfunction for a diagnostic procedure. Its type is always Uncertainty, and
        /// subscriptions are loaded only when the procedure has a test.
        /// </summary>
        private DASHSubfunction(DiagnosticProcedure procedure, DASHConverter converter, string startPrefix, out PathNode nextNodePath)
        {
            _children = new List<DASHSubfunction>();
            _nextID = 1;
            Test procedureTest = procedure.Test;
            // Falls back to the procedure's own ID when the procedure has no test.
            _testID = (procedureTest != null) ? procedureTest.ID : procedure.ID;
            Test = procedureTest;
            Converter = converter;
            _testType = TestShapeType.Uncertainty;
            _prefix = startPrefix;
            string displayName;
            // Stays null when the procedure has no test, so the shape collection gets no
            // subscription routines.
            SubscriptionShapeCollection subscriptionRoutines = null;
            if (Test == null)
            {
                // Naming rule without a test: the design's first procedure gets the converter's
                // LRU followed by ".START" (an LRU of X gives "X.START"). Any other procedure uses
                // its name, or "Unnamed Procedure" when the name is empty.
                if (Converter != null && Converter.Design != null && Converter.Design.FirstProcedure == procedure)
                    displayName = Converter.LRU + ".START";
                else if (string.IsNullOrEmpty(procedure.Name))
                    displayName = "Unnamed Procedure";
                else
                    displayName = procedure.Name;
            }
            else
            {
                // Same rule as the test constructor, written out step by step: the custom
                // attribute is used only when it is configured, present and non-empty.
                if (converter.SubfunctionIDSource != FunctionSource.TestAttribute || string.IsNullOrEmpty(converter.SubfunctionIDAttribute))
                    displayName = Test.Name;
                else
                {
                    Attr subfunctionIDAttr = Test.Attributes.FindByName(converter.SubfunctionIDAttribute);
                    if (subfunctionIDAttr == null)
                        displayName = Test.Name;
                    else
                    {
                        string customSubfunctionID = subfunctionIDAttr.ToString();
                        if (string.IsNullOrEmpty(customSubfunctionID))
                            displayName = Test.Name;
                        else
                            displayName = customSubfunctionID;
                    }
                }
                subscriptionRoutines = SubscriptionShapeCollection.LoadSubscriptions(converter, Test);
            }
            _displayName = displayName;
            // MakeValidName is applied to the display name only; DisplayName keeps the raw text.
            _functionName = OriginalFunctionName = displayName.MakeValidName('_', '9');
            _shapes = new DASHShapeCollection(startPrefix, subscriptionRoutines, ref _nextID, out nextNodePath);
        }

        /// <summary>
        /// Builds a procedure subfunction that calls each detection step's subfunction in order.
        /// Trace with steps A and B: the constructor's cursor goes to Call A. A's fail exit goes to
        /// a NotTestableSubfunction return and A's pass exit goes to Call B. B's fail exit goes to
        /// a return, and B's pass exit goes to the final return. With no detection steps, the
        /// cursor goes straight to a single return.
        /// </summary>
        public static DASHSubfunction CreateFromProcedure(DASHConverter converter, DiagnosticProcedure procedure)
        {
            DASHSubfunction subfunction = new DASHSubfunction(procedure, converter, converter.GetNextPrefix(), out PathNode subfunctionNextNodePath);
            foreach (DiagnosticStep childStep in procedure.DetectionSteps)
            {
                // GetOrAddForStep may give null, for instance for a step it cannot turn into a
                // subfunction. Such steps get no call shape and the chain skips them.
                DASHSubfunction child = converter.LocalSubfunctions.GetOrAddForStep(childStep);
                if (child == null)
                    continue;

                child.Parent = subfunction;
                subfunction.Children.Add(child);
                // Post-increment: the call shape takes the current ID and the counter moves on for
                // the next shape.
                SubFunctionShape callShape = new SubFunctionShape(child.FunctionName, string.Empty, subfunction.NextID++);
                subfunctionNextNodePath.NextNodeID = callShape.Name;
                subfunction.Shapes.Add(callShape);
                // A failing child ends this subfunction at once, so each call's fail exit gets its
                // own return shape.
                callShape.GetEnumeratedSplitsForType(PathType.FailPath).NextNodeID = subfunction.Shapes.AddReturn(ReturnValue.NotTestableSubfunction);
                // The cursor moves to the pass exit, so the next call, or the final return after
                // the loop, chains from there.
                subfunctionNextNodePath = callShape.GetEnumeratedSplitsForType(PathType.PassPath);
            }
            subfunctionNextNodePath.NextNodeID = subfunction.Shapes.AddReturn(ReturnValue.NotTestableSubfunction);
            return subfunction;
        }

        /// <summary>
        /// Builds a subfunction from a test step. It returns null when the converter or step is
        /// null, the step does not run a test, the test is missing, or the shape-type attribute is
        /// missing or cannot be parsed; the last two cases also show an error dialog. A step that
        /// is not omitted and has a main shape gets that shape wired; otherwise the post-step
        /// actions and fail steps are linked straight from the cursor.
        /// </summary>
        public static DASHSubfunction CreateFromStep(DASHConverter converter, DiagnosticStep step)
        {
            if (converter == null) return null;
            if (step == null) return null;
            if (step.Execution.ExecutionKind != ExecutionType.Test) return null;
            TestExecution testExec = step.Execution as TestExecution;
            Test test = testExec.Test;
            if (test == null) return null;

            string nextPrefix = converter.GetNextPrefix();
            PathNode nextNodePath;
            // The shape type is read from the test attribute that the converter names in
            // TestShapeTypeAttribute.
            Attr typeAttr = test.Attributes.FindByName(converter.TestShapeTypeAttribute);
            if (typeAttr == null)
            {
                // Shows an error dialog built from resource strings and gives up when the test
                // lacks the shape-type attribute.
                MessageBox.Show(StringResolver.GetString(159258), StringResolver.GetString(159285), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
            TestShapeType shapeType = TestShapeType.NotSpecified;
            if (!TestShapeTypeClass.TryParse(typeAttr.ToString(), out shapeType))
            {
                // Error dialog whose message is formatted with the test name, shown when the
                // attribute value is not a known shape type.
                MessageBox.Show(string.Format(StringResolver.GetString(159667), test.Name), StringResolver.GetString(159285), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
            DASHSubfunction subfunction = new DASHSubfunction(test, shapeType, converter, nextPrefix, out nextNodePath);

            DASHPathActionCollection executePathActions;
            DASHShape executeTestShape = null;
            // BuildShapes first appends the pre-step action shapes at the cursor and moves the
            // cursor. It returns the main shape without adding it, so it is attached on the next
            // lines.
            subfunction.BuildShapes(out executeTestShape, out executePathActions, ref nextNodePath);
            if (!step.IsOmitted && executeTestShape != null)
            {
                nextNodePath.NextNodeID = executeTestShape.Name;
                subfunction.Shapes.Add(executeTestShape);
                switch (shapeType)
                {
                    // BITEntry: only the fail exit is wired, and only the first fail step is
                    // followed; it ends in a Pass return.
                    case TestShapeType.BITEntry:
                        if (step.NextFailSteps.Count > 0)
                        {
                            DiagnosticStep firstStep = step.NextFailSteps[0].GetDiagnosticStep();
                            nextNodePath = executeTestShape.GetEnumeratedSplitsForType(PathType.FailPath);
                            DASHShapeCollection failPathActions = executePathActions.FindShape(PathType.FailPath, 0);
                            // AddAll appends the action shapes after the cursor, advances the ID
                            // counter and leaves the cursor on the last appended shape's exit.
                            subfunction.Shapes.AddAll(failPathActions, ref subfunction._nextID, ref nextNodePath);
                            subfunction.ProcessDiagnosticStepForAmbiguityUpdates(firstStep, ref nextNodePath, ReturnValue.Pass);
                        }
                        break;
                    case TestShapeType.UserDecision:
                    case TestShapeType.DataDecision:
                    case TestShapeType.IBITDecision:
                    case TestShapeType.ScriptDecision:
                        if (step.NextFailSteps.Count > 0)
                        {
                            DiagnosticStep failStep = step.NextFailSteps[0].GetDiagnosticStep();
                            nextNodePath = executeTestShape.GetEnumeratedSplitsForType(PathType.FailPath);
                            DASHShapeCollection failPathActions = executePathActions.FindShape(PathType.FailPath, 0);
                            subfunction.Shapes.AddAll(failPathActions, ref subfunction._nextID, ref nextNodePath);
                            subfunction.ProcessDiagnosticStepForAmbiguityUpdates(failStep, ref nextNodePath, ReturnValue.Pass);
                        }
                        // Always have the Pass path be a path action.
                        nextNodePath = executeTestShape.GetEnumeratedSplitsForType(PathType.PassPath);
                        DASHShapeCollection passPathActions = executePathActions.FindShape(PathType.PassPath, 0);
                        subfunction.Shapes.AddAll(passPathActions, ref subfunction._nextID, ref nextNodePath);
                        nextNodePath.NextNodeID = subfunction.Shapes.AddReturn(ReturnValue.Abort);
                        break;
                }
                return subfunction;
            }

            // Fallback for an omitted step or a test type with no main shape. Post-step actions
            // are loaded again from the attribute, and Load may give null, so each use below
            // checks for it.
            executePathActions = DASHPathActionCollection.Load(GetAttributeStringValue(test, converter.PostStepActionsAttribute), converter);
            // A single fail step is followed straight from the current cursor, after any fail-path
            // actions; the path ends in NotTestableSubfunction returns.
            if (step.NextFailSteps.Count == 1)
            {
                if (executePathActions != null)
                {
                    DASHShapeCollection failPathActions = executePathActions.FindShape(PathType.FailPath, 0);
                    subfunction.Shapes.AddAll(failPathActions, ref subfunction._nextID, ref nextNodePath);
                }
                subfunction.ProcessDiagnosticStepForAmbiguityUpdates(step.NextFailSteps[0].GetDiagnosticStep(), ref nextNodePath, ReturnValue.NotTestableSubfunction);
            }
            else if (step.NextFailSteps.Count > 1)
            {
                // Multiple outcome test. Create a path for each outcome.
                string decisionSwitchName = string.Empty;
                // The switch shape takes the next shape ID, and the counter moves on.
                DecisionSwitchShape decisionPoint = new DecisionSwitchShape(decisionSwitchName, subfunction._nextID++);
                int failStepsCount = step.NextFailSteps.Count;
                for (int failStepsIdx = 0; failStepsIdx < failStepsCount; failStepsIdx++)
                {
                    AbstractStep failStep = step.NextFailSteps[failStepsIdx];
                    nextNodePath = PathDecision.Parse('_', failStep.PriorStepOutcomeID, string.Empty);
                    decisionPoint.AddPathDecision((PathDecision)nextNodePath);
                    if (executePathActions != null)
                    {
                        DASHShapeCollection failPathActions = executePathActions.FindShape(PathType.DecisionSwitchPath, failStepsIdx + 1);
                        subfunction.Shapes.AddAll(failPathActions, ref subfunction._nextID, ref nextNodePath);
                    }
                    subfunction.ProcessDiagnosticStepForAmbiguityUpdates(failStep.GetDiagnosticStep(), ref nextNodePath, ReturnValue.NotTestableSubfunction);
                }
            }
            return subfunction;
        }

        /// <summary>
        /// Appends the shapes for one diagnostic step at the cursor. AmbiguityUpdates adds its
        /// shapes first and moves the cursor. The step's execution kind then decides the rest: a
        /// test becomes a call to a child subfunction whose exits are followed recursively with the
        /// same returnType; a procedure is registered with the converter; a maintenance procedure
        /// adds an informational statement.
        /// </summary>
        private void ProcessDiagnosticStepForAmbiguityUpdates(DiagnosticStep step, ref PathNode nextNodePath, ReturnValue returnType)
        {
            AmbiguityUpdates ambiguityUpdatess = new AmbiguityUpdates(Converter);
            DASHSubfunction divergentFunction = this;
            DiagnosticStep divergentStep = step;
            // The cursor is passed by reference, so the shapes added here come before anything the
            // switch below attaches.
            ambiguityUpdatess.BuildAmbiguityShape(divergentFunction, divergentStep, ref nextNodePath);

            switch (step.Execution.ExecutionKind)
            {
                case ExecutionType.Test:
                    Test test = (step.Execution as TestExecution).Test;
                    if (test == null) return;
                    // A null child ends processing here, so no call shape is added.
                    DASHSubfunction childSubfunction = Converter.LocalSubfunctions.GetOrAddForStep(step);
                    if (childSubfunction == null) return;
                    childSubfunction.Parent = this;
                    Children.Add(childSubfunction);
                    // The call shape takes the next ID and refers to the child by its
                    // FunctionName.
                    SubFunctionShape callShape = new SubFunctionShape(childSubfunction.FunctionName, string.Empty, NextID++);
                    // The cursor can be null here, so every write through it below checks for that
                    // first.
                    if (nextNodePath != null)
                        nextNodePath.NextNodeID = callShape.Name;
                    Shapes.Add(callShape);
                    TestShapeType testShapeType = childSubfunction.TestType;

                    switch (testShapeType)
                    {
                        // Child types not listed below return with only the call shape attached.
                        default:
                            return;
                        case TestShapeType.BITEntry:
                            // BITEntry child: the fail exit leads into the first fail step,
                            // handled by a recursive call with the same returnType.
                            if (step.NextFailSteps.Count > 0)
                            {
                                DiagnosticStep failStep = step.NextFailSteps[0].GetDiagnosticStep();
                                nextNodePath = callShape.GetEnumeratedSplitsForType(PathType.FailPath);
                                ProcessDiagnosticStepForAmbiguityUpdates(failStep, ref nextNodePath, returnType);
                            }
                            else
                            {
                                if (nextNodePath != null)
                                    nextNodePath.NextNodeID = Shapes.AddReturn(returnType);
                            }
                            return;
                        case TestShapeType.UserDecision:
                        case TestShapeType.DataDecision:
                        case TestShapeType.IBITDecision:
                        case TestShapeType.ScriptDecision:
                            // Decision child: the fail exit follows the first fail step and the
                            // pass exit follows the next pass step, each by recursion.
                            if (step.NextFailSteps.Count > 0)
                            {
                                DiagnosticStep failStep = step.NextFailSteps[0].GetDiagnosticStep();
                                nextNodePath = callShape.GetEnumeratedSplitsForType(PathType.FailPath);
                                ProcessDiagnosticStepForAmbiguityUpdates(failStep, ref nextNodePath, returnType);
                            }
                            else
                            {
                                if (nextNodePath != null)
                                    nextNodePath.NextNodeID = Shapes.AddReturn(returnType);
                            }
                            // The cursor is taken again from callShape, because the recursion on
                            // the fail exit has moved it.
                            if (step.NextPassStep != null)
                            {
                                DiagnosticStep passStep = step.NextPassStep.GetDiagnosticStep();
                                nextNodePath = callShape.GetEnumeratedSplitsForType(PathType.PassPath);
                                ProcessDiagnosticStepForAmbiguityUpdates(passStep, ref nextNodePath, returnType);
                            }
                            else
                            {
                                if (nextNodePath != null)
                                    nextNodePath.NextNodeID = Shapes.AddReturn(returnType);
                            }
                            return;
                        // DecisionSwitch child: the fail exit ends at once in a returnType return,
                        // without following the fail steps; only the pass step is followed.
                        case TestShapeType.DecisionSwitch:
                            if (step.NextFailSteps.Count > 0)
                            {
                                nextNodePath = callShape.GetEnumeratedSplitsForType(PathType.FailPath);
                                nextNodePath.NextNodeID = Shapes.AddReturn(returnType);
                            }

                            if (step.NextPassStep != null)
                            {
                                DiagnosticStep passStep = step.NextPassStep.GetDiagnosticStep();
                                nextNodePath = callShape.GetEnumeratedSplitsForType(PathType.PassPath);
                                ProcessDiagnosticStepForAmbiguityUpdates(passStep, ref nextNodePath, returnType);
                            }
                            else
                            {
                                if (nextNodePath != null)
                                    nextNodePath.NextNodeID = Shapes.AddReturn(returnType);
                            }
                            return;
                        case TestShapeType.NotSpecified:
                        case TestShapeType.Uncertainty:
                            return;
                    }

                // Procedure step: a procedure subfunction is constructed with a prefix drawn from
                // the converter, and the procedure is registered through AddProcedure. For the
                // Independent detection approach, each detection step is also looked up or added
                // in LocalSubfunctions. It then returns without closing the cursor.
                case ExecutionType.DiagnosticProcedure:
                    DiagnosticProcedure procedure = (step.Execution as DiagnosticProcedureExecution).Procedure;
                    DetectionApproach detectionApproach = procedure.DetectionApproach;
                    new DASHSubfunction(procedure, Converter, Converter.GetNextPrefix(), out PathNode procPathNode);
                    Converter.AddProcedure(procedure);
                    switch (detectionApproach)
                    {
                        case DetectionApproach.Independent:
                            foreach (DiagnosticStep detectionStep in procedure.DetectionSteps)
                                Converter.LocalSubfunctions.GetOrAddForStep(detectionStep);
                            break;
                        default:
                            break;
                    }
                    return;
                // Maintenance step: an informational statement is added only when the design has
                // the maintenance procedure and its repair-instructions attribute is non-empty;
                // otherwise control goes straight to the final return.
                case ExecutionType.MaintenanceProcedure:
                    MaintenanceProcedureExecution maintenanceProcedureExecution = step.Execution as MaintenanceProcedureExecution;
                    MaintenanceProcedure maintenanceProcedure = Converter.Design.FindMaintenanceProcedureByID(maintenanceProcedureExecution.ID);
                    if (maintenanceProcedure == null)
                        break;
                    string repairInstructions = GetAttributeStringValue(maintenanceProcedure, Converter.RepairInstructionsAttribute);
                    if (string.IsNullOrEmpty(repairInstructions))
                        break;
                    InformationalStatementShape shape = new InformationalStatementShape(NextID);
                    // Statement key: spaces are removed from the step name, the result goes
                    // through MakeValidName and is then uppercased. For example, "Check valve"
                    // becomes "Checkvalve" before MakeValidName. The repair instructions become
                    // the statement text.
                    Statement statement = new Statement(step.Name.Replace(" ", string.Empty).MakeValidName('_', '9').ToUpper(), repairInstructions, string.Empty, string.Empty);
                    Converter.LocalStatements.Add(statement);
                    shape.Statement = statement.Key;
                    // Both the Go and Back buttons are shown on the statement screen.
                    shape.Buttons.GoVisible = true;
                    shape.Buttons.BackVisible = true;
                    // AddShape receives both the ID counter and the cursor by reference.
                    Shapes.AddShape(shape, ref _nextID, ref nextNodePath);
                    break;
                default:
                    return;
                case ExecutionType.End:
                    return;
            }

            // Only the maintenance case gets here, because every other case returns. It closes the
            // cursor with a NotTestableSubfunction return.
            if (nextNodePath != null)
                nextNodePath.NextNodeID = Shapes.AddReturn(ReturnValue.NotTestableSubfunction);

        }

        /// <summary>
        /// Makes the pre-step action shapes and the main shape for this subfunction's test type. It
        /// does nothing when the converter or test is missing. Pre-step actions are appended at the
        /// cursor and move it. Post-step actions are only loaded and returned to the caller. The
        /// main shape is returned but not added to Shapes, so the caller links and adds it.
        /// BITEntry, Uncertainty and NotSpecified give no main shape.
        /// </summary>
        public void BuildShapes(out DASHShape shape, out DASHPathActionCollection pathActions, ref PathNode nextNodePath)
        {
            shape = null;
            pathActions = null;
            if (Converter == null || Test == null) return;
            string preStepActions = GetAttributeStringValue(Test, Converter.PreStepActionsAttribute);
            string preAction = string.Empty;
            // The pre-step actions are parsed from the attribute text into shapes, which advance
            // _nextID and the cursor.
            Shapes.ParseActionAttribute(Converter, preStepActions, ref _nextID, ref nextNodePath);
            pathActions = DASHPathActionCollection.Load(GetAttributeStringValue(Test, Converter.PostStepActionsAttribute), Converter);
            TestShapeType outputTestShapeType = TestType;
            switch (outputTestShapeType)
            {
                case TestShapeType.NotSpecified:
                    return;
                case TestShapeType.BITEntry:
                    break;

                case TestShapeType.UserDecision:
                    // UserDecision: the statement is put into the converter's LocalStatements only
                    // when its key is non-empty. The shape refers to the statement by that key.
                    string statementKey = GetAttributeStringValue(Test, Converter.StatementKeyAttribute);
                    string statementText = GetAttributeStringValue(Test, Converter.StatementTextAttribute);
                    string statementImage = GetAttributeStringValue(Test, Converter.StatementImageAttribute);
                    string statementFile = GetAttributeStringValue(Test, Converter.StatementFileAttribute);
                    Statement statement = new Statement(statementKey, statementText, statementImage, statementFile);
                    if (!string.IsNullOrEmpty(statementKey))
                        Converter.LocalStatements.Add(statement);
                    // Boolean attributes are read with bool.TryParse, so only "true" or "false" in
                    // any letter case counts; missing or other values give false.
                    bool backVisible = GetAttributeBooleanValue(Test, Converter.BackVisibleAttribute);
                    // NextID++ and _nextID++ advance the same counter.
                    shape = new UserDecisionShape(statementKey, backVisible, preAction, NextID++);
                    break;

                case TestShapeType.DataDecision:
                    // DataDecision: the test-conditions attribute text is parsed into a
                    // TestConditionCollection for the shape.
                    string testConditionsString = GetAttributeStringValue(Test, Converter.TestConditionsAttribute);
                    TestConditionCollection testConditions = TestConditionCollection.Parse(testConditionsString);
                    shape = new DataDecisionShape(testConditions, preAction, NextID++);
                    break;

                case TestShapeType.Uncertainty:
                    break;

                case TestShapeType.DecisionSwitch:
                    // DecisionSwitch: only multi-outcome tests that belong to a test procedure get
                    // a switch shape; otherwise shape stays null.
                    if (Test.IsMultiOutcomeTest == false)
                        break;
                    TestProcedure parentTestProcedure = Test.Procedure;
                    if (parentTestProcedure == null)
                        return;
                    string decisionSwitchName = preAction;
                    DecisionSwitchShape decisionPoint = new DecisionSwitchShape(decisionSwitchName, _nextID++);

                    shape = decisionPoint;

                    break;

                case TestShapeType.IBITDecision:
                    // IBITDecision: the LRU identity, IBIT ID, parameter XML and status-polling
                    // flag all come from test attributes named by the converter.
                    string lruIdentity = GetAttributeStringValue(Test, Converter.LRUIdentityAttribute);
                    string ibitId = GetAttributeStringValue(Test, Converter.IBITIDAttribute);
                    IBITParameterCollection testParameters = IBITParameterCollection.FromXmlString(GetAttributeStringValue(Test, Converter.ParametersAttribute));
                    bool statusPolling = GetAttributeBooleanValue(Test, Converter.StatusPollingAttribute);
                    shape = new IBITDecisionShape(lruIdentity, ibitId, statusPolling, preAction, testParameters, _nextID++);
                    break;

                case TestShapeType.ScriptDecision:
                    // ScriptDecision: module path, function name and parameter text are passed to
                    // the shape as read from the test attributes.
                    string modulePath = GetAttributeStringValue(Test, Converter.ModulePathAttribute);
                    string function = GetAttributeStringValue(Test, Converter.FunctionAttribute);
                    string parameters = GetAttributeStringValue(Test, Converter.ParametersAttribute);
                    shape = new ScriptDecisionPath(modulePath, function, parameters, preAction, _nextID++);
                    break;
            }
        }

        /// <summary>
        /// Builds a subfunction from a test step without showing dialogs; any missing or
        /// unparseable input gives null. Optional maintenance-mode shapes come first, then pre-step
        /// actions and the main shape. The main shape's exits are wired through post-step actions:
        /// fail ends in Pass, pass in Abort, next in NotTestableSubfunction and phase in Fail. A
        /// decision switch gets one branch per outcome.
        /// </summary>
        public static DASHSubfunction CreateFromTestStep(DASHConverter converter, DiagnosticStep step)
        {
            if (step == null) return null;
            if (step.Execution.ExecutionKind != ExecutionType.Test) return null;
            TestExecution testExec = step.Execution as TestExecution;
            Test test = testExec.Test;
            if (test == null) return null;

            // Create the subfunction from the test.
            if (string.IsNullOrEmpty(converter.TestShapeTypeAttribute)) return null;
            Attr typeAttr = test.Attributes.FindByName(converter.TestShapeTypeAttribute);
            if (typeAttr == null) return null;
            TestShapeType shapeType;
            if (!TestShapeTypeClass.TryParse(typeAttr.ToString(), out shapeType)) return null;
            string nextPrefix = converter.GetNextPrefix();
            PathNode nextNodePath;
            DASHSubfunction subfunction = new DASHSubfunction(test, shapeType, converter, nextPrefix, out nextNodePath);

            string useMaintenanceModeValue = GetAttributeStringValue(test, converter.UseMaintenanceModeAttribute);
            if (!string.IsNullOrEmpty(useMaintenanceModeValue))
            {
                // "true" in any letter case means the converter's own LRU. Any other value is a
                // comma-separated list of LRUs with empty entries dropped, so "A,,B" gives A and
                // B.
                string lruList = (!useMaintenanceModeValue.Equals("true", StringComparison.OrdinalIgnoreCase)) ? useMaintenanceModeValue : converter.LRU;
                string[] lrus = lruList.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                MaintenanceModeShape prevShape = null;
                foreach (string lru in lrus)
                {
                    // Each LRU gets an On shape at the cursor followed by an Off shape. The first
                    // Off shape leads to a NotTestableSubfunction return, and each later Off shape
                    // leads to the previous LRU's Off shape.
                    MaintenanceModeShape modeOnShape = new MaintenanceModeShape(lru, MaintenanceState.On, subfunction._nextID);
                    subfunction.Shapes.AddShape(modeOnShape, ref subfunction._nextID, ref nextNodePath);
                    PathNode nextPath = modeOnShape.GetEnumeratedSplitsForType(PathType.NextPath);
                    MaintenanceModeShape modeOffShape = new MaintenanceModeShape(lru, MaintenanceState.Off, subfunction._nextID);
                    subfunction.Shapes.AddShape(modeOffShape, ref subfunction._nextID, ref nextPath);

                    if (prevShape != null)
                        nextPath.NextNodeID = prevShape.Name;
                    else
                        nextPath.NextNodeID = subfunction.Shapes.AddReturn(ReturnValue.NotTestableSubfunction);

                    prevShape = modeOffShape;
                }
            }

            DASHShape shape = null;
            DASHPathActionCollection pathActions = null;
            subfunction.BuildShapes(out shape, out pathActions, ref nextNodePath);
            // Types with no main shape, such as Uncertainty, return with only the pre-step and
            // maintenance-mode shapes.
            if (shape == null) return subfunction;
            nextNodePath.NextNodeID = shape.Name;
            subfunction.Shapes.Add(shape);
            switch (shapeType)
            {
                // The next and phase exits are wired only when their action sets exist and are
                // non-empty; the fail exit is wired whenever the step has fail steps.
                case TestShapeType.BITEntry:
                    if (step.NextFailSteps.Count > 0)
                    {
                        nextNodePath = shape.GetEnumeratedSplitsForType(PathType.FailPath);
                        DASHShapeCollection childCollection = pathActions.FindShape(PathType.FailPath, 0);
                        subfunction.Shapes.AddAll(childCollection, ref subfunction._nextID, ref nextNodePath);
                        nextNodePath.NextNodeID = subfunction.Shapes.AddReturn(ReturnValue.Pass);
                    }
                    DASHShapeCollection shapeChildCollection = pathActions.FindShape(PathType.NextPath, 0);
                    if (shapeChildCollection != null && shapeChildCollection.Count > 0)
                    {
                        nextNodePath = shape.GetEnumeratedSplitsForType(PathType.NextPath);
                        subfunction.Shapes.AddAll(shapeChildCollection, ref subfunction._nextID, ref nextNodePath);
                        nextNodePath.NextNodeID = subfunction.Shapes.AddReturn(ReturnValue.NotTestableSubfunction);
                    }
                    DASHShapeCollection pathCollection = pathActions.FindShape(PathType.Phase, 0);
                    if (pathCollection != null && pathCollection.Count > 0)
                    {
                        nextNodePath = shape.GetEnumeratedSplitsForType(PathType.Phase);
                        subfunction.Shapes.AddAll(pathCollection, ref subfunction._nextID, ref nextNodePath);
                        nextNodePath.NextNodeID = subfunction.Shapes.AddReturn(ReturnValue.Fail);
                    }
                    return subfunction;
                // Decision tests wire the fail exit when fail steps exist and the pass exit when a
                // pass step exists. Each exit runs its action set and ends in a fixed return, Pass
                // for fail and Abort for pass.
                case TestShapeType.UserDecision:
                case TestShapeType.DataDecision:
                case TestShapeType.IBITDecision:
                case TestShapeType.ScriptDecision:
                    if (step.NextFailSteps.Count > 0)
                    {
                        nextNodePath = shape.GetEnumeratedSplitsForType(PathType.FailPath);
                        DASHShapeCollection childCollection = pathActions.FindShape(PathType.FailPath, 0);
                        subfunction.Shapes.AddAll(childCollection, ref subfunction._nextID, ref nextNodePath);
                        nextNodePath.NextNodeID = subfunction.Shapes.AddReturn(ReturnValue.Pass);
                    }
                    if (step.NextPassStep != null)
                    {
                        nextNodePath = shape.GetEnumeratedSplitsForType(PathType.PassPath);
                        DASHShapeCollection childCollection = pathActions.FindShape(PathType.PassPath, 0);
                        subfunction.Shapes.AddAll(childCollection, ref subfunction._nextID, ref nextNodePath);
                        nextNodePath.NextNodeID = subfunction.Shapes.AddReturn(ReturnValue.Abort);
                    }
                    DASHShapeCollection nextPathCollection = pathActions.FindShape(PathType.NextPath, 0);
                    if (nextPathCollection != null && nextPathCollection.Count > 0)
                    {
                        nextNodePath = shape.GetEnumeratedSplitsForType(PathType.NextPath);
                        subfunction.Shapes.AddAll(nextPathCollection, ref subfunction._nextID, ref nextNodePath);
                        nextNodePath.NextNodeID = subfunction.Shapes.AddReturn(ReturnValue.NotTestableSubfunction);
                    }
                    DASHShapeCollection phasesCollection = pathActions.FindShape(PathType.Phase, 0);
                    if (phasesCollection != null && phasesCollection.Count > 0)
                    {
                        nextNodePath = shape.GetEnumeratedSplitsForType(PathType.Phase);
                        subfunction.Shapes.AddAll(phasesCollection, ref subfunction._nextID, ref nextNodePath);
                        nextNodePath.NextNodeID = subfunction.Shapes.AddReturn(ReturnValue.Fail);
                    }
                    return subfunction;
                // A switch shape exists only for multi-outcome tests, so the check below returns
                // early for other tests. A test without a procedure makes the whole call return
                // null.
                case TestShapeType.DecisionSwitch:
                    if (!test.IsMultiOutcomeTest)
                        return subfunction;

                    TestProcedure parentTestProcedure = test.Procedure;
                    if (parentTestProcedure == null) return null;

                    // stepIdx holds the count and firstIdx runs from 0 up to it. Fail steps with
                    // no matching test fail step or outcome are skipped, but their index still
                    // counts, so fail step N keeps decision-switch action set N + 1.
                    for (int stepIdx = step.NextFailSteps.Count, firstIdx = 0; firstIdx < stepIdx; firstIdx++)
                    {
                        // The diagnostic step is matched to the test's fail steps by ID, and that
                        // fail step's outcome gives the decision's name and description.
                        DiagnosticStep dstep = step.NextFailSteps[firstIdx].GetDiagnosticStep();
                        NextTestStep nextTestStep = testExec.FailSteps.Find(fs => fs.DiagnosticStep_ID == dstep.ID);
                        if (nextTestStep == null) continue;
                        TestOutcome outcome = parentTestProcedure.Outcomes.FindById(nextTestStep.Outcome_ID);
                        if (outcome == null) continue;
                        string testOutcome = outcome.Name;
                        string outcomeDescription = outcome.Description;
                        nextNodePath = PathDecision.Parse('_', testOutcome, outcomeDescription);
                        shape.AddPathDecision((PathDecision)nextNodePath);
                        DASHShapeCollection childCollection = pathActions.FindShape(PathType.DecisionSwitchPath, firstIdx + 1);
                        subfunction.Shapes.AddAll(childCollection, ref subfunction._nextID, ref nextNodePath);
                        // Each outcome branch then follows its diagnostic step recursively, with
                        // Abort as the return type.
                        subfunction.ProcessDiagnosticStepForAmbiguityUpdates(dstep, ref nextNodePath, ReturnValue.Abort);
                    }
                    if (step.NextPassStep != null)
                    {
                        // The pass branch is an empty EQ decision. It uses decision-switch action
                        // set 0, which is why fail step N uses set N + 1.
                        nextNodePath = new PathDecision(string.Empty, string.Empty, DecisionOperator.EQ, string.Empty);
                        shape.AddPathDecision((PathDecision)nextNodePath);
                        DASHShapeCollection childCollection = pathActions.FindShape(PathType.DecisionSwitchPath, 0);
                        subfunction.Shapes.AddAll(childCollection, ref subfunction._nextID, ref nextNodePath);
                        nextNodePath.NextNodeID = subfunction.Shapes.AddReturn(ReturnValue.Abort);
                    }
                    return subfunction;
                // Uncertainty keeps the subfunction as built; NotSpecified and unknown types give
                // null.
                case TestShapeType.Uncertainty:
                    return subfunction;
                case TestShapeType.NotSpecified:
                default:
                    return null;
            }
        }

        /// <summary>
        /// Gives an empty string rather than null when the test or attribute name is missing or the
        /// attribute is absent. Callers can therefore test with string.IsNullOrEmpty or parse the
        /// result without null checks.
        /// </summary>
        private static string GetAttributeStringValue(Test test, string attributeName)
        {
            if (test == null)
                return string.Empty;
            if (string.IsNullOrEmpty(attributeName))
                return string.Empty;
            Attr attr = test.Attributes.FindByName(attributeName);
            if (attr == null)
                return string.Empty;
            return attr.ToString();
        }

        /// <summary>
        /// Same lookup for a fault group; it also returns empty when the group has no attribute
        /// collection.
        /// </summary>
        private static string GetAttributeStringValue(FaultGroup faultGroup, string attributeName)
        {
            if (faultGroup == null || faultGroup.Attributes == null)
                return string.Empty;
            if (string.IsNullOrEmpty(attributeName))
                return string.Empty;
            Attr attr = faultGroup.Attributes.FindByName(attributeName);
            if (attr == null)
                return string.Empty;
            return attr.ToString();
        }

        /// <summary>
        /// Same lookup for a maintenance procedure; used for the repair-instructions attribute.
        /// </summary>
        private static string GetAttributeStringValue(MaintenanceProcedure mproc, string attributeName)
        {
            if (mproc == null || mproc.Attributes == null)
                return string.Empty;
            if (string.IsNullOrEmpty(attributeName))
                return string.Empty;
            Attr attr = mproc.Attributes.FindByName(attributeName);
            if (attr == null)
                return string.Empty;
            return attr.ToString();
        }

        /// <summary>
        /// A missing attribute, an empty value or one that TryParse rejects all give false.
        /// </summary>
        private static bool GetAttributeBooleanValue(Test test, string attributeName)
        {
            bool resultValue;
            if (!Boolean.TryParse(GetAttributeStringValue(test, attributeName), out resultValue))
                return false;
            return resultValue;
        }

        #region IXmlReader Members

        /// <summary>
        /// Handles one XML attribute or element per call and returns true when the name is
        /// recognised. False tells the caller the name belongs to something else. A test type that
        /// cannot be parsed keeps its current value. Shape data goes to the existing _shapes
        /// instance, and reader.Parameters carries this Converter for the shape collection read.
        /// </summary>
        public bool Import(MlReader reader, string elementName)
        {
            if (elementName.Equals(DASHSubfunctionStrings.IdAttribute))
                _testID = reader.ReadInteger(elementName);
            else if (elementName.Equals(DASHSubfunctionStrings.NameAttribute))
                _functionName = reader.ReadStringUnencoded(elementName);
            else if (elementName.Equals(DASHSubfunctionStrings.TestTypeAttribute))
            {
                TestShapeType parsedTestType;
                if (TestShapeTypeClass.TryParse(reader.ReadStringUnencoded(elementName), out parsedTestType))
                    _testType = parsedTestType;
            }
            else if (elementName.Equals(DASHSubfunctionStrings.NextIDAttribute))
                _nextID = reader.ReadInteger(elementName);
            else if (elementName.Equals(DASHSubfunctionStrings.PrefixAttribute))
                _prefix = reader.ReadStringUnencoded(elementName);
            else if (elementName.Equals(DASHSubfunctionStrings.ElementName))
            {
                reader.Parameters = new object[] { this.Converter };
                reader.ReadObjectData<DASHShapeCollection>(_shapes, elementName);
            }
            else if (elementName.Equals(DASHShapeCollectionStrings.ElementName))
                _shapes.ReadShapes(reader, elementName);
            else if (elementName.Equals(DASHSubfunctionStrings.DisplayNameElementName))
                _displayName = reader.ReadStringUnencoded(elementName);
            else
                return false;
            return true;
        }

        /// <summary>
        /// Writes one element with all scalar fields as attributes, then the shapes as nested
        /// content. XmlWriter only accepts attributes before content, so WriteShapes must stay
        /// after the attribute calls.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(DASHSubfunctionStrings.ElementName);
            writer.WriteAttributeString(DASHSubfunctionStrings.DisplayNameAttribute, _displayName);
            writer.WriteAttributeString(DASHSubfunctionStrings.TestTypeAttribute, TestShapeTypeClass.GetShapeStringValue(_testType));
            writer.WriteAttributeString(DASHSubfunctionStrings.NameAttribute, _functionName);
            writer.WriteAttributeString(DASHSubfunctionStrings.NextIDAttribute, _nextID.ToString());
            writer.WriteAttributeString(DASHSubfunctionStrings.PrefixAttribute, _prefix);
            writer.WriteAttributeString(DASHSubfunctionStrings.IdAttribute, _testID.ToString());
            _shapes.WriteShapes(writer, DASHShapeCollectionStrings.ElementName);
            writer.WriteEndElement();
        }

        #endregion

        /// <summary>
        /// Appends the shapes' indented text by delegating to the shape collection with the same
        /// tab count.
        /// </summary>
        public void AppendShapes(StringBuilder builder, int tabs)
        {
            _shapes.AppendIndented(builder, tabs);
        }

        /// <summary>
        /// Copies the ID counter, names, prefix, test ID, test type and Test reference, and clones
        /// each shape one by one. Everything else keeps the parameterless constructor's defaults:
        /// empty display name and original name, no converter or parent, and no children.
        /// </summary>
        public DASHSubfunction Clone()
        {
            DASHSubfunction copy = new DASHSubfunction();
            copy._nextID = this._nextID;
            copy._functionName = this._functionName;
            copy._prefix = this._prefix;
            copy._testID = this._testID;
            copy.Test = this.Test;
            copy._testType = this._testType;
            foreach (DASHShape shape in Shapes)
                copy.Shapes.Add(shape.Clone());
            return copy;
        }
    }
}
