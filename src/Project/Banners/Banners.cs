using EVRALIX.Enums;
using EVRALIX.Events;
using EVRALIX.Licensing;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Views;
using EVRALIX.Workbench;
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Reflection;
using System.Windows.Forms;

namespace EVRALIX.Project.Banners
{
	/// <summary>
	/// Helper class for <see cref="ImageScaling"/> type.
	/// </summary>
	internal static class ImageScalingExtensions
	{
        /// <summary>Returns the String Value associated with the given Enum Value.</summary>
        /// <param name="value">The value for which a String Value will be retrieved.</param>
        /// <returns>A <see cref="string"/> string representation of the Value.</returns>
        public static string GetStringValue(this ImageScaling value)
        {
            // The string is read by reflection from the enum field's attribute. A member without
            // the attribute yields an empty string.
            StringValueAttribute[] StringValues = (StringValueAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);

            if (StringValues.Length > 0)
            {
                return StringValues[0].StringValue;
            }

            return "";
        }

        /// <summary>Returns the Description associated with the given Enum Value.</summary>
        /// <param name="value">The value for which a Description will be retrieved.</param>
        /// <returns>A <see cref="string"/> string representation of the Value.</returns>
        public static string GetDescription(this ImageScaling value)
        {
            // A member without a description attribute yields an empty string.
            DescriptionAttribute[] Descriptions = (DescriptionAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);

            if (Descriptions.Length > 0)
            {
                return Descriptions[0].Description;
            }

            return "";
        }
	}

	/// <summary>
	/// Helper class for <see cref="ImageScaling"/> type.
	/// </summary>
	internal class ImageScalingClass
	{
        /// <summary>Gets an instance of ImageScaling given a String value.</summary>
        /// <param name="value">The string value of the sought ImageScaling instance.</param>
        /// <returns><see cref="ImageScaling"/> instance corresponding to the supplied string value.</returns>
        public static ImageScaling FindByStringValue(string value)
        {
            // Members are tried in the order given by Enum.GetValues, which is sorted by value, so
            // the first match wins if two members share a string. A string that matches no member
            // yields the member whose value is zero.
            foreach (ImageScaling Structure in Enum.GetValues(typeof(ImageScaling)))
            {
                if (Structure.GetStringValue() == value)
                {
                    return Structure;
                }
            }

            return default(ImageScaling);
        }
    }

	/// <summary>
	/// Helper class for <see cref="ImageAlignment"/> type.
	/// </summary>
	internal static class ImageAlignmentExtensions
	{
        /// <summary>Returns the String Value associated with the given Enum Value.</summary>
        /// <param name="value">The value for which a String Value will be retrieved.</param>
        /// <returns>A <see cref="string"/> string representation of the Value.</returns>
        public static string GetStringValue(this ImageAlignment value)
        {
            // The string is read by reflection from the enum field's attribute. A member without
            // the attribute yields an empty string.
            StringValueAttribute[] StringValues = (StringValueAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);

            if (StringValues.Length > 0)
            {
                return StringValues[0].StringValue;
            }

            return "";
        }

        /// <summary>Returns the Description associated with the given Enum Value.</summary>
        /// <param name="value">The value for which a Description will be retrieved.</param>
        /// <returns>A <see cref="string"/> string representation of the Value.</returns>
        public static string GetDescription(this ImageAlignment value)
        {
            // A member without a description attribute yields an empty string.
            DescriptionAttribute[] Descriptions = (DescriptionAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);

            if (Descriptions.Length > 0)
            {
                return Descriptions[0].Description;
            }

            return "";
        }
	}

    /// <summary>
    /// Helper class for <see cref="ImageAlignment"/> type.
    /// </summary>
	internal class ImageAlignmentClass
	{
        /// <summary>Gets an instance of ImageAlignment given a String value.</summary>
        /// <param name="value">The string value of the sought ImageAlignment instance.</param>
        /// <returns><see cref="ImageAlignment"/> instance corresponding to the supplied string value.</returns>
        public static ImageAlignment FindByStringValue(string value)
        {
            // Members are tried in the order given by Enum.GetValues, which is sorted by value, so
            // the first match wins if two members share a string. A string that matches no member
            // yields the member whose value is zero.
            foreach (ImageAlignment Structure in Enum.GetValues(typeof(ImageAlignment)))
            {
                if (Structure.GetStringValue() == value)
                {
                    return Structure;
                }
            }

            return default(ImageAlignment);
        }
    }

    /// <summary>
    /// Shows a project banner as a picture with read-only text beside it, placed and scaled
    /// according to the banner's settings.
    /// </summary>
    internal class BannerControl : UserControl
	{
        /// <summary>Refers to the banner for which this control is provided.</summary>
        private ProjectBanner _banner;

        /// <summary>Refers to the root path for the project.</summary>
        private string rootPath;

        /// <summary>The Windows control designer's containers.</summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>The Windows control designer's picture box.</summary>
        private System.Windows.Forms.PictureBox PictureBox_RestrictionsImage;

        /// <summary>The Windows control designer's rich text box.</summary>
        private System.Windows.Forms.RichTextBox TextBox_RestrictionsDescription;

        /// <summary>Gets the banner for which this control is provided.</summary>
        public ProjectBanner Banner
		{
			get
			{
				return _banner;
			}
		}

        /// <summary>Handles any change in the banner, changing the view accordingly.</summary>
        /// <param name="sender">The object generating the invokation.</param>
        /// <param name="e">Information about the generating event.</param>
        private void Banner_PropertyChanged(object sender, PropertyChangedArgs e)
        {
            if (e.Is("Visible"))
            {
                this.Visible = (bool)e.Value;
            }
            else if (e.Is("Visible"))
            {
                this.Visible = (bool)e.Value;
            }
            else if (e.Is("Description"))
            {
                this.TextBox_RestrictionsDescription.Text = e.Value as string;
            }
            else if (e.Is("ImageFile"))
            {
                Image I = this.PictureBox_RestrictionsImage.Image;

                try
                {
                    // The stored file name is resolved against the project's root path. An empty
                    // result leaves the current image in place.
                    string ImageFile = this.rootPath.CombinePath((string)e.Value);

                    if (!ImageFile.IsNull())
                    {
                        try
                        {
                            // The new image is loaded before anything is touched. If loading
                            // throws, the catch leaves the current image and picture box
                            // unchanged.
                            Image NewImage = Image.FromFile(ImageFile);

                            // The picture box is cleared before the old image is disposed, so it
                            // never holds a disposed image in the meantime.
                            this.PictureBox_RestrictionsImage.Image = null;

                            if (I != null)
                            {
                                I.Dispose();
                            }

                            this.PictureBox_RestrictionsImage.Image = NewImage;
                        }
                        catch { }
                    }
                }
                catch { }
            }
            else if (e.Is("FontSize"))
            {
                Font F = this.TextBox_RestrictionsDescription.Font;

                // The new font uses the control's font family at the banner's size. The old font
                // is disposed only after the text box has been given its replacement.
                this.TextBox_RestrictionsDescription.Font = new Font(this.Font.FontFamily.Name, this._banner.FontSize, FontStyle.Regular);

                if (!object.ReferenceEquals(F, this.Font))
                {
                    F.Dispose();
                }
            }
            else if (e.Is("ImageScaling"))
            {
                // Any scaling value not listed here leaves the current size mode unchanged.
                switch ((ImageScaling)e.Value)
                {
                    case ImageScaling.None:
                        this.PictureBox_RestrictionsImage.SizeMode = PictureBoxSizeMode.Normal;
                        break;

                    case ImageScaling.ScaleToFit:
                        this.PictureBox_RestrictionsImage.SizeMode = PictureBoxSizeMode.StretchImage;
                        break;

                    case ImageScaling.ZoomToFit:
                        this.PictureBox_RestrictionsImage.SizeMode = PictureBoxSizeMode.Zoom;
                        break;
                }
            }
            else if (e.Is("Alignment") || e.Is("ImageSize"))
            {
                // Alignment and size changes affect only placement, so the layout is rebuilt
                // rather than any single property being set.
                LayoutControls();
            }

            // Every handled change, and any unhandled one, ends with this control and its parent
            // being repainted.
            this.Invalidate();

            this.Parent.Refresh();
        }

        /// <summary>Initializes a new instance of the <see cref="BannerControl"/> class.</summary>
        public BannerControl()
		{
            InitializeComponent();
        }

        /// <summary>Performs the <see cref="UserControl.OnLoad"/> action by lauout controls.</summary>
        /// <param name="e">The event arguments.</param>
        protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			
			// Layout runs on load as well as on resize, because the size the control is given at
			// load can differ from its designer size.
			LayoutControls();
		}

        /// <summary>Performs the <see cref="UserControl.OnResize"/> action by lauout controls.</summary>
        /// <param name="e">The event arguments.</param>
        protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			
			// Any resize recomputes the text width, so the text keeps filling the space next to
			// the picture.
			LayoutControls();
		}

        /// <summary>Lays the controls of this control out .</summary>
        private void LayoutControls()
        {
            // Nothing is laid out until a banner is attached. Until then the designer positions
            // stay in effect.
            if (this._banner != null)
            {
                bool HasImage = this.PictureBox_RestrictionsImage.Image != null;

                // The picture box is hidden when it holds no image, and the text then fills the
                // whole control.
                this.PictureBox_RestrictionsImage.Visible = HasImage;

                if (HasImage)
                {
                    // A banner size with a zero or negative dimension keeps the picture box's
                    // current size rather than applying it.
                    if ((this._banner.ImageSize.Width > 0) && (this._banner.ImageSize.Height > 0))
                    {
                        this.PictureBox_RestrictionsImage.Size = this._banner.ImageSize;
                    }
                }

                if ((this._banner.Alignment == ImageAlignment.Left))
                {
                    this.PictureBox_RestrictionsImage.Location = new Point(0, 0);

                    if (HasImage)
                    {
                        // An 18-pixel gap separates picture and text. For example, a 400-wide
                        // control with a 100-wide picture puts the text at x = 118 and makes it
                        // 400 - 100 - 18 = 282 wide.
                        this.TextBox_RestrictionsDescription.Location = new Point(this.PictureBox_RestrictionsImage.Right + 18, 0);
                        int W = Size.Width - this.PictureBox_RestrictionsImage.Width - 18;

                        // When the picture is as wide as the control or wider, the computed width
                        // is zero or negative. It is clamped to 1 so the text box always gets a
                        // positive width.
                        if (W < 1)
                        {
                            W = 1;
                        }

                        this.TextBox_RestrictionsDescription.Width = W;

                        this.TextBox_RestrictionsDescription.Height = this.Size.Height;
                    }
                    else
                    {
                        this.TextBox_RestrictionsDescription.Location = new Point(0, 0);
                        this.TextBox_RestrictionsDescription.Size = this.Size;
                    }
                }
                else
                {
                    // With right alignment the text comes first. Its width must be set before the
                    // picture is placed, because the picture's location is taken from the text
                    // box's Right edge.
                    this.TextBox_RestrictionsDescription.Location = new Point(0, 0);

                    if (HasImage)
                    {
                        int W = Size.Width - this.PictureBox_RestrictionsImage.Width - 18;

                        if (W < 1)
                        {
                            W = 1;
                        }

                        this.TextBox_RestrictionsDescription.Width = W;

                        // The picture follows the text after the same 18-pixel gap. For example, a
                        // 400-wide control with a 100-wide picture gives text 282 wide, so the
                        // picture starts at x = 300.
                        this.PictureBox_RestrictionsImage.Location = new Point(this.TextBox_RestrictionsDescription.Right + 18, 0);

                        this.TextBox_RestrictionsDescription.Height = this.Size.Height;
                    }
                    else
                    {
                        this.TextBox_RestrictionsDescription.Size = this.Size;
                    }
                }
            }
        }

        /// <summary>Performs the <see cref="UserControl.BackColorChanged"/> action by changing back color.</summary>
        /// <param name="sender">The object generating the invokation.</param>
        /// <param name="e">The event arguments.</param>
        private void RestrictionsControl_BackColorChanged(object sender, EventArgs e)
        {
            // Both child controls take the control's back color, so the banner shows as one
            // uniform surface.
            this.TextBox_RestrictionsDescription.BackColor = this.PictureBox_RestrictionsImage.BackColor = this.BackColor;
        }

        /// <summary>Performs the <see cref="UserControl.ForeColorChanged"/> action by changing for color.</summary>
        /// <param name="sender">The object generating the invokation.</param>
        /// <param name="e">The event arguments.</param>
        private void RestrictionsControl_ForeColorChanged(object sender, EventArgs e)
        {
            // Only the text takes the fore color, because a picture box has no text to color.
            this.TextBox_RestrictionsDescription.ForeColor = this.ForeColor;
        }

        /// <summary>Releases the unmanaged resources used by the <see cref="BannerControl"/> and optionally releases the managed resources.</summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>Initializes the items of the <see cref="BannerControl"/> windows control designer.</summary>
        private void InitializeComponent()
        {
            this.TextBox_RestrictionsDescription = new System.Windows.Forms.RichTextBox();
            this.PictureBox_RestrictionsImage = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox_RestrictionsImage)).BeginInit();
            this.SuspendLayout();
            // 
            // RestrictionsDescription
            // 
            this.TextBox_RestrictionsDescription.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.TextBox_RestrictionsDescription.Location = new System.Drawing.Point(415, 18);
            this.TextBox_RestrictionsDescription.Name = "TextBox_RestrictionsDescription";
            this.TextBox_RestrictionsDescription.ReadOnly = true;
            this.TextBox_RestrictionsDescription.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
            this.TextBox_RestrictionsDescription.Size = new System.Drawing.Size(384, 71);
            this.TextBox_RestrictionsDescription.TabIndex = 1;
            this.TextBox_RestrictionsDescription.Text = "";
            // 
            // PictureBox_RestrictionsImage
            // 
            this.PictureBox_RestrictionsImage.Location = new System.Drawing.Point(18, 18);
            this.PictureBox_RestrictionsImage.Name = "PictureBox_RestrictionsImage";
            this.PictureBox_RestrictionsImage.Size = new System.Drawing.Size(5, 71);
            this.PictureBox_RestrictionsImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.PictureBox_RestrictionsImage.TabIndex = 0;
            this.PictureBox_RestrictionsImage.TabStop = false;
            // 
            // BannerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.TextBox_RestrictionsDescription);
            this.Controls.Add(this.PictureBox_RestrictionsImage);
            this.Name = "BannerControl";
            this.Size = new System.Drawing.Size(103, 36);
            this.BackColorChanged += new System.EventHandler(this.RestrictionsControl_BackColorChanged);
            this.ForeColorChanged += new System.EventHandler(this.RestrictionsControl_ForeColorChanged);
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox_RestrictionsImage)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
