/*
 * Shows a test's name in a label docked at the top, and its description in a text box that fills
 * the rest of the panel. Assigning Test copies both values into the controls, and LayoutControls
 * repositions the text box on load and on every resize.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.Primitives;
using Telerik.WinControls.UI;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Design;
using EVRALIX.Project.Diagnostics;

using EVRALIX.DataConverters.DASH;
using EVRALIX.Reports;
using EVRALIX.Collections;


namespace DesignViewer.DesignProperties
{
  public class TestDescriptionPanel : UserControl
  {
    private Test test;

    private IContainer components;
    private RadLabel TitleBar_TestName;
    private RadTextBoxControl TextBox_Description;
    private DesignViewer.Themes.EDVTheme EDVTheme;

    public Test Test
    {
      get => test;
      set
      {
        test = value;

        if (test != null)
        {
          TitleBar_TestName.Text = String.Format("Test : {0}", test.Name);
          TextBox_Description.Text = test.Description;
        }
        else
        {
          // A null test resets both controls to the text set in InitializeComponent.
          TitleBar_TestName.Text = "Test";
          TextBox_Description.Text = "";
        }
      }
    }


    public TestDescriptionPanel()
    {
      InitializeComponent();
    }

    #region Overrides 
    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);
      LayoutControls();
    }


    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      LayoutControls();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();

      base.Dispose(disposing);
    }
    #endregion

    #region  Private Methods 
    private void LayoutControls()
    {
      // The null check covers resize events raised before InitializeComponent has created the text
      // box.
      if (TextBox_Description != null)
      {
        // The text box is not docked, so it is placed by hand: with the panel 300 high and the
        // label 20 high, it starts at 20 and is 280 high.
        TextBox_Description.Top = TitleBar_TestName.Bottom;
        TextBox_Description.Height = this.Size.Height - TitleBar_TestName.Height;
      }
    }

    private void InitializeComponent()
    {
      this.TitleBar_TestName = new RadLabel();
      this.TextBox_Description = new RadTextBoxControl();
      this.EDVTheme = new DesignViewer.Themes.EDVTheme();
      ((ISupportInitialize)this.TitleBar_TestName).BeginInit();
      ((ISupportInitialize)this.TextBox_Description).BeginInit();
      this.SuspendLayout();
      // 
      // TitleBar_TestName
      // 
      this.TitleBar_TestName.Dock = DockStyle.Top;
      this.TitleBar_TestName.Location = new Point(0, 0);
      this.TitleBar_TestName.Name = "TitleBar_TestName";
      this.TitleBar_TestName.Size = new Size(400, 20);
      this.TitleBar_TestName.TabIndex = 2;
      this.TitleBar_TestName.Text = "Test";
      this.TitleBar_TestName.TextAlignment = ContentAlignment.TopLeft;
      // 
      // TextBox_Description
      // 
      this.TextBox_Description.Location = new Point(0, 0);
      this.TextBox_Description.Name = "TextBox_Description";
      this.TextBox_Description.Size = new Size(400, 280);
      this.TextBox_Description.TabIndex = 0;
      // 
      // TestDescriptionPanel
      // 
      this.AutoScaleMode = AutoScaleMode.None;
      this.Controls.Add(this.TextBox_Description);
      this.Controls.Add(this.TitleBar_TestName);
      this.Name = "TestDescriptionPanel";
      this.Size = new Size(400, 300);
      ((ISupportInitialize)this.TitleBar_TestName).EndInit();
      ((ISupportInitialize)this.TextBox_Description).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    #endregion
  }
}
