/*
 * Holds FileObjects that share one filename hash, keyed within the group by exact filename. The
 * group hash comes from the first object passed to the constructor, or is 0 from the empty
 * constructor, and does not change afterwards. Adding, finding and removing each scan the list
 * linearly and compare Filename with ordinal, case-sensitive string.Equals.
 */
namespace EVRALIX.Collections.SelectedObjects
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows.Forms;

    public class FileObjectHashList : IEnumerable<FileObject>, IEnumerable
    {
        /// <summary>
        /// Set once in a constructor. AddIfAbsent never checks that a new object's FilenameHash
        /// matches it.
        /// </summary>
        private int _hashCode;
        private List<FileObject> _list;

        public FileObjectHashList()
        {
            this._hashCode = 0;
            this._list = new List<FileObject>();
        }

        public FileObjectHashList(FileObject f)
        {
            this._hashCode = f.FilenameHash;
            this._list = new List<FileObject>();
            this._list.Add(f);
        }

        /// <summary>
        /// Returns true when fob was appended. On a filename match it calls existing.CopyFrom(fob),
        /// keeps the stored instance rather than fob, and returns false, so each filename appears
        /// at most once.
        /// </summary>
        public bool AddIfAbsent(FileObject fob)
        {
            foreach (FileObject existing in this._list)
            {
                if (string.Equals(existing.Filename, fob.Filename))
                {
                    existing.CopyFrom(fob);
                    return false;
                }
            }
            this._list.Add(fob);
            return true;
        }

        public void Clear()
        {
            this._list.Clear();
        }

        public IEnumerator<FileObject> GetEnumerator()
        {
            return this._list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this._list.GetEnumerator();
        }

        public FileObject FindByFilename(string filename)
        {
            foreach (FileObject fileObject in this._list)
            {
                if (string.Equals(fileObject.Filename, filename))
                {
                    return fileObject;
                }
            }
            return null;
        }

        public FileObject RemoveByFilename(string filename)
        {
            // Because AddIfAbsent keeps filenames unique, the first match found from the end is
            // the only one.
            for (int i = this._list.Count - 1; i >= 0; i--)
            {
                if (string.Equals(this._list[i].Filename, filename))
                {
                    FileObject result = this._list[i];
                    this._list.RemoveAt(i);
                    return result;
                }
            }
            return null;
        }

        public int HashCode
        {
            get
            {
                return this._hashCode;
            }
        }
    }
}
