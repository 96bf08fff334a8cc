/*
 * Keeps the ObjectScript entries of one IScriptedObject in ascending ID order and notifies
 * subscribers when entries are added or removed. InsertSorted and Remove share one binary search
 * that finds the first entry whose ID is not below the target; each then changes the list and
 * raises CollectionChanged3. The indexer, Capacity and the ObjectScripts list change the entries
 * directly and raise no event. Subscribers are attached and detached through a lock-free
 * compare-and-swap loop, and Dispose detaches every one of them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace EVRALIX.Project.Scripting
{
	public class IDScriptList :
	IEnumerable<ObjectScript>,
	IEnumerable,
	IDisposable
	{
		#region Events
		/// <summary>
		/// Backing delegate for CollectionChanged3; null while nobody is subscribed.
		/// </summary>
		private EventHandler CollectionChanged = null;

		public event EventHandler CollectionChanged3
		{
			add
			{
				EventHandler original, newHandler;
				// Retries until no other thread replaced the delegate between the read and the
				// swap, so concurrent subscriptions are not lost.
				do
				{
					original = CollectionChanged;
					newHandler = (EventHandler)Delegate.Combine( original, value );

				} while( original != Interlocked.CompareExchange(
					ref CollectionChanged, newHandler, original ) );
			}
			remove
			{
				EventHandler original, newHandler;
				do
				{
					original = CollectionChanged;
					newHandler = (EventHandler)Delegate.Remove( original, value );

				} while( original != Interlocked.CompareExchange(
					ref CollectionChanged, newHandler, original ) );
			}
		}

		private void OnCollectionChanged( EventArgs e )
		{
			if( CollectionChanged != null )
				CollectionChanged( this, e );
		}
		#endregion

		#region Properties
		public IScriptedObject ScriptedObject { get; private set; }

		public List<ObjectScript> ObjectScripts { get; private set; }
		#endregion

		#region Initializers
		/// <summary>
		/// Starts with the given script as the only entry, so the list is ordered from the start.
		/// </summary>
		public IDScriptList( IScriptedObject scriptedObject, ObjectScript objectScript )
		{
			ScriptedObject = scriptedObject;
			ObjectScripts = new List<ObjectScript>();
			ObjectScripts.Add( objectScript );
		}
		#endregion

		#region Destructor
		/// <summary>
		/// Only unowned events and unmanaged resources should be disposed of.
		/// </summary>
		public void Dispose()
		{
			// --Standard Disposal Sequence--
			this.Dispose( true );
			GC.SuppressFinalize( this );
		}

		protected virtual void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( CollectionChanged != null )
				{
					// A copy of the invocation list, so unsubscribing inside the loop does not
					// affect the iteration.
					Delegate[] invList = CollectionChanged.GetInvocationList();
					for( int i = 0; i < invList.Length; i++ )
					{
						//unsubscribe them one by one
						this.CollectionChanged3 -= (EventHandler)invList[i];
					}

				}
			}
		}
		#endregion

		#region List members
		/// <summary>
		/// Gets the list of script steps
		/// </summary>
		/// <param name="index">Index in script</param>
		/// <returns></returns>
		public ObjectScript this[ int index ]
		{
			get
			{
				return ObjectScripts[ index ];
			}
			// InsertSorted and Remove assume ascending IDs, and assigning here neither keeps that
			// order nor raises the event.
			set
			{
				ObjectScripts[ index ] = value;
			}
		}

		public void InsertSorted( ObjectScript item )
		{
			int idx = 0;
			int upper = ObjectScripts.Count;
			int cmpItem = item.ID;

			// For IDs [2,5,9] and item ID 7: i=1 gives 5<7 so idx=2, then i=2 gives 9>=7 so
			// upper=2, and the item goes before 9.
			while( idx < upper )
			{
				// Written as idx plus half the gap rather than (idx+upper)/2, so the sum cannot
				// overflow.
				int i = idx + ( ( upper - idx ) / 2 );

				if( ObjectScripts[ i ].ID >= cmpItem )
					upper = i;
				else
					idx = i + 1;
			}

			// An item with the same ID is already in the list
			if( idx < ObjectScripts.Count && ObjectScripts[ idx ].ID == cmpItem )
				return;

			ObjectScripts.Insert( idx, item );

			OnCollectionChanged( EventArgs.Empty );
		}

		/// <summary>
		/// Matches by ID, not by reference, so any entry with the same ID is removed; nothing
		/// happens and no event is raised if the ID is absent.
		/// </summary>
		public void Remove( ObjectScript item )
		{
			int idx = 0;
			int upper = ObjectScripts.Count;
			int cmpItem = item.ID;

			while( idx < upper )
			{
				int i = idx + ( upper - idx ) / 2;

				if( ObjectScripts[ i ].ID >= cmpItem )
					upper = i;
				else
					idx = i + 1;
			}

			if( idx < ObjectScripts.Count && ObjectScripts[ idx ].ID == cmpItem )
			{
				ObjectScripts.RemoveAt( idx );
				OnCollectionChanged( EventArgs.Empty );
			}
		}

		public int Count => ObjectScripts.Count;

		public int Capacity
		{
			get    
			{
                return ObjectScripts.Capacity;
			}
			set
			{
                ObjectScripts.Capacity = value;
			}
		}

		public IEnumerator<ObjectScript> GetEnumerator()
		{
			return ObjectScripts.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return ObjectScripts.GetEnumerator();
		}

		IEnumerator<ObjectScript> IEnumerable<ObjectScript>.GetEnumerator()
		{
			return ObjectScripts.GetEnumerator();
		}
		#endregion
	}
}
