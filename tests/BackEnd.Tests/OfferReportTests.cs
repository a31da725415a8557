/*
 * Follows a send order through the seller's report: orderapply allows sending only while the order
 * awaits shipment, notifyEvsanoAPI records the sent offer once the sender's API key matches,
 * acceptQuotation updates the goods status, and a report fails when the token is unknown or the
 * service is down.
 */
using System.Linq;
using TelroRex.Entity;
using Xunit;

namespace BackEnd.Tests
{
    public class OfferReportTests : ServiceTest
    {
        [Fact]
        public void OfferIsAllowedReportedAndItsQuotationRecorded()
        {
            LogIn();
            int statu = 0;
            string msg = "";
            Assert.True(api.orderapply(SellerSteamId, "S2002", ref statu, ref msg));
            // S2003 is not awaiting shipment, so it is refused with that reason in msg.
            Assert.False(api.orderapply(SellerSteamId, "S2003", ref statu, ref msg));
            Assert.Equal("订单不在待发货状态", msg);

            SendTradeOfferResult result = new SendTradeOfferResult()
            {
                steam_uid = SellerSteamId,
                seller_order_id = "S2002",
                sender_steam_id = "76561198000000011",
                sender_api_key = "KEY2001",
                statu = 1,
                msg = "发送报价成功",
                tradeoffer_id = "7001"
            };
            // KEY2001 is not the key held for this sender, so the report gets -2.
            Assert.Equal(-2, api.notifyEvsanoAPI(result, ref msg, ref statu));
            Assert.Equal("APIKEY错误", msg);
            result.sender_api_key = "KEY2002";
            Assert.Equal(1, api.notifyEvsanoAPI(result, ref msg, ref statu));
            string errMsg = "";
            EvsanoSendTradeOfferOrderData order = api.getEvsanoSendOrder(SellerSteamId, "S2002", ref errMsg, ref statu).Single();
            Assert.Equal(new[] { "7001", "31" }, new[] { order.trade_offer_id, order.goods_status });
            // After the report the order's status is 31, so it no longer awaits shipment and is
            // refused.
            Assert.False(api.orderapply(SellerSteamId, "S2002", ref statu, ref msg));

            Assert.True(api.acceptQuotation(SellerSteamId, "S2002", "7001", "34", ref statu, ref msg));
            Assert.Equal("34", api.getEvsanoSendOrder(SellerSteamId, "S2002", ref errMsg, ref statu).Single().goods_status);
            Assert.False(api.acceptQuotation(SellerSteamId, "S9999", "7001", "34", ref statu, ref msg));
        }

        [Fact]
        public void ReportGivesUpWhenTheServiceDoesNotTakeIt()
        {
            EvsanoSession.setEvsanoSession(SellerSteamId, "seller01", "", "not-handed-out");
            int statu = 0;
            string msg = "";
            Assert.Equal(-1, api.notifyEvsanoAPI(new SendTradeOfferResult() { seller_order_id = "S2002" }, ref msg, ref statu));
            Assert.Equal(401, statu);

            server.Stop();
            statu = 0;
            Assert.Equal(-1, api.notifyEvsanoAPI(new SendTradeOfferResult() { seller_order_id = "S2002" }, ref msg, ref statu));
            // With the server stopped there is no reply, so statu stays at 0 while the call still
            // returns -1.
            Assert.Equal(0, statu);
        }
    }
}
