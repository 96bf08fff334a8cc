// Stand-in for Telerik WinControls' RadPageView / RadPageViewPage (WinForms TabControl / TabPage), RadTextBox and
// RadTextBoxControl (TextBox), RadCheckBox (CheckBox) and RadGroupBox (GroupBox).
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Telerik.WinControls.UI
{
    public class RadPageViewPage : TabPage
    {
        public RadPageViewPage() { }
        public RadPageViewPage(string text) : base(text) { }
        public SizeF ItemSize { get; set; }
    }

    public class RadPageViewPageCollection : IEnumerable<RadPageViewPage>
    {
        private readonly TabControl owner;
        internal RadPageViewPageCollection(TabControl owner) { this.owner = owner; }
        public int Count => owner.TabPages.Count;
        public RadPageViewPage this[int index] => (RadPageViewPage)owner.TabPages[index];
        public void Add(RadPageViewPage page) => owner.TabPages.Add(page);
        public void Insert(int index, RadPageViewPage page) => owner.TabPages.Insert(index, page);
        public void Remove(RadPageViewPage page) => owner.TabPages.Remove(page);
        public bool Contains(RadPageViewPage page) => owner.TabPages.Contains(page);
        public int IndexOf(RadPageViewPage page) => owner.TabPages.IndexOf(page);
        public void Clear() => owner.TabPages.Clear();
        public IEnumerator<RadPageViewPage> GetEnumerator() { foreach (TabPage p in owner.TabPages) yield return (RadPageViewPage)p; }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class RadPageView : TabControl, ISupportInitialize
    {
        public RadPageView() { Pages = new RadPageViewPageCollection(this); }
        public RadPageViewPageCollection Pages { get; }
        public RadPageViewPage SelectedPage { get => SelectedTab as RadPageViewPage; set => SelectedTab = value; }
        public new Padding Padding { get => ((Control)this).Padding; set => ((Control)this).Padding = value; }
        public bool AutoUpdateItemSizes { get; set; }
        public bool ShowText { get; set; } = true;
        public string ThemeName { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RadTextBox : TextBox, ISupportInitialize
    {
        public string ThemeName { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RadTextBoxControl : TextBox, ISupportInitialize
    {
        public string ThemeName { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RadCheckBox : CheckBox, ISupportInitialize
    {
        public string ThemeName { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>The header strip of a group box (its caption line).</summary>
    public class GroupBoxHeaderElement
    {
        private readonly GroupBox box;
        internal GroupBoxHeaderElement(GroupBox box) { this.box = box; }
        public Size Size => new Size(box.Width, box.Font.Height + box.Padding.Top);
    }

    public class GroupBoxVisualElement
    {
        internal GroupBoxVisualElement(GroupBox box) { Header = new GroupBoxHeaderElement(box); }
        public GroupBoxHeaderElement Header { get; }
    }

    public class RadGroupBox : GroupBox, ISupportInitialize
    {
        public RadGroupBox() { GroupBoxElement = new GroupBoxVisualElement(this); }
        public GroupBoxVisualElement GroupBoxElement { get; }
        public string HeaderText { get => Text; set => Text = value; }
        public Padding HeaderMargin { get; set; }
        public string ThemeName { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }
}
