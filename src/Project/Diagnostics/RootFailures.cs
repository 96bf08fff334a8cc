/*
 * Gathers the root failure-mode IDs reachable from a starting diagnostic step by walking its pass
 * and fail branches. Rebuild clears both lists before each walk. Each add helper keeps its list
 * sorted in ascending order and free of duplicates by using a binary search.
 */
using System;
using EVRALIX.Project.Design;
using System.Collections.Generic;

namespace EVRALIX.Project.Diagnostics
{
  internal class RootFailures
  {
    private void FillLists(AbstractStep step)
    {
      ExecutionType execType = step.Execution.ExecutionKind;
			if (execType == ExecutionType.FAILURE_RESOLUTION)
			{
				// Ok to cast MPE to RLE because execType above verifies RLE
			  MaintenanceProcedureExecution mpe = (MaintenanceProcedureExecution)step.Execution;
        // The loop runs in reverse, but the order has no effect because each insert keeps the list
        // sorted.
        for (int i = mpe.RootFailureMode_IDs.Count; --i >= 0; )
        {
          AddToFailureModeList(mpe.RootFailureMode_IDs[i]);
        }
      }
			
			// The walk stops at failure-resolution and procedure-call steps; any other step
			// continues into its pass step and into every fail step.
			if ((execType != ExecutionType.FAILURE_RESOLUTION) && (execType != ExecutionType.PROCEDURE_CALL))
			{
        FillLists(step.NextPassStep);
        foreach (AbstractStep failStep in step.NextFailSteps)
        {
          FillLists(failStep);
        }  
      }
    }

    public RootFailures()
    {
      FunctionIDs = new List<int>();
      FailureModeIDs = new List<int>();
    }
    
    public void Rebuild(AbstractStep step)
    {
      FunctionIDs.Clear();
      FailureModeIDs.Clear();
      FillLists(step);
    }
    
    public List<int> FunctionIDs { get; set; }
    public List<int> FailureModeIDs { get; set; }

    private bool AddToFunctionList(int ID)
    {
      int leftIndex = 0;
      int rightIndex = FunctionIDs.Count;
      while(leftIndex < rightIndex)
      {
        // This is a lower-bound search. For example, with [2,5,9] and ID 6: the middle is 1 (5<6),
        // so left becomes 2; the middle is 2 (9>=6), so right becomes 2; leftIndex ends at 2 and 6
        // goes in there, giving [2,5,6,9].
        int middleIndex = leftIndex + ((rightIndex - leftIndex) / 2);
        if (FunctionIDs[middleIndex] < ID)
          leftIndex = middleIndex + 1;
        else
          rightIndex = middleIndex;
      }
      
      // An ID already present makes the method return false and leaves the list unchanged.
      if ((leftIndex < FunctionIDs.Count) && (FunctionIDs[leftIndex] == ID))
        return false;

      // When leftIndex equals Count, every element is smaller, so the ID is appended at the end.
      if (leftIndex >= FunctionIDs.Count)
        FunctionIDs.Add(ID);
      else
        FunctionIDs.Insert(leftIndex, ID);

      return true;
    }

    /// <summary>
    /// This works the same way as AddToFunctionList, but on FailureModeIDs.
    /// </summary>
    private bool AddToFailureModeList(int ID)
    {
      int leftIndex = 0;
      int rightIndex = FailureModeIDs.Count;
      while(leftIndex < rightIndex)
      {
        int middleIndex = leftIndex + ((rightIndex - leftIndex) / 2);
        if (FailureModeIDs[middleIndex] < ID)
          leftIndex = middleIndex + 1;
        else
          rightIndex = middleIndex;
      }
      
      if ((leftIndex < FailureModeIDs.Count) && (FailureModeIDs[leftIndex] == ID))
        return false;

      if (leftIndex >= FailureModeIDs.Count)
        FailureModeIDs.Add(ID);
      else
        FailureModeIDs.Insert(leftIndex, ID);

      return true;
    }
  }
}
