/*
 * Hosts a contents-type drop-down, a filter text box and a checkable options tree that together
 * choose what a grid shows. SetSelectedObjects refills the drop-down from the selected objects'
 * context types and keeps the previous choice when it is still offered. Picking an entry sets
 * ContentsType, which has the matching view settings rebuild the tree and raises
 * ContentsTypeChanged. Ticking tree nodes passes them to the same view settings and raises
 * ContentColumnsChanged, and typing in the filter box raises FilterChanged. The
 * contentsTypeChangedTriggered and UpdatingTreeControl flags hold back this chain while the code
 * itself changes the drop-down or the tree, and a custom layout engine places the inputs with gaps
 * scaled by the parent form's DPI.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Layout;

using Telerik.WinControls;
using Telerik.WinControls.UI;

using EVRALIX.Collections.SelectedObjects;
using EVRALIX.Common;
using EVRALIX.Controls.GridView;
using EVRALIX.Controls.GridView.ViewSettings;
using EVRALIX.Project;
using EVRALIX.Workbench;

#endregion

namespace DesignViewer.Controls
{
  public class GridControl2 : UserControl
  {
    #region Fields

    /// <summary>
    /// Raised from the ContentsType setter, and only while contentsTypeChangedTriggered is true,
    /// after the options tree has been rebuilt for the new type.
    /// </summary>
    public event  EventHandler ContentsTypeChanged;

    /// <summary>
    /// Event handler for when the tree control has been populated or changed
    /// </summary>
    public event EventHandler ContentColumnsChanged;

    /// <summary>
    /// Event handler for when the filter is changed
    /// </summary>
    public event EventHandler FilterChanged;

    /// <summary>
    /// Gap in design pixels; DoLayout multiplies it by the form's DPI scale, so at 1.5x it becomes
    /// 9 pixels.
    /// </summary>
    private const int LAYOUT_GAP = 6;
    /// <summary>
    /// Never displayed; DoLayout measures this text in the control's font to fix the drop-down
    /// width.
    /// </summary>
    private const string COMBO_SIZING_TEXT = "Contents Type Sample Text";

    /// <summary>
    /// Setting Diagnostic also sets Design from it, so the two stay paired.
    /// </summary>
    private WorkbenchDiagnostic _diagnostic;
    private ProjectData _design;

    private GridContentsType _contentsType;
    private string _filter;
    /// <summary>
    /// Maps each GridContentsType to the view settings that fill the options tree and apply ticked
    /// nodes; lookups may return null for a type with no settings.
    /// </summary>
    private readonly ViewSettingsCollection ViewSettings;

    /// <summary>
    /// Assigned only by SetSelectedObjects, so it is null until that method is first called.
    /// </summary>
    private SelectedObjectCollection2 _selectedObjects;

    /// <summary>
    /// While false, the ContentsType setter stores the new value but neither rebuilds the tree nor
    /// raises ContentsTypeChanged; SetSelectedObjects clears it during a refill and the column and
    /// filter change paths set it back to true.
    /// </summary>
    private bool contentsTypeChangedTriggered = true;

    /// <summary>
    /// Each member's ordinal is used as an index into imageList1.Images, so the order here must
    /// match the order of images in that list; for example Report is 11 and selects the twelfth
    /// image.
    /// </summary>
    private enum ImageListIcon
    {
      Objects,
      Functions,
      FailureModes,
      Ports,
      Nets,
      Tests,
      FaultGroups,
      ViewCategory,
      TestGroupFolder,
      ScreenLayout,
      TestResultsReference,
      Report,
      ViewDetails,
      Overlay,
      Message,
      MessageSet,
      InfoDesign,
      ReferenceDocument
    }

    #endregion

    #region Events

    /// <summary>
    /// The handler is copied to a local first so an unsubscribe between the null check and the call
    /// can't leave a null delegate to invoke.
    /// </summary>
    protected virtual void OnContentsTypeChanged(EventArgs e)
    {
      EventHandler handler = ContentsTypeChanged;
      if ( handler != null )
      {
        handler(this, e);
      }
    }

    protected virtual void OnContentsColumnsChanged(EventArgs e)
    {
      // Resets the guard so later ContentsType changes go back to rebuilding the tree and raising
      // their event.
      contentsTypeChangedTriggered = true;
      EventHandler handler = ContentColumnsChanged;
      if ( handler != null )
      {
        handler(this, e);
      }
    }

    protected virtual void OnFilterChanged(EventArgs e)
    {
      contentsTypeChangedTriggered = true;
      EventHandler handler = FilterChanged;
      if ( handler != null )
      {
        handler(this, e);
      }
    }

    #endregion

    #region Properties

    /// <summary>
    /// Diagnostic of type WorkbenchDiagnostic
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public WorkbenchDiagnostic Diagnostic
    {
      get { return _diagnostic; }
      set
      {
        // Assigning the same diagnostic again returns here, so Design is not reassigned and
        // SetupObjectPanel is not rerun.
        if (_diagnostic == value)
        {
          return;
        }

        _diagnostic = value;
        // A null diagnostic also clears Design.
        Design = _diagnostic != null ? _diagnostic.Design : null;
      }
    }

    /// <summary>
    /// Design of type ProjectData
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public ProjectData Design
    {
      get { return _design; }
      private set
      {
        // Only a real change reaches SetupObjectPanel.
        if ( _design == value )
        {
          return;
        }

        _design = value;
        SetupObjectPanel();
      }
    }

    /// <summary>
    /// ContentsType of type GridContentsType
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public GridContentsType ContentsType
    {
      get { return _contentsType; }
      set
      {
        // Reselecting the current type returns here, so the tree is not rebuilt and no event
        // fires.
        if ( _contentsType == value )
        {
          return;
        }

        _contentsType = value;

        // When SetSelectedObjects has lowered the guard, only the stored value changes here.
        if ( contentsTypeChangedTriggered )
        {
          SetupContentsOptions();
          OnContentsTypeChanged(EventArgs.Empty);
        }
      }
    }

    public string Filter
    {
      get { return _filter; }
      set
      {
        // Unchanged text is ignored, so FilterChanged fires once per real edit.
        if (_filter == value)
        {
          return;
        }

        _filter = value;
        OnFilterChanged(EventArgs.Empty);
      }
    }

    public AbstractViewSettings SelectedViewSettings
    {
      get
      {
        // Returns null when the collection has no settings for the current type; every caller
        // checks for that.
        return ViewSettings.FindByContentsType( ContentsType );
      }
    }

    /// <summary>
    /// Clears the tree first, so a contents type without view settings leaves the tree empty.
    /// </summary>
    private void SetupContentsOptions()
    {
      var nodes = TreeControl_ContentOptions.Nodes;
      nodes.Clear();
      AbstractViewSettings settings = SelectedViewSettings;
      if ( settings != null )
      {
        // Raised while the settings fill the tree so the NodeCheckedChanged handler ignores the
        // checks made during population.
        UpdatingTreeControl = true;
        // With no selected objects yet, the settings are given null context types.
        SelectedObjectGridContextTypeCollection types = SelectedObjects == null ? null : SelectedObjects.GridContextTypes;
        settings.ApplyTreeSettings(TreeControl_ContentOptions, Diagnostic, types);
        UpdatingTreeControl = false;
      }
    }

    /// <summary>
    /// SelectedObjects used to populate the grid
    /// </summary>
    public SelectedObjectCollection2 SelectedObjects
    {
      get { return _selectedObjects; }
    }
    #endregion

    #region Methods

    /// <summary>
    /// selectedObjects must not be null, because its GridContextTypes are enumerated below.
    /// </summary>
    public void SetSelectedObjects(SelectedObjectCollection2 selectedObjects)
    {
      RadListDataItem savedItem = ComboBox_ContentsType.SelectedItem;
      // When nothing was selected the default enum value is kept, but the match below also
      // requires savedItem, so that default never matches by accident.
      var savedContentsType = default(GridContentsType);
      if ( savedItem != null && savedItem.Value is GridContentsType )
      {
        savedContentsType = (GridContentsType)savedItem.Value;
      }

      // Lowered so that selection changes raised while items are cleared and re-added update
      // ContentsType without rebuilding the tree or raising ContentsTypeChanged.
      contentsTypeChangedTriggered = false;
      ComboBox_ContentsType.Items.Clear();

      _selectedObjects = selectedObjects;

      foreach (GridContentsType contextType in _selectedObjects.GridContextTypes)
      {
        // The previously selected type, if still offered, reuses its existing item instance, and
        // its settings get OnTreeBuilding with the new context types instead of a full tree
        // rebuild; continue skips the text and tag setup an item already has.
        if ( contextType == savedContentsType && savedItem != null )
        {
          ComboBox_ContentsType.Items.Add(savedItem);
          AbstractViewSettings settings = ViewSettings.FindByContentsType(contextType);
          if ( settings == null )
          {
            continue;
          }
          settings.OnTreeBuilding(TreeControl_ContentOptions, Diagnostic, _selectedObjects.GridContextTypes);
          continue;
        }

        // Stays null for a type with no case below, and such a type is left out of the drop-down.
        RadListDataItem item = null;

        // Cases differ only in the image argument: some pass the whole image list with the type,
        // others pass one image picked by its ImageListIcon ordinal, and several types share an
        // icon, such as Files and FileRefsObjectMap.
        switch (contextType)
        {
          case GridContentsType.AssignedTestGroups:
            item = new ImageComboBox.ImageComboBoxItem(imageList1, contextType);
            break;
          case GridContentsType.AssignedTests:
            item = new ImageComboBox.ImageComboBoxItem(imageList1, contextType);
            break;
          case GridContentsType.Classes:
            item = new ImageComboBox.ImageComboBoxItem(imageList1, contextType);
            break;
          case GridContentsType.CriticalAssemblies:
            item = new ImageComboBox.ImageComboBoxItem(imageList1, contextType);
            break;
          case GridContentsType.EarlyReport:
            item = new ImageComboBox.ImageComboBoxItem(imageList1.Images[(int)ImageListIcon.Report], contextType);
            break;
          case GridContentsType.Faults:
            item = new ImageComboBox.ImageComboBoxItem(imageList1, contextType);
            break;
          case GridContentsType.FaultGroups:
            item = new ImageComboBox.ImageComboBoxItem(imageList1, contextType);
            break;
          case GridContentsType.FaultGroupsAsBuilt:
            item = new ImageComboBox.ImageComboBoxItem(imageList1, contextType);
            break;
          case GridContentsType.Files:
            item = new ImageComboBox.ImageComboBoxItem(imageList1.Images[(int)ImageListIcon.InfoDesign], contextType);
            break;
          case GridContentsType.FileRefsObjectMap:
            item = new ImageComboBox.ImageComboBoxItem(imageList1.Images[(int)ImageListIcon.InfoDesign], contextType);
            break;
          case GridContentsType.FailureModes:
            item = new ImageComboBox.ImageComboBoxItem(imageList1, contextType);
            break;
          case GridContentsType.Functions:
            item = new ImageComboBox.ImageComboBoxItem(imageList1, contextType);
            break;
          case GridContentsType.FunctionalRtasResults:
            item = new ImageComboBox.ImageComboBoxItem(imageList1, contextType);
            break;
          case GridContentsType.FunctionalRtas2Results:
            item = new ImageComboBox.ImageComboBoxItem(imageList1, contextType);
            break;
          case GridContentsType.MessageSets:
            item = new ImageComboBox.ImageComboBoxItem(imageList1.Images[(int)ImageListIcon.MessageSet], contextType);
            break;
          case GridContentsType.Messages:
            item = new ImageComboBox.ImageComboBoxItem(imageList1.Images[(int)ImageListIcon.Message], contextType);
            break;
          case GridContentsType.NotApplicableTests:
            item = new ImageComboBox.ImageComboBoxItem(imageList1, contextType);
            break;
          case GridContentsType.Objects:
            item = new ImageComboBox.ImageComboBoxItem(imageList1, contextType);
            break;
          case GridContentsType.Overlays:
            item = new ImageComboBox.ImageComboBoxItem(imageList1.Images[(int)ImageListIcon.Overlay], contextType);
            break;
          case GridContentsType.PackageParts:
            item = new ImageComboBox.ImageComboBoxItem(imageList1, contextType);
            break;
          case GridContentsType.Packages:
            item = new ImageComboBox.ImageComboBoxItem(imageList1, contextType);
            break;
          case GridContentsType.Partitions:
            item = new ImageComboBox.ImageComboBoxItem(imageList1, contextType);
            break;
          case GridContentsType.PortRelationships:
            item = new ImageComboBox.ImageComboBoxItem(imageList1.Images[(int)ImageListIcon.Ports], contextType);
            break;
          case GridContentsType.Ports:
            item = new ImageComboBox.ImageComboBoxItem(imageList1, contextType);
            break;
          case GridContentsType.PrinterConfigs:
            item = new ImageComboBox.ImageComboBoxItem(imageList1.Images[(int)ImageListIcon.ReferenceDocument], contextType);
            break;
          case GridContentsType.ReferenceDocuments:
            item = new ImageComboBox.ImageComboBoxItem(imageList1.Images[(int)ImageListIcon.ReferenceDocument], contextType);
            break;
          case GridContentsType.ReportDefinitions:
            item = new ImageComboBox.ImageComboBoxItem(imageList1.Images[(int)ImageListIcon.Report], contextType);
            break;
          case GridContentsType.ScreenLayouts:
            item = new ImageComboBox.ImageComboBoxItem(imageList1.Images[(int)ImageListIcon.ScreenLayout], contextType);
            break;
          case GridContentsType.Subfunctions:
            item = new ImageComboBox.ImageComboBoxItem(imageList1, contextType);
            break;
          case GridContentsType.TestCoverageRecords:
            item = new ImageComboBox.ImageComboBoxItem(imageList1.Images[(int)ImageListIcon.Tests], contextType);
            break;
          case GridContentsType.TestResultsReference:
            item = new ImageComboBox.ImageComboBoxItem(imageList1.Images[ (int)ImageListIcon.TestResultsReference ], contextType );
            break;
          case GridContentsType.TestGroups:
            item = new ImageComboBox.ImageComboBoxItem(imageList1, contextType);
            break;
          case GridContentsType.TestGroupFolders:
            item = new ImageComboBox.ImageComboBoxItem(imageList1.Images[(int)ImageListIcon.TestGroupFolder], contextType);
            break;
          case GridContentsType.Tests:
            item = new ImageComboBox.ImageComboBoxItem(imageList1, contextType);
            break;

          case GridContentsType.ViewCategory:
            item = new ImageComboBox.ImageComboBoxItem(imageList1.Images[(int)ImageListIcon.ViewCategory], contextType);
            break;

          case GridContentsType.ViewDetail:
            item = new ImageComboBox.ImageComboBoxItem(imageList1.Images[(int)ImageListIcon.ViewDetails], contextType);
            break;

          case GridContentsType.ViewDetailSets:
            item = new ImageComboBox.ImageComboBoxItem(imageList1.Images[(int)ImageListIcon.ViewDetails], contextType);
            break;
        }

        if (item != null)
        {
          // The display text is built by CustomType.FormatCamel from the enum member's name, and
          // Tag keeps the type itself.
          item.Text = CustomType.FormatCamel(contextType.ToString());
          item.Tag = contextType;
          ComboBox_ContentsType.Items.Add(item);
        }
      }

      // Reselects the saved type; the guard is still down here, so this alone doesn't rebuild the
      // tree.
      if ( savedItem != null )
      {
        ComboBox_ContentsType.SelectedValue = savedItem.Value;
      }

      // Raised again before the fallback below, so a fallback selection goes through the full
      // ContentsType path.
      contentsTypeChangedTriggered = true;

      // When nothing ended up selected, the first entry is chosen, which sets ContentsType,
      // rebuilds the tree and raises ContentsTypeChanged, unless that entry's type already equals
      // the stored ContentsType, in which case the setter returns early.
      if ( ComboBox_ContentsType.SelectedValue == null && ComboBox_ContentsType.Items.Count > 0 )
      {
        ComboBox_ContentsType.SelectedItem = ComboBox_ContentsType.Items[0];
      }
    }

    /// <summary>
    /// CTOR 
    /// </summary>
    public GridControl2()
    {
      // The readonly collection must be assigned in the constructor, and it exists before
      // InitializeComponent wires the handlers that read it.
      ViewSettings = new ViewSettingsCollection();
      InitializeComponent();
      SetupObjectPanel();
      BuildImageList();
      UpdatingTreeControl = false;
      // Replaces any engine the LayoutEngine getter already created while InitializeComponent was
      // running.
      layoutEngine = new CustomLayoutEngine();
    }

    /// <summary>
    /// Empties the drop-down and the tree without touching ContentsType, Filter or the selected
    /// objects.
    /// </summary>
    private void ClearState()
    {
      ComboBox_ContentsType.Items.Clear();
      TreeControl_ContentOptions.Nodes.Clear();
    }

    private CustomLayoutEngine layoutEngine;
    /// <summary>
    /// Creates the engine on demand because layout can be requested, for example by PerformLayout
    /// at the end of InitializeComponent, before the constructor assigns the field.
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

    /// <summary>
    /// Sends every layout request for a GridControl2 to its DoLayout.
    /// </summary>
    private class CustomLayoutEngine : LayoutEngine
    {
      public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
      {
        var control = container as GridControl2;
        // Layout can be requested before InitializeComponent has created the child controls, and
        // this check skips those requests.
        if (control == null || control.Label_ContentsType == null)
        {
          return false;
        }
        control.DoLayout();
        // False tells WinForms that the parent container does not need another layout pass.
        return false;
      }
    }

    /// <summary>
    /// Needs a created handle and a parent form because the gap scale comes from the form's
    /// auto-scale dimensions; without either it returns and leaves positions unchanged.
    /// </summary>
    private void DoLayout()
    {
      if ( !IsHandleCreated )
      {
        return;
      }

      Form form = FindForm();
      if ( form == null )
      {
        return;
      }

      SizeF formScale = GetFormScale(form);
      int horizontalGap = (int)(LAYOUT_GAP * formScale.Width);
      int verticalGap = (int)(LAYOUT_GAP * formScale.Height);

      // Labels are sized to their text in the current font so they can be right-aligned below.
      this.Label_ContentsType.Size = TextRenderer.MeasureText(Label_ContentsType.Text, Font);
      this.Label_Filter.Size = TextRenderer.MeasureText(Label_Filter.Text, Font);

      // Both labels end at one right edge; with widths 60 and 35 and a gap of 6, labelRight is 66,
      // the Contents label starts at 6 and the Filter label at 31.
      var labelRight = Math.Max(Label_ContentsType.Width, Label_Filter.Width) + horizontalGap;
      this.Label_ContentsType.Left = labelRight - Label_ContentsType.Width;
      this.Label_Filter.Left = labelRight - Label_Filter.Width;

      // The drop-down and the filter box start one gap past the labels, at 72 in the example
      // above, and the tree sits one gap to the right of the drop-down.
      this.ComboBox_ContentsType.Left = this.TextBox_Filter.Left = labelRight + horizontalGap;
      this.TreeControl_ContentOptions.Left = ComboBox_ContentsType.Right + horizontalGap;
      this.ComboBox_ContentsType.Top = this.TreeControl_ContentOptions.Top = verticalGap;

      // Each label is centred vertically on the input it names.
      this.Label_ContentsType.Top = (this.ComboBox_ContentsType.Height - this.Label_ContentsType.Height) / 2 + this.ComboBox_ContentsType.Top;
      this.TextBox_Filter.Top = ComboBox_ContentsType.Bottom + verticalGap;
      this.Label_Filter.Top = (this.TextBox_Filter.Height - this.Label_Filter.Height) / 2 + this.TextBox_Filter.Top;

      // The tree takes the remaining width, keeping a margin of verticalGap from the control's
      // right edge.
      this.TreeControl_ContentOptions.Width = Size.Width - TreeControl_ContentOptions.Left - verticalGap;

      // The width comes from the sample text, so it follows the font and DPI rather than the
      // length of the items.
      var comboWidth = TextRenderer.MeasureText(COMBO_SIZING_TEXT, Font).Width;
      if ( this.ComboBox_ContentsType.Width != comboWidth )
      {
        this.ComboBox_ContentsType.Width = comboWidth;
      }
    }

    /// <summary>
    /// Returns the current auto-scale dimensions divided by the design ones, for example 120 over
    /// 96 gives 1.25 on each axis.
    /// </summary>
    private static SizeF GetFormScale(Form form)
    {
      SizeF designDimensions = form.AutoScaleDimensions;
      // A form without auto-scale dimensions reports zero, and a scale of 1 avoids dividing by it.
      if ( designDimensions.Width <= 0 || designDimensions.Height <= 0 )
      {
        return new SizeF(1F, 1F);
      }

      SizeF currentDimensions = form.CurrentAutoScaleDimensions;
      return new SizeF(currentDimensions.Width / designDimensions.Width, currentDimensions.Height / designDimensions.Height);
    }

    public  void SetupObjectPanel()
    {
      if ( _design == null )
      {
        return;
      }
    }

    private void BuildImageList()
    {
    }

    private void ComboBox_ContentsType_SelectedValueChanged(object sender, EventArgs e)
    {
      // A null value while the list is empty, or any other value type, leaves ContentsType alone.
      if ( ComboBox_ContentsType.SelectedValue is GridContentsType )
      {
        ContentsType = (GridContentsType)ComboBox_ContentsType.SelectedValue;
      }
    }

    private void ComboBox_ContentsType_Format(object sender, ListControlConvertEventArgs e)
    {
      var item = e.ListItem as ImageComboBox.ImageComboBoxItem;
      if ( item != null )
      {
        var type = (GridContentsType)item.ItemData;
        e.Value = type.GetDisplayValue();
      }
    }

    /// <summary>
    /// While true, NodeCheckedChanged returns at once; set around every change the code itself
    /// makes to the tree.
    /// </summary>
    public bool UpdatingTreeControl { get; set; }

    private void TreeControl_ContentOptions_NodeCheckedChanged(object sender, TreeNodeCheckedEventArgs e)
    {
      if ( UpdatingTreeControl )
      {
        return;
      }
      var settings = SelectedViewSettings;
      if ( settings != null )
      {
        // With nothing ticked, for instance after the last node is unticked, only the changed node
        // is applied.
        if ( TreeControl_ContentOptions.CheckedNodes.Count == 0 )
        {
          settings.ApplyNodeSettings( e.Node, Diagnostic );
        }
        else
        {
          // Copied into a list so it can be sorted, and so the loop doesn't walk the live
          // CheckedNodes collection while it changes Checked states.
          var checkedNodes = new List<RadTreeNode>(TreeControl_ContentOptions.CheckedNodes.Count);
          foreach (RadTreeNode node in TreeControl_ContentOptions.CheckedNodes)
          {
            checkedNodes.Add(node);
          }
          // Parents sort before their children, so each child is checked against a parent whose
          // state is already settled.
          checkedNodes.Sort(SortNodesByIndex);

          foreach (RadTreeNode node in checkedNodes)
          {
            // Untagged nodes are skipped and never applied.
            if ( node.Tag == null )
            {
              continue;
            }

            // A node that was just unticked is not among the checked nodes, so in that case only
            // the nodes still ticked are applied.
            if ( e.Node == node )
            {
              // A node ticked under an unticked parent is unticked again under the guard, and the
              // result is then applied.
              if ( ( node.Parent != null ) && !node.Parent.Checked )
              {
                UpdatingTreeControl = true;
                node.Checked = false;
                UpdatingTreeControl = false;
              }
              settings.ApplyNodeSettings( e.Node, Diagnostic );
            }
            else
            {
              // Other checked nodes are changed too: children of unticked parents are cleared and
              // the rest stay ticked. Each one is then applied.
              UpdatingTreeControl = true;
              if ( ( node.Parent != null ) && !node.Parent.Checked )
              {
                node.Checked = false;
              }
              else
              {
                node.Checked = true;
              }
              UpdatingTreeControl = false;

              settings.ApplyNodeSettings( node, Diagnostic );
            }
          }
        }
      }
      // Raised after every handled change, even when no view settings exist for the current type.
      OnContentsColumnsChanged(EventArgs.Empty);
    }
    
    /// <summary>
    /// Orders at most two levels by top-level index, then child index; with top nodes A at 0 and B
    /// at 1, and child a1 under A, the order is A, a1, B.
    /// </summary>
    private int SortNodesByIndex(RadTreeNode n1, RadTreeNode n2)
    {
      if ( ( n1.Parent != null ) && ( n2.Parent != null ) )
      {
        int result = n1.Parent.Index.CompareTo(n2.Parent.Index);
        if ( result == 0 )
        {
          result = n1.Index.CompareTo(n2.Index);
        }
        return result;
      }

      if ( n1.Parent != null )
      {
        // A child always sorts after its own parent.
        if ( n1.Parent == n2 )
        {
          return 1;
        }
        // Otherwise a child is placed by its parent's index relative to the other top-level node.
        return n1.Parent.Index.CompareTo(n2.Index);
      }

      if ( n2.Parent != null )
      {
        if ( n2.Parent == n1 )
        {
          return -1;
        }
        return n1.Index.CompareTo(n2.Parent.Index);
      }

      return n1.Index.CompareTo(n2.Index);
    }

    /// <summary>
    /// An element in the filter text box was changed, update the filter
    /// </summary>
    private void TextBox_Filter_TextChanged(object sender, EventArgs e)
    {
      // Runs on each text change; the Filter setter raises FilterChanged only when the text
      // differs.
      Filter = TextBox_Filter.Text;
    }

    private void TreeControl_ContentOptions_SelectedNodeChanged(object sender, RadTreeViewEventArgs e)
    {
    }
    #endregion

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      // Disposes the designer's components container, which owns imageList1.
      if ( disposing && ( components != null ) )
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #region Component Designer generated code

    private System.ComponentModel.IContainer components;
    private RadLabel Label_ContentsType;
    private RadLabel Label_Filter;
    private RadTextBox TextBox_Filter;
    private RadTreeView TreeControl_ContentOptions;
    private RadDropDownList ComboBox_ContentsType;
    private System.Windows.Forms.ImageList imageList1;
    private DesignViewer.Themes.EDVTheme EDVTheme;

    /// <summary>
    /// The positions and sizes set here are only starting values; DoLayout overwrites the labels,
    /// drop-down, filter box and tree placement whenever the control is laid out under a form.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.Label_ContentsType = new RadLabel();
      this.Label_Filter = new RadLabel();
      this.TextBox_Filter = new RadTextBox();
      this.imageList1 = new System.Windows.Forms.ImageList(this.components);
      this.ComboBox_ContentsType = new RadDropDownList();
      this.TreeControl_ContentOptions = new RadTreeView();
      this.EDVTheme = new DesignViewer.Themes.EDVTheme();
      ((System.ComponentModel.ISupportInitialize)(this.Label_ContentsType)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.Label_Filter)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.TextBox_Filter)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.ComboBox_ContentsType)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.TreeControl_ContentOptions)).BeginInit();
      this.SuspendLayout();
      // 
      // Label_ContentsType
      // 
      this.Label_ContentsType.Location = new System.Drawing.Point(6, 3);
      this.Label_ContentsType.Name = "Label_ContentsType";
      this.Label_ContentsType.Size = new System.Drawing.Size(80, 18);
      this.Label_ContentsType.TabIndex = 0;
      this.Label_ContentsType.Text = "Contents:";
      this.Label_ContentsType.ThemeName = "EDVTheme";
      // 
      // Label_Filter
      // 
      this.Label_Filter.Location = new System.Drawing.Point(54, 29);
      this.Label_Filter.Name = "Label_Filter";
      this.Label_Filter.Size = new System.Drawing.Size(32, 18);
      this.Label_Filter.TabIndex = 2;
      this.Label_Filter.Text = "Filter:";
      this.Label_Filter.ThemeName = "EDVTheme";
      // 
      // TextBox_Filter
      // 
      this.TextBox_Filter.Location = new System.Drawing.Point(92, 29);
      this.TextBox_Filter.Name = "TextBox_Filter";
      this.TextBox_Filter.Size = new System.Drawing.Size(150, 20);
      this.TextBox_Filter.TabIndex = 3;
      this.TextBox_Filter.ThemeName = "EDVTheme";
      this.TextBox_Filter.TextChanged += new System.EventHandler(this.TextBox_Filter_TextChanged);
      // 
      // imageList1
      // 
      this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
      this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
      this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // ComboBox_ContentsType
      // 
      this.ComboBox_ContentsType.DropDownAnimationEnabled = false;
      this.ComboBox_ContentsType.DropDownStyle = RadDropDownStyle.DropDownList;
      this.ComboBox_ContentsType.Location = new System.Drawing.Point(92, 3);
      this.ComboBox_ContentsType.Name = "ComboBox_ContentsType";
      this.ComboBox_ContentsType.Size = new System.Drawing.Size(150, 20);
      this.ComboBox_ContentsType.TabIndex = 1;
      this.ComboBox_ContentsType.ThemeName = "EDVTheme";
      this.ComboBox_ContentsType.SelectedValueChanged += new System.EventHandler(this.ComboBox_ContentsType_SelectedValueChanged);
      // 
      // TreeControl_ContentOptions
      // 
      this.TreeControl_ContentOptions.LineStyle = TreeLineStyle.Solid;
      this.TreeControl_ContentOptions.CheckBoxes = true;
      this.TreeControl_ContentOptions.Location = new System.Drawing.Point(248, 3);
      this.TreeControl_ContentOptions.Name = "TreeControl_ContentOptions";
      this.TreeControl_ContentOptions.Size = new System.Drawing.Size(296, 150);
      this.TreeControl_ContentOptions.TabIndex = 4;
      this.TreeControl_ContentOptions.ThemeName = "EDVTheme";
      this.TreeControl_ContentOptions.SelectedNodeChanged += new RadTreeView.RadTreeViewEventHandler(this.TreeControl_ContentOptions_SelectedNodeChanged);
      this.TreeControl_ContentOptions.NodeCheckedChanged += new TreeNodeCheckedEventHandler(this.TreeControl_ContentOptions_NodeCheckedChanged);
      // 
      // GridControl2
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.Controls.Add(this.ComboBox_ContentsType);
      this.Controls.Add(this.TreeControl_ContentOptions);
      this.Controls.Add(this.TextBox_Filter);
      this.Controls.Add(this.Label_Filter);
      this.Controls.Add(this.Label_ContentsType);
      this.Name = "GridControl2";
      this.Size = new System.Drawing.Size(550, 160);
      ((System.ComponentModel.ISupportInitialize)(this.Label_ContentsType)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.Label_Filter)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.TextBox_Filter)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.ComboBox_ContentsType)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.TreeControl_ContentOptions)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion
  }
}
