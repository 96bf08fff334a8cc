/*
 * A WinForms user control that lets the user choose what a grid shows, filter it, and pick options
 * for it. ApplySelectedObjects fills an image combo box with content types taken from a selection.
 * Choosing an entry sets ContentsType, which rebuilds a checkable options tree from that type's
 * view settings and raises ContentsTypeChangedEvent. Checking tree nodes pushes node settings into
 * the same view settings and raises ContentColumnsChangedEvent, and typing in the filter box
 * raises FilterChangedEvent. The flags contentsTypeChangedTriggered and UpdatingTreeControl
 * silence these reactions while the code itself is changing the combo or the tree, and a private
 * layout engine places the child controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using EVRALIX.Controls.GridView.ViewSettings;
using EVRALIX.Workbench;
using EVRALIX.Project;
using EVRALIX.Collections.SelectedObjects;

namespace EVRALIX.Controls.GridView
{
    /// <summary>
    /// Holds the combo box, filter box and options tree, and turns user actions on them into its
    /// three public events.
    /// </summary>
    internal class GridControl : UserControl
    {
        /// <summary>
        /// Source of Design; the options tree and node settings are built against this diagnostic.
        /// </summary>
        private WorkbenchDiagnostic _diagnostic;
        private ProjectData _design;
        private GridContentsType _contentsType;
        private string _filter;
        /// <summary>
        /// Looked up by content type; created in the constructor before anything reads it.
        /// </summary>
        private ViewSettingsCollection ViewSettings;
        private SelectedObjectCollection2 _selectedObjects;
        /// <summary>
        /// False only while ApplySelectedObjects swaps the combo items. While false, setting
        /// ContentsType stores the value but neither rebuilds the tree nor raises the event. It is
        /// also forced back to true whenever columns or the filter change.
        /// </summary>
        private bool contentsTypeChangedTriggered;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label Label_ContentsType;
        private System.Windows.Forms.Label Label_Filter;
        private System.Windows.Forms.TextBox TextBox_Filter;
        private TreeControl TreeControl_ContentOptions;
        private ImageComboBox.ImageComboBox ComboBox_ContentsType;
        private System.Windows.Forms.ImageList imageList1;

        #region Properties

        public event EventHandler ContentsTypeChangedEvent;

        protected virtual void OnContentsTypeChanged(EventArgs e)
        {
            if (ContentsTypeChangedEvent != null)
                ContentsTypeChangedEvent(this, e);
        }

        public event EventHandler ContentColumnsChangedEvent;

        /// <summary>
        /// Sets the flag before raising, so a column change also re-enables content-type
        /// notifications.
        /// </summary>
        protected virtual void OnContentsColumnsChanged(EventArgs e)
        {
            contentsTypeChangedTriggered = true;
            if (ContentColumnsChangedEvent != null)
                ContentColumnsChangedEvent(this, e);
        }

        public event EventHandler FilterChangedEvent;

        /// <summary>
        /// Like OnContentsColumnsChanged, this re-arms contentsTypeChangedTriggered before
        /// notifying subscribers.
        /// </summary>
        protected virtual void OnFilterChanged(EventArgs e)
        {
            contentsTypeChangedTriggered = true;
            if (FilterChangedEvent != null)
                FilterChangedEvent(this, e);
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public WorkbenchDiagnostic Diagnostic
        {
            get { return _diagnostic; }
            // Assigning the same diagnostic again does nothing. Otherwise Design follows the new
            // diagnostic's Design, or becomes null when the diagnostic is null; Design is read
            // from the diagnostic only at this point.
            set
            {
                if (_diagnostic == value) return;
                _diagnostic = value;
                if (_diagnostic != null)
                    Design = _diagnostic.Design;
                else
                    Design = null;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ProjectData Design
        {
            get { return _design; }
            // Only settable through Diagnostic; OnDesignChanged runs only when the reference
            // actually changes.
            private set
            {
                if (_design == value) return;
                _design = value;
                OnDesignChanged();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GridContentsType ContentsType
        {
            get { return _contentsType; }
            // An equal value is ignored. With notifications armed, the tree is rebuilt before
            // ContentsTypeChangedEvent fires, so subscribers see the new options.
            set
            {
                if (_contentsType == value) return;
                _contentsType = value;
                if (contentsTypeChangedTriggered)
                {
                    SetupContentsOptions();
                    OnContentsTypeChanged(EventArgs.Empty);
                }
            }
        }

        public string Filter
        {
            get { return _filter; }
            // Uses string equality, so retyping identical text raises nothing; every distinct
            // value raises FilterChangedEvent.
            set
            {
                if (_filter == value) return;
                _filter = value;
                OnFilterChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Null when the collection has no settings for the current type; callers here check for
        /// that.
        /// </summary>
        public AbstractViewSettings SelectedViewSettings
        {
            get { return ViewSettings.FindByContentsType(_contentsType); }
        }

        /// <summary>
        /// The tree is cleared first, so when there are no view settings it is left empty.
        /// UpdatingTreeControl stays true while the settings add and check nodes, so AfterCheck
        /// ignores those changes. The sibling types are null when no selection has been applied.
        /// </summary>
        private void SetupContentsOptions()
        {
            var list = this.TreeControl_ContentOptions.Nodes;
            list.Clear();
            var vs = SelectedViewSettings;
            if (vs == null) return;
            UpdatingTreeControl = true;
            var siblings = SelectedObjects != null ? SelectedObjects.GridContextTypes : null;
            vs.ApplyTreeSettings(this.TreeControl_ContentOptions, Diagnostic, siblings);
            UpdatingTreeControl = false;
        }

        public SelectedObjectCollection2 SelectedObjects
        {
            get { return _selectedObjects; }
        }

        /// <summary>
        /// d is dereferenced in the loop, so it must not be null. The current item and its type are
        /// captured before the combo is cleared; with no current item the type is
        /// default(GridContentsType) and is never matched, because the first test also requires
        /// selectedItem.
        /// </summary>
        public void ApplySelectedObjects(SelectedObjectCollection2 d)
        {
            ImageComboBox.ImageComboBoxItem selectedItem = ComboBox_ContentsType.SelectedItem as ImageComboBox.ImageComboBoxItem;
            GridContentsType selected = default(GridContentsType);
            if (selectedItem != null && selectedItem.Tag is GridContentsType)
                selected = (GridContentsType)selectedItem.Tag;
            // Any selection change the combo raises while its items are swapped only stores
            // ContentsType silently.
            contentsTypeChangedTriggered = false;

            _selectedObjects = d;
            ComboBox_ContentsType.Items.Clear();
            foreach (var t in _selectedObjects.GridContextTypes)
            {
                // The old item object is re-added rather than rebuilt, so the selection can be
                // restored by reference below. Its view settings get OnTreeBuilding with the new
                // sibling types instead of a full tree rebuild.
                if (t == selected && selectedItem != null)
                {
                    ComboBox_ContentsType.Items.Add(selectedItem);
                    var valselected = ViewSettings.FindByContentsType(t);
                    if (valselected == null) continue;
                    valselected.OnTreeBuilding(TreeControl_ContentOptions, Diagnostic, _selectedObjects.GridContextTypes);
                    continue;
                }
                // Wasn't found in current item list, or an item didn't exist
                ImageComboBox.ImageComboBoxItem item = null;
                // Maps each known type to a caption and an icon index; any type not listed yields
                // no item and is skipped.
                switch (t)
                {
                    case GridContentsType.Text:
                        item = new ImageComboBox.ImageComboBoxItem("Text");
                        // ImageIndex values come from ImageListIcon, whose order must match the
                        // Add calls in BuildImageList.
                        item.ImageIndex = (int)ImageListIcon.TestGroupFolder;
                        break;
                    case GridContentsType.Faults:
                        item = new ImageComboBox.ImageComboBoxItem("Faults");
                        item.ImageIndex = (int)ImageListIcon.FailureMode;
                        break;
                    case GridContentsType.ComponentContents:
                        item = new ImageComboBox.ImageComboBoxItem("Component Contents");
                        item.ImageIndex = (int)ImageListIcon.Component;
                        break;
                    case GridContentsType.Image:
                        item = new ImageComboBox.ImageComboBoxItem("Image");
                        item.ImageIndex = (int)ImageListIcon.LayoutContent;
                        break;
                    case GridContentsType.FaultGroupChain:
                        item = new ImageComboBox.ImageComboBoxItem("Fault Group Chain");
                        item.ImageIndex = (int)ImageListIcon.FaultGroup2;
                        break;
                    case GridContentsType.FaultOverlay:
                        item = new ImageComboBox.ImageComboBoxItem("Fault Overlay");
                        item.ImageIndex = (int)ImageListIcon.Overlay4;
                        break;
                    case GridContentsType.BitMap:
                        item = new ImageComboBox.ImageComboBoxItem("Overlay Bitmap");
                        item.ImageIndex = (int)ImageListIcon.ImageMulti;
                        break;
                    case GridContentsType.PortListings:
                        item = new ImageComboBox.ImageComboBoxItem("Port Listings");
                        item.ImageIndex = (int)ImageListIcon.ApplicationViewList;
                        break;
                    case GridContentsType.UP_PGC:
                        item = new ImageComboBox.ImageComboBoxItem("ONEView PG");
                        item.ImageIndex = (int)ImageListIcon.BlueDocumentTextImage;
                        break;
                    case GridContentsType.Ports:
                        item = new ImageComboBox.ImageComboBoxItem("Ports");
                        item.ImageIndex = (int)ImageListIcon.Ports;
                        break;
                    case GridContentsType.Report:
                        item = new ImageComboBox.ImageComboBoxItem("Report");
                        item.ImageIndex = (int)ImageListIcon.Report;
                        break;
                    case GridContentsType.Nets:
                        item = new ImageComboBox.ImageComboBoxItem("Nets");
                        item.ImageIndex = (int)ImageListIcon.Nets;
                        break;
                    case GridContentsType.Function:
                        item = new ImageComboBox.ImageComboBoxItem("Function");
                        item.ImageIndex = (int)ImageListIcon.Function;
                        break;
                    case GridContentsType.Messages:
                        item = new ImageComboBox.ImageComboBoxItem("Messages");
                        item.ImageIndex = (int)ImageListIcon.Message;
                        break;
                    case GridContentsType.UP_PGFG:
                        item = new ImageComboBox.ImageComboBoxItem("ONEView FG");
                        item.ImageIndex = (int)ImageListIcon.FolderMessages;
                        break;
                    case GridContentsType.FaultGroupImage:
                        item = new ImageComboBox.ImageComboBoxItem("Fault Group Images");
                        item.ImageIndex = (int)ImageListIcon.ImageDoc16;
                        break;
                    case GridContentsType.Tests:
                        item = new ImageComboBox.ImageComboBoxItem("Tests");
                        item.ImageIndex = (int)ImageListIcon.Test;
                        break;
                    case GridContentsType.TestResults:
                        item = new ImageComboBox.ImageComboBoxItem("Test Results");
                        item.ImageIndex = (int)ImageListIcon.TestResultsReference;
                        break;

                }
                if (item != null)
                {
                    // The Tag carries the type that the SelectedIndexChanged and Format handlers
                    // cast back.
                    item.Tag = t;
                    ComboBox_ContentsType.Items.Add(item);
                }
            }
            // If the old type is no longer offered, the old item is not in the list, and setting
            // SelectedItem to an item not in a ComboBox leaves nothing selected.
            ComboBox_ContentsType.SelectedItem = selectedItem;
            // Re-armed before the fallback, so choosing the first item rebuilds the tree and
            // raises the event. For example, if the old type was Faults and the new types are Text
            // and Ports, nothing is selected, so Text is picked and its options are built.
            contentsTypeChangedTriggered = true;

            if (ComboBox_ContentsType.SelectedItem == null)
            {
                if (ComboBox_ContentsType.Items.Count > 0)
                    ComboBox_ContentsType.SelectedItem = ComboBox_ContentsType.Items[0];
            }
        }
        #endregion

        #region Form Events

        /// <summary>
        /// The layout engine must exist before InitializeComponent, whose PerformLayout call
        /// reaches it. BuildImageList needs the combo box that InitializeComponent creates.
        /// </summary>
        public GridControl()
        {
            contentsTypeChangedTriggered = true;
            layoutEngine = new CustomLayoutEngine();
            InitializeComponent();
            UpdatingTreeControl = false;
            ViewSettings = new ViewSettingsCollection();
            BuildImageList();
            OnDesignChanged();
        }

        /// <summary>
        /// Empties both the combo list and the options tree.
        /// </summary>
        private void ClearState()
        {
            ComboBox_ContentsType.Items.Clear();
            TreeControl_ContentOptions.Nodes.Clear();
        }

        // Prevent the stupid form auto-resizing thing
        private LayoutEngine layoutEngine = null;
        /// <summary>
        /// Created on first request if the constructor has not yet set the field.
        /// </summary>
        public override LayoutEngine LayoutEngine
        {
            get
            {
                if (layoutEngine == null)
                {
                    layoutEngine = new CustomLayoutEngine();
                }
                return layoutEngine;
            }
        }
        private class CustomLayoutEngine : LayoutEngine
        {
            /// <summary>
            /// The null check skips layout until InitializeComponent has created the children.
            /// Returning false tells the parent not to repeat layout.
            /// </summary>
            public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
            {
                GridControl parent = container as GridControl;
                if (parent != null && parent.Label_ContentsType != null)
                {
                    parent.DoLayout();
                }
                return false;
            }
        }

        /// <summary>
        /// Ratios supplies the two gaps used below: tabOffset horizontally, and bottomOffset as the
        /// top margin and vertical spacing.
        /// </summary>
        private void DoLayout()
        {
            int tabOffset, bottomOffset;
            float dpiX, dpiY;
            this.Ratios(out dpiX, out dpiY, 6, out tabOffset, out bottomOffset);

            Label_ContentsType.Size = TextRenderer.MeasureText(Label_ContentsType.Text, this.Font);
            Label_Filter.Size = TextRenderer.MeasureText(Label_Filter.Text, this.Font);

            // Both labels are right-aligned to a shared column. For example, widths 62 and 38 with
            // tabOffset 6 give lastLeft 68, so the labels start at 6 and 30 and the inputs start
            // at 74.
            int[] lefts = new int[] { Label_ContentsType.Width, Label_Filter.Width };
            int lastLeft = lefts.Max() + tabOffset;

            Label_ContentsType.Left = lastLeft - Label_ContentsType.Width;
            Label_Filter.Left = lastLeft - Label_Filter.Width;

            ComboBox_ContentsType.Left = TextBox_Filter.Left = lastLeft + tabOffset;
            TreeControl_ContentOptions.Left = ComboBox_ContentsType.Right + tabOffset;
            ComboBox_ContentsType.Top = TreeControl_ContentOptions.Top = bottomOffset;

            // Centres the label on the combo using integer division: a combo height of 24 and a
            // label height of 15 put the label 4 pixels lower.
            Label_ContentsType.Top = ComboBox_ContentsType.Top + (ComboBox_ContentsType.Height - Label_ContentsType.Height) / 2;

            TextBox_Filter.Top = ComboBox_ContentsType.Bottom + bottomOffset;
            Label_Filter.Top = TextBox_Filter.Top + (TextBox_Filter.Height - Label_Filter.Height) / 2;

            Size appClientSize = this.ClientSize;
            // The tree takes the height from its top down to one bottomOffset above the client
            // bottom.
            TreeControl_ContentOptions.Height = appClientSize.Height - TreeControl_ContentOptions.Top - bottomOffset;

            // Measuring "Wg" covers both tall and descending letters, so combo rows fit the
            // current font. The height is assigned only when it differs.
            Size textSize = TextRenderer.MeasureText("Wg", this.Font);
            int middle = textSize.Height;
            if (ComboBox_ContentsType.ItemHeight != middle)
                ComboBox_ContentsType.ItemHeight = middle;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Called from the constructor and whenever Design changes; the body is empty.
        /// </summary>
        public void OnDesignChanged()
        {
        }

        /// <summary>
        /// Each value is an index into imageList1, so members and the Add order in BuildImageList
        /// must stay in step.
        /// </summary>
        private enum ImageListIcon : int
        {
            Component = 0,
            TestGroupFolder,    
            FailureMode,
            LayoutContent,
            FaultGroup2,
            Overlay4,
            ImageMulti,
            ApplicationViewList,
            BlueDocumentTextImage,
            Ports,
            Report,
            Nets,
            Function,
            Message,
            FolderMessages,
            ImageDoc16,
            Test,
            TestResultsReference
        }

        /// <summary>
        /// Images are added in ImageListIcon order; the list is attached to the combo only after it
        /// is filled.
        /// </summary>
        private void BuildImageList()
        {
            imageList1.Images.Add(EVRALIX.Properties.Resources.Component);
            imageList1.Images.Add(EVRALIX.Properties.Resources.TestGroupFolder);
            imageList1.Images.Add(EVRALIX.Properties.Resources.FailureMode);
            imageList1.Images.Add(EVRALIX.Properties.Resources.layout_content);
            imageList1.Images.Add(EVRALIX.Properties.Resources.FaultGroup2);
            imageList1.Images.Add(EVRALIX.Properties.Resources.Overlay4);
            imageList1.Images.Add(EVRALIX.Properties.Resources.image_multi);
            imageList1.Images.Add(EVRALIX.Properties.Resources.application_view_list);
            imageList1.Images.Add(EVRALIX.Properties.Resources.blue_document_text_image);
            imageList1.Images.Add(EVRALIX.Properties.Resources.Ports);
            imageList1.Images.Add(EVRALIX.Properties.Resources.report);
            imageList1.Images.Add(EVRALIX.Properties.Resources.Nets);
            imageList1.Images.Add(EVRALIX.Properties.Resources.Function);
            imageList1.Images.Add(EVRALIX.Properties.Resources.Message);
            imageList1.Images.Add(EVRALIX.Properties.Resources.folder_messages);
            imageList1.Images.Add(EVRALIX.Properties.Resources.ImageDoc16);
            imageList1.Images.Add(EVRALIX.Properties.Resources.Test);
            imageList1.Images.Add(EVRALIX.Properties.Resources.TestResultsReference);
            ComboBox_ContentsType.ImageList = imageList1;
        }

        #endregion

        #region Control Events

        /// <summary>
        /// The cast relies on every item's Tag being a GridContentsType, which ApplySelectedObjects
        /// guarantees.
        /// </summary>
        private void ComboBox_ContentsType_SelectedIndexChanged(object sender, EventArgs e)
        {
            ImageComboBox.ImageComboBoxItem selected = ComboBox_ContentsType.SelectedItem as ImageComboBox.ImageComboBoxItem;
            if (selected != null)
                ContentsType = (GridContentsType)selected.Tag;
        }

        /// <summary>
        /// Supplies the display text from DesignViewerExtensions.GetDisplayValue for the item's
        /// type, not from the caption given when the item was built.
        /// </summary>
        private void ComboBox_ContentsType_Format(object sender, ListControlConvertEventArgs e)
        {
            ImageComboBox.ImageComboBoxItem item = e.ListItem as ImageComboBox.ImageComboBoxItem;
            if (item != null)
            {
                GridContentsType t = (GridContentsType)item.Tag;
                e.Value = DesignViewerExtensions.GetDisplayValue(t);
            }
        }

        #endregion

        /// <summary>
        /// Set around code-driven check changes so AfterCheck does not react to them.
        /// </summary>
        public bool UpdatingTreeControl { get; set; }

        /// <summary>
        /// The while loop runs at most once because of the break; it acts as a guarded block that
        /// skips when there are no view settings. ContentColumnsChangedEvent is raised in either
        /// case.
        /// </summary>
        private void TreeControl_ContentOptions_AfterCheck(
            TreeControl tc, 
            NodeEventArgs e)
        {
            if (UpdatingTreeControl) return;
            AbstractViewSettings vs = SelectedViewSettings;
            while (vs != null)
            {
                // With no nodes checked, only the node that changed, typically one just unchecked,
                // has its setting applied.
                if (TreeControl_ContentOptions.CheckedNodes.Count > 0)
                {
                    // The loop below changes check states, so it walks a copy of CheckedNodes,
                    // sorted so that nodes under earlier parents are handled first.
                    List<Node> nodeSorted = new List<Node>(TreeControl_ContentOptions.CheckedNodes.Count);
                    foreach (Node node in TreeControl_ContentOptions.CheckedNodes)
                    {
                        nodeSorted.Add(node);
                    }
                    nodeSorted.Sort(SortNodesByIndex);

                    foreach (Node node in nodeSorted)
                    {
                        // never use root nodes
                        if (node.Parent == null) continue;
                        // A node whose parent is unchecked is unchecked itself. Its setting is
                        // still applied, so the view settings see the new state.
                        if (e.Node == node)
                        {
                            if (null != node.Parent && !node.Parent.Checked)
                            {
                                UpdatingTreeControl = true;
                                node.Checked = false;
                                UpdatingTreeControl = false;
                            }
                            vs.ApplyNodeSettings(e.Node, Diagnostic);
                            continue;
                        }
                        // Every other checked child is set to checked again, or unchecked when its
                        // parent is unchecked, and then its setting is reapplied.
                        UpdatingTreeControl = true;
                        if (null != node.Parent && !node.Parent.Checked)
                            node.Checked = false;
                        else
                            node.Checked = true;
                        UpdatingTreeControl = false;
                        vs.ApplyNodeSettings(node, Diagnostic);
                    }
                }
                else
                {
                    vs.ApplyNodeSettings(e.Node, Diagnostic);
                }
                
                break;
            }
            OnContentsColumnsChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Two children compare by parent index, then by own index. A child sorts after its own
        /// parent. Otherwise a child is placed by its parent's index: a child under the root at
        /// index 2 sorts after the root at index 1.
        /// </summary>
        private int SortNodesByIndex(Node n1, Node n2)
        {
            if (n1.Parent != null && n2.Parent != null)
            {
                int compared = n1.Parent.Index.CompareTo(n2.Parent.Index);
                if (compared == 0)
                    compared = n1.Index.CompareTo(n2.Index);
                return compared;
            }
            if (n1.Parent != null)
            {
                // descendent compared to ancestor
                if (n1.Parent == n2) return 1;
                return n1.Parent.Index.CompareTo(n2.Index);
            }
            else if (n2.Parent != null)
            {
                // descendent compared to ancestor
                if (n2.Parent == n1) return -1;
                return n1.Index.CompareTo(n2.Parent.Index);
            }
            else
            {
                return n1.Index.CompareTo(n2.Index);
            }
        }
        /// <summary>
        /// Every edit feeds Filter, which raises FilterChangedEvent on each distinct text.
        /// </summary>
        private void TextBox_Filter_TextChanged(object sender, EventArgs e)
        {
            Filter = TextBox_Filter.Text;
        }

        private void TreeControl_ContentOptions_AfterSelectionChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Disposes the components container, which owns imageList1, then the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The designer positions and label sizes are only starting values, since DoLayout
        /// remeasures and moves the controls. AutoSize is off on the labels because DoLayout sizes
        /// them. The combo's ImageList is left null here and assigned by BuildImageList.
        /// PerformLayout at the end runs CustomLayoutEngine once the children exist.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.Label_ContentsType = new System.Windows.Forms.Label();
            this.Label_Filter = new System.Windows.Forms.Label();
            this.TextBox_Filter = new System.Windows.Forms.TextBox();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.ComboBox_ContentsType = new ImageComboBox.ImageComboBox();
            this.TreeControl_ContentOptions = new TreeControl();
            this.SuspendLayout();
            // 
            // Label_ContentsType
            // 
            this.Label_ContentsType.AutoSize = false;
            this.Label_ContentsType.Location = new System.Drawing.Point(3, 3);
            this.Label_ContentsType.Name = "Label_ContentsType";
            this.Label_ContentsType.Size = new System.Drawing.Size(58, 15);
            this.Label_ContentsType.TabIndex = 0;
            this.Label_ContentsType.Text = "Contents:";
            // 
            // Label_Filter
            // 
            this.Label_Filter.AutoSize = false;
            this.Label_Filter.Location = new System.Drawing.Point(26, 31);
            this.Label_Filter.Name = "Label_Filter";
            this.Label_Filter.Size = new System.Drawing.Size(35, 15);
            this.Label_Filter.TabIndex = 2;
            this.Label_Filter.Text = "Filter:";
            // 
            // TextBox_Filter
            // 
            this.TextBox_Filter.Location = new System.Drawing.Point(64, 31);
            this.TextBox_Filter.Name = "TextBox_Filter";
            this.TextBox_Filter.Size = new System.Drawing.Size(200, 23);
            this.TextBox_Filter.TabIndex = 3;
            this.TextBox_Filter.TextChanged += new System.EventHandler(this.TextBox_Filter_TextChanged);
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // ComboBox_ContentsType
            // 
            this.ComboBox_ContentsType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.ComboBox_ContentsType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboBox_ContentsType.FormattingEnabled = true;
            this.ComboBox_ContentsType.ImageList = null;
            this.ComboBox_ContentsType.Location = new System.Drawing.Point(64, 3);
            this.ComboBox_ContentsType.Name = "ComboBox_ContentsType";
            this.ComboBox_ContentsType.Size = new System.Drawing.Size(200, 24);
            this.ComboBox_ContentsType.TabIndex = 1;
            this.ComboBox_ContentsType.SelectedIndexChanged += new System.EventHandler(this.ComboBox_ContentsType_SelectedIndexChanged);
            this.ComboBox_ContentsType.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.ComboBox_ContentsType_Format);
            // 
            // TreeControl_ContentOptions
            // 
            this.TreeControl_ContentOptions.BoxVisibility = LineBoxVisibility.Everywhere;
            this.TreeControl_ContentOptions.CheckStates = CheckStates.TwoStateCheck;
            this.TreeControl_ContentOptions.LineVisibility = LineBoxVisibility.Nowhere;
            this.TreeControl_ContentOptions.Location = new System.Drawing.Point(267, 3);
            this.TreeControl_ContentOptions.Name = "TreeControl_ContentOptions";
            this.TreeControl_ContentOptions.Size = new System.Drawing.Size(97, 271);
            this.TreeControl_ContentOptions.TabIndex = 4;
            this.TreeControl_ContentOptions.Text = "";
            this.TreeControl_ContentOptions.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            this.TreeControl_ContentOptions.AfterCheck += new NodeEventHandler(this.TreeControl_ContentOptions_AfterCheck);
            this.TreeControl_ContentOptions.AfterSelectionChanged += new System.EventHandler(this.TreeControl_ContentOptions_AfterSelectionChanged);
            // 
            // GridControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.ComboBox_ContentsType);
            this.Controls.Add(this.TreeControl_ContentOptions);
            this.Controls.Add(this.TextBox_Filter);
            this.Controls.Add(this.Label_Filter);
            this.Controls.Add(this.Label_ContentsType);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.Name = "GridControl";
            this.Size = new System.Drawing.Size(367, 277);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
