/*
 * Holds nineteen boolean feature switches plus a pending-change flag, and saves and loads the
 * switches through IDSISerializer. Each wrapper property writes its backing field only when the
 * value really changes, then sets UpdateRequired, which raises StateChanged. Writing the public
 * fields directly, or loading through Read, changes state without any notification. Write emits a
 * version Int16 followed by nineteen booleans in a fixed order, and Read consumes that same
 * layout, so the two switch tables must stay aligned index for index. ClearUpdateRequired resets
 * the pending flag silently, and RefreshState detaches every handler.
 */
using System;

using EVRALIX.Serialization;
using EVRALIX.Workbench.Session.Report;

namespace EVRALIX.Workbench.Configuration
{
    internal class MenuConfiguration : IDSISerializer
    {
        /// <summary>
        /// Written as an Int16 ahead of the flags; Read consumes that value but never compares it
        /// with this one, so a stream carrying any version number is read the same way.
        /// </summary>
        private static readonly Int16 FILEVER = 100;

        /// <summary>
        /// Backing fields are public, so code can set them directly, which skips the change check,
        /// UpdateRequired and the StateChanged event.
        /// </summary>
        public Boolean MainMenuDisplayEnabled;
        public Boolean MainMenuSelectionEnabled;
        public Boolean RightClickMenuSelectionEnabled;
        public Boolean RightClickMenuDisplayEnabled;
        public Boolean StandardToolbarSelectionEnabled;
        public Boolean DocumentsListEnabled;
        public Boolean GuidedTroubleshootingEnabled;
        public Boolean IsolationSequenceEnabled;
        public Boolean SuspectListEnabled;
        public Boolean TestResultsEnabled;
        public Boolean PropertiesEnabled;
        public Boolean DiagnosticFlowDiagramEnabled;
        public Boolean ToolsMenuEnabled;
        public Boolean TestExecutiveSimulatorEnabled;
        public Boolean OptionsEnabled;
        public Boolean ReportsMenuEnabled;
        public Boolean SessionReportEnabled;
        public Boolean SaveSessionEnabled;
        public Boolean LoadSessionEnabled;
        /// <summary>
        /// Not serialized; it only records that some wrapper property changed since the last
        /// ClearUpdateRequired.
        /// </summary>
        public Boolean UpdateRequiredFlag;

        #region events

        /// <summary>
        /// Raised on every assignment to UpdateRequired, including assignments of false or of the
        /// value it already holds.
        /// </summary>
        public event EventHandler StateChanged;

        /// <summary>
        /// Calls handlers synchronously on the caller's thread with this object as sender; does
        /// nothing when no handler is attached.
        /// </summary>
        private void OnUpdateStateChanged(EventArgs e)
        {
            if (StateChanged != null)
                StateChanged(this, e);
        }

        #endregion events

        /// <summary>
        /// Pattern shared by every wrapper below: assigning the current value returns early and
        /// raises nothing, while a new value is stored and UpdateRequired is set; e.g.
        /// MainMenuDisplay false to true raises StateChanged once, and a second true raises
        /// nothing.
        /// </summary>
        public Boolean MainMenuDisplay
        {
            get { return MainMenuDisplayEnabled; }
            set
            {
                if (MainMenuDisplayEnabled == value)
                    return;

                MainMenuDisplayEnabled = value;
                // The field is stored before UpdateRequired is set, so StateChanged handlers
                // already see the new value.
                UpdateRequired = true;
            }
        }

        public Boolean MainMenuSelection
        {
            get { return MainMenuSelectionEnabled; }
            set
            {
                if (MainMenuSelectionEnabled == value)
                    return;

                MainMenuSelectionEnabled = value;
                UpdateRequired = true;
            }
        }

        public Boolean RightClickMenuSelection
        {
            get { return RightClickMenuSelectionEnabled; }
            set
            {
                if (RightClickMenuSelectionEnabled == value)
                    return;

                RightClickMenuSelectionEnabled = value;
                UpdateRequired = true;
            }
        }

        public Boolean RightClickMenuDisplay
        {
            get { return RightClickMenuDisplayEnabled; }
            set
            {
                if (RightClickMenuDisplayEnabled == value)
                    return;

                RightClickMenuDisplayEnabled = value;
                UpdateRequired = true;
            }
        }

        public Boolean StandardToolbarSelection
        {
            get { return StandardToolbarSelectionEnabled; }
            set
            {
                if (StandardToolbarSelectionEnabled == value)
                    return;

                StandardToolbarSelectionEnabled = value;
                UpdateRequired = true;
            }
        }

        public Boolean DocumentsList
        {
            get { return DocumentsListEnabled; }
            set
            {
                if (DocumentsListEnabled == value)
                    return;

                DocumentsListEnabled = value;
                UpdateRequired = true;
            }
        }

        public Boolean GuidedTroubleshooting
        {
            get { return GuidedTroubleshootingEnabled; }
            set
            {
                if (GuidedTroubleshootingEnabled == value)
                    return;

                GuidedTroubleshootingEnabled = value;
                UpdateRequired = true;
            }
        }

        public Boolean IsolationSequence
        {
            get { return IsolationSequenceEnabled; }
            set
            {
                if (IsolationSequenceEnabled == value)
                    return;

                IsolationSequenceEnabled = value;
                UpdateRequired = true;
            }
        }

        public Boolean SuspectList
        {
            get { return SuspectListEnabled; }
            set
            {
                if (SuspectListEnabled == value)
                    return;

                SuspectListEnabled = value;
                UpdateRequired = true;
            }
        }

        public Boolean TestResults
        {
            get { return TestResultsEnabled; }
            set
            {
                if (TestResultsEnabled == value)
                    return;

                TestResultsEnabled = value;
                UpdateRequired = true;
            }
        }

        public Boolean Properties
        {
            get { return PropertiesEnabled; }
            set
            {
                if (PropertiesEnabled == value)
                    return;
                PropertiesEnabled = value;
                UpdateRequired = true;
            }
        }

        public Boolean DiagnosticFlowDiagram
        {
            get { return DiagnosticFlowDiagramEnabled; }
            set
            {
                if (DiagnosticFlowDiagramEnabled == value)
                    return;
                DiagnosticFlowDiagramEnabled = value;
                UpdateRequired = true;
            }
        }

        public Boolean ToolsMenu
        {
            get { return ToolsMenuEnabled; }
            set
            {
                if (ToolsMenuEnabled == value)
                    return;
                ToolsMenuEnabled = value;
                UpdateRequired = true;
            }
        }

        public Boolean TestExecutiveSimulator
        {
            get { return TestExecutiveSimulatorEnabled; }
            set
            {
                if (TestExecutiveSimulatorEnabled == value)
                    return;
                TestExecutiveSimulatorEnabled = value;
                UpdateRequired = true;
            }
        }

        public Boolean Options
        {
            get { return OptionsEnabled; }
            set
            {
                if (OptionsEnabled == value)
                    return;
                OptionsEnabled = value;
                UpdateRequired = true;
            }
        }

        public Boolean ReportsMenu
        {
            get { return ReportsMenuEnabled; }
            set
            {
                if (ReportsMenuEnabled == value)
                    return;
                ReportsMenuEnabled = value;
                UpdateRequired = true;
            }
        }

        public Boolean SessionReport
        {
            get { return SessionReportEnabled; }
            set
            {
                if (SessionReportEnabled == value)
                    return;
                SessionReportEnabled = value;
                UpdateRequired = true;
            }
        }

        public Boolean SaveSession
        {
            get { return SaveSessionEnabled; }
            set
            {
                if (SaveSessionEnabled == value)
                    return;
                SaveSessionEnabled = value;
                UpdateRequired = true;
            }
        }

        public Boolean LoadSession
        {
            get { return LoadSessionEnabled; }
            set
            {
                if (LoadSessionEnabled == value)
                    return;
                LoadSessionEnabled = value;
                UpdateRequired = true;
            }
        }

        /// <summary>
        /// The setter always raises StateChanged, even when the value is unchanged or false; use
        /// ClearUpdateRequired to reset without notifying.
        /// </summary>
        public Boolean UpdateRequired
        {
            get { return UpdateRequiredFlag; }
            set
            {
                UpdateRequiredFlag = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Resets the flag without raising StateChanged, so subscribers are not told that the
        /// pending change was consumed.
        /// </summary>
        public void ClearUpdateRequired()
        {
            UpdateRequiredFlag = false;
        }

        /// <summary>
        /// Every switch starts false; UpdateRequiredFlag keeps its default false, so a fresh
        /// instance reports no pending change.
        /// </summary>
        public MenuConfiguration()
        {
            MainMenuDisplayEnabled = false;
            MainMenuSelectionEnabled = false;
            RightClickMenuSelectionEnabled = false;
            RightClickMenuDisplayEnabled = false;
            StandardToolbarSelectionEnabled = false;

            // Default view menu items
            DocumentsListEnabled = false;
            GuidedTroubleshootingEnabled = false;
            IsolationSequenceEnabled = false;
            SuspectListEnabled = false;
            TestResultsEnabled = false;
            PropertiesEnabled = false;
            DiagnosticFlowDiagramEnabled = false;
            ToolsMenuEnabled = false;

            // Default tools menu items
            TestExecutiveSimulatorEnabled = false;
            OptionsEnabled = false;

            // Default reports menu items
            ReportsMenuEnabled = false;
            SessionReportEnabled = false;
            SaveSessionEnabled = false;
            LoadSessionEnabled = false;
        }

        /// <summary>
        /// Detaches all StateChanged subscribers, then asks the runtime to skip finalization for
        /// this object; the flag values are left as they are.
        /// </summary>
        public void RefreshState()
        {
            ClearStateChangedHandlers(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With clear false nothing happens; with true each delegate in the invocation list is
        /// removed one by one.
        /// </summary>
        public void ClearStateChangedHandlers(bool clear)
        {
            if (StateChanged != null)
            {
                // GetInvocationList returns a snapshot array, so unsubscribing inside the loop
                // does not disturb the iteration.
                Delegate[] delegates = StateChanged.GetInvocationList();

                if (clear)
                {
                    for (int i = 0; i < delegates.Length; i++)
                    {
                        EventHandler adapter = (EventHandler)delegates[i];
                        StateChanged -= adapter;
                    }
                }
            }
        }

        #region IDSISerializer Members

        /// <summary>
        /// Assigns fields directly, so loading neither raises StateChanged nor sets UpdateRequired;
        /// the reader must be positioned at the version Int16 that Write put first.
        /// </summary>
        public void Read(ProjectReader reader)
        {
            // The version value is read only to move past it.
            reader.ReadInt16();

            // Indexes 0 to 18 each read one boolean, in the same order Write emits them.
            for (ushort index = 0; index < 31; index++)
                switch (index)
                {
                    case 0:
                        MainMenuDisplayEnabled = reader.ReadBoolean();
                        break;

                    case 1:
                        MainMenuSelectionEnabled = reader.ReadBoolean();
                        break;

                    case 2:
                        RightClickMenuSelectionEnabled = reader.ReadBoolean();
                        break;

                    case 3:
                        RightClickMenuDisplayEnabled = reader.ReadBoolean();
                        break;

                    case 4:
                        StandardToolbarSelectionEnabled = reader.ReadBoolean();
                        break;

                    case 5:
                        DocumentsListEnabled = reader.ReadBoolean();
                        break;

                    case 6:
                        GuidedTroubleshootingEnabled = reader.ReadBoolean();
                        break;

                    case 7:
                        IsolationSequenceEnabled = reader.ReadBoolean();
                        break;

                    case 8:
                        SuspectListEnabled = reader.ReadBoolean();
                        break;

                    case 9:
                        TestResultsEnabled = reader.ReadBoolean();
                        break;

                    case 10:
                        PropertiesEnabled = reader.ReadBoolean();
                        break;

                    case 11:
                        DiagnosticFlowDiagramEnabled = reader.ReadBoolean();
                        break;

                    case 12:
                        ToolsMenuEnabled = reader.ReadBoolean();
                        break;

                    case 13:
                        TestExecutiveSimulatorEnabled = reader.ReadBoolean();
                        break;

                    case 14:
                        OptionsEnabled = reader.ReadBoolean();
                        break;

                    case 15:
                        ReportsMenuEnabled = reader.ReadBoolean();
                        break;

                    case 16:
                        SessionReportEnabled = reader.ReadBoolean();
                        break;

                    case 17:
                        SaveSessionEnabled = reader.ReadBoolean();
                        break;

                    case 18:
                        LoadSessionEnabled = reader.ReadBoolean();
                        break;

                    // Returns after nineteen booleans, matching Write, which writes nothing for
                    // index 19 and above; the remaining iterations and the default branch are
                    // never reached.
                    case 19:
                        return;

                    default:
                        break;
                }
        }

        /// <summary>
        /// Writes FILEVER and then each flag in index order; UpdateRequiredFlag is not included.
        /// </summary>
        public Int32 Write(ProjectWriter writer)
        {
            writer.Write(FILEVER);

            // Indexes 19 to 30 fall to default and write nothing, so the output is one Int16
            // followed by nineteen booleans; a new flag needs the same index here and in Read.
            for (ushort index = 0; index < 31; index++)
                switch (index)
                {
                    case 0:
                        writer.Write(MainMenuDisplayEnabled);
                        break;

                    case 1:
                        writer.Write(MainMenuSelectionEnabled);
                        break;

                    case 2:
                        writer.Write(RightClickMenuSelectionEnabled);
                        break;

                    case 3:
                        writer.Write(RightClickMenuDisplayEnabled);
                        break;

                    case 4:
                        writer.Write(StandardToolbarSelectionEnabled);
                        break;

                    case 5:
                        writer.Write(DocumentsListEnabled);
                        break;

                    case 6:
                        writer.Write(GuidedTroubleshootingEnabled);
                        break;

                    case 7:
                        writer.Write(IsolationSequenceEnabled);
                        break;

                    case 8:
                        writer.Write(SuspectListEnabled);
                        break;

                    case 9:
                        writer.Write(TestResultsEnabled);
                        break;

                    case 10:
                        writer.Write(PropertiesEnabled);
                        break;

                    case 11:
                        writer.Write(DiagnosticFlowDiagramEnabled);
                        break;

                    case 12:
                        writer.Write(ToolsMenuEnabled);
                        break;

                    case 13:
                        writer.Write(TestExecutiveSimulatorEnabled);
                        break;

                    case 14:
                        writer.Write(OptionsEnabled);
                        break;

                    case 15:
                        writer.Write(ReportsMenuEnabled);
                        break;

                    case 16:
                        writer.Write(SessionReportEnabled);
                        break;

                    case 17:
                        writer.Write(SaveSessionEnabled);
                        break;

                    case 18:
                        writer.Write(LoadSessionEnabled);
                        break;

                    default:
                        break;
                }

            // Always returns zero; no byte count or status is derived from what was written.
            return default(int);
        }

        #endregion IDSISerializer Members
    }
}
