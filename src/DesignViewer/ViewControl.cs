using System.Drawing;
using System.Windows.Forms;
using EVRALIX.Project.Design;
using EVRALIX.Project.Layout;
using EVRALIX.Project.Viewers;
using EVRALIX.Project.Views;

namespace DesignViewer
{
    /// <summary>
    /// One design view of the controller's design: a canvas that draws the view's layout in the
    /// session's view mode, and the scroll position the canvas reads.
    /// </summary>
    public class ViewControl : UserControl, IViewControl
    {
        private readonly ViewCanvas canvas = new ViewCanvas { Dock = DockStyle.Fill };
        private Point scrollPosition;

        public ViewControl(DesignViewerController controller, HierData designView)
        {
            this.canvas.ViewControl = this;
            this.Controls.Add(this.canvas);
            this.ViewLayout = new DesignViewLayout(controller.Design, controller.Diagnostic, controller.Session, new ViewDetails(designView), this.canvas, controller.Session.ViewMode);
        }

        public ViewLayout ViewLayout
        {
            get { return this.canvas.ViewLayout; }
            set { this.canvas.ViewLayout = value; }
        }

        public Point ScrollPosition
        {
            get { return this.scrollPosition; }
            set
            {
                this.scrollPosition = value;
                this.canvas.Invalidate();
            }
        }

        public int ScrollBarWidth => SystemInformation.VerticalScrollBarWidth;
    }
}
