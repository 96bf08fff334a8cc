// Stand-in for Telerik WinControls menus (RadMenu, RadMenuItem, RadMenuSeparatorItem, RadContextMenu,
// RadContextMenuManager): WinForms MenuStrip, ToolStripMenuItem, ToolStripSeparator and ContextMenuStrip.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls.Enumerations;

namespace Telerik.WinControls.UI
{
    public class RadMenu : MenuStrip, ISupportInitialize
    {
        public RadMenu()
        {
            this.Items = new RadItemOwnerCollection(base.Items);
        }

        public new RadItemOwnerCollection Items { get; }
        public string ThemeName { get; set; }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RadMenuItem : RadItem
    {
        private readonly Toggle toggle;

        public RadMenuItem() : this(string.Empty)
        {
        }

        public RadMenuItem(string text) : base(new ToolStripMenuItem(text))
        {
            ToolStripMenuItem item = (ToolStripMenuItem)this.Item;
            this.Items = new RadItemOwnerCollection(item.DropDownItems);
            this.toggle = new Toggle(this, on => item.Checked = on);
        }

        public RadMenuItem(string text, object tag) : this(text)
        {
            this.Tag = tag;
        }

        public RadItemOwnerCollection Items { get; }

        public ToggleState ToggleState { get { return this.toggle.State; } set { this.toggle.Set(value); } }
        public bool IsChecked { get { return this.ToggleState == ToggleState.On; } set { this.ToggleState = value ? ToggleState.On : ToggleState.Off; } }
        public CheckState CheckState { get { return ((ToolStripMenuItem)this.Item).CheckState; } set { this.ToggleState = Toggle.From(value); } }

        public event StateChangingEventHandler ToggleStateChanging { add { this.toggle.Changing += value; } remove { this.toggle.Changing -= value; } }
        public event StateChangedEventHandler ToggleStateChanged { add { this.toggle.Changed += value; } remove { this.toggle.Changed -= value; } }
    }

    public class RadMenuSeparatorItem : RadItem
    {
        public RadMenuSeparatorItem() : base(new ToolStripSeparator())
        {
        }
    }

    public class RadContextMenu : Component
    {
        private readonly ContextMenuStrip strip = new ContextMenuStrip();

        public RadContextMenu()
        {
            this.Items = new RadItemOwnerCollection(this.strip.Items);
            this.strip.Closed += (s, e) => this.DropDownClosed?.Invoke(this, e);
        }

        public RadContextMenu(IContainer container) : this()
        {
            container.Add(this);
        }

        public event EventHandler DropDownClosed;

        public RadItemOwnerCollection Items { get; }
        public string ThemeName { get; set; }
        internal ContextMenuStrip Strip => this.strip;

        public void Show(Control control, Point location)
        {
            this.strip.Show(control, location);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.strip.Dispose();
            }

            base.Dispose(disposing);
        }
    }

    public class RadContextMenuManager : Component
    {
        public void SetRadContextMenu(Control control, RadContextMenu menu)
        {
            control.ContextMenuStrip = menu == null ? null : menu.Strip;
        }
    }
}
