/*
 * Models a step that puts an LRU into a maintenance state, adding its own attributes to the
 * DASHShape base. SaveOriginalValues snapshots the LRU and state, and HasLimitedChange compares
 * against that snapshot. The snapshot values also round-trip through XML in ScanAttributes and
 * WriteXml. ParseShapes accepts either an XML element or a plain "LRU state" text line, drawing
 * node IDs from a counter the caller shares.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Text;
using System.Xml;
using EVRALIX.Xml;

namespace EVRALIX.DataConverters.DASH
{
  class MaintenanceModeShape : DASHShape, IXmlReader
  {
      public const string XML_NODE_NAME = "Maintenance Mode Action";
    #region Attribute Data
    public string LRU_Identity { get; set; }

    private MaintenanceState state;
    public MaintenanceState State
    {
      get { return state; }
      set { state = value; }
    }
    public bool FormatChecked { get; set; }

    private string OriginalLRU_Identity;
    private MaintenanceState OriginalState;
    #endregion

    public override string TypeName { get { return "Maintenance Mode Action"; } }

    public override string HeaderText { get { return "Action " + NodeID.ToString() + " - Set Maintenance Mode"; } }
    public override string DescriptionText
    {
      get { var sb = new StringBuilder();
        sb.AppendProperty("LRU", LRU_Identity);
        sb.AppendProperty("Type", MaintenanceStateClass.GetStringValue(State));
        return sb.ToString(); }
    }

    public override DASHShapeType ShapeType { get { return DASHShapeType.MaintenanceModeShape; } }

    /// <summary>
    /// Reports a change if the base does, or if either value differs from its snapshot. For
    /// example, an LRU of "PUMP1" against an empty original counts as changed.
    /// </summary>
    public override bool HasLimitedChange
    {
      get
      { if (base.HasLimitedChange) return true;
        if (State != OriginalState) return true;
        if (LRU_Identity != OriginalLRU_Identity) return true;
        return false;
      }
    }

    #region State Management
    /// <summary>
    /// Clone uses this constructor; unlike the other two, it does not set OriginalLRU_Identity.
    /// </summary>
    public MaintenanceModeShape():base()
    { LRU_Identity = String.Empty ;
      State = MaintenanceState.AntiIcing;
      FormatChecked = false; }

    public MaintenanceModeShape(int node)
      : base(node)
    { LRU_Identity = String.Empty;
      OriginalLRU_Identity = String.Empty;
      FormatChecked = false;
      State = MaintenanceState.AntiIcing; }

    public MaintenanceModeShape(string lru, MaintenanceState state, int node)
      : base(node) { LRU_Identity = lru; FormatChecked = false; OriginalLRU_Identity = String.Empty; this.State = state; }

    /// <summary>
    /// Call this after loading or committing so that later edits show up in HasLimitedChange.
    /// </summary>
    public override void SaveOriginalValues()
    {
      base.SaveOriginalValues();
      OriginalState = State;
      OriginalLRU_Identity = LRU_Identity;
    }
    #endregion

    #region Reading and Writing to XML
    /// <summary>
    /// Names are lowercased first, so "LRU" and "lru" both match. An unparseable state leaves the
    /// current value untouched.
    /// </summary>
    public override void ScanAttributes(string name, string value)
    {
      base.ScanAttributes(name, value);
      switch (name.ToLower())
      {
        case "lru": LRU_Identity = value; break;
        case "state":
          {
            MaintenanceState newState = MaintenanceState.AntiIcing;
            if (MaintenanceStateClass.TryParseMaintenanceState(value, ref newState)) State = newState;
            break; }
        case "originallru": OriginalLRU_Identity = value; break;
        case "originalstate":
          {
            MaintenanceState newState = MaintenanceState.AntiIcing;
            if (MaintenanceStateClass.TryParseMaintenanceState(value, ref newState)) OriginalState = newState;
            break; }
      }
    }

    /// <summary>
    /// Originals are written only when they differ from an empty LRU or AntiIcing, so an original
    /// state of AntiIcing is omitted and is not restored on read.
    /// </summary>
    public override void WriteXml(XmlWriter writer)
    {
      base.WriteXml(writer);
      writer.WriteAttribute("LRU", LRU_Identity);
      writer.WriteAttribute("State", MaintenanceStateClass.GetStringValue(State));
      if (!String.IsNullOrEmpty(OriginalLRU_Identity)) writer.WriteAttribute("OriginalLRU", OriginalLRU_Identity);
      if (OriginalState != MaintenanceState.AntiIcing) writer.WriteAttribute("OriginalState", MaintenanceStateClass.GetStringValue(OriginalState));
    }

    public override void AppendDescription(StringBuilder sb)
    {
      base.AppendDescription(sb);
      sb.Append(Utility.StrPair("NewState", MaintenanceStateClass.GetStringValue(State)));
      sb.Append(Utility.StrPair("NewLRU", LRU_Identity));
    }

    public void ParseShapes(List<DASHShape> shapes, string xmlBlock, ref int globalID)
    {
      string element = xmlBlock.Trim();
      if (element.StartsWith("<"))
      {
        // A null result adds nothing and leaves globalID unchanged.
        MaintenanceModeShape shape = MlReader.LoadDetailType<MaintenanceModeShape>("Maintenance Mode Shape", element, null);
        if (shape != null)
        {
          shape.NodeID = globalID++;
          shapes.Add(shape);
        }
        return;
      }
      char[] parts = { ' ' };
      string line = xmlBlock.Trim();
      if (String.IsNullOrEmpty(line)) return;
      // Splitting on single spaces with StringSplitOptions.None means a double space yields an
      // empty part, making the length 3, so the line is dropped.
      string[] pair = line.Split(parts, StringSplitOptions.None);
      if (pair.Length != 2) return;
      string LRU = pair[0].Trim();
      MaintenanceState state = MaintenanceState.AntiIcing;
      // Lines with an unknown state are skipped without consuming an ID.
      if (!MaintenanceStateClass.TryParseMaintenanceState(pair[1].Trim(), ref state)) return;
      shapes.Add(new MaintenanceModeShape(LRU, state, globalID++));
    }
    #endregion

    /// <summary>
    /// Only the current values are copied; the clone's originals stay at the parameterless
    /// constructor's state.
    /// </summary>
    public override DASHShape Clone()
    {
      var clone = new MaintenanceModeShape();
      clone.State = State; clone.LRU_Identity = LRU_Identity;
      base.UpdateBaseClassClone(clone);
      return clone;
    }
  }
}
