/*
 * Sets up, rebuilds and tears down the state of a troubleshooting session. Every constructor first
 * calls the parameterless Initialize to create empty collections, default customer, unit and
 * technician objects, and the labels. Then each constructor seeds the diagnosis lists, identifiers
 * and start time in its own way. Assigning Design clears and rebuilds the primary, secondary and
 * grouped diagnoses from the design's first strategy and forwards its label changes. Dispose(bool)
 * detaches the session's own handlers and strips subscribers from its events, and the two
 * Initialize overloads set Filename before handing the design to SaveToFile.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Diagnostics.Contracts;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;


using EVRALIX;
using EVRALIX.Common;
using EVRALIX.Project;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Media;
using EVRALIX.Project.References;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Tests.Results;
using EVRALIX.Project.Views;
using EVRALIX.Project.Events;
using EVRALIX.Reports;
using EVRALIX.Serialization;
using EVRALIX.Workbench.ActionLog;
using EVRALIX.Workbench.Configuration;
using EVRALIX.Workbench.Customer;
using EVRALIX.Workbench.Session;
using EVRALIX.Xml;


namespace EVRALIX.Workbench.Session
{
    #region WorkbenchSession

    /// <summary>
    /// CLASS: WorkbenchSession
    /// 
    /// This class takes care of the troubleshooting session for the DesignViewer.
    /// </summary>
    public partial class WorkbenchSession : IXmlReader, IXmlReaderPreProcess, IXmlReaderPostProcessing, IDSISerializer, IDisposable
    {
        public ProjectData Design
        {
            get
            {
                return _design;
            }
            set
            {
                //  If this is a different instance of a design, reset.
                if (Object.ReferenceEquals(_design, value))
                    return;

                // The results collection is rebound first, and UUT is then replaced with a fresh
                // SystemInfo wired to UUT_UnitIDChanged, so the old unit identity does not carry
                // over into the new design.
                _design = value;

                //  Bind the collected results to the new design.
                if (collectedTestResults != null)
                    collectedTestResults.Design = _design;

                UUT = new SystemInfo();
                UUT.UnitIdChanged += UUT_UnitIDChanged;

                // All three lists are emptied before the rebuild; otherwise diagnoses from the
                // previous design would stay mixed in with the new ones.
                PrimaryDiagnoses.Clear();
                SecondaryDiagnoses.Clear();
                Diagnoses.Clear();

                //  Set currently diagnosed failed component back to "starting" failed component
                if (_design != null)
                {
                    if (_design.FirstStrategy != null)
                    {
                        // Each procedure becomes one diagnosis in Diagnoses and, by Level, in
                        // either PrimaryDiagnoses or SecondaryDiagnoses. With a single-procedure
                        // strategy, only the procedure whose ID equals StartDiagnosticProcedure_ID
                        // becomes CurrentMainDiagnosis. Every other procedure, or every procedure
                        // when IsMultipleProcedures is true, calls SetDiagnoses with
                        // PrimaryDiagnoses as it stands at that point in the loop.
                        foreach (DiagnosticProcedure proc in _design.FirstStrategy.DiagnosticProcedures)
                        {
                            DiagnosticProcedureDiagnosis diagnosis = new DiagnosticProcedureDiagnosis(proc, this);
                            Diagnoses.Add(diagnosis);
                            if (proc.Level == ProcedureLevel.Primary)
                                PrimaryDiagnoses.Add(diagnosis);
                            else
                                SecondaryDiagnoses.Add(diagnosis);

                            if (!_design.FirstStrategy.IsMultipleProcedures && proc.ID == _design.FirstStrategy.StartDiagnosticProcedure_ID)
                            {
                                CurrentMainDiagnosis = diagnosis;
                                GroupDiagnoses.LoadDiagnosis(diagnosis);
                            }
                            else
                                GroupDiagnoses.SetDiagnoses(PrimaryDiagnoses);
                        }
                    }

                    // Model and version come from the design only when one is set; a null design
                    // leaves placeholder texts so the unit display is never blank.
                    UUT.Model = _design.Model;
                    UUT.Version = _design.ModelVersion;
                }
                else
                {
                    UUT.Model = "No Project";
                    UUT.UnitID = "No UUT";
                }

                // Labels are reapplied after the rebuild so they reflect the new design, or no
                // design when it is null.
                ApplyDesignLabels();

                // Design reads back _design here. Design colors are then refreshed through
                // ColorLabels_StatusChanged whenever the design's label status changes.
                if (Design != null)
                    Design.ColorLabels.StatusChanged += ColorLabels_StatusChanged;
            }
        }

        private void ColorLabels_StatusChanged(object sender, EventArgs e)
        {
            ApplyDesignColors();
        }

        protected EVRALIX.Project.Diagnostics.SuspectedFailures allSuspectedFailures = new EVRALIX.Project.Diagnostics.SuspectedFailures();

        /// <summary>
        /// Re-raises the unit's own ID change as this session's UnitIDChanged, passing the original
        /// sender through. It does nothing when no handler is attached.
        /// </summary>
        private void UUT_UnitIDChanged(object sender, EventArgs e)
        {
            if (UnitIDChanged != null)
                UnitIDChanged(sender, e);
        }

        /// <summary>
        /// Moves the CalculationCompleted subscription from the old instance to the new one, so
        /// only the current statuses can trigger notifications. OnItemStatusesChanged is raised on
        /// every real change of instance, including a change to null.
        /// </summary>
        public ItemStatuses ItemStatuses
        {
            get
            {
                return _itemStatuses;
            }
            set
            {
                if (Object.ReferenceEquals(_itemStatuses, value))
                    return;

                if (_itemStatuses != null)
                    _itemStatuses.CalculationCompleted -= _itemStatuses_ItemStatusCalculated;

                _itemStatuses = value;
                if (_itemStatuses != null)
                    _itemStatuses.CalculationCompleted += _itemStatuses_ItemStatusCalculated;

                OnItemStatusesChanged(EventArgs.Empty);
            }
        }


        /// <summary>
        /// A completed status calculation is reported the same way as a replaced instance, so
        /// listeners need only one event.
        /// </summary>
        private void _itemStatuses_ItemStatusCalculated(ItemStatuses sender, EventArgs e)
        {
            OnItemStatusesChanged(EventArgs.Empty);
        }

        public DiagnosticMode DiagnosticMode
        {
            get
            {
                return diagnosticMode;
            }
            set
            {
                // Assigning the current mode again raises nothing; only an actual change fires
                // DiagnosticModeChanged.
                if (diagnosticMode != value)
                {
                    diagnosticMode = value;
                    OnDiagnosticModeChanged(new DiagnosticModeChangedArgs(value));
                }
            }
        }


        public bool IsMultipleDiagnosis
        {
            get
            {
                // True only with two or more primary diagnoses; one primary diagnosis plus any
                // number of secondary ones still counts as single.
                return this.PrimaryDiagnoses.Count > 1;
            }
        }

        public double AggregateFailrate_InScope
        {
            get
            {
                // Sources are checked in priority order: a dynamic-procedure design gives 0.0,
                // then the current main diagnosis's in-scope rate, then the whole design's
                // aggregate rate, and finally 0.0 when there is no design. For example, with a
                // non-dynamic design and no current main diagnosis, the design's AggregateFailRate
                // is returned.
                if (Design != null && Design.IsDynamicProcedure)
                    return 0.0;

                if (CurrentMainDiagnosis != null)
                    return CurrentMainDiagnosis.DiagnosticProcedure.AggregateFailRate_InScope;

                if (Design != null)
                    return Design.AggregateFailRate;

                return 0.0;
            }
        }

        public bool IsSessionForWorkbench
        {
            get;
            private set;
        }

        /// <summary>
        /// A parameterless session is always marked as a workbench session and has no start time
        /// yet, shown by DateTime.MinValue.
        /// </summary>
        public WorkbenchSession()
        {
            Initialize();
            IsSessionForWorkbench = true;
            SessionStarted = DateTime.MinValue;
            WorkbenchGuid = new Guid();
            Diagnostic = null;
            DiagnosticStrategy = 0;
            DiagnosticProcedure = 0;
        }

        /// <summary>
        /// Same defaults as the parameterless constructor, except that the caller decides
        /// IsSessionForWorkbench.
        /// </summary>
        public WorkbenchSession(bool isSessionForWorkbench)
        {
            Initialize();
            SessionStarted = DateTime.MinValue;
            WorkbenchGuid = new Guid();
            Diagnostic = null;
            DiagnosticStrategy = 0;
            DiagnosticProcedure = 0;
            IsSessionForWorkbench = isSessionForWorkbench;
        }

        /// <summary>
        /// Runs first in every constructor, so _design is still unset when ApplyDesignLabels runs
        /// here. ItemStatuses is assigned through its property, so the CalculationCompleted handler
        /// is attached and OnItemStatusesChanged is raised from inside construction. SuspendUpdates
        /// is left true at the end.
        /// </summary>
        private void Initialize()
        {
            RootPath = "";
            Filename = "";
            TextEncoding = WorkbenchEncoding.Default;
            _configuration = WorkbenchConfiguration.Default();
            SuspectViews = new SuspectViewCollection();
            collectedTestResults = new TestResultsCollection();
            selectedTest = null;

            PrimaryDiagnoses = new List<DiagnosticProcedureDiagnosis>();
            SecondaryDiagnoses = new List<DiagnosticProcedureDiagnosis>();
            GroupDiagnoses = new ProcedureDiagnosisCollection();
            Diagnoses =  new List<DiagnosticProcedureDiagnosis>();

            ItemStatuses = new ItemStatuses();
            IsGroupedStatus = true;
            Customer = new CustomerInfo();
            UUT = new SystemInfo();
            Technician = new Technician();
            ActionLog = new SessionActionCollection();
            InitializeLabels();
            ApplyDesignLabels();
            _dynamicDummySequence = new List<AbstractStep>();
            DisplayNeedsUpdate = false;
            SuspendUpdates = true;
        }

        /// <summary>
        /// Returns the newest failing result posted by the bench, or null if the collection holds
        /// none. Results posted some other way are skipped. On equal PostedOn times the one met
        /// first is kept, because only a strictly later time replaces it.
        /// </summary>
        public TestResults LatestFailedResults()
        {
            TestResults bestResult = null;
            foreach (TestResults testResults in this.CollectedTestResults)
            {
                if (testResults.ResultBy != ResultBy.Bench)
                    continue;

                if (testResults.Results.HasFailure &&
                   (bestResult == null ||
                    testResults.PostedOn > bestResult.PostedOn))
                {
                    bestResult = testResults;
                }
            }
            return bestResult;
        }


        /// <summary>
        /// Starts a session around one procedure: it becomes the only entry in Diagnoses, the
        /// CurrentMainDiagnosis and the loaded group, and it joins the primary or secondary list
        /// according to its Level. A null procedure leaves all diagnosis lists empty.
        /// </summary>
        public WorkbenchSession(WorkbenchDiagnostic diagnostic, DiagnosticProcedure procedure, bool isSessionForWorkbench)
        {
            Initialize();
            IsSessionForWorkbench = isSessionForWorkbench;
            Diagnostic = diagnostic;

            if (procedure != null)
            {
                DiagnosticProcedureDiagnosis procedureDiagnosis =
                    new DiagnosticProcedureDiagnosis(procedure, this);

                Diagnoses.Add(procedureDiagnosis);

                if (procedure.Level == ProcedureLevel.Primary)
                {
                    // The membership check compares procedures by reference, so the same procedure
                    // is never listed twice at its level.
                    bool found = false;
                    foreach (DiagnosticProcedureDiagnosis proc in PrimaryDiagnoses)
                    {
                        if (proc.Procedure == procedure)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                        PrimaryDiagnoses.Add(procedureDiagnosis);
                }
                else
                {
                    bool found = false;
                    foreach (DiagnosticProcedureDiagnosis proc in SecondaryDiagnoses)
                    {
                        if (proc.Procedure == procedure)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                        SecondaryDiagnoses.Add(procedureDiagnosis);
                }

                CurrentMainDiagnosis = procedureDiagnosis;
                GroupDiagnoses.LoadDiagnosis(procedureDiagnosis);
            }

            // If the technician cannot be built from the current user, the error is logged and the
            // default Technician from Initialize stays, so construction still completes.
            try
            {
                this.Technician = Technician.CreateFromCurrentUser();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            SessionStarted = DateTime.Now;
        }

        /// <summary>
        /// Restores a session from explicit parts instead of building diagnoses. diagnostic,
        /// procedure and procedure.ParentStrategy are dereferenced, so none may be null. The
        /// diagnosis lists stay empty, and IsSessionForWorkbench keeps its default of false.
        /// </summary>
        public WorkbenchSession(WorkbenchDiagnostic diagnostic, DiagnosticProcedure procedure,
            SystemInfo uut,
            Technician tech,
            CustomerInfo customer)
        {
            Initialize();
            DiagnosticProcedure = procedure.ID;
            UUT = uut;
            DiagnosticStrategy = procedure.ParentStrategy.ID;
            Technician = tech;
            Customer = customer;
            SessionStarted = DateTime.Now;
            Diagnostic = diagnostic;
            WorkbenchGuid = diagnostic.Guid;
            DiagnosticName = diagnostic.Name;
        }

        #region IDisposable Members

        public void Dispose()
        {
        }

        /// <summary>
        /// Does nothing when disposing is false. Otherwise it removes this session's own handlers
        /// first, from the unit and the configuration. It then strips every subscriber from the
        /// session's events, and detaches from the design's labels last.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
                return;

            UUT.UnitIdChanged -= UUT_UnitIDChanged;

            if (_configuration != null)
                _configuration.CurrentAppliedRightsChanged -= _configuration_CurrentAppliedRightsChanged;
            if (CurrentMainDiagnosis != null)
                CurrentMainDiagnosis = null;
            // Clearing ItemStatuses goes through its setter, which detaches CalculationCompleted
            // and raises one last change notification. This happens while subscribers are still
            // attached, because the handler lists are only emptied below.
            if (ItemStatuses != null)
                ItemStatuses = null;

            // Each block copies a backing delegate's invocation list and removes each entry
            // through the event accessor named in the loop. This way outside objects are no longer
            // reachable from this session's events.
            if (CurrentAppliedRightsChanged != null)
            {
                Delegate[] list = CurrentAppliedRightsChanged.GetInvocationList();
                for (int i = 0; i < list.Length; i++)
                {
                    EventHandler eventHandler = (EventHandler)list[i];
                    this.AppliedRightsChanged -= eventHandler;
                }
            }

            if (GuidedSessionStateChanged != null)
            {
                Delegate[] list = GuidedSessionStateChanged.GetInvocationList();
                for (int i = 0; i < list.Length; i++)
                {
                    EventHandler eventHandler = (EventHandler)list[i];
                    this.GuidedSessionStateChange -= eventHandler;
                }
            }

            if (CurrentStepChanged != null)
            {
                Delegate[] list = CurrentStepChanged.GetInvocationList();
                for (int i = 0; i < list.Length; i++)
                {
                    EventHandler eventHandler = (EventHandler)list[i];
                    this.StepChanged -= eventHandler;
                }
            }

            if (ViewModeChanged != null)
            {
                Delegate[] list = ViewModeChanged.GetInvocationList();
                for (int i = 0; i < list.Length; i++)
                {
                    ViewModeChangedHandler eventHandler = (ViewModeChangedHandler)list[i];
                    this.DesignViewModeChanged -= eventHandler;
                }
            }

            if (UnitIDChanged != null)
            {
                Delegate[] list = UnitIDChanged.GetInvocationList();
                for (int i = 0; i < list.Length; i++)
                {
                    EventHandler eventHandler = (EventHandler)list[i];
                    this.UnitIdChanged -= eventHandler;
                }
            }

            if (ItemStatusesChanged != null)
            {
                Delegate[] list = ItemStatusesChanged.GetInvocationList();
                for (int i = 0; i < list.Length; i++)
                {
                    EventHandler eventHandler = (EventHandler)list[i];
                    this.ItemStatusesChangedEvent -= eventHandler;
                }
            }

            if (CurrentMainDiagnosisChanged != null)
            {
                Delegate[] list = CurrentMainDiagnosisChanged.GetInvocationList();
                for (int i = 0; i < list.Length; i++)
                {
                    EventHandler eventHandler = (EventHandler)list[i];
                    this.CurrentMainDiagnosisChangedEvent -= eventHandler;
                }
            }

            if (DesignViewChanged != null)
            {
                Delegate[] list = DesignViewChanged.GetInvocationList();
                for (int i = 0; i < list.Length; i++)
                {
                    DesignViewChangedHandler eventHandler = (DesignViewChangedHandler)list[i];
                    this.DesignViewChangedEvent -= eventHandler;
                }
            }

            if (DiagnosticModeChanged != null)
            {
                Delegate[] list = DiagnosticModeChanged.GetInvocationList();
                for (int i = 0; i < list.Length; i++)
                {
                    DiagnosticModeChangedHandler eventHandler = (DiagnosticModeChangedHandler)list[i];
                    this.DiagnosticModeChangedEvent -= eventHandler;
                }
            }

            if (SetTestResultMessage != null)
            {
                Delegate[] list = SetTestResultMessage.GetInvocationList();
                for (int i = 0; i < list.Length; i++)
                {
                    SetTestResultMessageEventHandler eventHandler = (SetTestResultMessageEventHandler)list[i];
                    this.SetTestResultMessageEvent -= eventHandler;
                }
            }

            if (SendTroubleshootingCommand != null)
            {
                Delegate[] list = SendTroubleshootingCommand.GetInvocationList();
                for (int i = 0; i < list.Length; i++)
                {
                    SendTroubleshootingCommandMessageEventHandler eventHandler = (SendTroubleshootingCommandMessageEventHandler)list[i];
                    this.SendTroubleshootingCommandEvent -= eventHandler;
                }
            }

            if (SuspectedConnectionsUpdated != null)
            {
                Delegate[] list = SuspectedConnectionsUpdated.GetInvocationList();
                for (int i = 0; i < list.Length; i++)
                {
                    EventHandler eventHandler = (EventHandler)list[i];
                    this.SuspectedConnectionsUpdatedEvent -= eventHandler;
                }
            }


            // The design's label status event is subscribed in the Design setter, so it is
            // released here to stop the design from keeping this session alive.
            if (Design != null)
                Design.ColorLabels.StatusChanged -= ColorLabels_StatusChanged;
        }

        #endregion

        #region File I/O Methods

        /// <summary>
        /// Sets the file name of the session and passes the design on to SaveToFile.
        /// </summary>
        /// <param name="FileName">Design File</param>
        /// <param name="isDownload">Is this a design downloaded from the server?</param>
        /// <param name="createAttachments">Create attachments to this session?</param>
        /// <param name="design">Design</param>
        public void Initialize(string FileName, bool isDownload, bool createAttachments, ProjectData design)
        {
            // Filename must be set before SaveToFile runs, because the save is handed only the
            // flags and the design, not the name.
            Filename = FileName;
            SaveToFile(isDownload, createAttachments, design);
        }

        /// <summary>
        /// Sets the file name of the session from the given uri and passes the design on to SaveToFile.
        /// </summary>
        /// <param name="uri">Design File</param>
        /// <param name="isDownload">Is this a design downloaded from the server?</param>
        /// <param name="createAttachments">Create attachments to this session?</param>
        /// <param name="design">Design</param>
        public void Initialize(System.Uri uri, bool isDownload, bool createAttachments, ProjectData design)
        {
            Filename = System.IO.Path.GetFileName(uri.LocalPath);
            SaveToFile(isDownload, createAttachments, design);
        }

        #endregion
    }
    #endregion
}
