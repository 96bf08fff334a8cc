using EVRALIX.Project.Design;
using EVRALIX.Project.IDs;
using EVRALIX.Project.Design;
using EVRALIX.Project.Views;
using System;
using System.Collections;
using System.Collections.Generic;
using EVRALIX.DataConverters.DASH;
using EVRALIX;
using EVRALIX.Controls;
namespace EVRALIX.Project.Subsets
{
    internal class SortedIIDNodeNodeCollection : IEnumerable<IIDNode>, IEnumerable
    {
        // USAGE: This flat list is ALWAYS sorted by ID number.
        // MAINTENANCE NOTE: if you add items with AddItem() or change IDs of existing items, you must SortNodes() to maintain this sort order.
        // No access outside of this class is allowed.  This design allows easily changing the guts here without affecting the rest of the application.
        private List<IIDNode> _list;
        public SortedIIDNodeNodeCollection()
        {
            _list = new List<IIDNode>();
        }
        public IIDNode this[int index] {get {return _list[index];}}
        public bool Contains(int id)
        {
            //Do a binary search for the node in the project

            //Initialize the major fields
            int lowerbound = 0;
            int upperbound = _list.Count;
            int mid;
            // This is a lower-bound search. It ends at the first index whose ID is greater than or
            // equal to id, or at Count if there is none. For example, with IDs 2, 5, 5 and 9, a
            // search for 5 ends at index 1. It only works while the list stays sorted by ID.
            while (lowerbound < upperbound)
            {
                //Increment the mid point between upper and lower bounds
                mid = lowerbound + ((upperbound - lowerbound) / 2);
                //If the entry the the mid point has an ID greater than the one we are searching for, increment upper bound to split the difference
                if (_list[mid].ID >= id)
                {
                    upperbound = mid;
                }
                //Otherwise the entry has a smaller ID, so split the difference
                else
                {
                    lowerbound = mid+1;
                }
            }
            // A result equal to Count means every ID is smaller than the one searched for, so it
            // is not present. This also covers the empty list.
            if (lowerbound >= _list.Count) return false;
            if (_list[lowerbound].ID == id) return true;
            return false;
        }
        public bool ContainsNode(IIDNode iCompare)
        {
            return Contains(iCompare.ID);
        }
        public IIDNode FindById(int id)
        {
            //Do a binary search for the node in the project

            //Initialize the major fields
            int lowerbound = 0;
            int upperbound = _list.Count;
            int mid;
            while (lowerbound < upperbound)
            {
                //Increment the mid point between upper and lower bounds
                mid = lowerbound + ((upperbound - lowerbound) / 2);
                //If the entry the the mid point has an ID greater than the one we are searching for, increment upper bound to split the difference
                if (_list[mid].ID >= id)
                {
                    upperbound = mid;
                }
                //Otherwise the entry has a smaller ID, so split the difference
                else
                {
                    lowerbound = mid + 1;
                }
            }
            // Every ID is smaller than the one searched for, or the list is empty, so there is no
            // match.
            if (lowerbound >= _list.Count) return null;
            // Returns the first node with this ID when several share it.
            if (_list[lowerbound].ID == id) return _list[lowerbound];
            return null;
        }
        public IIDNode FindByText(string name)
        {
            int count = _list.Count;
            for (int i = 0; i < count; i++)
            {
                // This is a linear scan, because the list is sorted by ID and not by text. The
                // comparison is ordinal and case-sensitive, and the first match is returned.
                if (string.Equals(_list[i].Text, name)) return _list[i];
            }
            return null;
        }
        public int Count{get{return _list.Count;} }
        public int Capacity{get{return _list.Capacity;} set{_list.Capacity = value;}}
        public virtual bool AddSorted(IIDNode iAdd)
        {
            //Do a binary search for the node in the project

            //Initialize the major fields
            int item = iAdd.ID;
            int lowerbound = 0;
            int upperbound = _list.Count;
            int mid;
            while (lowerbound < upperbound)
            {
                //Increment the mid point between upper and lower bounds
                mid = lowerbound + ((upperbound - lowerbound) / 2);
                //If the entry the the mid point has an ID greater than the one we are searching for, increment upper bound to split the difference
                if (_list[mid].ID >= item)
                {
                    upperbound = mid;
                }
                //Otherwise the entry has a smaller ID, so split the difference
                else
                {
                    lowerbound = mid+1;
                }
            }
            //Check if lowerbound is out of range
            if (lowerbound >= _list.Count)
            {
                lowerbound = _list.Count;
                _list.Add(iAdd);
            }
            //If we found the same item, do not add it again
            else if (_list[lowerbound] == iAdd)
            {
                return false;
            }
            //Otherwise insert the new entry at the found position
            else
            {
                // Inserting at the lower-bound index keeps the ID order, and the new node goes
                // before any existing nodes with the same ID.
                _list.Insert(lowerbound, iAdd);
            }
            return true;
        }
        public virtual void AddRangeSorted(IEnumerable<IIDNode> iEnum)
        {
            // Appends without any duplicate check, then re-sorts the whole list. List.Sort is not
            // stable, so nodes with equal IDs may end up in any order.
            _list.AddRange(iEnum);
            SortNodes();
        }
        public virtual void AddItem(IIDNode newNode)
        {
            // Appends without keeping the ID order. SortNodes must be called before the
            // binary-search members are used again.
            _list.Add(newNode);
        }
        public void SortNodes()
        {
            _list.Sort(CompareIIDNodeByID);
        }
        public virtual bool RemoveNode(IIDNode iRemove)
        {            
            //Do a binary search for the node in the project

            //Initialize the major fields
            int item = iRemove.ID;
            int lowerbound = 0;
            int upperbound = _list.Count;
            int mid;
            while (lowerbound < upperbound)
            {
                //Increment the mid point between upper and lower bounds
                mid = lowerbound + ((upperbound - lowerbound) / 2);
                //If the entry the the mid point has an ID greater than the one we are searching for, increment upper bound to split the difference
                if (_list[mid].ID >= item)
                {
                    upperbound = mid;
                }
                //Otherwise the entry has a smaller ID, so split the difference
                else
                {
                    lowerbound = mid + 1;
                }
            }
            if (lowerbound >= _list.Count) return false;
            //Found the entry that we are looking for in the list, so delete it
            if (_list[lowerbound] == iRemove)
            {
                _list.RemoveAt(lowerbound);
            }
            else
            {
                return false;
            }
            return true;
        }
        public virtual void ClearNodes()
        {
            _list.Clear();
        }
        public IEnumerator<IIDNode> GetEnumerator()
        {
            // The cast works because List<T>.Enumerator implements IEnumerator<T>. The list must
            // not be changed while it is being enumerated.
            return _list.GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        internal static int CompareIIDNodeByID(IIDNode obj1, IIDNode obj2)
        {
            return obj1.ID.CompareTo(obj2.ID);
        }
        public void Register(IID iid)
        {
        }

        public void PopulateNodes(NodeCollection pageNodes, ProjectData pd, IItemObject design, bool writeSafetyAnalysis, bool writeStreamAssessment)
        {
            // Nothing is added for a null design, and both assessment passes are skipped.
            if (design == null) return;
            // An already present design reuses its existing node, so the function and failure-mode
            // children below are attached to that node instead of building a new chain.
            IIDNode newNode = FindById(design.ID);
            //Check if the design is not yet in the scope
            if (newNode == null)
            {
                newNode = new IIDNode(design);
                AddSorted(newNode);
                IItemObject currentObject = design.ParentItemObject;
                IIDNode newHierarchy;
                IIDNode currentInserted = newNode;
                IIDNode existingParent = null;
                // Climbs the parents until reaching the root or an ancestor whose node is already
                // in this list.
                while (currentObject != null)
                {
                    //Check if the object is in the scope
                    existingParent = FindById(currentObject.ID);
                    if (existingParent != null)
                    {
                        break;
                    }
                    //Add object to node heirarchy
                    newHierarchy = new IIDNode(currentObject);
                    // The chain is built bottom-up. Each new ancestor node takes the previously
                    // built node as its child. Only the design node itself goes into this sorted
                    // list; ancestors are never added, so the FindById check above only stops at
                    // nodes already in the list.
                    newHierarchy.Nodes.Add(currentInserted);
                    currentObject = currentObject.ParentItemObject;
                    currentInserted = newHierarchy;
                }
                // currentInserted starts as newNode and is only ever replaced by new nodes, so it
                // is never null here. It is the topmost newly built ancestor, or newNode when it
                // has no parent or its parent is already in the list.
                if (currentInserted != null)
                {
                    // The new chain is attached under the ancestor node where the loop stopped, or
                    // at the page root when no ancestor already has a node.
                    if (existingParent != null)
                    {
                        existingParent.Nodes.Add(currentInserted);
                    }
                    else
                    {
                        pageNodes.Add(currentInserted);
                    }
                }
            }
            //Check if safety analysis writing
            if (writeSafetyAnalysis)
            {
                //Check if design is an item, then find all functions
                if (design is EVRALIX.Project.Design.Item)
                {
                    Item item = (Item)design;
                    foreach (EVRALIX.Project.Design.Function function in item.Functions)
                    {
                        IIDNode node = FindById(function.ID);
                        if (node == null)
                        {
                            node = new IIDNode(function);
                            // Function, object and failure-mode nodes are attached to the tree but
                            // never added to this sorted list. FindById on their IDs therefore
                            // only succeeds if they were added elsewhere, and repeat calls can
                            // attach them again.
                            newNode.Nodes.Add(node);
                        }
                    }
                    
                    //Find objects and their functions
                    if (item.Objects.Count > 0)
                    {
                        foreach (ItemObject itemObject in item.Objects)
                        {
                            IIDNode node = FindById(itemObject.ID);
                            if (node == null)
                            {
                                node = new IIDNode(itemObject);
                                newNode.Nodes.Add(node);
                            }

                            foreach (int id in itemObject.FunctionIDs)
                            {
                                IIDNode functionNode = FindById(id);
                                if (functionNode == null)
                                {
                                    // Function IDs that don't resolve in the project data are
                                    // skipped silently, with no node added.
                                    EVRALIX.Project.Design.Function function = pd.Functions.Find(id);
                                    if (function != null)
                                    {
                                        functionNode = new IIDNode(function);
                                        node.Nodes.Add(functionNode);
                                    }
                                }
                            }
                        }
                    }
                }
                else if (design is EVRALIX.Project.Design.ItemObject)
                {
                    ItemObject itemObject = (ItemObject)design;
                    // When design is itself an ItemObject, FindById finds the node added for
                    // design above, so no second node is created for it here.
                    IIDNode node = FindById(itemObject.ID);
                    if (node == null)
                    {
                        node = new IIDNode(itemObject);
                        // This only runs when no node is found for the object, which the lookup
                        // above rules out for the design itself.
                        newNode.Nodes.Add(node);
                    }
                    foreach (int id in itemObject.FunctionIDs)
                    {
                        IIDNode functionNode = FindById(id);
                        if (functionNode == null)
                        {
                            EVRALIX.Project.Design.Function function = pd.Functions.Find(id);
                            if (function != null)
                            {
                                functionNode = new IIDNode(function);
                                node.Nodes.Add(functionNode);
                            }
                        }
                    }
                }
            }
            //Check if stream assessment writing
            if ( writeStreamAssessment )
            {
                //Check if design is an item, then find all failure modes
                if (design is EVRALIX.Project.Design.Item)
                {
                    Item item = (Item)design;

                    //Find failure modes
                    foreach (FailureMode failure in item.FailureModes)
                    {
                        IIDNode node = FindById(failure.ID);
                        if (node == null)
                        {
                            node = new IIDNode(failure);
                            newNode.Nodes.Add(node);
                        }
                    }
                    //Find objects and remaining failure modes
                    if (item.Objects.Count > 0)
                    {
                        foreach (ItemObject itemObject in item.Objects)
                        {
                            IIDNode node = FindById(itemObject.ID);
                            if (node == null)
                            {
                                node = new IIDNode(itemObject);
                                newNode.Nodes.Add(node);
                            }
                            foreach (int id in itemObject.FailureModeIDs)
                            {
                                IIDNode failureNode = FindById(id);
                                if (failureNode == null)
                                {
                                    // Failure-mode IDs that don't resolve in the project data are
                                    // skipped silently, with no node added.
                                    EVRALIX.Project.Design.FailureMode failure = pd.FailureModes.Find(id);
                                    if (failure != null)
                                    {
                                        failureNode = new IIDNode(failure);
                                        node.Nodes.Add(failureNode);
                                    }
                                }
                            }
                        }
                    }
                }
                else if (design is EVRALIX.Project.Design.ItemObject)
                {
                    ItemObject itemObject = (ItemObject)design;
                    IIDNode node = FindById(itemObject.ID);
                    if (node == null)
                    {
                        node = new IIDNode(itemObject);
                        newNode.Nodes.Add(node);
                    }
                    foreach (int id in itemObject.FailureModeIDs)
                    {
                        IIDNode failureNode = FindById(id);
                        if (failureNode == null)
                        {
                            EVRALIX.Project.Design.FailureMode failure = pd.FailureModes.Find(id);
                            if (failure != null)
                            {
                                failureNode = new IIDNode(failure);
                                node.Nodes.Add(failureNode);
                            }
                        }
                    }
                }
            }
        }
    }
}
