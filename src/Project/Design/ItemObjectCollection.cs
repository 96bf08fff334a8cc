using System;
using System.Collections.Generic;
using System.Linq;
using EVRALIX.Serialization;

namespace EVRALIX.Project.Design
{
	/// <summary>
	/// A sorted list of ItemObjects
	/// </summary>
	public class ItemObjectCollection : IEnumerable<ItemObject>, IDSISerializer, IDSIEmbeddedSerializer
	{
		/// <summary>
		/// the ffile version (to maintain backwards compatibility)
		/// </summary>
		static readonly short FILEVER = 5;

		/// <summary>
		/// th eembedded file version (to maintain backwards compatibility)
		/// </summary>
		static readonly short EmbeddedFILEVER = 5;

		//the inner list of items
		List<ItemObject> _list;

		/// <summary>
		/// create a new ItemObjectCollection
		/// </summary>
		public ItemObjectCollection()
		{
			_list = new List<ItemObject>();
		}

		//
		//indexers
		//
		/// <summary>
		/// get an item by index #
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public ItemObject this[int index]
		{
			get { return _list[index]; }
		}

		//
		//addition
		//
		/// <summary>
		/// add a new item to the list as an ItemObject
		/// </summary>
		internal void AddItemAsItemObject(Item item)
		{
			// Appending skips the sorted insert, so ContainsId and FindById only work after this
			// if items arrive in ascending ID order or the list is re-sorted.
			ItemObject io = new ItemObject(item);
			//add to the end of the list
			_list.Add(io);
		}

		//
		//detection
		//

		/// <summary>
		/// returns whether or not the ItemObjectCollection contains an ItemObject
		/// </summary>
		/// <param name="ID"></param>
		/// <returns></returns>
		public bool ContainsId(int ID)
		{
			//the items in this list SHOULD be sorted, so we should be able to use a modified binary
			//search-style algorithm to detect if this ID is in here
			int min = 0, max = _list.Count;            //lower and upper bounds can be read from these two values

			//lower bound is INCLUSIVE, while upper bound is EXCLUSIVE
			while (min < max)
			{
				// Writing the midpoint as min plus half the gap cannot overflow the way (min +
				// max) / 2 could near int.MaxValue.
				int c = min + (max - min) / 2;  //get the middle entry
				if (_list[c].ID < ID)
					min = c + 1;       //shift bounds 
				else
					max = c;           //shift bounds
			}

			// After the loop min is the first index whose ID is not less than the target; it
			// equals Count when every ID is smaller, e.g. IDs 2,5,9 and target 12 give min = 3.
			if (min < _list.Count)
				//if min is pointing to something that is equal to our ID, we're good!
				if (_list[min].ID == ID)
					return true;    //we found it!
			//nope...
			return false;
		}
		/// <summary>
		/// returns whether or not the ItemObjectCollection contains an ItemObject
		/// </summary>
		/// <param name="io"></param>
		/// <returns></returns>
		public bool ContainsId(ItemObject io)
		{
			return ContainsId(io.ID);
		}

		//
		//getting
		//
		/// <summary>
		/// get an ItemObject by its ID; this returns null if there is no matching ID
		/// </summary>
		/// <param name="ID"></param>
		public ItemObject FindById(int ID)
		{
			//the items in this list SHOULD be sorted, so we should be able to use a modified binary
			//search-style algorithm to detect if this ID is in here
			int min = 0, max = _list.Count;            //lower and upper bounds can be read from these two values

			//lower bound is INCLUSIVE, while upper bound is EXCLUSIVE
			while (min < max)
			{
				int c = min + (max - min) / 2;  //get the middle entry
				if (_list[c].ID < ID)
					min = c + 1;       //shift bounds 
				else
					max = c;           //shift bounds
			}

			if (min < _list.Count)
				//if min is pointing to something that is equal to our ID, we're good!
				if (_list[min].ID == ID)
					return _list[min];    //we found it!
			//nope...
			return null;
		}

		//
		//inserting
		//

		
		/// <summary>
		/// insert an ItemObject into the list and ensure the list remains sorted by ID;
		/// returns false if this ItemObject is already in the list
		/// </summary>
		/// <param name="io"></param>
		/// <returns></returns>
		public bool Add(ItemObject io) => AddUnique(io);

		public bool AddUnique(ItemObject io)
		{
			//from an iterative binary-search algorithm
			int count = _list.Count;
			int lowerBound = 0, upperBound = count;

			int searchValue = io.ID;

			while (lowerBound < upperBound)
			{
				// For IDs 2,5,9 and ID 6 this ends at lowerBound = 2, so the new item goes before
				// 9.
				int curr = lowerBound + (upperBound - lowerBound) / 2;
				if (_list[curr].ID < searchValue)
					lowerBound = curr + 1;
				else
					upperBound = curr;
			}

			//lowerBound now points to the first element whose ID is not lesser than ours;
			//if that element is this very object, we already exist in the list!
			if (lowerBound < count)
				if (object.ReferenceEquals(_list[lowerBound], io))
					return false;

			//now that we're here, either:
			//lowerBound has pointed to an index that is out of range, and we should just add our element to the end
			//lowerBound has pointed to an element not lesser than us, in which case we should insert it at lowerBound's position

			if (lowerBound >= count) //just add ourselves to the end of the list
				_list.Add(io);

			else
				_list.Insert(lowerBound, io);

			return true;
		}

		//
		//properties
		//
		/// <summary>
		/// get the number of elements in the ItemObjectCollection
		/// </summary>
		public int Count
		{
			get { return _list.Count; }
		}

		#region ienumerable impl
		public IEnumerator<ItemObject> GetEnumerator()
		{
			return _list.GetEnumerator();
		}
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return _list.GetEnumerator();
		}
		#endregion

		#region IDSISerializer Members

		/// <summary>
		/// done at design-time load
		/// </summary>
		/// <param name="p"></param>
		public void Read(ProjectReader p)
		{
			// The version value is read and discarded, so every stored version is parsed with the
			// same layout.
			p.ReadInt16();
			int count = p.ReadInt32();

			for (int i = 0; i < count; i++)
				_list.Add(p.ReadObject<ItemObject>());

			// Re-sorting after load restores the order every binary search here depends on,
			// whatever order the file stored; List.Sort is unstable, so items with equal IDs may
			// swap.
			_list.Sort((ItemObject to1, ItemObject to2) => { return to1.ID.CompareTo(to2.ID); });
		}
		/// <summary>
		/// done at design-time save
		/// </summary>
		public int Write(ProjectWriter p)
		{
			p.Write(FILEVER);
			// The count of 8 is the caller's size figure for the header, not the 6 bytes of an
			// Int16 version plus an Int32 count; keep it in step with WriteEmbeddedFormat, which
			// adds the same 8.
			int ret = 8;
			p.Write(_list.Count);
			for (int i = 0; i < _list.Count; i++)
				ret += p.WriteObject<ItemObject>(_list[i]);
			return ret;
		}


		#endregion

		#region IDSIEmbeddedSerializer Members

		/// <summary>
		/// done at publish time
		/// </summary>
		/// <param name="p"></param>
		public void ReadEmbeddedFormat(ProjectReader p)
		{
			// As in Read, the version is skipped and items are appended to any already present,
			// then the whole list is sorted.
			p.ReadInt16();
			int count = p.ReadInt32();

			for (int i = 0; i < count; i++)
				_list.Add(p.ReadEmbeddedObject<ItemObject>());

			_list.Sort((ItemObject to1, ItemObject to2) => { return to1.ID.CompareTo(to2.ID); });
		}
		/// <summary>
		/// done at design-time publish
		/// </summary>
		public int WriteEmbeddedFormat(ProjectWriter p)
		{
			p.Write(EmbeddedFILEVER);

			int count = _list.Count;
			int size = 0;

			p.Write(count);
			for (int i = 0; i < count; i++)
				size += p.WriteEmbeddedObject<ItemObject>(_list[i]);
			// Same header figure of 8 as Write, added to the sizes returned for each embedded
			// item.
			return 8 + size;
		}

		#endregion
	}
}
