/*
 * Holds a single ReturnValue together with a saved copy of it, so that edits can be detected
 * against the last saved state. ScanAttributes fills both from name/value attribute pairs.
 * CreateXML writes them back as one XML element, and AppendDescription renders an indented text
 * line. After edits are committed, SaveOriginalValues has to run so that HasLimitedChange compares
 * against the new baseline.
 */
using System;
using System.Xml;
using System.Text;

namespace EVRALIX.DataConverters.DASH
{
    internal class ReturnShape : DASHShape
    {
        public const string XML_NODE_NAME = "Return";
        /// <summary>
        /// Baseline read by HasLimitedChange and CreateXML; it is set by SaveOriginalValues or by
        /// the scanned original-value attribute.
        /// </summary>
        private ReturnValue OriginalValue;

        public ReturnShape()
        {
            // Both fields start from the same ResourceArrays element, so a fresh shape reports no
            // return-value change.
            Value = (ReturnValue)ResourceArrays.GetInt32Element(1);
            OriginalValue = (ReturnValue)ResourceArrays.GetInt32Element(1);
        }

        public ReturnShape(ReturnValue v)
        {
            Value = v;
            OriginalValue = (ReturnValue)ResourceArrays.GetInt32Element(1);
        }

        public ReturnValue Value { get; set; }
        public override string TypeName => StringResolver.GetString(100174);
        public override string HeaderText => string.Format(StringResolver.GetString(98459), ReturnValueClass.GetStringValue(Value));
        public override string DescriptionText => string.Empty;
        public override DASHShapeType ShapeType => (DASHShapeType)ResourceArrays.GetInt32Element(83);

        /// <summary>
        /// Updates the original values
        /// </summary>
        public override void SaveOriginalValues()
        {
            // The base snapshot is taken first, so both the base state and the return value share
            // one baseline.
            base.SaveOriginalValues();
            OriginalValue = Value;
        }

        public override bool HasLimitedChange
        {
            get
            {
                // Reports true when the base shape or the return value differs from the saved
                // originals.
                if (base.HasLimitedChange || Value != OriginalValue)
                {
                    return true;
                }
                return false;
            }
        }

        public override void ScanAttributes(string n, string v)
        {
            base.ScanAttributes(n, v);
            // The incoming name is lowercased before each comparison, so its case does not matter
            // against the resolved keys.
            string str = n.ToLower();
            if (string.Equals(str, StringResolver.GetString(98781)))
            {
                // An unparseable value leaves Value unchanged, and the early return skips the
                // original-value check either way.
                if (ReturnValueClass.TryParse(v, out ReturnValue returnValue))
                {
                    Value = returnValue;
                }

                return;
            }

            if (string.Equals(str, StringResolver.GetString(98611)) && ReturnValueClass.TryParse(v, out ReturnValue originalValue))
            {
                OriginalValue = originalValue;
            }
        }

        public override void CreateXML(XmlWriter s)
        {
            s.WriteStartElement(StringResolver.GetString(99192));
            s.WriteAttributeString(StringResolver.GetString(106394), TypeName);
            s.WriteAttributeString(StringResolver.GetString(106469), ReturnValueClass.GetStringValue(Value));
            s.WriteAttributeString(StringResolver.GetString(106493), Name.ToString());
            // The original attribute is omitted when it equals the enum default, so a later read
            // keeps the constructor's value for it.
            if (OriginalValue != default(ReturnValue))
            {
                s.WriteAttributeString(StringResolver.GetString(106436), ReturnValueClass.GetStringValue(OriginalValue));
            }

            s.WriteEndElement();
        }

        public override void AppendDescription(StringBuilder t, int indent)
        {
            t.Append(StringResolver.GetString(106286));
            // Padding is added only when indent exceeds ResourceArrays element 1. Its length is
            // indent times element 2, using the character taken from element 11.
            if (indent > ResourceArrays.GetInt32Element(1))
            {
                t.Append(new string((char)ResourceArrays.GetInt32Element(11), indent * ResourceArrays.GetInt32Element(2)));
            }

            t.Append(string.Format(StringResolver.GetString(106294), Name, Value));
        }

        public override DASHShape Clone()
        {
            // The copy takes the base state and Value, but its OriginalValue stays at the
            // constructor's value instead of this shape's.
            ReturnShape returnShape = new ReturnShape();
            base.UpdateBaseClassClone(returnShape);
            returnShape.Value = Value;
            return returnShape;
        }
    }
}
