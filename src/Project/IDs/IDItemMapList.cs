/*
 * Keeps sorted lookup tables that match design items and ID pairs by numeric keys. IDItemMap
 * copies an Item's IDs and object IDs and packs its Hier_Ext_ID hash and eXpressID into one long
 * key, LongID. IDItemMapList keeps these maps in ascending LongID order. IDMapList keeps IDMap
 * pairs in ascending OldID order. Both lists find entries by binary search, add only keys not yet
 * present, and return null when a lookup finds nothing.
 */
using EVRALIX.Project.Design;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EVRALIX.Project.IDs
{
    /// <summary>
    /// Groups IDs under one hash code, which comes from the first ID; the constructor seeds the
    /// list with that ID.
    /// </summary>
    internal class IDHashList
    {
        public List<ID> IDs { get; private set; }
        public int HashCode { get; private set; }
        public IDHashList(ID item)
        {
            this.IDs = new List<ID>();
            this.HashCode = item.HashCode;
            this.IDs.Add(item);
        }
    }

    internal class IDItemMap
    {
        public int ID { get; set; }
        public int eXpressID { get; set; }
        public string Hier_ExtID { get; set; }
        public int HashCode { get; set; }
        public long LongID { get; set; }
        public List<IDObjectMap> Objects { get; set; }

        public IDItemMap(Item item)
        {
            this.ID = item.ID;
            this.eXpressID = item.eXpressID;
            this.Hier_ExtID = item.Hier_Ext_ID;
            // Hier_Ext_ID must not be null, or GetHashCode throws here.
            this.HashCode = this.Hier_ExtID.GetHashCode();
            // The hash is shifted left 11 bits and OR'd with eXpressID, so a hash of 3 and an
            // eXpressID of 5 give 6144 | 5 = 6149; this value is the sort and search key for
            // IDItemMapList.
            this.LongID = ((long)(this.HashCode) << 11) | this.eXpressID;

            // Objects stays null, not empty, when the item has no objects, so readers must
            // null-check it.
            if (item.Objects.Count > 0)
            {
                this.Objects = new List<IDObjectMap>();
                foreach (ItemObject io in item.Objects)
                    this.Objects.Add(new IDObjectMap(io));
            }
        }
    }

    internal class IDItemMapList
    {
        /// <summary>
        /// The list is kept ascending by LongID with no two entries sharing a LongID, and every
        /// binary search below depends on that order.
        /// </summary>
        private List<IDItemMap> _list;
        public IDItemMapList()
        {
            this._list = new List<IDItemMap>();
        }

        /// <summary>
        /// Find or add new IDItemMap, return true if it was added
        /// </summary>
        /// <param name="item">Base item</param>
        /// <returns>False if already existed else true</returns>
        public bool AddItem(Item item)
        {
            IDItemMap newmap = new IDItemMap(item);
            long longid = newmap.LongID;

            int min = 0;
            int max = this._list.Count;
            // This is a lower-bound search that leaves min at the first entry whose LongID is >=
            // longid, or at Count; for keys [10, 20, 30] and 25 it narrows to min = 2, which is
            // where the new map is inserted.
            while (min < max)
            {
                int index = min + ((max - min) / 2);
                if (this._list[index].LongID < longid)
                    min = index + 1;
                else
                    max = index;
            }
            // On an equal key the existing entry is kept, the new map is dropped and the list is
            // unchanged.
            if (min < this._list.Count)
                if (this._list[min].LongID == longid)
                    return false;

            // item not found
            if (min >= this._list.Count)
                this._list.Add(newmap);
            else
                this._list.Insert(min, newmap);

            return true;
        }

        public IDItemMap FindByItem(Item item)
        {
            // A full map, including copies of the item's objects, is built only to derive the
            // search key.
            IDItemMap find = new IDItemMap(item);
            long longid = find.LongID;

            int min = 0;
            int max = this._list.Count;
            while (min < max)
            {
                int index = min + ((max - min) / 2);
                if (this._list[index].LongID < longid)
                    min = index + 1;
                else
                    max = index;
            }
            // The item is absent unless the lower-bound slot holds exactly the same key.
            if (min < this._list.Count)
                if (this._list[min].LongID == longid)
                    return this._list[min];
            return null;
        }

        public IDItemMap FindByIdAndExtId(int exid, string hier_ext_id)
        {
            // The key is rebuilt without an Item, and widening to long before the shift matches
            // the cast in IDItemMap, so passing an item's eXpressID and Hier_Ext_ID finds the same
            // entry as FindByItem.
            long hashcode = hier_ext_id.GetHashCode();
            long longid = (hashcode << 11) | exid;

            int min = 0;
            int max = this._list.Count;
            while (min < max)
            {
                int index = min + ((max - min) / 2);
                if (this._list[index].LongID < longid)
                    min = index + 1;
                else
                    max = index;
            }
            if (min < this._list.Count)
                if (this._list[min].LongID == longid)
                    return this._list[min];
            return null;
        }
    }

    internal class IDMap
    {
        public int OldID { get; set; }
        public int NewID { get; set; }

        public IDMap(int oldid, int newid)
        {
            this.OldID = oldid;
            this.NewID = newid;
        }

        /// <summary>
        /// Each read builds a new (0, 0) instance, so changing one returned value does not affect
        /// later ones.
        /// </summary>
        public static IDMap Empty { get { return new IDMap(0, 0); } }
    }

    internal class IDMapList
    {
        /// <summary>
        /// The list is kept ascending by OldID with unique OldIDs, and NewID plays no part in
        /// ordering or matching.
        /// </summary>
        private List<IDMap> _list;
        public IDMapList()
        {
            this._list = new List<IDMap>();
        }

        /// <summary>
        /// Add IDMap if not yet in list
        /// </summary>
        /// <param name="idmap"></param>
        /// <returns>False if was already existed in list, true if added</returns>
        public bool AddMap(IDMap idmap)
        {
            // Only OldID is compared, so a second map with the same OldID but another NewID is
            // rejected and the first mapping stays.
            int id = idmap.OldID;

            // find insert point and insert
            int min = 0;
            int max = this._list.Count; // easier with last and not length
            while (min < max)
            {
                int index = min + ((max - min) / 2);
                if (this._list[index].OldID < id)
                    min = index + 1;
                else
                    max = index;
            }
            // check for item found
            if (min < this._list.Count)
                if (this._list[min].OldID == id)
                    return false;

            // item not found
            if (min >= this._list.Count)
                this._list.Add(idmap);
            else
                this._list.Insert(min, idmap);

            return true;
        }

        public IDMap FindMapByOldId(int id)
        {
            int min = 0;
            int max = this._list.Count;
            while (min < max)
            {
                int index = min + ((max - min) / 2);
                if (this._list[index].OldID < id)
                    min = index + 1; // not inclusive
                else
                    max = index; // max length not inclusive 
            }
            // The search leaves min at the first entry whose OldID is >= id, which is a match only
            // if it is equal.
            if (min < this._list.Count)
                if (this._list[min].OldID == id)
                    return this._list[min];
            return null;
        }
    }

    /// <summary>
    /// Copies only the ID and eXpressID of an ItemObject.
    /// </summary>
    internal class IDObjectMap
    {
        public int ID { get; set; }
        public int eXpressID { get; set; }
        public IDObjectMap(ItemObject item)
        {
            this.ID = item.ID;
            this.eXpressID = item.eXpressID;
        }
    }
}
