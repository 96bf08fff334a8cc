/*
 * Byte classification of project views; zero is Unspecified.
 */
using EVRALIX.Enums;

namespace EVRALIX.Project.Views
{
    public enum ProjectViewClassification : byte
    {
        [StringValue("Unspecified")]        
        Unspecified = 0,
        [StringValue("Drawing")]
        Drawing = 1,
        [StringValue("Photo")]
        Photo = 2,
        [StringValue("Schematic")]
        Schematic = 3,
        [StringValue("Documentation")]
        Documentation = 4,
        /// <summary>
        /// None is an alias of Unspecified: both are 0 and keyed Unspecified.
        /// </summary>
        [StringValue("Unspecified")] None = Unspecified,
    }
}
