using System;
using System.ComponentModel;
using System.Globalization;
using EVRALIX.Draw;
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
    }
}
