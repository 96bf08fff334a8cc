/*
 * Lookups over the diagnostic's strategies: finding the workbench procedure that wraps a design
 * procedure, choosing which defaults apply to it, moving view details between categories, and
 * hashing by Guid. FindProcedure is the shared search behind GetProcedureDefaults and, through it,
 * GetDefaults, and a null result passes straight through when nothing matches.
 */
using System;

using EVRALIX.Workbench.Defaults;
using EVRALIX.Xml;
using EVRALIX.Project;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Subsets;
using EVRALIX.Project.Views;
using EVRALIX.Project.Text;
using EVRALIX.Project.Tests.Results;

namespace EVRALIX.Workbench
{
	public sealed partial class WorkbenchDiagnostic : IXmlReader, IXmlReaderPreProcess, IXmlReaderPostProcessing, IDisposable
	{
		private static readonly Int16 FILEVER = (Int16)ResourceArrays.GetInt32Element(5);

               /// <summary>
               /// Scans every strategy's procedures in order and returns the first whose
               /// DesignProcedure equals the argument, so an earlier strategy wins if two
               /// procedures wrap the same design procedure.
               /// </summary>
               public WorkbenchProcedure FindProcedure(DiagnosticProcedure designProcedure)
		{
			if (designProcedure == null)
				return null;

			foreach (WorkbenchStrategy strategy in WorkbenchStrategies)
				foreach (WorkbenchProcedure procedure in strategy.WorkbenchProcedures)
					if (procedure.DesignProcedure == designProcedure)
						return procedure;

			return null;
		}

		public DiagnosticDefaults GetDefaults()
		{
                       // A dynamic procedure gets fresh defaults rather than a lookup.
                       if (Design.IsDynamicProcedure) return new DiagnosticDefaults();
                       return GetProcedureDefaults(Design.FirstProcedure);
               }

               public DiagnosticDefaults GetProcedureDefaults(DiagnosticProcedure designProcedure)
		{
			if (FindProcedure(designProcedure) is WorkbenchProcedure workbenchProcedure)
			{
				if (!workbenchProcedure.UseStrategyDefaults)
				{
					return workbenchProcedure.Defaults;
				}
				else
				{
					// The strategy comes from Design.FirstStrategy, not from whichever strategy
					// holds the procedure.
					WorkbenchStrategy strategy = FindWorkbenchStrategy(Design.FirstStrategy);
					if (strategy is null)
					{
						return null;
					}
					else
					{
						return strategy.Defaults;
					}
				}
			}
			else
			{
				return null;
			}
		}

		public ProcedureEntryReference GetTestReference(WorkbenchProcedure proc)
		{
			return TestResultsConfiguration.FindProcedureReference(proc);
		}

		public void MoveToCategory(ViewDetails item, ViewCategory category)
		{
			if (item == null || category is null)
				return;

			ViewCategory prevCat = ViewCategories.GetParent(item);
			// No parent means the item sits in no category, and the same category means nothing
			// moves, so no event is raised.
			if (prevCat is null || prevCat == category)
			{
				return;
			}

			// Move the item over to the new category's collection:
			prevCat.RemoveDetail(item);
			// Renumbers the remaining items by position to close the gap: with three left, indices
			// 2, 1, 0 get SortOrder 3, 2, 1.
			int s = prevCat.Count;
			for (; s >= 1; s--)
				prevCat[s - 1].SortOrder = s;
			category.Add(item);

			OnViewDetailsChangedCategory(new ViewDetailsChangedEventArgs(prevCat, category, item));
		}

		private void UpdateAllSubsets()
		{
			AllSubsets.Add(this);
		}

		public override int GetHashCode()
		{
			byte[] a = this.Guid.ToByteArray();
			// Equal Guids give equal hashes, since only four of the Guid's bytes feed the sum,
			// with offset, weight and indices all read from ResourceArrays.
			return ResourceArrays.GetInt32Element(331)
				+ ResourceArrays.GetInt32Element(332) * a[ResourceArrays.GetInt32Element(1)]
				+ ResourceArrays.GetInt32Element(332) * a[ResourceArrays.GetInt32Element(20)]
				+ ResourceArrays.GetInt32Element(332) * a[ResourceArrays.GetInt32Element(25)]
				+ ResourceArrays.GetInt32Element(332) * a[ResourceArrays.GetInt32Element(80)];
		}
	}
}
