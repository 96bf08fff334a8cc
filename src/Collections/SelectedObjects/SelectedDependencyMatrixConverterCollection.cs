/*
 * Declares an internal class whose only member is an empty public parameterless constructor.
 */
namespace EVRALIX.Collections.SelectedObjects
{
    using Controls.GridView;

    internal class SelectedDependencyMatrixConverterCollection
    {
        public SelectedDependencyMatrixConverterCollection()
        {

        }
    }
}
