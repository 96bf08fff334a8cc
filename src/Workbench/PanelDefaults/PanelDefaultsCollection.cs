/*
 * Creates one instance of each of the eleven panel-defaults types, exposes them as typed
 * properties and by enumeration, and folds a change in any of them into one collection-level flag.
 * A member raising StateChanged sets UpdateRequired, whose setter then raises the collection's own
 * StateChanged. UpdatePanels resets the collection flag and calls ClearUpdateRequired on each
 * member. Dispose detaches handlers in both directions and disposes every member, so the
 * collection owns the instances it created.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace EVRALIX.Workbench.PanelDefaults
{
    public class PanelDefaultsCollection : IEnumerable<AbstractPanelDefaults>, IDisposable
    {
        /// <summary>
        /// Raised on every assignment to UpdateRequired, even when the value does not change.
        /// </summary>
        public event EventHandler StateChanged;
        /// <summary>
        /// Filled once in the constructor and never changed afterward; it holds the same instances
        /// as the typed properties.
        /// </summary>
        private List<AbstractPanelDefaults> _list;
        private bool _updateRequired;

        public ActionLogDefaults ActionLogDefaults { get; private set; }
        public DiagnosticFlowDiagramDefaults DiagnosticFlowDiagramDefaults { get; private set; }
        public GuidedTroubleshootingDefaults GuidedTroubleshootingDefaults { get; private set; }
        public IsolationSequenceDefaults IsolationSequenceDefaults { get; private set; }
        public ObjectPropertiesDefaults ObjectPropertiesDefaults { get; private set; }
        public ReferenceDocumentsDefaults ReferenceDocumentsDefaults { get; private set; }
        public ResolutionHistoryDefaults ResolutionHistoryDefaults { get; private set; }
        public SuspectedConnectionsDefaults SuspectedConnectionDefaults { get; private set; }
        public SuspectListDefaults SuspectListDefaults { get; private set; }
        public TestResultsDefaults TestResultsDefaults { get; private set; }
        public TicketsDefaults TicketDefaults { get; private set; }

        public bool UpdateRequired
        {
            get
            {
                return _updateRequired;
            }
            // Notifies on each set, so repeated member changes each reach listeners even though
            // the flag stays true.
            set
            {
                _updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }

        public void UpdatePanels()
        {
            // Writes the field, not the property, so resetting the flag raises no StateChanged of
            // its own.
            _updateRequired = false;
            foreach (AbstractPanelDefaults defaults in _list)
            {
                defaults.ClearUpdateRequired();
            }
        }

        /// <summary>
        /// The order of the Add calls fixes the enumeration order, starting with the action log and
        /// ending with the tickets defaults.
        /// </summary>
        public PanelDefaultsCollection()
        {
            _list = new List<AbstractPanelDefaults>();

            _updateRequired = false;

            this.ActionLogDefaults = new ActionLogDefaults();
            _list.Add(this.ActionLogDefaults);

            this.DiagnosticFlowDiagramDefaults = new DiagnosticFlowDiagramDefaults();
            _list.Add(this.DiagnosticFlowDiagramDefaults);

            this.GuidedTroubleshootingDefaults = new GuidedTroubleshootingDefaults();
            _list.Add(this.GuidedTroubleshootingDefaults);

            this.IsolationSequenceDefaults = new IsolationSequenceDefaults();
            _list.Add(this.IsolationSequenceDefaults);

            this.ObjectPropertiesDefaults = new ObjectPropertiesDefaults();
            _list.Add(this.ObjectPropertiesDefaults);

            this.ReferenceDocumentsDefaults = new ReferenceDocumentsDefaults();
            _list.Add(this.ReferenceDocumentsDefaults);

            this.ResolutionHistoryDefaults = new ResolutionHistoryDefaults();
            _list.Add(this.ResolutionHistoryDefaults);

            this.SuspectedConnectionDefaults = new SuspectedConnectionsDefaults();
            _list.Add(this.SuspectedConnectionDefaults);

            this.SuspectListDefaults = new SuspectListDefaults();
            _list.Add(this.SuspectListDefaults);

            this.TestResultsDefaults = new TestResultsDefaults();
            _list.Add(this.TestResultsDefaults);

            this.TicketDefaults = new TicketsDefaults();
            _list.Add(this.TicketDefaults);

            // Subscribing only after all eleven members exist routes any later member change to
            // UpdateRequired = true.
            foreach (var item in _list)
            {
                item.StateChanged += Object_UpdateStateChanged;
            }
        }

        private void Object_UpdateStateChanged(object sender, EventArgs e)
        {
            this.UpdateRequired = true;
        }

        private void OnUpdateStateChanged(EventArgs e)
        {
            // Skips raising when nobody has subscribed.
            if (this.StateChanged != null) this.StateChanged(this, e);
        }

        public IEnumerator<AbstractPanelDefaults> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #region IDisposable Support
        /// <summary>
        /// Makes a second Dispose call do nothing.
        /// </summary>
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    foreach (AbstractPanelDefaults defaults in _list)
                    {
                        if (this.StateChanged != null)
                        {
                            // The invocation list is an array snapshot, so subscribers can be
                            // removed one at a time while it is walked.
                            Delegate[] handlers = this.StateChanged.GetInvocationList();

                            for (int i = 0; i < handlers.Length; i++)
                            {
                                this.StateChanged -= (EventHandler)handlers[i];
                            }
                        }

                        // Unhooking before disposing keeps the member's events from reaching this
                        // collection during or after its disposal.
                        defaults.StateChanged -= Object_UpdateStateChanged;
                        defaults.Dispose();
                    }
                }

                // Also set when disposing is false, in which case the members are left untouched.
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            // Tells the runtime no finalization is needed once cleanup has run explicitly.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
