/*
 * Two sources for TestCable repair instructions, Link (0) and Name (1).
 */
using EVRALIX.Enums;

namespace EVRALIX.Project.Maintenance
{
    public enum RepairInstructionsSource
   {
      [StringValue("Link")]
      [Description("Use link for each TestCable name")]   Link,

      [StringValue("Name")]
      [Description("Use name for each TestCable name")]   Name,
      }
}
