/*
 * Shows the details of one net: a title with its name, a grid of its ports with port type and
 * parent object, and the tests attached to it. Setting Net drives everything: a non-null net fills
 * the title, Ports, the grid and the test panel, while null disables the control and resets the
 * title, Ports and grid through ClearData. Controller is passed straight through to the embedded
 * test panel.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Telerik.WinControls.UI;
using EVRALIX.Project;
using EVRALIX.Project.Design;
using EVRALIX.Project.IDs;

namespace DesignViewer.DesignProperties
{
    public partial class NetPanel : System.Windows.Forms.UserControl
    {

        private Net net;
        private IContainer components;
        private RadPageView TabControl_NetDetails;
        private RadPageViewPage NetPortsTab;
        private RadPageViewPage NetTestsTab;
        private TestDetailsPanel testDetailsPanel1;
        private RadLabel TitleBar_NetDetails;
        private DesignViewer.Themes.EDVTheme EDVTheme;
        private RadGridView Grid_Ports;

        public List<Port> Ports
        {
            get;
            private set;
        }
        public Net Net
        {
            get
            {
                return net;
            }
            set
            {
                net = value;
                // A null net disables the whole panel along with its child controls.
                Enabled = net != null;

                if (net != null)
                {
                    TitleBar_NetDetails.Text = "Net Details (" + net.Name + ")";
                    // Ports must be set before FillPortsTable, which reads it to build the rows.
                    Ports = net.Ports;
                    FillPortsTable();

                    // The tests come from the project's test list, looked up by the net's ID.
                    testDetailsPanel1.Tests = ProjectData.project.Tests.GetAllTestsFromObject(net.ID);
                }
                else
                {
                    ClearData();
                }
            }
        }

        public NetPanel()
        {
            InitializeComponent();
            // The panel starts with an empty title, port list and grid until a net is assigned.
            ClearData();
        }

        private void ClearData()
        {
            TitleBar_NetDetails.Text = "Net Details";
            Ports = new SortedIIDList<Port>();
            Grid_Ports.Rows.Clear();
        }

        public DesignViewerController Controller
        {
            get { return testDetailsPanel1.Controller; }
            set { testDetailsPanel1.Controller = value; }
        }

        /// <summary>
        /// Rebuilds the grid from Ports: it clears the grid, then adds one row per port.
        /// </summary>
        private void FillPortsTable()
        {
            GridViewRowCollection a = Grid_Ports.Rows;
            a.Clear();
            
            if (Ports != null)
            {
                // An empty list returns right after clearing, skipping the refresh and column
                // fitting.
                if (Ports.Count < 1)
                {
                    return;
                }

                foreach (var port in Ports)
                { 
                    // Cell values go in column order: the port, its port type as text, its parent
                    // object and the parent's object type string.
                    a.Add(port, port.PortType.ToString(), port.ParentObject, port.ParentObject.ObjectType.GetStringValue());
                }

                Grid_Ports.Refresh();
                // Sizes each column to fit both its cells and its header once all rows are added.
                Grid_Ports.BestFitColumns(Telerik.WinControls.UI.BestFitColumnMode.AllCellsAndHeader);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
