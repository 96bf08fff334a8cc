// Stand-in for Telerik WinControls RadCommandBar and its elements: each CommandBarStripElement is a WinForms
// ToolStrip docked in the bar, and each command bar item is the matching ToolStrip item.
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls.Enumerations;

namespace Telerik.WinControls.UI
{
    public class RadCommandBar : RadControl
    {
        public RadCommandBar()
        {
            this.Rows = new CommandBarRowCollection(this);
        }

        public CommandBarRowCollection Rows { get; }

        private readonly System.Collections.Generic.List<CommandBarStripElement> strips = new System.Collections.Generic.List<CommandBarStripElement>();

        internal void Attach(CommandBarStripElement strip)
        {
            this.strips.Add(strip);
            strip.Strip.Dock = DockStyle.Top;
            this.Controls.Add(strip.Strip);
            strip.Strip.BringToFront();
            this.PerformLayout();
        }

        /// <summary>The bar is as tall as its strips.</summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            int height = 0;
            foreach (CommandBarStripElement strip in this.strips)
            {
                height += strip.Visibility == ElementVisibility.Visible ? strip.Strip.Height : 0;
            }

            if (height > 0 && this.Height != height)
            {
                this.Height = height;
            }
        }
    }

    public class CommandBarRowCollection : Collection<CommandBarRowElement>
    {
        private readonly RadCommandBar bar;

        internal CommandBarRowCollection(RadCommandBar bar)
        {
            this.bar = bar;
        }

        public void AddRange(params CommandBarRowElement[] rows)
        {
            foreach (CommandBarRowElement row in rows)
            {
                this.Add(row);
            }
        }

        protected override void InsertItem(int index, CommandBarRowElement row)
        {
            base.InsertItem(index, row);
            row.Bar = this.bar;
            foreach (CommandBarStripElement strip in row.Strips)
            {
                this.bar.Attach(strip);
            }
        }
    }

    public class CommandBarRowElement : RadElement
    {
        public CommandBarRowElement()
        {
            this.Strips = new CommandBarStripCollection(this);
        }

        public CommandBarStripCollection Strips { get; }
        internal RadCommandBar Bar { get; set; }
    }

    public class CommandBarStripCollection : Collection<CommandBarStripElement>
    {
        private readonly CommandBarRowElement row;

        internal CommandBarStripCollection(CommandBarRowElement row)
        {
            this.row = row;
        }

        public void AddRange(params CommandBarStripElement[] strips)
        {
            foreach (CommandBarStripElement strip in strips)
            {
                this.Add(strip);
            }
        }

        protected override void InsertItem(int index, CommandBarStripElement strip)
        {
            base.InsertItem(index, strip);
            this.row.Bar?.Attach(strip);
        }
    }

    /// <summary>A strip of command bar items: a ToolStrip. Its children are the grip, the items and the overflow button.</summary>
    public class CommandBarStripElement : RadElement
    {
        internal readonly ToolStrip Strip = new ToolStrip();

        public CommandBarStripElement()
        {
            this.Items = new RadItemOwnerCollection(this.Strip.Items);
            this.Grip = new RadCommandBarGrip(this.Strip);
            this.OverflowButton = new RadCommandBarOverflowButton(this.Strip);
            this.Children.Add(this.Grip);
            this.Children.Add(new RadElement());
            this.Children.Add(this.OverflowButton);
        }

        public RadItemOwnerCollection Items { get; }
        public RadCommandBarGrip Grip { get; }
        public RadCommandBarOverflowButton OverflowButton { get; }
        public string DisplayName { get; set; }
        public override string Name { get { return this.Strip.Name; } set { this.Strip.Name = value; } }
        public override string Text { get { return this.Strip.Text; } set { this.Strip.Text = value; } }

        protected override void OnVisibilityChanged()
        {
            this.Strip.Visible = this.Visibility == ElementVisibility.Visible;
        }
    }

    public class RadCommandBarGrip : RadElement
    {
        private readonly ToolStrip strip;

        internal RadCommandBarGrip(ToolStrip strip)
        {
            this.strip = strip;
        }

        protected override void OnVisibilityChanged()
        {
            this.strip.GripStyle = this.Visibility == ElementVisibility.Visible ? ToolStripGripStyle.Visible : ToolStripGripStyle.Hidden;
        }
    }

    public class RadCommandBarOverflowButton : RadElement
    {
        private readonly ToolStrip strip;

        internal RadCommandBarOverflowButton(ToolStrip strip)
        {
            this.strip = strip;
        }

        protected override void OnVisibilityChanged()
        {
            this.strip.CanOverflow = this.Visibility == ElementVisibility.Visible;
        }
    }

    public class RadCommandBarBaseItem : RadItem
    {
        private bool drawText;
        private bool drawImage = true;

        internal RadCommandBarBaseItem(ToolStripItem item, bool drawText) : base(item)
        {
            this.DrawText = drawText;
        }

        public string DisplayName { get; set; }
        public bool VisibleInOverflowMenu { get; set; }

        public bool DrawText { get { return this.drawText; } set { this.drawText = value; this.UpdateDisplay(); } }
        public bool DrawImage { get { return this.drawImage; } set { this.drawImage = value; this.UpdateDisplay(); } }

        public DisplayStyle DisplayStyle
        {
            get { return (DisplayStyle)((this.drawImage ? 1 : 0) | (this.drawText ? 2 : 0)); }
            set { this.drawImage = (value & DisplayStyle.Image) != 0; this.DrawText = (value & DisplayStyle.Text) != 0; }
        }

        /// <summary>The image shown when no Image is set.</summary>
        public Image SmallImage { get { return this.Item.Image; } set { if (value != null) { this.Item.Image = value; } } }

        public ImageLayout ImageLayout
        {
            get { return this.Item.ImageScaling == ToolStripItemImageScaling.None ? ImageLayout.None : ImageLayout.Zoom; }
            set { this.Item.ImageScaling = value == ImageLayout.None || value == ImageLayout.Center ? ToolStripItemImageScaling.None : ToolStripItemImageScaling.SizeToFit; }
        }

        public Color ImageTransparentColor { get { return this.Item.ImageTransparentColor; } set { this.Item.ImageTransparentColor = value; } }
        public ContentAlignment ImageAlignment { get { return this.Item.ImageAlign; } set { this.Item.ImageAlign = value; } }
        public TextImageRelation TextImageRelation { get { return this.Item.TextImageRelation; } set { this.Item.TextImageRelation = value; } }
        public Rectangle Bounds { get { return this.Item.Bounds; } set { this.Item.Size = value.Size; } }
        public System.Drawing.Text.TextRenderingHint TextRenderingHint { get; set; }

        private void UpdateDisplay()
        {
            this.Item.DisplayStyle = this.drawText && this.drawImage ? ToolStripItemDisplayStyle.ImageAndText
                : this.drawText ? ToolStripItemDisplayStyle.Text : this.drawImage ? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.None;
        }
    }

    public class CommandBarButton : RadCommandBarBaseItem
    {
        public CommandBarButton() : base(new ToolStripButton(), false)
        {
        }
    }

    public class CommandBarToggleButton : RadCommandBarBaseItem
    {
        private readonly Toggle toggle;

        /// <summary>A click asks to switch the state (Changing may refuse), then raises Click.</summary>
        public CommandBarToggleButton() : base(new ToolStripButton(), false)
        {
            ToolStripButton button = (ToolStripButton)this.Item;
            this.toggle = new Toggle(this, on => button.Checked = on);
        }

        public ToggleState ToggleState { get { return this.toggle.State; } set { this.toggle.Set(value); } }
        public CheckState CheckState { get { return ((ToolStripButton)this.Item).CheckState; } set { this.ToggleState = Toggle.From(value); } }

        public event StateChangingEventHandler ToggleStateChanging { add { this.toggle.Changing += value; } remove { this.toggle.Changing -= value; } }
        public event StateChangedEventHandler ToggleStateChanged { add { this.toggle.Changed += value; } remove { this.toggle.Changed -= value; } }

        protected override void OnClick(System.EventArgs e)
        {
            this.ToggleState = this.ToggleState == ToggleState.On ? ToggleState.Off : ToggleState.On;
            base.OnClick(e);
        }
    }

    public class CommandBarSeparator : RadCommandBarBaseItem
    {
        public CommandBarSeparator() : base(new ToolStripSeparator(), false)
        {
        }

        public bool VisualSeparator { get; set; }
    }

    public class CommandBarLabel : RadCommandBarBaseItem
    {
        public CommandBarLabel() : base(new ToolStripLabel(), true)
        {
        }
    }

    public class CommandBarTextBox : RadCommandBarBaseItem
    {
        public CommandBarTextBox() : base(new ToolStripTextBox(), true)
        {
            ((ToolStripTextBox)this.Item).KeyDown += (s, e) => this.KeyDown?.Invoke(this, e);
            this.Item.TextChanged += (s, e) => this.TextChanged?.Invoke(this, e);
            ((ToolStripTextBox)this.Item).Leave += (s, e) => this.Leave?.Invoke(this, e);
        }

        public event KeyEventHandler KeyDown;
        public event System.EventHandler TextChanged;
        public event System.EventHandler Leave;

        public int SelectionStart { get { return ((ToolStripTextBox)this.Item).SelectionStart; } set { ((ToolStripTextBox)this.Item).SelectionStart = value; } }
        public int SelectionLength { get { return ((ToolStripTextBox)this.Item).SelectionLength; } set { ((ToolStripTextBox)this.Item).SelectionLength = value; } }

        public BorderBoxStyle BorderBoxStyle { get; set; }
        public HorizontalAlignment TextAlign { get { return ((ToolStripTextBox)this.Item).TextBoxTextAlign; } set { ((ToolStripTextBox)this.Item).TextBoxTextAlign = value; } }
    }

    public class CommandBarDropDownButton : RadCommandBarBaseItem
    {
        public CommandBarDropDownButton() : base(new ToolStripDropDownButton(), false)
        {
            this.Items = new RadItemOwnerCollection(((ToolStripDropDownButton)this.Item).DropDownItems);
        }

        public RadItemOwnerCollection Items { get; }
    }

    /// <summary>Click is raised by the button part; the arrow opens Items.</summary>
    public class CommandBarSplitButton : RadCommandBarBaseItem
    {
        public CommandBarSplitButton() : base(new ToolStripSplitButton(), false)
        {
            this.Items = new RadItemOwnerCollection(((ToolStripSplitButton)this.Item).DropDownItems);
        }

        public RadItemOwnerCollection Items { get; }

        private RadItem defaultItem;

        public RadItem DefaultItem
        {
            get { return this.defaultItem; }
            set { this.defaultItem = value; ((ToolStripSplitButton)this.Item).DefaultItem = value == null ? null : value.Item; }
        }
    }
}
