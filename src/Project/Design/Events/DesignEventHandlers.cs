/*
 * Declares delegates for design size, offset, view-position and zoom change events; only
 * DesignSizeChangedHandler is public.
 */
namespace EVRALIX.Project.Design.Events
{
    public delegate void DesignSizeChangedHandler(object sender, DesignSizeChangedArgs e);
    internal delegate void OffsetChangedHandler(object sender, OffsetChangedArgs e);
    internal delegate void ViewPositionChangedHandler(object sender, ViewPositionChangedArgs e);
    internal delegate void ZoomChangedHandler(object sender, ZoomChangedArgs e);
}
