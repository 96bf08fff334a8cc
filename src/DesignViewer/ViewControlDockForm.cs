/*
 * Shows one design view in a dockable, Metro-styled form that hosts a ViewControl. The constructor
 * runs the designer setup first, so the form's font and icon exist before it builds the view and
 * copies the font onto it. The view's name becomes the form title, and canClose both enables and
 * shows the close button.
 */
using EVRALIX.Common;
using EVRALIX.Docking;
using EVRALIX.Project.Design;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DesignViewer
{
  public class ViewControlDockForm : DockContent
  {
    #region Private Components

    private System.ComponentModel.IContainer components;

    #endregion

    #region Public Properties

    public ViewControl ViewControl { get; private set; }

    #endregion

    #region Public Methods

    public ViewControlDockForm(DesignViewerController controller, HierData designView, bool canClose)
    {
      this.InitializeComponent();
      this.ViewControl = new ViewControl(controller, designView);
      this.Controls.Add(this.ViewControl);
      this.ViewControl.Font = this.Font;
      // The view fills the form and resizes with it.
      this.ViewControl.Dock = DockStyle.Fill;
      this.Text = designView.Name;
      this.CloseButton = canClose;
      this.CloseButtonVisible = canClose;
      this.SetVisualStyle(VisualStyle.Metro);
    }

    #endregion

    #region Protected Methods

    /// <summary>
    /// Only the designer container is released here; the base call disposes child controls, and the
    /// hosted view is among them.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      }

      base.Dispose(disposing);
    }

    #endregion

    #region Private Methods

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewControlDockForm));
      this.SuspendLayout();
      // 
      // ViewControlDockForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 25F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
      this.Font = new System.Drawing.Font("Segoe UI", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
      this.ClientSize = new System.Drawing.Size(1120, 683);
      this.ControlBox = false;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Name = "ViewControlDockForm";
      this.Text = "ViewControlDockForm";
      this.ResumeLayout(false);
    }

    #endregion
  }
}
