using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace EVRALIX.Draw.EMF.GDI.BitmapRecords
{
    /// <summary>Logical Brush (or Pattern) Object</summary>
    class LogBrush : GDIObject, IDisposable, IEquatable<LogBrush>
    {
        /// <summary>Default code value</summary>
        public static readonly int DefaultCode = 12;

        /// <summary>The brush style</summary>
        public BrushStyle Style
        {
            get;
            set;
        }
        /// <summary>RGB color of this brush</summary>
        public Color Color
        {
            get;
            set;
        }

        /// <summary>In the case of a pattern brush, the hatch style
        /// specified as one of the HatchStyle values.</summary>
        public EMRHatchStyle Hatch
        {
            get;
            set;
        }

        /// <summary>Creates a LogBrush with the initial values provided</summary>
        /// <param name="style">The BrushStyle</param>
        /// <param name="color">The RGB color</param>
        /// <param name="hatch">The Hatch style</param>
        public LogBrush(BrushStyle style, Color color, EMRHatchStyle hatch)
        {
            this.Style = style;

            this.Color = color;
            this.Hatch = hatch;
        }

        /// <summary>
        /// Initializes a new instance of the LogBrush class from a reader.
        /// </summary>
        /// <param name="reader">The reader holding the brush record</param>
        public LogBrush(EMFReader reader)
        {
            this.Style = (BrushStyle)reader.ReadInt32();
            this.Color = reader.ReadColor();
            this.Hatch = (EMRHatchStyle)reader.ReadInt32();
        }

        /// <summary> 
        /// Releases all resources used by this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary> 
        /// Releases the unmanaged resources used by this instance and optionally disposes of the managed resources.
        /// </summary> 
        /// <param name="disposing">
        /// True to release both managed and unmanaged resources; false to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        { }

        /// <summary>
        /// Sets the property of this BRushStructure on the image
        /// </summary>
        /// <param name="image">the image</param>
        public override void Play(EMFImage image)
        {
            Brush brush = null;
            bool ownsBrush = false;
            switch (Style)
            {
                case BrushStyle.Solid:
                    Color overrideColor = image.FillOverrideColor;
                    // ToArgb() == -1 means 0xFFFFFFFF, which is opaque white. An override of
                    // opaque white therefore falls back to the record's own colour.
                    brush = new SolidBrush(overrideColor.ToArgb() == -1 ? this.Color : image.FillOverrideColor);
                    break;
                case BrushStyle.Hollow:
                    // Brushes.Transparent is a shared static brush, not a new instance, so not owned.
                    brush = Brushes.Transparent;
                    ownsBrush = false;
                    break;
                case BrushStyle.Pattern:
                    // The six line hatches map directly to HatchStyle and draw over the image
                    // background colour. The Percent values instead choose between the record,
                    // text and background colours, as either a solid fill or a 50% hatch over
                    // transparent.
                    switch (this.Hatch)
                    {
                        case EMRHatchStyle.Horizontal:
                            brush = new HatchBrush(HatchStyle.Horizontal, Color, image.BackgroundColor);
                            break;
                        case EMRHatchStyle.Vertical:
                            brush = new HatchBrush(HatchStyle.Vertical, Color, image.BackgroundColor);
                            break;
                        case EMRHatchStyle.ForwardDiagonal:
                            brush = new HatchBrush(HatchStyle.ForwardDiagonal, Color, image.BackgroundColor);
                            break;
                        case EMRHatchStyle.BackwardDiagonal:
                            brush = new HatchBrush(HatchStyle.BackwardDiagonal, Color, image.BackgroundColor);
                            break;
                        case EMRHatchStyle.Cross:
                            brush = new HatchBrush(HatchStyle.Cross, Color, image.BackgroundColor);
                            break;
                        case EMRHatchStyle.DiagonalCross:
                            brush = new HatchBrush(HatchStyle.DiagonalCross, Color, image.BackgroundColor);
                            break;
                        case EMRHatchStyle.Percent05:
                            brush = new SolidBrush(Color);
                            break;
                        case EMRHatchStyle.Percent10:
                            brush = new HatchBrush(HatchStyle.Percent50, Color, Color.Transparent);
                            break;
                        case EMRHatchStyle.Percent20:
                            brush = new SolidBrush(image.TextColor);
                            break;
                        case EMRHatchStyle.Percent25:
                            brush = new HatchBrush(HatchStyle.Percent50, image.TextColor, Color.Transparent);
                            break;
                        case EMRHatchStyle.Percent30:
                            brush = new SolidBrush(image.BackgroundColor);
                            break;
                        case EMRHatchStyle.Percent40:
                            brush = new HatchBrush(HatchStyle.Percent50, image.BackgroundColor, Color.Transparent);
                            break;
                        default:
                            brush = new SolidBrush(Color);
                            break;
                    }
                    break;
                case BrushStyle.DibPattern:
                    brush = new SolidBrush(Color);
                    break;
                case BrushStyle.DibPatternPt:
                    brush = new SolidBrush(Color);
                    break;
                default:
                    brush = new SolidBrush(Color);
                    break;
            }

            // The brush is stored together with its ownership flag. Whoever replaces CurrentBrush
            // decides from OwnsCurrentBrush whether to dispose it.
            image.CurrentBrush = brush;
            image.OwnsCurrentBrush = ownsBrush;
        }

        /// <summary>Returns a string that represents the object</summary>
        public override string ToString()
        {
            return $"LogBrush Style = {this.Style} Color = {this.Color} Hatch = {this.Hatch}";
        }

        /// <summary>Indicates whether the this instance and other are equal.</summary>
        /// <returns>true if the value of the other parameter is equal
        /// true if the value of the this instance is same as of the other.</returns>
        /// <see cref="System.IEquatable"/>
        public bool Equals(LogBrush other)
        {
            // Color.Equals also compares a colour's name and known-colour state. So Color.Red and
            // Color.FromArgb(255, 0, 0) do not count as equal, even though their ARGB values
            // match.
            if (this.Style.Equals(other.Style)
                && this.Color.Equals(other.Color)
                && this.Hatch.Equals(other.Hatch))
                return true;
            return false;


        }
    }
}
