/*
 * Defines the uncertainty variant of a DASH shape, with a localized type name, a header formatted
 * from NodeID, empty description text, and cloning through the base class.
 */
using System;

namespace EVRALIX.DataConverters.DASH
{
    class UncertaintyShape : DASHShape
    {
        public const string XML_NODE_NAME = "Uncertainty";
        public override string TypeName => Strings.Item("UncertaintyNodeType");

        public override string HeaderText => string.Format(Strings.Item("UncertaintyShapeHeaderText"), NodeID);

        public override string DescriptionText => (String.Empty);

        public override DASHShapeType ShapeType => DASHShapeType.UncertaintyShape;

        public UncertaintyShape() : base() { }

        public UncertaintyShape(string text, int id) : base(text, id) { }

        public override DASHShape Clone()
        {
            // Starts from the parameterless constructor and leaves filling the copy to
            // UpdateBaseClassClone, since this class declares no instance state of its own.
            UncertaintyShape clone = new UncertaintyShape();
            UpdateBaseClassClone(clone);
            return clone;
        }
    }
}
