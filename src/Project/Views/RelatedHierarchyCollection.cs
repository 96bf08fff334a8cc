using System;
using System.Collections.Generic;
using EVRALIX.Controls.GridView;
using EVRALIX.Project.Views;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using EVRALIX.Project.Design;
using EVRALIX.Project.Diagnostics;
using EVRALIX.DataConverters.DASH;
using EVRALIX.Project;
using EVRALIX.Reports;
using System.Xml;

namespace EVRALIX.Project.Views
{
	/// <summary>
	/// Represents a collection of <see cref="Hierarchy View"/> objects.
	/// </summary>
	public sealed class RelatedHierarchyCollection : IDSISerializer, IDisposable, System.Collections.IEnumerable
	{
		/// <summary>Element name of one related view (RelatedHierarchy.WriteXml).</summary>
		public const string ELEMENT_ROOT = "views";

		static readonly short FILEVER = (short) ResourceArrays.GetInt32Element(5);
		
		List<RelatedHierarchy> views;
		bool updateRequired;
		
		/// <summary>
		/// Occurs when the state of the collection or object within the collection has been modified.
		/// </summary>
		public event EventHandler StateChanged;
		/// <summary>
		/// Invokes any methods subscribed for the StateChanged event.
		/// </summary>
		void OnUpdateStateChanged(EventArgs e)
		{
			if(StateChanged != null)
				StateChanged(this, e);
		}

		/// <summary>
		/// Occurs when the collection has been changed.
		/// </summary>
		public event EventHandler ItemsChanged;
		/// <summary>
		/// Invokes any methods subscribed for the ItemsChanged event.
		/// </summary>
		void OnCollectionChanged(EventArgs e)
		{
			if( ItemsChanged != null )
				ItemsChanged( this, e );
		}

		/// <summary>
		/// Occurs when the view list changes.
		/// </summary>
		public event EventHandler ViewsChanged;
		/// <summary>
		/// Invokes any methods subscribed for the ViewsChanged event.
		/// </summary>
		void OnViewListChanged( object sender, EventArgs e )
		{
			if( ViewsChanged != null )
				ViewsChanged( sender, e );
		}

		/// <summary>
		/// Gets or sets whether an external refresh is required due to modifications to the internal cache
		/// of this object.
		/// </summary>
		public bool UpdateRequired
		{
			get
			{
				return updateRequired;
			}
			set
			{
				updateRequired = value;
				// StateChanged is raised on every assignment, even when the value does not change.
				OnUpdateStateChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Clears the update flag of the collection and of every view it contains.
		/// </summary>
		public void RefreshViews()
		{
			updateRequired = false;

			// Walks backwards over the list; the order does not matter because each view only
			// clears its own flag. No StateChanged event is raised, unlike setting UpdateRequired.
			for(int count = views.Count; count-- > 0;)
				views[count].ClearUpdateRequired();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="EVRALIX.Project.Views.RelatedHierarchyCollection"/> class.
		/// </summary>
		public RelatedHierarchyCollection()
		{
			views = new List<RelatedHierarchy>();
			// Called while the list is still empty, so this only sets updateRequired to false.
			RefreshViews();
		}

		#region IDisposable Members

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			ReleaseResources( true );
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		public void ReleaseResources( bool explicitlyDisposed )
		{
			if( explicitlyDisposed )
			{
				// Removes every subscriber so that listeners do not keep this collection alive,
				// and later events reach no one.
				if(StateChanged != null)
				{
					Delegate[] handlers = StateChanged.GetInvocationList();
					for( int count = 0; count < handlers.Length; count++ )
					{
						EventHandler handler = (EventHandler) handlers[count];
						StateChanged -= handler;
					}
				}

				if( ItemsChanged != null )
				{
					Delegate[] handlers = ItemsChanged.GetInvocationList();
					for( int count = 0; count < handlers.Length; count++ )
					{
						EventHandler handler = (EventHandler) handlers[count];
						ItemsChanged -= handler;
					}
				}

				if( ViewsChanged != null )
				{
					Delegate[] handlers = ViewsChanged.GetInvocationList();
					for( int count = 0; count < handlers.Length; count++ )
					{
						EventHandler handler = (EventHandler) handlers[count];
						ViewsChanged -= handler;
					}
				}

				// Views are unsubscribed and disposed but stay in the list, so the collection
				// still counts and enumerates disposed views afterwards.
				foreach( RelatedHierarchy view in views)
				{
					view.StateChanged -= new EventHandler( View_UpdateStateChanged );
					view.ViewListModified -= new EventHandler( view_ViewListChanged );
					view.Dispose();
				}
			}
		}

		#endregion

		#region Collection Members

		/// <summary>
		/// Gets the <see cref="Hierarchy View"/> at the specified index.
		/// </summary>
		public RelatedHierarchy this[int index]
		{
			get
			{
				return views[index];
			}
		}

		/// <summary>
		/// Imports a <see cref="Hierarchy View"/> from the reader.
		/// </summary>
		public RelatedHierarchy ReadHierarchy( MlReader reader, string xmlNodeName )
		{
			RelatedHierarchy view = reader.ReadClassData<RelatedHierarchy>(xmlNodeName);
			// Added without notification, so importing from XML raises no ItemsChanged and leaves
			// UpdateRequired unchanged; a view whose external identifier already exists is still
			// returned but not held.
			AddViewNotifying(view, false);
			return view;
		}

		void View_UpdateStateChanged(object sender, EventArgs e)
		{
			// Any change in a held view marks the whole collection as needing a refresh and raises
			// StateChanged.
			UpdateRequired = true;
		}

		public void SaveViews(XmlWriter writer)
		{
			// Views are written in list order with no enclosing element, so the caller supplies
			// any wrapping element.
			for(int count = 0; count < views.Count; count++)
				views[count].WriteXml(writer);
		}

		/// <summary>
		/// Gets or sets the capacity
		/// </summary>
		public int Capacity
		{
			get
			{
				return views.Capacity;
			}
			set
			{
				views.Capacity = value;
			}
		}

		/// <summary>
		/// Gets the number of elements contained in the <see cref="EVRALIX.Project.Views.RelatedHierarchyCollection"/>.
		/// </summary>
		public int Count
		{
			get
			{
				return views.Count;
			}
		}

		/// <summary>
		/// Adds a <see cref="Hierarchy View"/> to the end of the collection.
		/// </summary>
		public void AddView( RelatedHierarchy view )
		{
			AddViewNotifying( view, true );
		}

		/// <summary>
		/// Adds a <see cref="Hierarchy View"/> to the end of the collection unless a view with the same external identifier exists.
		/// </summary>
		/// <param name="notify">
		/// Determines if the collection should raise any events when the <see cref="Hierarchy View"/> is added.
		/// </param>
		public void AddViewNotifying( RelatedHierarchy view, bool notify )
		{
			// Duplicates are detected only by Hier_Ext_ID, with ==; a second view with the same
			// external identifier is silently ignored, with no handlers attached and no events
			// raised.
			bool exists = false;
			foreach( RelatedHierarchy existing in views )
			{
				if( existing.Hier_Ext_ID == view.Hier_Ext_ID )
				{
					exists = true;
					break;
				}
			}

			if( !exists )
			{
				views.Add( view );
				view.StateChanged += new EventHandler( View_UpdateStateChanged );
				view.ViewListModified += new EventHandler( view_ViewListChanged );
				if ( notify )
				{
					OnCollectionChanged(EventArgs.Empty);
					UpdateRequired = true;
				}
			}
		}

		void view_ViewListChanged(object sender, EventArgs e)
		{
			// Passes on the sender of the original view instead of this collection, so listeners
			// can tell which view changed.
			OnViewListChanged(sender, e);
		}

		/// <summary>
		/// Removes a given <see cref="Hierarchy View"/> from the collection.
		/// </summary>
		/// <returns>True if the view was removed; otherwise false.</returns>
		public bool RemoveView( RelatedHierarchy view )
		{
			bool removed = views.Remove( view );
			if( removed )
			{
				view.StateChanged -= new EventHandler( View_UpdateStateChanged );
				view.ViewListModified -= new EventHandler( view_ViewListChanged );
				OnCollectionChanged(EventArgs.Empty);
				UpdateRequired = true;
			}

			return removed;
		}

		/// <summary>
		/// Removes a <see cref="Hierarchy View"/> at the specified index.
		/// </summary>
		public void RemoveViewAt( int index )
		{
			// Out-of-range indexes return quietly instead of throwing, so callers cannot tell a
			// no-op from a removal.
			if ( index > views.Count - 1 || index < 0)
				return;

			RelatedHierarchy view = views[index];
			views.RemoveAt( index );
			view.StateChanged -= new EventHandler( View_UpdateStateChanged );
			view.ViewListModified -= new EventHandler( view_ViewListChanged );
			// Here UpdateRequired is set before ItemsChanged is raised, the reverse of
			// AddViewNotifying and RemoveView, so StateChanged listeners run before ItemsChanged
			// listeners on this path.
			UpdateRequired = true;
			OnCollectionChanged( EventArgs.Empty );
		}

		/// <summary>Whether a related hierarchy has the given HierID.</summary>
		public bool Contains(int hierID) => FindViewByHierId(hierID) != null;

		/// <summary>
		/// Gets the <see cref="Hierarchy View"/> whose properties match a given <see cref="EVRALIX.Reports.ReportHierarchy"/> identifier.
		/// </summary>
		public RelatedHierarchy FindViewByHierId(int viewID)
		{
			// Searches from the end, so when several views share a HierID the last one in the list
			// is returned. Returns null when none matches.
			for(int count = views.Count; count-- > 0;)
				if(views[count].HierID == viewID) return views[count];

			return null;
		}

		/// <summary>
		/// Gets the <see cref="Hierarchy View"/> whose properties match a given <see cref="EVRALIX.Reports.ReportHierarchy"/> identifier.
		/// </summary>
		public RelatedHierarchy FindViewByExternalId(string hierarchyID)
		{
			// Also searches from the end and compares with string ==, which is ordinal and
			// case-sensitive; a null hierarchyID matches a view whose Hier_Ext_ID is null.
			for(int count = views.Count; count-- > 0;)
				if( views[count].Hier_Ext_ID == hierarchyID) return views[count];


			return null;
		}

		/// <summary>
		/// Returns the zero-based index of the first occurence of a <see cref="Hierarchy View"/> within the collection.
		/// </summary>
		public int IndexOfView( RelatedHierarchy view )
		{
			return views.IndexOf( view );
		}

		/// <summary>
		/// Inserts a <see cref="Hierarchy View"/> at the specified index.
		/// </summary>
		public void SetViewAt( int index, RelatedHierarchy view )
		{
			// Unlike AddViewNotifying, insertion does not check Hier_Ext_ID, so this path can hold
			// two views with the same external identifier. An index equal to Count appends;
			// out-of-range indexes are ignored without error.
			if ( index < 0 || index > views.Count ) return;

			views.Insert( index, view );
			view.StateChanged += new EventHandler( View_UpdateStateChanged );
			view.ViewListModified += new EventHandler( view_ViewListChanged );
			OnCollectionChanged( EventArgs.Empty );
			UpdateRequired = true;
		}

		/// <summary>
		/// Sorts views by view name
		/// </summary>
		public void Sort()
		{
			// List.Sort is not stable, so views with equal names may swap places. No events are
			// raised and UpdateRequired is not set.
			views.Sort( SortByViewName );
		}

		private int SortByViewName(RelatedHierarchy view1, RelatedHierarchy view2)
		{
			// String.Compare with two arguments compares using the current culture, so the order
			// can differ between machines; null names sort first.
			return String.Compare(view1.ViewName, view2.ViewName);
		}

			
		/// <summary>
		/// Loads the <see cref="EVRALIX.Project.Views.RelatedHierarchyCollection"/> from a file.
		/// </summary>
		public void Read( ProjectReader reader )
		{
			if(reader == null) 
				throw new ArgumentNullException();
			// Replaces the list wholesale and attaches handlers to the loaded views; no ItemsChanged
			// or StateChanged event is raised.
			views = reader.ReadList<RelatedHierarchy>();
			foreach( RelatedHierarchy view in views )
			{
				view.StateChanged += new EventHandler( View_UpdateStateChanged );
				view.ViewListModified += new EventHandler( view_ViewListChanged );
			}
		}

		/// <summary>
		/// Saves the <see cref="EVRALIX.Project.Views.RelatedHierarchyCollection"/> to a file.
		/// </summary>
		/// <returns>The number of bytes written.</returns>
		public int Write( ProjectWriter writer )
		{
			// The version value is written before the list. Read does not consume it, so any code
			// reading this data back must handle the version first.
			int length = writer.Write(FILEVER);
			length += writer.WriteList<RelatedHierarchy>(views);

			return length;
		}

		#endregion

		/// <summary>
		/// Returns an enumerator that iterates through the collection.
		/// </summary>
		public System.Collections.IEnumerator GetViewEnumerator()
		{
			return views.GetEnumerator();
		}
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return views.GetEnumerator();
		}

		/// <summary>
		/// Determines whether a view exists for the parent of the given hierarchy data.
		/// </summary>
		/// <param name="hierarchyData">The <see cref="EVRALIX.Project.Design.HierData"/>.</param>
		/// <returns>True if a view's hierarchy identifier matches the parent identifier of the given <see cref="EVRALIX.Project.Design.HierData"/>; otherwise false.</returns>
		public bool HasParentView(HierData hierarchyData)
		{
			if(hierarchyData == null) 
				return false;

			foreach(RelatedHierarchy view in views)
			{
				if(hierarchyData.ParentID == view.HierID) 
					return true;
			}
			return false;
		}

		/// <summary>
		/// Determines whether a view with the given hierarchy identifier exists.
		/// </summary>
		public bool ContainsHierId(int hierarchyID)
		{
			foreach(RelatedHierarchy view in views)
			{
				if(view.HierID == hierarchyID) return true;
			}
			return false;
		}
		
		/// <summary>Removes every view without disposing it; the caller disposes them.</summary>
		public void Clear() => views.Clear();

		/// <summary>
		/// Removes and disposes all <see cref="Hierarchy View"/>s of the <see cref="EVRALIX.Project.Views.RelatedHierarchyCollection"/>.
		/// </summary>
		public void DisposeAndClear()
		{
			// Iterates from the end so RemoveAt does not shift the items still to visit. Handlers
			// are not detached here, so a disposed view still holds a reference back to this
			// collection. No events are raised.
			for(int count = Count; count-- > 0;)
			{
				RelatedHierarchy view = views[count];
				views.RemoveAt( count );
				view.Dispose();
			}
		}
	}
}
