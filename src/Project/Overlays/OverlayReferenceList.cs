/*
 * Keeps an ordered list of overlay references and relays their notifications. Each reference added
 * through ReadReference or AddReference gets this list's handlers for its StateChanged and
 * ViewsChanged events, and removal takes them off again. A reference's state change sets
 * UpdateRequired, which raises StateChanged on the list, and a view change is forwarded as
 * ViewListUpdated with the original sender. Add, AddReference, Remove and RemoveAt raise
 * ItemsChanged. Refresh clears the flag and pushes it down to each reference, and
 * DetachReferences(true) drops all outside subscribers and unhooks every reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using EVRALIX.Xml;

namespace EVRALIX.Project.Overlays
{
	public sealed class OverlayReferenceList : IEnumerable
	{
		public event EventHandler StateChanged;
		public event EventHandler ItemsChanged;
		public event EventHandler ViewListUpdated;

		List<OverlayReference> references;
		/// <summary>
		/// Dirty flag. The setter raises StateChanged on every assignment, even when the value is
		/// unchanged, while Refresh writes the field directly and raises nothing.
		/// </summary>
		bool updateRequired;

		public bool UpdateRequired
		{
			get
			{
				return updateRequired;
			}
			set
			{
				updateRequired = value;
				OnUpdateStateChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Clears the list's own flag silently, then calls SetUpdateRequired on each reference from
		/// last to first.
		/// </summary>
		public void Refresh()
		{
			updateRequired = false;
			for (int i = references.Count - 1; i >= 0; i--)
			{
				references[i].SetUpdateRequired();
			}
		}

		void OnUpdateStateChanged(EventArgs e)
		{
			if (StateChanged != null)
				StateChanged(this, e);
		}

		void OnCollectionChanged(EventArgs e)
		{
			if (ItemsChanged != null)
				ItemsChanged(this, e);
		}

		/// <summary>
		/// Passes the original sender through rather than this list, so subscribers can tell which
		/// reference changed its views.
		/// </summary>
		void OnViewListChanged(object sender, EventArgs e)
		{
			if (ViewListUpdated != null)
				ViewListUpdated(sender, e);
		}
		public OverlayReferenceList()
		{
			references = new List<OverlayReference>();
			Refresh();
		}

		public void ReloadAll()
		{
			DetachReferences(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// With false, nothing happens. With true, each event's invocation list is copied first and
		/// every delegate is removed one by one. Then each reference loses both handlers and is
		/// detached, but the references stay in the list.
		/// </summary>
		public void DetachReferences(bool removeEvents)
		{
			if (removeEvents)
			{
				Delegate[] delegates;

				if (StateChanged != null)
				{
					delegates = StateChanged.GetInvocationList();
					for (int i = 0; i < delegates.Length; i++)
					{
						EventHandler del = (EventHandler)delegates[i];
						StateChanged -= del;
					}
				}
				if (ItemsChanged != null)
				{
					delegates = ItemsChanged.GetInvocationList();
					for (int i = 0; i < delegates.Length; i++)
					{
						EventHandler del = (EventHandler)delegates[i];
						ItemsChanged -= del;
					}
				}
				if (ViewListUpdated != null)
				{
					delegates = ViewListUpdated.GetInvocationList();
					for (int i = 0; i < delegates.Length; i++)
					{
						EventHandler del = (EventHandler)delegates[i];
						ViewListUpdated -= del;
					}
				}
				foreach (OverlayReference reference in references)
				{
					// A new delegate over the same target and method compares equal, so this
					// removes the handler added earlier.
					reference.StateChanged -= new EventHandler(reference_UpdateStateChanged);
					reference.ViewsChanged -= new EventHandler(reference_ViewListChanged);
					reference.Detach();
				}
			}
		}

		public OverlayReference this[int index]
		{
			get
			{
				return references[index];
			}
		}

		/// <summary>
		/// Appends the item read under the tag and hooks both handlers, without raising
		/// ItemsChanged or touching UpdateRequired.
		/// </summary>
		public void ReadReference(MlReader r, String tag)
		{
			OverlayReference item = r.ReadClassData<OverlayReference>(tag);
			item.StateChanged += new EventHandler(reference_UpdateStateChanged);
			item.ViewsChanged += new EventHandler(reference_ViewListChanged);
			references.Add(item);

		}
		void reference_UpdateStateChanged(object sender, EventArgs e)
		{
			UpdateRequired = true;
		}
		public void WriteReferences(XmlWriter w)
		{
			for (int i = 0, c = references.Count; i < c; i++)
			{
				references[i].WriteXml(w);
			}
		}

		public int Capacity
		{
			get
			{
				return references.Capacity;
			}
			set
			{
				references.Capacity = value;
			}
		}

		public int Count
		{
			get
			{
				return references.Count;
			}
		}

		public void Add(OverlayReference item)
		{
			AddReference(item, true);
		}

		/// <summary>
		/// With isNew false, the item is appended and ItemsChanged is raised, but UpdateRequired is
		/// left alone. Add always passes true.
		/// </summary>
		public void AddReference(OverlayReference item, bool isNew)
		{
			references.Add(item);
			item.ViewsChanged += new EventHandler(reference_ViewListChanged);
			item.StateChanged += new EventHandler(reference_UpdateStateChanged);
			OnCollectionChanged(EventArgs.Empty);
			if (isNew) UpdateRequired = true;
		}

		/// <summary>
		/// Returns false and raises nothing when the item is not in the list. Only the first equal
		/// entry is removed.
		/// </summary>
		public Boolean Remove(OverlayReference item)
		{
			Boolean result = references.Remove(item);
			if (result)
			{
				item.StateChanged -= new EventHandler(reference_UpdateStateChanged);
				item.ViewsChanged -= new EventHandler(reference_ViewListChanged);
				OnCollectionChanged(EventArgs.Empty);
				UpdateRequired = true;
			}
			return result;
		}

		private void reference_ViewListChanged(object sender, EventArgs e)
		{
			OnViewListChanged(sender, e);
		}

		/// <summary>
		/// Reads the item before removal so its handlers can be unhooked. An out-of-range index
		/// throws from the list before anything changes.
		/// </summary>
		public void RemoveAt(int index)
		{
			OverlayReference removedItem = references[index];
			references.RemoveAt(index);
			removedItem.StateChanged -= new EventHandler(reference_UpdateStateChanged);
			removedItem.ViewsChanged -= new EventHandler(reference_ViewListChanged);
			OnCollectionChanged(EventArgs.Empty);
			UpdateRequired = true;
		}

		/// <summary>
		/// Reorders in place without raising ItemsChanged. List.Sort does not keep the order of
		/// items that compare equal.
		/// </summary>
		public void SortByFilename()
		{
			references.Sort(new Comparison<OverlayReference>(OverlayReference.CompareByFilename));
		}

		public IEnumerator GetReferenceEnumerator()
		{
			return references.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return references.GetEnumerator();
		}

		public OverlayReference GetForPage(int page) => FindByPage(page);

		/// <summary>
		/// Returns the first reference in list order whose Page equals the argument, or null when
		/// none does.
		/// </summary>
		public OverlayReference FindByPage(int page)
		{
			foreach (OverlayReference reference in references)
			{
				if (reference.Page == page)
				{
					return reference;
				}
			}
			return null;
		}
	}
}
