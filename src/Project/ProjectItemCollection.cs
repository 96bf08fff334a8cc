using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using EVRALIX.Xml;
using EVRALIX.Serialization;

namespace EVRALIX.Project
{
    public sealed class ProjectItemCollection: IDSISerializer, IDisposable, IEnumerable
    {
        #region Fields (3) 

        List<ProjectItem> projectItems;
        bool updateRequired;

        private const Int16 FILEVER = 5;

        #endregion Fields 

        public event EventHandler StateChanged;

        private void OnUpdateStateChanged(EventArgs e)
        {
            if (this.StateChanged != null)
            {
                this.StateChanged(this, e);
            }
        }

        public event EventHandler ItemsChanged;

        private void OnCollectionChanged(EventArgs e)
        {
            if (this.ItemsChanged != null)
            {
                this.ItemsChanged(this, e);
            }
        }

        public bool UpdateRequired
        {
            get { return updateRequired; }
            set
            {
                if (updateRequired != value)
                {
                    updateRequired = value;
                    this.OnUpdateStateChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Positions are reset in reverse order, though any order gives the same result; the flag
        /// is set directly so no StateChanged is raised.
        /// </summary>
        public void ResetItems()
        {
            this.updateRequired = false;
            for (int index = this.projectItems.Count - 1; index >= 0; index--)
            {
                this.projectItems[index].MarkForUpdate();
            }
        }

        public ProjectItemCollection()
        {
            this.projectItems = new List<ProjectItem>();
            this.ResetItems();
        }

        public void Dispose()
        {
            this.DisposeCore(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With false nothing is released; with true all subscribers are removed before the items
        /// are disposed and the list emptied.
        /// </summary>
        public void DisposeCore(bool clearUpdateflag)
        {
            if (clearUpdateflag)
            {
                if (this.StateChanged != null)
                {
                    foreach (EventHandler eventHandler in this.StateChanged.GetInvocationList())
                        StateChanged -= eventHandler;
                }

                if (this.ItemsChanged != null)
                {
                    foreach (EventHandler eventHandler in this.ItemsChanged.GetInvocationList())
                        ItemsChanged -= eventHandler;
                }

                // Only the direct items are disposed here; any subtree cleanup depends on
                // ProjectItem.Dispose.
                foreach (ProjectItem projectItem in this.projectItems) 
                    projectItem.Dispose();
            
                this.projectItems.Clear(); 
            }
        }

        public ProjectItem this[int index]
        {
            get { return this.projectItems[index]; }
        }

        public void ReadItem(MlReader reader, string sDiagName, DiagnosticProject project)
        {
            ProjectItem item = reader.ReadClassData<ProjectItem>(sDiagName);

            // The parent is looked up by id in the project's whole tree, so the parent must
            // already have been read before this item; otherwise the item lands at the top level.
            item.SetParent(project.ProjectItems.FindById(item.Parent_ID), false);
            // Events are not raised while loading, so reading a file does not set UpdateRequired.
            if (item.Parent != null)
                item.Parent.SubItems.InsertItem(item, false);

            else
                this.InsertItem(item, false);
        }

        private void Item_UpdateStateChanged(object sender, EventArgs e)
        {
            this.UpdateRequired = true;
        }

        public void WriteItems(XmlWriter xml, bool obfuscateText)
        {
            // Items are written depth-first, each followed by its sub-items, which ReadItem needs
            // so a parent exists before its children.
            int count = this.projectItems.Count;
            for (int index = 0; index < count; ++index)
            {
                ProjectItem projectItem = this.projectItems[index];
                projectItem.WriteXml(xml, obfuscateText);
                projectItem.SubItems.WriteItems(xml, obfuscateText);
            }
        }

        public int Capacity
        {
            get
            {
                return this.projectItems.Capacity;
            }
            set
            {
                this.projectItems.Capacity = value;
            }
        }

        public int Count
        {
            get
            {
                return this.projectItems.Count;
            }
        }

        public void AddItem(ProjectItem item)
        {
            this.InsertItem(item, true);
        }

        public void InsertItem(ProjectItem item, bool raiseEvents)
        {
            this.projectItems.Add(item);

            // Positions are renumbered after every add so each item's SortPosition equals its
            // index, which MoveUp and MoveDown rely on.
            UpdateSortPositions();

            // Attach to the StateChanged event
            item.StateChanged += new EventHandler(this.Item_UpdateStateChanged);

            if (raiseEvents)
            {
                OnCollectionChanged(EventArgs.Empty);
                this.UpdateRequired = true;
            }
        }

        public bool RemoveItem(ProjectItem item)
        {
            // The parent link is cleared even when the item is not in this list, and the events
            // below are still raised in that case.
            item.SetParent(null, false);
            bool returnValue = this.projectItems.Remove(item);

            //Detach from the StateChanged event
            item.StateChanged -= new EventHandler(this.Item_UpdateStateChanged);

            UpdateSortPositions();
            //Raise the ItemsChanged event
            this.OnCollectionChanged(EventArgs.Empty);
            this.UpdateRequired = true;
            return returnValue;
        }

        public void RemoveAt(int index)
        {
            ProjectItem projectItem = this.projectItems[index];
            projectItem.SetParent(null, false);
            this.projectItems.RemoveAt(index);

            //Detach from the StateChanged event
            projectItem.StateChanged -= new EventHandler(this.Item_UpdateStateChanged);

            UpdateSortPositions();
            //Raise the ItemsChanged event
            this.OnCollectionChanged(EventArgs.Empty);

            this.UpdateRequired = true;
        }

        /// <summary>
        /// Returns the projectItem within this or within its SubProjects that matching the namespecified.
        /// </summary>
        /// <param name="name">Name of project to look for</param>
        /// <returns></returns>
        public ProjectItem FindItemByName(string name)
        {
            for (int index = this.projectItems.Count - 1; index >= 0; index--)
            {
                if (this.projectItems[index].Name.EqualsIgnoreWhitespace(name))
                    return this.projectItems[index];

                ProjectItem returnvalue = this.projectItems[index].SubItems.FindItemByName(name);
                if (returnvalue != null)
                    return returnvalue;
            }
            return null;
        }

        /// <summary>
        /// Returns the projectItem within this or within its SubProjects that has the Project_ID specified.
        /// </summary>
        /// <param name="ID">Project_ID to look for</param>
        /// <returns></returns>
        public ProjectItem FindById(int ID)
        {
            for (int index = this.projectItems.Count - 1; index >= 0; index--)
            {
                if (this.projectItems[index].ProjectItem_ID == ID)
                    return this.projectItems[index];

                ProjectItem returnvalue = this.projectItems[index].SubItems.FindById(ID);
                if (returnvalue != null)
                    return returnvalue;
            }
            return null;
        }

        /// <summary>
        /// Returns whether this list holds the ProjectItem specified
        /// </summary>
        /// <param name="project">ProjectItem to Find</param>
        /// <returns></returns>
        public bool Contains(ProjectItem project)
        {
            for (int index = this.projectItems.Count - 1; index >= 0; index--)
                if (this.projectItems[index] == project)
                    return true;
            return false;
        }

        internal void SetParentProjects(DiagnosticProject project, ProjectItem parent, bool setParent)
        {
            // Sub-items are handled before the item's own parent is set, but each only changes its
            // own subtree.
            for (int index = this.projectItems.Count - 1; index >= 0; index--)
            {
                ProjectItem thisItem = this[index];
                thisItem.ParentProject = project;
                thisItem.SubItems.SetParentProjects(project, thisItem, setParent);

                if (setParent)
                    thisItem.SetParent(parent, false);
            }
        }

        public int IndexOf(ProjectItem projectItem)
        {
            return this.projectItems.IndexOf(projectItem);
        }

        public void SetItem(int index, ProjectItem projectItem)
        {
            // The item being replaced keeps its handler attached, so its changes still mark this
            // collection as needing an update.
            this.projectItems[index] = projectItem;

            UpdateSortPositions();

            //Attach to the StateChanged event
            projectItem.StateChanged += new EventHandler(this.Item_UpdateStateChanged);

            //Raise the ItemsChanged event
            this.OnCollectionChanged(EventArgs.Empty);

            this.UpdateRequired = true;
        }

        public void UpdateSortPositions()
        {
            int count = this.Count;

            while (--count >= 0)
                this[count].SortPosition = count;
        }

        /// <summary>
        /// Sort the Collection first by Project Level then Sort Order.
        /// </summary>
        public void SortItems()
        {
            this.projectItems.Sort(SortByLevelPosition);
        }

        private int SortByLevelPosition(ProjectItem item1, ProjectItem item2)
        {
            //First sort by Project Hierarchy Level
            int returnValue = item1.Level.CompareTo(item2.Level);
            if (returnValue == 0)
            {
                //If the projects are equal then sort by sort order
                returnValue = item1.SortPosition.CompareTo(item2.SortPosition);
            }
            return returnValue;
        }

        /// <summary>
        /// Moves the project one sort position up, swapping it with the project before it.
        /// </summary>
        /// <param name="project">The item to move up.</param>
        public void MoveUp(ProjectItem project)
        {
            if (project == null || project.SortPosition == 0) // project is already first then return / exit
                return; //exit

            // SortPosition is used as the list index, which holds only while positions match
            // indexes as set by UpdateSortPositions.
            int index = project.SortPosition; //Get the index of the Project Item to move up
            // Swapping the two positions and then sorting moves the item; for example positions 2
            // and 3 become 3 and 2 and the sort puts them back in index order.
            this.projectItems[index - 1].SortPosition += 1;
            this.projectItems[index].SortPosition -= 1;

            // SortItems sorts by Level first, so items of different levels may not keep their
            // swapped order.
            this.SortItems();
            this.OnCollectionChanged(EventArgs.Empty);
            this.UpdateRequired = true;
        }

        /// <summary>
        /// Moves the project one sort position down, swapping it with the project after it.
        /// </summary>
        /// <param name="project">The item to move down.</param>
        public void MoveDown(ProjectItem project)
        {
            // The last item has SortPosition Count - 1, so there is no item below to swap with.
            if (project == null || project.SortPosition == this.Count - 1) // project is already last then return / exit
                return; //exit

            int index = project.SortPosition; //Get the index of the Project Item to move down

            this.projectItems[index + 1].SortPosition -= 1;
            this.projectItems[index].SortPosition += 1;

            this.SortItems();
            this.OnCollectionChanged(EventArgs.Empty);
            this.UpdateRequired = true;
        }

        public void Read(ProjectReader reader)
        {
            Int16 version = reader.ReadInt16();

            int count = reader.ReadInt32();

            for (int index = 0; index < count; index++)
            {
                //Read our Row (has sub rows);
                ProjectItem item = reader.ReadObject<ProjectItem>();
                // The item read here is added to this collection without raising events, and its
                // sub-items are read into its own SubItems.
                this.InsertItem(item, false);
                item.SubItems.Read(reader);
            }
        }

        public int Write(ProjectWriter writer)
        {
            int Size = 0;

            writer.Write(FILEVER);

            int count = this.projectItems.Count;
            writer.Write(count);

            // These two header fields total 6 bytes, so a collection with no items reports a size
            // of 6.
            Size += sizeof(Int16); //FileVer
            Size += sizeof(Int32); //Count

            for (int index = 0; index < count; index++)
            {
                ProjectItem projectItem = this.projectItems[index];
                // The returned size counts this item and its whole subtree; for an empty sub-list
                // that subtree adds 6 bytes (2 for the version, 4 for the count).
                Size += projectItem.Write(writer);
                Size += projectItem.SubItems.Write(writer);
            }

            return Size;
        }

        /// <summary>
        /// Replaces a value in the paths of all the Project Items within the Project Collection
        /// </summary>
        /// <param name="previousName">Value to look for</param>
        /// <param name="Name">New value</param>
        public void RenameItems(string previousName, string Name)
        {
            int index = this.Count;
            while (--index >= 0)
                this[index].ReplaceInPaths(previousName, Name);
        }

        public IEnumerator GetEnumerator()
        {
            return this.projectItems.GetEnumerator();
        }

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.projectItems.GetEnumerator();
        }

        #endregion
    }
}
