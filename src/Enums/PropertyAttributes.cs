using System;
using System.ComponentModel;

// Attributes on properties and events, in the namespaces their users import.
namespace EVRALIX.Attributes
{
    public enum ParameterCategory
    {
        General
    }

    /// <summary>
    /// A property shown as an instruction parameter, in the given order.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class EVRALIXParameterAttribute : Attribute
    {
        public EVRALIXParameterAttribute(int order)
        {
            Order = order;
        }

        public int Order { get; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public ParameterCategory ParameterCategory { get; set; }
    }

    public enum EditType
    {
        FileSelect
    }

    public enum FileDialogModes
    {
        SingleFile
    }

    /// <summary>
    /// The editor of a property: its kind, a file filter (null for all files) and the dialog mode.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class EditorWithStyleAttribute : Attribute
    {
        public EditorWithStyleAttribute(EditType editType, string filter, FileDialogModes mode)
        {
            EditType = editType;
            Filter = filter;
            Mode = mode;
        }

        public EditType EditType { get; }
        public string Filter { get; }
        public FileDialogModes Mode { get; }
    }

    /// <summary>
    /// A file path property, shown and typed as its text.
    /// </summary>
    public class FileSelectorConverter : StringConverter
    {
    }
}

namespace EVRALIX.ComponentModel
{
    public enum ECategory
    {
        Failure
    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class DataCategoryAttribute : Attribute
    {
        public DataCategoryAttribute(ECategory category)
        {
            Category = category;
        }

        public ECategory Category { get; }
    }

    /// <summary>
    /// The display format code of a value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class DisplayFormatAttribute : Attribute
    {
        public DisplayFormatAttribute(int format)
        {
            Format = format;
        }

        public int Format { get; }
    }
}

namespace EVRALIX.Serialization
{
    /// <summary>
    /// A property that is state only and is not written out.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class NotSerializedAttribute : Attribute
    {
    }
}

namespace EVRALIX.Xml
{
    /// <summary>
    /// A member the XML reader passes over.
    /// </summary>
    [AttributeUsage(AttributeTargets.Event | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class XmlReaderIgnoreAttribute : Attribute
    {
    }
}

namespace EVRALIX.Browser
{
    /// <summary>
    /// A property the object browser edits with the named editor of its own.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class EDVBrowserEditAttribute : Attribute
    {
        public string InternalEditor { get; set; }
    }
}
