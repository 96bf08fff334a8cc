using System;
using System.Xml;

namespace EVRALIX.Project.Types
{
    #region Classes
    /// <summary>
    /// Base for typed values that can convert to double and write themselves as XML.
    /// </summary>
    public abstract class Value
    {
        public abstract ValueType ValueType { get; }

        #region Methods

        public abstract double AsDouble();

        #endregion

        #region Accessors
        public abstract object AttrValue { get; }

        /// <summary>The value as text; empty when there is none.</summary>
        public string String => AttrValue?.ToString() ?? string.Empty;
        public string ParseMFAKey() => String;

        /// <summary>Where the text of a value is wanted, the value converts to it.</summary>
        public static implicit operator string(Value value) => value?.String;
        #endregion

        #region Serialization
        public abstract void WriteXml(XmlWriter writer);

        /// <summary>
        /// The overload takes the element name to write under.
        /// </summary>
        public abstract void WriteXml(XmlWriter writer, string name);
        #endregion
    }
    #endregion
    
}
