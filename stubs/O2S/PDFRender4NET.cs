// Stand-in for O2S PDFRender4NET (O2S.Components.PDFRender4NET.PDFFile): the page count and page sizes come from the
// PDF through PdfPig. Rendering is NOT done: no served package here rasterises PDF, so GetPageImage returns a blank
// white bitmap of the page's size at the asked resolution.
using System;
using System.Drawing;
using UglyToad.PdfPig;

namespace O2S.Components.PDFRender4NET
{
    public class PDFFile : IDisposable
    {
        readonly PdfDocument pdf;

        PDFFile(PdfDocument pdf)
        {
            this.pdf = pdf;
        }

        public static PDFFile Open(string fileName) => new PDFFile(PdfDocument.Open(fileName));

        public int PageCount => pdf.NumberOfPages;

        /// <summary>A blank page (see the top of this file) for the 0-based page index, at dpi dots per inch.</summary>
        public Bitmap GetPageImage(int pageIndex, float dpi)
        {
            var page = pdf.GetPage(pageIndex + 1);
            var bitmap = new Bitmap(Math.Max(1, (int)(page.Width / 72 * dpi)), Math.Max(1, (int)(page.Height / 72 * dpi)));
            bitmap.SetResolution(dpi, dpi);
            using (var g = Graphics.FromImage(bitmap))
                g.Clear(Color.White);
            return bitmap;
        }

        public void Dispose() => pdf.Dispose();
    }
}
