/*
 * Reads upgrade, app-parameter and proxy settings from the service; the proxy calls come after
 * login and leave statu at 0.
 */
using TelroRex.Entity;
using Xunit;

namespace BackEnd.Tests
{
    public class UpgradeTests : ServiceTest
    {
        [Fact]
        public void UpgradeInfoAppParametersAndProxies()
        {
            Assert.Equal("127.0.0.1:18081", api.getUpgradeInfo());
            string msg = "";
            UpgradeInfo upgrade = api.getUpgradeInfoNew("19", ref msg);
            Assert.Equal(20, upgrade.versions);
            Assert.Equal("2.0.0", upgrade.versions_name);
            // From version 20 there is nothing newer, so null comes back.
            Assert.Null(api.getUpgradeInfoNew("20", ref msg));
            Assert.Equal("127.0.0.1", api.getAppParam(ref msg).steam_ip);

            LogIn();
            int statu = 0;
            Assert.Equal("127.0.0.1:1080", api.getSockProxy(ref statu));
            Assert.Equal("127.0.0.1:1080", api.getVPNProxy(ref statu));
            Assert.Equal(0, statu);
        }
    }
}
