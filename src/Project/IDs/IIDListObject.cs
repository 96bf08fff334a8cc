/*
 * Pairs an IID with a SortedIntList of IDs so that entries can be matched by their ID list.
 */
using System.Diagnostics.CodeAnalysis;
using EVRALIX.Collections;
using EVRALIX.Serialization;

namespace EVRALIX.Project.IDs
{
	internal class IIDListObject
	{
		public IID IIDObject { get; set; }

		public SortedIntList IDList { get; set; }

		public IIDListObject(IID iid, SortedIntList anID)
		{
			this.IIDObject = iid;
			this.IDList = anID;
		}

		/// <summary>
		/// This constructor gives the entry an empty SortedIntList instead of null, so
		/// MatchesIDList can be called on it safely.
		/// </summary>
		public IIDListObject(IID iid)
		{
			this.IIDObject = iid;
			this.IDList = new SortedIntList();
		}

		/// <summary>
		/// The result depends on how SortedIntList defines the == operator.
		/// </summary>
		public bool MatchesIDList(SortedIntList aSortedIntList)
		{
			return this.IDList == aSortedIntList;
		}
	}
}
