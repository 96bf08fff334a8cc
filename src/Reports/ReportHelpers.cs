using System;
using System.Drawing;
using System.IO;
using System.Xml;
using EVRALIX.Xml;
using TXTextControl;

namespace EVRALIX.Reports
{
    /// <summary>XML element names of the report objects.</summary>
    internal static class Consts
    {
        public const string Caption = "Caption";
        public const string Width = "Width";
        public const string Value = "Value";
        public const string TextColor = "TextColor";
        public const string MaxTableWidth = "MaxTableWidth";
        public const string ListData = "ListData";
        public const string StringNull = "-";
    }

    internal static class GraphicUtil
    {
        public static int PointToTwips(float points) { return (int)Math.Round(points * 20); }
        public static int InchesToTwips(float inches) { return (int)Math.Round(inches * 1440); }
    }

    internal static class HorizontalAlignmentExtensions
    {
        /// <summary>The document alignment of a report alignment; Default and Justify give left.</summary>
        public static TXTextControl.HorizontalAlignment ToDocumentEditorAlignment(HorizontalAlignment alignment)
        {
            switch (alignment)
            {
                case HorizontalAlignment.Right:
                case HorizontalAlignment.Far: return TXTextControl.HorizontalAlignment.Right;
                case HorizontalAlignment.Center: return TXTextControl.HorizontalAlignment.Center;
                default: return TXTextControl.HorizontalAlignment.Left;
            }
        }
    }

    internal static class ArgbColors
    {
        public static readonly Color Default = Color.Black;
    }

    internal sealed class InternalSettings
    {
        public static readonly InternalSettings Default = new InternalSettings();
        public string ReportFont { get { return "Arial"; } }
    }

    internal static class UriHelper
    {
        public static string AbsolutePath(Uri uri) { return uri.IsFile ? uri.LocalPath : Uri.UnescapeDataString(uri.AbsolutePath); }
        public static string UnEscape(Uri uri) { return AbsolutePath(uri); }
        public static bool IsUNC(string path) { return !string.IsNullOrEmpty(path) && new Uri(Path.GetFullPath(path)).IsUnc; }
    }

    /// <summary>One caption/value line of a <see cref="SimpleListObject"/>.</summary>
    internal class ListRecord : IXmlReader
    {
        public string Caption { get; set; }
        public object Value { get; set; }
        public bool DisplayWhenEmpty { get; set; }
        public object Tag { get; set; }

        public ListRecord() { Caption = string.Empty; DisplayWhenEmpty = true; }

        public ListRecord(string caption, object value, bool displayWhenEmpty, object tag)
        {
            Caption = caption;
            Value = value;
            DisplayWhenEmpty = displayWhenEmpty;
            Tag = tag;
        }

        public bool Import(MlReader reader, string name)
        {
            if (name == Consts.Caption) Caption = XmlString.EscapeText(reader.ReadString(name));
            else if (name == Consts.Value) Value = XmlString.EscapeText(reader.ReadString(name));
            else if (name == "DisplayWhenEmpty") DisplayWhenEmpty = reader.ReadBoolean(name);
            else return false;
            return true;
        }

        public void Export(XmlWriter writer)
        {
            writer.WriteStartElement(Consts.ListData);
            writer.WriteElementString(Consts.Caption, XmlString.EscapeAttributeValue(Caption));
            writer.WriteElementString(Consts.Value, XmlString.EscapeAttributeValue(Value?.ToString()));
            writer.WriteElementString("DisplayWhenEmpty", DisplayWhenEmpty.ToString());
            writer.WriteEndElement();
        }
    }

    /// <summary>Moves the caret to the end of the document, so the next object follows what is there.</summary>
    internal class MoveToEnd : IDocumentObject
    {
        public void BuildListTable(TextControl tx)
        {
            tx.Selection.Length = 0;
            tx.Selection.Start = tx.Text.Length;
        }

        public void Write(XmlWriter writer)
        {
            writer.WriteStartElement("MoveToEnd");
            writer.WriteEndElement();
        }
    }
}

namespace EVRALIX.Reports
{
    /// <summary>Element and property names used by report parts.</summary>
    internal static class Strings
    {
        public const string HEIGHT = "Height";
    }
}

namespace EVRALIX.Reports
{
    /// <summary>Links from report documents back to project objects.</summary>
    internal static class Navigate
    {
        /// <summary>Called when an association lets go of its handlers; no report keeps links to one here, so nothing is held to delete.</summary>
        public static void DeleteUsagiData(object source) { }
    }
}
