/*
 * Maps TextSourceType values to and from the strings attached to them as attributes. It also
 * defines the abstract base for text control descriptions, which apply themselves to a
 * TXTextControl.TextControl and write themselves as XML. The extension methods read each enum
 * member's StringValue or DisplayValue attribute by reflection. The lookup methods scan all
 * members through those extensions and fall back to Query. Descriptions raise StateChanged when
 * their update flag is set through its property, and WriteXml builds one element from the
 * overridable WriteAttributes.
 */
using System;
using System.Xml;
using TXTextControl;
using EVRALIX.Xml;

namespace EVRALIX.Project.Text
{
    internal static class TextSourceTypeExtensions {
        public static string GetStringValue(this TextSourceType type) {
            var fi = type.GetType().GetField(type.ToString());
            var a = fi.GetCustomAttributes(typeof(Enums.StringValueAttribute), false) as Enums.StringValueAttribute[];
            // A member without the attribute yields an empty string rather than null.
            return (a == null || a.Length == 0) ? "" : a[0].Value;
        }

        public static string GetDisplayValue(this TextSourceType type) {
            var fi = type.GetType().GetField(type.ToString());
            var a = fi.GetCustomAttributes(typeof(Enums.DisplayValueAttribute), false) as Enums.DisplayValueAttribute[];
            return (a == null || a.Length == 0) ? "" : a[0].DisplayValue;
        }

        public static bool IsKindTwo(this TextSourceType type) {
            return (byte)type == 2;
        }

        public static bool IsKindZero(this TextSourceType type) {
            return (byte)type == 1;
        }

        public static bool IsKindOne(this TextSourceType type) {
            return type == 0;
        }
    }

    internal class TextSourceTypeClass {
        public static TextSourceType FromStringValue(string value) {
            // Query is returned when no member matches, including for a null input, because
            // Equals(null) is false. The first match in GetEnumValues order wins.
            TextSourceType typeReturned = TextSourceType.Query;
            foreach (TextSourceType type in typeof(TextSourceType).GetEnumValues()) {
                if (type.GetStringValue().Equals(value)) {
                    typeReturned = type;
                    break;
                }
            }
            return typeReturned;
        }

        public static TextSourceType FromDisplayValue(string value) {
            TextSourceType typeReturned = TextSourceType.Query;
            foreach (TextSourceType type in typeof(TextSourceType).GetEnumValues()) {
                if (type.GetDisplayValue().Equals(value)) {
                    typeReturned = type;
                    break;
                }
            }
            return typeReturned;
        }
    }

    abstract class TextControlDescription : IXmlReader {
        public abstract TextSourceType type { get; }
        public abstract void ApplyTo(TXTextControl.TextControl textControl);

        public event EventHandler StateChanged;
        private void OnUpdateStateChanged(EventArgs e) {
            if (StateChanged != null) {
                StateChanged(this, e);
            }
        }

        protected bool updateRequired;
        /// <summary>
        /// Setting the property raises StateChanged even when the value is unchanged. Writing the
        /// field directly raises nothing.
        /// </summary>
        public bool UpdateRequired {
            get {
                return updateRequired;
            }
            set {
                updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }

        public void SetUpdateRequired() {
            updateRequired = false;
        }

        /// <summary>
        /// The base implementation reads nothing and returns false.
        /// </summary>
        public virtual bool Import(MlReader reader, string ver) {
            return false;
        }

        public void WriteXml(XmlWriter writer, string ver) {
            writer.WriteStartElement("textControlDescription");
            WriteAttributes(writer);
            writer.WriteFullEndElement();
        }

        public virtual void WriteAttributes(XmlWriter writer) {
            // This string is the one FromStringValue matches when mapping back to an enum member.
            writer.WriteAttributeString("type", type.GetStringValue());
        }
    }
}
