/*
 * Acts as a bucket of IIDListObject entries that share a precomputed hash code. GetMatchingObjects
 * filters those entries to the ones whose ID list matches a given SortedIntList. The bucket is
 * seeded with the entry passed to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using EVRALIX.Collections;
using EVRALIX.Serialization;

namespace EVRALIX.Project.IDs
{
	internal class IIDHashList
	{
		public List<IIDListObject> IDObjects { get; private set; }

		public int HashCode { get; private set; }

		public object HashItem { get; private set; }

		public IIDHashList(IIDListObject item, int hashCode)
		{
			this.IDObjects = new List<IIDListObject>();
			this.HashCode = hashCode;
			this.IDObjects.Add(item);
		}

		/// <summary>
		/// This always returns a new list, so callers may modify it freely. When no entry matches,
		/// the list is empty rather than null.
		/// </summary>
		public List<IIDListObject> GetMatchingObjects(SortedIntList unit)
		{
			List<IIDListObject> result = new List<IIDListObject>();
			foreach (IIDListObject iidlistObject in this.IDObjects)
			{
				if (iidlistObject.MatchesIDList(unit))
				{
					result.Add(iidlistObject);
				}
			}
			return result;
		}
	}
}
