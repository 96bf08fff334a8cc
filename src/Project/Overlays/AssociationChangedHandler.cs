/*
 * Declares AssociationAdded, an event-handler-shaped delegate that receives a sender and an
 * AssociationChangedArgs.
 */
namespace EVRALIX.Project.Overlays
{
    internal delegate void AssociationAdded(object sender, AssociationChangedArgs e);
}
