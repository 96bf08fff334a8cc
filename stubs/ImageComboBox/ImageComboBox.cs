// Stands in for the ImageComboBox library (an owner-drawn combo box that shows an image before each item's text),
// used by src/Controls/GridView/GridControl.cs and src/DesignViewer/Controls/GridControl2.cs; built on WinForms ComboBox.
using System.Drawing;
using System.Windows.Forms;

namespace ImageComboBox
{
    /// <summary>One entry of an ImageComboBox: text, an image (by index in the box's ImageList, or its own) and data.</summary>
    public class ImageComboBoxItem : Telerik.WinControls.UI.RadListDataItem
    {
        public ImageComboBoxItem(string text) { Text = text; }

        public ImageComboBoxItem(ImageList imageList, object itemData) { ItemData = itemData; }

        public ImageComboBoxItem(Image image, object itemData) { Image = image; ItemData = itemData; }

        public int ImageIndex { get; set; } = -1;
        public Image Image { get; set; }
        public object ItemData { get => Value; set => Value = value; }

        public override string ToString() => Text ?? ItemData?.ToString() ?? string.Empty;
    }

    /// <summary>A drop-down list that draws each item's image and its formatted text.</summary>
    public class ImageComboBox : ComboBox
    {
        public ImageComboBox()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
            DropDownStyle = ComboBoxStyle.DropDownList;
        }

        public ImageList ImageList { get; set; }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0 && e.Index < Items.Count)
            {
                object item = Items[e.Index];
                var imageItem = item as ImageComboBoxItem;
                Image image = imageItem?.Image;
                if (image == null && imageItem != null && ImageList != null && imageItem.ImageIndex >= 0 && imageItem.ImageIndex < ImageList.Images.Count)
                    image = ImageList.Images[imageItem.ImageIndex];
                int left = e.Bounds.Left;
                if (image != null)
                {
                    int side = e.Bounds.Height;
                    e.Graphics.DrawImage(image, new Rectangle(left, e.Bounds.Top, side, side));
                    left += side + 2;
                }
                TextRenderer.DrawText(e.Graphics, GetItemText(item), e.Font,
                    new Rectangle(left, e.Bounds.Top, e.Bounds.Right - left, e.Bounds.Height), e.ForeColor,
                    TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
            }
            e.DrawFocusRectangle();
            base.OnDrawItem(e);
        }
    }
}
