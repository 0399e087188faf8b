using Obtavik.DesktopConnector.Common.Configuration;
using Obtavik.DesktopConnector.Common.Util;
using Xunit;

namespace DesktopConnector.Tests
{
    public class VersionValidatorTests
    {
        [Fact]
        public void VersionsCompareNumericallyPartByPart()
        {
            Assert.True(VersionValidator.ValidateVersion("1.10", "1.9"));
            Assert.False(VersionValidator.ValidateVersion("1.9", "1.10"));
            Assert.True(VersionValidator.ValidateVersion("6.2", "6.2.0.0"));
            Assert.False(VersionValidator.ValidateVersion("6.2", "6.2.0.1"));
            Assert.True(Config.ValidateDesktopVersion("1.0.0.0"));
        }
    }
}
