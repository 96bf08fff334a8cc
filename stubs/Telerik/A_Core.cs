// Stand-in for Telerik WinControls (core): the element tree of RadControl (RadElement, RadItem and their
// collections), toggle state and its event arguments, RadSvgImage, RadMessageBox and the theme classes.
// Elements are drawn by their RadControl; items hand their work on to WinForms ToolStrip items; theming does nothing.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Telerik.WinControls
{
    public enum ElementVisibility { Visible, Hidden, Collapsed }

    public enum BorderBoxStyle { SingleBorder, FourBorders, OuterInnerBorders }

    public enum GradientStyles { Solid, Linear }

    public enum RadAutoSizeMode { Auto, FitToAvailableSize, WrapAroundChildren }

    public enum RadFitToSizeMode { FitToParentBounds, FitToParentPadding, FitToParentContent }

    public enum ThemeStorageType { File, Resource }

    public enum DisplayStyle { None, Image, Text, ImageAndText }

    /// <summary>A node of a RadControl's element tree; it paints itself and then its children.</summary>
    public class RadElement
    {
        private ElementVisibility visibility;

        public RadElement()
        {
            this.Children = new RadElementCollection(this);
        }

        public RadElementCollection Children { get; }
        public RadElement Parent { get; internal set; }
        public virtual string Name { get; set; }
        public virtual string Text { get; set; }
        public virtual bool AutoSize { get; set; }
        public RadAutoSizeMode AutoSizeMode { get; set; }
        public RadFitToSizeMode FitToSizeMode { get; set; }
        public Size MinSize { get; set; }
        public Size MaxSize { get; set; }
        public bool StretchHorizontally { get; set; }
        public bool StretchVertically { get; set; }
        public Color BackColor { get; set; }

        public ElementVisibility Visibility
        {
            get { return this.visibility; }
            set { this.visibility = value; this.OnVisibilityChanged(); }
        }

        internal virtual Control OwnerControl
        {
            get { return this.Parent == null ? null : this.Parent.OwnerControl; }
        }

        public RadElement GetChildAt(int index)
        {
            return this.Children[index];
        }

        protected virtual void OnVisibilityChanged()
        {
            this.Invalidate();
        }

        protected void Invalidate()
        {
            Control owner = this.OwnerControl;
            if (owner != null)
            {
                owner.Invalidate();
            }
        }

        internal void Paint(Graphics g, Rectangle bounds)
        {
            if (this.visibility != ElementVisibility.Visible)
            {
                return;
            }

            this.PaintElement(g, bounds);
            foreach (RadElement child in this.Children)
            {
                child.Paint(g, bounds);
            }
        }

        protected virtual void PaintElement(Graphics g, Rectangle bounds)
        {
        }
    }

    public class RadElementCollection : Collection<RadElement>
    {
        private readonly RadElement owner;

        internal RadElementCollection(RadElement owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, RadElement item)
        {
            base.InsertItem(index, item);
            item.Parent = this.owner;
            this.owner.OwnerControl?.Invalidate();
        }
    }

    /// <summary>The root of a control's element tree.</summary>
    public class RootRadElement : RadElement
    {
        private readonly Control control;

        internal RootRadElement(Control control)
        {
            this.control = control;
        }

        public bool ApplyShapeToControl { get; set; }

        internal override Control OwnerControl
        {
            get { return this.control; }
        }
    }

    public class ComponentElementTree
    {
        private readonly Control control;

        internal ComponentElementTree(Control control)
        {
            this.control = control;
            this.RootElement = new RootRadElement(control);
        }

        public RootRadElement RootElement { get; }
        public Size MinSize { get { return this.control.MinimumSize; } set { this.control.MinimumSize = value; } }
    }

    /// <summary>Base of the Telerik controls that draw an element tree; it paints the tree's elements.</summary>
    public class RadControl : Control, ISupportInitialize
    {
        public RadControl()
        {
            this.ElementTree = new ComponentElementTree(this);
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        public ComponentElementTree ElementTree { get; }
        public RootRadElement RootElement => this.ElementTree.RootElement;
        public string ThemeName { get; set; }

        public void BeginInit() { }
        public void EndInit() { }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            this.RootElement.Paint(e.Graphics, this.ClientRectangle);
        }
    }

    /// <summary>An element shown by a WinForms ToolStripItem (button, menu item, text box ...).</summary>
    public class RadItem : RadElement
    {
        internal readonly ToolStripItem Item;

        internal RadItem(ToolStripItem item)
        {
            this.Item = item;
            if (item is ToolStripSplitButton split)
            {
                split.ButtonClick += (s, e) => this.OnClick(e);
            }
            else
            {
                item.Click += (s, e) => this.OnClick(e);
            }
        }

        public event EventHandler Click;

        public override string Name { get { return this.Item.Name; } set { this.Item.Name = value; } }
        public override string Text { get { return this.Item.Text; } set { this.Item.Text = value; } }
        public override bool AutoSize { get { return this.Item.AutoSize; } set { this.Item.AutoSize = value; } }
        public Image Image { get { return this.Item.Image; } set { this.Item.Image = value; } }
        public bool Enabled { get { return this.Item.Enabled; } set { this.Item.Enabled = value; } }
        public string ToolTipText { get { return this.Item.ToolTipText; } set { this.Item.ToolTipText = value; } }
        public string AccessibleDescription { get { return this.Item.AccessibleDescription; } set { this.Item.AccessibleDescription = value; } }
        public ContentAlignment TextAlignment { get { return this.Item.TextAlign; } set { this.Item.TextAlign = value; } }
        public Padding Margin { get { return this.Item.Margin; } set { this.Item.Margin = value; } }
        public Padding Padding { get { return this.Item.Padding; } set { this.Item.Padding = value; } }
        public Size Size { get { return this.Item.Size; } set { this.Item.Size = value; } }
        public object Tag { get; set; }

        public void PerformClick()
        {
            this.Item.PerformClick();
        }

        protected virtual void OnClick(EventArgs e)
        {
            this.Click?.Invoke(this, e);
        }

        protected override void OnVisibilityChanged()
        {
            this.Item.Available = this.Visibility == ElementVisibility.Visible;
        }
    }

    /// <summary>Items of a menu, strip or drop-down; each added item's ToolStripItem goes into the WinForms owner.</summary>
    public class RadItemCollection : Collection<RadItem>
    {
        private readonly ToolStripItemCollection target;

        internal RadItemCollection(ToolStripItemCollection target)
        {
            this.target = target;
        }

        public void AddRange(params RadItem[] items)
        {
            foreach (RadItem item in items)
            {
                this.Add(item);
            }
        }

        protected override void InsertItem(int index, RadItem item)
        {
            base.InsertItem(index, item);
            this.target.Insert(index, item.Item);
        }

        protected override void SetItem(int index, RadItem item)
        {
            this.target.Remove(this[index].Item);
            base.SetItem(index, item);
            this.target.Insert(index, item.Item);
        }

        protected override void RemoveItem(int index)
        {
            this.target.Remove(this[index].Item);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (RadItem item in this)
            {
                this.target.Remove(item.Item);
            }

            base.ClearItems();
        }
    }

    public class RadItemOwnerCollection : RadItemCollection
    {
        internal RadItemOwnerCollection(ToolStripItemCollection target) : base(target)
        {
        }
    }

    /// <summary>An SVG image; WinForms has no SVG renderer, so it keeps the document's bytes (none when the
    /// resource stream is missing, as a blank placeholder).</summary>
    public class RadSvgImage
    {
        private RadSvgImage(byte[] data)
        {
            this.Data = data;
        }

        internal byte[] Data { get; }

        public static RadSvgImage LoadFromStream(Stream stream) => FromStream(stream);

        public static RadSvgImage FromStream(Stream stream)
        {
            MemoryStream copy = new MemoryStream();
            stream?.CopyTo(copy);
            return new RadSvgImage(copy.ToArray());
        }
    }

    /// <summary>Named through a using alias only; no member is called.</summary>
    public static class RadMessageBox
    {
    }

    public class ThemeSource : Component
    {
        public ThemeStorageType StorageType { get; set; }
        public string ThemeLocation { get; set; }
    }

    /// <summary>Loads no themes: theming does nothing here.</summary>
    public class RadThemeManager : Component
    {
        public List<ThemeSource> LoadedThemes { get; } = new List<ThemeSource>();
    }
}

namespace Telerik.WinControls.Enumerations
{
    public enum ToggleState { Off, On, Indeterminate }
}

namespace Telerik.WinControls.UI
{
    using Telerik.WinControls.Enumerations;

    public delegate void StateChangingEventHandler(object sender, StateChangingEventArgs args);

    public delegate void StateChangedEventHandler(object sender, StateChangedEventArgs args);

    public class StateChangingEventArgs : CancelEventArgs
    {
        public StateChangingEventArgs(ToggleState oldValue, ToggleState newValue, bool cancel) : base(cancel)
        {
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }

        public ToggleState OldValue { get; }
        public ToggleState NewValue { get; }
    }

    public class StateChangedEventArgs : EventArgs
    {
        public StateChangedEventArgs(ToggleState state)
        {
            this.ToggleState = state;
        }

        public ToggleState ToggleState { get; }
    }

    /// <summary>The toggle state shared by toggle buttons and menu items: Changing may cancel, Changed follows.</summary>
    internal sealed class Toggle
    {
        private readonly object owner;
        private readonly Action<bool> apply;

        internal Toggle(object owner, Action<bool> apply)
        {
            this.owner = owner;
            this.apply = apply;
        }

        internal ToggleState State { get; private set; }
        internal StateChangingEventHandler Changing;
        internal StateChangedEventHandler Changed;

        internal void Set(ToggleState value)
        {
            if (value == this.State)
            {
                return;
            }

            StateChangingEventArgs args = new StateChangingEventArgs(this.State, value, false);
            this.Changing?.Invoke(this.owner, args);
            if (args.Cancel)
            {
                return;
            }

            this.State = value;
            this.apply(value == ToggleState.On);
            this.Changed?.Invoke(this.owner, new StateChangedEventArgs(value));
        }

        internal static ToggleState From(CheckState state)
        {
            return state == CheckState.Checked ? ToggleState.On : state == CheckState.Unchecked ? ToggleState.Off : ToggleState.Indeterminate;
        }
    }
}
