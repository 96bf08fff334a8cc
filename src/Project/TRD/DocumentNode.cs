/*
 * Holds a font name, point size and FontStyle as a plain settable record.
 */
using System.Drawing;

namespace EVRALIX.Project.TRD
{
    class DocumentNode
    {
        public string FontName { get; set; }
        public float FontSize { get; set; }
        public FontStyle FontStyle { get; set; }
    }
}
