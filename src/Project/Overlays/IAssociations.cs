/*
 * Contract for objects that expose a read-only AssociationCollection through Associations.
 */
namespace EVRALIX.Project.Overlays
{
    internal interface IAssociations
    {
        AssociationCollection Associations { get; }
    }
}
