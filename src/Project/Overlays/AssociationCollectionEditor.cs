using System.ComponentModel.Design;

namespace EVRALIX.Project.Overlays.Design
{
    /// <summary>The property-grid editor of an overlay's associations.</summary>
    internal class AssociationCollectionEditor : CollectionEditor
    {
        public AssociationCollectionEditor() : base(typeof(AssociationCollection))
        {
        }
    }
}
