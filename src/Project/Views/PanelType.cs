/*
 * Byte panel kinds, each carrying a StringValue key and a DisplayValue caption. The first block
 * assigns distinct values 0 to 18; the second block adds alternate names that reuse those values,
 * so several names compare equal and a value turned back into a name may come out as either one.
 * Each alias repeats its target's two strings, so the attribute text is the same whichever name is
 * found.
 */
using EVRALIX.Enums;

namespace EVRALIX.Project.Views
{
    /// <summary>
    /// Unspecified is zero, so a default or uninitialized PanelType is Unspecified.
    /// </summary>
    public enum PanelType : byte
    {
        [StringValue("Unspecified"), DisplayValue("Unspecified")]
        Unspecified = 0, 
        [StringValue("DesignView"), DisplayValue("Design View")]
        DesignView = 1,
        [StringValue("ImageView"), DisplayValue("Image View")]
        ImageView = 2,
        [StringValue("GuidedTroubleShooting"), DisplayValue("Guided TroubleShooting")]
        GuidedTroubleShooting = 3,
        [StringValue("IsolationSequence"), DisplayValue("Isolation Sequence")]
        IsolationSequence = 4,
        [StringValue("SuspectList"), DisplayValue("Suspect List")]
        SuspectList = 5,
        [StringValue("TestProcedure"), DisplayValue("Test Procedure")]
        TestProcedure = 6,
        [StringValue("ObjectProperties"), DisplayValue("Object Properties")]
        ObjectProperties = 7,
        /// <summary>
        /// Caption and name differ here: TestList shows as Test Results Checklist, and
        /// AvailableDocuments below shows as Reference Documents.
        /// </summary>
        [StringValue("TestList"), DisplayValue("Test Results Checklist")]
        TestList = 8,
        [StringValue("AvailableDocuments"), DisplayValue("Reference Documents")]
        AvailableDocuments = 9,
        [StringValue("DiagnosticFlowDiagram"), DisplayValue("Diagnostic Flow Diagram")]
        DiagnosticFlowDiagram = 10,
        [StringValue("InfoPanel"), DisplayValue("Info Panel")]
        InfoPanel = 11,
        [StringValue("TestResults"), DisplayValue("Test Results")]
        TestResults = 12,
        [StringValue("FaultCodes"), DisplayValue("Fault Codes")]
        FaultCodes = 13,
        [StringValue("MonitorController"), DisplayValue("Monitor Controller")]
        MonitorController = 14,
        [StringValue("SuspectedConnections"), DisplayValue("Suspected Connections")]
        SuspectedConnections = 15,
        [StringValue("ResolutionHistory"), DisplayValue("Resolution History")]
        ResolutionHistory = 16,
        [StringValue("TroubleshootingTicket"), DisplayValue("Troubleshooting Ticket")]
        TroubleshootingTicket = 17,
        [StringValue("ActionLog"), DisplayValue("Action Log")]
        ActionLog = 18,
        /// <summary>
        /// Aliases start here and add no new values, so a switch cannot have cases for both an
        /// alias and its target, because both are the same constant.
        /// </summary>
        [StringValue("Unspecified"), DisplayValue("Unspecified")] Unknown = Unspecified,
        [StringValue("DesignView"), DisplayValue("Design View")] Design = DesignView,
        [StringValue("ImageView"), DisplayValue("Image View")] Document = ImageView,
        /// <summary>
        /// Blank and Unknown both equal Unspecified, so PanelType.Blank == PanelType.Unknown == 0.
        /// </summary>
        [StringValue("Unspecified"), DisplayValue("Unspecified")] Blank = Unspecified,
        [StringValue("GuidedTroubleShooting"), DisplayValue("Guided TroubleShooting")] Entry = GuidedTroubleShooting,
        /// <summary>
        /// Procedures and Information both map to TestProcedure (6).
        /// </summary>
        [StringValue("TestProcedure"), DisplayValue("Test Procedure")] Procedures = TestProcedure,
        [StringValue("TestProcedure"), DisplayValue("Test Procedure")] Information = TestProcedure,
        [StringValue("MonitorController"), DisplayValue("Monitor Controller")] Controller = MonitorController,
        [StringValue("SuspectList"), DisplayValue("Suspect List")] TheReview = SuspectList,
        [StringValue("IsolationSequence"), DisplayValue("Isolation Sequence")] Resolution = IsolationSequence,
        [StringValue("ObjectProperties"), DisplayValue("Object Properties")] Property = ObjectProperties,
        /// <summary>
        /// Example: Ticket equals TroubleshootingTicket, value 17, and carries the key
        /// TroubleshootingTicket and the caption Troubleshooting Ticket.
        /// </summary>
        [StringValue("TroubleshootingTicket"), DisplayValue("Troubleshooting Ticket")] Ticket = TroubleshootingTicket,
        [StringValue("SuspectedConnections"), DisplayValue("Suspected Connections")] ConnectionList = SuspectedConnections,
    }
}
