using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Xml;
using EVRALIX.Project.Layout;
using EVRALIX.Project.Design;
using Navigate = EVRALIX.Reports.Navigate;
using EVRALIX.Utility;
using EVRALIX.Project.Overlays.VectorElements;
using EVRALIX.Project.Types;
using EVRALIX.Xml;

namespace EVRALIX.Project.Overlays
{
    /// <summary>
    /// Association class that holds the structure and type of an association created through DesignViewer
    /// </summary>
    public sealed class Association : IXmlReader, IXmlWrite
    {
        #region Fields
        private string name;
        private int groupID;
        private bool updateRequired;
        private Color fillColor;
        #endregion

        /// <summary>An event for when the update state has changed</summary>
        public event EventHandler StateChanged;

        /// <summary>
        /// Raises StateChanged
        /// </summary>
        /// <param name="e">EventArgs</param>
        void OnUpdateStateChanged(EventArgs e)
        {
            // Null check keeps a raise with no subscribers from throwing.
            if (StateChanged != null)
            this.StateChanged(this, e);
        }

        /// <summary>
        /// The name of the association
        /// </summary>
        public string Name
        {
            get { return this.name; }
            set
            {
                // Only a real change flags the association, so assigning the current name raises
                // no StateChanged.
                if (this.name != value)
                {
                    this.name = value;
                    this.UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// The identifier of the group with which this association is associated
        /// </summary>
        public int GroupID
        {
            get { return this.groupID; }
            set
            {
                // As with Name, an unchanged ID leaves the update flag and StateChanged alone.
                if (this.groupID != value)
                {
                    this.groupID = value;
                    this.UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Object references attached to this association
        /// </summary>
        public ItemReferenceCollection References { get; private set; }

        /// <summary>
        /// Views sharing this association
        /// </summary>
        public List<AssociationView> Views { get; private set; }

        /// <summary>
        /// Gets or sets the color to use to paint the graphs
        /// </summary>
        public Color FillColor
        {
            get { return this.fillColor; }
            // Unlike Name and GroupID, changing the color does not flag an update.
            set { this.fillColor = value; }
        }

        /// <summary>
        /// Gets or sets the color to use to outline the graphs
        /// </summary>
        public Color OutlineColor { get; set; }

        /// <summary>
        /// Gets or sets whether the association should be outlined
        /// </summary>
        public bool DrawOutline { get; set; }

        /// <summary>
        /// Gets or sets whether an update is required
        /// </summary>
        public bool UpdateRequired
        {
            get { return this.updateRequired; }
            set 
            { 
                // Fires StateChanged on every assignment, including setting the same value again
                // or setting false.
                this.updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Refreshes the vectors of all views, clears the update flag and marks the references for update
        /// </summary>
        public void RebuildViews()
        {

            // Writes the field directly so clearing the flag does not raise StateChanged; the
            // property setter would fire the event.
            this.updateRequired = false;
            for (int i = 0; i < Views.Count; i++)
                Views[i].RefreshVectors();
            this.References.MarkUpdateRequired();
        }

        /// <summary>
        /// The status of this item
        /// </summary>
        public EVRALIX.Project.Types.ObjectStatus ObjectStatus { get; set; }
        /// <summary>
        /// Creates a new instance
        /// </summary>
        public Association()
        {
            InitializeDefaults();
        }

        /// <summary>
        /// Sets all members to their default values
        /// </summary>
        public void InitializeDefaults()
        {
            // Resets only the fields and properties listed; StateChanged subscribers stay
            // attached, and Views and References become new empty collections, dropping any view
            // handlers without unsubscribing them.
            name = Strings.Association_New_Association_Name;
            FillColor = Color.Gold;
            groupID = 0;
            DrawOutline = false;
            Views = new List<AssociationView>();
            References = new ItemReferenceCollection();
            OutlineColor = Color.Black;
            ObjectStatus = ObjectStatus.Normal;

        }

        /// <summary>
        /// Detaches the StateChanged event handlers
        /// </summary>
        public void ReleaseHandlers()
        {
            RemoveAllHandlers(true);
            Navigate.DeleteUsagiData(this);
        }
        /// <summary>
        /// Detaches the StateChanged event handlers
        /// </summary>
        /// <param name="detach">True to detach the handlers</param>
        public void RemoveAllHandlers(bool detach)
        {
            // A false argument makes this a no-op.
            if (!detach)
                return;
            if (StateChanged != null)
            {
                // Snapshot the invocation list first so each handler can be removed while
                // iterating.
                Delegate[] d = StateChanged.GetInvocationList();
                for (int i = 0; i < d.Length; i++)
                {
                    EventHandler e = (EventHandler)d[i];
                    this.StateChanged -= e;
                }
            }
        }

        /// <summary>
        /// Gets a vector element at the specified point
        /// </summary>
        /// <param name="point">The point where a vector element is being tested for</param>
        /// <param name="layout">The layout to search on</param>
        public AbstractVectorElement HitTestElement(System.Drawing.Point point, ImageViewLayout layout)
        {
            AbstractVectorElement e = null;
            // The first view, in list order, that returns an editable element wins.
            foreach (AssociationView v in this.Views)
            {
                e = v.FindEditableElement(point, layout);
                if (e != null)
                    return e;
            }
            return null;
        }

        /// <summary>
        /// Applies the layout to the views matching the layout's usages
        /// </summary>
        /// <param name="layout">The layout to apply</param>
        public void ApplyLayoutToViews(ImageViewLayout layout)
        {
            List<UsageStruct> usages = null;
            bool filter = false;

            // A null layout skips the styling and takes the filter-free path further down.
            if (layout != null)
            {
                layout.FillColor = this.FillColor;
                layout.DrawOutline = this.DrawOutline;
                filter = true;
                usages = layout.Usages;
            }
            // Views are only updated when the fill differs from the default gold or outlining is
            // on; with default styling the layout still receives the fill color but no view gets
            // ApplyLayout.
            if (this.FillColor != Color.Gold || (this.DrawOutline != false))
            {
            for (int i = 0; i < Views.Count; i++)
            {
                if (filter && !Views[i].MatchesUsages(usages))
                    continue;
                Views[i].ApplyLayout(layout);
            }
            }
        }

        /// <summary>
        /// Paints the elements of each matching view for every reference
        /// </summary>
        /// <param name="layout">The layout for painting on</param>
        public void DrawReferenceElements(ImageViewLayout layout)
        {
            List<UsageStruct> usages = null;
            bool isActive = false;

            if (layout != null)
            {
                usages = layout.Usages;
            }
            else
            {
                isActive = true;
            }
            // Runs from last to first; with a null layout every view is painted and no usage
            // filter is applied.
            for (int i = Views.Count - 1; i >= 0; i--)
            {
                if (!isActive)
                    if (!this.Views[i].MatchesUsages(usages))
                        continue;
                Views[i].Painted = false;
                // A view is painted once per live reference, with the assembly flag of that
                // reference, so a view with N live references is painted N times.
                for (int r = References.Count - 1; r >= 0; r--)
                {
                    if (References[r].ReferenceObject == null)
                        continue;
                    IReferenceObject referenceObject = References[r].ReferenceObject;
                    bool isAssembly = false;
                    if (referenceObject is IItemObject)
                        isAssembly = ((IItemObject)referenceObject).IsAssembly;
                    Views[i].Paint(layout, isAssembly);
                }
            }
        }

        /// <summary>
        /// Applies the layout bounds to the views
        /// </summary>
        /// <param name="layout">The layout for painting on</param>
        public void PaintViews(ImageViewLayout layout)
        {
            for (int i = Views.Count - 1; i >= 0; i--)
                Views[i].ApplyLayoutBounds(layout);
        }

        /// <summary>
        /// Applies the layout offset to the views
        /// </summary>
        /// <param name="layout">The layout for painting on</param>
        public void PaintViewLabels(ImageViewLayout layout)
        {
            for (int i = Views.Count - 1; i >= 0; i--)
                Views[i].ApplyLayoutOffset(layout);
        }

        /// <summary>
        /// Paints the selected views and a tooltip showing the item numbers and status.
        /// </summary>
        /// <param name="layout">The layout to paint on.</param>
        public void PaintOverlays(ImageViewLayout layout)
        {
            if (layout == null)
                return;
            List<UsageStruct> usages = layout.Usages;
            for (int i = Views.Count - 1; i >= 0; i--)
            {
                if (!Views[i].MatchesUsages(usages))
                    continue;
                Views[i].Painted = false;
                for (int r = References.Count - 1; r >= 0; r--)
                {
                    if (References[r].ReferenceObject != null)
                        Views[i].PaintSelected(layout, References[r].ReferenceObject.IsAssembly);
                }
                // Runs once for every view that matches the usages, not once per association.
                this.PaintToolTip(layout, true);
            }
        }

        private void PaintToolTip(ImageViewLayout layout, bool tempTip)
        {
            StringBuilder builder = new StringBuilder();
            string status = string.Empty;
            int itemsSelected = 0;
            int assemblysSelected = 0;
            Point point;

            // Capacity is the full reference count; null references are skipped below, so the list
            // may end up shorter.
            List<string> evralixNumbers = new List<string>(this.References.Count);

            for (int i = 0; i < this.References.Count; i++)
            {
                IReferenceObject iReference = this.References[i].ReferenceObject;
                if (iReference != null)
                {
                    // Item and ItemObject count toward the assembly tally and ItemAspect toward
                    // the item tally; a reference of any other type only adds its name.
                    if (iReference is Item  ||  iReference is ItemObject)
                    {
                        assemblysSelected++;
                    }

                    if (iReference is ItemAspect)
                    {
                        itemsSelected++;
                    }

                    evralixNumbers.Add(this.References[i].ReferenceObject.Name);
                }
            }

            // Assemblies take precedence: item counts only decide the status when no assembly is
            // linked, and with none of either the status stays empty.
            if (assemblysSelected == 1)
            {
                status = Strings.Copied_Messages_Multiple_Aspects_To;
            }
            else if (assemblysSelected > 1)
            {
                status = Strings.Copied_EVRALIXNo_Group_Assembly_May_Take_Long_Message;
            }
            else if (itemsSelected == 1)
            {
                status = Strings.Copied_Messages_Multiple_Item_To;
            }
            else if (itemsSelected > 1)
            {
                status = Strings.Copied_EVRALIXNo_Group_Item_May_Take_Long_Message;
            }

            // Sorts with StringUtil.partcomp rather than ordinal order, so the tooltip lists names
            // in that comparer's order.
            evralixNumbers.Sort(new Comparison<string>(StringUtil.partcomp));

            for (int i = 0; i < evralixNumbers.Count; i++)
            {
                if (builder.Length > 0)
                {
                    builder.Append(Environment.NewLine);
                }

                builder.Append(evralixNumbers[i]);
            }

            // Positions the tooltip from the first view only, so Views must not be empty. The
            // point is the centre of that region plus the view position, e.g. a rect at 10,20
            // sized 40x60 with position 5,5 gives 35,55.
            RectangleF rect = this.Views[0].Region.GetBounds(layout.Graphics);

            point = new Point((int)(rect.X + (rect.Width / 2)) + layout.ViewPosition.X, (int)(rect.Y + (rect.Height / 2)) + layout.ViewPosition.Y);
            layout.ViewControl.PaintTooltip(builder.ToString(), status, point.X, point.Y, tempTip);
        }

        /// <summary>
        /// Tries to move a vector handle at the specified point
        /// </summary>
        /// <param name="point">Point being tested for a vector</param>
        /// <param name="rotation">Rotation ID</param>
        /// <param name="imgSize">Image size</param>
        /// <returns>True if a view handled the point</returns>
        public bool TryMoveHandle(ref Point point, Rotation rotation, Point imgSize)
        {
            for (int i = Views.Count - 1; i >= 0; i--)
            {
                // The inner loop does not use its index, so each view is tried once per reference;
                // with no references no view is tried and the method returns false.
                for (int a = References.Count - 1; a >= 0; a--)
                {
                    if (Views[i].TryDragVector(ref point, rotation, imgSize))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// String representation
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return String.Format(Strings.Association_Name_Members, Views.Count, References.Count);
        }

        /// <summary>
        /// Gets whether a view matching the usages contains the point
        /// </summary>
        public bool HitTestUsages(Point point, List<UsageStruct> usages, ImageViewLayout layout)
        {
            for (int i = Views.Count - 1; i >= 0; i--)
            {
                if (Views[i].MatchesUsages(usages))
                {
                    if (Views[i].ContainsPoint(layout, point))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets whether any view contains the point
        /// </summary>
        public bool HitTestPoint(Point point, ImageViewLayout layout)
        {
            for (int i = Views.Count - 1; i >= 0; i--)
            {
                if (Views[i].ContainsPoint(layout, point))
                    return true;
            }

            return false;
        }

        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            // Unknown node names return false so the caller can handle them; known ones return
            // true once read.
            if (NodeName == Strings.Name)
            {
                // Assigns the fields directly so loading does not flag an update or raise
                // StateChanged.
                this.name = reader.ReadStringElement(NodeName);
            }
            else if (NodeName == Strings.Group)
            {
                this.groupID = reader.ReadIntElement(NodeName);
            }
            else if (NodeName == Strings.ItemReference)
            {
                this.References.InsertReference(reader.ReadClassData<ItemReference>(NodeName));
            }
            else if (NodeName == Strings.ItemAspectReference)
            {
                this.References.InsertReference(reader.ReadClassData<ItemAspectReference>(NodeName));
            }
            else if (NodeName == Strings.AssociationView)
            {
                // Goes through AddView so the loaded view is subscribed to
                // view_UpdateStateChanged, but passes false so loading does not mark the
                // association dirty.
                this.AddView(reader.ReadClassData<AssociationView>(NodeName), false);
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes XML
        /// </summary>
        /// <param name="w"></param>
        public void WriteXml(XmlWriter w)
        {
            w.WriteStartElement(Strings.Association);
            w.WriteElementString(Strings.Name, this.name);
            // GroupID is written with the current culture's ToString; Import reads it back with
            // ReadIntElement.
            w.WriteElementString(Strings.Group, groupID.ToString());
            for (int i = 0; i < References.Count; i++)
                References[i].WriteXml(w);

            // FillColor, OutlineColor, DrawOutline and ObjectStatus are not written, so a reload
            // restores their defaults from InitializeDefaults.
            int count = Views.Count;
            for (int i = 0; i < count; i++)
                this.Views[i].WriteXml(w);
            w.WriteEndElement();
        }

        /// <summary>
        /// Returns a copy of the Association
        /// </summary>
        /// <returns></returns>
        public Association DeepCopy()
        {
            Association association = new Association();
            // Goes through the Name setter, so a copy whose name differs from the default starts
            // with UpdateRequired set; the group ID is reset to 0 rather than copied.
            association.Name = Name;
            association.groupID = 0;
            association.ObjectStatus = ObjectStatus;
            association.OutlineColor = OutlineColor;
            association.FillColor = FillColor;

            // References and views are cloned and added without flagging an update, so the copy
            // owns its own collections.
            using (IEnumerator<ItemReference> enumerator = References.GetReferenceEnumerator())
            {
                while (enumerator.MoveNext())
                    association.AddItemReference(enumerator.Current.Clone(), false);
            }

            foreach (AssociationView view in Views)
            {
                association.AddView(view.Clone(), false);
            }
            return association;
        }

        /// <summary>
        /// Gets a copy of the current association sharing its references and views
        /// </summary>
        /// <returns></returns>
        public Association Clone()
        {
            // The initializer runs after the constructor, so the collections created in
            // InitializeDefaults are replaced by this instance's own lists. Changes made through
            // either association show up in both, and views are not subscribed to the clone's
            // handler.
            return new Association()
            {
                Name = Name,
                groupID = 0,
                ObjectStatus = ObjectStatus,
                OutlineColor = OutlineColor,
                FillColor = FillColor,
                References = References,
                Views = Views
            };
        }

        /// <summary>
        /// Adds an object reference
        /// </summary>
        /// <param name="reference">Object reference to add</param>
        /// <param name="markUpdate">True to flag the association for update</param>
        public void AddItemReference(ItemReference reference ,  bool markUpdate)
        {
            this.References.InsertReference(reference);
            if (markUpdate)
            {
                this.UpdateRequired = true;
            }
        }

        /// <summary>
        /// Removes an object reference
        /// </summary>
        /// <param name="reference">Object reference to remove</param>
        public void RemoveReference(ItemReference reference)
        {
            // Only asks the collection whether the reference is present and discards the answer;
            // the collection is left as it was, yet the association is still flagged for update.
            this.References.ContainsReference(reference);
            this.UpdateRequired = true;
        }

        /// <summary>
        /// Removes references whose object no longer exists
        /// </summary>
        /// <returns>True if any reference was removed</returns>
        public bool RemoveBrokenReferences()
        {
            bool removed = false;
            for (int ever = this.References.Count - 1; ever >= 0; ever--)
            {
                IReferenceObject referenceObject = this.References[ever].ReferenceObject;
                if (referenceObject != null)
                    continue;

                removed = true;
                this.References.RemoveAt(ever);
                // Once the last reference is dropped, the name is rewritten through the format
                // string and the method returns at once. The rename goes through the setter, so it
                // flags an update.
                if (this.References.Count == 0)
                {
                    Name = String.Format(Strings.FromOrder_Deleted_Non_Item_Text, Name);
                    return removed;
                }
            }

            return removed;
        }
        /// <summary>
        /// Adds View to an Association
        /// </summary>
        /// <param name="view">AssociationView to add</param>
        /// <param name="markUpdate">True to flag the association for update</param>
        public void AddView(AssociationView view , bool markUpdate)
        {
            // The subscription comes before the Add, so the view can flag the association as soon
            // as it is in the list. Adding the same view twice subscribes it twice.
            view.StateChanged += new EventHandler(view_UpdateStateChanged);
            this.Views.Add(view);
            if (markUpdate) { 
            this.UpdateRequired = true;
    }
        }

        /// <summary>
        /// Handles the StateChanged event from an AssociationView
        /// </summary>
        /// <param name="sender">Sender invoking the change</param>
        /// <param name="e">EventArgs</param>
        void view_UpdateStateChanged(object sender, EventArgs e)
        {
            this.UpdateRequired = true;
        }

        /// <summary>
        /// Removes a view from the association
        /// </summary>
        /// <param name="clientView">View to remove</param>
        public void RemoveView(AssociationView clientView)
        {
            
                // A new delegate over the same method and target compares equal, so this removes
                // one matching subscription; the association is flagged even if the view was not
                // in the list.
                clientView.StateChanged -= new EventHandler(view_UpdateStateChanged);
                this.Views.Remove(clientView);
                this.UpdateRequired = true;
            
        }

        /// <summary>
        /// Finds the AssociationView containing a vector
        /// </summary>
        /// <param name="Vector">Vector to look for</param>
        /// <returns>Returns the AssociationView if it exists</returns>
        public AssociationView FindViewByVector(OverlayVector Vector)
        {
            AssociationView view;
            for (int i = Views.Count - 1; i >= 0; i--)
            {
                view = this.Views[i];
                // Uses reference equality on the vectors; the last view holding the vector is the
                // one returned.
                for (int a = view.Vectors.Count - 1; a >= 0; a--)
                {
                    if (view.Vectors[a] == Vector)
                        return view;
                }
            }

            return null;
        }

        /// <summary>
        /// Scales the association
        /// </summary>
        /// <param name="xscale">X Scale</param>
        /// <param name="yscale">Y Scale</param>
        internal void Scale(float xscale, float yscale)
        {
            for (int i = this.Views.Count - 1; i >= 0; i--)
                this.Views[i].Scale(xscale, yscale);
        }

        /// <summary>
        /// Checks the reference for the item
        /// </summary>
        /// <param name="item">Item whose reference is being checked</param>
        /// <returns>The result of the reference collection</returns>
        public bool AddReference(IReferenceObject item)
        {
            // Despite the name, nothing is added: this only reports whether a reference with the
            // computed ID is already present.
            if (item is ItemObject)
            {
                ItemObject itemObj = item as ItemObject;
                // The aspect key packs the item's eXpressID into the bits above 11 and ORs in the
                // parent's eXpressID, e.g. 5 << 11 | 3 = 10243. The parent ID is not masked, so a
                // value of 2048 or more spills into the item's bits and two different pairs can
                // yield the same key.
                return this.References.ContainsReferenceID(((long)itemObj.eXpressID << 11) | itemObj.ParentItem.eXpressID);
            }
            else if (item is Item)
                return this.References.ContainsReferenceID(((Item)item).eXpressID);
            else
                return this.References.ContainsReferenceID(item.ID);
        }

        public bool ContainsStatusItem(int id)
        {
            return this.References.StatusItemIDs.Contains(id);
        }

        /// <summary>
        /// Clears the edit state of all views
        /// </summary>
        public void CommitViews()
        {
            foreach (AssociationView view in this.Views)
            { 
                view.ClearEditState();
            }
        }

        /// <summary>
        /// Gets whether any of the views contain editable vectors
        /// </summary>
        public bool IsEditing
        {
            get
            {
                foreach (AssociationView view in this.Views)
                {
                    if (view.IsEditing)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Gets whether a vector is currently being edited or created
        /// </summary>
        /// <returns>True indicating the one of this association's views contains an editing or creating vector</returns>
        public bool IsEditingOrCreating
        {
            get
            {
                foreach (AssociationView view in this.Views)
                {
                    if (view.IsEditingOrCreating)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Adds the references for the aspects
        /// </summary>
        public void AddReferences(ProjectData db , ItemAspectCollection Aspects , int xit)
        {
            References.ApplyAspects(db, Aspects, xit); 
        }
        /// <summary>
        /// Applies the zoom to all views
        /// </summary>
        /// <param name="x">X value</param>
        /// <param name="y">Y value</param>
        /// <param name="layout">Layout</param>
        public void OffsetViews(float x, float y,  ImageViewLayout layout)
        {
            foreach (AssociationView view in this.Views)
            {
                view.ApplyZoom(x, y, layout);
            }
        }

        /// <summary>
        /// Gets the bounding rectangle for the association
        /// </summary>
        public RectangleF GetBounds()
        {
            // Sentinels mark "no view seen"; with no views, or only views whose bounds never beat
            // them, an empty rectangle is returned.
            float   minX = float.MaxValue,
                    maxX = float.MinValue,
                    minY = float.MaxValue,
                    maxY = float.MinValue;

            foreach (AssociationView av in Views)
            {
                RectangleF avRect = av.GetBounds();
                if (avRect.X < minX)
                    minX = avRect.X;
                if (avRect.Right > maxX)
                    maxX = avRect.Right;
                if (avRect.Y < minY)
                    minY = avRect.Y;
                if (avRect.Bottom > maxY)
                    maxY = avRect.Bottom;
            }
            if (minX == float.MaxValue || maxX == float.MinValue || minY == float.MaxValue || maxY == float.MinValue)
                return new RectangleF();
            // E.g. views spanning 0..10 and 5..30 on X give X 0 and Width 30.
            return new RectangleF(minX, minY, maxX - minX, maxY - minY);
        }
    }
}
