/*
 * Holds how a shape's interior is painted and loads those settings from XML. PaintFill picks a
 * brush by FillType and fills the given path, reading Colors[0] for solid fills, Colors[0] and
 * Colors[1] for gradients, and Image for textures. Loading runs in a fixed order: InitializeReader
 * starts a color list, Import handles one named node per call, and ReaderPostProcessing pads the
 * list to what PaintFill indexes and publishes it as Colors.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using EVRALIX.Xml;

namespace EVRALIX.Draw.Shapes
{
    /// <summary>
    /// Represents the fill properties of a <see cref="Shape"/>
    /// </summary>
    public class ShapeFill : IXmlReader, IXmlReaderPreProcess, IXmlReaderPostProcessing
    {
        /// <summary>
        /// Represents whether the interior fill is visible.
        /// </summary>
        public bool IsVisible { get; set; }

        /// <summary>
        /// Represents the colors used in shape's interior fill.
        /// </summary>
        public Color[] Colors { get; set; }

        /// <summary>
        /// Represents the type of interior fill used in the shape.
        /// </summary>
        public FillType FillType { get; set; }

        /// <summary>
        /// Represents the image used if fill type is of texture gradient.
        /// </summary>
        public Image Image { get; set; }

        /// <summary>
        /// This list holds the colors collected while loading. It exists only between
        /// InitializeReader and ReaderPostProcessing and is shared by every instance, so one fill's
        /// load must finish before another begins.
        /// </summary>
        private static List<Color> tempColors;

        public ShapeFill()
        {
            InitializeVisibility();
        }

        /// <summary>
        /// Resets the interior fill to default.
        /// </summary>
        public void InitializeVisibility()
        {
            // Only visibility is set here; Colors, FillType and Image keep their values.
            IsVisible = true;
        }

        /// <summary>
        /// Draws the interior fill based on its current state.
        /// </summary>
        public void PaintFill(Graphics graph, GraphicsPath path)
        {
            if (!IsVisible) // Return if interior fill is invisible.
                return;

            switch (FillType) // Check the fill type for this interior fill.
            {
                case FillType.Solid:
                    using (Brush SolidBrush = new SolidBrush(Colors[0]))
                    {
                        graph.FillPath(SolidBrush, path);
                    }

                    break;
                case FillType.HorzontalGradient:
                    // Linear gradients run from Colors[0] to Colors[1] across the path's bounding
                    // box, in the named direction.
                    using (Brush HGrad = new LinearGradientBrush(path.GetBounds(), Colors[0], Colors[1], LinearGradientMode.Horizontal))
                    {
                        graph.FillPath(HGrad, path);
                    }

                    break;
                case FillType.VerticalGradient:
                    using (Brush HGrad = new LinearGradientBrush(path.GetBounds(), Colors[0], Colors[1], LinearGradientMode.Vertical))
                    {
                        graph.FillPath(HGrad, path);
                    }

                    break;
                case FillType.ForwardDiagonalGradient:
                    using (Brush HGrad = new LinearGradientBrush(path.GetBounds(), Colors[0], Colors[1], LinearGradientMode.ForwardDiagonal))
                    {
                        graph.FillPath(HGrad, path);
                    }

                    break;
                case FillType.BackwardDiagonalGradient:
                    using (Brush HGrad = new LinearGradientBrush(path.GetBounds(), Colors[0], Colors[1], LinearGradientMode.BackwardDiagonal))
                    {
                        graph.FillPath(HGrad, path);
                    }

                    break;
                case FillType.PathGradient:
                    using (PathGradientBrush PGrad = new PathGradientBrush(path))
                    {
                        RectangleF rectBounds = path.GetBounds();

                        // Every entry in Colors becomes a surround color, and the first entry is
                        // also the center color.
                        PGrad.SurroundColors = Colors;
                        PGrad.CenterColor = Colors[0];
                        PGrad.FocusScales = new PointF(0f, 0f);
                        // The center is taken from the bounds' size alone, so it lands in the
                        // middle when the path's bounds start at (0, 0), as shape paths built from
                        // the origin do.
                        PGrad.CenterPoint = new PointF(rectBounds.Width / 2, rectBounds.Height / 2);
                        graph.FillPath(PGrad, path);
                    }

                    break;
                case FillType.TextureGradient:
                    // Image must be set here; post-processing turns a texture fill without an
                    // image into a solid one.
                    using (TextureBrush img = new TextureBrush(Image))
                    {
                        graph.FillPath(img, path);
                    }

                    break;
            }
        }

        bool IXmlReader.Import(EVRALIX.Xml.MlReader reader, string NodeName)
        {
            // Node names are matched exactly, and an unmatched name returns false so the caller
            // can handle the node elsewhere.
            if (NodeName == "ShapeInteriorFill")
            {
                IsVisible = reader.ReadElementContentAsBoolean();
            }
            else if (NodeName == "ShapeInteriorFillColor")
            {
                // Each color node is appended, so the first one read becomes Colors[0]. This needs
                // InitializeReader to have run first.
                tempColors.Add(reader.ReadColor(NodeName));
            }
            else if (NodeName == "ShapeInteriorFillType")
            {
                this.FillType = FillTypeClass.ParseFillType(reader.ReadElementContentAsString());
            }
            else if (NodeName == "ShapeFillImage")
            {
                string imgKey;

                imgKey = reader.ReadElementContentAsString();
                // The element holds a key into SharedImagesManager, not the image data.
                Image = SharedImagesManager.Images(imgKey);
            }
            else
            {
                return false;
            }

            return true;
        }

        void IXmlReaderPreProcess.InitializeReader(EVRALIX.Xml.MlReader reader)
        {
            tempColors = new List<Color>();
        }

        void IXmlReaderPostProcessing.ReaderPostProcessing(EVRALIX.Xml.MlReader reader)
        {
            // Pads the colors to what PaintFill indexes. For example, a horizontal gradient read
            // with one color becomes [that color, White], and one read with no colors becomes
            // [White, White].
            switch (FillType)
            {
                case FillType.Solid:
                    if (tempColors.Count <= 0)
                    {
                        tempColors.Add(Color.White);
                    }
                    break;

                case FillType.HorzontalGradient:
                case FillType.VerticalGradient:
                case FillType.ForwardDiagonalGradient:
                case FillType.BackwardDiagonalGradient:
                case FillType.PathGradient:
                    for (int i = tempColors.Count; i < 2; i++)
                    {
                        tempColors.Add(Color.White);
                    }
                    break;

                case FillType.TextureGradient:
                    if (Image == null)
                    {
                        // Without an image the fill falls back to Solid, which needs at least one
                        // color.
                        FillType = FillType.Solid;
                        if (tempColors.Count <= 0)
                        {
                            tempColors.Add(Color.White);
                        }
                    }

                    break;
            }

            // Colors is replaced even when no color nodes were read; a fill type not matched above
            // keeps the list as read, possibly empty.
            Colors = tempColors.ToArray();
            // The list is cleared, so a later load must call InitializeReader again before Import
            // adds colors.
            tempColors = null;
        }
    }
}
