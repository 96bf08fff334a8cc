/*
 * Declares an empty internal class with no fields or methods.
 */
using System.Runtime.Serialization.Formatters.Binary;
using EVRALIX;

namespace EVRALIX.Collections.SelectedObjects
{
    class SelectedInfoDesignCollection
    {
    }
}
