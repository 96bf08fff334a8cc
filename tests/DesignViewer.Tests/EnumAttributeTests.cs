using System;
using EVRALIX;
using EVRALIX.Enums;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Tests.Results;
using EVRALIX.Workbench.Configuration;
using Xunit;

namespace DesignViewer.Tests
{
    public class EnumAttributeTests
    {
        [Fact]
        public void StoredTextParsesBackAndDisplayTextIsShown()
        {
            foreach (TestFilterMethod method in Enum.GetValues(typeof(TestFilterMethod)))
            {
                Assert.True(EnumAttributeExtensions.TryParseStringValue(method.GetStringValue(), out TestFilterMethod read));
                Assert.Equal(method, read);
            }
            Assert.Equal("All Unperformed Tests", TestFilterMethod.AllUnperformedTests.GetDisplayValue());
            Assert.False(EnumAttributeExtensions.TryParseStringValue("All Unperformed Tests", out TestFilterMethod none));
            Assert.Equal(TestFilterMethod.AllTests, none);

            var converter = new EnumValueConverter(typeof(TestFilterMethod));
            Assert.Equal("Performed Tests", converter.ConvertToString(TestFilterMethod.PerformedTests));
            Assert.Equal(TestFilterMethod.PerformedTests, converter.ConvertFromString("PerformedTests"));
        }

        [Fact]
        public void MissingAttributeOrMemberGivesEmptyText()
        {
            Assert.Equal("On Demand Fixed", OutcomeType.ODF.GetDescription());
            Assert.Equal("", MenuRights.ShowMainMenu.GetStringValue());
            Assert.Equal("", ((OutcomeType)250).GetDescription());
        }

        [Fact]
        public void RightsDefaultsComeFromTheirAttributes()
        {
            Assert.True(EnumNameProvider.IsDefaultAllowed(MenuRights.ShowMainMenu));
            Assert.False(EnumNameProvider.IsDefaultAllowed(MenuRights.UserToggleMainMenu));
            Assert.False(EnumNameProvider.IsDefaultAllowed((MenuRights)1));
            Assert.Equal(true, EnumExtensions.GetAdditionalValue<bool>(MenuRights.UserToggleMainMenu));
            Assert.Null(EnumExtensions.GetAdditionalValue<int>(MenuRights.UserToggleMainMenu));
            Assert.Equal("Show main menu.", EnumDisplayProvider.GetDisplayText(MenuRights.ShowMainMenu));
        }
    }
}
