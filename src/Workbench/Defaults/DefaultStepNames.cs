using System;
using System.Xml;

using EVRALIX.Project;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Types;
using EVRALIX.Project.Maintenance;
using EVRALIX.Xml;

namespace EVRALIX.Workbench.Defaults
{
	/// <summary>
	/// Holds the editable naming templates for diagnostic steps and titles, fills in their macros,
	/// and reads and writes them as XML under the parent's defaults.
	/// </summary>
	public class DefaultStepNames : IXmlReader, IDisposable
	{
		public event EventHandler StateChanged;
		/// <summary>
		/// Raised on every assignment to UpdateRequired, including when it is set to the value it
		/// already has.
		/// </summary>
		private void OnUpdateStateChanged(EventArgs e)
		{
			if (this.StateChanged != null)
			{
				this.StateChanged.Invoke(this, e);
			}
		}

        internal string _testStepName;
		public string TestStepName
		{
			get { return _testStepName; }
			set
			{
				// The update flag is only raised when the text actually changes; the same pattern
				// is used by every template property below.
				if (_testStepName != value)
				{
					_testStepName = value;
					this.UpdateRequired = true;
				}
			}
		}
        internal string _faultGroupStepName;
		public string FaultGroupStepName
		{
			get { return _faultGroupStepName; }
			set
			{
				if (_faultGroupStepName != value)
				{
					_faultGroupStepName = value;
					this.UpdateRequired = true;
				}
			}
		}
        internal string _diagnosticProcedureStepName;
		public string DiagnosticProcedureStepName
		{
			get { return _diagnosticProcedureStepName; }
			set
			{
				if (_diagnosticProcedureStepName != value)
				{
					_diagnosticProcedureStepName = value;
					this.UpdateRequired = true;
				}
			}
		}

        internal string _singleOutcomeTestTitle;
		public string SingleOutcomeTestTitle
		{
			get { return _singleOutcomeTestTitle; }
			set
			{
				if (_singleOutcomeTestTitle != value)
				{
					_singleOutcomeTestTitle = value;
					this.UpdateRequired = true;
				}
			}
		}
        internal string _multipleOutcomeTestTitle;
		public string MultipleOutcomeTestTitle
		{
			get { return _multipleOutcomeTestTitle; }
			set
			{
				if (_multipleOutcomeTestTitle != value)
				{
					_multipleOutcomeTestTitle = value;
					this.UpdateRequired = true;
				}
			}
		}
        internal string _diagnosticProcedureTitle;
		public string DiagnosticProcedureTitle
		{
			get { return _diagnosticProcedureTitle; }
			set
			{
				if (_diagnosticProcedureTitle != value)
				{
					_diagnosticProcedureTitle = value;
					this.UpdateRequired = true;
				}
			}
		}
        internal string _faultGroupTitle;
		public string FaultGroupTitle
		{
			get { return _faultGroupTitle; }
			set
			{
				if (_faultGroupTitle != value)
				{
					_faultGroupTitle = value;
					this.UpdateRequired = true;
				}
			}
		}
        internal string _noFaultsFoundTitle;
		public string NoFaultsFoundTitle
		{
			get { return _noFaultsFoundTitle; }
			set
			{
				if (_noFaultsFoundTitle != value)
				{
					_noFaultsFoundTitle = value;
					this.UpdateRequired = true;
				}
			}
		}

        private bool _updateRequired;
		public bool UpdateRequired
		{
			get { return _updateRequired; }
			set
			{
				_updateRequired = value;
				this.OnUpdateStateChanged(EventArgs.Empty);
			}
		}
		/// <summary>
		/// Clears the flag without raising StateChanged, unlike setting UpdateRequired to false.
		/// </summary>
		public void ClearUpdateRequired()
		{
			_updateRequired = false;
		}
		public DiagnosticDefaults Parent
		{
			get;
			private set;
		}

		public DefaultStepNames(DiagnosticDefaults diagnosticDefaults)
		{
			// Fields are assigned directly so building the defaults neither marks an update nor
			// raises StateChanged.
			this.Initialize();
			this.Parent = diagnosticDefaults;
		}
        private void Initialize()
		{
            _testStepName = "Run {?NAME?} test {?DESCRIPTION?} with {?NUMBER-OF-FAILED-STEPS?} fault steps";
            _diagnosticProcedureStepName = "Run {?NAME?} diagnostic procedure {?DESCRIPTION?}.";
            _multipleOutcomeTestTitle = "Multiple Outcome Tests";
            _faultGroupStepName = "Run {?NAME?} fault group {?DESCRIPTION?}.";
            _singleOutcomeTestTitle = "Single Outcome Tests";
            _diagnosticProcedureTitle = "Diagnostics";
            _noFaultsFoundTitle = "No Faults Found";
            _faultGroupTitle = "Perform {?NAME?} fault group {?DESCRIPTION?}";
		}

		public void Dispose()
		{
			this.ReleaseResources(true);
			GC.SuppressFinalize(this);
		}
		public void ReleaseResources(bool disposing)
        {
            if (disposing)
            {
                if (this.StateChanged != null)
                {
                    #region free managed resources
                    // Every handler is removed so subscribers are no longer held through this
                    // object once it is disposed.
                    Delegate[] handlers = this.StateChanged.GetInvocationList();
                    for ( int index = 0; index < handlers.Length; index++ )
                    {
                        this.StateChanged -= (EventHandler)handlers[index];
                    }
                    #endregion
                }

                #region set managed object references to null
                this._testStepName = null;
                this._faultGroupStepName = null;
                this._multipleOutcomeTestTitle = null;
                this._singleOutcomeTestTitle = null;
                this._faultGroupTitle = null;
                this._noFaultsFoundTitle = null;
                #endregion
                this.Parent = null;
            }
        }

		/// <summary>
		/// Loads a single element by tag name; returns false for tags that are not template tags so
		/// the caller can handle them elsewhere. Loading writes the fields directly, so imported
		/// values do not mark an update.
		/// </summary>
		public bool Import(MlReader reader, string tagName)
		{
            if (tagName == "TestStep")
			{
				_testStepName = reader.LoadString(tagName);
			}
            else if (tagName == "FaultGroup" || tagName == "FaultGroupStepName")
			{
				_faultGroupStepName = reader.LoadString(tagName);
			}
            else if (tagName == "DiagnosticProcedure" || tagName == "DiagnosticProcedureStepName")
			{
				_diagnosticProcedureStepName = reader.LoadString(tagName);
			}
			else if (tagName == "SingleOutcomeTestTitle")
			{
				_singleOutcomeTestTitle = reader.LoadString(tagName);
			}
			else if (tagName == "MultipleOutcomeTestTitle")
			{
				_multipleOutcomeTestTitle = reader.LoadString(tagName);
			}
            else if (tagName == "DiagnosticProcedureTitle")
			{
				_diagnosticProcedureTitle = reader.LoadString(tagName);
			}
			else if (tagName == "FaultGroupTitle")
			{
				_faultGroupTitle = reader.LoadString(tagName);
			}
			else if (tagName == "NoFaultsFoundTitle")
			{
				_noFaultsFoundTitle = reader.LoadString(tagName);
			}
			else
			{
				return false;
			}
			return true;
		}
		public void WriteXml(System.Xml.XmlWriter writer)
		{
			// All templates are written inside one DefaultStepNames element, in a fixed order.
			writer.WriteStartElement("DefaultStepNames");
            XMLWriterHelperMethods.writeString(writer, "TestStep", _testStepName);
            XMLWriterHelperMethods.writeString(writer, "FaultGroupStepName", _faultGroupStepName);
            XMLWriterHelperMethods.writeString(writer, "DiagnosticProcedureStepName", _diagnosticProcedureStepName);
            XMLWriterHelperMethods.writeString(writer, "SingleOutcomeTestTitle", _singleOutcomeTestTitle);
            XMLWriterHelperMethods.writeString(writer, "MultipleOutcomeTestTitle", _multipleOutcomeTestTitle);
            XMLWriterHelperMethods.writeString(writer, "DiagnosticProcedureTitle", _diagnosticProcedureTitle);
            XMLWriterHelperMethods.writeString(writer, "FaultGroupTitle", _faultGroupTitle);
            XMLWriterHelperMethods.writeString(writer, "NoFaultsFoundTitle", _noFaultsFoundTitle);
            writer.WriteEndElement();
		}

        /// <summary>
        /// Gets the name of the step. Replacing any macros that can be replaced. Runs the macro replacing on the value
        /// that is being returned from this method.
        /// </summary>
        /// <param name="abstractStep">The step whoose name to use.</param>
        /// <returns>The name with all macros replaced.</returns>
        public string FormatTestStep(AbstractStep abstractStep)
        {
            int selectedDepth = 0;
            int totalDepth = 0;
            string name = abstractStep.Name;
            AttributeCollection attributes = null;
            if (abstractStep.Execution.ExecutionKind == ExecutionType.Test)
            {
                TestExecution test = (TestExecution)abstractStep.Execution;
                // A test execution without an attached test gives no attributes, and the lookup
                // then runs with null attributes.
                attributes = (test.Test == null) ? null : test.Test.Attributes;
            }
            // The step name is expected to hold the failed-steps macro followed by numbers;
            // removing the macro leaves only the numbers, so a name like the macro plus " 2/5"
            // (with the separator between them) yields "2" and "5".
            string faultCount = name.Replace(DiagnosticDefaults.NUMBEROFFAILEDSTEPS, string.Empty).Trim();
            string[] levels = faultCount.Split(new char[] { DiagnosticDefaults.NUMBEROFFAILEDSTEPSSEPERATOR });
            if (levels.Length > 0)
            {
                // A failed parse leaves selectedDepth at 0, so names without a leading number
                // produce a selected depth of 0 rather than an error.
                Int32.TryParse(levels[0], out selectedDepth);
            }
            if (levels.Length > 1)
            {
                // totalDepth is only set when the separator is present; with a single number such
                // as "3" the selected depth is 3 and the total stays 0.
                Int32.TryParse(levels[1], out totalDepth);
            }

            DiagnosticDefaults.paramvalues[] pv = new DiagnosticDefaults.paramvalues[3]
			{
				new DiagnosticDefaults.paramvalues(DiagnosticDefaults.NUMBEROFFAILEDSTEPS, name),
				new DiagnosticDefaults.paramvalues(DiagnosticDefaults.SELECTEDDEPTH, selectedDepth),
				new DiagnosticDefaults.paramvalues(DiagnosticDefaults.TOTALDEPTH, totalDepth)
			};

            // The macros are substituted first and the result is then adapted for display in
            // Windows Forms controls; changing this order would apply the display formatting to
            // the unexpanded template.
            return Parent.FormatForWindowsControls(Parent.GetFormatedValue(_testStepName, pv, attributes));
        }

        /// <summary>
        /// Gets the name of the step. Replacing any macros that can be replaced. Runs the macro replacing on the value
        /// that is being returned from this method.
        /// </summary>
        /// <param name="abstractStepName">The name of a step.</param>
        /// <param name="attributes">Attribute collection if any.</param>
        /// <returns>The name with all macros replaced.</returns>
        public string FormatTestAttributes(string abstractStepName, AttributeCollection attributes)
        {
            int selectedDepth = 0;
            int totalDepth = 0;
            // This repeats the parsing in FormatTestStep for callers that have only a name and
            // attributes, not a step; both must stay in step if the name layout changes.
            string faultCount = abstractStepName.Replace(DiagnosticDefaults.NUMBEROFFAILEDSTEPS, string.Empty).Trim();
            string[] levels = faultCount.Split(new char[] { DiagnosticDefaults.NUMBEROFFAILEDSTEPSSEPERATOR });
            if (levels.Length > 0)
            {
                Int32.TryParse(levels[0], out selectedDepth);
            }
            if (levels.Length > 1)
            {
                Int32.TryParse(levels[1], out totalDepth);
            }
            DiagnosticDefaults.paramvalues[] pv = new DiagnosticDefaults.paramvalues[3]
			{
			    new DiagnosticDefaults.paramvalues(DiagnosticDefaults.NUMBEROFFAILEDSTEPS, abstractStepName),
				new DiagnosticDefaults.paramvalues(DiagnosticDefaults.SELECTEDDEPTH, selectedDepth),
				new DiagnosticDefaults.paramvalues(DiagnosticDefaults.TOTALDEPTH, totalDepth)
			};
            // This uses the same test step template as FormatTestStep, so both produce the same
            // kind of text.
            return Parent.FormatForWindowsControls(Parent.GetFormatedValue(_testStepName, pv, attributes));
        }

        /// <summary>
        /// Gets the name of the step. Replacing any macros that can be replaced. Runs the macro replacing on the value
        /// that is being returned from this method.
        /// </summary>
        /// <param name="project">The project the maintenance procedure is looked up in.</param>
        /// <param name="abstractStep">The step whoose name to use.</param>
        /// <returns>The name with all macros replaced.</returns>
        public string FormatFaultGroupStep(ProjectData project, AbstractStep abstractStep)
        {
            string name = abstractStep.Name;
            // Both the failed-steps macro and the troubleshooting name are removed so that only a
            // possible numeric first step remains, for example "4" once both markers are gone.
            string faultGroupName = name.Replace(DiagnosticDefaults.NUMBEROFFAILEDSTEPS, string.Empty).Trim().Replace(DiagnosticDefaults.TROUBLESHOOTINGNAME, string.Empty).Trim();
            int firstStep = 0;
            AttributeCollection attributes = null;

            MaintenanceProcedure maintenanceProcedure = null;
            if (abstractStep.Execution.ExecutionKind == ExecutionType.MaintenanceProcedure)
            {
                // The procedure is looked up by the execution's ID; if it is not found, attributes
                // stay null and the description is taken from a null procedure.
                maintenanceProcedure = project.FindMaintenanceProcedureByID(abstractStep.Execution.ID);
                if (maintenanceProcedure != null)
                {
                    attributes = maintenanceProcedure.Attributes;
                }
            }
            //The Fault Group First Step number may not alway's be included in the fault group step name
            //Look to see if it was included otherwise it is left 0.
            Int32.TryParse(faultGroupName, out firstStep);
            DiagnosticDefaults.paramvalues[] pv = new DiagnosticDefaults.paramvalues[3]
			{
				new DiagnosticDefaults.paramvalues(DiagnosticDefaults.MACRO_NAME, name),
				new DiagnosticDefaults.paramvalues(DiagnosticDefaults.MACRO_FIRSTSTEP, firstStep),
				new DiagnosticDefaults.paramvalues(DiagnosticDefaults.MACRO_DESCRIPTION, Parent.GetMaintenanceProcedureDescription(maintenanceProcedure))
			};

            return Parent.FormatForWindowsControls(Parent.GetFormatedValue(_faultGroupStepName, pv, attributes));
        }

        /// <summary>
        /// Gets the name of the step. Replacing any macros that can be replaced. Runs the macro replacing on the value
        /// that is being returned from this method.
        /// </summary>
        /// <param name="project">The project the fault group belongs to.</param>
        /// <param name="faultGroup">The faultGroup whoose name to be used.</param>
        /// <returns>The name with all macros replaced.</returns>
        public string FormatFaultGroup(ProjectData project, FaultGroup faultGroup)
        {
            string name = faultGroup.Name;
            // A fault group shown on its own always starts at step 1, unlike a fault group step
            // whose first step is parsed from its name and defaults to 0.
            long firstStep = 1;
            AttributeCollection attributes = null;
            MaintenanceProcedure maintenanceProcedure = null;
            maintenanceProcedure = faultGroup.AssignedMaintenanceProcedure;
            
            DiagnosticDefaults.paramvalues[] pv = new DiagnosticDefaults.paramvalues[3]
			{
				new DiagnosticDefaults.paramvalues(DiagnosticDefaults.MACRO_FIRSTSTEP, firstStep),
				new DiagnosticDefaults.paramvalues(DiagnosticDefaults.MACRO_NAME, name),
				new DiagnosticDefaults.paramvalues(DiagnosticDefaults.MACRO_DESCRIPTION, Parent.GetMaintenanceProcedureDescription(maintenanceProcedure))
			};

            return Parent.FormatForWindowsControls(Parent.GetFormatedValue(_faultGroupTitle, pv, attributes));
        }

        /// <summary>
        /// The no-faults-found title has no macros and is only adapted for display.
        /// </summary>
        public string FormatNoFaultsFound()
        {
            return Parent.FormatForWindowsControls(_noFaultsFoundTitle);
        }

        /// <summary>
        /// Gets the name of the step. Replacing any macros that can be replaced. Runs the macro replacing on the value
        /// that is being returned from this method.
        /// </summary>
        /// <param name="abstractStep">The step whoose name to use.</param>
        /// <returns>The name with all macros replaced.</returns>
        public string FormatSingleOutcomeStep(AbstractStep abstractStep)
        {
            // The name already has the test step template applied, so this title template wraps a
            // formatted step name rather than the raw one.
            string name = FormatTestStep(abstractStep);
            string description;
            AttributeCollection attributes;

            if (abstractStep.Execution.ExecutionKind == ExecutionType.Test)
            {
                TestExecution test = (TestExecution)abstractStep.Execution;
                // This assumes a test execution always carries a test with details; a null test
                // here throws, unlike FormatTestStep, which tolerates it.
                description = test.Test.TestDetails.Name;
                attributes = test.Test.Attributes;
            }
            else
            {
                description = string.Empty;
                attributes = null;
            }

            DiagnosticDefaults.paramvalues[] pv = new DiagnosticDefaults.paramvalues[2]
			{
				new DiagnosticDefaults.paramvalues(DiagnosticDefaults.MACRO_NAME, name),
				new DiagnosticDefaults.paramvalues(DiagnosticDefaults.MACRO_DESCRIPTION, description)
			};
            return Parent.FormatForWindowsControls(Parent.GetFormatedValue(_singleOutcomeTestTitle, pv, attributes));
        }

        /// <summary>
        /// Gets the name of the step. Replacing any macros that can be replaced. Runs the macro replacing on the value
        /// that is being returned from this method.
        /// </summary>
        /// <param name="abstractStep">The step whoose name to use.</param>
        /// <returns>The name with all macros replaced.</returns>
        public string FormatMultipleOutcomeStep(AbstractStep abstractStep)
        {
            string name = FormatTestStep(abstractStep);
            string description;
            AttributeCollection attributes;
            int numberOfFailSteps = 0;

            if (abstractStep.Execution.ExecutionKind == ExecutionType.Test)
            {
                TestExecution test = abstractStep.Execution as TestExecution;
                description = test.Test.TestDetails.Name;
                attributes = test.Test.Attributes;
                // Only active fail steps are counted, so the outcome count can be lower than the
                // number of fail steps attached to the test.
                numberOfFailSteps = EVRALIX.Workbench.DiagnosticServiceManager.ManufacturingInfo.CountNumberOfActiveTestSteps(test.FailSteps);
            }
            else
            {
                description = string.Empty;
                attributes = null;
            }

            DiagnosticDefaults.paramvalues[] pv = new DiagnosticDefaults.paramvalues[3]
			{
				new DiagnosticDefaults.paramvalues(DiagnosticDefaults.MACRO_NAME, name),
				new DiagnosticDefaults.paramvalues(DiagnosticDefaults.MACRO_DESCRIPTION, description),
				new DiagnosticDefaults.paramvalues(DiagnosticDefaults.MACRO_OUTCOMECOUNT, numberOfFailSteps)
			};
            return Parent.FormatForWindowsControls(Parent.GetFormatedValue(_multipleOutcomeTestTitle, pv, attributes));
        }

        /// <summary>
        /// Gets the name of the test. Replacing any macros that can be replaced. Runs the macro replacing on the value
        /// that is being returned from this method.
        /// </summary>
        /// <param name="test">The test whoose name to use.</param>
        /// <returns>The name with all macros replaced.</returns>
        public string FormatSingleOutcomeTest(Test test)
        {
            // With no step available, the optional test step name stands in for the step name, and
            // the depths parsed from it become whatever numbers it contains, or 0.
            string name = FormatTestAttributes(DiagnosticDefaults.OPTIONALTESTSTEPNAME, test.Attributes);
            string description;
            AttributeCollection attributes;

            description = test.TestDetails.Name;
            attributes = test.Attributes;

            DiagnosticDefaults.paramvalues[] pv = new DiagnosticDefaults.paramvalues[2]
			{
				new DiagnosticDefaults.paramvalues(DiagnosticDefaults.MACRO_NAME, name),
				new DiagnosticDefaults.paramvalues(DiagnosticDefaults.MACRO_DESCRIPTION, description)
			};
            return Parent.FormatForWindowsControls(Parent.GetFormatedValue(_singleOutcomeTestTitle, pv, attributes));
        }

        /// <summary>
        /// Gets the name of the test. Replacing any macros that can be replaced. Runs the macro replacing on the value
        /// that is being returned from this method.
        /// </summary>
        /// <param name="test">The test whoose name to use.</param>
        /// <returns>The name with all macros replaced.</returns>
        public string FormatMultipleOutcomeTest(Test test)
        {
            string name = FormatTestAttributes(DiagnosticDefaults.OPTIONALTESTSTEPNAME, test.Attributes);
            string description;
            AttributeCollection attributes;
            // For a test, the outcome count is the number of outcomes in its procedure, whereas
            // for a step it is the number of active fail steps.
            int outcomes = test.Procedure.Outcomes.InnerList.Count;

            description = test.TestDetails.Name;
            attributes = test.Attributes;

            DiagnosticDefaults.paramvalues[] pv = new DiagnosticDefaults.paramvalues[3]
			{
				new DiagnosticDefaults.paramvalues(DiagnosticDefaults.MACRO_NAME, name),
				new DiagnosticDefaults.paramvalues(DiagnosticDefaults.MACRO_DESCRIPTION, description),
				new DiagnosticDefaults.paramvalues(DiagnosticDefaults.MACRO_OUTCOMECOUNT, outcomes)
			};
            return Parent.FormatForWindowsControls(Parent.GetFormatedValue(_multipleOutcomeTestTitle, pv, attributes));
        }

        /// <summary>
        /// Gets the name of the step. Replacing any macros that can be replaced. Runs the macro replacing on the value
        /// that is being returned from this method.
        /// </summary>
        /// <param name="project">The project the step's test is looked up in.</param>
        /// <param name="abstractStep">The abstractStep whoose name to use.</param>
        /// <returns>The name with all macros replaced.</returns>
        public string FormatProcedureStep(ProjectData project, AbstractStep abstractStep)
        {
            string name = FormatTestStep(abstractStep);
            // Without a project, or when no test matches the step, the formatted step name is used
            // as the test name.
            Test test = (project == null) ? null : project.Tests.FindTestForStep(abstractStep);
            string testName;
            if (test != null)
            {
                // The test's details name is preferred and the test's own name is used only when
                // there are no details.
                testName = (test.TestDetails != null) ? test.TestDetails.Name : test.Name;
            }
            else
            {
                testName = name;
            }
            string testDescription = abstractStep.Description;
            string diagnosticProcedureName;
            string diagnosticProcedureDescription;
            // Procedure name and description are filled only for diagnostic procedure executions;
            // other kinds get empty strings.
            if (abstractStep.Execution.ExecutionKind == ExecutionType.DiagnosticProcedure)
            {
                diagnosticProcedureName = ((DiagnosticProcedureExecution)abstractStep.Execution).Procedure.Name;
                diagnosticProcedureDescription = ((DiagnosticProcedureExecution)abstractStep.Execution).Procedure.Description;
            }
            else
            {
                diagnosticProcedureName = string.Empty;
                diagnosticProcedureDescription = string.Empty;
            }
            // The formatted step name is passed as the step name and the found test's name as the
            // test name.
            return FormatProcedureTitle(name, testName, testDescription, diagnosticProcedureName, diagnosticProcedureDescription);
        }
        /// <summary>
        /// Gets the name of the procedure. Replacing any macros that can be replaced. Runs the macro replacing on the value
        /// that is being returned from this method.
        /// </summary>
        /// <param name="project">The project the procedure belongs to.</param>
        /// <param name="procedure">The procedure whoose name to use.</param>
        /// <returns>The name with all macros replaced.</returns>
        public string FormatDiagnosticProcedure(ProjectData project, DiagnosticProcedure procedure)
        {
            string name = DiagnosticDefaults.OPTIONALTESTSTEPNAME;
            Test test = procedure.Test;
            string testName;
            if (test != null)
            {
                testName = (test.TestDetails != null) ? test.TestDetails.Name : test.Name;
            }
            else
            {
                testName = name;
            }
            string diagnosticProcedureName = procedure.Name;
            string diagnosticProcedureDescription = procedure.Description;
            // With no step, the test name also fills the measure description.
            return FormatProcedureTitle(name, testName, testName, diagnosticProcedureName, diagnosticProcedureDescription);
        }
        /// <summary>
        /// Gets the diagnostic procedure title. Replacing any macros that can be replaced. Runs the macro replacing on the value
        /// that is being returned from this method.
        /// </summary>
        /// <returns>The name with all macros replaced.</returns>
        public string FormatProcedureTitle(string stepName, string testName, string testDescription, string diagnosticName, string diagnosticDescription)
        {
            // The measure macros take the test values and the procedure macros take the diagnostic
            // procedure values; no attributes are passed, so only these five macros are
            // substituted.
            DiagnosticDefaults.paramvalues[] pv = new DiagnosticDefaults.paramvalues[5]
			{
				new DiagnosticDefaults.paramvalues(DiagnosticDefaults.MACRO_MEASURENAME, testName),
				new DiagnosticDefaults.paramvalues(DiagnosticDefaults.MACRO_NAME, stepName),
				new DiagnosticDefaults.paramvalues(DiagnosticDefaults.MACRO_MEASUREDESCRIPTION, testDescription),
				new DiagnosticDefaults.paramvalues(DiagnosticDefaults.MACRO_PROCEDURENAME, diagnosticName),
				new DiagnosticDefaults.paramvalues(DiagnosticDefaults.MACRO_PROCEDUREDESCRIPTION, diagnosticDescription),
			};
            return Parent.FormatForWindowsControls(Parent.GetFormatedValue(_diagnosticProcedureTitle, pv, null));
        }
        /// <summary>
        /// Gets the fault group title of the step. Replacing any macros that can be replaced. Runs the macro replacing on the value
        /// that is being returned from this method.
        /// </summary>
        /// <param name="project">The project the maintenance procedure is looked up in.</param>
        /// <param name="abstractStep">The step whoose name to use.</param>
        /// <returns>The name with all macros replaced.</returns>
        public string FormatFaultGroupTitle(ProjectData project, AbstractStep abstractStep)
        {
            string name = FormatFaultGroupStep(project, abstractStep);
            string faultGroupName = string.Empty;
            AttributeCollection attributes = null;
            MaintenanceProcedure maintenanceProcedure = null;

            // Only maintenance procedure executions supply attributes and a fault group name; for
            // other kinds the name stays empty.
            if (abstractStep.Execution.ExecutionKind == ExecutionType.MaintenanceProcedure)
            {
                maintenanceProcedure = project.FindMaintenanceProcedureByID(abstractStep.Execution.ID);
                if (maintenanceProcedure != null)
                {
                    attributes = maintenanceProcedure.Attributes;
                }
                if (abstractStep.FaultGroup != null)
                {
                    faultGroupName = abstractStep.FaultGroup.Name;
                }
                else
                {
                    // A step with no fault group is labelled with the troubleshooting name.
                    faultGroupName = DiagnosticDefaults.TROUBLESHOOTINGNAME;
                }
            }

            DiagnosticDefaults.paramvalues[] pv = new DiagnosticDefaults.paramvalues[3]
			{
				new DiagnosticDefaults.paramvalues(DiagnosticDefaults.MACRO_FIRSTSTEP, name),
				new DiagnosticDefaults.paramvalues(DiagnosticDefaults.MACRO_NAME, faultGroupName),
				new DiagnosticDefaults.paramvalues(DiagnosticDefaults.MACRO_DESCRIPTION, Parent.GetMaintenanceProcedureDescription(maintenanceProcedure))
			};

            return Parent.FormatForWindowsControls(Parent.GetFormatedValue(_faultGroupTitle, pv, attributes));
        }
	}
}
