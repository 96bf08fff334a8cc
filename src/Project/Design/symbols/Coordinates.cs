using System;
using System.Collections.Generic;
using System.Drawing;
using EVRALIX.Xml;

namespace EVRALIX.Project.Design.symbols
{
    /// <summary>The points of a vector symbol, in drawing order.</summary>
    public class Coordinates : List<Point>
    {
        public Coordinates() { }

        public Coordinates(int capacity) : base(Math.Max(capacity, 0)) { }

        public void AddPoint(Point p) => Add(p);

        public Point GetPoint(int index) => this[index];

        public void SetPoint(int index, Point p) => this[index] = p;

        /// <summary>The point at index, or Point.Empty when index is outside the list.</summary>
        public Point GetItemSafe(int index) => index >= 0 && index < Count ? this[index] : Point.Empty;
    }

    internal static class csObjectSerializerHelper
    {
        public static byte[] ImgBase64ToByteArray(string text) => Convert.FromBase64String(text ?? string.Empty);

        public static Point CteatePointFromXML(MlReader reader, string name) => Point.Round(reader.ReadPoint(name));
    }

    internal static class ExceptionHandler
    {
        public static void HandleException(Exception e) => ExceptionHandling.HandleException(e);
    }
}
