using DesignViewer.Themes;
using EVRALIX.Project;
using EVRALIX.Project.Design;
using EVRALIX.Project.Design.Events;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace DesignViewer.DesignProperties
{
    /// <summary>
    /// Describes the User Control that allows readers to gain information 
    /// about the design Inputs and Output_Flags.
    /// </summary>
    public partial class IoFlagPanel : UserControl
    {
        #region Attributes

        /// <summary>
        /// Boolean value that represents whether the Design Viewer has loaded or not.
        /// </summary>
        private bool isLoaded;

        private System.ComponentModel.IContainer components;
        private RadSplitContainer splitContainer1;
        private SplitPanel panel1;
        private SplitPanel panel2;
        private IoFlagDescriptionPanel ioFlagDescriptionPanel1;
        private RadGridView ioFlagPortsTable1;
        private RadPageView PageView_Ports;
        private RadPageViewPage ObjectPortsTab;
        private RadPageViewPage ObjectTestsTab;
        private RadLabel TitleBar_IOFlagDetails;
        private TestDetailsPanel testDetailsPanel1;
        private GridViewTextBoxColumn PortNameColumn;
        private GridViewTextBoxColumn NetNameColumn;
        private DesignViewer.Themes.EDVTheme EDVTheme;
        // Layout measures at 96 DPI, scaled by the DPI factor where they are used.
        private const float ANCHOREDPANELTRANSLATABLEBUFFER = 6f;
        private const float PREFEREDTITLEBARPADDING = 4f;
        private const float PREFERREDTITLECONTROLFONTSIZE = 9f;
        private const float PREFERREDTITLEBARHEIGHTMODIFIER = 2.5f;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the design 
        /// </summary>
        public ProjectData Design
        {
            get;
            set;
        }

        /// <summary>
        /// Assigns the given IO Object to the corresponding UserControl by
        /// adding the associated tests and port details.
        /// </summary>
        public IoObject IoObject
        {
            get
            {
                return ioFlagDescriptionPanel1.IoObject;
            }

            set
            {
                if (value != null)
                {
                    // The title uses the same line-feed replacement as the name box, so both show
                    // the name the same way.
                    TitleBar_IOFlagDetails.Text =
                        $"{value.Name.Replace('\n', '\r')} {Strings.IO_Details}";

                    ioFlagDescriptionPanel1.IoObject = value;

                    int objectID = IoObject.ID;
                    FlagType flagType = IoObject.FlagType;
                    List<EVRALIX.Project.Tests.Test> test = null;
                    List<EVRALIX.Project.Tests.Test> testOut = null;
                    // Input tests are fetched for one flag state and output tests for the other.
                    // Either list, or both, may stay null.
                    if (flagType.IsFlagTwoSet())
                    {
                        test = EVRALIX.Project.ProjectData.project.Tests.InputTests(objectID);
                    }
                    if (flagType.IsNone())
                    {
                        testOut = EVRALIX.Project.ProjectData.project.Tests.OutputTests(objectID);
                    }

                    // With no output tests, the input list is shown even if it is null.
                    if (testOut == null)
                    {
                        testDetailsPanel1.Tests = test;
                    }
                    else if (test == null && testOut != null)
                    {
                        testDetailsPanel1.Tests = testOut;
                    }
                    else
                    {   //Merge tests and sort by error priority
                        // Output tests are inserted into the input list one at a time, from last
                        // to first, keeping it ordered by priority. The input list itself is
                        // changed.
                        int cnt = testOut.Count;
                        while (cnt-- > 0)
                        {
                            EVRALIX.Project.Tests.Test.InsertSorted(test, testOut.ElementAt(cnt));
                        }
                        testDetailsPanel1.Tests = test;
                    }

                    // The port table is rebuilt from scratch each time, so a new selection never
                    // keeps rows from the previous one.
                    ioFlagPortsTable1.Rows.Clear();

                    foreach (var item in IoObject.Ports)
                    {
                        string netName = string.Empty;
                        // A port whose net cannot be found in the design still gets a row, with an
                        // empty net name.
                        Net net = Design.Nets.Find(item.NetID);
                        if (net != null)
                        {
                            netName = net.Name.Replace('\n', '\r');
                        }
                        string portName = item.Name.Replace('\n', '\r');

                        ioFlagPortsTable1.Rows.Add(portName, netName);
                    }
                }
                else
                {   // means deselection
                    // A null value clears the title, the ports and the description fields. The
                    // tests list is left as it was.
                    ClearDetails();
                }
            }
        }

        /// <summary>
        /// A message about the flag, set by the host's designer (empty there); the panel shows the
        /// object's own details.
        /// </summary>
        public string FlagMessage { get; set; }

        public DesignViewerController Controller
        {
            get
            {
                return testDetailsPanel1.Controller;
            }
            set
            {
                testDetailsPanel1.Controller = value;

            }


        }
        #endregion

        #region Constructor

        /// <summary>
        /// Default Constructor - Public. Initialize the Component, sets all the 
        /// boolean attributes to false and publishes all events.
        /// </summary>
        public IoFlagPanel()
        {
            InitializeComponent();
            isLoaded = false;

            // The panel starts with the invalid-selection title until an object is assigned.
            ClearDetails();
        }
        private void ClearDetails()
        {

            // Clear out the test and port table of the IoObject
            ioFlagPortsTable1.Rows.Clear();
            TitleBar_IOFlagDetails.Text = Strings.Invalid_Selection;
            ioFlagDescriptionPanel1.IoObject = null;
        }


        #endregion

        #region On Load Event

        /// <summary>
        /// Method that will be triggered when the user control has been loaded.
        /// Sizing or behaviour that could not be set at the time that the control was 
        /// constructed should be done here.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
			base.OnLoad(e);
			
			int fudge;
			float dpiX, dpiY;
			int paddingHeight;

			EVRALIX.Utility.GraphicsUtilities.GetGraphicsDPI(new System.Drawing.Point(Width / 2, Height / 2), EVRALIX.Utility.DpiType.Screen, out dpiX, out dpiY);
			fudge = (int)(ANCHOREDPANELTRANSLATABLEBUFFER * dpiX);
			paddingHeight = (int)(PREFEREDTITLEBARPADDING * dpiY);
			
			TitleBar_IOFlagDetails.Font = new Font(TitleBar_IOFlagDetails.Font.FontFamily, PREFERREDTITLECONTROLFONTSIZE * dpiY );
			// The title bar height follows the font size of the split container, so it grows with
			// the text and the DPI.
			TitleBar_IOFlagDetails.Height = (int)(PREFERREDTITLEBARHEIGHTMODIFIER * splitContainer1.Font.Size * dpiY);

			// splitter Panel 1
			panel1.SizeInfo.PreferredSize = new Size (1, TitleBar_IOFlagDetails.Height + ( ioFlagDescriptionPanel1.PreferedHeight));
			isLoaded = false;
        }
        #endregion

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

    }
}
