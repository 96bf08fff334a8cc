using System;
using System.Collections.Generic;
using System.Linq;

namespace EVRALIX.Project.IDs
{
    /// <summary>
    /// Keeps buckets of IDs sorted by ascending hash code so lookups can binary-search. While
    /// CanParse is true, identifiers are treated as integers and the list is not consulted.
    /// </summary>
    public class SortedIDHashList
    {
        /// <summary>
        /// Each entry holds every ID whose identifier shares one hash code. Entries stay ordered by
        /// HashCode, and no two entries share a hash.
        /// </summary>
        List<IDHashList> _list;

        /// <summary>
        /// Stays true only while every identifier passed to AddID(String) parses as an integer.
        /// Once false it is never set back to true here.
        /// </summary>
        public Boolean CanParse { get; set; }

        /// <summary>
        /// The ID handed to the next identifier that is not yet in the list. It only increases, so
        /// IDs are never reused.
        /// </summary>
        public Int32 NextID { get; set; }

        /// <summary>
        /// Counts the calls to AddID(String), whether or not the identifier parsed.
        /// </summary>
        public Int32 Count { get; set; }

        public SortedIDHashList()
        {
            _list = new List<IDHashList>();
            NextID = 0;
            Count = 0;
            CanParse = true;
        }

        /// <summary>
        /// Starts IDs at startID. For example, startID 100 gives the first new identifiers 100, 101
        /// and so on.
        /// </summary>
        public SortedIDHashList(Int32 startID)
        {
            _list = new List<IDHashList>();
            NextID = startID;
            CanParse = true;
            Count = 0;
        }

        /// <summary>
        /// Adds the specified ID to the list of IDs as a sorted jagged array allowing fast recall using IndexOf instead of 
        /// using the Linq method Any which is very slow
        /// </summary>
        public void AddID(ID itm)
        {
            //Get the item's hash code
            Int32 hc = itm.HashCode;

            // The search finds the first entry whose hash is not less than hc. That is either the
            // matching bucket or the point that keeps the order sorted.
            Int32 min = 0; //the start of the searching index
            Int32 insertAt; //where to put the item

            //Get the maximum index that we can search
            Int32 max = _list.Count();

            //This while loop uses a binary search to find the key after the current key
            while (min < max)
            {
                //Here we find then next key based on the estimate position (max - min) / 2
                Int32 diff = (max - min) / 2;
                insertAt = min + diff;

                // A strict less-than keeps min on the first entry equal to hc, so an item with a
                // duplicate hash joins the existing bucket.
                if (_list.ElementAt(insertAt).HashCode < hc)
                {
                    min = (insertAt) + 1;
                }
                else
                {
                    max = insertAt;
                }
            }

            //If the minimum is below the count then we have either found an item or an index to insert it
            if (min < _list.Count())
            {
                //Then check to see if it is a match
                if (_list.ElementAt(min).HashCode == hc)
                {
                    //If it is a match then add the new item at that index
                    _list.ElementAt(min).IDs.Add(itm);
                }
                else
                {
                    //if the hashed key is not found then add a new instance
                    _list.Insert(min, new IDHashList(itm));
                }
            }
            else
            {
                // hc is larger than every stored hash, or the list is empty, so appending keeps
                // the order.
                _list.Add(new IDHashList(itm));
            }
        }

        /// <summary>
        /// Only checks whether the identifier parses and counts it. The identifier itself is not
        /// stored.
        /// </summary>
        public void AddID(String xPath)
        {
            Int32 endBracketIndex = 0;

            // endBracketIndex receives the parsed value, which is not used. Only the success flag
            // matters.
            Boolean hasResult = IntParser.TryParse(xPath, ref endBracketIndex);

            if(!hasResult)
            {
                // One identifier that fails to parse switches the whole list to hash lookup.
                CanParse = false;
            }

            Count = Count + 1;
        }

        public void RecalculateAllIDS()
        {
            if (!CanParse)
            {
                // Only reserves room for Count entries. No IDs are created or changed here.
                _list.Capacity = Count;
            }
        }

        /// <summary>
        /// Gets the ID int value from the list of IDs
        /// </summary>
        public Int32 GetID(String xPath, Object data)
        {
            // Receives the parsed value when the identifier is numeric.
            Int32 key = 0;

            Boolean isXPath = !string.IsNullOrWhiteSpace(xPath);

            if (!isXPath)
            {
                // A blank identifier always maps to 0, in both modes.
                return 0;
            }

            if(CanParse)
            {
                if (IntParser.TryParse(xPath, ref key))
                {
                    return key;
                }

                // A non-numeric identifier in parse mode gets -1 and is not added.
                return -1;
            }
            else
            {
                Int32 hash = StringHasher.Hash(xPath);

                //Get the maximum index that we can search
                Int32 min = 0; //the start of the searching index
                Int32 max = _list.Count();
                Int32 diff;
                Int32 index;

                while(min < max)
                {
                    //Here we find then next key based on the estimate position (max - min) / 2
                    diff = (max - min) / 2;
                    index = min + diff;

                    // Using >= narrows to the first bucket with this hash, the same one AddID
                    // would pick.
                    if(_list.ElementAt(index).HashCode >= hash)
                    {
                        //Here we adjust the maximum index to the current index if the item is the same or less than the current one
                        //We now move the max index back half way.
                        max = index;
                    }
                    else
                    {
                        //Here we adjust the minimum index to the estimated position as this will be the highest value
                        min = (index) + 1;
                    }
                }

                if (min < _list.Count() && _list.ElementAt(min).HashCode == hash)
                {
                    //If the key is a match then we search for a match
                    foreach (ID id in _list.ElementAt(min).IDs)
                    {
                        // Different identifiers can share a hash, so the exact string decides the
                        // match.
                        if (!String.Equals(id.DiagML_ID, xPath))
                        {
                            continue;
                        }

                        return id.Int_ID;
                    }

                    //Here we need to add the item to the list
                    Int32 newID = NextID;
                    // The ID is consumed only when a new identifier is stored.
                    NextID = NextID + 1;

                    ID newItem = new ID(xPath, newID, hash, data);
                    _list.ElementAt(min).IDs.Add(newItem);

                    return newID;
                }
                else
                {
                    //No matches could be found so create a new ID
                    Int32 newID = NextID;
                    NextID = NextID + 1;

                    IDHashList hashList = new IDHashList(new ID(xPath, newID, hash, data));
                    // min is the sorted insertion point from the search above, so inserting here
                    // keeps the order.
                    _list.Insert(min, hashList);

                    return newID;
                }
            }
        }

        /// <summary>
        /// Read-only counterpart of GetID(String, Object). It returns -1 instead of adding an
        /// unknown identifier.
        /// </summary>
        public Int32 GetIndex(String xPath)
        {
            Boolean isXPath = !string.IsNullOrWhiteSpace(xPath);

            if (!isXPath)
            {
                return 0;
            }

            if (CanParse)
            {
                // In parse mode the identifier is converted directly, with no list lookup.
                return Convert.ToInt32(xPath);
            }
            else
            {
                Int32 hash = StringHasher.Hash(xPath);

                //Get the maximum index that we can search
                Int32 min = 0; //the start of the searching index
                Int32 max = _list.Count();
                Int32 diff;
                Int32 index;

                while (min < max)
                {
                    //Here we find then next key based on the estimate position (max - min) / 2
                    diff = (max - min) / 2;
                    index = min + diff;

                    if (_list.ElementAt(index).HashCode >= hash)
                    {
                        //Here we adjust the maximum index to the current index if the item is the same or less than the current one
                        //We now move the max index back half way.
                        max = index;
                    }
                    else
                    {
                        //Here we adjust the minimum index to the estimated position as this will be the highest value
                        min = (index) + 1;
                    }
                }

                if (min < _list.Count() && _list.ElementAt(min).HashCode == hash)
                {
                    //If the key is a match then we search for a match
                    foreach (ID id in _list.ElementAt(min).IDs)
                    {
                        if (!String.Equals(id.DiagML_ID, xPath))
                        {
                            continue;
                        }

                        return id.Int_ID;
                    }

                    // The hash matched, but no stored identifier equals xPath.
                    return -1;
                }
                else
                {
                    return -1;//No matches could be found
                }
            }
        }

        /// <summary>
        /// Always searches the hash list, whatever CanParse is. It returns the stored ID object, or
        /// null if there is none.
        /// </summary>
        public ID GetIDByExtID(String extID) => GetID(extID);
        public Object GetObj(String xPath) => GetID(xPath)?.IDObject;

        public ID GetID(String xPath)
        {
            Boolean isXPath = !string.IsNullOrWhiteSpace(xPath);

            if (!isXPath)
            {
                return null;
            }

                Int32 hash = StringHasher.Hash(xPath);

                //Get the maximum index that we can search
                Int32 min = 0; //the start of the searching index
                Int32 max = _list.Count();
                Int32 diff;
                Int32 index;

                while (min < max)
                {
                    //Here we find then next key based on the estimate position (max - min) / 2
                    diff = (max - min) / 2;
                    index = min + diff;

                    if (_list.ElementAt(index).HashCode >= hash)
                    {
                        //Here we adjust the maximum index to the current index if the item is the same or less than the current one
                        //We now move the max index back half way.
                        max = index;
                    }
                    else
                    {
                        //Here we adjust the minimum index to the estimated position as this will be the highest value
                        min = (index) + 1;
                    }
                }

                if (min < _list.Count() && _list.ElementAt(min).HashCode == hash)
                {
                    //If the key is a match then we search for a match
                    foreach (ID id in _list.ElementAt(min).IDs)
                    {
                        if (!String.Equals(id.DiagML_ID, xPath))
                        {
                            continue;
                        }

                        return id;
                    }

                    return null;
                }
                else
                {
                    return null; //No matches could be found
                }
        }

        public Int32 Add(String xPath, Object data) => GetID(xPath, data);
        public Int32 Add(Int32 id) => GetID(id.ToString(), null);
        public Int32 AddString(String xPath, Object data) => GetID(xPath, data);
        public Int32 GetNewID(String xPath, Object data) => GetID(xPath, data);
        public Int32 getKey(String xPath, Object data) => GetID(xPath, data);
        public Int32 Lookup(String xPath, Object data) => GetID(xPath, data);
        public Int32 ObjectIDFor(String xPath, Object data) => GetID(xPath, data);
        public Int32 ResolvePortID(String xPath, Object data) => GetID(xPath, data);
        public Int32 GetSortedStepID(String xPath, Object data) => GetID(xPath, data);
        public Int32 ReceiveOutcomeID(String xPath, Object data) => GetID(xPath, data);
        public Int32 GetObjectKeyFromXmlInt(String xPath, Object data) => GetID(xPath, data);
        public Int32 GetIndexOfIDOrNearestLowerID(String xPath, Object data) => GetID(xPath, data);
        public Int32 GetSortedMeasurementIDsById(String xPath, Object data) => GetID(xPath, data);
        public Int32 GetSortedStimuliIDsById(String xPath, Object data) => GetID(xPath, data);
        public Int32 GetSortedResourceIDsById(String xPath, Object data) => GetID(xPath, data);
        public Int32 GetValueOrDefault(String xPath) => GetID(xPath, null);
        public Int32 IDList(String xPath) => GetID(xPath, null);
        public Int32 Binarysearchkey(String xPath) => GetID(xPath, null);
        public Int32 GetArrayIndex(String xPath) => GetID(xPath, null);
        public Int32 GetResourceID(String xPath) => GetID(xPath, null);
        public Int32 SingleMember(String xPath) => GetID(xPath, null);
        public Int32 GetOldNewOutcomeID(String xPath) => GetID(xPath, null);
        public Int32 GetOldNewStepID(String xPath) => GetID(xPath, null);
        public Int32 GetIntID(Int32 id) => Add(id);
        public Int32 GetIntID(String xPath, Object data) => GetID(xPath, data);
        public Int32 this[String xPath] => GetID(xPath, null);
        public Int32 IndexOf(String xPath) => GetIndex(xPath);
    }
}
