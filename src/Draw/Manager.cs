using System.Drawing;

namespace EVRALIX.Draw
{
    /// <summary>Drawing tools handed out to callers, who dispose them.</summary>
    internal static class Manager
    {
        public static Pen GetPen() => new Pen(Color.Black);
    }
}
