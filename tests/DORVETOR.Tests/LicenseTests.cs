/*
 * Checks that CheckLicense.VerifyLicense returns false for an empty code, a wrong code, and a
 * missing or empty monitor serial number, and that HasLicense then stays false.
 */
using SOLVORIO.WEBQA.Client;
using Xunit;

namespace DORVETOR.Tests
{
    public class LicenseTests
    {
        [Theory]
        [InlineData("", "SN0001")]
        [InlineData("WRONGCODE0123456789", "SN0001")]
        [InlineData("WRONGCODE0123456789", null)]
        [InlineData("X", "")]
        public void VerifyLicenseRefusesEmptyWrongAndMonitorlessCodes(string code, string monitorSn)
        {
            var checkLicense = new CheckLicense();

            Assert.False(checkLicense.VerifyLicense(code, monitorSn));
            Assert.False(checkLicense.HasLicense);
        }
    }
}
