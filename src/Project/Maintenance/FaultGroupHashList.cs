/*
 * Holds fault groups under one hash code. Each group's UpdateStateChanged is turned into this
 * list's StateChanged by setting UpdateRequired. Every path that adds a group (the one-group
 * constructor, AddFaultGroup, Import) subscribes the handler. The removal paths (ReleaseResources,
 * PurgeNotFound) unsubscribe it and dispose the group. Reading and writing go through a single XML
 * element whose attribute holds the hash code and whose children hold the groups.
 */
using EVRALIX.Common;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Views;
using EVRALIX.Xml;
using EVRALIX.Reports;
using EVRALIX.Collections;
using System;
using System.Collections.Generic;

namespace EVRALIX.Project.Maintenance
{
	/// <summary>
	/// List of fault groups with a hash of the associated equivalent root failures
	/// can contain multiple entries..right now only one entry is used
	/// </summary>
	public class FaultGroupHashList:IXmlReaderPreProcess,IDisposable,IEnumerable<FaultGroup>
	{
		public event EventHandler StateChanged;
		/// <summary>
		/// Never null after either constructor, so the count and lookup members need no null check.
		/// </summary>
		private List<FaultGroup> faultGroups;
    private bool updateRequired;

		private void OnUpdateStateChanged(EventArgs e)
		{
			if (StateChanged != null)
				StateChanged(this,e);
		}

		/// <summary>
		/// Set from the first group in the one-group constructor or from XML in InitializeReader.
		/// AddFaultGroup leaves it unchanged.
		/// </summary>
		public int HashCode {get;private set;}
		public int Count => faultGroups.Count;
		public bool MoreThanOne => faultGroups.Count > 1;
		public bool UpdateRequired 
		{
			get
			{
        return updateRequired;
      } 
			// StateChanged is raised on every assignment, even when the value does not change.
			set 
			{
        updateRequired = value;
				OnUpdateStateChanged(EventArgs.Empty);
			}
		}
    
		public void ApplyUpdates()
		{
			// Clears the backing field rather than the property, so no StateChanged is raised. It
			// is cleared before the UpdateHie calls.
			updateRequired = false;
			foreach (var faultGroup in faultGroups)
			{
				faultGroup.UpdateHie();
			}
		}

		public FaultGroup FirstFaultGroup => ((faultGroups.Count > 0) ? faultGroups[0]: null);
		internal bool ContainsFaultGroups=> faultGroups.Count > 0;

		public FaultGroup this[int index] => faultGroups[index];

		public FaultGroupHashList() 
		{
			HashCode = 0;
			faultGroups=new List<FaultGroup>();
		}

		public FaultGroupHashList(FaultGroup faultGroup)
		{
			HashCode = faultGroup.FaultGroupHashCode;
			faultGroups = new List<FaultGroup>();
			faultGroups.Add(faultGroup);
			faultGroup.UpdateStateChanged += new System.EventHandler(FaultGroup_UpdateStateChanged);
		}

		public void Dispose()
		{
			ReleaseResources(true);
		  GC.SuppressFinalize(this);
		}

		public void ReleaseResources(bool hardRemove)
		{
			// With hardRemove false nothing happens.
			if (hardRemove)
			{
				if (StateChanged != null)
				{
					// Works on a snapshot of the delegates. Removing each one in turn leaves
					// StateChanged with no subscribers.
					var eventHandlerList=StateChanged.GetInvocationList();
					for (int i=0;i<eventHandlerList.Length;i++)
					{
						var eventHandler=(EventHandler) eventHandlerList[i];
						StateChanged-=eventHandler;
					}
				}

				foreach (var faultGroup in faultGroups)
				{
					// A new delegate for the same method and target compares equal, so this
					// removes the earlier subscription.
					faultGroup.UpdateStateChanged -= new System.EventHandler(this.FaultGroup_UpdateStateChanged);
					faultGroup.Dispose();
				}
				faultGroups.Clear();
			}
		}
	
		private void FaultGroup_UpdateStateChanged(object sender,System.EventArgs e)
		{
			UpdateRequired = true;
		}

		public void AddFaultGroup(FaultGroup faultGroup)
		{
			// A group is skipped, and not subscribed, when any held group's ContainsFaultGroup
			// reports it.
			if ((ContainsFaultGroup(faultGroup) == false))
			{
				faultGroups.Add(faultGroup);
				faultGroup.UpdateStateChanged += new System.EventHandler (FaultGroup_UpdateStateChanged);
			}
		}

		public bool ContainsFaultGroup(FaultGroup faultGroup)
		{
			foreach (var f in faultGroups)
			{
				if (f.ContainsFaultGroup(faultGroup))
					return true;
			}
			return false;
		}

		public FaultGroup FindFaultGroup(SortedIntList eqvFailRootSteps,SortedIntList eqvEnvelopedRootSteps,SortedIntList eqvRootSteps)
		{
			foreach (var faultGroup in faultGroups)
			{
				if ((faultGroup.EqualFaultGroup(eqvFailRootSteps,eqvEnvelopedRootSteps,eqvRootSteps)))
					return faultGroup;
			}
			return null;
		}

		public void RemoveFaultGroup(FaultGroup sourceFaultGroup)
		{
			// The list itself is not changed. For each held group containing the source, the
			// source is overwritten with that group.
			foreach (var destinationFaultGroup in faultGroups)
			{
				if ((destinationFaultGroup.ContainsFaultGroup(sourceFaultGroup)))
					sourceFaultGroup.OverwriteWith(destinationFaultGroup);
			}
		}

		internal void SetFound(bool found)
		{
			foreach (var faultGroup in faultGroups)
			{
				faultGroup.FoundFaultGroup = found;
			}
		}

		internal void PurgeNotFound()
		{
			// Runs backwards so RemoveAt does not shift indices still to visit. With three groups
			// where 0 and 2 are unfound, it removes index 2 then index 0.
			for (int itemIndex=faultGroups.Count - 1;itemIndex >= 0;itemIndex += -1)
			{
				var faultgroup=faultGroups[itemIndex];
				if ((faultgroup.FoundFaultGroup == false))
				{
					faultgroup.UpdateStateChanged -= new System.EventHandler(this.FaultGroup_UpdateStateChanged);
					faultgroup.Dispose();
					faultGroups.RemoveAt(itemIndex);
				}
			}
		}

		#region IXmlReader Implementation

		public void InitializeReader (MlReader reader)
		{
			HashCode = reader.ReadAttributeInt (XmlMl.Sel.HashCode);
		}

		public bool Import(MlReader reader,string childElementName)
		{
			// The name match ignores case. True is returned even when no item is read, so the
			// element counts as handled. Other names return false.
			if (String.Equals(childElementName,XmlMl.Sel.FaultGroup,StringComparison.InvariantCultureIgnoreCase))
			{
				FaultGroup item= reader.ReadClassData<FaultGroup>(childElementName);
				if (item != null)
				{
					item.UpdateStateChanged += new System.EventHandler(FaultGroup_UpdateStateChanged);
					faultGroups.Add(item);
				}
				return true;
			}
		
			return false;
		}

		public void SaveToXml(System.Xml.XmlWriter writer)
		{
			writer.WriteStartElement (XmlMl.Sel.FaultGroupsHashList);
			writer.WriteAttributeString (XmlMl.Attribute.HashCode,HashCode.ToString());
			foreach (FaultGroup faultGroup in faultGroups)
				faultGroup.WriteXml(writer);
			writer.WriteEndElement ();
		}

		#endregion
		#region IEnumerator

    /// <summary>
    /// Hands out the inner list's enumerator. Adding or removing groups while enumerating makes
    /// List throw InvalidOperationException.
    /// </summary>
    public IEnumerator<FaultGroup> GetEnumerator ()
		{
      return faultGroups.GetEnumerator ();
		}

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator ()
		{
      return faultGroups.GetEnumerator ();
   }
		#endregion
	}
}
