// Stand-in for Telerik WinControls docking (RadDock, DocumentContainer, RadSplitContainer, SplitPanel,
// DockTabStrip, ToolTabStrip, DockWindow, HostWindow): split containers lay their panels out side by side,
// a tab strip shows its windows behind WinForms TabControl tabs, and a floating window is shown in its own Form.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Telerik.WinControls.UI
{
    using Telerik.WinControls.UI.Docking;

    /// <summary>How a panel is sized: Absolute keeps AbsoluteSize; the others share the free space in proportion
    /// to PreferredSize. A MaximumSize dimension of 0 means no limit.</summary>
    public class SplitPanelSizeInfo
    {
        private readonly SplitPanel panel;
        private SplitPanelSizeMode sizeMode;
        private Size absoluteSize = new Size(200, 200);
        private Size preferredSize = new Size(200, 200);
        private Size maximumSize;

        internal SplitPanelSizeInfo(SplitPanel panel)
        {
            this.panel = panel;
        }

        public SplitPanelSizeMode SizeMode { get { return this.sizeMode; } set { this.sizeMode = value; this.Relayout(); } }
        public Size AbsoluteSize { get { return this.absoluteSize; } set { this.absoluteSize = value; this.Relayout(); } }
        public Size PreferredSize { get { return this.preferredSize; } set { this.preferredSize = value; this.Relayout(); } }
        public Size MaximumSize { get { return this.maximumSize; } set { this.maximumSize = value; this.Relayout(); } }

        private void Relayout()
        {
            this.panel.Parent?.PerformLayout();
        }
    }

    public class SplitterElement
    {
        public bool Fixed { get; set; }
    }

    /// <summary>A panel of a RadSplitContainer.</summary>
    public class SplitPanel : RadControl
    {
        private bool collapsed;

        public SplitPanel()
        {
            this.SizeInfo = new SplitPanelSizeInfo(this);
        }

        public SplitPanelSizeInfo SizeInfo { get; }
        public RadSplitContainer SplitContainer => this.Parent as RadSplitContainer;

        public bool Collapsed { get { return this.collapsed; } set { this.collapsed = value; this.UpdateShown(); } }

        public ElementVisibility Visibility
        {
            get { return this.RootElement.Visibility; }
            set { this.RootElement.Visibility = value; this.UpdateShown(); }
        }

        internal bool Shown => !this.collapsed && this.RootElement.Visibility == ElementVisibility.Visible;

        private void UpdateShown()
        {
            this.Visible = this.Shown;
            this.Parent?.PerformLayout();
        }
    }

    public class SplitPanelCollection : IEnumerable<SplitPanel>
    {
        private readonly RadSplitContainer owner;

        internal SplitPanelCollection(RadSplitContainer owner)
        {
            this.owner = owner;
        }

        public int Count => this.List().Count;
        public SplitPanel this[int index] => this.List()[index];

        public void Add(SplitPanel panel)
        {
            this.owner.Controls.Add(panel);
        }

        public void Remove(SplitPanel panel)
        {
            this.owner.Controls.Remove(panel);
        }

        public IEnumerator<SplitPanel> GetEnumerator() => this.List().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();

        private List<SplitPanel> List() => this.owner.Controls.OfType<SplitPanel>().ToList();
    }

    /// <summary>Lays its split panels out in a row (Orientation.Vertical) or a column (Horizontal), with
    /// SplitterWidth between them (when all are absolute, the last takes what is left); dragging a splitter that is not Fixed gives the panel before it an absolute size.</summary>
    public class RadSplitContainer : SplitPanel
    {
        private readonly List<SplitterElement> splitters = new List<SplitterElement>();
        private Orientation orientation = Orientation.Vertical;
        private int splitterWidth = 4;
        private SplitPanel dragged;
        private int dragStart;

        public RadSplitContainer()
        {
            this.SplitPanels = new SplitPanelCollection(this);
        }

        public SplitPanelCollection SplitPanels { get; }
        public Orientation Orientation { get { return this.orientation; } set { this.orientation = value; this.PerformLayout(); } }
        public int SplitterWidth { get { return this.splitterWidth; } set { this.splitterWidth = value; this.PerformLayout(); } }

        public List<SplitterElement> Splitters
        {
            get
            {
                while (this.splitters.Count < Math.Max(1, this.SplitPanels.Count - 1))
                {
                    this.splitters.Add(new SplitterElement());
                }

                return this.splitters;
            }
        }

        /// <summary>The length of the first panel, which keeps it as an absolute size.</summary>
        public int SplitterDistance
        {
            get { return this.SplitPanels.Count == 0 ? 0 : this.Length(this.SplitPanels[0].Size); }
            set
            {
                SplitPanel first = this.SplitPanels[0];
                first.SizeInfo.AbsoluteSize = this.orientation == Orientation.Vertical ? new Size(value, first.Height) : new Size(first.Width, value);
                first.SizeInfo.SizeMode = SplitPanelSizeMode.Absolute;
            }
        }

        private int Length(Size size) => this.orientation == Orientation.Vertical ? size.Width : size.Height;

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            List<SplitPanel> panels = this.SplitPanels.Where(p => p.Shown).ToList();
            if (panels.Count == 0)
            {
                return;
            }

            bool row = this.orientation == Orientation.Vertical;
            Rectangle area = this.DisplayRectangle;
            bool allFixed = panels.All(p => p.SizeInfo.SizeMode == SplitPanelSizeMode.Absolute);
            Func<SplitPanel, bool> isFixed = p => p.SizeInfo.SizeMode == SplitPanelSizeMode.Absolute && !(allFixed && p == panels[panels.Count - 1]);
            int free = this.Length(area.Size) - this.splitterWidth * (panels.Count - 1) - panels.Where(isFixed).Sum(p => this.Length(p.SizeInfo.AbsoluteSize));
            int weights = Math.Max(1, panels.Where(p => !isFixed(p)).Sum(p => Math.Max(1, this.Length(p.SizeInfo.PreferredSize))));
            int position = row ? area.Left : area.Top;
            foreach (SplitPanel panel in panels)
            {
                int size = isFixed(panel) ? this.Length(panel.SizeInfo.AbsoluteSize) : Math.Max(0, free * Math.Max(1, this.Length(panel.SizeInfo.PreferredSize)) / weights);
                int max = this.Length(panel.SizeInfo.MaximumSize);
                size = max > 0 ? Math.Min(size, max) : size;
                panel.Bounds = row ? new Rectangle(position, area.Top, size, area.Height) : new Rectangle(area.Left, position, area.Width, size);
                position += size + this.splitterWidth;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            List<SplitPanel> panels = this.SplitPanels.Where(p => p.Shown).ToList();
            int at = this.orientation == Orientation.Vertical ? e.X : e.Y;
            for (int i = 0; i < panels.Count - 1 && i < this.Splitters.Count; i++)
            {
                int end = this.orientation == Orientation.Vertical ? panels[i].Right : panels[i].Bottom;
                if (!this.splitters[i].Fixed && at >= end && at < end + this.splitterWidth)
                {
                    this.dragged = panels[i];
                    this.dragStart = at - this.Length(panels[i].Size);
                }
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (this.dragged != null)
            {
                int length = Math.Max(0, (this.orientation == Orientation.Vertical ? e.X : e.Y) - this.dragStart);
                this.dragged.SizeInfo.AbsoluteSize = this.orientation == Orientation.Vertical ? new Size(length, this.dragged.Height) : new Size(this.dragged.Width, length);
                this.dragged.SizeInfo.SizeMode = SplitPanelSizeMode.Absolute;
            }

            this.Cursor = this.dragged != null || this.splitterWidth > 0 && this.GetChildAtPoint(e.Location) == null
                ? (this.orientation == Orientation.Vertical ? Cursors.VSplit : Cursors.HSplit) : Cursors.Default;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            this.dragged = null;
        }
    }

}

namespace Telerik.WinControls.UI.Docking
{
    public enum DockState { Docked, TabbedDocument, Hidden, AutoHide, Floating }

    public enum DockPosition { Left, Top, Right, Bottom, Fill }

    public enum DockType { ToolWindow, Document }

    public enum DockWindowCloseAction { Close, Hide, CloseAndDispose }

    public enum SplitPanelSizeMode { Auto, Absolute, Relative, Fill }

    public delegate void SelectedTabChangedEventHandler(object sender, SelectedTabChangedEventArgs e);

    public class SelectedTabChangedEventArgs : EventArgs
    {
    }

    public class DockWindowEventArgs : EventArgs
    {
    }

    /// <summary>Shows its windows one at a time, chosen by the tabs of a TabControl along its top.</summary>
    public class DockTabStrip : SplitPanel
    {
        private readonly TabControl tabs = new TabControl { Dock = DockStyle.Top, Height = 24 };

        public DockTabStrip()
        {
            this.Controls.Add(this.tabs);
            this.tabs.SelectedIndexChanged += (s, e) => this.ShowSelected(true);
        }

        internal DockWindow ActiveWindow => this.tabs.SelectedTab == null ? null : (DockWindow)this.tabs.SelectedTab.Tag;
        internal List<DockWindow> Windows => this.Controls.OfType<DockWindow>().ToList();

        internal void AddWindow(DockWindow window)
        {
            window.Dock = DockStyle.Fill;
            this.Controls.Add(window);
            window.BringToFront();
            TabPage page = new TabPage(window.Text) { Tag = window };
            this.tabs.TabPages.Add(page);
            this.tabs.SelectedTab = page;
            this.ShowSelected(false);
        }

        internal void RemoveWindow(DockWindow window)
        {
            this.tabs.TabPages.Remove(this.tabs.TabPages.Cast<TabPage>().First(p => p.Tag == window));
            this.Controls.Remove(window);
            this.ShowSelected(true);
        }

        internal void UpdateTab(DockWindow window)
        {
            foreach (TabPage page in this.tabs.TabPages)
            {
                if (page.Tag == window)
                {
                    page.Text = window.Text;
                }
            }
        }

        private void ShowSelected(bool raise)
        {
            DockWindow active = this.ActiveWindow;
            foreach (DockWindow window in this.Windows)
            {
                window.Visible = window == active;
            }

            if (raise && active != null)
            {
                active.DockManager?.OnSelectedTabChanged();
            }
        }
    }

    public class ToolTabStrip : DockTabStrip
    {
    }

    public class DocumentTabStrip : DockTabStrip
    {
    }

    /// <summary>The part of a RadDock that holds the documents.</summary>
    public class DocumentContainer : RadSplitContainer
    {
        internal DocumentTabStrip Documents
        {
            get
            {
                DocumentTabStrip strip = this.SplitPanels.OfType<DocumentTabStrip>().FirstOrDefault();
                if (strip == null)
                {
                    strip = new DocumentTabStrip();
                    strip.SizeInfo.SizeMode = SplitPanelSizeMode.Fill;
                    this.SplitPanels.Add(strip);
                }

                return strip;
            }
        }
    }

    /// <summary>A window of a RadDock, shown in a tab strip that is docked, a document, or floating.</summary>
    public class DockWindow : Panel
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public DockState DockState { get; private set; } = DockState.Hidden;
        public DockWindowCloseAction CloseAction { get; set; } = DockWindowCloseAction.CloseAndDispose;
        public Size DefaultFloatingSize { get; set; } = new Size(300, 300);
        public DockTabStrip DockTabStrip => this.Parent as DockTabStrip;
        public FloatingWindow FloatWindow { get; internal set; }
        internal RadDock DockManager { get; private set; }

        internal void Place(RadDock dock, DockState state)
        {
            this.DockManager = dock;
            this.DockState = state;
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("LayoutRect"));
        }

        /// <summary>Takes the window out of its tab strip and, by CloseAction, hides, closes or disposes it;
        /// a hosted form is closed.</summary>
        public void Close()
        {
            RadDock dock = this.DockManager;
            dock?.Detach(this);
            this.DockState = DockState.Hidden;
            if (this.CloseAction == DockWindowCloseAction.Hide)
            {
                return;
            }

            foreach (Form form in this.Controls.OfType<Form>().ToList())
            {
                form.Close();
            }

            if (this.CloseAction == DockWindowCloseAction.CloseAndDispose)
            {
                this.Dispose();
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            this.DockTabStrip?.UpdateTab(this);
            if (this.FloatWindow != null)
            {
                this.FloatWindow.Text = this.Text;
            }
        }
    }

    public class DocumentWindow : DockWindow
    {
    }

    /// <summary>A dock window holding one control (a form is shown inside it, without its own border).</summary>
    public class HostWindow : DockWindow
    {
        public HostWindow(Control content, DockType dockType)
        {
            this.Content = content;
            this.DockType = dockType;
            if (content is Form form)
            {
                form.TopLevel = false;
                form.FormBorderStyle = FormBorderStyle.None;
            }

            content.Dock = DockStyle.Fill;
            this.Controls.Add(content);
            content.Visible = true;
            this.Text = content.Text;
        }

        public Control Content { get; }
        public DockType DockType { get; }
        public HostWorkspace Workspace => new HostWorkspace(this);
    }

    /// <summary>The caption a host window shows for its content.</summary>
    public class HostWorkspace
    {
        private readonly HostWindow window;

        internal HostWorkspace(HostWindow window)
        {
            this.window = window;
        }

        public string Title { get { return this.window.Text; } set { this.window.Text = value; } }
    }

    /// <summary>The form of a floating window; closing it closes the windows in it.</summary>
    public class FloatingWindow : Form
    {
        internal readonly ToolTabStrip Strip = new ToolTabStrip { Dock = DockStyle.Fill };

        internal FloatingWindow()
        {
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Controls.Add(this.Strip);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (!e.Cancel)
            {
                foreach (DockWindow window in this.Strip.Windows)
                {
                    window.FloatWindow = null;
                    window.Close();
                }
            }
        }
    }

    /// <summary>The dock: a split container whose panels are the main document container and docked tab strips.</summary>
    public class RadDock : RadSplitContainer
    {
        public event SelectedTabChangedEventHandler SelectedTabChanged;

        public DocumentContainer MainDocumentContainer { get; set; }
        public bool IsCleanUpTarget { get; set; }

        /// <summary>The control shown by the selected document tab (a host window's content).</summary>
        public Control ActiveDocument
        {
            get
            {
                DockWindow window = this.MainDocumentContainer?.SplitPanels.OfType<DocumentTabStrip>().FirstOrDefault()?.ActiveWindow;
                return window is HostWindow host ? host.Content : window;
            }
        }

        public void AddDocument(DockWindow window)
        {
            this.Detach(window);
            this.DocumentContainer().Documents.AddWindow(window);
            window.Place(this, DockState.TabbedDocument);
            this.OnSelectedTabChanged();
        }

        /// <summary>Documents all share the one document tab strip, whatever the position.</summary>
        public void AddDocument(DockWindow window, DockPosition position)
        {
            this.AddDocument(window);
        }

        public HostWindow AddDocument(Control control, DockPosition position, DockType dockType)
        {
            HostWindow host = control as HostWindow ?? new HostWindow(control, dockType);
            this.AddDocument(host);
            return host;
        }

        public void DockWindow(DockWindow window, DockPosition position)
        {
            if (position == DockPosition.Fill)
            {
                this.AddDocument(window);
                return;
            }

            this.Detach(window);
            ToolTabStrip strip = new ToolTabStrip();
            strip.AddWindow(window);
            Orientation orientation = position == DockPosition.Left || position == DockPosition.Right ? Orientation.Vertical : Orientation.Horizontal;
            if (this.SplitPanels.Count > 1 && this.Orientation != orientation)
            {
                RadSplitContainer inner = new RadSplitContainer { Orientation = this.Orientation };
                foreach (SplitPanel panel in this.SplitPanels.ToList())
                {
                    inner.SplitPanels.Add(panel);
                }

                this.SplitPanels.Add(inner);
            }

            this.Orientation = orientation;
            this.SplitPanels.Add(strip);
            if (position == DockPosition.Left || position == DockPosition.Top)
            {
                this.Controls.SetChildIndex(strip, 0);
            }

            window.Place(this, DockState.Docked);
        }

        public void FloatWindow(DockWindow window, Rectangle bounds)
        {
            this.Detach(window);
            FloatingWindow form = new FloatingWindow { Bounds = bounds, Text = window.Text };
            form.Strip.AddWindow(window);
            window.FloatWindow = form;
            window.Place(this, DockState.Floating);
            Form owner = this.FindForm();
            if (owner != null && owner.Visible)
            {
                form.Show(owner);
            }
            else
            {
                form.Show();
            }
        }

        internal void OnSelectedTabChanged()
        {
            this.SelectedTabChanged?.Invoke(this, new SelectedTabChangedEventArgs());
        }

        /// <summary>Takes a window out of where it is shown, dropping a tab strip, split container or floating
        /// form left empty.</summary>
        internal void Detach(DockWindow window)
        {
            DockTabStrip strip = window.DockTabStrip;
            if (strip == null)
            {
                return;
            }

            strip.RemoveWindow(window);
            if (window.FloatWindow != null)
            {
                FloatingWindow form = window.FloatWindow;
                window.FloatWindow = null;
                if (strip.Windows.Count == 0)
                {
                    form.Close();
                }

                return;
            }

            Control emptied = strip;
            while (emptied != this && emptied != this.MainDocumentContainer && emptied.Parent is RadSplitContainer parent
                && !emptied.Controls.OfType<DockWindow>().Any() && !emptied.Controls.OfType<SplitPanel>().Any())
            {
                parent.Controls.Remove(emptied);
                emptied = parent;
            }
        }

        private DocumentContainer DocumentContainer()
        {
            if (this.MainDocumentContainer == null)
            {
                this.MainDocumentContainer = new DocumentContainer();
                this.SplitPanels.Add(this.MainDocumentContainer);
            }

            return this.MainDocumentContainer;
        }
    }
}
