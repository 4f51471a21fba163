/*
 * Checks that GetHelpText puts both given values, each followed by "bar", into the help for a
 * control of frm_DNVOSF101, and gives an empty string for an unknown control.
 */
using PET.EngineeringModels.Common;
using Xunit;

namespace MainProg.Tests
{
    public class HelpTextTests
    {
        [Fact]
        public void TestRefPressureHelpShowsBothValues()
        {
            string text = CommonFunctions.GetHelpText("frm_DNVOSF101", "txtTestRefPressure", 120.06, 10.06);

            Assert.Contains("120.06 bar", text);
            Assert.Contains("10.06 bar", text);
        }

        [Fact]
        public void MissingKeyGivesEmptyText()
        {
            Assert.Equal("", CommonFunctions.GetHelpText("frm_DNVOSF101", "noSuchControl"));
        }
    }
}
