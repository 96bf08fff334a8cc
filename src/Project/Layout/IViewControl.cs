/*
 * Contract pairing a settable ViewLayout and scroll position with a read-only scrollbar width.
 */
using System.Drawing;

namespace EVRALIX.Project.Layout
{
    public interface IViewControl
    {
        ViewLayout ViewLayout { get; set; }

        Point ScrollPosition { get; set; }

        int ScrollBarWidth { get; }
    }
}
