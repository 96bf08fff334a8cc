using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using EVRALIX.Controls;
using EVRALIX.Controls.GridView;
using EVRALIX.Project.Types;
using Telerik.WinControls.UI;

/// <summary>Sets a grid cell's value.</summary>
internal static partial class InstanceHolder18
{
    public static void qvc(DataGridViewCell cell, object value) { cell.Value = value; }
    public static void SetValue(DataGridViewCell cell, object value) { qvc(cell, value); }
}

/// <summary>Filter matching: the text holds the filter, without regard to case.</summary>
internal static partial class TextMatcher
{
    public static bool Contains(string text, string filter) { return (text ?? string.Empty).IndexOf(filter ?? string.Empty, StringComparison.OrdinalIgnoreCase) >= 0; }
}

internal static partial class ResourceMessageResolver
{
    public static bool Contains(string text, string filter) { return TextMatcher.Contains(text, filter); }
}

internal static partial class TextNormalizer
{
    public static string sui(string s) { return Normalize(s); }
}

internal static partial class StringMatcher
{
    public static bool Matches(string a, string b) { return string.Equals(a, b); }
}

internal static partial class StringChecker
{
    public static bool IsBlank(string text) { return string.IsNullOrWhiteSpace(text); }
}

internal static partial class StringBuilderExtensions
{
    public static StringBuilder New() { return new StringBuilder(); }
    public static StringBuilder New(int capacity) { return new StringBuilder(capacity); }
}

internal static partial class StringExtentions
{
    /// <summary>Square brackets become angle brackets, so that names can be matched as Like patterns.</summary>
    public static string BracketToAngle(string s) { return (s ?? string.Empty).Replace('[', '<').Replace(']', '>'); }
}

/// <summary>Tree node access for the column-choice trees (TreeControl nodes and Telerik nodes).</summary>
internal static partial class TreeViewAccessor
{
    public static NodeCollection wqs(TreeControl tree) { return tree.Nodes; }
    public static NodeCollection GetNodes(TreeControl tree) { return wqs(tree); }
}

internal static partial class TreeNodeAdder
{
    public static void wrc(NodeCollection nodes, Node node) { nodes.Add(node); }
    public static void Add(NodeCollection nodes, Node node) { wrc(nodes, node); }
}

internal static partial class TreeNodeFactory
{
    public static Node Create(string text) { return new Node(text); }
}

internal static partial class NodeTextProvider
{
    public static string wxu(Node node) { return node.Text; }
    public static string GetText(Node node) { return wxu(node); }
}

internal static partial class NodeTagReader
{
    public static object qiw(Node node) { return node.Tag; }
    public static object GetTag(Node node) { return qiw(node); }
}

internal static partial class NodeChecker
{
    public static bool wtg(Node node) { return node.Checked; }
    public static bool IsChecked(Node node) { return wtg(node); }
}

/// <summary>The key a column-choice node is recognised by: the text it was created with.</summary>
internal static partial class NodeKeyResolver
{
    public static string qgq(RadTreeNode node) { return node.Text; }
    public static string GetKey(RadTreeNode node) { return qgq(node); }
}

internal static partial class TreeControlExtensions
{
    public static string NodeName(Node node) { return node.Text; }
}

internal static partial class RadTreeViewAccessor
{
    public static RadTreeNodeCollection GetNodes(RadTreeView tree) { return tree.Nodes; }
}

internal static partial class RadTreeNodeAdder
{
    public static void Add(RadTreeNodeCollection nodes, RadTreeNode node) { nodes.Add(node); }
}

internal static partial class RadTreeNodeFactory
{
    public static RadTreeNode Create(string text) { return new RadTreeNode(text); }
}

internal static partial class RadTreeViewHelpers
{
    public static string GetText(RadTreeNode node) { return node.Text; }
    public static object GetTag(RadTreeNode node) { return node.Tag; }
    public static bool IsChecked(RadTreeNode node) { return node.Checked; }
}

internal static partial class RadNodeTagReader
{
    public static object GetTag(RadTreeNode node) { return RadTreeViewHelpers.GetTag(node); }
}

internal static partial class RadNodeChecker
{
    public static bool IsChecked(RadTreeNode node) { return RadTreeViewHelpers.IsChecked(node); }
}

/// <summary>Grid column and cell access used while the grids are built and filled.</summary>
internal static partial class GridColumnsAccessor
{
    public static DataGridViewColumnCollection GetColumns(DataGridView grid) { return grid.Columns; }
}

internal static partial class InstanceHolder155
{
    public static DataGridViewColumn rfr(DataGridViewColumnCollection columns, int index) { return columns[index]; }
    public static DataGridViewColumn GetAt(DataGridViewColumnCollection columns, int index) { return rfr(columns, index); }
}

internal static partial class InstanceHolder157
{
    public static string rfv(DataGridViewColumn column) { return column.HeaderText; }
    public static string GetName(DataGridViewColumn column) { return rfv(column); }
}

internal static partial class TextColumnFactory
{
    public static DataGridViewTextBoxColumn Create() { return new DataGridViewTextBoxColumn(); }
}

internal static partial class ColumnHeaderSetter
{
    public static void SetHeaderText(DataGridViewColumn column, string text) { column.HeaderText = text; }
}

internal static partial class ColumnVisibilitySetter
{
    public static void SetVisible(DataGridViewColumn column, bool visible) { column.Visible = visible; }
}

internal static partial class ColumnAppender
{
    public static void scv(DataGridViewColumn column, object tag) { column.Tag = tag; }
    public static void SetTag(DataGridViewColumn column, object tag) { scv(column, tag); }
}

internal static partial class ColumnAdder
{
    public static void Add(DataGridViewColumnCollection columns, DataGridViewColumn column) { columns.Add(column); }
}

internal static partial class ObjectRowListFactory
{
    public static List<object[]> Create(int capacity) { return new List<object[]>(capacity); }
}

internal static partial class RowAdder
{
    public static void Add(List<object[]> rows, object[] row) { rows.Add(row); }
}

internal static partial class CellOwnerGetter
{
    public static DataGridView GetOwner(DataGridViewCell cell) { return cell.DataGridView; }
}

/// <summary>Repaints a cell whose value was set.</summary>
internal static partial class CellBinder
{
    public static void Refresh(DataGridView grid, DataGridViewCell cell) { if (cell.RowIndex >= 0 && cell.ColumnIndex >= 0) grid.InvalidateCell(cell); }
}

/// <summary>Property names shared by the grids.</summary>
internal static partial class ConstantsProject
{
    public const string NameName = "Name";
    public const string DescriptionName = "Description";
}

namespace EVRALIX.Controls.GridView
{
    /// <summary>Writes a caught error to the trace listeners.</summary>
    internal static class Log
    {
        public static void Exception(Exception e) { System.Diagnostics.Trace.WriteLine(e.ToString()); }
    }

    internal static class ExceptionLogger
    {
        public static void Log(Exception e) { GridView.Log.Exception(e); }
    }

    internal static class GridViewStringExtensions
    {
        public static string IgnoreCaseAndTrim(this string s) { return (s ?? string.Empty).Trim().ToLowerInvariant(); }
        public static bool StrEquiv(this string a, string b) { return string.Equals((a ?? string.Empty).Trim(), (b ?? string.Empty).Trim(), StringComparison.OrdinalIgnoreCase); }
        public static bool IsEqual(this string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }
        public static bool IsNullOrBlank(this string s) { return string.IsNullOrWhiteSpace(s); }
        public static bool IsNothingOrEmptyTrim(this string s) { return s.IsNullOrBlank(); }
        public static bool ContainsIgnoreCase(this string s, string part) { return TextMatcher.Contains(s, part); }

        /// <summary>Reads "True"/"False" (any case) or 1/0.</summary>
        public static bool FromTrueFalse(this string s, out bool value)
        {
            string t = (s ?? string.Empty).Trim();
            if (t == "1" || t == "0") { value = t == "1"; return true; }
            return bool.TryParse(t, out value);
        }

        public static bool FromString(this string s, out int value) { return int.TryParse(s, NumberStyles.Integer, CultureInfo.CurrentCulture, out value); }
        public static bool FromString(this string s, out double value) { return double.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out value); }

        /// <summary>Like-style match: * any run, ? one character, # one digit; the rest literally.</summary>
        public static bool MatchPattern(this string s, string pattern)
        {
            var sb = new StringBuilder("^");
            foreach (char c in pattern ?? string.Empty)
                sb.Append(c == '*' ? ".*" : c == '?' ? "." : c == '#' ? "[0-9]" : Regex.Escape(c.ToString()));
            return Regex.IsMatch(s ?? string.Empty, sb.Append('$').ToString(), RegexOptions.Singleline);
        }
    }
}

namespace EVRALIX.Controls.GridView.ViewSettings
{
    /// <summary>Names of the overlay context items.</summary>
    internal static class ContextItemTypes
    {
        public const string CI_OVERLAY = "Overlay";
        public const string CI_OVERLAYPAGE = "Page";
        public const string CI_OVERLAYDESCRIPTION = "Description";
    }

    /// <summary>Column header texts the grids compare column names with.</summary>
    internal static class ColumnHeader
    {
        public const string CI_FILE = "File";
        public const string CI_OVERLAY_PAGE = ContextItemTypes.CI_OVERLAYPAGE;
        public const string CI_OVERLAY_DESCRIPITON = ContextItemTypes.CI_OVERLAYDESCRIPTION;
        public const string CI_OVERLAY_FILENAME = "File Name";
        public const string ButtonText = "Button Text";
        public const string DefaultName = "Default Name";
        public const string EntityName = "Entity Name";
        public const string FaultGroupBehavior = "Fault Group Behavior";
        public const string LayoutName = "Layout Name";
        public const string MaintenanceType = "Maintenance Type";
    }

    internal static class GridContextTypeDescriptions
    {
        public const string RECEIVING = "Receiving";
        public const string REF = "Reference";
    }
}

namespace EVRALIX.Base
{
    internal static class CONST
    {
        public const string NONE = "None";
    }
}
