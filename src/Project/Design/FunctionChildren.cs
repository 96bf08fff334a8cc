/*
 * Groups the child IDs under one parent ID, starting with the first child given at construction in
 * a SortedIntList.
 */
using EVRALIX.Collections;

namespace EVRALIX.Project.Design
{
    public class FunctionChildren
    {
        public int ParentID { get; private set; }
        public SortedIntList Children { get; private set; }

        public FunctionChildren(int parentID, int childID)
        {
            ParentID = parentID;
            Children = new SortedIntList();
            Children.Add(childID);
        }
    }
}
