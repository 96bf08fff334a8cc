// Stand-in for Telerik WinControls' RadPropertyGrid, RadPropertyStore and PropertyStoreItem: a WinForms PropertyGrid
// whose selected object is the store, which describes its items as properties through a custom TypeDescriptor.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Telerik.WinControls.UI
{
    public enum RadPropertyGridAutoSizeMode { None, NameColumnFitContent }

    public class PropertyStoreItem
    {
        private object value;
        public PropertyStoreItem(Type propertyType, string propertyName, object value)
            : this(propertyType, propertyName, value, string.Empty, string.Empty, false) { }
        public PropertyStoreItem(Type propertyType, string propertyName, object value, string description, string category, bool readOnly)
        {
            PropertyType = propertyType ?? typeof(object);
            PropertyName = propertyName;
            DisplayName = propertyName;
            this.value = value;
            Description = description;
            Category = category;
            ReadOnly = readOnly;
        }

        internal event EventHandler Changed;
        public Type PropertyType { get; set; }
        public string PropertyName { get; set; }
        public string DisplayName { get; set; }
        public string Label { get => DisplayName; set => DisplayName = value; }
        public string Description { get; set; }
        public string Category { get; set; }
        public bool ReadOnly { get; set; }
        public object Value { get => value; set { this.value = value; Changed?.Invoke(this, EventArgs.Empty); } }
    }

    /// <summary>The items of a RadPropertyGrid, shown as the properties of one object.</summary>
    public class RadPropertyStore : CustomTypeDescriptor, IEnumerable<PropertyStoreItem>
    {
        private readonly List<PropertyStoreItem> items = new List<PropertyStoreItem>();
        internal event EventHandler Changed;

        public int Count => items.Count;
        public PropertyStoreItem this[int index] => items[index];
        public void Add(PropertyStoreItem item) { items.Add(item); item.Changed += OnChanged; OnChanged(this, EventArgs.Empty); }
        public void RemoveAt(int index) { items[index].Changed -= OnChanged; items.RemoveAt(index); OnChanged(this, EventArgs.Empty); }
        public void Clear() { foreach (var i in items) i.Changed -= OnChanged; items.Clear(); OnChanged(this, EventArgs.Empty); }
        private void OnChanged(object sender, EventArgs e) => Changed?.Invoke(this, e);

        public override PropertyDescriptorCollection GetProperties() => GetProperties(null);
        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            var list = new PropertyDescriptor[items.Count];
            for (int i = 0; i < items.Count; i++) list[i] = new ItemDescriptor(items[i], i);
            return new PropertyDescriptorCollection(list);
        }
        public override object GetPropertyOwner(PropertyDescriptor pd) => this;
        public IEnumerator<PropertyStoreItem> GetEnumerator() => items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => items.GetEnumerator();

        private class ItemDescriptor : PropertyDescriptor
        {
            private readonly PropertyStoreItem item;
            public ItemDescriptor(PropertyStoreItem item, int index)
                : base("P" + index, new Attribute[] { new CategoryAttribute(item.Category ?? string.Empty), new DescriptionAttribute(item.Description ?? string.Empty) })
            { this.item = item; }
            public override string DisplayName => item.DisplayName;
            public override Type ComponentType => typeof(RadPropertyStore);
            public override bool IsReadOnly => item.ReadOnly;
            public override Type PropertyType => item.PropertyType;
            public override bool CanResetValue(object component) => false;
            public override object GetValue(object component) => item.Value;
            public override void ResetValue(object component) { }
            public override void SetValue(object component, object value) => item.Value = value;
            public override bool ShouldSerializeValue(object component) => false;
        }
    }

    public class RadPropertyGrid : PropertyGrid
    {
        private RadPropertyStore store;
        private bool loaded;

        public RadPropertyStore PropertyStore
        {
            get => store;
            set
            {
                if (store != null) store.Changed -= Store_Changed;
                store = value;
                if (store != null) store.Changed += Store_Changed;
                SelectedObject = store;
            }
        }
        private void Store_Changed(object sender, EventArgs e) { if (SelectedObject == store) Refresh(); else SelectedObject = store; }

        public bool DescriptionVisible { get => HelpVisible; set => HelpVisible = value; }
        public RadPropertyGridAutoSizeMode AutoSizeMode { get; set; }
        public ElementVisibility ToolBarVisibility { get => ToolbarVisible ? ElementVisibility.Visible : ElementVisibility.Collapsed; set => ToolbarVisible = value == ElementVisibility.Visible; }
        public string ThemeName { get; set; }

        /// <summary>Sorts the items by category and name.</summary>
        public void Sort() { PropertySort = PropertySort.CategorizedAlphabetical; Refresh(); }

        /// <summary>Called once, when the control is first created.</summary>
        protected virtual void OnLoad(Size desiredSize) { }
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (!loaded) { loaded = true; OnLoad(Size); }
        }
    }
}
