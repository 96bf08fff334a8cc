using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml;
using EVRALIX.Draw;
using EVRALIX.Xml;
using Xunit;

namespace DesignViewer.Tests
{
    public class ScaleTests
    {
        [Fact]
        public void ScaleConverterReadsTheDesignerTextAndRejectsOtherCounts()
        {
            TypeConverter converter = TypeDescriptor.GetConverter(typeof(Scale));
            Scale scale = (Scale)converter.ConvertFrom(null, CultureInfo.InvariantCulture, " 2, 0.5 ");
            Assert.Equal(new Scale(2f, 0.5f), scale);
            Assert.Null(converter.ConvertFrom(null, CultureInfo.InvariantCulture, "  "));
            Assert.Throws<ArgumentException>(() => converter.ConvertFrom(null, CultureInfo.InvariantCulture, "1, 2, 3"));
        }

        [Fact]
        public void OverlayScaleSavedUnderACommaCultureOpensTheSameUnderADotCulture()
        {
            Assembly app = typeof(Scale).Assembly;
            var sb = new StringBuilder();
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                using (var w = XmlWriter.Create(sb, new XmlWriterSettings { OmitXmlDeclaration = true }))
                    app.GetType("EVRALIX.Xml.DrawMlWriter").GetMethod("WriteScale").Invoke(null, new object[] { w, new Scale(1.5f, 0.25f), "Scale" });
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                using (var reader = new MlReader(XmlReader.Create(new StringReader(sb.ToString()))))
                {
                    reader.Reader.Read();
                    object read = app.GetType("EVRALIX.Xml.XmlReaderWriterExtensions").GetMethod("ReadScale").Invoke(null, new object[] { reader, "Scale" });
                    Assert.Equal(new Scale(1.5f, 0.25f), read);
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
