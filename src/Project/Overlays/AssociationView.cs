/*
 * Keeps a list of overlay vectors and usage records, and a cached Region used for hit tests and
 * grip painting. The Region is built from the vectors' paths and hotspot bounds. It is rebuilt
 * when the layout's zoom or rotation differs from the values BuildPath last recorded. A vector's
 * state change reaches UpdateRequired through the handler that AddVector subscribes, and
 * StateChanged is raised only when that flag actually changes. XML import adds vectors and usages
 * by node name, and post-processing adds a default usage when none were read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;
using EVRALIX.Draw;
using EVRALIX.Project.Layout;
using EVRALIX.Project.Overlays.VectorElements;
using EVRALIX.Xml;
using Telerik.WinControls;

namespace EVRALIX.Project.Overlays
{
	/// <summary>
	/// Summary description for AssociationView.
	/// </summary>
	public sealed class AssociationView : IXmlReader, IXmlReaderPostProcessing
	{

		/// <summary>
		/// Backing delegate for StateChanged, written only through the compare-exchange loops in
		/// the event accessors.
		/// </summary>
		private EventHandler UpdateStateChanged;
		private List<OverlayVector> vectors;
		private bool updateRequired;
		/// <summary>
		/// Set only by BuildPath. Paint, PaintSelected and ContainsPoint compare them with the
		/// layout to decide whether the Region is stale. They start at 0 and the default Rotation.
		/// </summary>
		private double lastZoom;
		private Rotation lastRotation;

		#region Public Events

		/// <summary>
		/// Each accessor retries Combine or Remove until CompareExchange finds the field unchanged,
		/// so two threads subscribing at once cannot overwrite each other's handler.
		/// </summary>
		public event EventHandler StateChanged
		{
			add
			{
				EventHandler currentHandler = this.UpdateStateChanged;
				EventHandler oldHandler;
				do
				{
					oldHandler = currentHandler;
                    EventHandler newHandler = (EventHandler)System.Delegate.Combine(oldHandler, value);
					currentHandler = System.Threading.Interlocked.CompareExchange(ref this.UpdateStateChanged, newHandler, oldHandler);
				}
				while (currentHandler != oldHandler);
			}
			remove
			{
				EventHandler currentHandler = this.UpdateStateChanged;
				EventHandler oldHandler;
				do
				{
					oldHandler = currentHandler;
                    EventHandler newHandler = (EventHandler)System.Delegate.Remove(oldHandler, value);
					currentHandler = System.Threading.Interlocked.CompareExchange(ref this.UpdateStateChanged, newHandler, oldHandler);
				}
				while (currentHandler != oldHandler);
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Raises the UpdateStateChanged event
		/// </summary>
		private void OnUpdateStateChanged(EventArgs e)
		{
			// Raises the event with this view as sender, when at least one handler is attached.
			if (UpdateStateChanged != null)
			{
				UpdateStateChanged(this, e);
			}
		}
		#endregion

		#region Public Properties

		public List<OverlayVector> Vectors
		{
			get
			{
				return vectors;
			}
		}

		public List<Usage> Usages { get; set; }

		public Region Region { get; set; }

		/// <summary>
		/// Raises StateChanged only on a real change, so setting true twice in a row raises it
		/// once.
		/// </summary>
		public bool UpdateRequired
		{
			get
			{
				return updateRequired;
			}
			set
			{
				if (updateRequired != value)
				{
					updateRequired = value;
					OnUpdateStateChanged(EventArgs.Empty);
				}
			}
		}

		public void RefreshVectors()
		{
			// Writes the field directly, so clearing the flag here raises no StateChanged.
			this.updateRequired = false;
			for (int i = this.vectors.Count - 1; i >= 0; i--)
			{
				this.vectors[i].RefreshElements();
			}
		}

		/// <summary>
		/// Vectors are added with useEvent false, so the copy starts with UpdateRequired false.
		/// Each cloned vector is subscribed to the copy's handler. lastZoom and lastRotation are
		/// not copied, so the copy's Region is rebuilt at its first paint unless the layout zoom is
		/// 0.
		/// </summary>
		public AssociationView Clone()
		{
			AssociationView v = new AssociationView();
			foreach (OverlayVector vector in this.vectors)
			{
				v.AddVector(vector.Clone(), false);
			}
			foreach (Usage u in this.Usages) v.Usages.Add(u.Clone());
			if (this.Region != null) v.Region = this.Region.Clone();
			return v;
		}

		/// <summary>
		/// Set at the end of Paint and PaintSelected. While true, those methods skip redrawing the
		/// vectors in their mouse-inside branch.
		/// </summary>
		internal bool Painted { get; set; }

		#endregion

		#region Constructors

		public AssociationView()
		{
			this.Initialize();
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Replaces both lists with empty ones; the constructor relies on this so that Vectors and
		/// Usages are never null afterwards.
		/// </summary>
		public void Initialize()
		{
			this.vectors = new List<OverlayVector>();
            this.Usages = new List<Usage>();
		}

		/// <summary>
		/// Returns true at the first usage containing any requested kind and identifier pair. It
		/// returns false when either list is empty.
		/// </summary>
		public bool MatchesUsages(List<UsageStruct> us)
		{
			UsageStruct u;
			for (int i = us.Count - 1; i >= 0; i--)
			{
				u = us[i];
				for (int j = Usages.Count - 1; j >= 0; j--)
					if (Usages[j].ContainsId(u.Kind, u.Identifier)) return true;
			}
			return false;
		}

		/// <summary>
		/// Draws each vector in list order; the two methods below differ only in which vector draw
		/// call they make.
		/// </summary>
		public void ApplyLayout(ImageViewLayout iv)
		{
			for (int i = 0; i < this.vectors.Count; i++)
			{
				this.vectors[i].Draw(iv);
			}
		}

		public void ApplyLayoutBounds(ImageViewLayout iv)
		{
			for (int i = 0; i < this.vectors.Count; i++)
			{
				this.vectors[i].DrawTransformed(iv);
			}
		}

		public void ApplyLayoutOffset(ImageViewLayout iv)
		{
			for (int i = 0; i < this.vectors.Count; i++)
			{
				this.vectors[i].DrawPathOutline(iv);
			}
		}

		/// <summary>
		/// Stops at the first vector whose HitTest reports a hit. p is passed by reference, so that
		/// vector may change it for the caller.
		/// </summary>
		public bool TryDragVector(ref Point p, Rotation r, Point p2)
		{
			for (int i = 0; i < this.vectors.Count; i++)
			{
				if (this.vectors[i].HitTest(ref p, r, p2)) return true;
			}
			return false;
		}

		/// <summary>
		/// Uses only the first vector's path, so at least one vector is required; the callers in
		/// this class check Count first. Other rotation values leave the matrix unrotated. The
		/// translation is appended, so it is applied after the rotation.
		/// </summary>
		public GraphicsPath BuildPath(ImageViewLayout iv)
		{
			Scale scale = iv.Scale;
			GraphicsPath combinedPath = (GraphicsPath)this.vectors[0].Path.Clone();
			Matrix m = new Matrix();
			Rotation rotation = iv.Rotation;
			switch (rotation)
			{
				case Rotation.Degrees_90:
					m.RotateAt(90, new PointF(400, 400), MatrixOrder.Prepend);
					break;
				case Rotation.Degrees_180:
					m.RotateAt(180, new PointF(400, 400), MatrixOrder.Prepend);
					break;
				case Rotation.Degrees_270:
					m.RotateAt(270, new PointF(400, 400), MatrixOrder.Prepend);
					break;
			}
			m.Translate(scale.XScale, scale.YScale, MatrixOrder.Append);
			combinedPath.Transform(m);
			// Recording these lets later paints and hit tests reuse the Region until the layout
			// zoom or rotation changes.
			lastZoom = iv.Zoom;
			lastRotation = iv.Rotation;
			return combinedPath;
		}

		public void Paint(ImageViewLayout il, bool modifying)
		{
			if (il == null) return;
			Point scrpos, pt;
			int x;
			int y;
			int right;
			int bottom;
			RectangleF pRect;
			Rectangle sqRect;
			float zoom = (float)il.Zoom;
			// With no vectors an empty Region is used, because BuildPath would index vectors[0].
			if (lastZoom != il.Zoom || lastRotation != il.Rotation || Region == null)
			{
				if (vectors.Count > 0)
				{
					UpdateRegion(il);
				}
				else
				{
					Region = new Region();
				}
			}
			var g = il.Graphics;
			// The mask keeps only the RGB bits, so a fill matching the mouse-inside color matches
			// whatever its alpha. The vectors are drawn with a fully transparent fill and zero
			// transparency, and then the layout's own fill and transparency are restored.
			if ((il.FillColor.ToArgb() & 0xffffff) == (DefaultColors.MouseInside.ToArgb() & 0xffffff))
			{
				Color lc = il.FillColor;
				int lt = il.Transparency;
				il.FillColor = Color.FromArgb(0, EVRALIX.Draw.ColorsExtensions.ToColor(EVRALIX.Draw.Colors.Blue));
				il.Transparency = 0;
				if (!this.Painted)
					foreach (var v in vectors)
						v.Draw(il);
				il.FillColor = lc;
				il.Transparency = lt;
			}
			pRect = Region.GetBounds(g);
			int cs = 4;
			sqRect = new Rectangle();
			scrpos = il.ScrollPosition;
			pt = il.TopLeft;
			// Maps region bounds to the screen by subtracting the zoomed scroll offset and adding
			// the layout's top-left. For example, Left 100, scroll X 20, zoom 2 and TopLeft X 10
			// give x = 100 - 40 + 10 = 70. Width and height are added without further scaling.
			x = (int)(pRect.Left - scrpos.X * zoom + pt.X);
			y = (int)(pRect.Top - scrpos.Y * zoom + pt.Y);
			right = x + (int)pRect.Width;
			bottom = y + (int)pRect.Height;
			Color bcolor = modifying ? DefaultColors.AssemblyGrip : DefaultColors.ComponentGrip;
			SolidBrush brush = new SolidBrush(bcolor);
			try
			{
				// One grip per corner of the bounds, built from coordinates cs pixels either side
				// of the corner point.
				sqRect = EVRALIX.Draw.RectangleExtensions.ToRectangle(x - cs, y - cs, x + cs, y + cs);
				g.FillRectangle(brush, sqRect);//(top,left)
				g.DrawRectangle(Pens.Black, sqRect);
				sqRect = EVRALIX.Draw.RectangleExtensions.ToRectangle(x - cs, bottom - cs, x + cs, bottom + cs);
				g.FillRectangle(brush, sqRect);//(bottom,left)
				g.DrawRectangle(Pens.Black, sqRect);
				sqRect = EVRALIX.Draw.RectangleExtensions.ToRectangle(right - cs, y - cs, right + cs, y + cs);
				g.FillRectangle(brush, sqRect);//(top, right)
				g.DrawRectangle(Pens.Black, sqRect);
				sqRect = EVRALIX.Draw.RectangleExtensions.ToRectangle(right - cs, bottom - cs, right + cs, bottom + cs);
				g.FillRectangle(brush, sqRect);//(bottom,right)
				g.DrawRectangle(Pens.Black, sqRect);
			}
			finally
			{
				// The finally block disposes the brush even if a draw call throws.
				brush?.Dispose();
			}
			Painted = true;
		}

		/// <summary>
		/// Repeats Paint's region and grip logic but also draws a dotted outline of the bounds, and
		/// outlines the grips in green-yellow rather than black. Unlike Paint, it has no null check
		/// on the layout.
		/// </summary>
		public void PaintSelected(ImageViewLayout il, bool modifying)
		{
			RectangleF pRect;
			Point scrpos, pt;
			Rectangle sqRect;
			float zoom;
			int x;
			int y;
			int right;
			int bottom;
			zoom = (float)il.Zoom;
			if (lastZoom != il.Zoom || lastRotation != il.Rotation || Region == null)
				if (vectors.Count > 0)
					UpdateRegion(il);
				else
					Region = new Region();
			Graphics g = il.Graphics;
			if ((il.FillColor.ToArgb() & 0xffffff) == (DefaultColors.MouseInside.ToArgb() & 0xffffff))
			{
				Color lc = il.FillColor;
				int lt = il.Transparency;
				il.FillColor = Color.FromArgb(0, EVRALIX.Draw.ColorsExtensions.ToColor(EVRALIX.Draw.Colors.Blue));
				il.Transparency = 0;
				if (!this.Painted)
					foreach (var v in vectors)
						v.Draw(il);
				il.FillColor = lc;
				il.Transparency = lt;
			}
			pRect = Region.GetBounds(g);
			int cs = 4;
			sqRect = new Rectangle();
			scrpos = il.ScrollPosition;
			pt = il.TopLeft;
			x = (int)(pRect.Left - scrpos.X * zoom + pt.X);
			y = (int)(pRect.Top - scrpos.Y * zoom + pt.Y);
			right = x + (int)pRect.Width;
			bottom = y + (int)pRect.Height;
			// The using blocks dispose the pens and brush when drawing ends or throws.
			using (var penSelected = new Pen(Color.Black, 1f))
			{
				penSelected.DashStyle = DashStyle.Dot;
				g.DrawRectangle(penSelected, x, y, pRect.Width, pRect.Height);
			}
			Color bcolor = modifying ? DefaultColors.AssemblyGrip : DefaultColors.ComponentGrip;
			using (Pen linePen = new Pen(Color.GreenYellow))
			using (SolidBrush brush = new SolidBrush(bcolor))
			{
				sqRect = EVRALIX.Draw.RectangleExtensions.ToRectangle(x - cs, y - cs, x + cs, y + cs);
				g.FillRectangle(brush, sqRect);//(top,left)
				g.DrawRectangle(linePen, sqRect);
				sqRect = EVRALIX.Draw.RectangleExtensions.ToRectangle(x - cs, bottom - cs, x + cs, bottom + cs);
				g.FillRectangle(brush, sqRect);//(bottom,left)
				g.DrawRectangle(linePen, sqRect);
				sqRect = EVRALIX.Draw.RectangleExtensions.ToRectangle(right - cs, y - cs, right + cs, y + cs);
				g.FillRectangle(brush, sqRect);//(top,right)
				g.DrawRectangle(linePen, sqRect);
				sqRect = EVRALIX.Draw.RectangleExtensions.ToRectangle(right - cs, bottom - cs, right + cs, bottom + cs);
				g.FillRectangle(brush, sqRect);//(bottom,right)
				g.DrawRectangle(linePen, sqRect);
			}
			Painted = true;
		}

		public override string ToString()
		{
			return "vecs" + this.Vectors.Count;
		}
		#endregion Public Methods

		#region IXmlReader Members

		public bool ContainsPoint(ImageViewLayout iv, Point p)
		{
			// Unlike Paint, a null Region does not trigger a rebuild here. When the Region is
			// stale and there are no vectors, the method returns false without touching it.
			if (this.lastZoom != iv.Zoom || this.lastRotation != iv.Rotation)
			{
				if (vectors.Count > 0)
					UpdateRegion(iv);
				else
					return false;
			}
			return this.Region.IsVisible(p);
		}

		public bool HitTestPoint(PointF p)
		{
			// Tests against whatever Region is cached, with no staleness check.
			return this.Region.IsVisible(p);
		}

		/// <summary>
		/// The first vector contributes its transformed path and later vectors their raw paths,
		/// each plus its hotspot bounds. The scan of each element list runs from the end and skips
		/// elements that are not hotspots.
		/// </summary>
		public void UpdateRegion(ImageViewLayout il)
		{
			// BuildPath records the current zoom and rotation as a side effect.
			Region = new Region(this.BuildPath(il));
			var vector = this.Vectors[0];
			for (int j = vector.VectorElements.Count - 1; j >= 0; --j)
			{
				OverlayHotspot hs = vector.VectorElements[j] as OverlayHotspot;
				if (hs == null)
					continue;
				Region.Union(hs.ComputeInverseViewBounds(il));
			}
			// Stops at index 1 because the first vector was handled above with its transformed
			// path.
			for (int i = this.Vectors.Count - 1; i >= 1; i--)
			{
				vector = this.Vectors[i];
				Region.Union(vector.Path);
				for (int j = vector.VectorElements.Count - 1; j >= 0; --j)
				{
					OverlayHotspot v = vector.VectorElements[j] as OverlayHotspot;
					if (v == null)
						continue;
					RectangleF spotRect = v.ComputeInverseViewBounds(il);
					Region.Union(spotRect);
				}
			}
		}

		bool EVRALIX.Xml.IXmlReader.Import(MlReader reader, string NodeName)
		{
			// Node names are compared exactly and case-sensitively. The method returns false for
			// any other name.
			if (NodeName == "vector")
				this.AddVector(reader.ReadClassData<OverlayVector>(NodeName), false);
			else if (NodeName == "usagesequence")
				this.Usages.Add(reader.ReadClassData<Usage>(NodeName));
			else
				return false;
			return true;
		}

		/// <summary>
		/// Every added vector is subscribed, so any change it reports sets UpdateRequired. Import
		/// and Clone pass false to leave the flag alone.
		/// </summary>
		public void AddVector(OverlayVector v, bool useEvent)
		{
			this.vectors.Add(v);
			v.StateChanged += new System.EventHandler(vector_UpdateStateChanged);
			if (useEvent) this.UpdateRequired = true;
		}

		public void RemoveVector(OverlayVector v)
		{
			// Removal works with a fresh delegate because delegates compare equal by target and
			// method. UpdateRequired is set even if the vector was not in the list.
			v.StateChanged -= new System.EventHandler(vector_UpdateStateChanged);
			this.vectors.Remove(v);
			this.UpdateRequired = true;
		}

		private void vector_UpdateStateChanged(object sender, EventArgs e)
		{
			this.UpdateRequired = true;
		}

		#region IXmlReaderPostProcessing Members

		void EVRALIX.Xml.IXmlReaderPostProcessing.ReaderPostProcessing(MlReader reader)
		{
			// Ensures a loaded view has at least one usage, of type None with identifier 0.
			if(Usages.Count == 0)
				Usages.Add(new Usage(UsageType.None, 0));
		}

		#endregion
		#region XML IO

		/// <summary>
		/// Writes every vector, then every usage, inside one AssociationView element; Import
		/// dispatches on node name, not position.
		/// </summary>
		public void WriteXml(XmlWriter writer)
		{
			int vectorCnt, usageCount;

			// Vectors
			EVRALIXXmlNode.WriteStartElement(writer, "AssociationView");
			vectorCnt = this.vectors.Count;
			for (int i = 0; i < vectorCnt; i++)
			{
				this.vectors[i].WriteXml(writer);
			}

			usageCount = this.Usages.Count;
			for (int k = 0; k < usageCount; k++)
				this.Usages[k].WriteXml(writer);
			EVRALIXXmlNode.WriteEndElement(writer);
		}
		#endregion
		#endregion

		#region Get Editable Vector

		/// <summary>
		/// Compares each entry with ==, stopping at the first match.
		/// </summary>
		public bool ContainsVector(OverlayVector v)
		{
			int count = this.vectors.Count;
			for (int i = 0; i < count; i++)
			{
				if (this.vectors[i] == v)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Applies the same factors to every vector, last to first.
		/// </summary>
		internal void Scale(float scale, float yscale)
		{
			int count = this.vectors.Count;
			for (int i = count - 1; i >= 0; i--)
			{
				this.vectors[i].ScaleAll(scale, yscale);
			}
		}

		internal void GroupDragScale(PointF scalePoint, float scale, float yscale, float dragx, float dragy)
		{
			int count = vectors.Count;
			for (int i = count - 1; i >= 0; i--)
			{

				this.vectors[i].GroupDrag(scalePoint, scale, yscale, dragx, dragy);
			}
		}

		/// <summary>
		/// Gives every vector the same scale point, factors and drag offsets, marks it as scaling
		/// and rebuilds its path. ClearEditState then marks each path valid.
		/// </summary>
		internal void TempGroupDragScale(PointF scalePoint, float xscale, float yscale, float dragx, float dragy)
		{
			foreach (OverlayVector v in this.Vectors)
			{
				v.ScalePoint = scalePoint;
				v.XScale = xscale;
				v.YScale = yscale;
				v.xdrag = dragx;
				v.ydrag = dragy;
				v.IsScaling = true;
				v.UpdatePath();
			}
		}

		public void ClearEditState()
		{
			foreach (OverlayVector v in this.Vectors)
			{
				v.MarkPathValid();
			}
		}

		public bool IsEditing
		{
			get
			{
				foreach (OverlayVector v in this.Vectors)
					if (v.IsEditing) return true;
				return false;
			}
		}

		public bool IsEditingOrCreating
		{
			get
			{
				foreach (OverlayVector v in this.Vectors)
					if (v.IsEditingOrCreating) return true;
				return false;
			}
		}

		#endregion

		#region GetEditableVertex

		public AbstractVectorElement FindEditableElement(Point p, ImageViewLayout iv)
		{
			AbstractVectorElement vertex = null;
			foreach (OverlayVector vector in Vectors)
			{
				if ((vertex = vector.GetEditableElement(p, iv)) != null)
				{
					return vertex;
				}
			}
			return null;
		}
		#endregion

		#region Layouting
		/// <summary>
		/// The Region is rebuilt after each vector is rescaled, so it is rebuilt once per vector.
		/// </summary>
		public void ApplyZoom(float p_dx, float p_dy, ImageViewLayout p_il)
		{

			foreach (OverlayVector v in Vectors)
			{

				v.ScaleElements(p_dx, p_dy, p_il.Scale);
				v.UpdatePath();
				this.UpdateRegion(p_il);
			}
		}
		/// <summary>
		/// Takes the union of the vector bounds. For example, (10,10,20,20) and (50,5,10,10) give a
		/// minimum of (10,5) and a maximum of (60,30), so the result is (10,5,50,25).
		/// </summary>
		public RectangleF GetBounds()
		{
			float minX = float.MaxValue;
			float minY = float.MaxValue;
			float maxX = 0.0f;
			float maxY = 0.0f;
			RectangleF rect;

			foreach (OverlayVector v in this.vectors)
			{
				rect = v.GetBounds();
				if (rect.Left < minX)
					minX = rect.Left;
				if (rect.Right > maxX)
					maxX = rect.Right;
				if (rect.Top < minY)
					minY = rect.Top;
				if (rect.Bottom > maxY)
					maxY = rect.Bottom;
			}
			// An empty vector list leaves minX at MaxValue, so an empty rectangle is returned.
			if (minX == float.MaxValue || maxX == 0.0f)
				return new RectangleF();
			if (minY == float.MaxValue || maxY == 0.0f)
				return new RectangleF();
			return new RectangleF(minX, minY, maxX - minX, maxY - minY);
		}
		#endregion
	}
}
