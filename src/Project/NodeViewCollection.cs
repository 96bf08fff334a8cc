using System;
using System.Collections.Generic;
using System.Xml;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project
  {
    ///<summary>This class implements a collection of node views that 
    ///represents one complete strategy mapping, and provides the logic
    ///for passing data to and from the display objects and XML storage.</summary>
    public sealed class NodeViewCollection : IDSISerializer
      {
        private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);

        private EventHandler UpdateStateChanged;

        public event EventHandler StateChanged
          {
            add { UpdateStateChanged += value; }
            remove { UpdateStateChanged -= value; }
          }

        private void OnUpdateStateChanged (EventArgs e)
          {
            if (UpdateStateChanged != null)
              UpdateStateChanged (this, e);
          }

        public event EventHandler CollectionChanged;

        public event EventHandler ViewsChanged
          {
            add { CollectionChanged += value; }
            remove { CollectionChanged -= value; }
          }

        private void OnCollectionChanged (EventArgs e)
          {
            if (CollectionChanged != null)
              CollectionChanged (this, e);
          }

        private List<NodeView> views;
        /// <summary>
        /// The property setter raises StateChanged only when the value actually flips, so repeated
        /// edits to an already altered mapping notify once.
        /// </summary>
        private bool updateRequired;///<summary>Off to the side -- but related -- is whether the the mapping has been altered, and therefore needs to be saved.</summary>
        public bool UpdateRequired
          {
            get { return updateRequired; }
            set
              {
                if (updateRequired != value)
                  {
                    updateRequired = value;
                    OnUpdateStateChanged (EventArgs.Empty);
                  }
              }
          }

        ///<summary>Clears the altered flag of the collection and marks
        ///every view as requiring an update.</summary>
        public void Initialize()
          {
            // The backing field is set directly so clearing the flag raises no StateChanged event,
            // unlike the property setter.
            updateRequired = false;
            for (int n = views.Count - 1; n >= 0; n--)
              views[n].MarkUpdateRequired();
          }

        ///<summary>Creates a new node view collection.</summary>
        public NodeViewCollection()
          {
            views = new List<NodeView>();
            Initialize();
          }

        ///<summary>Releases all views and event subscriptions of the collection.</summary>
        public void Refresh()
          {
            ReleaseViews (true);
            GC.SuppressFinalize (this);
          }

        ///<summary>If 'shouldRelease' is true, removes all event subscribers,
        ///resets the state of every view and clears the view list.</summary>
        public void Release () => ReleaseViews(true);

        public void ReleaseViews (bool shouldRelease)
          {
            if (!shouldRelease)
              return;
            // Walking the invocation list detaches every subscriber so outside listeners are no
            // longer kept reachable through this collection.
            if (UpdateStateChanged != null)
              {
                foreach (EventHandler e in UpdateStateChanged.GetInvocationList())
                  UpdateStateChanged -= e;
              }
            if (CollectionChanged != null)
              {
                foreach (EventHandler e in CollectionChanged.GetInvocationList())
                  CollectionChanged -= e;
              }
            // Views are reset before the list is cleared, while they are still reachable.
            foreach (NodeView view in views)
              view.ResetState();
            views.Clear();
          }

        ///<summary>Indexer for accessing individual views.</summary>
        public NodeView this [int index] { get { return views[index]; } }

        ///<summary>Extracts a serialized view set from an XmlReader.</summary>
        public void ReadView (MlReader xmlReader, string path)
          {
            NodeView view = xmlReader.ReadClassData<NodeView> (path);
            // Notification is suppressed while loading so reading a file does not mark the mapping
            // as altered or raise ViewsChanged per view.
            AddViewCore (view, false);
          }

        private void NodeView_UpdateStateChanged (object sender, EventArgs e)
          {
            UpdateRequired = true;
          }

        /// <summary>This will write an entire strategy mapping to an xml
        /// document.  The stream must already be open (where this stream could
        /// come from any source -- file, buffer, etc.  The most common and
        /// useful source would be from a FileStream).</summary>
        public void WriteXml (XmlWriter xmlWriter)
          {
            for (int n = 0, listlen = views.Count; n < listlen; n++)
              views[n].WriteXml (xmlWriter);
          }

        /// <summary>Load a serialized instance of this object into itself.</summary>
        public void Read (ProjectReader evralixReader)
          {
            evralixReader.ReadHeader();
            // The list read from the stream replaces the current one; each view read this way is
            // subscribed to StateChanged, so its later edits set UpdateRequired.
            views = evralixReader.ReadList<NodeView>();
            foreach (NodeView view in views)
              view.StateChanged += new EventHandler (NodeView_UpdateStateChanged);
          }

        /// <summary>Writes a serialized instance of this object.</summary>
        public int Write (ProjectWriter evralixWriter)
          {
            int MemUsage = 0;
            // The header is written before the list; the returned size counts the header as one
            // short plus what WriteList reports.
            evralixWriter.WriteHeader(FILEVER);
            MemUsage += evralixWriter.WriteList (views);
            return sizeof (short) + MemUsage;
          }

        public int Capacity { get { return views.Capacity; } set { views.Capacity = value; } }
        public int Count { get { return views.Count; } }
        public void Add (NodeView view) => AddView(view);
        public void AddView (NodeView view)
          {
            AddViewCore (view, true);
          }

        public void AddViewCore (NodeView view, bool shouldNotify)
          {
            views.Add (view);
            view.StateChanged += new EventHandler (this.NodeView_UpdateStateChanged);
            if (shouldNotify)
              {
                OnCollectionChanged (EventArgs.Empty);
                UpdateRequired = true;
              }
          }

        public bool RemoveView (NodeView view)
          {
            bool found = views.Remove (view);
            // A new delegate wrapping the same instance method compares equal to the one added, so
            // this unsubscribes even though it is a different object. Removing an absent handler
            // does nothing, so this also runs when the view was not in the list.
            view.StateChanged -= new EventHandler (NodeView_UpdateStateChanged);
            OnCollectionChanged (EventArgs.Empty);
            UpdateRequired = true;
            return found;
          }

        public void RemoveViewAt (int index)
          {
            // The view is captured before RemoveAt so its handler can still be detached; an out of
            // range index throws before any state changes.
            NodeView delview = views[index];
            views.RemoveAt (index);
            delview.StateChanged -= new EventHandler (NodeView_UpdateStateChanged);
            OnCollectionChanged (EventArgs.Empty);
            UpdateRequired = true;
          }

        public NodeView FindView (int strategyId, int procedureId)
          {
            // The search runs from the end, so when two views share both IDs the last one added
            // wins. Null is returned when none match.
            for (int n = views.Count - 1; n >= 0; n--)
              {
                if (strategyId == views[n].Strategy_ID &&
                    procedureId == views[n].Procedure_ID)
                  return views[n];
              }
            return null;
          }

        public int IndexOfView (NodeView view)
          {
            return views.IndexOf (view);
          }

        public void SetView (int index, NodeView view)
          {
            // This inserts at the index and shifts later views up rather than replacing the view
            // there; an index equal to Count appends.
            views.Insert (index, view);
            view.StateChanged += new EventHandler (NodeView_UpdateStateChanged);
            OnCollectionChanged (EventArgs.Empty);
            UpdateRequired = true;
          }
      }
  }
