/*
 * Groups objects that share one integer ID in a SortedIIDList. An instance always starts with the
 * single reference given to its constructor. Enumerating the instance, either directly or through
 * GetReferenceEnumerator, walks that list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using EVRALIX.Collections;
using EVRALIX.Serialization;

namespace EVRALIX.Project.IDs
{
	internal class IDObjectReference<T> : IEnumerable<T>, IEnumerable where T : class, IID, IDSISerializer, IDSIEmbeddedSerializer, new()
	{
		public int ID { get; private set; }

		public SortedIIDList<T> References { get; private set; }

		/// <summary>
		/// The list is created and seeded here, so References is never empty right after
		/// construction.
		/// </summary>
		public IDObjectReference(int refID, T reference)
		{
			this.ID = refID;
			this.References = new SortedIIDList<T>();
			this.References.Add(reference);
		}

		public bool ContainsReference(T reference)
		{
			return this.References.Add(reference);
		}

		/// <summary>
		/// This returns the same enumerator as the interface implementations below, which lets
		/// callers iterate without casting to IEnumerable&lt;T&gt;.
		/// </summary>
		public IEnumerator<T> GetReferenceEnumerator()
		{
			return this.References.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.References.GetEnumerator();
		}

		IEnumerator<T> IEnumerable<T>.GetEnumerator()
		{
			return this.References.GetEnumerator();
		}
	}
}
