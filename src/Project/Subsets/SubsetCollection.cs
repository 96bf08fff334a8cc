using System;
using System.Collections.Generic;

using EVRALIX.Project.Diagnostics;
using EVRALIX.Workbench;

namespace EVRALIX.Project.Subsets
{
	/// <summary>
	/// Enumeration yields subsets sorted by name after construction or Load.
	/// </summary>
	public class SubsetCollection : IEnumerable<AbstractSubset>, IDisposable
	{
		private List<AbstractSubset> _list;

		#region Deliberately Blank Events for Bug 2395
		/// <summary>
		/// Occurs after the collection is changed
		/// </summary>
		public event EventHandler ItemsChanged;
		private void OnCollectionChanged(EventArgs e)
		{
			if (ItemsChanged != null)
			{
				ItemsChanged(this, e);
			}
		}
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new SubsetCollection
		/// </summary>
		public SubsetCollection()
		{
			_list = new List<AbstractSubset>();
		}

		/// <summary>
		/// Initializes a new SubsetCollection with the subsets in the diagnostic
		/// </summary>
		/// <param name="diagnostic">The diagnostic whose subsets are added to the
		/// collection</param>
		public SubsetCollection(WorkbenchDiagnostic diagnostic)
		{
			_list = new List<AbstractSubset>();
			AddDiagnostic(diagnostic);
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Disposes this object
		/// </summary>
		public void Dispose()
		{
			ClearHandlers(true);
			GC.SuppressFinalize(this);
		}

		#region Deliberately Blank Events for Bug 2395
		/// <summary>
		/// Disposes this object
		/// </summary>
		public void ClearHandlers(bool disposing)
		{
			if (disposing)
			{
				if (ItemsChanged != null)
				{
					Delegate[] clients = ItemsChanged.GetInvocationList();
					for (int i = 0; i < clients.Length; i++)
					{
						// Removes each subscriber by its own delegate, so every handler is
						// detached even when the same one was added several times.
						ItemsChanged -= (EventHandler)clients[i];
					}
				}
			}
		}
		#endregion
		#endregion

		/// <summary>
		/// Appends and re-sorts the whole list, so order by name is kept after each batch.
		/// </summary>
		private void AddCombinationSubsets(CombinationSubsetCollection combinationSubset)
		{
			foreach (AbstractSubset subset in combinationSubset)
			{
				_list.Add(subset);
			}
			_list.Sort(new System.Comparison<AbstractSubset>(CompareByName));
		}

		private void AddSelectionSets(SelectionSetCollection selectionSets)
		{
			foreach (AbstractSubset subset in selectionSets)
			{
				_list.Add(subset);
			}
			_list.Sort(new System.Comparison<AbstractSubset>(CompareByName));
		}
		#region IEnumerable Members

		/// <summary>
		/// Gets the enumerator for this collection
		/// </summary>
		public IEnumerator<AbstractSubset> GetEnumerator()
		{
			return _list.GetEnumerator();
		}
		#endregion

		private void AddDiagnostic(WorkbenchDiagnostic diagnostic)
		{
			foreach (AbstractSubset subset in diagnostic.CombinationSubsets)
			{
				_list.Add(subset);
			}
			foreach (AbstractSubset subset in diagnostic.SelectionSets)
			{
				_list.Add(subset);
			}

			// Sorting once after both loops merges combination subsets and selection sets into a
			// single name order rather than keeping them grouped by kind.
			_list.Sort(new System.Comparison<AbstractSubset>(CompareByName));
		}

		private int CompareByName(AbstractSubset s1, AbstractSubset s2)
		{
			// Culture-sensitive comparison; a null Name sorts before any non-null name.
			return String.Compare(s1.Name, s2.Name);
		}

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return _list.GetEnumerator();
		}
		#endregion

		/// <summary>
		/// Retrieves the subset with the given id from the collection
		/// </summary>
		/// <param name="id">The ID of the subset</param>
		/// <returns>The subset with the ID, or a null reference if no subset
		/// has the given ID</returns>
		public AbstractSubset FindByID(int id) => FindById(id);
		public void Add(WorkbenchDiagnostic workbenchDiagnostic) => Load(workbenchDiagnostic);

		public AbstractSubset FindById(int id)
		{
			// Linear scan in name order; if two subsets share an ID, the first by name wins.
			foreach (AbstractSubset subset in _list)
			{
				if (subset.ID == id)
				{
					return subset;
				}
			}

			return null;
		}

		/// <summary>
		/// Clears the collection and adds all subsets from the given WorkbenchDiagnostic
		/// </summary>
		/// <param name="workbenchDiagnostic">The WorkbenchDiagnostic</param>
		public void Load(WorkbenchDiagnostic workbenchDiagnostic)
		{
			// Clearing before reloading keeps subsets from an earlier diagnostic from surviving a
			// reload; without it, each Load would append duplicates.
			_list.Clear();
			AddDiagnostic(workbenchDiagnostic);

			// Listeners are notified only after the list is rebuilt and sorted, so a handler that
			// enumerates sees the final order. The constructor never raises this event.
			OnCollectionChanged(EventArgs.Empty);
		}
	}
}
