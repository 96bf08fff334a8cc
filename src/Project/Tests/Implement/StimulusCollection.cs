/*
 * Keeps Stimulus objects in a list, finds them by numeric ID with a binary search, and writes them
 * to a project stream as a version short, an item count and each item in list order. Add and Read
 * append without ordering, so Sort must run before FindById can give reliable results.
 */
namespace EVRALIX.Project.Tests.Implement
{
    using System.Collections.Generic;

    using Serialization;
    using Xml;

    public class StimulusCollection : IEnumerable<Stimulus>, IDSISerializer
    {
        private static readonly short FILEVER = 5;

        private List<Stimulus> _list;

        public int Count
        {
            get { return _list.Count; }
        }

        public Stimulus this[int index]
        {
            get { return _list[index]; }
        }

        public StimulusCollection()
        {
            _list = new List<Stimulus>();
        }

        /// <summary>
        /// Lower-bound search for the first element whose ID is not below the target. With IDs
        /// 3,7,8 and target 7, md=1 sets hi to 1, then md=0 moves lo to 1, and index 1 matches. An
        /// ID that is not present returns null.
        /// </summary>
        public Stimulus FindById(int ID)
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

        public void Add(Stimulus NewStimulus)
        {
            _list.Add(NewStimulus);
        }

        #region IEnumerable<Stimulus> Members

        public IEnumerator<Stimulus> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion IEnumerable<Stimulus> Members

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion IEnumerable Members

        #region IDSISerializer Members

        /// <summary>
        /// Existing contents are kept, and null items read from the stream are skipped.
        /// </summary>
        public void Read(ProjectReader br)
        {
            int Count, x;

            br.Read(out short ver);

            Count = br.ReadInt32();

            for (x = 0; x < Count; x++)
            {
                Stimulus myItem = br.ReadObject<Stimulus>();

                if (myItem != null)
                {
                    _list.Add(myItem);
                }
            }
        }

        /// <summary>
        /// Only the item writes count toward the returned total.
        /// </summary>
        public int Write(ProjectWriter bw)
        {
            int Count, x;
            int iipos = 0;

            bw.Write(FILEVER);

            Count = _list.Count;

            bw.Write(Count);

            for (x = 0; x < Count; x++)
            {
                iipos += bw.Write(_list[x]);
            }

            return iipos;
        }

        #endregion IDSISerializer Members

        #region IXmlImport Members

        /// <summary>
        /// Always reports the node as not handled.
        /// </summary>
        public bool ImportXml(MlReader reader, string NodeName)
        {
            return false;
        }

        #endregion IXmlImport Members

        public void Sort()
        {
            _list.Sort((s1, s2) => s1.ID.CompareTo(s2.ID));
        }
    }
}
