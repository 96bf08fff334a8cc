using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Xml;
using EVRALIX.Draw;
using EVRALIX.Draw.Shapes;
using EVRALIX.Xml;
using Xunit;

namespace DesignViewer.Tests
{
    /// <summary>EMF parse and replay, the colour palette, annotation shapes (internal types, reached by reflection).</summary>
    public class DrawTests
    {
        static readonly Assembly App = typeof(Scale).Assembly;
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

        static object Get(object o, string name) => o.GetType().GetProperty(name, Any).GetValue(o);
        static object Static(string type, string member, params object[] args)
        {
            Type t = App.GetType(type, true);
            PropertyInfo p = t.GetProperty(member, Any);
            return p != null ? p.GetValue(null) : t.GetMethod(member, Any).Invoke(null, args);
        }

        static void Record(BinaryWriter w, int type, params int[] data)
        {
            w.Write(type); w.Write(8 + data.Length * 4);
            foreach (int d in data) w.Write(d);
        }

        /// <summary>Header (20 x 20 px, frame 20 mm), a red brush selected, a rectangle and EOF.</summary>
        static byte[] SmallEmf()
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            Record(w, 1, 0, 0, 19, 19, 0, 0, 2000, 2000, 0x464D4520, 0x10000, 0, 5, 2, 0, 0, 0, 100, 100, 100, 100);
            Record(w, 39, 1, 0, 0x0000FF, 0);            // EMR_CREATEBRUSHINDIRECT #1: solid, COLORREF red
            Record(w, 37, 1);                            // EMR_SELECTOBJECT #1
            Record(w, 43, 2, 2, 18, 18);                 // EMR_RECTANGLE
            Record(w, 14, 0, 16, 20);                    // EMR_EOF
            return ms.ToArray();
        }

        [Fact]
        public void EmfImageParsesRecordsAndDrawsThemToABitmap()
        {
            object emf = Activator.CreateInstance(App.GetType("EVRALIX.Draw.EMF.EMFImage", true), Any, null, new object[] { new MemoryStream(SmallEmf()) }, null);
            Assert.Equal(new SizeF(20f, 20f), (SizeF)Get(Get(emf, "Header"), "AdjustedSize"));
            Assert.Equal(3, ((System.Collections.ICollection)Get(emf, "Records")).Count);  // header, select, rectangle
            using (var bmp = new Bitmap(24, 24))
            using (var g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                emf.GetType().GetMethod("PlayRecords").Invoke(emf, new object[] { g });
                Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(10, 10).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), bmp.GetPixel(2, 10).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(21, 21).ToArgb());
                g.FillRectangle(Brushes.White, 0, 0, 2, 2); // the stock brush the image started with was not disposed
            }
        }

        [Fact]
        public void EmfLoadDropsRepeatedSelectsAndKeepsRecordsOfATruncatedStream()
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            byte[] small = SmallEmf();
            w.Write(small, 0, small.Length - 44);        // all but the rectangle and EOF
            Record(w, 37, 1);                            // the same brush selected again
            Record(w, 43, 2, 2, 18, 18);
            w.Write(14);                                 // EOF cut short
            object emf = Activator.CreateInstance(App.GetType("EVRALIX.Draw.EMF.EMFImage", true), Any, null, new object[] { new MemoryStream(ms.ToArray()) }, null);
            Assert.Equal(3, ((System.Collections.ICollection)Get(emf, "Records")).Count);
        }

        /// <summary>SmallEmf without its rectangle and EOF, the given records, then the rectangle and EOF, played on white.</summary>
        static Bitmap PlaySmallEmfWith(Action<BinaryWriter> records)
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            byte[] small = SmallEmf();
            w.Write(small, 0, small.Length - 44);
            records(w);
            Record(w, 43, 2, 2, 18, 18);
            Record(w, 14, 0, 16, 20);
            object emf = Activator.CreateInstance(App.GetType("EVRALIX.Draw.EMF.EMFImage", true), Any, null, new object[] { new MemoryStream(ms.ToArray()) }, null);
            var bmp = new Bitmap(24, 24);
            using (var g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                emf.GetType().GetMethod("PlayRecords").Invoke(emf, new object[] { g });
            }
            return bmp;
        }

        [Fact]
        public void EmfRectangleOutlineTakesTheSelectedPenColour()
        {
            // Pen #3 becomes table entry 1 and handle #1 is then reused, which must not take over pen #3's select.
            using (Bitmap bmp = PlaySmallEmfWith(w =>
            {
                Record(w, 38, 3, 0, 1, 0, 0x00FF00);     // EMR_CREATEPEN #3: solid, width 1, COLORREF green
                Record(w, 40, 1);                        // EMR_DELETEOBJECT #1 (the red brush stays selected)
                Record(w, 39, 1, 0, 0xFF0000, 0);        // EMR_CREATEBRUSHINDIRECT #1: solid blue
                Record(w, 37, 3);                        // EMR_SELECTOBJECT #3
            }))
            {
                Assert.Equal(Color.Lime.ToArgb(), bmp.GetPixel(2, 10).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(10, 10).ToArgb());
            }
        }

        [Fact]
        public void EmfClipRegionLimitsLaterDrawing()
        {
            // EMR_EXTSELECTCLIPRGN, RGN_COPY, with one rectangle (0,0)-(10,24) in its RGNDATA.
            using (Bitmap bmp = PlaySmallEmfWith(w => Record(w, 75, 48, 5, 32, 1, 1, 16, 0, 0, 10, 24, 0, 0, 10, 24)))
            {
                Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(6, 10).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(14, 10).ToArgb());
            }
        }

        [Fact]
        public void ExtendedLogFontCountsEveryByteItReads()
        {
            // LOGFONT (92 bytes: height 12, weight 400, face "Arial") and the full name, style and script of LOGFONTEX.
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write(12); w.Write(0); w.Write(0); w.Write(0); w.Write(400); w.Write(new byte[8]);
            w.Write(System.Text.Encoding.Unicode.GetBytes("Arial".PadRight(32, '\0')));
            w.Write(System.Text.Encoding.Unicode.GetBytes("Arial Bold".PadRight(64, '\0')));
            w.Write(System.Text.Encoding.Unicode.GetBytes("Bold".PadRight(32, '\0')));
            w.Write(System.Text.Encoding.Unicode.GetBytes("Western".PadRight(32, '\0')));
            ms.Position = 0;
            object reader = Activator.CreateInstance(App.GetType("EVRALIX.Draw.EMF.EMFReader", true), Any, null, new object[] { ms, null }, null);
            object font = Activator.CreateInstance(App.GetType("EVRALIX.Draw.EMF.GDI.BitmapRecords.LogFontEx", true), Any, null, new[] { reader }, null);
            Assert.Equal(new object[] { "Arial Bold", "Bold", "Western" }, new[] { Get(font, "FullName"), Get(font, "Style"), Get(font, "Script") });
            Assert.Equal(348L, ms.Position);
            Assert.Equal(348, Get(font, "size"));
        }

        [Fact]
        public void PaletteGivesStateColoursAndParsesNamesAndRgbText()
        {
            Type colors = App.GetType("EVRALIX.Draw.Colors", true);
            Func<string, Color> toColor = n => (Color)Static("EVRALIX.Draw.ColorsExtensions", "ToColor", Enum.Parse(colors, n));
            Assert.Equal(toColor("Good"), (Color)Static("EVRALIX.Draw.DefaultColors", "Good"));
            Assert.NotEqual(((Color)Static("EVRALIX.Draw.DefaultColors", "Good")).ToArgb(), ((Color)Static("EVRALIX.Draw.DefaultColors", "PrimarySuspect")).ToArgb());
            Assert.Equal(Color.FromArgb(0xCC, 0x77, 0x22), (Color)Static("EVRALIX.Draw.ColorsExtensions", "ParseColor", "Ochre"));
            Assert.Equal("Gold", Static("EVRALIX.Draw.ColorsExtensions", "GetColorName", toColor("Gold")));
            Assert.Equal("1-2-3", Static("EVRALIX.Draw.ColorsExtensions", "GetColorName", Color.FromArgb(1, 2, 3)));
            Assert.Equal(Color.FromArgb(1, 2, 3), (Color)Static("EVRALIX.Draw.ColorsExtensions", "ParseColor", "1-2-3"));
        }

        static MlReader Xml(string xml) => new MlReader(XmlReader.Create(new StringReader(xml), new XmlReaderSettings { IgnoreWhitespace = true }));

        [Fact]
        public void ColoursAsTheWritersLeaveThemReadBackThroughMlReader()
        {
            Func<Color, string> name = c => (string)Static("EVRALIX.Draw.ColorsExtensions", "GetColorName", c);
            Color gold = (Color)Static("EVRALIX.Draw.DefaultColors", "MouseInside");
            string xml = "<C><A>" + Color.Red.ToArgb() + "</A><B>" + name(gold) + "</B><D>" + name(Color.FromArgb(1, 2, 3)) + "</D></C>";
            var read = new System.Collections.Generic.List<Color>();
            Xml(xml).ReadClassDataWithCallBack((r, n) => { read.Add(r.ReadColor(n)); return true; }, "C", null);
            Assert.Equal(new[] { Color.Red.ToArgb(), gold.ToArgb(), Color.FromArgb(1, 2, 3).ToArgb() }, read.ConvertAll(c => c.ToArgb()));
        }

        /// <summary>The shape of the given class read from XML (red solid fill, no outline) and drawn on white at the given zoom.</summary>
        static Bitmap DrawShape(string type, string size, ShapeType expected, float zoom, bool selected = false)
        {
            string xml = "<_" + type + "><Size " + size + " /><Orientation><Rotation>0</Rotation></Orientation><Outline><Visible>false</Visible></Outline>"
                + "<Fill><ShapeInteriorFill>true</ShapeInteriorFill><ShapeInteriorFillType>Solid</ShapeInteriorFillType>"
                + "<ShapeInteriorFillColor>" + Color.Red.ToArgb() + "</ShapeInteriorFillColor></Fill></_" + type + ">";
            MethodInfo read = typeof(MlReader).GetMethod("ReadClassData", new[] { typeof(string) }).MakeGenericMethod(App.GetType("EVRALIX.Draw.Shapes." + type, true));
            var shape = (Shape)read.Invoke(Xml(xml), new object[] { "_" + type });
            Assert.Equal(expected, shape.ShapeType);
            shape.IsSelected = selected;
            var bmp = new Bitmap(80, 40);
            using (var g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                shape.Draw(g, zoom);
            }
            return bmp;
        }

        [Fact]
        public void AnnotationShapesReadFromXmlAreDrawnWithinTheirBounds()
        {
            using (Bitmap rect = DrawShape("ShapeRectangle", "X=\"5\" Y=\"5\" Width=\"10\" Height=\"5\"", ShapeType.Rectangle, 2f))
            {
                Assert.Equal(Color.Red.ToArgb(), rect.GetPixel(20, 15).ToArgb());
                Assert.Equal(Color.White.ToArgb(), rect.GetPixel(5, 5).ToArgb());
                Assert.Equal(Color.White.ToArgb(), rect.GetPixel(35, 15).ToArgb());
            }
            using (Bitmap hex = DrawShape("ShapeHexagon", "X=\"0\" Y=\"0\" Width=\"35\" Height=\"20\"", ShapeType.Hexagon, 1f))
            {
                Assert.Equal(Color.Red.ToArgb(), hex.GetPixel(17, 10).ToArgb());
                Assert.Equal(Color.White.ToArgb(), hex.GetPixel(1, 1).ToArgb());
                Assert.Equal(Color.White.ToArgb(), hex.GetPixel(50, 5).ToArgb());
            }
        }

        [Fact]
        public void ASelectedShapeIsDrawnWithItsCornerHandles()
        {
            using (Bitmap hex = DrawShape("ShapeHexagon", "X=\"0\" Y=\"0\" Width=\"35\" Height=\"20\"", ShapeType.Hexagon, 1f, true))
            {
                Assert.Equal(Color.Red.ToArgb(), hex.GetPixel(17, 10).ToArgb());
                Assert.Equal(Color.FromArgb(246, 130, 206).ToArgb(), hex.GetPixel(1, 1).ToArgb());
            }
        }

        /// <summary>An image layout with no image file behind it.</summary>
        sealed class ImagelessLayout : EVRALIX.Project.Layout.ImageViewLayout
        {
            public ImagelessLayout(object canvas)
                : base(null, null, null, new EVRALIX.Project.Views.ViewDetails(), (EVRALIX.Project.Layout.IViewCanvas)canvas, EVRALIX.Project.Design.DesignViewMode.DesignView) { }
            protected override void InitializeImageView() { }
        }

        [Fact]
        public void CanvasTurnsARotatableLayoutTheWayItIsAsked()
        {
            Type type = App.GetType("EVRALIX.Project.Viewers.ViewCanvas", true);
            using (var canvas = (System.Windows.Forms.Control)Activator.CreateInstance(type, true))
            {
                var layout = new ImagelessLayout(canvas);
                type.GetProperty("ViewLayout").SetValue(canvas, layout);
                type.GetMethod("RotateClockwise").Invoke(canvas, null);
                Assert.Equal(EVRALIX.Project.Layout.Rotation.Rotate90, layout.Rotation);
                type.GetMethod("RotateCounterClockwise").Invoke(canvas, null);
                type.GetMethod("RotateCounterClockwise").Invoke(canvas, null);
                Assert.Equal(EVRALIX.Project.Layout.Rotation.Rotate270, layout.Rotation);
            }
        }

        [Fact]
        public void CanvasKeepsAPointInTheLeftHalfOfTheViewWhereItIs()
        {
            Type type = App.GetType("EVRALIX.Project.Viewers.ViewCanvas", true);
            using (var canvas = (System.Windows.Forms.Control)Activator.CreateInstance(type, true))
            {
                canvas.Size = new Size(400, 200);
                var layout = new ImagelessLayout(canvas) { Image = new Bitmap(300, 150) };
                type.GetProperty("ViewLayout").SetValue(canvas, layout);
                var inside = new Point(layout.ActualMargin.Left + 10, layout.ActualMargin.Top + 10);
                Assert.Equal(inside, type.GetMethod("GetImagePoint", Any).Invoke(canvas, new object[] { inside }));
                Assert.Equal(new Point(layout.ActualMargin.Left, inside.Y), type.GetMethod("GetImagePoint", Any).Invoke(canvas, new object[] { new Point(0, inside.Y) }));
            }
        }
    }
}
