/*
 * Renders images into square icons and fetches shell icons for file paths through Win32 calls.
 * CreateThumbnailIcon draws the source onto a new square bitmap, either stretched or letterboxed
 * to keep its proportions, then turns that bitmap into an Icon. GetFileIcon asks the shell for a
 * path's icon from file attributes alone. Both copy the Icon from a native HICON and then release
 * that handle with DestroyIcon, so the returned Icon does not depend on the handle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using EVRALIX.Win32;

namespace EVRALIX.Draw
{
    internal class IconImage
    {
        /// <summary>
        /// Passed as the attributes in GetFileIcon. With UseFileAttributes set, the shell picks the
        /// icon from these attributes and the path's name rather than reading the file.
        /// </summary>
        public static readonly int DefaultFileAttribute = 128;
        public static Icon CreateThumbnailIcon(Image source, int sideLength, bool keepAspectRatio)
        {
            Bitmap bitmap = new Bitmap(sideLength, sideLength);
            Graphics graphics = Graphics.FromImage(bitmap);
            int x = 0;
            int y = 0;
            int drawWidth;
            int drawHeight;
            // A square source, or any source when stretching is allowed, fills the whole square.
            if (!keepAspectRatio || source.Height == source.Width)
            {
                x = (y = 0);
                drawWidth = (drawHeight = sideLength);
            }
            else
            {
                // For a 200x100 source and sideLength 32, aspectRatio is 2, so the image is drawn
                // 32x16 at y = 8, centred vertically. A 100x200 source gives 16x32 at x = 8.
                float aspectRatio = source.Width / (float)source.Height;
                if (aspectRatio > 1.0)
                {
                    drawWidth = sideLength;
                    drawHeight = (int)(sideLength / aspectRatio);
                    x = 0;
                    y = (sideLength - drawHeight) / 2;
                }
                else
                {
                    drawWidth = (int)(sideLength * aspectRatio);
                    drawHeight = sideLength;
                    y = 0;
                    x = (sideLength - drawWidth) / 2;
                }
            }
            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            graphics.DrawImage(source, x, y, drawWidth, drawHeight);
            graphics.Flush();
			// The icon is copied from an HICON taken from the bitmap, and that native handle is
			// then released.
			IntPtr hIcon = bitmap.GetHicon();
			Icon icon = (Icon)Icon.FromHandle(hIcon).Clone();
			DestroyIcon(hIcon);
			return icon;
        }
        [DllImport("shell32.dll", EntryPoint = "SHGetFileInfo")]
        public static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);
        [DllImport("shell32.dll", EntryPoint = "SHGetFileInfo", CharSet = CharSet.Auto)]
        public static extern int SHGetFileInfo(string pszPath, FileAttribute dwFileAttributes, out SHFILEINFO psfi, uint cbFileInfo, SHGFI uFlags);
        [DllImport("user32.dll", EntryPoint = "DestroyIcon")]
        private static extern bool DestroyIcon(IntPtr hIcon);

		public static Icon GetFileIcon(string sFile, bool smallIcons)
		{
			var info = new SHFILEINFO(true);
			var cbFileInfo = Marshal.SizeOf(info);
			var flags = smallIcons ? SHGFI.Icon | SHGFI.SmallIcon | SHGFI.UseFileAttributes : SHGFI.Icon | SHGFI.LargeIcon | SHGFI.UseFileAttributes;

			SHGetFileInfo(sFile, (FileAttribute)DefaultFileAttribute, out info, (uint)cbFileInfo, flags);

			Icon icon = (Icon)Icon.FromHandle(info.Icon).Clone();
			DestroyIcon(info.Icon);
			return icon;
		}
	}
}
