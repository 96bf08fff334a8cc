/*
 * Contract for a control that edits overlay vectors: it exposes the selected element, the vector
 * being edited, leader-point state, and EndEditing.
 */
using EVRALIX.Project.Overlays;
using EVRALIX.Project.Overlays.VectorElements;
using Telerik.WinControls.UI;

namespace EVRALIX.Project.Viewers
{
    public interface IEditingControl
    {
        AbstractVectorElement SelectedElement { get; set; }

        OverlayVector EditingVector { get; set; }

        RadTreeNode AddLeaderMessageInstanceNode { get; set; }

        bool AcceptingLeaderPoint { get; set; }

        void EndEditing();
    }
}
