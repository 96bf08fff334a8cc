/*
 * Byte enum of referenced object kinds: Unspecified is 0, then Item, Test, Design and Aspect are 1
 * to 4.
 */
using EVRALIX;
using EVRALIX.Enums;
using EVRALIX.Project;
using EVRALIX.Project.Overlays;
using EVRALIX.Project.Instructions;

namespace EVRALIX.Project.References
{
    public enum ReferenceObject : byte
    {
        Unspecified = 0,
        Item,
        Test,
        Design,
        Aspect
    }
}
