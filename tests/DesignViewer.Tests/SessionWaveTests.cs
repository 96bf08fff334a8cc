using System;
using System.ComponentModel;
using EVRALIX.Enums;
using EVRALIX.Workbench.PopupMessages;
using Xunit;

namespace DesignViewer.Tests
{
    public class SessionWaveTests
    {
        // Message icons, display styles and icon sizes are shown and stored by their texts; every value must read back as itself.
        [Theory]
        [InlineData(typeof(MessageIcon))]
        [InlineData(typeof(MessageDisplayStyle))]
        [InlineData(typeof(IconSize))]
        public void MessageEnumTextsReadBackAsTheSameValue(Type type)
        {
            var converter = new EnumValueConverter(type);
            foreach (Enum value in Enum.GetValues(type))
            {
                string shown = (string)converter.ConvertTo(null, null, value, typeof(string));
                Assert.Equal(value, converter.ConvertFrom(null, null, shown));
                Assert.Equal(value, converter.ConvertFrom(null, null, value.GetStringValue()));
            }
        }

        [Fact]
        public void PropertyGridConvertsMessageIconByItsShownText()
        {
            TypeConverter converter = TypeDescriptor.GetConverter(typeof(MessageIcon));
            Assert.Equal("Information Icon", converter.ConvertToString(MessageIcon.Info));
            Assert.Equal(MessageIcon.Gear, converter.ConvertFromString("Gear Icon"));
        }
    }
}
