/*
 * Describes one grid column: its name, kind, data type, editing limits, width limits, combo-box
 * choices and a value-to-colour map that drives cell colouring. Most constructors only fill fixed
 * defaults, but the Classification constructor flattens the classification's item tree into
 * ComboBoxItems and ValueColors. It also subscribes to the change event of every collection it
 * walks. Whenever any of those collections changes, the lists are rebuilt in place and the nested
 * subscriptions are renewed. Equality and hashing depend only on ColumnName and ItemType, so two
 * items describing the same column compare equal even if their other settings differ.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using EVRALIX.Project;
using EVRALIX.Project.Design;
using EVRALIX.Draw;
using EVRALIX.Project.Types;

namespace EVRALIX.Controls.GridView
{

    public class GridContextItem
    {

        #region Properties

        public string ColumnName
        {
            get;
            set;
        }

        public int MinimumColumnWidth
        {
            get;
            set;
        }

        public int MaximumAutoColumnWidth
        {
            get;
            set;
        }

        public GridDataType DataType
        {
            get;
            set;
        }

        public ContextItemType ItemType
        {
            get;
            set;
        }

        public bool ReadOnly
        {
            get;
            set;
        }

        public bool IsSelection
        {
            get;
            set;
        }

        public List<object> ComboBoxItems
        {
            get;
            set;
        }

        public Color DefaultColor
        {
            get;
            set;
        }

        public System.Type ValueType
        {
            get;
            set;
        }

        public List<ValueColor> ValueColors
        {
            get;
            set;
        }

        public ToStringDelegate ValueToString
        {
            get;
            set;
        }

        public SetCellValueToString SetCellValueToString
        {
            get;
            set;
        }

        public ComboBoxItemDelegate ComboBoxItemDelegate
        {
            get;
            set;
        }

        public ValueTemplate Attribute
        {
            get;
            set;
        }

        public Classification Classification
        {
            get;
            set;
        }

        public bool Multiline
        {
            get;
            set;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// ValueType is left null here, and ComboBoxItems and ValueColors start empty, so
        /// GetColorForValue returns DefaultColor until callers add colours.
        /// </summary>
        public GridContextItem(ValueTemplate attribute)
        {
            ColumnName = attribute.Name;
            ValueToString = null;  // use default 
            Attribute = attribute;
            DataType = GridDataType._string;
            MinimumColumnWidth = 0; 
            ReadOnly = false;
            ValueColors = new List<ValueColor>();

            MaximumAutoColumnWidth = 1000;

            ItemType = ContextItemType.Function;
            SetCellValueToString = null;
            ComboBoxItems = new List<object>();
            IsSelection = false;
            DefaultColor = Colors.Black.ToColor();
            Classification = null;
            Multiline = false;
        }
        /// <summary>
        /// Creates a selector column whose choices are every item in the classification tree, each
        /// paired with a white ValueColor.
        /// </summary>
        public GridContextItem(Classification classification)
        {
            ColumnName = classification.Name;
            ValueToString = null;  // use default 
            DataType = GridDataType.Selector;
            MinimumColumnWidth = 0;
            ReadOnly = false;
            ValueColors = new List<ValueColor>();


            MaximumAutoColumnWidth = 1000;
            ItemType = ContextItemType.Definition;
            SetCellValueToString = null;
            ComboBoxItems = new List<object>();
            IsSelection = true;
            DefaultColor = Colors.Black.ToColor();
            ValueType = typeof(ClassificationItem);
            Classification = classification;
            // Fills both lists and subscribes to the root collection and all nested ones, so the
            // column keeps tracking later changes to the tree.
            AddClassificationItemsToComboBox(classification.ChildItems);

            // Keeps ColumnName in step with renames; since Equals and GetHashCode read ColumnName,
            // a rename also changes this item's hash.
            Classification.NameChanged4 += Classification_NameChanged;
            Attribute = null;
            Multiline = false;
        }

        /// <summary>
        /// Records every collection whose CollectionChangedEvent currently points at
        /// Items_CollectionChanged, so a rebuild can detach them again; the root collection is
        /// added first and is the only entry kept across rebuilds.
        /// </summary>
        private readonly List<ClassificationItemDisplayCollection> subscribedCollections = new List<ClassificationItemDisplayCollection>();

        private void Classification_NameChanged(object sender, EventArgs e)
        {
            ColumnName = Classification.Name;
        }

        /// <summary>
        /// Walks the tree depth-first and adds each parent before its children: a root of [A(A1,
        /// A2), B] yields ComboBoxItems A, A1, A2, B.
        /// </summary>
        private void AddClassificationItemsToComboBox(ClassificationItemDisplayCollection items)
        {
            // Subscribes before enumerating and records the collection so Items_CollectionChanged
            // can later unsubscribe it.
            items.CollectionChangedEvent += Items_CollectionChanged;
            subscribedCollections.Add(items);

            foreach (ClassificationItem item in items)
            {
                ComboBoxItems.Add(item);
                ValueColors.Add(new ValueColor(Colors.White.ToColor(), item));

                if (item.ChildItems.Count > 0)
                {
                    AddClassificationItemsToComboBox(item.ChildItems);
                }
            }
        }

        /// <summary>
        /// Rebuild step for the root collection: unlike AddClassificationItemsToComboBox it does
        /// not subscribe the root again, because the root subscription survives each rebuild.
        /// </summary>
        private void UpdateClassificationComboBox(ClassificationItemDisplayCollection items)
        {
            foreach (ClassificationItem item in items)
            {
                ComboBoxItems.Add(item);
                ValueColors.Add(new ValueColor(Colors.White.ToColor(), item));

                if (item.ChildItems.Count > 0)
                {
                    // Recursing through AddClassificationItemsToComboBox subscribes the nested
                    // collections again on every rebuild; the earlier nested subscriptions are
                    // dropped by Items_CollectionChanged before this runs.
                    AddClassificationItemsToComboBox(item.ChildItems);
                }
            }
        }

        /// <summary>
        /// Handles a change in any watched collection by rebuilding from the root, not just the
        /// collection that changed. The lists are cleared rather than replaced, so any code holding
        /// the ComboBoxItems or ValueColors reference sees the new contents.
        /// </summary>
        private void Items_CollectionChanged(object sender, EventArgs e)
        {
            ComboBoxItems.Clear();
            ValueColors.Clear();
            ClassificationItemDisplayCollection root = Classification != null ? Classification.ChildItems : null;
            // Iterates backwards so that RemoveAt does not shift entries that have not been
            // visited yet.
            for (int i = subscribedCollections.Count - 1; i >= 0; i--)
            {
                // Skips the root so its constructor-time subscription stays in place; without this
                // the root would stop raising rebuilds, since nothing resubscribes it.
                if (ReferenceEquals(subscribedCollections[i], root)) continue;
                subscribedCollections[i].CollectionChangedEvent -= Items_CollectionChanged;
                subscribedCollections.RemoveAt(i);
            }
            // Only the Classification constructor sets Classification; with it null, the lists
            // stay empty after clearing.
            if (Classification != null)
            {
                UpdateClassificationComboBox(Classification.ChildItems);
            }
        }

        /// <summary>
        /// Plain text column with black DefaultColor and no combo items, colours, attribute or
        /// classification; ValueType stays null.
        /// </summary>
        public GridContextItem(string itemName,  ContextItemType ItemType)
        {
            this.ColumnName = itemName;
            this.ValueToString = null;
            this.DataType = GridDataType._string;
            this.ItemType = ItemType;
            this.MinimumColumnWidth = 0;
            this.ReadOnly = false;

            this.ValueColors = new List<ValueColor>();
            this.ComboBoxItems = new List<object>();
            this.IsSelection = false;

            this.DefaultColor = EVRALIX.Draw.Colors.Black.ToColor();

            this.Multiline = false;
            this.MaximumAutoColumnWidth = 1000;
            this.SetCellValueToString = null;
            this.Attribute = null;
            this.Classification = null;
        }

        /// <summary>
        /// Any exception during initialisation is logged and swallowed, so the constructor still
        /// returns an instance that has only the properties assigned before the failure.
        /// </summary>
        public GridContextItem(string itemName, GridDataType dataType, ContextItemType ItemType, bool readOnly)
        {
            try
            {
                this.ColumnName = itemName;
                this.ValueToString = null;
                this.DataType = dataType;
                this.ItemType = ItemType;
                this.MinimumColumnWidth = 0;
                this.ReadOnly = readOnly;

                this.ValueColors = new List<ValueColor>();
                this.ComboBoxItems = new List<object>();
                this.IsSelection = false;

                this.DefaultColor = EVRALIX.Draw.Colors.Black.ToColor();
                this.Multiline = false;
                this.MaximumAutoColumnWidth = 1000;
                this.SetCellValueToString = null;
                this.Attribute = null;
                this.Classification = null;

            }
        catch (Exception ex)
            {
                Log.Exception(ex);
            }
        }

        
        /// <summary>
        /// Same as the four-argument constructor except that DefaultColor is supplied by the
        /// caller.
        /// </summary>
        public GridContextItem(string itemName, GridDataType dataType, ContextItemType ItemType, bool readOnly, Color defaultColor)
        {
            try
            {
                this.ColumnName = itemName;
                this.ValueToString = null;
                this.DataType = dataType;
                this.ItemType = ItemType;
                this.MinimumColumnWidth = 0;
                this.ReadOnly = readOnly;

                this.ValueColors = new List<ValueColor>();
                this.ComboBoxItems = new List<object>();
                this.IsSelection = false;

                this.DefaultColor = defaultColor;
                this.Multiline = false;
                this.MaximumAutoColumnWidth = 1000;
                this.SetCellValueToString = null;
                this.Attribute = null;
                this.Classification = null;
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
            }
        }

        /// <summary>
        /// The only constructor that turns Multiline on; it also takes the maximum auto column
        /// width from the caller instead of using 1000.
        /// </summary>
        public GridContextItem(string itemName, GridDataType dataType, ContextItemType ItemType, bool readOnly, Color defaultColor, int maxColumnWidth)
        {
            try
            {
                this.ColumnName = itemName;
                this.ValueToString = null;
                this.DataType = dataType;
                this.ItemType = ItemType;
                this.MinimumColumnWidth = 0;
                this.ReadOnly = readOnly;

                this.ValueColors = new List<ValueColor>();
                this.ComboBoxItems = new List<object>();
                this.IsSelection = false;

                this.DefaultColor = defaultColor;
                this.Multiline = true;
                this.MaximumAutoColumnWidth = maxColumnWidth;
                this.SetCellValueToString = null;
                this.Attribute = null;
                this.Classification = null;
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
            }
        }

        /// <summary>
        /// Selection column built from caller-supplied choices. Both arrays are copied into new
        /// lists, so later changes to the arrays do not reach this item, and a null array gives an
        /// empty list. ColumnName is the only width or name value taken from the caller;
        /// MaximumAutoColumnWidth stays 1000.
        /// </summary>
        public GridContextItem(string itemName, GridDataType dataType, ContextItemType ItemType, bool readOnly, Color defaultColor, object[] comboBoxItems, ValueColor[] valueColors, System.Type valueType)
        {
            try
            {
                this.ColumnName = itemName;
                this.ValueToString = null;
                this.DataType = dataType;
                this.ItemType = ItemType;
                this.MinimumColumnWidth = 0;
                this.ReadOnly = readOnly;
                this.IsSelection = true;
                this.MaximumAutoColumnWidth = 1000;
                this.ComboBoxItems = new List<object>();
                if (comboBoxItems != null)
                    this.ComboBoxItems.AddRange(comboBoxItems);
                this.DefaultColor = defaultColor;
                
                if (valueColors != null && valueColors.Length > 0)
                    this.ValueColors = new List<ValueColor>(valueColors);
                else
                    this.ValueColors = new List<ValueColor>(0);
                this.ValueType = valueType;
                this.Multiline = false;
                this.SetCellValueToString = null;
                this.Attribute = null;
                this.Classification = null;
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
            }
        }
        #endregion

        #region Operation Methods

        /// <summary>
        /// Checks run in order: no colours defined, null value, or a value whose text is empty all
        /// give DefaultColor. Otherwise the first ValueColor whose Value equals the argument wins.
        /// For a classification column, a listed item gives white and anything else gives
        /// DefaultColor.
        /// </summary>
        public Color GetColorForValue(object value)
        {
            if (this.ValueColors.Count == 0) return this.DefaultColor;
            if (value == null) return this.DefaultColor;

            if (string.IsNullOrEmpty(value.ToString()))
            {
                return this.DefaultColor;
            }

            foreach (ValueColor v in this.ValueColors)
            {
                // Equality is decided by the stored value's Equals override, with the cell value
                // as the argument.
                if (v.Value.Equals(value) == true)
                {
                    return v.Color;
                }
            }

            return this.DefaultColor;
        }

        /// <summary>
        /// A per-cell delegate, set by callers through ComboBoxItemDelegate, overrides the shared
        /// list; no constructor sets it.
        /// </summary>
        public List<object> GetComboBoxItemsForCell(System.Windows.Forms.DataGridViewCell cell)
        {
            if (this.ComboBoxItemDelegate != null)
            {
                return this.ComboBoxItemDelegate(cell);
            }
            return this.ComboBoxItems;
        }

        #endregion

        #region Overridden Methods

        /// <summary>
        /// Two items are equal when they have the same ColumnName, compared by ordinal string
        /// Equals, and the same ItemType. The data type, colours and choices are ignored.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            GridContextItem gci = obj as GridContextItem;
            if (gci == null)
                return false;
            else
            {
                // ColumnName is read without a null check on this instance, while the argument's
                // name may be null and then compares unequal.
                if (!this.ColumnName.Equals(gci.ColumnName))
                {
                    return false;
                }
                else
                {
                    return this.ItemType.Equals(gci.ItemType);
                }
            }
        }

        /// <summary>
        /// Adds the name's hash to the ItemType hash, so items that are equal under Equals always
        /// produce the same hash. A null or empty name contributes 0, which leaves only the
        /// ItemType hash.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 0;
            if (!string.IsNullOrEmpty(this.ColumnName))
                hash = hash + this.ColumnName.GetHashCode();
            hash = hash + this.ItemType.GetHashCode();
            return hash;
        }

        #endregion
    }
}
