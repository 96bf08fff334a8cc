/*
 * Holds six project options as pairs of an original and a current copy, where the public
 * properties read and write only the current copy. The constructor gives both copies the same
 * defaults, so nothing counts as changed until a setter is used. CommitChanges compares each pair
 * in turn, logs every differing value through LogMgr.AddModifiedCommand under the project options
 * heading, and then copies the current value into the original. The startup properties carry
 * System.ComponentModel attributes that designers such as a property grid use to group, describe
 * and show them.
 */
using System.ComponentModel;

namespace EVRALIX.Project
{
    /// <summary>
    /// Stores options set for the project
    /// </summary>
    internal class ProjectOptions
    {
        #region Private variables

        /// <summary>
        /// Each original field holds the value last committed and each current field the edited
        /// value; CommitChanges compares them pair by pair.
        /// </summary>
        StartupType originalStartupProject;
        StartupType currentStartupProject;

        string originalProjectFile;
        string currentProjectFile;

        StartupType originalStartupDiagnostic;
        StartupType currentStartupDiagnostic;

        string originalDiagnosticFile;
        string currentDiagnosticFile;

        bool orgDisplayTabIcons;
        bool curDisplayTabIcons;

        bool orgDisplayViewIcons;
        bool curDisplayViewIcons;
        #endregion

        #region Public Properties

        [Category("Startup"),
        Description("Determines how the startup diagnostic project is set."),
        Browsable(true),]
        public StartupType StartupProject
        {
            get
            {
                return currentStartupProject;
            }
            set
            {
                currentStartupProject = value;
            }
        }

        [Category("Startup"), 
         Description("The startup diagnostic project when the startup project property is set to UseSpecified."), 
         Browsable(true),]
        public string StartupProjectFile
        {
            get
            {
                return currentProjectFile;
            }
            // The setter stores the path without checking StartupProject, so a file can be kept
            // while the startup type is something other than UseSpecified.
            set
            {
                currentProjectFile = value;
            }
        }

        [Category("Startup"), 
         Description("Determines how the startup diagnostic is set."), 
         Browsable(true),]
        public StartupType StartupDiagnostic
        {
            get
            {
                return currentStartupDiagnostic;
            }
            set
            {
                currentStartupDiagnostic = value;
            }
        }

        [Category("Startup"), 
        Description("The startup diagnostic when the startup diagnostic property is set to UseSpecified."), 
        Browsable(true),]
        public string StartupDiagnosticFile
        {
            get
            {
                return currentDiagnosticFile;
            }
            set
            {
                currentDiagnosticFile = value;
            }
        }

        /// <summary>
        /// Defaults to true from the constructor; a change is logged only when CommitChanges runs.
        /// </summary>
        public bool DisplayTabIcons
        {
            get
            {
                return curDisplayTabIcons;
            }
            set
            {
                curDisplayTabIcons = value;
            }
        }

        public bool DisplayViewIcons
        {
            get
            {
                return curDisplayViewIcons;
            }
            set
            {
                curDisplayViewIcons = value;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Creates a new project options object
        /// </summary>
        public ProjectOptions()
        {
            // Enum.Parse reads the TreeViewRoot constant as a StartupType member name and throws
            // ArgumentException if it names none, so construction fails then. Assigning one value
            // to both fields means a fresh object has nothing to commit.
            currentStartupProject = originalStartupProject = (StartupType)System.Enum.Parse(typeof(StartupType), ConfigMgrConstants.TreeViewRoot);

            // Both paths start empty, so any non-empty path set later differs and is logged on the
            // next commit.
            currentProjectFile = originalProjectFile = string.Empty;

            currentStartupDiagnostic = originalStartupDiagnostic = (StartupType)System.Enum.Parse(typeof(StartupType), ConfigMgrConstants.TreeViewRoot);

            currentDiagnosticFile = originalDiagnosticFile = string.Empty;

            curDisplayTabIcons = orgDisplayTabIcons = true;
            curDisplayViewIcons = orgDisplayViewIcons = true;
        }

        #endregion

        #region Public functions

        /// <summary>
        /// Determines if the current value of the project options
        /// are different than the original set
        /// </summary>
        public void CommitChanges()
        {
            //Determines if the current startup project is different
            if (!originalStartupProject.Equals(currentStartupProject))
            {
                string pOption = VersionMgrConstants.ProjectOptions; 
                string pChange = VersionMgrConstants.StartupProject;
                // The enum member's name is what gets logged.
                string pValue = currentStartupProject.ToString();

                // Logging comes before the original is updated, so if AddModifiedCommand throws,
                // the pair still differs and the next call tries again.
                EVRALIX.Services.LogMgr.AddModifiedCommand(pOption, pChange, pValue);

                // With original A and current B, the call logs "B" and sets original to B; a
                // second call compares B with B and logs nothing.
                originalStartupProject = currentStartupProject;
            }
            //Determines if the current value of the startup
            //project file is different
            if (!string.Equals(originalProjectFile, currentProjectFile))
            {
                // string.Equals compares ordinally, so paths differing only in letter case count
                // as changed. The logged value goes through ToPathTrimBegin, but the stored
                // original keeps the raw path, so later comparisons use raw strings.
                EVRALIX.Services.LogMgr.AddModifiedCommand(VersionMgrConstants.ProjectOptions, VersionMgrConstants.StartupProjectFile, currentProjectFile.ToPathTrimBegin());

                originalProjectFile = currentProjectFile;
            }
            //Determines if the current startup diagnostic variable is different
            if (!originalStartupDiagnostic.Equals(currentStartupDiagnostic))
            {

                EVRALIX.Services.LogMgr.AddModifiedCommand(VersionMgrConstants.ProjectOptions, VersionMgrConstants.StartupDiagnostic, currentStartupDiagnostic.ToString());

                originalStartupDiagnostic = currentStartupDiagnostic;
            }
            //Determines if the current startup diagnostic file is different
            if (!string.Equals(originalDiagnosticFile, currentDiagnosticFile))
            {

                EVRALIX.Services.LogMgr.AddModifiedCommand(VersionMgrConstants.ProjectOptions, VersionMgrConstants.StartupDiagnosticFile, currentDiagnosticFile.ToPathTrimBegin());

                originalDiagnosticFile = currentDiagnosticFile;
            }

            //Determines if the display tab icons setting is different
            if (!orgDisplayTabIcons.Equals(curDisplayTabIcons))
            {

                // bool.ToString logs "True" or "False".
                EVRALIX.Services.LogMgr.AddModifiedCommand(VersionMgrConstants.ProjectOptions, VersionMgrConstants.DisplayTabIcons, curDisplayTabIcons.ToString());

                orgDisplayTabIcons = curDisplayTabIcons;
            }

            //Determines if the display view icons setting is different
            if (!orgDisplayViewIcons.Equals(curDisplayViewIcons))
            {

                // Last of the six checks; each pair is handled on its own, so one call can log
                // anywhere from zero to six changes.
                EVRALIX.Services.LogMgr.AddModifiedCommand(VersionMgrConstants.ProjectOptions, VersionMgrConstants.DisplayViewIcons, curDisplayViewIcons.ToString());

                orgDisplayViewIcons = curDisplayViewIcons;
            }
            
        }

        /// <summary>
        /// A static factory that yields the same defaults as calling the constructor directly.
        /// </summary>
        public static ProjectOptions Create()
        {
            return new ProjectOptions();
        }
        #endregion
    }
}
