/*
 * Shows a set of design ports as a three-level tree grid with Port, Flow and Net columns.
 * Assigning Ports rebuilds all rows. Each port becomes a top-level row holding its type and net,
 * each function it lists becomes a child row, and each dependency port of that function becomes a
 * grandchild row. Every level is sorted by name before it is added. The constructor creates the
 * columns and styles, and it must finish before Ports is assigned, because the setter reuses the
 * scratch lists the constructor allocates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using EVRALIX.Controls;
using EVRALIX.Project;
using EVRALIX.Project.Design;
using EVRALIX.Project.Design.ports;
using EVRALIX.Project.IDs;
using EVRALIX.Draw;

using DesignViewer.Properties;
using Color = System.Drawing.Color;

namespace DesignViewer.DesignProperties
{
    public class ObjectPortsTreeGridView : TreeGridView
    {
        /// <summary>
        /// Scratch buffer of ports paired with their resolved nets; the setter clears and refills
        /// it on every assignment.
        /// </summary>
        private List<PortNode> portNodes;
        /// <summary>
        /// Scratch buffer reused for each port's functions; it is cleared before each port is
        /// processed, so rows never inherit functions from an earlier port.
        /// </summary>
        private List<Function> functionNodes;
        /// <summary>
        /// Scratch buffer reused for each function's dependency ports; it is cleared per function
        /// for the same reason.
        /// </summary>
        private List<Port> depNodes;
        /// <summary>
        /// Holds the list last assigned through Ports; rows are built from it only during
        /// assignment, not kept in sync afterwards.
        /// </summary>
        private SortedIIDList<Port> ports;

        private TreeGridColumn PortColumn;
        private DataGridViewTextBoxColumn FlowColumn;
        private DataGridViewTextBoxColumn NetColumn;
        private DataGridViewCellStyle LeftAlignedHeaderStyle;
        private DataGridViewCellStyle CenterAlignedHeaderStyle;
        private DataGridViewCellStyle LeftAlignedCellStyle;
        private DataGridViewCellStyle CenterAlignedCellStyle;

        /// <summary>
        /// Pairs a port with the net found for its NetID, so the net is looked up once and travels
        /// with the port through sorting and row creation.
        /// </summary>
        private struct PortNode
        {
            public Port Port;
            public Net Net;

            public PortNode(Port port, Net net)
            {
                Port = port;
                Net = net;
            }
        }

        [Browsable(false)]
        public SortedIIDList<Port> Ports
        {
            get { return ports; }
            // Rebuilds the grid from scratch: existing rows and the port buffer are cleared even
            // when value is null, so assigning null empties the grid.
            set
            {
                ports = value;

                Port port;

                TreeGridNode root;
                TreeGridNode tempRoot;
                TreeGridNode depPortRoot;

                Net net;
                int functionCount;
                int i;

                int portCount;
                int j;
                DepPortID funcPortID;
                PortReference portRef;

                int k;
                int p;
                int depCount;

                Nodes.Clear();

                portNodes.Clear();

                if(ports != null)
                {
                    portCount = ports.Count;

                    // Walks by Count and reads through List, skipping null entries so they never
                    // reach the comparer or row creation.
                    for(i = 0; i < portCount; i++)
                    {
                        port = ports.List[i];

                        if(port != null)
                        {
                            net = ProjectData.project.Nets.AssertFromNetID(port.NetID);
                            portNodes.Add(new PortNode(port, net));
                        }
                    }

                    // Sorting happens before any rows are added, so top-level rows appear in name
                    // order rather than list order.
                    portNodes.Sort(PortNodeComparer);
                    portCount = portNodes.Count;

                    for(i = 0; i < portCount; i++)
                    {
                        PortNode node = portNodes[i];

                        port = node.Port;
                        // The three values fill the Port, Flow and Net columns in that order, so a
                        // port's type appears under Flow.
                        root = Nodes.Add(port, port.PortType, node.Net);
                        AddPortImage(port, root);

                        functionNodes.Clear();
                        functionCount = port.FunctionIDs.Count;

                        for(j = 0; j < functionCount; j++)
                        {
                            // Function IDs that resolve to null are dropped, so a port can show
                            // fewer child rows than it has IDs.
                            Function func = ProjectData.project.Functions.AssertFromFunctionID(port.FunctionIDs[j]);

                            if(func != null)
                            {
                                functionNodes.Add(func);
                            }
                        }

                        functionNodes.Sort(FunctionComparer);
                        functionCount = functionNodes.Count;
                        
                        for(j = 0; j < functionCount; j++)
                        {
                            Function function = functionNodes[j];

                            // Function and dependency rows pass empty strings for Flow and Net, so
                            // only top-level rows show a type and a net.
                            tempRoot = root.Nodes.Add(function, "", "");
                            tempRoot.SetImage(DesignViewer.Properties.Resources.Function);

                            depCount = function.DepPortIDs.Count;
                            depNodes.Clear();

                            for(k = 0; k < depCount; k++)
                            {
                                funcPortID = function.DepPortIDs[k];

                                // An empty ParentPortIDs list means the dependency applies to
                                // every port using this function; otherwise it is shown only under
                                // the ports it names. For example, if a dependency names only port
                                // 5, it appears beneath port 5's function row and is skipped under
                                // port 7.
                                if(funcPortID.ParentPortIDs.Count > 0 && !funcPortID.ParentPortIDs.Contains(port.ID))
                                {
                                    continue;
                                }

                                // A dependency is listed only when its reference exists and
                                // carries a port; unresolved references are silently left out.
                                portRef = ProjectData.project.PortReferences.Find(funcPortID.DependencyPortID);

                                if(portRef != null && portRef.Port != null)
                                {
                                    depNodes.Add(portRef.Port);
                                }
                            }

                            depNodes.Sort(PortComparer);

                            depCount = depNodes.Count;

                            for(p = 0; p < depCount; p++)
                            {
                                Port depPort = depNodes[p];

                                depPortRoot = tempRoot.Nodes.Add(depPort, "", "");
                                AddPortImage(depPort, depPortRoot);
                            }
                        }
                    }

                    // Redraws once after all rows are built rather than per row.
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Sets the row icon from the port type; a type not matched below leaves the node without
        /// an image.
        /// </summary>
        private void AddPortImage(Port port, TreeGridNode node)
        {
            switch(port.PortType)
            {
                case PortType.Input:
                    node.SetImage(DesignViewer.Properties.Resources.InputPort);
                    break;

                case PortType.Output:
                    node.SetImage(DesignViewer.Properties.Resources.OutputPort);
                    break;

                case PortType.Bidirectional:
                    node.SetImage(DesignViewer.Properties.Resources.BidirectionalPort);
                    break;

                case PortType.Control:
                    node.SetImage(DesignViewer.Properties.Resources.ControlPort);
                    break;

                case PortType.Unused:
                    node.SetImage(DesignViewer.Properties.Resources.UnusedPort);
                    break;
            }
        }

        /// <summary>
        /// Orders by port name, putting a null port after any non-null one; two nulls compare
        /// equal. String.Compare here is culture-sensitive, so the order follows the current
        /// culture rather than raw character codes.
        /// </summary>
        private int PortNodeComparer(PortNode pn1, PortNode pn2)
        {
            if(pn1.Port == null)
            {
                return pn2.Port == null ? 0 : 1;
            }

            if(pn2.Port == null)
            {
                return -1;
            }

            return String.Compare(pn1.Port.Name, pn2.Port.Name);
        }

        /// <summary>
        /// Orders functions by name with the same culture-sensitive comparison used for ports.
        /// </summary>
        private int FunctionComparer(Function func1, Function func2)
        {
            return String.Compare(func1.Name, func2.Name);
        }

        private int PortComparer(Port p1, Port p2)
        {
            return String.Compare(p1.Name, p2.Name);
        }

        /// <summary>
        /// Compares rows by the text of their first cell. It returns 0 when either node is null or
        /// when either has Level 0, so those rows keep their relative order. A null cell value
        /// sorts after any non-null one, for example a row with no value comes after a row showing
        /// "A".
        /// </summary>
        private int NodeSort(TreeGridNode n1, TreeGridNode n2)
        {
            if(n1 == null || n2 == null)
            {
                return 0;
            }

            if(n1.Level == 0 || n2.Level == 0)
            {
                return 0;
            }

            object obj1 = n1.Cells[0].Value;
            object obj2 = n2.Cells[0].Value;

            if(obj1 == null)
            {
                return obj2 == null ? 0 : 1;
            }

            if(obj2 == null)
            {
                return -1;
            }

            return String.Compare(obj1.ToString(), obj2.ToString());
        }

        [Editor("System.Windows.Forms.Design.DataGridViewColumnCollectionEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor)), MergableProperty(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new DataGridViewColumnCollection Columns
        {
            get
            {
                return base.Columns;
            }
        }

        /// <summary>
        /// All column and style objects must exist before InitializeTreeGridView runs, since it
        /// adds and configures them.
        /// </summary>
        public ObjectPortsTreeGridView()
        {
            portNodes = new List<PortNode>();
            functionNodes = new List<Function>();
            depNodes = new List<Port>();

            PortColumn = new TreeGridColumn();
            FlowColumn = new DataGridViewTextBoxColumn();
            NetColumn = new DataGridViewTextBoxColumn();
            LeftAlignedHeaderStyle = new DataGridViewCellStyle();
            CenterAlignedHeaderStyle = new DataGridViewCellStyle();
            LeftAlignedCellStyle = new DataGridViewCellStyle();
            CenterAlignedCellStyle = new DataGridViewCellStyle();

            InitializeTreeGridView();
        }

        /// <summary>
        /// Builds a fresh style through the out parameter, replacing whatever object the field held
        /// before. NumericFormat becomes the display format string; both callers pass an empty one.
        /// </summary>
        private void InitializeCellStyle(out DataGridViewCellStyle Style, DataGridViewContentAlignment Alignment, string NumericFormat)
        {
            Style = new DataGridViewCellStyle();

            Style.Alignment = Alignment;
            Style.BackColor = ApplicationColors.LightPink;
            Style.Font = new System.Drawing.Font("Tahoma", 8.25F);
            Style.ForeColor = Color.Black;
            Style.Format = NumericFormat;
            Style.NullValue = null;
            Style.SelectionBackColor = Colors.AliceBlue.ToColor();
            Style.SelectionForeColor = Color.Black;
            Style.WrapMode = DataGridViewTriState.False;
        }

        private void InitializeTreeGridView()
        {
            // Layout is suspended so the many property and column changes below cause a single
            // layout pass at ResumeLayout.
            SuspendLayout();

            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            AllowUserToOrderColumns = false;
            AllowUserToResizeRows = false;

            ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;

            RowHeadersVisible = false;
            ShowCellErrors = false;
            ShowCellToolTips = false;
            ShowEditingIcon = false;
            ShowRowErrors = false;

            LeftAlignedHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            LeftAlignedHeaderStyle.Padding = new Padding(1);
            LeftAlignedHeaderStyle.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);

            CenterAlignedHeaderStyle.Alignment = DataGridViewContentAlignment.TopCenter;
            CenterAlignedHeaderStyle.Padding = new Padding(1);
            CenterAlignedHeaderStyle.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);

            InitializeCellStyle(out LeftAlignedCellStyle, DataGridViewContentAlignment.MiddleLeft, "");
            InitializeCellStyle(out CenterAlignedCellStyle, DataGridViewContentAlignment.TopCenter, "");

            // Columns are added in Port, Flow, Net order, which decides which cell each value
            // passed to Nodes.Add lands in.
            Columns.AddRange(new DataGridViewColumn[] { PortColumn, FlowColumn, NetColumn });

            PortColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            // With Fill mode, widths are shared by FillWeight; Flow keeps the default weight of
            // 100, so with 30, 100 and 30 it takes 100/160, about 62% of the width.
            PortColumn.FillWeight = 30f;
            PortColumn.HeaderText = Strings.Port;
            PortColumn.Name = "PortColumn";
            PortColumn.SortMode = DataGridViewColumnSortMode.Automatic;
            PortColumn.HeaderCell.Style = LeftAlignedHeaderStyle;
            PortColumn.DefaultCellStyle = LeftAlignedCellStyle;

            FlowColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            FlowColumn.HeaderText = Strings.Flow;
            FlowColumn.Name = "FlowColumn";
            FlowColumn.SortMode = DataGridViewColumnSortMode.Automatic;
            FlowColumn.HeaderCell.Style = CenterAlignedHeaderStyle;
            FlowColumn.DefaultCellStyle = CenterAlignedCellStyle;

            NetColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            NetColumn.FillWeight = 30f;
            NetColumn.HeaderText = Strings.Net;
            NetColumn.Name = "NetColumn";
            NetColumn.SortMode = DataGridViewColumnSortMode.Automatic;
            NetColumn.HeaderCell.Style = LeftAlignedHeaderStyle;
            NetColumn.DefaultCellStyle = LeftAlignedCellStyle;

            ResumeLayout();
        }
    }
}
