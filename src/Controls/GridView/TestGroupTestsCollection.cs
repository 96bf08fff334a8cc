using System;
using System.Collections;
using System.Collections.Generic;

using EVRALIX.Project.Tests;

namespace EVRALIX.Controls.GridView
{
	/// <summary>
	/// List kept in ascending TestGroup.ID order with unique IDs, as long as items are added only
	/// through AddSorted.
	/// </summary>
	internal class TestGroupTestsCollection : IEnumerable<TestGroupTests>
	{
		#region IEnumerable Implementations

		public System.Collections.Generic.IEnumerator<TestGroupTests> EnumerateGroups()
		{
			return list.GetEnumerator();
		}

		IEnumerator<TestGroupTests> IEnumerable<TestGroupTests>.GetEnumerator()
		{
			return list.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return list.GetEnumerator();
		}

		#endregion

		#region Data Members

		List<TestGroupTests> list;

		#endregion

		#region Constructor

		public TestGroupTestsCollection()
		{
			list = new List<TestGroupTests>();
		}

		#endregion

		#region Indexer

		/// <summary>
		/// Gets the <see cref="TestGroupTests"/> with the specified index.
		/// </summary>
		public TestGroupTests this[int index]
		{
			get { return list[index]; }
		}

		#endregion

		#region Setters

		/// <summary>
		/// Adds the <see cref="TestGroupTests"/> object to the sorted collection.
		/// </summary>
		/// <returns>True if inserted into the collection. False Otherwise.</returns>
		public bool AddSorted(TestGroupTests item)
		{
			// Lower-bound binary search: low ends at the first index whose ID is >= the new ID, or
			// at Count.
			int low = 0, mid, high = list.Count, itemToCompare = item.TestGroup.ID;

			while (low < high)
			{
				// Shift binds looser than minus, so this is low + (high - low) / 2, which cannot
				// overflow the way low + high can; low 0, high 5 gives mid 2.
				mid = low + (high - low >> 1);
				//Compare this item's TestGroup ID with the list.
				if (list[mid].TestGroup.ID >= itemToCompare)
					high = mid;
				else
					low = mid + 1;
			
			}

			//look around the neighbor indexes to see if a match exists
			
			if (low < list.Count && 
				list[low].TestGroup.ID == itemToCompare)
			{
				//not unique, return false;

				return false;
			}
			
			//Was not found in the sorted list, add it and return true;

			if (low >= list.Count)
				list.Add(item);
			else
				list.Insert(low, item);
			
			// Returns false, leaving the list unchanged, when the ID is already present.
			return true;
		}

		#endregion

		#region Getters
		
		/// <summary>
		/// Returns the object <see cref="TestGroupTests"/> associated with the test group id.
		/// </summary>
		public TestGroupTests FindById(int itemToCompare)
		{
			// Same lower-bound search as AddSorted; an empty list skips the loop and returns null.
			int low = 0, mid, high = list.Count;

			while (low < high)
			{
				mid = low + (high - low >> 1);
				if (list[mid].TestGroup.ID >= itemToCompare)
					high = mid;
				else
					low = mid + 1;
			}

			//look around the neighbor indexes to see if a match exists
			
			if (low < list.Count && 
				list[low].TestGroup.ID == itemToCompare)
			{
				//was found in the sorted list, return the object

				return list[low];
			}

			// No group with this ID.
			return null;
		}

		#endregion
	}
}
