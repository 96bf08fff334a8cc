/*
 * Shows a file-open dialog that previews diagnostic documents. The constructor stores the calling
 * product and version, sets the root path, button text and title, picks an initial file and clears
 * the preview. When the chosen file name changes, a file ending in .WBTDIAGX is loaded and its
 * name, revision, publisher, date, description and thumbnail fill the preview. Any other file, or
 * a failed load, resets the preview through ClearPreview, which also disables the default button.
 * A resize handler keeps the description box stretched across the dialog.
 */
using System;
using System.IO;
using System.Windows.Forms;

using EVRALIX;
using EVRALIX.FileDialogExtenders;
using EVRALIX.Licensing;
using EVRALIX.Project.Types;
using EVRALIX.Workbench;

namespace EVRALIX.Project.Controls
{
    /// <summary>
    /// Dialog to manage the opening of Diagnostic objects.
    /// </summary>
    internal partial class OpenWorkbenchDiagnosticDialog : FileDialogControlBase
    {
        #region Fields (2)

        /// <summary>
        /// Product that will be calling this dialog.
        /// </summary>
        private LicensedProduct callingProduct;

        /// <summary>
        /// Version of product that will be calling this dialog
        /// </summary>
        private string callingVersion;

        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Instantiates a Diagnostic open dialog.
        /// </summary>
        /// <param name="lpDialogTitle">Dialog Title</param>
        /// <param name="defActionTitle">Button text</param>
        /// <param name="installPath">Product Installation Path</param>
        /// <param name="filter">Initial file, relative to the installation path</param>
        /// <param name="lpsProduct">Product code for the calling product</param>
        /// <param name="version">Calling product version</param>
        public OpenWorkbenchDiagnosticDialog(string lpDialogTitle, string defActionTitle, string installPath, string filter, LicensedProduct lpsProduct, string version)
        {
            InitializeComponent();

            // Both values are kept because the file-name handler passes them to
            // WorkbenchDiagnostic.LoadDocument for every previewed file.
            callingProduct = lpsProduct;
            callingVersion = version;
            RootPath = installPath;
            DefaultButtonText = defActionTitle;
            DialogTitle = lpDialogTitle;

			// The filter is joined onto RootPath, so it must be a path relative to the
			// installation folder rather than an absolute one.
			string initialFile = EVRALIX.Tools.DesignPath.JoinFS(RootPath,filter);

			if(EVRALIX.Tools.PathOps.FileExists(initialFile))
			{
				FileInfo info = new FileInfo(initialFile);
				// Only the bare file name from info.Name is selected, which drops the directory
				// part of the joined path.
				FileName = info.Name;
			}
			else
			{
				// When the initial file does not exist, the root folder itself becomes the file
				// name.
				FileName = RootPath;
			}

            // Starting from a cleared preview leaves the default button disabled until a loadable
            // diagnostic file is chosen.
            ClearPreview();
        }

        #endregion Constructors

        #region Properties (1)

        /// <summary>
        /// selected root path;
        /// </summary>
        public string RootPath { get; set; }

        #endregion Properties

        #region Methods (3)

        // Private Methods (3) 

        private void OpenSysDiagnostics_EventFileNameChanged(System.Windows.Forms.IWin32Window sender, string filePath)
        {
            // The extension test is case-insensitive through ToUpper, so "a.wbtdiagx" and
            // "A.WbtDiagX" both match.
            if (filePath.ToUpper().EndsWith(".WBTDIAGX"))
            {
                // The document is loaded again on every selection change, against RootPath and the
                // calling product. A null result means it could not be loaded, so the preview is
                // reset.
                WorkbenchDiagnostic _diags = EVRALIX.Workbench.WorkbenchDiagnostic.LoadDocument(filePath, true, RootPath, callingProduct, callingVersion);

                if (_diags == null)
                {
                    ClearPreview();
                    return;
                }

                FLEX_ERROR error;
                _diags.LicenseManager.GetLastError(out error);

                Label_Name.Text = _diags.Name;

                // Revision, publisher and date come from the version block when one is present.
                // Without it, the file's last write time is shown as the date and the other two
                // labels are blanked.
                if (_diags.Version != null)
                {
                    DiagMLVersion version = _diags.Version;

                    Label_Revision.Text = version.Revision.ToString();

                    if (version.Tool != null)
                    {
                        // In the resource text, %1 is replaced by the tool name and %%v by the
                        // tool version.
                        Label_Publisher.Text = EVRALIX.Diagnostics.Resources.EVRALIX_DIAG_PUBLISHERLABEL.Replace("%1", version.Tool.Name).Replace("%%v", version.Tool.Version);
                    }
                    else
                    {
                        Label_Publisher.Text = string.Empty;
                    }

                    Label_PublishedOn.Text = version.Date.ToString();
                }
                else
                {
                    Label_PublishedOn.Text = System.IO.File.GetLastWriteTime(filePath).ToString();

                    Label_Revision.Text = string.Empty;
                    Label_Publisher.Text = string.Empty;
                }
                TextBox_Description.Text = Resources.EVRALIX_IO_DESCRIPTIONLBL.Replace("%1", _diags.Description);

                string thumbpath = _diags.Thumbnail_Image;

                if (thumbpath.ToUpper().EndsWith("")
                    || thumbpath.ToUpper().EndsWith("NONE")
                    || thumbpath.ToUpper().EndsWith("RANDOMTHUMB")
                    || thumbpath.ToUpper().EndsWith("DEFAULTTHUMB")
                    || thumbpath.ToUpper().EndsWith("RANDOMORNONE"))
                {
                    if (PictureBox_ThumbnailImage.Image != null)
                    {
                        // The old image is disposed before it is replaced, which releases the file
                        // and drawing resources it holds.
                        PictureBox_ThumbnailImage.Image.Dispose();
                    }
                    try
                    {
                        new System.IO.FileInfo(thumbpath);

                        PictureBox_ThumbnailImage.Image = System.Drawing.Image.FromFile(thumbpath);
                    }
                    catch (Exception)
                    {
                        // If the thumbnail cannot be read, the picture box is left empty.
                        PictureBox_ThumbnailImage.Image = null;
                        EnableButton = false;
                    }
                }
                else
                {
                    if (PictureBox_ThumbnailImage.Image != null)
                    {
                        PictureBox_ThumbnailImage.Image.Dispose();
                    }
                    PictureBox_ThumbnailImage.Image = null;
                }
                EnableButton = true;
            }
            else
            {
                ClearPreview();
            }
        }

        private void ClearPreview()
        {
            PictureBox_ThumbnailImage.Image = null;

            // The chained assignment blanks all five text fields at once.
            Label_Name.Text = Label_PublishedOn.Text = TextBox_Description.Text = Label_Publisher.Text = Label_Revision.Text = "";

            EnableButton = false;
        }

        private void OpenSysDiagnostics_Resize(object sender, EventArgs e)
        {
            // The right edge of the description box is kept 33 pixels inside the dialog. For
            // example, a width of 600 with X at 200 gives 600 - 233 = 367.
            TextBox_Description.Width = Width - (TextBox_Description.Location.X + 33);
        }

        #endregion Methods
    }
}
