/*
 * Main window of the viewer. A design is opened from the first command-line argument, the open
 * dialog or the recent-files menu, and each path ends in the Controller setter. That setter closes
 * the old controller's views, sets the title, shows or hides the design-only toolbar and menu
 * items, and subscribes to ViewModeChanged so the view-mode split button follows the session.
 * Diagnostics, properties and colour-legend windows are created on demand and shown floating or
 * docked in dockPanel1. The properties panel's dock state, dock position and size are read from
 * the current user's registry each time it is shown, and written back whenever its host window is
 * resized or re-laid out.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EVRALIX.DataConverters.DASH;
using EVRALIX.Project.Design;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Events;
using EVRALIX.Project.Views;
using EVRALIX.Reports;
using EVRALIX.Utility;

using EVRALIX.DataConverters;
using EVRALIX.Project;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Docking;
using DesignViewer.HelpResources;
using Microsoft.Win32;
using System.Media;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using DockState = Telerik.WinControls.UI.Docking.DockState;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;

namespace DesignViewer
{
	/// <summary>
	/// The main application window.
	/// </summary>
	public partial class DesignViewerForm : Telerik.WinControls.UI.RadForm
	{
		/// <summary>
		/// Stays null when the form is built in preview mode, so every use must check for null
		/// first.
		/// </summary>
		private EVRALIX.Utility.RecentFileHandler2 recentFiles;

		/// <summary>
		/// Set only by the command-line constructor; OnLoad opens a design from its first element.
		/// </summary>
		private string[] args;

		/// <summary>
		/// InitializeComponent must run first because the recent-files handler is given
		/// MenuItem_RecentDesign.Items to fill, together with OpenDesign as the callback for a
		/// chosen entry.
		/// </summary>
		public DesignViewerForm(string[] args)
		{
			InitializeComponent();

			this.recentFiles =
				new RecentFileHandler2(@"Software\Document Science\DesignViewer", "LastUsed", "UsedLast"
				, 5, this.MenuItem_RecentDesign.Items, new RecentFileHandler2.OpenFileDelegate(OpenDesign));

			// Manual placement lets OnLoad set Bounds directly to the primary screen's working
			// area.
			this.StartPosition = FormStartPosition.Manual;

			// Design-dependent buttons and menus stay hidden until a controller is assigned.
			this.EnableDesignOptions(false);

			this.recentFiles.FillRecentFileList();

			this.args = args;
		}

		/// <summary>
		/// Embedding constructor: no args are stored, so OnLoad opens nothing, and the design
		/// passed in is bound straight away.
		/// </summary>
		public DesignViewerForm(EVRALIX.Project.ProjectData design, bool preview)
		{
			InitializeComponent();
			
			//only load recent files in normal mode.
			//This will stop it from changing the recent files list in the registry when used from 
			//another application
			if (!preview)
			{
				this.recentFiles =
				new RecentFileHandler2(@"Software\Document Science\DesignViewer", "LastUsed", "UsedLast"
				, 5, this.MenuItem_RecentDesign.Items, new RecentFileHandler2.OpenFileDelegate(OpenDesign));

				this.recentFiles.FillRecentFileList();
			}

			this.StartPosition = FormStartPosition.Manual;

			this.EnableDesignOptions(false);

			// Going through the Controller setter re-enables the design options that were turned
			// off just above.
			this.Controller = DesignViewerController.GetController(design, dockPanel1);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// The window always fills the primary screen's working area, whichever screen it was
			// on.
			this.Bounds = Screen.PrimaryScreen.WorkingArea;

			// Only the first argument is used; a null, empty or nonexistent path is ignored
			// without any message.
			if (this.args != null && this.args.Length > 0)
			{
				string filename = this.args[0];

				if (filename != null && !(filename.Equals(string.Empty)))
				{
					if (File.Exists(filename))
					{
						this.OpenDesign(filename);
					}
				}
			}
		}

		#region View Mode
		/// <summary>
		/// Shared by the toolbar button and the File menu item. Cancelling the dialog returns
		/// quietly; a chosen name that no longer exists gives an error box.
		/// </summary>
		private void TSButton_OpenDesign_Click(object sender, EventArgs e)
		{
			OpenFileDialog TSButton_OpenDesign_Click_fileDialog = new OpenFileDialog();

			TSButton_OpenDesign_Click_fileDialog.DefaultExt = ".dsd";
			TSButton_OpenDesign_Click_fileDialog.Filter = FileFilters.OPEN_DESIGN_FILE;
			TSButton_OpenDesign_Click_fileDialog.Multiselect = false;
			TSButton_OpenDesign_Click_fileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
			TSButton_OpenDesign_Click_fileDialog.RestoreDirectory = true;
			TSButton_OpenDesign_Click_fileDialog.ShowHelp = false;
			TSButton_OpenDesign_Click_fileDialog.ShowReadOnly = false;
			TSButton_OpenDesign_Click_fileDialog.Title = "Open Design File";
			TSButton_OpenDesign_Click_fileDialog.ValidateNames = true;
			TSButton_OpenDesign_Click_fileDialog.DereferenceLinks = true;
			TSButton_OpenDesign_Click_fileDialog.AddExtension = true;
			TSButton_OpenDesign_Click_fileDialog.FilterIndex = 1;

			if (TSButton_OpenDesign_Click_fileDialog.ShowDialog(this) != DialogResult.OK)
			{return;}

			if (File.Exists(TSButton_OpenDesign_Click_fileDialog.FileName))
			{
				this.OpenDesign(TSButton_OpenDesign_Click_fileDialog.FileName);
				return;
			}

			MessageBox.Show(this, "An error occurred while trying to open the design.", "Error Opening File", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		/// <summary>
		/// Assigning Controller closes the previous design's views first. The recent-files list is
		/// updated only when the handler exists, which is not the case in preview mode.
		/// </summary>
		private void OpenDesign(string filename)
		{
			this.Cursor = Cursors.WaitCursor;
			this.Controller = DesignViewerController.GetController(filename, this.dockPanel1);
			if (this.recentFiles != null)
			{
				this.recentFiles.UpdateRecentFileList(filename);
			}
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Hidden from the designer so the property is never serialized into InitializeComponent.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DesignViewerController Controller
		{ 
			get {return _controller;}
			set
			{
				// Assigning the same instance again does nothing, so its open views are not
				// closed.
				if(_controller == value)
				{return;}

				//if there is a current controller, unwire its event and close all its open view:
				if(_controller != null)
				{
					_controller.ViewModeChanged -= new ViewModeChangedHandler(this._controller_ViewModeChanged);
					
					// The loop runs backwards because RemoveAt shifts later indexes down. Each
					// view is removed from the list before it is closed and disposed.
					for(int i = _controller.Views.Count - 1; i >= 0; i--)
					{
						ViewControlDockForm vcdf = _controller.Views[i];
						_controller.Views.RemoveAt(i);
						vcdf.Close();
						vcdf.Dispose();
					}
				}

				//set the new controller
				_controller = value;

				// A null controller resets the title and hides every design-only command.
				if(_controller == null)
				{
					this.Text = "DesignViewer";
					this.EnableDesignOptions(false);
					return;
				}

				this.Text = "DesignViewer - " + _controller.Name;
				this.EnableDesignOptions(true);

				//wire the new controller to an event
				_controller.ViewModeChanged += new ViewModeChangedHandler(this._controller_ViewModeChanged);
			}
		}

		/// <summary>
		/// Raised by the current controller only; the setter unsubscribes from the old controller
		/// so a replaced controller cannot refresh the button.
		/// </summary>
		private void _controller_ViewModeChanged(object sender, ViewModeChangedArgs e)
		{
			this.DisplayViewMode();
		}

		/// <summary>
		/// The split button's text comes from the mode's display value. Its image is first taken
		/// from imageList1 and then replaced by the embedded PNG resource when that resource stream
		/// exists. Modes outside the three cases keep the old image.
		/// </summary>
		private void DisplayViewMode()
		{
			if(this.Controller == null)
			{return;}

			this.TSButton_ViewMode.Text = DesignViewModeExtensions.GetDisplayValue(this.Controller.Session.ViewMode);

			switch(this.Controller.Session.ViewMode)
			{
				case DesignViewMode.DesignView:
				{
					this.TSButton_ViewMode.Image = this.imageList1.Images[0];
					System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
					System.IO.Stream myStream = myAssembly.GetManifestResourceStream("DesignViewer.Icons.eXpressDoc16.png");
					if(myStream != null)
					{
						this.TSButton_ViewMode.Image = Image.FromStream(myStream);
						myStream.Dispose();
					}
					break;
				}
				case DesignViewMode.DiagnosticView:
				{
					this.TSButton_ViewMode.Image = this.imageList1.Images[1];
					System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
					System.IO.Stream myStream = myAssembly.GetManifestResourceStream("DesignViewer.Icons.SessionB16.png");
					if(myStream != null)
					{
						this.TSButton_ViewMode.Image = Image.FromStream(myStream);
						myStream.Dispose();
					}
					break;
				}
				case DesignViewMode.TestView:
				{
					this.TSButton_ViewMode.Image = this.imageList1.Images[2];
					System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
					System.IO.Stream myStream = myAssembly.GetManifestResourceStream("DesignViewer.Icons.Test.png");
					if(myStream != null)
					{
						this.TSButton_ViewMode.Image = Image.FromStream(myStream);
						myStream.Dispose();
					}
					break;
				}
			}
		}

		#endregion



		#region Buttons

		/// <summary>
		/// Enabled state and visibility move together. Collapsed items take no space, so with no
		/// design the toolbar and File menu show only Open, Recent, Exit and Help.
		/// </summary>
		private void EnableDesignOptions(bool enabled)
		{
			this.TSButton_ViewMode.Enabled = enabled;
			this.TSButton_ShowProperties.Enabled = enabled;
			this.TSButton_ShowDiagnostics.Enabled = enabled;
			this.TSButton_ShowColorLegend.Enabled = enabled;
			this.TSButton_PrintDesign.Enabled = enabled;
			this.MenuItem_ViewProperties.Enabled = enabled;
			this.MenuItem_ViewDiagnostics.Enabled = enabled;
			this.MenuItem_ViewColorLegend.Enabled = enabled;
			this.MenuItem_PrintDesign.Enabled = enabled;

			this.TSButton_ViewMode.Visibility = enabled ? ElementVisibility.Visible : ElementVisibility.Collapsed;
			this.Menu_View.Visibility = enabled ? ElementVisibility.Visible : ElementVisibility.Collapsed;
			
			{
				// Same rule as the ternaries above, written once for the separators and the
				// remaining items.
				ElementVisibility visibility = !enabled ? ElementVisibility.Collapsed: ElementVisibility.Visible;
				this.toolStripSeparator1.Visibility = visibility;
				this.toolStripSeparator2.Visibility = visibility;
				this.TSButton_PrintDesign.Visibility = visibility;
				this.TSButton_ShowProperties.Visibility = visibility;
				this.TSButton_ShowDiagnostics.Visibility = visibility;
				this.TSButton_ShowColorLegend.Visibility = visibility;

				this.MenuItem_PrintDesign.Visibility = visibility;
				this.MenuItem_ViewProperties.Visibility = visibility;
				this.MenuItem_ViewDiagnostics.Visibility = visibility;
				this.MenuItem_ViewColorLegend.Visibility = visibility;
			} 

		}

		/// <summary>
		/// Only one hosted diagnostics window is allowed; a second click returns early. Otherwise a
		/// fresh, unhosted ObjectPropertiesPanel also replaces the propertiesPanel field, so the
		/// next Show Properties click finds no parent and builds a new host.
		/// </summary>
		private void TSButton_ShowDiagnostics_Click(object sender, EventArgs e)
		{
			base.Cursor = Cursors.WaitCursor;

			HostWindow hw;
			System.Drawing.Rectangle bounds;

			//the diagnostic window is already hosted
			if(this.diagnosticViewForm != null && this.diagnosticViewForm.Parent != null)
			{
				base.Cursor = Cursors.Default;
				return;
			}

			//create the object properties panel, passing it the current design
			this.propertiesPanel = new DesignViewer.DesignProperties.ObjectPropertiesPanel(this.Controller);
			this.propertiesPanel.Dock = DockStyle.Fill;

			//create the diagnostic window
			this.diagnosticViewForm = new DesignViewer.Diagnostics.DiagnosticViewForm(this.Controller);
			this.diagnosticViewForm.FormBorderStyle = FormBorderStyle.None;
			// A Form must have TopLevel false before it can be placed inside another control such
			// as a HostWindow.
			this.diagnosticViewForm.TopLevel = false;
			this.diagnosticViewForm.Dock = DockStyle.Fill;

			//create a host window to contain the diag form, and float it next to the main window
			hw = new HostWindow(this.diagnosticViewForm, DockType.Document);
			hw.Text = "Diagnostics";
			hw.Font = this.diagnosticViewForm.Font;

			this.diagnosticViewForm.FormClosed += new System.Windows.Forms.FormClosedEventHandler(diagnosticViewForm_FormClosed);

			// Example: a 1008x561 form at (100, 50) floats the window at (105, 55) with size
			// 504x280, because Convert.ToInt32 rounds 280.5 to the even 280.
			bounds = new System.Drawing.Rectangle(this.Location.X + 5, this.Location.Y + 5, Convert.ToInt32(this.Size.Width * 0.5f), Convert.ToInt32(this.Size.Height * 0.5f));
			this.dockPanel1.FloatWindow(hw, bounds);

			base.Cursor = Cursors.Default;
		}

        /// <summary>
        /// Clearing the field lets the next click create a new diagnostics window.
        /// </summary>
        private void diagnosticViewForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			this.diagnosticViewForm.FormClosed -= new System.Windows.Forms.FormClosedEventHandler(diagnosticViewForm_FormClosed);
			this.diagnosticViewForm = null;
		}
		
		/// <summary>
		/// The button and menu item are enabled only while a controller exists. Nothing happens
		/// without an active view or while a legend is already open.
		/// </summary>
		private void TSButton_ShowColorLegend_Click(object sender, EventArgs e)
		{
            HierData activeHier = Controller.ActiveView;
			if(activeHier == null)
			{return;}

			if(this.legendForm != null)
			{return;}

            this.legendForm = new DesignViewer.ColorLegend.ColorLegendForm(_controller, activeHier.ParentID);

			this.legendForm.FormClosed += new FormClosedEventHandler(legendForm_FormClosed);

			this.legendForm.Visible = true;

			// An owned form stays in front of its owner and is minimized and closed along with it.
			this.legendForm.Owner = this;
		}

		/// <summary>
		/// Clearing the field lets the legend be opened again.
		/// </summary>
		private void legendForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			this.legendForm.FormClosed -= new FormClosedEventHandler(legendForm_FormClosed);
			this.legendForm = null;
		}

		#endregion
		#region MenuItems
		private void MenuItem_Exit_Click(object sender, EventArgs e)
		{
			this.Close();
			return;
		}

		#endregion



		/// <summary>
		/// The screen searched for is the one whose bounds contain PointToScreen(Location); if none
		/// matches, currentScreen stays null and the size fallback below is used.
		/// </summary>
		private void TSButton_ShowProperties_Click(object sender, EventArgs e)
		{
			//This gets the bounds of the screen that contains the app window. Users may have more
			//than one monitor
			Screen currentScreen = null;
			Screen[] screens = Screen.AllScreens;

			for (int i = 0; i < screens.Length; i++)
			{
				Rectangle bounds = screens[i].Bounds;

				if (bounds.Contains(this.PointToScreen(this.Location)))
				{
					currentScreen = screens[i];
					break;
				}
			}

			Microsoft.Win32.RegistryKey myKey, myKey2;
			// CreateSubKey opens the key or creates it, so the reads below always have a key, and
			// each value falls back to its default.
			myKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Document Science");
			myKey2 = myKey.CreateSubKey("DesignViewer");

			string floating = myKey2.GetValue("PropertiesDockState", "Floating").ToString();
			string docked = myKey2.GetValue("PropertiesDockTabPosition", "Right").ToString();
			string singlePanelSize = myKey2.GetValue("FloatingSinglePanelSize", "100, 100").ToString();

			myKey2.Close();
			myKey.Close();

			Telerik.WinControls.UI.Docking.DockState propertiesDockState;
			Telerik.WinControls.UI.Docking.DockPosition propertiesDockPosition;

			// "Floating" and "Docked" map directly and "Unknown" maps to TabbedDocument; any other
			// string floats.
			if (string.Equals(floating, "Floating"))
			{
				propertiesDockState = Telerik.WinControls.UI.Docking.DockState.Floating;
			}
			else if (string.Equals(floating, "Docked"))
			{
				propertiesDockState = Telerik.WinControls.UI.Docking.DockState.Docked;
			}
			else if (string.Equals(floating, "Unknown"))
			{
				propertiesDockState = Telerik.WinControls.UI.Docking.DockState.TabbedDocument;
			}
			else
			{
				propertiesDockState = Telerik.WinControls.UI.Docking.DockState.Floating;
			}

			// Each DockPosition name maps to itself; anything unrecognised docks Right.
			if (string.Equals(docked, "Fill"))
			{
				propertiesDockPosition = Telerik.WinControls.UI.Docking.DockPosition.Fill;
			}
			else if (string.Equals(docked, "Top"))
			{
				propertiesDockPosition = Telerik.WinControls.UI.Docking.DockPosition.Top;
			}
			else if (string.Equals(docked, "Left"))
			{
				propertiesDockPosition = Telerik.WinControls.UI.Docking.DockPosition.Left;
			}
			else if (string.Equals(docked, "Bottom"))
			{
				propertiesDockPosition = Telerik.WinControls.UI.Docking.DockPosition.Bottom;
			}
			else if (string.Equals(docked, "Right"))
			{
				propertiesDockPosition = Telerik.WinControls.UI.Docking.DockPosition.Right;
			}
			else
			{
				propertiesDockPosition = Telerik.WinControls.UI.Docking.DockPosition.Right;
			}

			System.Windows.Size floatingSize;

			// The "100, 100" default means no saved size: a quarter of the screen's working width
			// and half its height are used, so 1920x1040 gives 480x520. A saved size of exactly
			// 100x100 is therefore treated the same way. Any other string is parsed as "width,
			// height", and a parse failure falls back to 100x100.
			try
			{
				//The default value means that the size is taken from the screen the window is on
				if (string.Equals(singlePanelSize, "100, 100"))
				{
					if (currentScreen != null)
					{
						Rectangle workingArea = currentScreen.WorkingArea;
						floatingSize = new System.Windows.Size(Convert.ToInt32(workingArea.Width * 0.25f), Convert.ToInt32(workingArea.Height * 0.5f));
					}
					else
					{
						floatingSize = new System.Windows.Size(100, 100);
					}
				}
				else
				{
					floatingSize = System.Windows.Size.Parse(singlePanelSize);
				}
			}
			catch
			{
				//Default if values cannot be parsed
				floatingSize = new System.Windows.Size(100, 100);
			}

			// The double-based size is converted to whole pixels for the WinForms geometry below.
			Size propertiesSize = new Size(Convert.ToInt32(floatingSize.Width), Convert.ToInt32(floatingSize.Height));

			//create the object properties panel, passing it the current design
			if (this.propertiesPanel == null || this.propertiesPanel.Parent == null)
			{
				this.propertiesPanel = new DesignViewer.DesignProperties.ObjectPropertiesPanel(this.Controller);
				this.propertiesPanel.Dock = DockStyle.Fill;

				HostWindow newPanelHost = new HostWindow(this.propertiesPanel, DockType.Document);
				newPanelHost.Text = "Properties";
				newPanelHost.CloseAction = DockWindowCloseAction.CloseAndDispose;

				newPanelHost.SizeChanged += HostWindow_SizeChanged;
				newPanelHost.PropertyChanged += this.HostWindow_PropertyChanged;
				newPanelHost.Width = propertiesSize.Width;
				newPanelHost.Height = propertiesSize.Height;

				Rectangle propertiesPanelBounds = new Rectangle(this.Location.X + 5, this.Location.Y + 5, propertiesSize.Width, propertiesSize.Height);

				this.DockPropertyPanelAtLocation(newPanelHost, propertiesDockState, propertiesDockPosition, propertiesPanelBounds);

				//The rest of this function should happen only if the panel is already created
				return;
			}

			//If the properties panel still exists, move it to its last position
			var currentHW = this.propertiesPanel.Parent as HostWindow;
			
			if (currentHW != null)
			{
				Rectangle propertiesPanelBounds = new Rectangle(this.Location.X + 5, this.Location.Y + 5, propertiesSize.Width, propertiesSize.Height);

				DockPropertyPanelAtLocation(currentHW, propertiesDockState, propertiesDockPosition, propertiesPanelBounds);
				return;
			}
			//"Else" is here if something happens and there ends up to be no HW parent and the app should not crash
			else
			{
				// This fallback host always floats and subscribes to no events, so its changes are
				// not saved.
				this.propertiesPanel = new DesignViewer.DesignProperties.ObjectPropertiesPanel(this.Controller);
				this.propertiesPanel.Dock = DockStyle.Fill;

				HostWindow newPanelHost = new HostWindow(this.propertiesPanel, DockType.Document);
				newPanelHost.Text = "Properties";
				newPanelHost.Font = this.propertiesPanel.Font;

				Rectangle propertiesPanelBounds = new Rectangle(this.Location.X + 5, this.Location.Y + 5, propertiesSize.Width, propertiesSize.Height);

				this.dockPanel1.FloatWindow(newPanelHost, propertiesPanelBounds);
			}
		}

		/// <summary>
		/// This methods puts the properties panel in its last location/size
		/// </summary>
		private void DockPropertyPanelAtLocation(HostWindow window, Telerik.WinControls.UI.Docking.DockState dockState, Telerik.WinControls.UI.Docking.DockPosition dockPosition
			, Rectangle bounds)
		{
			// Only Docked, TabbedDocument and Floating place the window; Hidden, AutoHide and any
			// other state leave it where it is. Absolute size mode keeps the tab strip at the
			// saved size instead of sharing space with its neighbours.
			switch(dockState)
			{
				default:
				{
					return;
				}
				case DockState.Docked:
				{
					this.dockPanel1.DockWindow(window, dockPosition);

					window.DockTabStrip.SizeInfo.SizeMode = Telerik.WinControls.UI.Docking.SplitPanelSizeMode.Absolute;
					window.DockTabStrip.SizeInfo.AbsoluteSize = bounds.Size;

					return;
				}
				case DockState.TabbedDocument:
				{
					this.dockPanel1.AddDocument(window, dockPosition);

					window.DockTabStrip.SizeInfo.SizeMode = Telerik.WinControls.UI.Docking.SplitPanelSizeMode.Absolute;
					window.DockTabStrip.SizeInfo.AbsoluteSize = bounds.Size;

					return;
				}
				case DockState.Floating:
				{
					// Setting the floating size before FloatWindow makes the new floating window
					// open at the saved size.
					window.DefaultFloatingSize = bounds.Size;
					this.dockPanel1.FloatWindow(window, bounds);
					return;
				}
				case DockState.Hidden:
				{return;}
				case DockState.AutoHide:
				{return;}
			}
		}

		//Use the "HostWindow" for floating, because that is the object that reports the its resize events.
		//We need to check if the user has resized the floating panel. If it was resized, we must save that size
		private void HostWindow_SizeChanged(object sender, EventArgs e)
		{
			// Saving happens only while the host is not nested inside another HostWindow.
			HostWindow window = (HostWindow)sender;

			if (!(window.Parent is Telerik.WinControls.UI.Docking.HostWindow))
			{
				this.CheckHostWindowDockState(window);
			}
		}

		private void HostWindow_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			HostWindow window = (HostWindow)sender;

			// A LayoutRect change is reported on docking and undocking, when the size may stay the
			// same.
			if (string.Equals(e.PropertyName, "LayoutRect"))
			{
				 this.CheckHostWindowDockState(window);
			}
		}

		/// <summary>
		/// The size saved is always the host's current size. For docked or tabbed windows the
		/// position comes from the window's place in its split container: one panel gives Fill, the
		/// first of several gives Left or Top, and any later one gives Right or Bottom. For
		/// example, the second panel of a vertical split counts 1 and saves Right. A window that is
		/// not found keeps Fill.
		/// </summary>
		private void CheckHostWindowDockState(HostWindow window)
		{
			Size singleFloatingPanelSize;
			DockTabStrip windowDockTabStrip;
			DockPosition tabStripDockPosition;

			DockState currentFloatingState = window.DockState;

			singleFloatingPanelSize = window.Size;
			tabStripDockPosition = DockPosition.Fill;
			windowDockTabStrip = window.DockTabStrip;

			switch (window.DockState)
			{
				case DockState.Docked:
				case DockState.TabbedDocument:
				{
					SplitPanel thisWindowsSplitPanel = null;
					int dockedWindowCount = 0;

					// Without a split container nothing is written and the previous registry
					// values stay.
					if (windowDockTabStrip.SplitContainer == null)
					{
						return;
					}

					//Find the split panel that contains this window, counting the panels before it
					foreach (SplitPanel sp in windowDockTabStrip.SplitContainer.SplitPanels)
					{
						if (sp.Controls.Contains(window))
						{
							thisWindowsSplitPanel = sp;
							break;
						}

						dockedWindowCount++;
					}
	
					if (thisWindowsSplitPanel != null)
					{
						if (thisWindowsSplitPanel.SplitContainer.SplitPanels.Count == 1)
						{
							tabStripDockPosition = DockPosition.Fill;
						}
						else if (thisWindowsSplitPanel.SplitContainer.Orientation == System.Windows.Forms.Orientation.Vertical)
						{
							tabStripDockPosition = dockedWindowCount == 0 ? DockPosition.Left : DockPosition.Right;
						}
						else
						{
							tabStripDockPosition = dockedWindowCount == 0 ? DockPosition.Top : DockPosition.Bottom;
						}
					}

					break;
				}
				default:
				{
					break;
				}
			}

			//Hidden and auto hide panels keep the last written position
			if (currentFloatingState != DockState.Hidden && currentFloatingState != DockState.AutoHide)
			{
				WriteProperitesPosition(currentFloatingState, tabStripDockPosition, singleFloatingPanelSize);
			}
		}

		/// <summary>
		/// Writes new object properties panel's position to the registry
		/// </summary>
		/// <param name="propertiesDockState"></param>
		/// <param name="propertiesDockPosition"></param>
		/// <param name="propertiesSize"></param>
		private void WriteProperitesPosition(DockState propertiesDockState, DockPosition propertiesDockPosition, Size propertiesSize)
		{
			Microsoft.Win32.RegistryKey myKey, myKey2;
			myKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Document Science");
			myKey2 = myKey.CreateSubKey("DesignViewer");

			//get string values for registry value fields
			string newDockState = propertiesDockState.ToString();
			string newDockPos = propertiesDockPosition.ToString();
			// Example: 480x520 is stored as "480, 520", the same format the reader parses.
			string newSize = $"{propertiesSize.Width}, {propertiesSize.Height}";

			string[] myKey2Values = myKey2.GetValueNames();

			if (myKey2Values.Contains("PropertiesDockState"))
			{
				myKey2.DeleteValue("PropertiesDockState");
			}

			if (myKey2Values.Contains("PropertiesDockTabPosition"))
			{
				myKey2.DeleteValue("PropertiesDockTabPosition");
			}

			if (myKey2Values.Contains("FloatingSinglePanelSize"))
			{
				myKey2.DeleteValue("FloatingSinglePanelSize");
			}

			myKey2.SetValue("PropertiesDockState", newDockState, RegistryValueKind.String);
			myKey2.SetValue("PropertiesDockTabPosition", newDockPos, RegistryValueKind.String);
			myKey2.SetValue("FloatingSinglePanelSize", newSize, RegistryValueKind.String);

			myKey2.Close();
			myKey.Close();
		}

		//Not used
		private void DockPanel1_DockStateChanged(object sender, DockWindowEventArgs e) { }

		//Not used
		private void PropertiesPanel_VisibleChanged(object sender, EventArgs e) { }

		//Not used
		private void propertiesPanel_FormClosed(object sender, FormClosedEventArgs e)
		{
		}

		/// <summary>
		/// The help file is given by a bare relative name and is not resolved to a full path first.
		/// </summary>
		private void MenuItem_Help_Click(object sender, EventArgs e)
		{
			System.Windows.Forms.Help.ShowHelp(this, "DesignViewer.chm");
		}

		private void MenuItem_About_Click(object sender, EventArgs e)
		{
			// With no controller the about box gets null for the design.
			AboutDesignViewer about = new AboutDesignViewer(Controller == null ? null : Controller.Design);

			about.StartPosition = FormStartPosition.Manual;
				
			// The dialog's top-left corner goes to the centre of the main window and is kept at
			// least 5 pixels from the screen edge. Example: a 1008x561 form at (-600, -20) gives x
			// = -96, which is raised to 5, and y = -20 + 280 = 260.
			int x = this.Location.X + this.Size.Width / 2;
			if (x < 5) { x = 5; }

			int y = this.Location.Y + this.Size.Height / 2;
			if (y < 5) { y = 5; }

			about.Location = new Point(x, y);

			about.ShowDialog(this);
		}

		#region PrintMenu

		/// <summary>
		/// These setters only change the session's mode; the button's text and image are updated in
		/// DisplayViewMode when ViewModeChanged is raised.
		/// </summary>
		private void DDMenuItem_DesignView_Click(object sender, EventArgs e)
		{
			if (Controller != null)
			{
				this.Controller.Session.ViewMode = DesignViewMode.DesignView;
			}
		}

		private void DDMenuItem_DiagnosticView_Click(object sender, EventArgs e)
		{
			if (Controller != null)
			{
				this.Controller.Session.ViewMode = DesignViewMode.DiagnosticView;
			}
		}

		private void DDMenuItem_TestView_Click(object sender, EventArgs e)
		{
			if (Controller != null)
			{
				this.Controller.Session.ViewMode = DesignViewMode.TestView;
			}
		}

		#endregion

		/// <summary>
		/// Clicking the button part of the split button cycles Design, Diagnostic, Test and back to
		/// Design; any other mode is left unchanged.
		/// </summary>
		private void TSButton_ViewMode_ButtonClick(object sender, EventArgs e)
		{
			if (Controller == null)
			{
				return;
			}

			switch (Controller.Session.ViewMode)
			{
				case DesignViewMode.DesignView:
					Controller.Session.ViewMode = DesignViewMode.DiagnosticView;
					break;

				case DesignViewMode.DiagnosticView:
					Controller.Session.ViewMode = DesignViewMode.TestView;
					break;

				case DesignViewMode.TestView:
					Controller.Session.ViewMode = DesignViewMode.DesignView;
					break;
			}
		}

		private void MenuItem_PrintDesign_Click(object sender, EventArgs e)
		{

			var document = new PrintDocument();
			document.PrintPage += new PrintPageEventHandler(this.document_PrintPage);

			// The dialog needs both the active view and the controller; nothing opens without an
			// active view.
			HierData design = Controller.ActiveView;

			if (design == null)
			{
				return;
			}

			PrintPreviewDialog p = new PrintPreviewDialog(design, Controller);

			p.ShowDialog(this);
		}

		private void document_PrintPage(object sender, PrintPageEventArgs e)
		{
		}

		/// <summary>
		/// Wired to the dock's SelectedTabChanged event. An open legend is re-pointed at the newly
		/// active view's ParentID so its colours follow the selected tab.
		/// </summary>
		private void dockPanel1_ActiveDocumentChanged(object sender, SelectedTabChangedEventArgs e)
		{
			if (Controller == null)
			{
				return;
			}

			HierData design = Controller.ActiveView;

			if(this.legendForm != null && design != null)
			{
				this.legendForm.HierID = design.ParentID;
			}
		}
	}
}
