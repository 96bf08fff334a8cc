/*
 * Holds one dependency port ID with the parent port IDs it depends on, and stores them in the
 * project's binary format. The parsing constructor turns a delimited string of port keys into
 * numeric IDs through the SortedIDHashList lookup. Read and Write use the same field order: a
 * version short, the dependency ID, a parent count, then that many parent IDs.
 */
using EVRALIX.Serialization;
using System;
using System.Collections.Generic;
using EVRALIX.Project.IDs;

namespace EVRALIX.Project.Design
{
    public class DepPortID : IDSISerializer
    {
        private static readonly short FILEVER = 1;
        public int DependencyPortID { get; set; }
        public List<int> ParentPortIDs { get; set; }

        public DepPortID(int port, string p, SortedIDHashList portToID)
        {
            DependencyPortID = port;
            if (!string.IsNullOrEmpty(p))
            {
                // Empty pieces are dropped, so a doubled or trailing delimiter adds no entry, and
                // each remaining key becomes one ID in the order it appears.
                string[] strs = p.Split(new[] { Constants.LINEDELIM }, StringSplitOptions.RemoveEmptyEntries);
                ParentPortIDs = new List<int>(strs.Length);
                for (int i = 0; i < strs.Length; i++)
                {
                    var val = strs[i];
                    ParentPortIDs.Add((int)portToID.GetObj(val));
                }
            }
            else
                ParentPortIDs = new List<int>(0);
        }

        public DepPortID()
        {
            DependencyPortID = 0;
            ParentPortIDs = new List<int>(0);
        }
        public void Read(EVRALIX.Serialization.ProjectReader reader)
        {
            // The version short is read and discarded so that the next read starts at the
            // dependency ID that Write puts after it.
            reader.ReadShort();
            DependencyPortID = reader.ReadInt();
            int count = reader.ReadInt();
            // Capacity is raised once up front so that adding count items does not grow the list
            // step by step.
            if (ParentPortIDs.Capacity < count)
            {
                ParentPortIDs.Capacity = count;
            }
            for (int i = 0; i < count; i++)
            {
                ParentPortIDs.Add(reader.ReadInt());
            }
        }

        public int Write(EVRALIX.Serialization.ProjectWriter writer)
        {
            writer.WriteShort(FILEVER);
            writer.WriteInt(DependencyPortID);
            writer.WriteInt(ParentPortIDs.Count);
            foreach (var port in ParentPortIDs)
            {
                writer.WriteInt(port);
            }
            return 5 + (ParentPortIDs.Count * 4);
        }
    }
}
