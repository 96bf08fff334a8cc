/*
 * Names the tree icons as consecutive integers from 0 to 44 with no gaps, so inserting or
 * reordering a member shifts the value of every later one. Each folder pair lists the closed form
 * first and the open form at the next value, for example DetectionFolderClosed 31 and
 * DetectionFolderOpen 32, so open equals closed plus one for every pair.
 */
namespace DesignViewer
{
    internal enum TreeIcons
    {
        FolderClosed = 0,
        FolderOpen = 1,
        Component = 2,
        Assembly = 3,
        MultiObjectComponent = 4,
        Function = 5,
        FailureMode = 6,
        Nets = 7,
        Test = 8,
        FolderClosedTests = 9,
        FolderOpenTests = 10,
        InputFlag = 11,
        OutputFlag = 12,
        BidirectionalFlag = 13,
        Annotations = 14,
        InputPort = 15,
        OutputPort = 16,
        BidirectionalPort = 17,
        ControlPort = 18,
        UnusedPort = 19,
        OperationalTest = 20,
        UserInitatedTest = 21,
        ProbeTest = 22,
        SignatureTest = 23,
        BITTest = 24,
        InspectionTest = 25,
        EffectTest = 26,
        HierarchicalTest = 27,
        GroupTest = 28,
        FaultGroup = 29,
        EmptyFolder = 30,
        DetectionFolderClosed = 31,
        DetectionFolderOpen = 32,
        IsolationFolderClosed = 33,
        IsolationFolderOpen = 34,
        DetAndIsoFolderClosed = 35,
        DetAndIsoFolderOpen = 36,
        ProgFolderClosed = 37,
        ProgFolderOpen = 38,  
        TempFolderClosed = 39,
        TempFolderOpen = 40,
        ExInFolderClosed = 41,
        ExInFolderOpen = 42,
        NDFolderClosed = 43,
        NDFolderOpen = 44,
    }
}
