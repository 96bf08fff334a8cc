/*
 * Works out which design items a DASH detection step leaves ambiguous and adds an ambiguity shape
 * for them to a DASH node. BuildAmbiguityShape first reads a fault code from the test behind the
 * step's detection ancestor, then calls CalculateSuspectedFailures. That method walks the
 * diagnostic step graph through the FillSuspectedFailures methods, which recurse over pass links,
 * fail links, nested diagnostic procedures and maintenance procedures. Along the way they collect
 * the design item of each maintenance action they reach into the shared CalculationSuspects list.
 * The calculation leaves its outcome in SetAmbiguitySuspects and RemoveAmbiguitySuspects, and
 * BuildAmbiguityShape reads those lists to choose a set shape, a remove shape or none, so all
 * three lists are shared state that each call overwrites.
 */
using System;
using System.Collections.Generic;

using EVRALIX.Collections;
using EVRALIX.Project;
using EVRALIX.Project.Design;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Maintenance;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Types;
using EVRALIX.Utility;

namespace EVRALIX.DataConverters.DASH
{
	class AmbiguityUpdates
	{
		/// <summary>
		/// Working list of design item IDs that the FillSuspectedFailures methods add to; it is
		/// cleared at the start of each calculation.
		/// </summary>
		public SortedIntList CalculationSuspects { get; private set; }
		/// <summary>
		/// Read by BuildAmbiguityShape after CalculateSuspectedFailures, which clears this list
		/// whenever it is given a detection-test step.
		/// </summary>
		public SortedIntList RemoveAmbiguitySuspects { get; private set; }
		public SortedIntList SetAmbiguitySuspects { get; private set; }


		public DASHConverter Converter { get; private set; }
		public ProjectData Design { get; private set; }


		public AmbiguityUpdates( DASHConverter converter )
		{
			CalculationSuspects = new SortedIntList();
			Converter = converter;
			// Design is null whenever converter is null, and every method that needs the design
			// returns early in that case; because Design only ever comes from a converter, a
			// non-null Design also means Converter can be dereferenced.
			Design = (converter == null) ? null : converter.Design;
			RemoveAmbiguitySuspects = new SortedIntList();
			SetAmbiguitySuspects = new SortedIntList();
		}
		
		
		#region Calculate

		/// <summary>
		/// Calculate the suspect failures of the failure-detection test
		/// that's passed to DASH as the disambiguation of the target on
		/// the Detection Step branch, where the target is the step's
		/// PriorStep.
		/// </summary>
		/// <param name="step">to disambiguate from the current step</param>
		/// <returns>true if successful and false if failure</returns>
		private bool CalculateSuspectedFailures( DiagnosticStep step )
		{
			int maintenanceCount = 0;
			DiagnosticStep target;
			
			CalculationSuspects.Clear();
			{
				// A step that isn't a detection test returns false before the result lists are
				// cleared, so they keep what the previous call left; BuildAmbiguityShape screens
				// such steps out before calling here.
				if( step.IsDetectionTest )
				{
					RemoveAmbiguitySuspects.Clear();
					SetAmbiguitySuspects.Clear();
				}
				else
				{
					return false;
				}

				FillSuspectedFailuresFromStep( step, ref maintenanceCount );
				// The target is the detection step before this one, and its own branches are
				// walked next.
				target = step.PriorStep.GetDiagnosticStep();
				CalculationSuspects.Clear();
				if( target.IsDetectionTest )
				{
					SetAmbiguitySuspects.Sub( CalculationSuspects );
				}
				else
				{
					return false;
				}
			
				int branchCount = 0;
			
				FillSuspectedFailuresFromStep( target, ref branchCount );
				// The pass branch is walked as well, unless it leads back to step itself.
				if( target.NextPassStep != step )
				{
					FillSuspectedFailuresFromStep( target.NextPassStep, ref branchCount );
				}

				RemoveAmbiguitySuspects.Sub( SetAmbiguitySuspects );
				RemoveAmbiguitySuspects.Sub( CalculationSuspects );
				// Returns false when no ID in SetAmbiguitySuspects is also in
				// RemoveAmbiguitySuspects; otherwise each ID in SetAmbiguitySuspects is removed
				// from RemoveAmbiguitySuspects and the method returns true.
				if( SetAmbiguitySuspects.IntersectCount( RemoveAmbiguitySuspects ) == 0 )
				{
					return false;
				}
				else
				{
					foreach( int designID in SetAmbiguitySuspects )
					{
						RemoveAmbiguitySuspects.Remove( designID );
					}
				}
			}
			
			return true;
		}

		/// <summary>
		/// Maintenance steps are used to include suspect failures.
		/// </summary>
		/// <param name="step">being examined</param>
		protected void FillSuspectedFailuresFromStep( AbstractStep step, ref int maintenanceCount )
		{
			// A null step, or a step with no execution, adds nothing, which ends each recursive
			// branch.
			if( step != null )
			{
				if( step.Execution == null )
				{
					return;
				}

				// Any other execution kind ends the walk on this branch.
				ExecutionType type = step.Execution.ExecutionKind;
				switch( type )
				{
					case ExecutionType.Test:
						FillSuspectedFailuresFromTestStep( step, ref maintenanceCount );
						return;
					case ExecutionType.MaintenanceProcedure:
						FillSuspectedFailuresFromMaintenanceStep( step, ref maintenanceCount );
						return;
					case ExecutionType.DiagnosticProcedure:
						FillSuspectedFailuresFromProcedureStep( step, ref maintenanceCount );
						return;
					default:
						return;
				}
			}
		}

		/// <summary>
		/// Follows the pass branch and every fail branch; all three switch cases come down to
		/// visiting each fail step once, in list order.
		/// </summary>
		protected void FillSuspectedFailuresFromTestStep( AbstractStep step, ref int maintenanceCount )
		{
			FillSuspectedFailuresFromStep( step.NextPassStep, ref maintenanceCount );
			switch( step.NextFailSteps.Count )
			{
				case 0:
					return;
				case 1:
					FillSuspectedFailuresFromStep( step.NextFailSteps[ 0 ], ref maintenanceCount );
					return;
				default:
					DiagnosticStep next;

					foreach( DiagnosticStep item in step.NextFailSteps )
					{
						next = item;
						FillSuspectedFailuresFromStep( next, ref maintenanceCount );
					}
					return;
			}
		}

		protected void FillSuspectedFailuresFromMaintenanceStep( AbstractStep currentStep, ref int maintenanceCount )
		{
			MaintenanceProcedureExecution maintenance = currentStep.Execution as MaintenanceProcedureExecution;
			if( maintenance == null )
			{
				return;
			}

			// The counter goes up for every maintenance step reached, even when the design or the
			// procedure can't be found and no suspects are added.
			++maintenanceCount;
			if( Design == null )
			{
				return;
			}

			MaintenanceProcedure procedure = Design.FindMaintenanceProcedureByID( maintenance.ID );
			if( procedure == null )
			{
				return;
			}

			MaintenanceActionCollection actions = procedure.Actions;
			if( actions == null )
			{
				return;
			}

			MaintenanceAction action;
			// Adds the design item of each action, going from the last action to the first.
			for( int i = actions.Count; i-- > 0; )
			{
				action = actions[ i ];
				CalculationSuspects.Add( action.DesignItem );
			}
		}

		/// <summary>
		/// Unlike a plain test step, a test step inside the procedure adds only its fail branches
		/// and not its pass branch. Nested procedures and maintenance steps are handled as in
		/// FillSuspectedFailuresFromStep, and after the procedure the walk goes on from the calling
		/// step's pass branch.
		/// </summary>
		protected void FillSuspectedFailuresFromProcedureStep( AbstractStep currentStep, ref int maintenanceCount )
		{
			DiagnosticProcedureExecution	procedure		= currentStep.Execution as DiagnosticProcedureExecution;
			
			if( procedure == null )
			{
				return;
			}

			DiagnosticProcedure diagnosticProcedure = procedure.Procedure;
			if( diagnosticProcedure == null )
			{
				return;
			}

			foreach( AbstractStep step in diagnosticProcedure.DetectionSteps )
			{
				switch( step.Execution.ExecutionKind )
				{
					case ExecutionType.Test:
						foreach( AbstractStep item in step.NextFailSteps )
						{
							FillSuspectedFailuresFromStep( item, ref maintenanceCount );
						}
						break;
					case ExecutionType.DiagnosticProcedure:
						FillSuspectedFailuresFromProcedureStep( step, ref maintenanceCount );
						break;
					case ExecutionType.MaintenanceProcedure:
						FillSuspectedFailuresFromMaintenanceStep( step, ref maintenanceCount );
						break;
					case ExecutionType.End:
						break;
					default:
						break;
				}
			}
			// The pass link is followed only when it is a DiagnosticStep.
			DiagnosticStep nextPass = currentStep.NextPassStep as DiagnosticStep;
			if( nextPass != null )
			{
				FillSuspectedFailuresFromStep( nextPass, ref maintenanceCount );
			}
		}
		#endregion



		#region Send
		/// <summary>
		/// Adds a set or remove ambiguity shape to dashnode for a detection-test step, passing
		/// specialDisambiguation by reference to the shape builder. It makes no change when there
		/// is no design, when step is null or when step is not a detection test.
		/// </summary>
		public void BuildAmbiguityShape( DASHSubfunction dashnode, DiagnosticStep step, ref PathNode specialDisambiguation )
		{	
			ProjectData design = Design;
			if( design == null )
			{
				return;
			}
			TestCollection tests = design.Tests;
			DiagnosticStep currentStep = step;
			Test test = null;
			if( step == null )
			{
				return;
			}
			
			if( step.IsDetectionTest == false )
			{
				return;
			}

			// Stays empty unless a test is found and that test has an attribute whose name is the
			// converter's FaultCodeAttribute.
			string setAmbiguityP008FaultCode = string.Empty;
			{
				// The test comes from the nearest detection ancestor: a test execution gives its
				// test directly or through a TestID lookup, a diagnostic procedure gives the
				// procedure's test in the same two ways, and any other kind leaves test null.
				AbstractStep	execution	= currentStep.FindDetectionAncestor();
				if( execution.Execution.ExecutionKind == ExecutionType.Test )
				{
					TestExecution exec	= execution.Execution as TestExecution;
					test				= exec.Test;
					if( test == null )
					{
						test			= tests.FindTestById( exec.TestID );
					}
				}
				else if( execution.Execution.ExecutionKind == ExecutionType.DiagnosticProcedure )
				{
					DiagnosticProcedureExecution exec	= execution.Execution as DiagnosticProcedureExecution;
					test								= exec.Procedure.Test;
					if( test == null )
					{
						test							= tests.FindTestById( exec.Procedure.TestID );
					}
				}

				if( test != null )
				{
					if( string.IsNullOrEmpty( Converter.FaultCodeAttribute ) == false )
					{
						Attr attribute				= test.Attributes.FindByName( Converter.FaultCodeAttribute );
						if( attribute != null )
						{
							setAmbiguityP008FaultCode	= attribute.ToString();
						}
					}
				}
			}

			// Shapes are built only when the calculation returns false, from whatever
			// SetAmbiguitySuspects and RemoveAmbiguitySuspects hold after the call.
			bool statsCalculated = CalculateSuspectedFailures( step );
			List<string> disambigFailureAmbigLabels = new List<string>( );
			
			if( statsCalculated == false )
			{
                // With 4 set suspects and 2 remove suspects, the remove shape is built from the 2;
                // with 4 and 5, or 4 and 1, the set shape is built from the 4; with 1 set suspect
                // and 3 remove suspects, the remove shape is built from the 3; with at most one of
                // each, nothing is added.
                if (SetAmbiguitySuspects.Count > 1)
                {
                    if (RemoveAmbiguitySuspects.Count > 1 && RemoveAmbiguitySuspects.Count < SetAmbiguitySuspects.Count)
                    {
                        foreach (var item in RemoveAmbiguitySuspects)
                        {
                            // IDs with no matching item are skipped, so the label list can be
                            // shorter than the suspect list.
                            Item i = Design.Items.GetItem(item);
                            if (i != null)
                            {
                                disambigFailureAmbigLabels.Add(i.Name);
                            }
                        }

                        disambigFailureAmbigLabels.Sort(StringUtil.partcomp);
                        RemoveAmbiguityShape.AddShape(dashnode, disambigFailureAmbigLabels, setAmbiguityP008FaultCode, ref specialDisambiguation);
                    }
                    else
                    {
                        foreach (var item in SetAmbiguitySuspects)
                        {
                            Item i = Design.Items.GetItem(item);
                            if (i != null)
                            {
                                disambigFailureAmbigLabels.Add(i.Name);
                            }
                        }

                        disambigFailureAmbigLabels.Sort(StringUtil.partcomp);
                        SetAmbiguityShape.CreateShape(dashnode, disambigFailureAmbigLabels, setAmbiguityP008FaultCode, ref specialDisambiguation);
                    }
                }
                else if (RemoveAmbiguitySuspects.Count > 1)
                {
                    // SetAmbiguitySuspects is small and RemoveAmbiguitySuspects is large.
                    foreach( int designID in RemoveAmbiguitySuspects )
                    {
                        // As in the other branches, an ID with no item adds no label.
                        Item item	= Design.Items.GetItem( designID );
                        if( item != null )
                        {
                            disambigFailureAmbigLabels.Add( item.Name );
                        }
                    }
                    disambigFailureAmbigLabels.Sort( StringUtil.partcomp );
                    RemoveAmbiguityShape.AddShape( dashnode, disambigFailureAmbigLabels, setAmbiguityP008FaultCode, ref specialDisambiguation );
                }
			}
		}
		#endregion
	}
}
