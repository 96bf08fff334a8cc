using System;

namespace EVRALIX.Enums
{
    /// <summary>
    /// Text carried by an enum member; the readers of each attribute know it under several names.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Enum | AttributeTargets.Property, AllowMultiple = false)]
    public abstract class EnumTextAttribute : Attribute
    {
        protected EnumTextAttribute(string value)
        {
            Value = value;
        }

        public string Value { get; }

        public override string ToString() => Value;
    }

    /// <summary>
    /// The text stored in files for an enum member.
    /// </summary>
    public class StringValueAttribute : EnumTextAttribute
    {
        public StringValueAttribute(string value) : base(value) { }

        public string StringValue => Value;
        public string Text => Value;
        public string Name => Value;
        public string Tag => Value;
        public string StringVal => Value;
        public string ToStringValue() => Value;
    }

    /// <summary>
    /// The text shown to the user for an enum member.
    /// </summary>
    public class DisplayValueAttribute : EnumTextAttribute
    {
        public DisplayValueAttribute(string value) : base(value) { }

        public string DisplayValue => Value;
        public string DisplayText => Value;
        public string DisplayName => Value;
        public string DisplayVal => Value;
        public string Name => Value;
        public string Title => Value;
        public string StringValue => Value;
        public string ToLocalDisplayValue() => Value;
    }

    /// <summary>
    /// A longer description of an enum member (not System.ComponentModel's, which property grids read).
    /// </summary>
    public class DescriptionAttribute : EnumTextAttribute
    {
        public DescriptionAttribute(string value) : base(value) { }

        public string Description => Value;
        public string StringValue => Value;
    }

    /// <summary>
    /// The column title of a grid that lists objects of the member's kind.
    /// </summary>
    public class GridTitleAttribute : EnumTextAttribute
    {
        public GridTitleAttribute(string title) : base(title) { }

        public string Title => Value;
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class CountAttribute : Attribute
    {
        public CountAttribute(int count)
        {
            Count = count;
        }

        public int Count { get; }
    }

    /// <summary>
    /// Whether a right is granted to an ordinary user before anything is stored.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class DefaultBooleanValueAttribute : Attribute
    {
        public DefaultBooleanValueAttribute(bool value)
        {
            Value = value;
        }

        public bool Value { get; }
    }

    /// <summary>
    /// Whether a right is granted to an administrator; it overrides what is stored.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class DefaultAdminValueAttribute : Attribute
    {
        public DefaultAdminValueAttribute(bool value)
        {
            Value = value;
        }

        public bool Value { get; }
    }
}
