/*
 * Independent procedures are chosen either manually or automatically.
 */
namespace EVRALIX.Workbench.Session
{
    public enum IndependentProcedureSelection
    {
        Manual = 0,
        Automatic = 1,
    }
}
