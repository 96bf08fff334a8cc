/*
 * Int enum of reference change kinds, values 0 to 6. File and DocType both alias Updated (2), and
 * Name aliases Renamed (4).
 */
using EVRALIX;

namespace EVRALIX.Project.References
{
    public enum ReferenceChangeType
    {
        Added = 0,
        Removed = 1,
        Updated = 2,
        Moved = 3,
        Renamed = 4,
        Replaced = 5,
        Cleared = 6,
        Add = Added,
        ReferenceAdded = Added,
        Remove = Removed,
        ReferenceRemoved = Removed,
        File = Updated,
        Name = Renamed,
        DocType = Updated,
    }
}
