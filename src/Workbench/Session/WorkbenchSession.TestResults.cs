/*
 * Feeds a new set of collected test results into the session's diagnosis and keeps the derived
 * state in step with it. UpdateTestResults swaps in the collection and applies its compiled
 * results to the main diagnosis (or the first primary one). It then copies the diagnosis's current
 * step to the session, recalculates suspected failures and item statuses, and may pick the next
 * procedure before raising the change event. IsFullyIsolated reports whether the relevant current
 * steps have reached isolation, and FindTestResult returns the newest stored result of one test.
 */
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Tests.Results;
using EVRALIX.Serialization;
using EVRALIX.Utility;
using EVRALIX.Xml;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace EVRALIX.Workbench.Session
{
  public partial class WorkbenchSession : IXmlReader, IXmlReaderPreProcess, IXmlReaderPostProcessing, IDSISerializer, IDisposable
  {
    /// <summary>
    /// Applies a new set of collected test results to the current diagnosis.
    /// </summary>
    public void UpdateTestResults(TestResultsCollection results)
    {
      // Attach the incoming collection to this session's design before it replaces the current one
      // or is read, so it is never resolved against a stale design.
      if (results != null && results.Design != Design)
        results.Design = Design;

      // The old collection is disposed only when a different instance arrives, so passing the
      // current collection again keeps it alive.
      if (collectedTestResults != results)
      {
        if (collectedTestResults != null)
          collectedTestResults.Dispose();
        collectedTestResults = results;
      }

      // Auto-selection is passed on only when it is not suppressed for this update and procedure
      // selection is automatic.
      bool autoSelect = !DisableAutoSelect && ProcedureSelectionMethod == IndependentProcedureSelection.Automatic;

      // The current main diagnosis is preferred, then the first primary diagnosis; with neither,
      // the method returns without updating anything or raising the event.
      if (_currentMainDiagnosis != null)
        CurrentMainDiagnosis = _currentMainDiagnosis.ApplyDetectionResults(CollectedTestResults.CompiledResults, CurrentMainDiagnosis, autoSelect);
      else if (PrimaryDiagnoses.Count > 0)
        CurrentMainDiagnosis = PrimaryDiagnoses[0].ApplyDetectionResults(CollectedTestResults.CompiledResults, PrimaryDiagnoses[0], autoSelect);
      else
        return;

      // A null result from applying the results also ends the update early, without a status
      // rebuild or event.
      if (CurrentMainDiagnosis == null)
        return;

      CurrentStep = CurrentMainDiagnosis.CurrentStep;
      // The rebuild below reads each diagnosis's SuspectedFailures, so it runs after
      // CalculateSuspectedFailures.
      CalculateSuspectedFailures();
      RebuildItemStatuses();

      // A called procedure with no step left hands control back to its caller; the cast yields
      // null when the caller is not a DiagnosticProcedureDiagnosis.
      if (_currentMainDiagnosis.CurrentStep == null && _currentMainDiagnosis.CallingProcedureDiagnosis != null)
        CurrentMainDiagnosis = _currentMainDiagnosis.CallingProcedureDiagnosis as DiagnosticProcedureDiagnosis;

      if (DisableAutoSelect)
      {
        // DisableAutoSelect only suppresses selection for a single update and is reset here.
        DisableAutoSelect = false;
      }
      else if (_currentMainDiagnosis != null && _currentMainDiagnosis.DiagnosticProcedure.IsIndependentProcedures)
      {
        // For independent procedures, the active independent diagnosis is picked from the compiled
        // results, and only in automatic mode.
        if (ProcedureSelectionMethod == IndependentProcedureSelection.Automatic)
          _currentMainDiagnosis.SelectActiveIndependentDiagnosis(CollectedTestResults.CompiledResults);
      }
      else if (IsMultipleDiagnosis
        && (CurrentMainDiagnosis == null || CurrentMainDiagnosis.Procedure.Level == ProcedureLevel.Primary)
        && ProcedureSelectionMethod == IndependentProcedureSelection.Automatic)
      {
        // With several diagnoses at primary level, or none current, a separate group procedure is
        // selected.
        SelectSeperateGroupProcedure();
      }

      // The event is raised only when the update runs to the end.
      RaiseTestResultsChanged(EventArgs.Empty);
    }

    /// <summary>
    /// True when the current step(s) of the diagnosis have reached isolation.
    /// </summary>
    public bool IsFullyIsolated
    {
      get
      {
        // Dynamic procedures rely on stored flags rather than on steps.
        if (_design.IsDynamicProcedure)
        {
          if (IsFullyDiagnosed)
            return true;
          return _isFullyIsolated;
        }

        if (IsGroupedStatus && CurrentMainDiagnosis != null)
        {
          if (CurrentMainDiagnosis.DiagnosticProcedure.IsIndependentProcedures)
          {
            // An independent diagnosis without a current step is skipped, so an empty or step-less
            // set counts as isolated.
            foreach (IndependentProcedureDiagnosis diagnosis in CurrentMainDiagnosis.IndependentDiagnosis)
            {
              if (diagnosis.CurrentStep != null && diagnosis.CurrentStep.Execution.type != ExecutionType.Isolation)
                return false;
            }
            return true;
          }

          if (IsMultipleDiagnosis && CurrentMainDiagnosis.Procedure.Level == ProcedureLevel.Primary)
          {
            // Same rule for primary diagnoses: only a non-null step that is not an isolation step
            // prevents isolation.
            foreach (DiagnosticProcedureDiagnosis diagnosis in PrimaryDiagnoses)
            {
              if (diagnosis.CurrentStep != null && diagnosis.CurrentStep.Execution.type != ExecutionType.Isolation)
                return false;
            }
            return true;
          }
        }

        // Here, unlike the loops above, a missing step means not isolated.
        return CurrentStep != null && CurrentStep.Execution.type == ExecutionType.Isolation;
      }
    }

    public bool IsFullyDiagnosed
    {
      get { return _isFullyDiagnosed; }
      set
      {
        _isFullyDiagnosed = value;
        // Suspects are recalculated on every assignment, even when the value is unchanged.
        CalculateSuspects();
      }
    }

    public bool CanUndoDynamic
    {
      get { return _canUndoDynamic; }
      set
      {
        _canUndoDynamic = value;
        // The change event fires on every assignment.
        OnCanUndoChanged(EventArgs.Empty);
      }
    }

    public bool HasSuspectedConnections
    {
      // This is another name for IsAvailable.
      get { return IsAvailable; }
      set { IsAvailable = value; }
    }

    /// <summary>
    /// Recalculates the item statuses from the current step(s) and suspected failures.
    /// </summary>
    public void RebuildItemStatuses()
    {
      if (_itemStatuses == null)
        return;

      // Statuses are cleared first, so any case that no branch handles leaves them empty.
      _itemStatuses.StatusCalculated = false;
      AbstractStep step = null;
      _itemStatuses.ClearStatuses();
      SuspectedFailures failures = null;

      if (CurrentMainDiagnosis != null)
      {
        if (CurrentMainDiagnosis.DiagnosticProcedure.IsIndependentProcedures)
        {
          if (IsGroupedStatus)
          {
            // In grouped mode, each independent diagnosis that has both a step and failures gets
            // its own status set, and all the sets are merged.
            List<ItemStatuses> statuses = new List<ItemStatuses>();
            foreach (IndependentProcedureDiagnosis diagnosis in CurrentMainDiagnosis.IndependentDiagnosis)
            {
              step = diagnosis.CurrentStep;
              failures = diagnosis.SuspectedFailures;
              if (step != null && failures != null)
              {
                ItemStatuses status = new ItemStatuses();
                status.CalculateStepStatuses(step, failures, Design);
                statuses.Add(status);
              }
            }
            _itemStatuses.MergeStatuses(statuses);
          }
          else
          {
            // Otherwise, only a selected independent diagnosis is shown; any other selection
            // leaves the statuses cleared.
            IndependentProcedureDiagnosis selected = SelectedDiagnosis as IndependentProcedureDiagnosis;
            if (selected != null)
            {
              step = selected.CurrentStep;
              failures = selected.SuspectedFailures;
              _itemStatuses.CalculateStepStatuses(step, failures, Design);
            }
          }
        }
        else if (CurrentMainDiagnosis.DiagnosticProcedure.Level == ProcedureLevel.Primary && IsMultipleDiagnosis && IsGroupedStatus)
        {
          _itemStatuses.MergeStatuses(CollectPrimaryStatuses());
        }
        else
        {
          // For a single diagnosis, its step and failures are used directly, even if either is
          // null.
          step = CurrentMainDiagnosis.CurrentStep;
          failures = CurrentMainDiagnosis.SuspectedFailures;
          _itemStatuses.CalculateStepStatuses(step, failures, Design);
        }
      }
      else if (IsMultipleDiagnosis && IsGroupedStatus)
      {
        _itemStatuses.MergeStatuses(CollectPrimaryStatuses());
      }

      // Design colors are applied after every rebuild, including an empty one.
      ApplyDesignColors();
    }

    private List<ItemStatuses> CollectPrimaryStatuses()
    {
      List<ItemStatuses> statuses = new List<ItemStatuses>();
      foreach (DiagnosticProcedureDiagnosis diagnosis in PrimaryDiagnoses)
      {
        AbstractStep step = diagnosis.CurrentStep;
        SuspectedFailures failures = diagnosis.SuspectedFailures;
        // Diagnoses lacking a step or failures add no status set.
        if (step != null && failures != null)
        {
          ItemStatuses status = new ItemStatuses();
          status.CalculateStepStatuses(step, failures, Design);
          statuses.Add(status);
        }
      }
      return statuses;
    }

    /// <summary>
    /// Returns the most recent collected result of the given test, or an empty result if none exists.
    /// </summary>
    public TestResult FindTestResult(Test test)
    {
      TestResult latest = null;
      using (IEnumerator<TestResults> enumerator = CollectedTestResults.GetResultEnumerator())
      {
        // Every result set is scanned, and the result with the latest EndDateTime wins; for ends
        // at 10:00 and 10:05, the 10:05 one is kept, and on a tie the one found first stays.
        while (enumerator.MoveNext())
        {
          TestResult result = enumerator.Current.GetTestResult(test.ID);
          if (result != null && (latest == null || latest.EndDateTime < result.EndDateTime))
            latest = result;
        }
      }

      if (latest == null)
        latest = new TestResult(test, ResultBy.None, Result.NotTested, DateTimeEx.Empty, DateTimeEx.Empty, string.Empty, string.Empty, OutcomeType.None);

      return latest;
    }
  }
}
