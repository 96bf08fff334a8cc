using System;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using System.Collections.Generic;
using System.Drawing;
using EVRALIX.Project.Types;
using EVRALIX.Project.Types.Appearance;

namespace EVRALIX.Project.Design.symbols
{
    /// <summary>
    /// Object that represents the View of a Symbol
    /// </summary>
    public class ShapeView : IDSISerializer, IXmlReader, IDisposable, IDSIEmbeddedSerializer
    {
        /// <summary>
        /// Returns true if the symbol has an image
        /// </summary>
        public bool IsImage
        {
            get
            {
                bool b = false;
                // True if any vector is an image, not only the first.
                for (int i = 0; i < Vectors.Count; ++i)
                {
                    b |= Vectors[i].IsImage;
                }
                return b;
            }
        }

        /// <summary>
        /// Gets if the top level vector is filled
        /// </summary>
        public bool IsFilled
        {
            get
            {
                // Searches from the last vector down, which is the one drawn on top, and stops at
                // the first filled one.
                for (int i = Vectors.Count - 1; i >= 0; --i)
                {
                    if (!Vectors[i].IsFilled) continue;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Name of this view
        /// </summary>
        public string ViewName { get; set; }

        /// <summary>
        /// List of labels for this view
        /// </summary>
        public List<SymbolLabel> Labels { get; set; }

        /// <summary>
        /// List of vectors for this view
        /// </summary>
        public List<ShapeVector> Vectors { get; set; }

        /// <summary>
        /// Internal string used to describe the error when this object is being imported
        /// </summary>
        internal string Error_ShapeVector = "ShapeVector";

        /// <summary>
        /// Initializes a new instance of the ShapeView class
        /// </summary>
        public ShapeView()
        {
            Reset();
        }

        /// <summary>
        /// Clears the view and creates all the default data
        /// </summary>
        public void Reset()
        {
            ViewName = "";
            // New lists are created rather than cleared, so lists handed out earlier keep their
            // old contents.
            this.Vectors = new List<ShapeVector>();
            this.Labels = new List<SymbolLabel>();
        }

        /// <summary>
        /// Frees resource used by the ShapeView and its objects
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Frees resource used by the ShapeView and its objects
        /// </summary>
        /// <param name="disposing">Disposing is true or false</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only images hold resources to free; shapes are just dropped from the list.
                foreach (ShapeVector v in this.Vectors)
                {
                    if (v is SymbolImage)
                        ((SymbolImage)v).Dispose();
                }
                this.Vectors.Clear();
            }
        }

        #region " - Project File Format Version - "
        private static readonly short FILEVER = 5;

        /// <summary>
        /// Read version from File
        /// </summary>
        /// <param name="reader">Reader that has all the 
        /// details about the Project File Format.</param>
        public void Read(ProjectReader reader)
        {
            // Reset first, so nothing from a previous load survives, and Labels is then replaced
            // by the list read.
            Reset();
            int cnt = 0;
            int i = 0;
            // The version value is read and discarded; every stored version is read with the same
            // layout.
            reader.ReadInt16();
            this.ViewName = reader.ReadString();
            Labels = reader.ReadList<SymbolLabel>();
            cnt = reader.ReadInt32();
            this.Vectors = new List<ShapeVector>(cnt);
            for (i = 0; i < cnt; i++)
            {
                // The tag byte written by Write: 0 reads a shape, any other value reads an image.
                // The order here must match Write field for field.
                if (reader.ReadByte() == 0)
                {
                    this.Vectors.Add(reader.ReadObject<SymbolShape>());
                    continue;
                }
                this.Vectors.Add(reader.ReadObject<SymbolImage>());
            }
        }

        /// <summary>
        /// Write version to File
        /// </summary>
        /// <param name="writer">Writer that has all the details about the Project File Format.</param>
        public Int32 Write(ProjectWriter writer)
        {
            Int32 len = 0;
            writer.Write(FILEVER);

            len += writer.WriteString(this.ViewName);
            len += writer.WriteList<SymbolLabel>(Labels);

            writer.Write(Vectors.Count);
            for (int i = 0; i < Vectors.Count; i++)
            {
                // Any type other than Shape is cast to SymbolImage, so a vector of another class
                // would throw here.
                VectorType type = Vectors[i].ShapeType2;
                writer.Write((byte)type);
                len += 1;
                if (type == VectorType.Shape)
                {
                    len += writer.WriteObject<SymbolShape>((SymbolShape)this.Vectors[i]);
                    continue;
                }
                len += writer.WriteObject<SymbolImage>((SymbolImage)this.Vectors[i]);
            }
            // len counts the name, labels, tag bytes and objects. The version and vector count
            // written directly are not added.
            return 1 + len;
        }
        #endregion

        #region " - Embedded File Format Version - "
        private static readonly short EmbeddedFILEVER = 5;

        /// <summary>
        /// Read version from File
        /// </summary>
        /// <param name="reader">Reader that has all the 
        /// details about the Project File Format.</param>
        public void ReadEmbeddedFormat(ProjectReader reader)
        {
            Reset();
            int cnt = 0;
            int i = 0;
            reader.ReadInt16();
            this.ViewName = reader.ReadString();
            // The embedded format stores no labels, so Labels stays empty after Reset.
            cnt = reader.ReadInt32();
            this.Vectors = new List<ShapeVector>(cnt);
            for (i = 0; i < cnt; i++)
            {
                if (reader.ReadByte() == 0)
                {
                    this.Vectors.Add(reader.ReadEmbeddedObject<SymbolShape>());
                    continue;
                }
                this.Vectors.Add(reader.ReadEmbeddedObject<SymbolImage>());
            }
        }

        /// <summary>
        /// Write version to File in the embedded format
        /// </summary>
        /// <param name="writer">
        /// Writer that has all the details about the Project File Format.
        /// </param>
        public Int32 WriteEmbeddedFormat(ProjectWriter writer)
        {
            Int32 len = 0;
            writer.Write(EmbeddedFILEVER);

            len += writer.WriteString(this.ViewName);
            // Same layout as Write without the label list; ReadEmbeddedFormat must stay in step
            // with it.
            writer.Write(Vectors.Count);
            for (int i = 0; i < Vectors.Count; i++)
            {
                VectorType type = Vectors[i].ShapeType2;
                writer.Write((byte)type);
                len += 1;
                if (type == VectorType.Shape)
                {
                    len += writer.WriteEmbeddedObject<SymbolShape>((SymbolShape)this.Vectors[i]);
                    continue;
                }
                len += writer.WriteEmbeddedObject<SymbolImage>((SymbolImage)this.Vectors[i]);
            }
            return 1 + len;
        }
        #endregion

        #region " - Draw - "
        /// <summary>
        /// Draws the symbol for part of an Object
        /// </summary>
        /// <param name="graphics">Reference to the graphics object</param>
        /// <param name="appearance">The appearance of the object</param>
        /// <param name="camera">The layout of the view</param>      
        public void Draw(
            Graphics graphics,
            ObjectAppearance appearance,
            Layout.DesignViewLayout camera)
        {
            System.Drawing.RectangleF clip;
            System.Drawing.RectangleF boundary = ShapeVector.ComputeAppearanceBoundsFromLayout(appearance, camera);
            clip = graphics.ClipBounds;

            // An empty clip is taken as a sign of an unusable transform. Resetting it drops any
            // transform the caller set for the rest of this graphics object's use.
            if (clip.Equals(RectangleF.Empty))
            {
                graphics.ResetTransform();
                clip = graphics.ClipBounds;
            }
            // Runs on every draw, before the visibility test, so coordinates are adjusted even for
            // symbols outside the clip.
            this.DrawFlagAnnotations(appearance);
            // Bounds test with inclusive edges, so a symbol touching the clip edge is still drawn.
            if (boundary.Right >= clip.Left
                && boundary.Left <= clip.Right
                && boundary.Bottom >= clip.Top
                && boundary.Top <= clip.Bottom
                )
            {
                // Vectors are drawn before labels, so labels stay on top; list order sets the
                // stacking among vectors.
                for (int i = 0; i < Vectors.Count; i++)
                {
                    this.Vectors[i].Draw(graphics, appearance);
                }

                for (int i = 0; i < Labels.Count; i++)
                {
                    this.Labels[i].Draw(graphics, appearance);
                }
            }
        }
        #endregion

        /// <summary>
        /// Stretches the arrow of a direction shape to fit the proportions of the symbol
        /// </summary>
        /// <param name="vector"></param>
        /// <param name="type"></param>
        /// <param name="appearance"></param>
        public void DrawFlagAnnotation(ShapeVector vector, SymbolFlagType type, ObjectAppearance appearance)
        {
            int i = 0;
            int j = 0;
            int xIndex = 0;
            int pointX = 0;
            bool rotationIsSet = (appearance.Symbol.Rotation != Constants.Empty_Rotation);

            // First find the last coordinate that shares its X with an earlier one
            for (i = vector.Coordinates.Count - 1; i >= 0; i--)
            {
                for (j = i - 1; j >= 0; j--)
                {
                    if (vector.Coordinates[j].X == vector.Coordinates[i].X)
                        break;
                }

                if (j < 0)
                    continue;

                // Then the last coordinate that lies on another X
                for (j = vector.Coordinates.Count - 1; j >= 0; j--)
                {
                    if (vector.Coordinates[j].X != vector.Coordinates[i].X)
                    {
                        xIndex = j;
                        break;
                    }
                }
                break;
            }

            if (i < 0)
                return;

            // Height over width for an unrotated symbol, width over height once a rotation is set.
            // A zero divisor in double arithmetic gives infinity or NaN rather than an exception.
            var aspectRatio = (rotationIsSet ? appearance.Symbol.Width / (double)appearance.Symbol.Height : appearance.Symbol.Height / (double)appearance.Symbol.Width);
            aspectRatio *= Constants.ONE;

            if (type == SymbolFlagType.Shape)
                aspectRatio /= Constants.ORIGIN;

            // Past this ratio the arrow is left as it is, so very tall or very wide symbols keep
            // the stored shape.
            if (aspectRatio > Constants.SYMBOL_MAXIMUM_ARROW_RATIO)
                return;

            // An arrow whose reference point sits on the maximum X is measured back from that
            // edge, so the tip moves left as the ratio grows; otherwise the tip is placed at the
            // ratio's distance from zero.
            if (vector.Coordinates[xIndex].X == Constants.MaxSizeOfDirectionSymbol)
            {
                pointX = Constants.MaxSizeOfDirectionSymbol - (int)(Constants.FLOAT_ARROW_ASPECT_RATIO * aspectRatio);
            }
            else
            {
                pointX = (int)(Constants.FLOAT_ARROW_ASPECT_RATIO * aspectRatio);
            }
            // Picks the last coordinate whose index differs from xIndex; its X becomes the tip
            // that is moved.
            for (i = vector.Coordinates.Count - 1; i >= 0; i--)
            {
                if (i != xIndex)
                    break;
            }

            // Only reached with a single coordinate whose index equals xIndex.
            if (i < 0)
                return;

            var tipX = vector.Coordinates[i].X;

            // Every coordinate in every vector that shares the tip's X is moved, so other shapes
            // joined to the arrow tip stay joined. This writes into the stored coordinates, and
            // later calls start from the moved positions.
            for (i = Vectors.Count - 1; i >= 0; i--)
            {
                ShapeVector _vector = Vectors[i];
                if (_vector == null)
                    continue;

                for (j = _vector.Coordinates.Count - 1; j >= 0; j--)
                {
                    System.Drawing.Point point = _vector.Coordinates[j];
                    if (point.X != tipX)
                        continue;
                    _vector.Coordinates[j] = new System.Drawing.Point(pointX, point.Y);
                }
            }
        }

        /// <summary>
        /// Adjusts the direction shapes of the view to the flag type of the symbol
        /// </summary>
        /// <param name="appearance"></param>
        public void DrawFlagAnnotations(ObjectAppearance appearance)
        {
            SymbolShape symbolShape = null;
            SymbolShape symbolShapeNeg = null;
            bool hasSymbol = appearance != null && appearance.Symbol != null;
            bool isValidSymbol = hasSymbol && appearance.Symbol.Symbol != null;
            if(!isValidSymbol)
                return;

            var symbolFlagType = appearance.Symbol.Symbol.GetFlagType();
            if (symbolFlagType != SymbolFlagType.Direction && symbolFlagType != SymbolFlagType.Shape)
            {
                 return;
            }

            // Scanning from the end makes the first match the topmost direction shape. A second
            // match is kept only for the Shape flag type.
            for (int i = this.Vectors.Count - 1; i >= 0; i--)
            {
                var shape = this.Vectors[i] as SymbolShape;
                if (shape != null)
                {
                    // Only direction shapes with exactly the expected coordinate count are
                    // stretched, so the index logic above can rely on that shape.
                    if (shape.ShapeType2 == VectorType.Shape && shape.ShapeType == VectorShape.DIRECTION && shape.Coordinates.Count == ((byte)SymbolDirectionVectors.DIRECTION_COORD_COUNT))
                    {
                        if (symbolShape == null)
                            symbolShape = shape;
                        else if (symbolFlagType == SymbolFlagType.Shape)
                            symbolShapeNeg = (symbolShapeNeg == null) ? shape : symbolShapeNeg;
                    }
                }
            }

            if (symbolShape != null)
                this.DrawFlagAnnotation(symbolShape, symbolFlagType, appearance);
            if (symbolShapeNeg != null)
                this.DrawFlagAnnotation(symbolShapeNeg, symbolFlagType, appearance);
        }

        #region " - Import - "
        /// <summary>
        /// Imports the data of one node of the view
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="NodeName"></param>
        /// <returns>True if the node was recognized</returns>
        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            if (NodeName.Equals("view"))
            {
                this.ViewName = reader.ReadString(NodeName);
            }
            else if (NodeName.Equals("Labels"))
            {
                // Each Labels node adds one label, so repeated nodes build up the list.
                this.Labels.Add(reader.ReadClassData<SymbolLabel>(NodeName));
            }
            else if (NodeName.Equals("Vectors"))
            {
                // Each child node is passed to ImportShapeVector; the error name identifies the
                // collection when a child fails to import.
                reader.ReadDataCollection(new MlReader.Import(ImportShapeVector), NodeName, Error_ShapeVector);
            }
            else
                return false;
            return true;
        }

        /// <summary>
        /// Imports one vector of the view
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="NodeName"></param>
        /// <returns>True if the node was recognized</returns>
        private bool ImportShapeVector(MlReader reader, string NodeName)
        {
            if (NodeName.Equals("VectorShape"))
                this.Vectors.Add(reader.ReadClassData<SymbolShape>(NodeName));
            else if (NodeName.Equals("VectorImage"))
                this.Vectors.Add(reader.ReadClassData<SymbolImage>(NodeName));
            else
                return false;
            return true;
        }
        #endregion
    }
}
