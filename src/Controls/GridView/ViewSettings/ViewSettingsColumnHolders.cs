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
