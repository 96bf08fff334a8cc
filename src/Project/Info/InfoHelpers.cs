using System.Drawing;
using System.Windows.Forms;
using EVRALIX.Xml;

namespace EVRALIX.Project.Info
{
    /// <summary>Column names of the fault-group grid.</summary>
    internal static class GridFields
    {
        public const string ID = "ID";
        public const string CID = "CID";
        public const string Name = "Name";
        public const string Property = "Property";
        public const string Value = "Value";
        public const string ItemID = "Item ID";
        public const string FailureContext = "FailureContext";
        public const string Context = "Context";
    }

    /// <summary>Attribute names of a fault-group panel design and property names of an info description.</summary>
    internal static class Strings
    {
        public const string EvralixDesignElementName = "FaultGroupInfoDesign";
        public const string DisplayContextElementName = "DisplayContext";
        public const string DisplayItemDescriptionElementName = "DisplayItemDescription";
        public const string DisplayRootFailuresElementName = "DisplayRootFailures";
        public const string DisplayRepairDetailsElementName = "DisplayRepairDetails";
        public const string DisplayRepaireDetailsElementName = DisplayRepairDetailsElementName;
        public const string DisplayItemDetailsElementName = "DisplayItemDetails";
        public const string DisplayRootFailureDetailsElementName = "DisplayRootFailureDetails";
        public const string ItemAttributeElementName = "ItemAttribute";
        public const string FailureAttributeElementName = "FailureAttribute";
        public const string IsRequiredPropertyName = "IsRequired";
        public const string DefaultValuePropertyName = "DefaultValue";
        public const string DisplayNamePropertyName = "DisplayName";
        public const string CategoryPropertyName = "Category";
        public const string DescriptionPropertyName = "Description";
    }

    internal static class XmlMl
    {
        /// <summary>The attribute <paramref name="name"/> of the current element, or <paramref name="defaultValue"/> when absent.</summary>
        public static string ReadAttribute(MlReader reader, string name, string defaultValue) => reader.GetXmlReader().GetAttribute(name) ?? defaultValue;

        public static bool ReadAttribute(MlReader reader, string name, bool defaultValue) =>
            bool.TryParse(reader.GetXmlReader().GetAttribute(name), out bool value) ? value : defaultValue;
    }

    internal static class ControlFunctionality
    {
        public static void SetEnabled(Control control, bool enabled) => control.Enabled = enabled;
    }

    internal static class LayoutMetricsProvider
    {
        public const float DefaultFontSize = 8.25F;

        /// <summary>
        /// Pixels per inch of the control's screen, scaled by its font against <paramref name="fontSize"/>,
        /// and the pixel size of one character of that font.
        /// </summary>
        public static void GetFontMetricInches(Control control, ref float width, ref float height, float fontSize, ref int pixelWidth, ref int pixelHeight)
        {
            using (Graphics g = control.CreateGraphics())
            {
                float scale = control.Font.SizeInPoints / fontSize;
                width = g.DpiX * scale;
                height = g.DpiY * scale;
            }
            Size size = TextRenderer.MeasureText("M", control.Font);
            pixelWidth = size.Width;
            pixelHeight = size.Height;
        }
    }
}

namespace EVRALIX.Project.Info
{
    internal static class CopierUtility
    {
        public static void Copy(string text) => Clipboard.SetText(text ?? string.Empty);
    }

    internal static class ErrorDialog
    {
        public static void ShowError(System.Exception ex) => MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
    }

    internal static class DialogPanel
    {
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton) =>
            MessageBox.Show(owner, text, caption, buttons, icon, defaultButton);
    }
}

namespace EVRALIX.Project.Info
{
    internal static class InfoFiles
    {
        public const string MP4_Extension = ".mp4";

        /// <summary>The file's extension without the dot, or null when it has none.</summary>
        public static string GetExtension(string filename)
        {
            string extension = System.IO.Path.GetExtension(filename);
            return string.IsNullOrEmpty(extension) ? null : extension.Substring(1);
        }

        /// <summary>Opens a hyperlink target; a relative file target is taken from <paramref name="rootPath"/>.</summary>
        public static void OpenLink(string target, string rootPath)
        {
            if (string.IsNullOrEmpty(target))
                return;
            bool isUri = System.Uri.TryCreate(target, System.UriKind.Absolute, out System.Uri uri);
            System.Diagnostics.Process.Start(isUri || string.IsNullOrEmpty(rootPath) ? target : System.IO.Path.Combine(rootPath, target));
        }
    }

    internal static class Log
    {
        public static void Error(System.Exception ex) => System.Diagnostics.Trace.WriteLine(ex);
    }
}

namespace EVRALIX.Project.Info
{
    internal static class InfoExtensions
    {
        /// <summary>The value as table text; null gives an empty string.</summary>
        public static string GetValueString(this object value) => value == null ? string.Empty : value.ToString();

        public static bool IsEmpty(this string text) => string.IsNullOrEmpty(text);

        /// <summary>Reads the text bool.ToString wrote; anything else is false.</summary>
        public static bool ToBool(this string text) => bool.TryParse(text, out bool value) && value;
    }

    internal static class DisposeHelper
    {
        public static void SetNullAndSupressFinalize(object disposed) => System.GC.SuppressFinalize(disposed);
    }

    internal static class GraphicsHelper
    {
        public static void MeasureString(Control control, ref float width, ref float height, float fontSize, ref int pixelWidth, ref int pixelHeight) =>
            LayoutMetricsProvider.GetFontMetricInches(control, ref width, ref height, fontSize, ref pixelWidth, ref pixelHeight);
    }

    internal static class Resources
    {
        public const string NoObjectType = "No object type";
    }
}
