/*
 * Exercises binding a bot Steam account to the logged-in seller: the binding is checked, posted,
 * refused when repeated, listed under the seller with its fields, then unbound, and a trade link
 * is checked against the bot's id.
 */
using TelroRex.Entity;
using Xunit;

namespace BackEnd.Tests
{
    public class BotTests : ServiceTest
    {
        private const string BotSteamId = "76561198000000011";

        [Fact]
        public void BotIsBoundQueriedAndUnbound()
        {
            LogIn();
            string msg = "";
            int statu = 0;
            // The account starts unbound; msg and statu are reused across calls, so only the last
            // call's values are checked at the end.
            Assert.False(api.isExistsBinding("bot_account", ref msg, ref statu));
            SteamAccountBindingInfo bindingInfo = new SteamAccountBindingInfo()
            {
                bot_name = "Bot1",
                s_steam_uid = BotSteamId,
                account = "bot_account",
                api_key = "BOTKEY1",
                trade_link = "http://127.0.0.1/tradeoffer/new/?partner=39734283&token=Bot1tok"
            };
            Assert.True(api.postAccountSetInfo(bindingInfo, ref msg, ref statu));
            Assert.True(api.isExistsBinding("bot_account", ref msg, ref statu));
            // Posting the same binding a second time is refused.
            Assert.False(api.postAccountSetInfo(bindingInfo, ref msg, ref statu));

            EvsanoUserSteamBindingData bot = Assert.Single(api.queryBuildUserBot(SellerSteamId, "seller01", 1, ref msg, ref statu));
            Assert.Equal(SellerSteamId, bot.masterSteamId);
            Assert.Equal(BotSteamId, bot.steamId);
            Assert.Equal("Bot1", bot.name);
            Assert.Equal("BOTKEY1", bot.apiKey);
            Assert.Equal(bindingInfo.trade_link, bot.tradeUrl);

            Assert.Equal("解绑成功", api.setDisabelBind(SellerSteamId, "seller01", BotSteamId, ref statu));
            // A second unbind of the same bot gets an empty string instead of the success text.
            Assert.Equal("", api.setDisabelBind(SellerSteamId, "seller01", BotSteamId, ref statu));
            Assert.Empty(api.queryBuildUserBot(SellerSteamId, "seller01", 1, ref msg, ref statu));
            Assert.Equal("no data", msg);
            Assert.Equal(0, statu);
        }

        [Fact]
        public void TradeLinkMustNameTheBotAndCarryAToken()
        {
            LogIn();
            int statu = 0;
            // The bot's account id is its steam id less 76561197960265728.
            Assert.True(api.checkTradeLink(SellerSteamId, BotSteamId, "http://127.0.0.1/tradeoffer/new/?partner=39734283&token=abcd", ref statu));
            Assert.False(api.checkTradeLink(SellerSteamId, BotSteamId, "http://127.0.0.1/tradeoffer/new/?partner=39734284&token=abcd", ref statu));
            Assert.False(api.checkTradeLink(SellerSteamId, BotSteamId, "http://127.0.0.1/tradeoffer/new/?partner=39734283", ref statu));
        }
    }
}
