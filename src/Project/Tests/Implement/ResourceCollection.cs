/*
 * Keeps Resource objects in a list, finds them by numeric ID with a binary search, and writes them
 * to a project stream as a version short, an item count and then each item. FindById only works
 * once the list is in ascending ID order, so after Add or Read callers must call Sort before
 * searching.
 */
namespace EVRALIX.Project.Tests.Implement
{
    using System.Collections.Generic;

    using Serialization;
    using Xml;

    public class ResourceCollection : IEnumerable<Resource>, IDSISerializer
    {
        private static readonly short FILEVER = 5;

        private List<Resource> _list;

        public int Count
        {
            get { return _list.Count; }
        }

        public Resource this[int index]
        {
            get { return _list[index]; }
        }

        public ResourceCollection()
        {
            _list = new List<Resource>();
        }

        /// <summary>
        /// Forwards to FindById, so it needs the same sorted order.
        /// </summary>
        public Resource getResource(int ID) => FindById(ID);

        /// <summary>
        /// Lower-bound search: it narrows to the first index whose ID is not below the target, then
        /// returns that item only on an exact match and null otherwise. With IDs 2,5,5,9 and target
        /// 5, md goes 2, 1, 0 and the result is index 1, the first 5.
        /// </summary>
        public Resource FindById(int ID)
        {
            int lo = 0;
            int hi = Count;
            while (lo < hi)
            {
                int md = (lo + hi) >> 1;
                if (this[md].ID < ID) lo = md + 1;
                else hi = md;
            }
            return lo < Count && this[lo].ID == ID ? this[lo] : null;
        }

        /// <summary>
        /// Appends at the end without keeping ID order.
        /// </summary>
        public void Add(Resource NewResource)
        {
            _list.Add(NewResource);
        }

        #region IEnumerable<Resource> Members

        public IEnumerator<Resource> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion IEnumerable<Resource> Members

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion IEnumerable Members

        #region IXmlImport Members

        public bool ImportXml(MlReader reader, string NodeName)
        {
            return false;
        }

        #endregion IXmlImport Members

        #region IDSISerializer Members

        /// <summary>
        /// Items are appended to what the list already holds, and null items are dropped, so Count
        /// can end up below the stored count.
        /// </summary>
        public void Read(ProjectReader br)
        {
            int Count, x;

            br.Read(out short ver);

            Count = br.ReadInt32();

            for (x = 0; x < Count; x++)
            {
                Resource myItem = br.ReadObject<Resource>();

                if (myItem != null)
                {
                    _list.Add(myItem);
                }
            }
        }

        /// <summary>
        /// The returned total adds up only the per-item write results, not the version and count
        /// header.
        /// </summary>
        public int Write(ProjectWriter bw)
        {
            int iipos = 0;

            bw.Write(FILEVER);

            int Count = _list.Count;

            bw.Write(Count);

            for (int x = 0; x < Count; x++)
            {
                iipos += bw.Write(_list[x]);
            }

            return iipos;
        }

        #endregion IDSISerializer Members

        public void Sort()
        {
            _list.Sort((s1, s2) => s1.ID.CompareTo(s2.ID));
        }
    }
}
