/*
 * Holds one key/value pair that writes itself either through an XmlWriter as a "var" element or as
 * text appended to a StringBuilder, and compares by value, so a copy made by Clone equals its
 * source.
 */
using System;
using System.Text;
using System.Xml;


namespace EVRALIX.DataConverters.DASH
{
    class Variable
    {
        public string Key { get; set; }

        public string Value { get; set; }
        
        public Variable(string key, string value)
        {
            Key = key;
            Value = value;
        }

        /// <summary>
        /// A null or empty Key or Value leaves its attribute out entirely, so null and empty
        /// strings produce the same element.
        /// </summary>
        public void WriteXml(XmlWriter w)
        {
            w.WriteStartElement("var");

            if (!String.IsNullOrEmpty(Key)){
                w.WriteAttributeString("Key", Key);
            }

            if (!String.IsNullOrEmpty(Value)){
                w.WriteAttributeString("Keyvalue", Value);
            }

            w.WriteEndElement();
            
        }
        
        public void AppendTo(StringBuilder sb, int tabs)
        {
           sb.Append("<var>");
           // The indentation goes after the opening tag, two tab characters per level; tabs 3
           // gives six tabs.
           sb.Append('\t', tabs * 2);

           sb.Append(string.Format("<key value =\"{0}\">{1}</key></var>", Key, Value));
        }
        
        public Variable Clone()
        {
            return new Variable(Key, Value);
        }

        public override bool Equals(object obj)
        {
            var other = obj as Variable;
            if (other == null) return false;

            var variable = other;
             // Both fields are compared ordinally, and a null field matches only null.
             return String.Equals(Key, variable.Key) && String.Equals(Value, variable.Value);
        }

        public override int GetHashCode()
        {
            // Starting at 1, each non-empty field adds its hash, so two pairs that are equal
            // always get equal hash codes.
            int num = 1;
            if (!string.IsNullOrEmpty(Key)) num += Key.GetHashCode();
            if (!string.IsNullOrEmpty(Value)) num += Value.GetHashCode();
            return num;
        }
    }
}
