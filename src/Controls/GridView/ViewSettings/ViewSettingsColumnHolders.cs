using System.Collections.Generic;
using EVRALIX.Controls.GridView;

/// <summary>The selected-column list: add, remove, count.</summary>
internal static partial class ColumnAdder2
{
    public static void Add(List<GridContextItem> columns, GridContextItem item) { columns.Add(item); }
}

internal static partial class ColumnRemover
{
    public static void Remove(List<GridContextItem> columns, GridContextItem item) { columns.Remove(item); }
}

internal static partial class ColumnCounter
{
    public static int Count(List<GridContextItem> columns) { return columns.Count; }
}

namespace EVRALIX.Controls.GridView
{
    /// <summary>The selected-column list as the view settings change it.</summary>
    internal static class GridContextItemListExtensions
    {
        public static void AddColumn(this List<GridContextItem> list, GridContextItem item) { list.Add(item); }
        public static bool RemoveColumn(this List<GridContextItem> list, GridContextItem item) { return list.Remove(item); }
        public static void AddObjectNoDup(this List<GridContextItem> list, GridContextItem item) { if (!list.Contains(item)) list.Add(item); }
        public static bool RemoveObject(this List<GridContextItem> list, GridContextItem item) { return list.Remove(item); }
    }
}
