/*
 * Static helpers for System.Drawing images and WinForms PictureBox controls, covering image
 * conversion, scaling, rotation, cropping, temp saving, page counting and TIFF re-encoding. The
 * box methods resize a PictureBox and then hand it to LayoutPictureBox, which positions it inside
 * its parent Panel from the panel's size, padding and scroll values. The file helpers choose how
 * to count pages by extension: IsImagePath matches ".pdf" and IsPdfPath matches ".tif" or ".tiff".
 * LoadImageFromFile, GetImageFrameCount and SaveImageWithEncoder release file handles before
 * returning or before they replace the file.
 */
namespace EVRALIX.Draw.ImagesUtils
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    internal class ImageUtil
    {
        /// <summary>
        /// Returns a 1bpp image from brightness thresholding. Any input that is not 24bpp RGB is
        /// first redrawn into a new 24bpp bitmap and the caller's bitmap is disposed, so the caller
        /// must not use it afterwards.
        /// </summary>
        public static Bitmap ConvertToIndexed(Bitmap pSourceBitmap)
        {
            if (pSourceBitmap.PixelFormat != PixelFormat.Format24bppRgb)
            {
                Bitmap image = new Bitmap(pSourceBitmap.Width, pSourceBitmap.Height, PixelFormat.Format24bppRgb);
                Graphics graphics = Graphics.FromImage(image);
                graphics.DrawImage(pSourceBitmap, new Rectangle(0, 0, pSourceBitmap.Width, pSourceBitmap.Height), 0, 0, pSourceBitmap.Width, pSourceBitmap.Height, GraphicsUnit.Pixel);
                pSourceBitmap.Dispose();
                graphics.Dispose();
                pSourceBitmap = image;
            }
            // The source stays locked until the loops finish so pixels can be read straight from
            // unmanaged memory through Scan0.
            BitmapData sourceData = pSourceBitmap.LockBits(new Rectangle(0, 0, pSourceBitmap.Width, pSourceBitmap.Height), ImageLockMode.ReadOnly, pSourceBitmap.PixelFormat);
            Bitmap bitmap = new Bitmap(pSourceBitmap.Width, pSourceBitmap.Height, PixelFormat.Format1bppIndexed);
            BitmapData indexedData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadWrite, PixelFormat.Format1bppIndexed);
            for (int i = 0; i <= checked(pSourceBitmap.Height - 1); i += 1)
            {
                for (int j = 0; j <= checked(pSourceBitmap.Width - 1); j += 1)
                {
                    // Rows are Stride bytes apart and each 24bpp pixel takes 3 bytes. For row 2
                    // and column 5 with a stride of 300, the offset is 600 + 15 = 615.
                    int offset = checked((i * sourceData.Stride) + (j * 3));
                    // The bytes are stored in blue, green, red order, so offset+2 is red and
                    // offset is blue.
                    Color color = Color.FromArgb(Marshal.ReadByte(sourceData.Scan0, checked(offset + 2)), Marshal.ReadByte(sourceData.Scan0, checked(offset + 1)), Marshal.ReadByte(sourceData.Scan0, offset));
                    // Pixels with HSL brightness above 0.7 get their bit set to 1. The other bits
                    // are left as they are.
                    if (color.GetBrightness() > 0.7f)
                    {
                        new ImageUtil().SetIndexedPixel(j, i, indexedData, true);
                    }
                }
            }
            bitmap.UnlockBits(indexedData);
            pSourceBitmap.UnlockBits(sourceData);
            return bitmap;
        }

        public static void ScaleImage(ref Image pSourceImage, float pResizeFactor)
        {
            // Works on a Bitmap copy and replaces the caller's reference with a new bitmap of the
            // scaled size. A factor of 0.5 on an 800x600 image gives 400x300.
            Bitmap bitmap = new Bitmap(pSourceImage);
            checked
            {
                Bitmap scaledImage = new Bitmap((int)Math.Round(unchecked((double)bitmap.Width * pResizeFactor)), (int)Math.Round(unchecked((double)bitmap.Height * pResizeFactor)));
                Graphics graphics = Graphics.FromImage(scaledImage);
                // The image is drawn one pixel wider and taller than the target.
                graphics.DrawImage(bitmap, 0, 0, scaledImage.Width + 1, scaledImage.Height + 1);
                bitmap = null;
                graphics.Dispose();
                pSourceImage = scaledImage;
            }
        }

        /// <summary>
        /// Chooses the smaller of the two box-to-image ratios so the whole image fits the box. A
        /// 400x300 box and an 800x400 image give ratios 0.5 and 0.75, so 0.5 is used and the result
        /// is 400x200.
        /// </summary>
        public static void ScaleBoxToImage(ref PictureBox pObjPictureBox, ref Image pSourceImage)
        {
            float widthRatio = pObjPictureBox.Width / (float)pSourceImage.Width;
            float heightRatio = pObjPictureBox.Height / (float)pSourceImage.Height;
            float ratio;
            if (widthRatio > heightRatio)
            {
                ratio = heightRatio;
            }
            else
            {
                ratio = widthRatio;
            }
            ScaleImage(ref pSourceImage, ratio);
        }

        /// <summary>
        /// Rotates the shown image 90 degrees clockwise in place, then swaps the box's width and
        /// height to match the new orientation before re-laying it out.
        /// </summary>
        public static void NormalizeOrientation(ref PictureBox pObjPictureBox)
        {
            var pic = pObjPictureBox.Image;
            pic.RotateFlip(RotateFlipType.Rotate90FlipNone);
            ReadBoxDimensions(ref pObjPictureBox);
            LayoutPictureBox(ref pObjPictureBox);
            pObjPictureBox.Refresh();
        }

        /// <summary>
        /// Does the same as NormalizeOrientation but rotates 270 degrees clockwise, which undoes
        /// it.
        /// </summary>
        public static void ApplyOrientation(ref PictureBox pObjPictureBox)
        {
            var pic = pObjPictureBox.Image;
            pic.RotateFlip(RotateFlipType.Rotate270FlipNone);
            ReadBoxDimensions(ref pObjPictureBox);
            LayoutPictureBox(ref pObjPictureBox);
            pObjPictureBox.Refresh();
        }

        /// <summary>
        /// Swaps the box's width and height. It reads no image dimensions.
        /// </summary>
        public static void ReadBoxDimensions(ref PictureBox pObjPictureBox)
        {
            int oldHeight = pObjPictureBox.Height;
            int oldWidth = pObjPictureBox.Width;
            pObjPictureBox.Width = oldHeight;
            pObjPictureBox.Height = oldWidth;
        }

        /// <summary>
        /// Positive turns rotate clockwise in 90-degree steps and negative turns use 270-degree
        /// steps. For example, -3 gives three 270-degree rotations. Zero leaves the image
        /// unchanged.
        /// </summary>
        public static void RotateImage(ref Image pSourceImage, int pTurns)
        {
            checked
            {
                if (pTurns >= 0)
                {
                    for (int i = 1; i <= pTurns; i++)
                    {
                        pSourceImage.RotateFlip(RotateFlipType.Rotate90FlipNone);
                    }
                }
                else
                {
                    for (int i = 1; i <= Math.Abs(pTurns); i++)
                    {
                        pSourceImage.RotateFlip(RotateFlipType.Rotate270FlipNone);
                    }
                }
            }
        }

        /// <summary>
        /// Makes the box match the image's pixel size. It does nothing when the box or its image is
        /// null.
        /// </summary>
        public static void SetBoxToImageSize(ref PictureBox pictureBox)
        {
            if (pictureBox == null || pictureBox.Image == null)
            {
                return;
            }
            pictureBox.Width = pictureBox.Image.Width;
            pictureBox.Height = pictureBox.Image.Height;
        }

        public static void ScaleBoxByRatio(ref PictureBox pictureBox)
        {
            if (pictureBox == null || pictureBox.Parent == null)
            {
                return;
            }
            // Fits the box to the parent width less 18 and keeps the image's aspect ratio. With a
            // parent 518 wide and a 1000x800 image, the width is 500, the ratio is 0.5 and the
            // height is 400.
            pictureBox.Width = checked(pictureBox.Parent.Size.Width - 18);
            double num = pictureBox.Width / (double)pictureBox.Image.Width;
            pictureBox.Height = checked((int)Math.Round(unchecked(pictureBox.Image.Height * num)));
        }

        public static void CenterPictureBox(ref PictureBox pictureBox)
        {
            if (pictureBox == null || pictureBox.Parent == null)
            {
                return;
            }
            // The parent size is read twice because Size is a struct copied from the parent on
            // each access.
            Size s = pictureBox.Parent.Size;
            int num = checked(s.Width - 18);
            s = pictureBox.Parent.Size;
            SetBoxSize(ref pictureBox, num, checked(s.Height - 18));
            // Runs after SetBoxSize, so this origin replaces the location LayoutPictureBox
            // computed.
            pictureBox.Location = new Point(0, 0);
        }

        public static void EnlargePictureBox(ref PictureBox pictureBox)
        {
            if (pictureBox == null || pictureBox.Parent == null)
            {
                return;
            }
            // Grows both sides by 25% and truncates, so 400x300 becomes 500x375. ShrinkPictureBox
            // divides by 1.25, which returns to 400x300.
            SetBoxSize(ref pictureBox, (int)(pictureBox.Width * 1.25), (int)(pictureBox.Height * 1.25));
        }

        public static void ShrinkPictureBox(ref PictureBox pictureBox)
        {
            if (pictureBox == null)
            {
                return;
            }
            SetBoxSize(ref pictureBox, (int)(pictureBox.Width / 1.25), (int)(pictureBox.Height / 1.25));
        }

        /// <summary>
        /// Each resize goes through here so the box is re-centred or re-anchored right after its
        /// size changes.
        /// </summary>
        public static void SetBoxSize(ref PictureBox pictureBox, int pWidth, int pHeight)
        {
            pictureBox.Width = pWidth;
            pictureBox.Height = pHeight;
            LayoutPictureBox(ref pictureBox);
        }

        /// <summary>
        /// Requires a non-null parent that is a Panel, because of the cast below. A side smaller
        /// than the parent is centred on that axis and offset by the padding. A side that is equal
        /// or larger is pinned to the padding less the scroll value.
        /// </summary>
        public static void LayoutPictureBox(ref PictureBox pPictureBox)
        {
            checked
            {
                Size s = pPictureBox.Size;
                Size pSize = pPictureBox.Parent.Size;
                System.Windows.Forms.Padding margin = pPictureBox.Parent.Padding;
                int padLeft = margin.Left;
                int padTop = margin.Top;
                Panel parent = (Panel)pPictureBox.Parent;
                int scrollX = parent.HorizontalScroll.Value;
                int scrollY = parent.VerticalScroll.Value;
                Point point;
                // The box is narrower but taller than the parent, so it is centred horizontally
                // and follows the vertical scroll.
                if (s.Width < pSize.Width && s.Height > pSize.Height)
                {
                    point = new Point((pSize.Width - s.Width) / 2 + padLeft, padTop - scrollY);
                }
                else if (s.Width > pSize.Width && s.Height < pSize.Height)
                {
                    point = new Point(padLeft - scrollX, (pSize.Height - s.Height) / 2 + padTop);
                }
                else if (s.Width < pSize.Width && s.Height < pSize.Height)
                {
                    // Both sides are smaller. A 300x200 box in a 500x400 parent with no padding
                    // goes to (100, 100).
                    point = new Point((pSize.Width - s.Width) / 2 + padLeft, (pSize.Height - s.Height) / 2 + padTop);
                }
                else
                {
                    // This branch also catches sizes equal to the parent on either axis, since the
                    // tests above use strict comparisons.
                    point = new Point(padLeft - scrollX, padTop - scrollY);
                }
                pPictureBox.Location = point;
                pPictureBox.Bounds = new Rectangle(point, s);
            }
        }

        /// <summary>
        /// Gives every PictureBox in the same parent, including this one, the parent size less 18
        /// on each side and puts it at the origin. Controls of other types are left unchanged.
        /// </summary>
        public static void ArrangeChildControls(ref PictureBox pObjPictureBox)
        {
            Control parent = pObjPictureBox.Parent;
            if (parent != null)
            {
                Size s = pObjPictureBox.Parent.Size;
                int childHeight = checked(s.Height - 18);
                s = pObjPictureBox.Parent.Size;
                int childWidth = checked(s.Width - 18);
                Point point = new Point(0, 0);
                foreach (Control child in pObjPictureBox.Parent.Controls)
                {
                    if (child is PictureBox)
                    {
                        child.Height = childHeight;
                        child.Width = childWidth;
                        child.Location = point;
                    }
                }
            }
        }

        /// <summary>
        /// The output size is the source size times 0.7 times the factor. For example, a 1000-wide
        /// image with factor 2 becomes 1400 wide. Factors below 1 throw.
        /// </summary>
        public static Image ResizeImage(Image pSourceImage, int pResizeFactor)
        {
            if (pResizeFactor < 1)
            {
                throw new Exception("Invalid parameter update ! Minimum three parameters expected");
            }
            Bitmap bitmap = new Bitmap(checked((int)Math.Round(unchecked(pSourceImage.Width * 0.7f * pResizeFactor))), checked((int)Math.Round(unchecked(pSourceImage.Height * 0.7f * pResizeFactor))));
            Graphics graphics = Graphics.FromImage(bitmap);
            graphics.InterpolationMode = InterpolationMode.HighQualityBilinear;
            graphics.DrawImage(pSourceImage, new Rectangle(0, 0, bitmap.Width, bitmap.Height), 0, 0, pSourceImage.Width, pSourceImage.Height, GraphicsUnit.Pixel);
            graphics.Dispose();
            return bitmap;
        }

        /// <summary>
        /// Builds a TIFF path in the temp folder from a fixed prefix and the current time to the
        /// millisecond. Two saves in the same millisecond produce the same name.
        /// </summary>
        public static string SaveImageToTemp(Image pSourceImage)
        {
            string tempPrefix = Path.GetTempPath() + "\\IWURTP";
            string timestamp = string.Format("{0:yyyyMMddHHmmssfff}", DateTime.Now);
            string fileName = tempPrefix + timestamp + ".tif";
            pSourceImage.Save(fileName, ImageFormat.Tiff);
            return fileName;
        }

        /// <summary>
        /// Copies the chosen page into a new bitmap so the stream can be closed. An image from
        /// Image.FromStream needs its stream open for its whole life, and the copy does not. The
        /// index is zero-based and must be a valid page.
        /// </summary>
        public static Image LoadImageFromFile(string pFilePath, int pFrameIndex)
        {
            FileStream fileStream;
            checked
            {
                fileStream = new FileStream(pFilePath, FileMode.Open, FileAccess.Read);
                Bitmap bitmap = (Bitmap)Image.FromStream(fileStream);
                bitmap.SelectActiveFrame(FrameDimension.Page, pFrameIndex);
                Bitmap frameCopy = new Bitmap(bitmap.Width, bitmap.Height);
                Graphics graphics = Graphics.FromImage(frameCopy);
                graphics.InterpolationMode = InterpolationMode.Bicubic;
                graphics.DrawImage(bitmap, 0, 0, bitmap.Width, bitmap.Height);
                graphics.Dispose();
                fileStream.Close();
                return frameCopy;
            }
        }

        /// <summary>
        /// A ".pdf" path is opened as a PDF and its PageCount is read, and an error while reading
        /// the count gives 0. A ".tif" or ".tiff" path counts image frames. Any other path returns
        /// 0.
        /// </summary>
        public static int CountPages(string pFilePath, string pUserPassword = "")
        {
            int result = 0;
            if (IsImagePath(pFilePath))
            {
                O2S.Components.PDFRender4NET.PDFFile pDFFile = O2S.Components.PDFRender4NET.PDFFile.Open(pFilePath);
                try
                {
                    result = pDFFile.PageCount;
                }
                catch
                {
                }
                finally
                {
                    if (pDFFile != null)
                    {
                        pDFFile.Dispose();
                    }
                }
                return result;
            }
            if (IsPdfPath(pFilePath))
            {
                result = GetImageFrameCount(pFilePath);
            }
            return result;
        }

        public static int GetImageFrameCount(string pFilePath)
        {
            int result = 0;
            // Image.FromFile keeps the file locked until the image is disposed, which the next
            // lines do.
            Bitmap pImage = (Bitmap)Image.FromFile(pFilePath);
            result = pImage.GetFrameCount(FrameDimension.Page);
            pImage.Dispose();
            return result;
        }

        /// <summary>
        /// Failures are shown to the user in a message box and are not thrown, so callers cannot
        /// tell whether the delete succeeded.
        /// </summary>
        static public void DeleteFileSafely(string Path)
        {
            try
            {
                File.Delete(Path);
            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.Message, "Delete File Failed");
            }
        }

        public static bool IsPdfPath(string pPath)
        {
            if ((pPath == null ? 0 : 1) == 0)
            {
                return false;
            }
            // Case-insensitive, so "scan.TIF" and "scan.tiff" match but "scan.tif.bak" does not.
            return Regex.IsMatch(pPath, "\\.(tiff?)$", RegexOptions.IgnoreCase);
        }

        public static bool IsImagePath(string pPath)
        {
            if ((pPath == null ? 0 : 1) == 0)
            {
                return false;
            }
            return Regex.IsMatch(pPath, "\\.(pdf)$", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// The rectangle must lie within the bitmap, or Clone throws. The copy keeps the source
        /// pixel format.
        /// </summary>
        public static Bitmap CropBitmap(ref Bitmap pSourceBitmap, int pXStart, int pYStart, int pWidth, int pHeight)
        {
            Rectangle pRectangle = new Rectangle(pXStart, pYStart, pWidth, pHeight);
            return pSourceBitmap.Clone(pRectangle, pSourceBitmap.PixelFormat);
        }

        /// <summary>
        /// Re-encodes a TIFF file in place with LZW compression. The temp copy sits in the same
        /// folder, named as the original plus the current tick count.
        /// </summary>
        public static void SaveImageWithEncoder(string pFilePath)
        {
            Bitmap pSourceImage = null;
            EncoderParameters pEncoderParameters = null;
            ImageCodecInfo encoderInfo = GetEncoderInfo("image/tiff");
            EncoderParameter pCompression = null;
            EncoderParameter pValue = null;
            string pTempPath = Path.Combine(Path.GetDirectoryName(pFilePath), Path.GetFileNameWithoutExtension(pFilePath) + DateTime.Now.Ticks.ToString() + Path.GetExtension(pFilePath));
            pSourceImage = (Bitmap)Image.FromFile(pFilePath);
            int num = pSourceImage.GetFrameCount(FrameDimension.Page);
            pEncoderParameters = new EncoderParameters(2);
            pCompression = new EncoderParameter(System.Drawing.Imaging.Encoder.Compression, (long)EncoderValue.CompressionLZW);
            pValue = new EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (long)EncoderValue.MultiFrame);
            pEncoderParameters.Param[0] = pCompression;
            pEncoderParameters.Param[1] = pValue;
            // The first save uses MultiFrame, each later page is added with FrameDimensionPage,
            // and Flush finishes the multi-page file. If that order is broken, the TIFF is not
            // written as one multi-page file.
            pSourceImage.Save(pTempPath, encoderInfo, pEncoderParameters);
            checked
            {
                if (num > 1)
                {
                    for (int i = 1; i <= num - 1; i++)
                    {
                        pSourceImage.SelectActiveFrame(FrameDimension.Page, i);
                        pEncoderParameters.Param[1] = new EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (long)EncoderValue.FrameDimensionPage);
                        pSourceImage.SaveAdd(pSourceImage, pEncoderParameters);
                    }
                }
            }
            pEncoderParameters.Param[1] = new EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (long)EncoderValue.Flush);
            pSourceImage.SaveAdd(pEncoderParameters);
            // Disposing releases the lock Image.FromFile holds on the original file, which must
            // happen before it can be deleted below.
            pSourceImage.Dispose();
            // If the delete fails, the temp copy is removed and the error is passed on to the
            // caller.
            while (File.Exists(pFilePath))
            {
                try
                {
                    File.Delete(pFilePath);
                }
                catch
                {
                    File.Delete(pTempPath);
                    throw;
                }
            }
            File.Move(pTempPath, pFilePath);
        }

        protected void SetIndexedPixel(int x, int y, BitmapData bmd, bool pixel)
        {
            checked
            {
                // Each row has Stride bytes with 8 pixels per byte, and the leftmost pixel is the
                // high bit. For x = 10, the code uses byte 1 of the row with mask 128 >> 2 = 32.
                int index = y * bmd.Stride + (x >> 3);
                byte b = Marshal.ReadByte(bmd.Scan0, index);
                byte value = (byte)(128 >> (x & 7));
                if (pixel)
                {
                    b = (byte)(b | value);
                }
                else
                {
                    // XOR with 0xFF inverts the mask so only this pixel's bit is cleared.
                    b = (byte)(b & (0xFF ^ value));
                }
                Marshal.WriteByte(bmd.Scan0, index, b);
            }
        }

        /// <summary>
        /// Returns the first installed encoder whose MIME type matches exactly, or null if none
        /// matches.
        /// </summary>
        private static ImageCodecInfo GetEncoderInfo(string mimeType)
        {
            checked
            {
                int index = 0;
                ImageCodecInfo[] imageEncoders = ImageCodecInfo.GetImageEncoders();
                while (index < imageEncoders.Length)
                {
                    if (imageEncoders[index].MimeType == mimeType)
                    {
                        return imageEncoders[index];
                    }
                    index += 1;
                }
                return null;
            }
        }
    }
}
