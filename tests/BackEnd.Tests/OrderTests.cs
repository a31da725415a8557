/*
 * Reads the seller's orders, failed orders and send orders, ships two orders, and checks how
 * PageDataManager turns orders and send orders into labelled display rows and slices them into
 * pages.
 */
using System.Collections.Generic;
using System.Linq;
using TelroRex.Entity;
using Xunit;

namespace BackEnd.Tests
{
    public class OrderTests : ServiceTest
    {
        [Fact]
        public void OrdersFailedOrdersSendOrdersAndShipping()
        {
            LogIn();
            int statu = 0;
            string errMsg = "";
            Assert.Equal(new[] { "E1001", "E1002", "E1004" }, api.getEvsanoOrder(SellerSteamId, ref statu).Select(o => o.seller_order_id));
            // E1003 is the one failed order and carries the service's reason in message.
            EvsanoOrderData failed = Assert.Single(api.getFaileEvsanoOrder(SellerSteamId, ref statu));
            Assert.Equal("E1003", failed.seller_order_id);
            Assert.Equal("对方库存不可用", failed.message);

            // An empty order id returns all three send orders; an id narrows the result to that
            // order.
            Assert.Equal(3, api.getEvsanoSendOrder(SellerSteamId, "", ref errMsg, ref statu).Count);
            EvsanoSendTradeOfferOrderData sendOrder = Assert.Single(api.getEvsanoSendOrder(SellerSteamId, "S2001", ref errMsg, ref statu));
            Assert.Equal(new[] { "76561198000000011", "76561198000000012" }, sendOrder.senders.Select(s => s.sender_steamid));
            Assert.Equal("30000000012", sendOrder.senders[1].assets[0].assetid);

            // Shipping E1001 and E1002 answers 1 and moves E1001 to goods status 31.
            Assert.Equal("1", api.sendEvsanoOrder(SellerSteamId, new List<string>() { "E1001", "E1002" }, ref statu));
            Assert.Equal("31", api.getEvsanoOrder(SellerSteamId, ref statu).First(o => o.seller_order_id == "E1001").goods_status);
            Assert.Equal(0, statu);
        }

        [Fact]
        public void OrderPagesLabelEachRowAndPageThroughThem()
        {
            LogIn();
            int statu = 0;
            PageDataManager pages = new PageDataManager(SellerSteamId, ref statu);
            // Three orders and one row per sender of the three send orders.
            Assert.Equal(7, pages.Lst_user.Count);
            Assert.Equal(1, pages.Total);
            Assert.Equal("1", Assert.Single(pages.Pages).Name);
            // Before Pager is called, the bound list is the whole list.
            Assert.Equal(pages.Lst_user, pages.Lst_bind);

            EvsanoOrderData order = pages.Lst_user[0];
            // Rows carry display text in place of the status codes that getEvsanoOrder returns.
            Assert.Equal(new[] { "等待发货", "等待卖家发货", "steam库发货", "" }, new[] { order.goods_status, order.fetch_status, order.speed, order.is_auto_send });
            // A send order waiting for direct delivery names, on each row, that row's sender.
            List<EvsanoOrderData> rows = pages.Lst_user.Where(o => o.seller_order_id == "S2001").ToList();
            Assert.Equal(new[] { "76561198000000011", "76561198000000012" }, rows.Select(o => o.is_auto_send));
            Assert.Equal(rows.Select(o => o.bot_steam_uid), rows.Select(o => o.is_auto_send));
            Assert.Equal("直发", rows[0].speed);

            // With three rows a page, page 3 starts at index 6 and holds only the seventh row;
            // page 4 starts past the end and is empty.
            pages.Number = 3;
            pages.Pager(3);
            Assert.Equal(3, pages.Currentsize);
            Assert.Equal(new[] { pages.Lst_user[6] }, pages.Lst_bind);
            pages.Pager(4);
            Assert.Empty(pages.Lst_bind);
        }
    }
}
