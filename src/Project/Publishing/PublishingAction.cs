/*
 * Byte enum choosing Include (0, the default) or Exclude (1) when publishing.
 */
namespace EVRALIX.Project.Publishing
{
    public enum PublishingAction : byte
    {
        Include = 0,
        Exclude = 1
    }
}
