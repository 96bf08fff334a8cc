/*
 * Holds the state of one workbench session, including the configuration, design, diagnosis,
 * current step, view mode, item statuses and collected test results, and publishes changes through
 * events. Each event is backed by a private delegate field that subscribers never touch directly.
 * Its add and remove accessors update that field through compare-and-swap helpers, so concurrent
 * subscription needs no lock. The On and Raise methods read the field once and invoke whatever
 * invocation list it holds at that moment.
 */
using EVRALIX.Common;
using EVRALIX.Controls.GridView;
using EVRALIX.DataConverters.DASH;
using EVRALIX.Project;
using EVRALIX.Project.Design;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Events;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Tests.Results;
using EVRALIX.Serialization;
using EVRALIX.Workbench;
using EVRALIX.Workbench.Configuration;
using EVRALIX.Xml;
using System;
using System.Collections.Generic;
using System.Threading;

namespace EVRALIX.Workbench.Session
{
    public partial class WorkbenchSession : IXmlReader, IXmlReaderPreProcess, IXmlReaderPostProcessing, IDSISerializer, IDisposable
    {
        /// <summary>
        /// Backing delegate fields for the events below; each is null while it has no subscribers,
        /// and the raise methods use that to skip invocation.
        /// </summary>
        private EventHandler CurrentAppliedRightsChanged;
        private EventHandler GuidedSessionStateChanged;
        private EventHandler CurrentStepChanged;
        private ViewModeChangedHandler ViewModeChanged;
        private EventHandler UnitIDChanged;
        private EventHandler TestResultsChanged;
        private EventHandler ItemStatusesChanged;
        private EventHandler CurrentMainDiagnosisChanged;
        private DesignViewChangedHandler DesignViewChanged;
        private DiagnosticModeChangedHandler DiagnosticModeChanged;
        private EventHandler SuspectsCalculated;
        private EventHandler SuspectedConnectionsUpdated;
        private EventHandler SelectedDiagnosisChanged;
        private SetTestResultMessageEventHandler SetTestResultMessage;
        private SendTroubleshootingCommandMessageEventHandler SendTroubleshootingCommand;
        private EventHandler CanUndoChanged;

        private WorkbenchConfiguration _configuration;

        private DiagnosticProcedureDiagnosis _currentMainDiagnosis;

        private GuidedSessionState _guidedSessionState;

        private DesignViewMode lastViewMode;
        private DesignViewMode viewMode;

        private AbstractStep _currentStep;

        private string _model;

        private int _diagnosticStrategy;

        private TestResultsCollection collectedTestResults;

        private Test selectedTest;

        private AbstractDiagnosis _selectedDiagnosis;
        private bool exclusiveSelect;

        private WorkbenchDiagnostic _diagnostic;

        private ProjectData _design;

        private ItemStatuses _itemStatuses;
        private DiagnosticMode diagnosticMode;

        private const int RecentFileCount = 4;

        public const string DEFAULT_STATE = "Default";

        private bool loadOnlyGuid;

        private bool _isFullyIsolated;

        private bool _isFullyDiagnosed;

        private bool _canUndoDynamic;

        public bool IsAvailable;

        private bool _isGroupedStatus;

        private List<AbstractStep> _dynamicDummySequence;

        /// <summary>
        /// Adds a subscriber without locking: it combines the observed list with the new delegate,
        /// then publishes only if the field still holds the observed list. If another thread
        /// changed the field meanwhile, CompareExchange returns that newer value and the loop
        /// retries against it. With field null and value H, Delegate.Combine returns H alone, so
        /// the field becomes H.
        /// </summary>
        private static void AddHandler<T>(ref T field, T value) where T : class
        {
            T current = field;
            T previous;
            do
            {
                previous = current;
                T combined = Delegate.Combine(previous as Delegate, value as Delegate) as T;
                current = Interlocked.CompareExchange(ref field, combined, previous);
            }
            while (!ReferenceEquals(current, previous));
        }

        /// <summary>
        /// Mirror of AddHandler for unsubscribing. Delegate.Remove drops the last occurrence of
        /// value from the list. If value is not subscribed, the same list comes back and the
        /// exchange stores it unchanged. Removing the only subscriber yields null, returning the
        /// field to its empty state.
        /// </summary>
        private static void RemoveHandler<T>(ref T field, T value) where T : class
        {
            T current = field;
            T previous;
            do
            {
                previous = current;
                T reduced = Delegate.Remove(previous as Delegate, value as Delegate) as T;
                current = Interlocked.CompareExchange(ref field, reduced, previous);
            }
            while (!ReferenceEquals(current, previous));
        }

        /// <summary>
        /// Public event name differs from its backing field; both accessors route through the
        /// lock-free helpers.
        /// </summary>
        public event EventHandler AppliedRightsChanged
        {
            add { AddHandler(ref CurrentAppliedRightsChanged, value); }
            remove { RemoveHandler(ref CurrentAppliedRightsChanged, value); }
        }

        protected virtual void OnCurrentAppliedRightsChanged(object sender, EventArgs e)
        {
            // The null-conditional reads the field once, so a concurrent removal that sets it to
            // null cannot cause a NullReferenceException between the check and the call. This
            // method forwards the caller's sender instead of using this.
            CurrentAppliedRightsChanged?.Invoke(sender, e);
        }

        public event EventHandler GuidedSessionStateChange
        {
            add { AddHandler(ref GuidedSessionStateChanged, value); }
            remove { RemoveHandler(ref GuidedSessionStateChanged, value); }
        }

        /// <summary>
        /// Unlike OnCurrentAppliedRightsChanged, the sender is always this session.
        /// </summary>
        protected virtual void OnGuidedSessionStateChange(EventArgs e)
        {
            GuidedSessionStateChanged?.Invoke(this, e);
        }

        public event EventHandler StepChanged
        {
            add { AddHandler(ref CurrentStepChanged, value); }
            remove { RemoveHandler(ref CurrentStepChanged, value); }
        }

        protected virtual void OnCurrentStepChanged(EventArgs e)
        {
            CurrentStepChanged?.Invoke(this, e);
        }

        public event ViewModeChangedHandler DesignViewModeChanged
        {
            add { AddHandler(ref ViewModeChanged, value); }
            remove { RemoveHandler(ref ViewModeChanged, value); }
        }

        /// <summary>
        /// Private, so only this class can raise view-mode notifications.
        /// </summary>
        private void OnViewModeChanged(ViewModeChangedArgs e)
        {
            ViewModeChanged?.Invoke(this, e);
        }

        public event EventHandler UnitIdChanged
        {
            add { AddHandler(ref UnitIDChanged, value); }
            remove { RemoveHandler(ref UnitIDChanged, value); }
        }

        public event EventHandler TestResultsUpdated
        {
            add { AddHandler(ref TestResultsChanged, value); }
            remove { RemoveHandler(ref TestResultsChanged, value); }
        }

        /// <summary>
        /// Public, so code outside the session can announce test-result updates; the sender is
        /// still this session.
        /// </summary>
        public void RaiseTestResultsChanged(EventArgs e)
        {
            TestResultsChanged?.Invoke(this, e);
        }
    }
}
