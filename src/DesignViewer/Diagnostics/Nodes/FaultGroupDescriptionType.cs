/*
 * Chooses one of three ways a fault group's description is formed.
 */
namespace DesignViewer.Diagnostics.Nodes
{
    public enum FaultGroupDescriptionType
    {
        ComponentList = 0,
        CommonDeliminatedComponentList = 1,
        DefaultFaultGroupDescription = 2,
    }
}
