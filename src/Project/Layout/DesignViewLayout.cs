/*
 * Shows a HierData taken from the supplied view details as a design view layout. Both constructors
 * pick up that HierData and subscribe to its RefreshRequested event, which is passed on as a
 * view-changed notification. Dispose removes that subscription. ViewOffset and ViewSize are
 * derived from the HierData's Bounds and are empty when nothing is shown. Redraw lends the
 * caller's Graphics to the layout only while HierData.PaintBackground runs.
 */
#region Using Directives

using System;
using System.Drawing;

using EVRALIX.Workbench.Session;
using EVRALIX.Workbench;

using EVRALIX.Draw;
using EVRALIX.Project.Design;
using EVRALIX.Project.Views;
using EVRALIX.Project.Viewers;

#endregion

namespace EVRALIX.Project.Layout
{
    public class DesignViewLayout: ViewLayout
    {
        #region Fields

        HierData hierData = null;

        #endregion

        #region Constructors

        public DesignViewLayout(ProjectData ent, EVRALIX.Workbench.WorkbenchDiagnostic diag,
            WorkbenchSession session, ViewDetails viewdetails,
            IViewCanvas canv, DesignViewMode mode): base(ent, diag, session, canv, mode)
        {
            view = viewdetails;
            // The "as" cast gives null when the view holds something other than HierData; the
            // layout then subscribes to nothing, Redraw draws nothing and the offset and size stay
            // empty.
            hierData = view.View as HierData;
            if (hierData != null)
                hierData.RefreshRequested += new EventHandler(hierData_RefreshRequired);
            // Runs after the view fields are assigned, in both constructors.
            Initialize();
        }

        public DesignViewLayout(ProjectData ent, EVRALIX.Workbench.WorkbenchDiagnostic diag,
            WorkbenchSession session, ViewDetails viewdetails,
            Size size, DesignViewMode mode) : base(ent, diag, session, size, mode)
        {
            view = viewdetails;
            hierData = view.View as HierData;
            if (hierData != null)
                hierData.RefreshRequested += new EventHandler(hierData_RefreshRequired);
            Initialize();
        }

        void hierData_RefreshRequired(object sender, EventArgs e)
        {
            // Forwards the data's refresh as a general view change with empty arguments.
            OnViewChanged(EventArgs.Empty);
        }

        void Initialize()
        {
            BackgroundColor = EVRALIX.Draw.DefaultColors.DrawingBackground;
            Usages = null;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                if (hierData != null)
                {
                    // A new delegate for the same method on the same instance compares equal to
                    // the one added, so this removal matches the subscription.
                    hierData.RefreshRequested -= new EventHandler(hierData_RefreshRequired);
                    // Clearing the field makes a later Redraw return early and ViewOffset and
                    // ViewSize report empty values.
                    hierData = null;
                }
            }
        }

        #endregion

        #region Properties

        public override ProjectViewType ViewType
        {
            get { return ProjectViewType.Design; }
        }


        /// <summary>
        /// Holds the <see cref="EVRALIX.Project.Design.HierData" /> being displayed.
        /// </summary>
        public HierData HierData
        {
            get { return hierData; }
            set { hierData = value; }
        }


        /// <summary>
        /// Get/Set the client View position as a virtual screen position.
        /// </summary>
        public override System.Drawing.Point ViewOffset
        {
            get
            {
                if (hierData != null)
                    return EVRALIX.Common.RectangleExt.GetTopLeftAsPoint(hierData.Bounds);
                return System.Drawing.Point.Empty; 
            }
        }
        
        /// <summary>
        /// Get the client View size for scrollbars etc.
        /// </summary>
        public override System.Drawing.Size ViewSize
        {
            get
            {
                if (hierData != null)
                    return EVRALIX.Common.RectangleExt.GetSize(hierData.Bounds);
                return Size.Empty;
            }
        }

        #endregion

        /// <summary>
        /// Method <see cref="Redraw"/>
        /// </summary>
        /// <param name="graphics">member of type <see cref="System.Drawing.Graphics "/></param>
        /// <param name="xScale">member of type <see cref="System.Single "/></param>
        /// <param name="yScale">member of type <see cref="System.Single "/></param>
        /// <param name="editingControl">member of type <see cref="EVRALIX.Project.Viewers.IEditingControl " /></param>
        public override void Redraw(System.Drawing.Graphics graphics, float xScale, float yScale, EVRALIX.Project.Viewers.IEditingControl editingControl = null)
        {
            // With no data, the Graphics is not even cleared.
            if (hierData == null)
                return;
            if (graphics != null) 
                graphics.Clear(EVRALIX.Draw.PrintingColors.DrawingBackground);
            if (Graphics != graphics)
                Graphics = graphics;

            // PaintBackground receives this layout, so it draws through the Graphics property set
            // just above.
            hierData.PaintBackground(this, xScale, yScale);

            // Reset so the layout keeps no reference to the caller's Graphics after the call.
            Graphics = null;
        }
    }
}
