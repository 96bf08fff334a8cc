/*
 * Keeps an ordered list of project views and turns changes to it into events: adding, removing,
 * inserting or moving views raises CollectionModified and sets UpdateRequired, which in turn
 * raises StateChanged. Each added view's StateChanged and ViewsChanged events are routed into this
 * collection's own events. Parents are found by matching a view's ParentID against view IDs,
 * either as a view is added or all at once in SetParentProjects, which then recomputes levels and
 * sorts the list. Reordering changes SortPosition among siblings, using a freshly built sibling
 * sublist, and then sorts the whole list by level and SortPosition again.
 */
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using EVRALIX.Project.Diagnostics;
using EVRALIX.Workbench;
using EVRALIX.Xml;

namespace EVRALIX.Project.Views
{
    public sealed class ProjectViewCollection : IDisposable, IEnumerable
    {
        #region Events, Methods and Properties //
        /// <summary>
        /// List order is what WriteViews writes out and what the indexer exposes; the sort methods
        /// and Insert change it.
        /// </summary>
        private List<ProjectView> projectViews;

        private bool updateRequired;
        public bool UpdateRequired
        {
            get { return updateRequired; }
            // Every assignment raises StateChanged, even when the value is unchanged or is set to
            // false.
            set
            {
                updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }

        // StateChanged //

        public event EventHandler StateChanged;

        private void OnUpdateStateChanged(EventArgs e) { if (this.StateChanged != null) this.StateChanged(this, e); }

        // CollectionModified //

        public event EventHandler CollectionModified;

        private void OnCollectionChanged(EventArgs e) { if (this.CollectionModified != null) this.CollectionModified(this, e); }

        // ViewListChanged //

        public event EventHandler ViewListChanged;

        private void OnViewListChanged(object sender, EventArgs e) { if (this.ViewListChanged != null) this.ViewListChanged(this, e); }

        // Dispose //

        public void Dispose() { DisposeViews(true); GC.SuppressFinalize(this); }

        public void DisposeViews(bool disposing)
        {
            // When disposing is false nothing happens. ViewListChanged subscribers are not cleared
            // here.
            if (disposing)
            {
                StateChanged = null;
                CollectionModified = null;

                foreach (ProjectView view in projectViews)
                {
                    view.Dispose();
                }

                projectViews.Clear();
            }
        }

        // View(s) //

        public void InitializeViews()
        {
            // The field is set directly so that resetting the flag raises no StateChanged.
            this.updateRequired = false;

            for (int n = projectViews.Count - 1; n >= 0; n--)
            {
                projectViews[n].MarkUpdateRequired();
            }
        }

        public ProjectViewCollection()
        {
            this.projectViews = new List<ProjectView>();

            InitializeViews();
        }

        public ProjectView this[int index] { get { return projectViews[index]; } }

        public ProjectView ReadView(MlReader reader, string nodeName)
        {
            // With notify false, loading a view raises no CollectionModified and leaves
            // UpdateRequired unchanged. Its parent is found only if that parent was already read,
            // so SetParentProjects resolves the rest later.
            ProjectView view = reader.ReadClassData<ProjectView>(nodeName);

            AddView(view, false);

            return view;
        }

        private void View_UpdateStateChanged(object sender, EventArgs e)
        {
            // Any view's state change reaches this collection's StateChanged through the
            // UpdateRequired setter.
            this.UpdateRequired = true;
        }

        public void WriteXml(XmlWriter writer) => WriteViews(writer);

        public void WriteViews(XmlWriter writer)
        {
            for (int n = 0; n < projectViews.Count; n++)
            {
                projectViews[n].WriteXml(writer);
            }
        }

        // Views //

        public int Capacity { get { return projectViews.Capacity; } set { projectViews.Capacity = value; } }

        public int Count { get { return projectViews.Count; } }

        public void Add(ProjectView view)
        {
            AddView(view, true);
        }

        public void AddView(ProjectView view, bool notify)
        {
            List<ProjectView> views = projectViews;

            // The view is in the list before the parent lookup, so FindById searches the new view
            // as well.
            views.Add(view);

            // An existing Parent is kept; only a null Parent is looked up by ParentID, and it
            // stays null if no match is found.
            ProjectView parent = view.Parent;

            if (parent == null)
                view.Parent = FindById(view.ParentID);

            view.StateChanged += new EventHandler(View_UpdateStateChanged);
            view.ViewsChanged += new EventHandler(view_ViewListChanged);

            if (notify)
            {
                OnCollectionChanged(EventArgs.Empty);

                this.UpdateRequired = true;
            }
        }

        void view_ViewListChanged(object sender, EventArgs e)
        {
            OnViewListChanged(sender, e);
        }

        public bool Remove(ProjectView view)
        {
            // Parent is cleared and both events are raised even when the view was not in the list
            // and removed is false.
            view.Parent = null;

            bool removed = projectViews.Remove(view);

            // A delegate built from the same instance method on the same target compares equal, so
            // this removes the handler that AddView added.
            view.StateChanged -= new EventHandler(View_UpdateStateChanged);

            OnCollectionChanged(EventArgs.Empty);

            this.UpdateRequired = true;

            return removed;
        }

        public void RemoveAt(int index)
        {
            ProjectView view = projectViews[index];

            view.Parent = null;

            projectViews.RemoveAt(index);

            view.StateChanged -= new EventHandler(View_UpdateStateChanged);

            OnCollectionChanged(EventArgs.Empty);

            this.UpdateRequired = true;
        }

        /// <summary>Marks every view's overlay references for update against a newly loaded design.</summary>
        public void UpdateFailures() { foreach (ProjectView view in projectViews) view.OverlayReferenceList.Refresh(); }

        /// <summary>Clears the update flags of the related hierarchies once their HierIDs were re-resolved.</summary>
        public void UpdateFailureGroupHierarchies()
        {
            foreach (ProjectView view in projectViews)
                foreach (EVRALIX.Project.Overlays.OverlayReference reference in view.OverlayReferenceList)
                    reference.RelatedHierarchies.RefreshViews();
        }

        public ProjectView GetViewById(int id) => FindById(id);

        public ProjectView FindById(int ID)
        {
            // Searching backwards means that when IDs repeat, the match closest to the end of the
            // list is returned; null if there is none.
            for (int n = projectViews.Count - 1; n >= 0; n--)
            {
                if (projectViews[n].ID == ID) return projectViews[n];
            }

            return null;
        }

        public ProjectView FindByName(string name)
        {
            for (int n = projectViews.Count - 1; n >= 0; n--)
            {
                if (projectViews[n].Name == name) return projectViews[n];
            }

            return null;
        }

        // Parents //

        internal void SetParentProjects(WorkbenchDiagnostic diagnostic)
        {
            // This first pass gives every view the Parent found by ParentID, or null if there is
            // none, replacing links set in AddView.
            for (int x = projectViews.Count - 1; x >= 0; x--)
            {
                ProjectView v = projectViews[x];
                ProjectView p = FindById(projectViews[x].ParentID);

                // The lambda runs at once, so this is the same as assigning Parent directly.
                new Action(
                    () =>
                    {
                        v.Parent = p;
                    })();

                projectViews[x].ParentDiagnostic = diagnostic;
            }

            // Levels are recalculated only after every view has its Parent, and the sort then puts
            // lower levels first.
            for (int x = projectViews.Count - 1; x >= 0; x--)
            {
                projectViews[x].RecalculateLevel();
            }

            SortByLevel();
        }

        public int IndexOf(ProjectView view)
        {
            return projectViews.IndexOf(view);
        }

        public void Insert(int index, ProjectView view)
        {
            projectViews.Insert(index, view);

            // The new view's siblings are renumbered in list order, so SortPosition stays a
            // contiguous sibling index after an insert.
            int position = 0;

            // Example: siblings A and B at list indexes 0 and 2, with C inserted at 1, get A=0,
            // C=1, B=2; views with other parents keep their positions.
            for (int x = 0; x < Count; x++)
            {
                if (this[x].Parent == view.Parent) this[x].SortPosition = position++;
            }

            // Unlike AddView, this subscribes only StateChanged and does not look up Parent.
            view.StateChanged += new EventHandler(View_UpdateStateChanged);

            new Action(
            () =>
            {
                OnCollectionChanged(EventArgs.Empty);
            })();

            UpdateRequired = true;
        }

        public void RenumberSortPositions()
        {
            int count = Count;

            // This sets positions from the index in the whole list, not from the index among
            // siblings.
            for (int x = 0; x < count; x++)
            {
                this[x].SortPosition = x;
            }
        }

        private ProjectViewCollection GetSubList(ProjectView parent)
        {
            // The sublist holds the same view objects. Its AddView subscribes the sublist's own
            // handlers to their events and resolves a null Parent only against the sublist.
            ProjectViewCollection subList = new ProjectViewCollection();

            for (int n = 0; n < Count; n++)
            {
                if (this[n].Parent == parent)
                {
                    subList.AddView(this[n], false);
                }
            }

            // After sorting, index n in the sublist holds SortPosition n, provided sibling
            // positions run 0, 1, 2 without gaps; MoveUp, MoveDown and RemoveChild rely on this.
            subList.SortByLevel();

            return subList;
        }

        public void SortByLevel()
        {
            projectViews.Sort(SortByLevelPosition);
        }

        private int SortByLevelPosition(ProjectView view1, ProjectView view2)
        {
            // Lower Level sorts first; within a level, lower SortPosition comes first.
            int n = view1.Level;

            int m = n.CompareTo(view2.Level);

            if (m == 0)
            {
                n = view1.SortPosition;
                m = n.CompareTo(view2.SortPosition);
            }

            return m;
        }

        public void SortAllByPosition()
        {
            projectViews.Sort(SortByPosition);
        }

        private int SortByPosition(ProjectView view1, ProjectView view2)
        {
            // Level is ignored, so views with different parents but the same position end up next
            // to each other.
            int n = view1.SortPosition;
            return n.CompareTo(view2.SortPosition);
        }

        public void MoveUp(ProjectView view)
        {
            // The loop runs at most once. The returns leave early without sorting or raising
            // events.
            for (; ; )
            {
                if (view == null) return;

                if (view.SortPosition == 0) return;

                ProjectViewCollection siblings = GetSubList(view.Parent);

                int n = view.SortPosition;

                // Example: the view at position 2 swaps with the sibling at 1; that sibling
                // becomes 2 and the view, found again as siblings[2], becomes 1.
                ProjectView upperView = siblings[n - 1];

                int tmp = upperView.SortPosition;
                upperView.SortPosition = ++tmp;

                ProjectView lowerView = siblings[n];

                tmp = lowerView.SortPosition;
                lowerView.SortPosition = --tmp;

                break;
            }

            // Sorting again makes list order match the new positions before listeners are told of
            // the change.
            SortByLevel();

            new Action(
            () =>
            {
                OnCollectionChanged(EventArgs.Empty);
            })();

            UpdateRequired = true;
        }

        public void MoveDown(ProjectView view)
        {
            for (; ; )
            {
                if (view == null) return;

                ProjectViewCollection siblings = GetSubList(view.Parent);

                // The last sibling has nowhere to move, so nothing is changed.
                if (view.SortPosition == siblings.Count - 1) return;

                int n = view.SortPosition;

                // Example: with three siblings, the view at 1 becomes 2 and the sibling at 2
                // becomes 1.
                ProjectView upperView = siblings[n];

                int tmp = upperView.SortPosition;
                upperView.SortPosition = ++tmp;

                ProjectView lowerView = siblings[n + 1];

                tmp = lowerView.SortPosition;
                lowerView.SortPosition = --tmp;

                break;
            }

            SortByLevel();

            new Action(
            () =>
            {
                OnCollectionChanged(EventArgs.Empty);
            })();

            UpdateRequired = true;
        }

        // Remove //

        public void RemoveChild(int index, ProjectView parent)
        {
            // The view is removed from this collection; renumbering acts on a new sublist of the
            // parent's children.
            ProjectViewCollection siblings = GetSubList(parent);

            // The view leaves this collection here; the sublist removal below only shifts the
            // later siblings down.
            projectViews.Remove(siblings[index]);

            // Only this collection's handler is removed; Parent stays set on the removed view.
            siblings[index].StateChanged -= new EventHandler(View_UpdateStateChanged);

            siblings.RemoveAt(index);

            int n = siblings.Count;

            // Example: siblings at 0 to 3, removing index 1, leaves three views whose indexes 1
            // and 2 get positions 1 and 2.
            for (int x = index; x < n; x++)
            {
                siblings[x].SortPosition = x;
            }

            OnCollectionChanged(EventArgs.Empty);

            UpdateRequired = true;
        }

        public System.Collections.IEnumerator GetViewEnumerator()
        {
            // The enumerator walks the live list, so adding or removing views while iterating
            // makes List<T> throw InvalidOperationException.
            return projectViews.GetEnumerator();
        }

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return projectViews.GetEnumerator();
        }

        #endregion //
    }
}
