using System;
using System.Collections.Generic;
using System.Linq;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Tests.Results;
using EVRALIX.Project.Events;

namespace EVRALIX.Project.Diagnostics
{
    /// <summary>
    /// Represents the collection of Diagnosis contained within a DiagnosticProcedureDiagnosis
    /// </summary>
    public class ProcedureDiagnosisCollection : IEnumerable<AbstractDiagnosis>
    {
        #region Events
        /// <summary>
        /// Event handler for CurrentStepChanged
        /// </summary>
        private EventHandler CurrentStepChanged;
        /// <summary>
        /// Event handler for SelectedDiagnosisChanged
        /// </summary>
        private EventHandler SelectedDiagnosisChanged;
        /// <summary>
        /// Event handler for TestResultsApplied
        /// </summary>
        private EventHandler TestResultsApplied;

        /// <summary>
        /// Occurs when the current step changes
        /// </summary>
        public event EventHandler CurrentStepChangedEvent
        {
            add { CurrentStepChanged += value; }
            remove { CurrentStepChanged -= value; }
        }

        /// <summary>
        /// Occurs when the selected diagnosis changes
        /// </summary>
        public event EventHandler SelectedDiagnosisChangedEvent
        {
            add { SelectedDiagnosisChanged += value; }
            remove { SelectedDiagnosisChanged -= value; }
        }

        /// <summary>
        /// Occurs when test results have been applied
        /// </summary>
        public event EventHandler TestResultsAppliedEvent
        {
            add { TestResultsApplied += value; }
            remove { TestResultsApplied -= value; }
        }

        #region Delegate Methods
        /// <summary>
        /// Raises the CurrentStepChanged event
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnCurrentStepChanged(EventArgs e)
        {
            // The null check skips raising when there are no subscribers.
            if (CurrentStepChanged != null)
            {
                CurrentStepChanged(this, e);
            }
        }
        /// <summary>
        /// Raises the SelectedDiagnosisChanged event
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnSelectedDiagnosisChanged(EventArgs e)
        {
            if (SelectedDiagnosisChanged != null)
            {
                SelectedDiagnosisChanged(this, e);
            }
        }
        /// <summary>
        /// Raises the TestResultsApplied event
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnTestResultsApplied(EventArgs e)
        {
            if (TestResultsApplied != null)
            {
                TestResultsApplied(this, e);
            }
        }
        #endregion
        #endregion

        #region Fields
        List<AbstractDiagnosis> _list;

        AbstractDiagnosis _selectedDiagnosis;

        AbstractStep _currentStep;
        #endregion

        #region Properties
        /// <summary>
        /// Gets the SuspectedFailures collection that were in-progress for this collection
        /// </summary>
        public SuspectedFailures GroupSuspectedFailures { get; private set; }

        /// <summary>
        /// Gets the ItemStatuses collection that were associated with the SuspectedFailures when the collection was in-progresss
        /// </summary>
        public ItemStatuses GroupItemStatuses { get; private set; }

        /// <summary>
        /// Gets the Diagnosis that is currently selected
        /// </summary>
        public AbstractDiagnosis SelectedDiagnosis
        {
            get
            {
                return _selectedDiagnosis;
            }
        }

        /// <summary>
        /// Gets the SuspectedFailures object for the selected diagnosis
        /// </summary>
        public SuspectedFailures SelectedSuspectedFailures { get; private set; }

        /// <summary>
        /// Gets the ItemStatuses object for the selected diagnosis
        /// </summary>
        public ItemStatuses SelectedItemStatuses { get; private set; }

        /// <summary>
        /// Gets or sets the current step for the scope of the Diagnosis list
        /// </summary>
        public AbstractStep CurrentStep
        {
            get
            {
                return _currentStep;
            }
            set
            {
                // Assigning the same step is ignored so CurrentStepChanged fires only on a real
                // change; equality is by reference unless AbstractStep overrides ==.
                if (_currentStep == value)
                {
                    return;
                }

                _currentStep = value;
                OnCurrentStepChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets or sets whether or not the Diagnosis.CurrentStep should automatically be updated as the Values are applied to SeverityAssignments at each step
        /// </summary>
        public bool AutoSelectDiagnosis
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets whether or not to group the resultant suspects across all the children failures. The default is true.
        /// </summary>
        public bool IsGroupedSuspects
        {
            get;
            set;
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ProcedureDiagnosisCollection"/> class
        /// </summary>
        public ProcedureDiagnosisCollection()
        {
            _list = new List<AbstractDiagnosis>();
            GroupItemStatuses = new ItemStatuses();
            GroupSuspectedFailures = new SuspectedFailures();
            SelectedItemStatuses = new ItemStatuses();
            SelectedSuspectedFailures = new SuspectedFailures();
            _currentStep = null;
            _selectedDiagnosis = null;

            // Both flags default to true for a new collection.
            AutoSelectDiagnosis = true;

            IsGroupedSuspects = true;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Clears the list and resets all flags
        /// </summary>
        private void ClearList()
        {
            SetSelectedDiagnosis(null);

            foreach (AbstractDiagnosis diagnosis in _list)
            {
                diagnosis.ParentList = null;
            }

            _list.Clear();
            ClearSuspectsAndStatus();
        }

        private void ClearSuspectsAndStatus()
        {
            GroupItemStatuses.ClearStatuses();
            GroupSuspectedFailures.Reset();
            SelectedItemStatuses.ClearStatuses();
            SelectedSuspectedFailures.Reset();
        }

        /// <summary>
        /// Initializes the Diagnostis Collection from a list of DiagnosticProcedureDiagnosis
        /// </summary>
        /// <param name="list"></param>
        public void SetDiagnoses(List<DiagnosticProcedureDiagnosis> list)
        {
            // The list is cleared before the null check, so passing null empties the collection
            // and resets all suspects and statuses.
            ClearList();

            if (list == null) { return; }

            foreach (DiagnosticProcedureDiagnosis d in list)
            {
                AddDiagnosis(d);
            }
        }

        /// <summary>
        /// Initializes the Diagnostis Collection from a DiagnosticProcedureDiagnosis
        /// </summary>
        /// <param name="diagnosis"></param>
        public void LoadDiagnosis(DiagnosticProcedureDiagnosis diagnosis)
        {
            // A null diagnosis likewise leaves an empty collection with cleared suspects and
            // statuses.
            ClearList();

            if (diagnosis == null) { return; }

            // Independent procedures are added one per sub-diagnosis and none is selected here; a
            // single procedure is added whole and becomes the selection at once.
            if (diagnosis.DiagnosticProcedure.IsIndependentProcedures)
            {
                //add each one independently
                foreach (IndependentProcedureDiagnosis i in diagnosis.IndependentDiagnosis)
                {
                    AddDiagnosis(i);
                }
            }
            else
            {
                AddDiagnosis(diagnosis);

                SetSelectedDiagnosis(diagnosis);
            }
        }

        private void AddDiagnosis(AbstractDiagnosis diagnosis)
        {
            // ParentList is set before the diagnosis is merged so it points back to this
            // collection; ClearList detaches it again before the list is emptied.
            diagnosis.ParentList = this;

            //add the suspects and statuses at this step
            GroupItemStatuses.NotifyChildCalculated(diagnosis.ItemStatuses);
            GroupSuspectedFailures.CopyFrom(diagnosis.SuspectedFailures);

            _list.Add(diagnosis);
        }

        private void AutoSelectGroupProcedure(TestResults results)
        {
            // If no diagnosis qualifies beyond the first, the first in list order is still
            // selected; an empty list leaves the selection unchanged.
            AbstractDiagnosis toSelect = null;

            if (_list.Count <= 0)
            {
                return;
            }

            ChildStep childProcedure = null;

            double avg = 0;

            ProjectData project = null;

            //of the diagnosis', select the one whose procedure step has the most test results associated at it
            foreach (AbstractDiagnosis d in _list)
            {
                //set the project as needed
                if (project == null)
                {
                    // The design is taken from the first diagnosis and reused for every candidate,
                    // so all diagnoses are scored against the same project.
                    project = d.Procedure.ParentStrategy.Design;
                }

                //set the initial one
                if (toSelect == null || childProcedure == null)
                {
                    toSelect = d;
                    childProcedure = d.CurrentStep as ChildStep;

                    if (childProcedure != null)
                    {
                        childProcedure.AccumulateFailProbability(results, project, ref avg);
                    }
                }
                else if (d.CurrentStep != null && d.CurrentStep.Execution.type != StepType.Procedure && childProcedure.Execution.type == StepType.Procedure
                       && d.CurrentStep != null && d.CurrentStep.Execution.type != StepType.Procedure)
                {
                    toSelect = d;
                    childProcedure = d.CurrentStep as ChildStep;

                    if (childProcedure != null)
                    {
                        childProcedure.AccumulateFailProbability(results, project, ref avg);
                    }
                }
                else if (d.CurrentStep != null && d.CurrentStep.Execution.type != StepType.Procedure)
                {
                    ChildStep candidate = d.CurrentStep as ChildStep;

                    // Only test and repair steps compete on fail probability; other non-procedure
                    // steps never displace the current choice.
                    if (candidate.Execution.type == StepType.Test || candidate.Execution.type == StepType.Repair)
                    {
                        double tempAvg = 0;

                        if (candidate != null)
                        {
                            candidate.AccumulateFailProbability(results, project, ref tempAvg);
                        }

                        //compare the averages and update the select of needed
                        if (tempAvg > avg)
                        {
                            toSelect = d;
                            childProcedure = d.CurrentStep as ChildStep;
                            avg = tempAvg;
                        }
                    }
                }
            }

            //set selected
            SetSelectedDiagnosis(toSelect);
        }

        internal void SetSelectedDiagnosis(AbstractDiagnosis diagnosis)
        {
            // Reselecting the same diagnosis returns early, so no handler is attached twice and no
            // change event is raised.
            if (_selectedDiagnosis == diagnosis)
            {
                return;
            }

            //remove the event
            if (_selectedDiagnosis != null)
            {
                _selectedDiagnosis.StepChanged -= SelectedDiagnosis_CurrentStepChanged;
            }

            _selectedDiagnosis = diagnosis;

            if (_selectedDiagnosis != null)
            {
                _selectedDiagnosis.StepChanged += SelectedDiagnosis_CurrentStepChanged;
            }

            // Listeners see the new SelectedDiagnosis before CurrentStep is updated, so
            // CurrentStepChanged fires second, and only if the step differs.
            OnSelectedDiagnosisChanged(EventArgs.Empty);

            //update the current step
            CurrentStep = _selectedDiagnosis != null ? _selectedDiagnosis.CurrentStep : null;
        }

        private void SelectedDiagnosis_CurrentStepChanged(object sender, CurrentStepChangedArgs e)
        {
            // Runs only while a diagnosis is selected, since the handler is attached solely to the
            // selected diagnosis.
            CurrentStep = _selectedDiagnosis.CurrentStep;
        }
        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Returns the list's own enumerator, so changing the collection during enumeration throws.
        /// </summary>
        public IEnumerator<AbstractDiagnosis> GetDiagnosisEnumerator()
        {
            return _list.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        IEnumerator<AbstractDiagnosis> IEnumerable<AbstractDiagnosis>.GetEnumerator()
        {
            return _list.GetEnumerator();
        }
        #endregion
    }

    /// <summary>
    /// UI extensions for the ProcedureLevel enumeration
    /// </summary>
    static class ProcedureLevelExtensions
    {
        /// <summary>
        /// Gets the string description of the ProcedureLevel (This is different than the typical StringValueAttrivbute since we need multiple words)
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        public static string GetStringValue(this ProcedureLevel level)
        {
            // Looks up the enum field by its name; a value with no named member gives no field to
            // read.
            System.Reflection.FieldInfo fi = level.GetType().GetField(level.ToString());

            EVRALIX.Enums.StringValueAttribute[] attributes =
                (EVRALIX.Enums.StringValueAttribute[])fi.GetCustomAttributes(typeof(EVRALIX.Enums.StringValueAttribute),
                false);

            // Only the first StringValue attribute is used; a member without one yields an empty
            // string.
            if (attributes != null && attributes.Length > 0)
            {
                return attributes[0].Value;
            }

            return "";
        }
    }
}
