/*
 * Base type whose subclasses each report their kind as an AppearanceType.
 */
namespace EVRALIX.Project.Types
{
    public abstract class AbstractAppearance
    {
        public abstract AppearanceType AppearanceKind { get; }
    }
}
