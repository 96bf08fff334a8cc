/*
 * Holds every IID registered under one hash code and finds one of them by exact Name match.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using EVRALIX.Collections;

namespace EVRALIX.Project.IDs
{
	internal class IIDHashCollection
	{
		private List<IID> IIDObjects { get; set; }

		public int HashCode { get; private set; }

		/// <summary>
		/// The bucket starts with the IID that created it. Later collisions on the same hash code
		/// are added through AddIID, and duplicates are not rejected.
		/// </summary>
		public IIDHashCollection(IID iid, int hashCode)
		{
			this.IIDObjects = new List<IID>();
			this.HashCode = hashCode;
			this.IIDObjects.Add(iid);
		}

		public void AddIID(IID aiid)
		{
			this.IIDObjects.Add(aiid);
		}

		/// <summary>
		/// This scans in insertion order and returns the first IID whose Name equals the argument,
		/// or null if none matches.
		/// </summary>
		public IID FindIID(string name)
		{
			foreach (IID iid in this.IIDObjects)
			{
				if (iid.Name == name)
				{
					return iid;
				}
			}
			return null;
		}
	}
}
