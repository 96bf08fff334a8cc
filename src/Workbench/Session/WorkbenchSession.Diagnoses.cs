/*
 * Tracks which diagnosis, step and view mode a workbench session is on, and passes each change
 * down the chain. Setting Diagnostic resets the customer and technician and copies the design. For
 * dynamic-procedure designs it also rebuilds PrimaryDiagnoses. The current main diagnosis decides
 * SelectedDiagnosis, which decides CurrentStep, which decides how the design is drawn, and each
 * level raises its own change event. Event subscriptions move with the main and selected
 * diagnosis, so only the current ones can push updates. The exclusiveSelect flag makes the public
 * setters ignore writes while ApplyDiagnosisSelection applies a main diagnosis and its selection
 * together.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using EVRALIX.Xml;
using EVRALIX.Serialization;
using EVRALIX.Project;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Design;
using EVRALIX.Project.Tests;   
using EVRALIX.Project.Events;
using EVRALIX.Project.Tests.Results;

using EVRALIX.Workbench.Customer; 
using EVRALIX.Workbench.ActionLog; 

namespace EVRALIX.Workbench.Session
{
	public partial class WorkbenchSession : IXmlReader
	{
         #region Public members

		/// <summary>
		/// A dynamic-procedure design takes precedence, so its scope name is returned even when a
		/// main diagnosis is set; the string resource is used only when neither applies.
		/// </summary>
		public string ScopeName
		{
			get
			{
				DiagnosticProcedureDiagnosis diagnosis = CurrentMainDiagnosis;
				
				if(Design != null && Design.IsDynamicProcedure == true)
				{
					return Design.DynamicProcedure.ScopeName;
				}
				else if (diagnosis != null)
				{
					return diagnosis.DiagnosticProcedure.ScopeName;
				}
				else
				{
					return Resources.StringTable.AENS1_Data;
				}
			}
		}

		public SessionActionCollection ActionLog
		{
		    get; 
            set;
		}

		/// <summary>
		/// Model, ModelVersion and UnitID read and write through to UUT, and each setter skips the
		/// assignment when the value is unchanged.
		/// </summary>
		public string Model
		{
			get { return UUT.Model; }
			set
			{
				if (UUT.Model != value)
				{
					UUT.Model = value;
				}
			}
		}

		public string ModelVersion
		{
			get { return UUT.Version; }
			set
			{
				if (UUT.Version != value)
				{
					UUT.Version = value;
				}
			}
		}

		public string UnitID
		{
			get { return UUT.UnitID; }
			set
			{
				if (UUT.UnitID != value)
				{
					UUT.UnitID = value;
				}
			}
		}

        #region Diagnoses

        /// <summary>
        /// The setters are private, so these list instances belong to the session;
        /// LoadDynamicReasonerModel clears and refills PrimaryDiagnoses in place rather than
        /// replacing it.
        /// </summary>
        public List<DiagnosticProcedureDiagnosis> Diagnoses { get; private set; }

        public List<DiagnosticProcedureDiagnosis> PrimaryDiagnoses { get; private set; }

	    public List<DiagnosticProcedureDiagnosis> SecondaryDiagnoses { get; private set; }

	    public ProcedureDiagnosisCollection GroupDiagnoses { get; private set; }

		#endregion

		/// <summary>
		/// Assigning the same reference does nothing; otherwise the design is asked to show the new
		/// step and CurrentStepChanged is raised.
		/// </summary>
		public AbstractStep CurrentStep
		{
			get { return _currentStep; }
			set
			{
				if(_currentStep == value)
				{
					return;
				}

                _currentStep = value;

				if (Design != null)
				{
                    Design.ApplyStepAppearance(_currentStep);
				}

				OnCurrentStepChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Unlike the other setters this one has no equality check, so assigning the same test
		/// again still recolors the design and raises DesignViewChanged, but only in Test view
		/// mode.
		/// </summary>
		public Test SelectedTest
		{
			get { return selectedTest; }
			set
			{
                selectedTest = value;

				if(Design != null && viewMode == DesignViewMode.Test)
				{
					Design.SetTestColors(selectedTest);

					OnDesignViewChanged(EventArgs.Empty);
				}
			}
		}

		public DesignViewMode ViewMode
		{
			get { return viewMode; }
			set
			{
				if (viewMode == value)
				{
					return;
				}

                // The old mode is saved before it is overwritten, so switching from Test to
                // another mode leaves LastViewMode at Test.
                lastViewMode = viewMode;
                viewMode = value;

				ApplyDesignColors();
				OnViewModeChanged(new ViewModeChangedArgs(value));
			}
		}

		/// <summary>
		/// Writing here changes only the stored value; no colors are applied and no event is
		/// raised.
		/// </summary>
		public DesignViewMode LastViewMode
		{
			get { return lastViewMode; }
			set { lastViewMode = value; }
		}

        #endregion

        #region ResultsCollection

        /// <summary>
        /// Null when no results have been collected yet.
        /// </summary>
        internal TestResults GuidedResults
		{
			get
			{
				return CollectedTestResults == null ? null : CollectedTestResults.CurrentGuidedResults;
			}
		}

		#endregion

	    #region CurrentMainDiagnosis

        /// <summary>
        /// Writes are dropped while exclusiveSelect is set, so handlers cannot override
        /// ApplyDiagnosisSelection midway.
        /// </summary>
        public DiagnosticProcedureDiagnosis CurrentMainDiagnosis
	    {
	        get { return _currentMainDiagnosis; }
            set 
            {
                if (exclusiveSelect)
                {
                    return;
                }

                SetCurrentMainDiagnosis(value);
            }
	    }

        private void SetCurrentMainDiagnosis(DiagnosticProcedureDiagnosis diagnosis)
        {
            if (_currentMainDiagnosis == diagnosis)
            {
                return;
            }

            // The old diagnosis's IDs are reset to -1 and its handler removed before replacement,
            // so it can no longer drive SelectedDiagnosis.
            if (_currentMainDiagnosis != null)
            {
                DiagnosticStrategy = -1;
                DiagnosticProcedure = -1;
                // The getter still returns the old diagnosis here, because the field is replaced
                // only below.
                CurrentMainDiagnosis.SelectedDiagnosisChangedEvent -= CurrentMainDiagnosis_SelectedDiagnosisChanged;
            }

            _currentMainDiagnosis = diagnosis;

            if (Design != null)
            {
                Design.UpdateScopeFlags();
            }

            // In a dynamic design the main diagnosis is selected directly; test marking, ID
            // recording and the subscription are skipped.
            if (Design != null && Design.IsDynamicProcedure == true)
            {
                SelectedDiagnosis = _currentMainDiagnosis;
            }
            else if (_currentMainDiagnosis != null)
            {
                // Used-test marks are cleared, then the detection flag of each testing step is
                // copied onto its test; null steps and non-test executions are skipped.
                _currentMainDiagnosis.DiagnosticProcedure.UnmarkUsedTests();

                foreach (DiagnosticStep step in _currentMainDiagnosis.DiagnosticProcedure.DetectionSteps)
                {
                    if (step != null && step.Execution.ExecutionKind == ExecutionType.Testing)
                    {
                        TestExecution execution = step.Execution as TestExecution;
                        if(execution != null && execution.Test != null)
                        {
                            execution.Test.IsDetectionTest = step.IsDetectionTest;
                        }
                    }
                }                

                DiagnosticStrategy = _currentMainDiagnosis.Procedure.ParentStrategy.ID;
                DiagnosticProcedure = _currentMainDiagnosis.Procedure.ID;

                // Later selection changes inside the main diagnosis then flow into
                // SelectedDiagnosis through the handler below.
                CurrentMainDiagnosis.SelectedDiagnosisChangedEvent += CurrentMainDiagnosis_SelectedDiagnosisChanged;

                if (_currentMainDiagnosis.DiagnosticProcedure.Scope != null)
                {
                    _currentMainDiagnosis.DiagnosticProcedure.Scope.SetScopedProcedure();
                }

                // Automatic mode picks the active independent diagnosis from the compiled results;
                // manual mode keeps whatever selection the main diagnosis already holds.
                if (_currentMainDiagnosis.DiagnosticProcedure.IsIndependentProcedures == true)
                {
                    if (ProcedureSelectionMethod == IndependentProcedureSelection.Automatic)
                    {
                        SelectedDiagnosis = CurrentMainDiagnosis.SelectActiveIndependentDiagnosis(CollectedTestResults.CompiledResults);
                    }
                    else
                    {
                        SelectedDiagnosis = _currentMainDiagnosis.SelectedDiagnosis;
                    }
                }
                else
                {
                    SelectedDiagnosis = _currentMainDiagnosis;
                }
            }
            else
            {
                SelectedDiagnosis = null;
            }

            // Raised after SelectedDiagnosis is updated, so handlers see both values consistent.
            OnCurrentMainDiagnosisChanged(EventArgs.Empty);
        }

        private void CurrentMainDiagnosis_SelectedDiagnosisChanged(object sender, EventArgs e)
        {
            if (CurrentMainDiagnosis != null)
            {
                SelectedDiagnosis = CurrentMainDiagnosis.SelectedDiagnosis;
            }
            else
            {
                SelectedDiagnosis = null;
            }
        }

        #endregion

        #region SelectedDiagnosis

        public AbstractDiagnosis SelectedDiagnosis
	    {
	        get { return _selectedDiagnosis; }
            set
            {
                if (exclusiveSelect)
                {
                    return;
                }

                SetSelectedDiagnosis(value);
            }
	    }

        /// <summary>
        /// Moves the StepChanged subscription to the new diagnosis, raises
        /// SelectedDiagnosisChanged, then syncs CurrentStep and the design colors, so handlers of
        /// that event still see the previous step.
        /// </summary>
        private void SetSelectedDiagnosis(AbstractDiagnosis diagnosis)
        {
            if (_selectedDiagnosis == diagnosis)
            {
                return;
            }

            if (_selectedDiagnosis != null)
            {
                _selectedDiagnosis.StepChanged -= _selectedDiagnosis_CurrentStepChanged;
            }

            _selectedDiagnosis = diagnosis;

            if (_selectedDiagnosis != null)
            {
                _selectedDiagnosis.StepChanged += _selectedDiagnosis_CurrentStepChanged;
            }

            OnSelectedDiagnosisChanged(EventArgs.Empty);

            // A null selection clears the current step as well.
            CurrentStep = _selectedDiagnosis != null ? _selectedDiagnosis.CurrentStep : null;
            ApplyDesignColors();
        }
		#endregion

        #region ApplyDiagnosisSelection

        /// <summary>
        /// Applies a diagnosis and its selection as one operation. While exclusiveSelect is set,
        /// the public CurrentMainDiagnosis and SelectedDiagnosis setters do nothing, so event
        /// handlers reacting to the intermediate changes cannot override the result. When the
        /// applied diagnosis is null, the selection is cleared to null.
        /// </summary>
        public void ApplyDiagnosisSelection(DiagnosticProcedureDiagnosis diagnosis)
        {
            exclusiveSelect = true;

            // Stays null in manual independent mode, so the selection is cleared there;
            // SetCurrentMainDiagnosis instead keeps the main diagnosis's own selection. With
            // Design null the condition fails and the main diagnosis itself is selected.
            AbstractDiagnosis selected = null;
            SetCurrentMainDiagnosis(diagnosis);
            if (_currentMainDiagnosis != null)
            {
                if (Design != null && Design.IsDynamicProcedure == false && _currentMainDiagnosis.DiagnosticProcedure.IsIndependentProcedures == true)
                {
                    if (ProcedureSelectionMethod == IndependentProcedureSelection.Automatic)
                    {
                        selected = _currentMainDiagnosis.SelectActiveIndependentDiagnosis(CollectedTestResults.CompiledResults);
                    }
                }
                else
                {
                    selected = _currentMainDiagnosis;
                }
            }

            SetSelectedDiagnosis(selected);

            exclusiveSelect = false;
        }

	    #endregion

		#region FirstDiagnosis

		/// <summary>
		/// Matches by reference against the design's first procedure and returns the first hit;
		/// null when there is no design or no primary matches.
		/// </summary>
		public DiagnosticProcedureDiagnosis FirstDiagnosis
		{
			get
			{
				if (Design != null)
				{
					DiagnosticProcedure firstProcedure = Design.FirstProcedure;

					foreach (DiagnosticProcedureDiagnosis primary in PrimaryDiagnoses)
					{
						if (primary.DiagnosticProcedure == firstProcedure)
						{
							return primary;
						}
					}
				}

				return null;
			}
		}

		#endregion

		#region CurrentStepChangedHandler

		/// <summary>
		/// The event arguments are ignored; the step is reread from the selected diagnosis.
		/// </summary>
		private void _selectedDiagnosis_CurrentStepChanged(object sender, CurrentStepChangedArgs e)
		{
			CurrentStep = _selectedDiagnosis.CurrentStep;
		}

		#endregion

		#region ProcedureSelectionMethod

        /// <summary>
        /// Read only when a main diagnosis is set or applied; changing it later does not reselect.
        /// </summary>
        public IndependentProcedureSelection ProcedureSelectionMethod { get; set; }

		#endregion

		#region Diagnostic

		/// <summary>
		/// Assigning the same diagnostic does nothing. Any other assignment, including null,
		/// replaces Customer and Technician with new instances and copies the GUID, name and design
		/// (or empty values), before the dynamic model is loaded.
		/// </summary>
		public WorkbenchDiagnostic Diagnostic
		{
			get { return _diagnostic; }
			set
			{
				if (_diagnostic == value)
				{
					return;
				}

				_diagnostic = value;

				Customer = new CustomerInfo();

                if (_diagnostic != null)
                {
	                WorkbenchGuid = _diagnostic.Guid;
                    DiagnosticName = _diagnostic.Name;
                    Design = _diagnostic.Design;
                }
				else
				{
					DiagnosticName = string.Empty;
					WorkbenchGuid = Guid.Empty;
                    Design = null;
                }

				Technician = new Technician();
				
                LoadDynamicReasonerModel();
			}
		}

        /// <summary>
        /// Runs only for designs that are dynamic procedures. Because PrimaryDiagnoses is cleared
        /// first, FirstDiagnosis finds no match and returns null, so the main diagnosis is cleared.
        /// Then the diagnosed and isolated flags are reset and one diagnosis for the dynamic
        /// procedure is added.
        /// </summary>
        private void LoadDynamicReasonerModel()
        {
            if (_diagnostic == null || _diagnostic.Design == null || _diagnostic.Design.IsDynamicProcedure == false)
            {
                return;
            }

            PrimaryDiagnoses.Clear();
            SetCurrentMainDiagnosis(FirstDiagnosis);

            _isFullyDiagnosed = false;
            _isFullyIsolated = false;

	        // The design field was set from the diagnostic just before this call in the Diagnostic
	        // setter.
	        PrimaryDiagnoses.Add( new DiagnosticProcedureDiagnosis(_design.DynamicProcedure, this));
		}

		#endregion
	}
}
