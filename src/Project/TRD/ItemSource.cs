/*
 * Internal byte enum of item origins, Catalog 0 through STRING 5.
 */
namespace EVRALIX.Project.TRD
{
    internal enum ItemSource : byte
    {
        Catalog = 0,
        Manual = 1,
        Imported = 2,
        ENTITY_DATA, FORMULA_DATA, STRING
    }
}
