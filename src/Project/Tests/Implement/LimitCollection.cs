/*
 * Persists a list of Limit objects in the project's binary format. Write emits the version, the
 * item count and then each limit's own serialized bytes. Read checks the version, reads the count
 * and then pulls exactly that many objects back, keeping only the ones that are not null. Between
 * those two calls the class is just a list that can be appended to, indexed by position and
 * enumerated.
 */
using System.Collections.Generic;
using EVRALIX.Serialization;

namespace EVRALIX.Project.Tests.Implement
{
    public class LimitCollection : IEnumerable<Limit>, IDSISerializer
    {
        /// <summary>
        /// Written ahead of the count so that Read's VerifyFILEVER call can check the stream
        /// against it.
        /// </summary>
        static readonly short FILEVER = 5;

        /// <summary>The element name a limit is written under (Limit.WriteXml).</summary>
        public const string Prefix = "Limit";

        private List<Limit> _list;
        public int Count
        {
            get { return _list.Count; }
        }
        public Limit this[int index]
        {
            get { return _list[index];  }
        }

        public LimitCollection() : base()
        {
            _list = new List<Limit>();
        }

        public void Add(Limit item)
        {
            _list.Add(item);
        }

        public IEnumerator<Limit> GetEnumerator()
        {
            return _list.GetEnumerator();
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }
            
        #region Read / Write functions
        /// <summary>
        /// Appends to whatever _list already holds; it does not clear it first.
        /// </summary>
        public void Read(ProjectReader p)
        {
            int numLimits = 0;
            int actLimits = 0;

            p.VerifyFILEVER();

            numLimits = p.ReadInt32();

            // Read in limits
            while (actLimits < numLimits)
            {
                // A null result still advances actLimits, so exactly numLimits objects are
                // consumed from the stream, but the reloaded Count can be smaller than the count
                // that was written.
                Limit limit = p.ReadObject<Limit>();
                if (limit != null)
                {
                    _list.Add(limit);
                }
                actLimits++;
            }
        }

        /// <summary>
        /// Returns the sum of the byte counts reported by each Write call, which covers the
        /// version, the count and every limit.
        /// </summary>
        public int Write(ProjectWriter p)
        {
            int totalBytes = ProjectWriter.Write(p, FILEVER);

            totalBytes += ProjectWriter.Write(p, Count);

            // Write limits
            for (int i = 0; i < Count; i++)
            {
                totalBytes += this[i].Write(p);
            }

            return totalBytes;
        }
        #endregion
    }
}
