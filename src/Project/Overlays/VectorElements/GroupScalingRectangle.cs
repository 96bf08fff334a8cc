/*
 * Lets a user drag or resize a rectangle that frames an AssociationGroup, and passes each change
 * on to the group's views. HandleInput turns a pointer position into unscaled coordinates, picks a
 * rectangle builder by EditType, and then either previews the resize (shift held) or commits it.
 * Every resize is measured against OriginalScalingRectangle, which SetEditTypeByPoint or
 * SetEditDefaults captures first. editPoint must be set through SetEditPoint before input: it is
 * the fixed opposite corner for a resize, or the last pointer position for a move. The rectangle
 * is saved either as an XML element string or as a versioned binary record.
 */
using EVRALIX.Draw;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;

namespace EVRALIX.Project.Overlays.VectorElements
{
   internal sealed class GroupScalingRectangle : AbstractVectorElement, IDSISerializer
   {
      /// <summary>
      /// Written ahead of the rectangle by Write; Read consumes this version without checking it.
      /// </summary>
      private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element( 5 );

      /// <summary>
      /// Held in unscaled units: HandleInput divides pointer positions by the scale, and Paint
      /// multiplies by it.
      /// </summary>
      private RectangleF rectangle = RectangleF.Empty;

      public RectangleF Rectangle
      {
         get
         {
            return this.rectangle;
         }
         set
         {
            // Assigning an equal value leaves UpdateRequired untouched.
            if (this.rectangle == value)
            {
               return;
            }
            this.rectangle = value;
            this.UpdateRequired = true;
         }
      }

      public AssociationGroup Group { get; set; }

      public EVRALIX.Project.Layout.ImageViewLayout Layout { get; set; }

      public GroupScalingRectangle()
      {
      }

      /// <summary>
      /// Group must be non-null, because the starting rectangle is taken from its current bounds.
      /// </summary>
      public GroupScalingRectangle( AssociationGroup group, EVRALIX.Project.Layout.ImageViewLayout layout )
      {
         this.Group = group;
         this.rectangle = this.Group.GetBounds();
         this.Layout = layout;
      }

      /// <summary>
      /// Captures the current rectangle as the baseline that later resizes divide by.
      /// </summary>
      public override void SetEditDefaults()
      {
         base.EditType = EditType.INVALID;
         this.awaitingFirstPoint = true;
         this.addingTempPoints = false;
         this.EditingState = EditingState.NONE;
         this.OriginalScalingRectangle = this.Rectangle;
         this.RaiseInvalidated();
      }

      /// <summary>
      /// Group and Layout stay null here, so they must be assigned before input, moving or
      /// GetBounds.
      /// </summary>
      public GroupScalingRectangle( MlReader reader, string name )
      {
         this.rectangle = reader.ReadString( name ).ConvertStringToRectangleF();
         reader.ReadEndElement( name );
      }

      /// <summary>
      /// Writes only the rectangle; the reading constructor expects this element under the name it
      /// is given.
      /// </summary>
      public override void WriteXml( XmlWriter xw )
      {
         xw.WriteElementString( "Rect", this.rectangle.ConvertRectangleFToString() );
      }

      public override void AppendOutline( GraphicsPath gp )
      {
         gp.AddRectangle( this.rectangle );
      }

      /// <summary>
      /// Adds nothing, so this element contributes no region to the path.
      /// </summary>
      public override void AppendRegion( GraphicsPath gp, PointF p, float x1, float y1, float x2, float y2 )
      {
      }

      public override string ToString()
      {
         return string.Format( "{0},{1},{2},{3}", new object[4]
            {
               this.rectangle.X,
               this.rectangle.Y,
               this.rectangle.Width,
               this.rectangle.Height
            } );
      }

      public void SetEditPoint( PointF editPoint )
      {
         this.editPoint = editPoint;
      }

      public override void HandleInput( System.Drawing.Point p, bool shift, Scale scale )
      {
         // Example: pointer (200,100) at scale 2 gives (100,50) in rectangle units.
         PointF deviceCoordPoint = new PointF(p.X / scale.XScale, p.Y / scale.YScale );
         RectangleF rectangleF = new RectangleF();
         bool resize = true;
         switch ( this.EditType )
         {
            case EditType.SIZE_LEFT_UP:
               rectangleF = this.GetRectFromTopLeft( deviceCoordPoint );
               break;
            case EditType.SIZE_RIGHT_UP:
               rectangleF = this.GetRectFromTopRight( deviceCoordPoint );
               break;
            case EditType.SIZE_LEFT_DOWN:
               rectangleF = this.GetRectFromBottomLeft( deviceCoordPoint );
               break;
            case EditType.SIZE_RIGHT_DOWN:
               rectangleF = this.GetRectFromBottomRight( deviceCoordPoint );
               break;
            case EditType.SIZE_UP:
               rectangleF = this.GetRectFromTop( deviceCoordPoint.Y );
               break;
            case EditType.SIZE_LEFT:
               rectangleF = this.GetRectFromLeft( deviceCoordPoint.X );
               break;
            case EditType.SIZE_DOWN:
               rectangleF = this.GetRectFromBottom( deviceCoordPoint.Y );
               break;
            case EditType.SIZE_RIGHT:
               rectangleF = this.GetRectFromRight( deviceCoordPoint.X );
               break;
            // The delta is measured from the previous pointer position, and editPoint is then
            // advanced so the next call moves only by new motion. Example: editPoint (10,10) and
            // pointer (14,12) move by (4,2).
            case EditType.MOVE:
               float dx = deviceCoordPoint.X - this.editPoint.X;
               float dy = deviceCoordPoint.Y - this.editPoint.Y;
               this.MoveBy( dx, dy );
               this.editPoint = deviceCoordPoint;
               resize = false;
               break;
            default:
               resize = false;
               break;
         }
         // Shift previews the scale through the group's temporary views; otherwise the scale is
         // committed and the rectangle resynced.
         if ( resize )
         {
            if ( shift )
               this.ScaleGroup( rectangleF );
            else
               this.SetScaleGroup( rectangleF );
         }
         // Raised on every call, including unhandled edit types.
         this.RaiseInvalidated();
      }

      /// <summary>
      /// editPoint acts as the fixed bottom-right corner. Example: editPoint (100,80) and p (20,30)
      /// give (20,30,80,50). Dragging past the anchor produces a negative width or height, which is
      /// passed on as is.
      /// </summary>
      public RectangleF GetRectFromTopLeft( PointF p )
      {
         return new RectangleF( p.X, p.Y, this.editPoint.X - p.X, this.editPoint.Y - p.Y );
      }

      public RectangleF GetRectFromTopRight( PointF p )
      {
         return new RectangleF( this.editPoint.X, p.Y, p.X - this.editPoint.X, this.editPoint.Y - p.Y );
      }

      public RectangleF GetRectFromBottomLeft( PointF p )
      {
         return new RectangleF( p.X, this.editPoint.Y, this.editPoint.X - p.X, p.Y - this.editPoint.Y );
      }

      public RectangleF GetRectFromBottomRight( PointF p )
      {
         return new RectangleF( this.editPoint.X, this.editPoint.Y, p.X - this.editPoint.X, p.Y - this.editPoint.Y );
      }

      /// <summary>
      /// Edge handles change one axis only; the other axis is copied from the current rectangle.
      /// </summary>
      public RectangleF GetRectFromLeft( float p )
      {
         return new RectangleF( p, this.rectangle.Top, this.editPoint.X - p, this.rectangle.Height );
      }

      public RectangleF GetRectFromRight( float p )
      {
         return new RectangleF( this.editPoint.X, this.rectangle.Top, p - this.editPoint.X, this.rectangle.Height );
      }

      public RectangleF GetRectFromTop( float p )
      {
         return new RectangleF( this.rectangle.Left, p, this.rectangle.Width, this.editPoint.Y - p );
      }

      public RectangleF GetRectFromBottom( float p )
      {
         return new RectangleF( this.rectangle.Left, this.editPoint.Y, this.rectangle.Width, p - this.editPoint.Y );
      }

      internal override void GroupDragScale( PointF scalePoint, float xscale, float yscale, float dragx, float dragy )
      {
      }

      public RectangleF OriginalScalingRectangle { get; set; }

      /// <summary>
      /// Factors are taken against OriginalScalingRectangle, not the current rectangle, so repeated
      /// calls during one drag don't compound. Example: original width 50 and new width 100 give
      /// scale 2; a left edge moved from 10 to 4 gives deltax -6.
      /// </summary>
      private void ScaleGroup( RectangleF newRectangle )
      {
         float scale = newRectangle.Width / this.OriginalScalingRectangle.Width;
         float dheight = newRectangle.Height / this.OriginalScalingRectangle.Height;
         float deltax = newRectangle.Left - this.OriginalScalingRectangle.Left;
         float deltay = newRectangle.Top - this.OriginalScalingRectangle.Top;
         // The rectangle is rebuilt from the new rectangle's four edges.
         this.rectangle = RectangleExtensions.ToRectangleF( newRectangle.Left, newRectangle.Top, newRectangle.Right, newRectangle.Bottom );
         // Only the temporary views are changed, so the group's committed state is left as it was.
         this.Group.TempGroupDragScaleViews( this.OriginalScalingRectangle.Location, scale, dheight, deltax, deltay );
      }

      private void SetScaleGroup( RectangleF newRectangle )
      {
         float scale = newRectangle.Width / this.OriginalScalingRectangle.Width;
         float dheight = newRectangle.Height / this.OriginalScalingRectangle.Height;
         float deltax = newRectangle.Left - this.OriginalScalingRectangle.Left;
         float deltay = newRectangle.Top - this.OriginalScalingRectangle.Top;
         this.rectangle = RectangleExtensions.ToRectangleF( newRectangle.Left, newRectangle.Top, newRectangle.Right, newRectangle.Bottom );
         // Same factors as ScaleGroup, but they are applied to the group's real views.
         this.Group.GroupDragScaleViews( this.OriginalScalingRectangle.Location, scale, dheight, deltax, deltay );
         // Resynced to the bounds the group actually reached after scaling.
         this.rectangle = this.Group.GetBounds();
      }

      /// <summary>
      /// The rectangle moves in unscaled units, but the group receives the delta multiplied by the
      /// Layout scale. Example: a move of 5 at XScale 2 shifts the group by 10. Layout must be set.
      /// </summary>
      public override void MoveBy( float moveX, float moveY )
      {
         this.rectangle.X += moveX;
         this.rectangle.Y += moveY;
         Scale scale = this.Layout.Scale;
         double deltaX = (double)moveX * (double)scale.XScale;
         scale = this.Layout.Scale;
         double deltaY = (double)moveY * (double)scale.YScale;
         this.Group.ApplyViewLayout( (float)deltaX, (float)deltaY, this.Layout );
         this.UpdateRequired = true;
      }

      public override void Paint( System.Drawing.Graphics g, Scale scale, System.Drawing.Point p, bool fill )
      {
         // Converted to display units; the offset p is added to each handle position below.
         RectangleF rectangleF = new RectangleF( this.rectangle.X * scale.XScale, this.rectangle.Y * scale.YScale, this.rectangle.Width * scale.XScale, this.rectangle.Height * scale.YScale );
         // The four corner handles are always drawn; the dotted outline is drawn only when fill is
         // true.
         this.PaintSelectionPoint( g, new System.Drawing.PointF( rectangleF.Left + p.X, rectangleF.Top + p.Y) );
         this.PaintSelectionPoint( g, new System.Drawing.PointF( rectangleF.Right + p.X, rectangleF.Top + p.Y) );
         this.PaintSelectionPoint( g, new System.Drawing.PointF( rectangleF.Right + p.X, rectangleF.Bottom + p.Y) );
         this.PaintSelectionPoint( g, new System.Drawing.PointF( rectangleF.Left + p.X, rectangleF.Bottom + p.Y) );
         if ( fill )
         {
            WindowsFormsUtils.DrawDottedRectangle( g, WindowsFormsUtils.BluePen, rectangleF.Left + p.X, rectangleF.Top + p.Y, rectangleF.Width, rectangleF.Height );
         }
      }

      internal override void SetEditTypeByPoint( System.Drawing.Point p, Scale scale )
      {
         // The rectangle at the moment of the press becomes the baseline for the whole drag.
         this.OriginalScalingRectangle = this.Rectangle;
         this.SetEditTypeForRectangleByPoint( this.rectangle, p, scale );
      }

      public override bool HitTest( System.Drawing.Point p, Scale scale )
      {
         return this.CheckDragStateForRectangleByPoint( this.rectangle, p, scale );
      }

      /// <summary>
      /// Reads in the same order Write wrote: version, then rectangle.
      /// </summary>
      public void Read( ProjectReader reader )
      {
         reader.ReadVersion();
         this.rectangle = reader.ReadRectangleF();
      }

      public int Write( ProjectWriter writer )
      {
         writer.Write( GroupScalingRectangle.FILEVER );
         writer.Write( this.rectangle );
         return ResourceArrays.GetInt32Element( 85 );
      }

      /// <summary>
      /// Scales only this rectangle's position and size; the group is not touched.
      /// </summary>
      internal override void Scale( float xscale, float yscale )
      {
         float x = this.rectangle.X * xscale;
         float y = this.rectangle.Y * yscale;
         float width = this.rectangle.Width * xscale;
         float height = this.rectangle.Height * yscale;
         this.rectangle = new RectangleF( x, y, width, height );
         this.UpdateRequired = true;
      }

      /// <summary>
      /// Shallow copy: the clone shares Group and Layout, and editPoint and edit state are not
      /// copied.
      /// </summary>
      public override AbstractVectorElement Clone()
      {
         GroupScalingRectangle clone = new GroupScalingRectangle();
         clone.rectangle = this.rectangle;
         clone.Group = this.Group;
         clone.Layout = this.Layout;
         clone.OriginalScalingRectangle = this.OriginalScalingRectangle;
         return clone;
      }

      /// <summary>
      /// Comes from the group, not from the rectangle field, so it can differ from Rectangle while
      /// a shift preview is active.
      /// </summary>
      public override RectangleF GetBounds()
      {
         return this.Group.GetBounds();
      }
   }
}
