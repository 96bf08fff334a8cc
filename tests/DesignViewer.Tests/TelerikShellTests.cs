using System.Drawing;
using EVRALIX.Controls;
using Xunit;

namespace DesignViewer.Tests
{
    public class TelerikShellTests
    {
        private static Bitmap Draw(WorkbenchTitleBar bar)
        {
            Bitmap bitmap = new Bitmap(bar.Width, bar.Height);
            bar.DrawToBitmap(bitmap, new Rectangle(Point.Empty, bar.Size));
            return bitmap;
        }

        private static int DarkPixels(Bitmap bitmap)
        {
            int dark = 0;
            for (int x = 0; x < bitmap.Width; x++)
            {
                for (int y = 0; y < bitmap.Height - 1; y++)
                {
                    Color c = bitmap.GetPixel(x, y);
                    dark += c.R + c.G + c.B < 200 ? 1 : 0;
                }
            }

            return dark;
        }

        [Fact]
        public void WorkbenchTitleBarPaintsItsFillUnderlineAndCaption()
        {
            using (WorkbenchTitleBar bar = new WorkbenchTitleBar { Size = new Size(300, 24) })
            {
                using (Bitmap empty = Draw(bar))
                {
                    Assert.Equal(Color.FromArgb(193, 17, 210).ToArgb(), empty.GetPixel(5, 5).ToArgb());
                    Assert.Equal(Color.FromArgb(0, 16, 206).ToArgb(), empty.GetPixel(150, 23).ToArgb());
                    Assert.Equal(0, DarkPixels(empty));
                }

                bar.Text = "Diagnostics";
                Assert.Equal("Diagnostics", bar.TextPrimitive.Text);
                using (Bitmap titled = Draw(bar))
                {
                    Assert.True(DarkPixels(titled) > 20);
                    Assert.Equal(Color.FromArgb(193, 17, 210).ToArgb(), titled.GetPixel(5, 5).ToArgb());
                }
            }
        }
    }
}
