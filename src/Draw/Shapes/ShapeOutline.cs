/*
 * Holds a shape's outline pen settings, loads them one XML tag at a time through Import, and
 * strokes a given path with them in Draw.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using EVRALIX.Xml;

namespace EVRALIX.Draw.Shapes
{
    public class ShapeOutline : IXmlReader
    {
        public bool IsVisible { get; set; }
        public float Weight { get; set; }
        public DashStyle DashStyle { get; set; }
        public Color Color { get; set; }

        #region XmlTag Interface

        public ShapeOutline() 
        { 
            InitializeDefaults(); 
        }

        /// <summary>
        /// The outline starts hidden, so Draw does nothing until a Visible tag reads true or
        /// IsVisible is set directly.
        /// </summary>
        public void InitializeDefaults()
        {
            IsVisible = false;
            Color = Color.Black;
            Weight = 1;
            DashStyle = DashStyle.Solid;
        }

        public void Draw(Graphics oGraphics, GraphicsPath oPath)
        {
            if (IsVisible)
            {
                // A new pen is built on every call from the current color, weight and dash style,
                // and the finally block disposes it even if DrawPath throws.
                Pen oPen = new Pen(this.Color, this.Weight);
                try
                {
                    oPen.DashStyle = DashStyle;
                    oGraphics.DrawPath(oPen, oPath);
                }
                finally
                {
                    if (oPen != null) oPen.Dispose();
                }
            }
        }
        
        /// <summary>
        /// Returns true only for the four outline tags; any other tag leaves every setting
        /// unchanged and returns false.
        /// </summary>
        public bool Import(MlReader oReader, string sTag)
        {
            if (sTag == "Visible") IsVisible = oReader.readBool(sTag);
            else if (sTag == "Weight") Weight = oReader.readFloat(sTag);
            else if (sTag == "Style") DashStyle = (DashStyle)oReader.readEnum(sTag, typeof(DashStyle));
            else if (sTag == "Color") Color = oReader.ReadColor(sTag);
            else return false;
            return true; 
        }

        #endregion
    }
}
