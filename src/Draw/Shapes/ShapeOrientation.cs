/*
 * Holds a shape's horizontal and vertical flip flags, a rotated flag and a rotation value, fills
 * them one XML tag at a time through Import, and prints them as a short bracketed summary.
 */
using System.Linq;
using System.Text;
using EVRALIX.Xml;

namespace EVRALIX.Draw.Shapes
{
    public class ShapeOrientation : IXmlReader
    {
        public bool IsHorzFlipped = false;
        public bool IsVertFlipped = false;
        public bool IsRotated = false;
        public double Rotation = 0;

        public ShapeOrientation() 
        {
            InitializeDefaults();
        }

        public void InitializeDefaults()
        {
            IsHorzFlipped = false;
            IsVertFlipped = false;
            IsRotated = false;
            Rotation = 0;
        }

        /// <summary>
        /// Leaves both flips off and stores wFlipped as the rotated flag, so the result matches the
        /// four-argument constructor called with (false, false, wFlipped, rotation).
        /// </summary>
        public ShapeOrientation(bool wFlipped, double rotation)
        {
            IsHorzFlipped = false;  
            IsVertFlipped = false;
            IsRotated = wFlipped;
            Rotation = rotation;
        }

        public ShapeOrientation(bool hFlipped, bool vFlipped, bool rotate, double rotation)
        {
            IsHorzFlipped = hFlipped;
            IsVertFlipped = vFlipped;
            IsRotated = rotate;
            Rotation = rotation;
        }

        /// <summary>
        /// Joins the parts that are set with single spaces, e.g. a horizontal flip plus Rotation 90
        /// gives "[H Rotation = 90]"; with every flag off and Rotation 0 it gives "[Normal]".
        /// </summary>
        public override string ToString()
        {
            StringBuilder oBuilder = new StringBuilder();
            if (IsHorzFlipped) oBuilder.Append("H");
            if (IsVertFlipped) { if (oBuilder.Length > 0) oBuilder.Append(" "); oBuilder.Append("V"); }
            if (IsRotated) { if (oBuilder.Length > 0) oBuilder.Append(" "); oBuilder.Append("W"); }
            if (Rotation != 0) { if (oBuilder.Length > 0) oBuilder.Append(" ");  oBuilder.Append($"Rotation = {Rotation}"); }
            if (oBuilder.Length == 0) oBuilder.Append("Normal");
            return $"[{oBuilder.ToString()}]";
        }

#region Xml

        /// <summary>
        /// Each call handles one tag; the "Wrap" tag sets IsRotated, and any other unrecognised tag
        /// changes nothing and returns false.
        /// </summary>
        public bool Import(MlReader oReader, string sTag)
        {
            if (sTag == "Hflip") IsHorzFlipped = oReader.readBool(sTag);
            else if (sTag == "Vflip") IsVertFlipped = oReader.readBool(sTag);
            else if (sTag == "Wrap") IsRotated = oReader.readBool(sTag);
            else if (sTag == "Rotation") Rotation = oReader.readDouble(sTag);
            else return false;
            return true;
        }

        #endregion
}
}
