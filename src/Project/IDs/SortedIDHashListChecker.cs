using System;
using System.Collections.Generic;
using System.Linq;

namespace EVRALIX.Project.IDs
{
    /// <summary>
    /// This checker is used for validation purposes where you are checking an entire workspace projects data
    /// </summary>
    internal class SortedIDHashListChecker
    {
        /// <summary>
        /// Same sorted-bucket layout as SortedIDHashList, but with no ID generation and no numeric
        /// parsing.
        /// </summary>
        List<IDHashList> _list;

        /// <summary>
        /// Adds the specified ID to the list of IDs as a sorted jagged array allowing fast recall using IndexOf instead of 
        /// using the Linq method Any which is very slow
        /// </summary>
        public void AddID(ID itm)
        {
            //Get the item's hash code
            Int32 hc = itm.HashCode;

            // The binary search finds the first entry whose hash is not less than hc, so that the
            // list stays sorted by hash code.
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

                // A strict comparison stops min on the first equal hash, so items that share a
                // hash share one bucket.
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
                // hc is larger than every stored hash, or the list is empty.
                _list.Add(new IDHashList(itm));
            }
        }

        /// <summary>
        /// Starts empty, so a workspace check builds its own index through AddID.
        /// </summary>
        public SortedIDHashListChecker()
        {
            _list = new List<IDHashList>();
        }

        /// <summary>
        /// Returns the stored ID whose identifier equals xPath exactly. It returns null for a blank
        /// or unknown identifier and never adds anything.
        /// </summary>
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

                // Using >= finds the first bucket with this hash, the one AddID filled.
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
                    // A hash collision can put different identifiers in one bucket, so the full
                    // string is compared.
                    if (!String.Equals(id.DiagML_ID, xPath))
                    {
                        continue;
                    }

                    return id;
                }

                // Hash found, but no identifier in that bucket matched.
                return null;
            }
            else
            {
                return null; //No matches could be found
            }
        }
    }
}
