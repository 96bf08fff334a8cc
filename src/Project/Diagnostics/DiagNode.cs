/*
 * Holds the diagnostic step that a node currently points to.
 */
namespace EVRALIX.Project.Diagnostics
{
    internal class DiagNode
    {
        public DiagnosticStep CurrentStep { get; set; }
    }
}
