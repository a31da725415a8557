/*
 * Tests the queue of trade-offer tasks and the worker that drains it: tasks are keyed by order and
 * sender, a key stays taken from AddTask until removeOrdersList frees it, and the worker sends
 * each offer through Steam's endpoint, reports the result to the service and frees the keys of
 * orders it could not send.
 */
using CydeDex.thread;
using System.Linq;
using TelroRex.Entity;
using TelroRex.thread;
using Xunit;

namespace BackEnd.Tests
{
    public class SendQueueTests : ServiceTest
    {
        /// <summary>
        /// Builds a bare task with only an order id and a sender id, enough for the queue's key.
        /// </summary>
        private static SendTradeOfferTask Task(string orderId, string senderId)
        {
            return new SendTradeOfferTask() { seller_order_id = orderId, sender = new TradeOfferSender() { sender_steamid = senderId } };
        }

        /// <summary>
        /// One task per sender of the send order, as MainWindow feeds the manager.
        /// </summary>
        private SendTradeOfferTask[] Tasks(string orderId)
        {
            string errMsg = "";
            int statu = 0;
            EvsanoSendTradeOfferOrderData order = api.getEvsanoSendOrder(SellerSteamId, orderId, ref errMsg, ref statu).Single();
            return order.senders.Select(sender => new SendTradeOfferTask()
            {
                seller_order_id = order.seller_order_id,
                sender = sender,
                partner_steamid = order.partner_steamid,
                partner_tradelink = order.partner_tradelink,
                api_key = order.api_key
            }).ToArray();
        }

        private EvsanoSendTradeOfferOrderData SendOrder(string orderId)
        {
            string errMsg = "";
            int statu = 0;
            return api.getEvsanoSendOrder(SellerSteamId, orderId, ref errMsg, ref statu).Single();
        }

        [Fact]
        public void QueueRefusesARepeatedOrderAndSenderUntilItIsRemoved()
        {
            SendTradeOfferBySteamManager manager = new SendTradeOfferBySteamManager();
            Assert.Null(manager.GetTask());
            Assert.True(manager.AddTask(Task("1", "A")));
            // The same order and sender is refused, a different sender on the order is taken, and
            // AddTask2 queues even a repeated key, giving three tasks.
            Assert.False(manager.AddTask(Task("1", "A")));
            Assert.True(manager.AddTask(Task("1", "B")));
            Assert.True(manager.AddTask2(Task("1", "A")));
            Assert.Equal(3, manager.GetTaskCount());

            // The first task added, sender A, comes out first.
            Assert.Equal("A", manager.GetTask().sender.sender_steamid);
            // Taking a task out does not free its key; removeOrdersList does, and only once.
            Assert.False(manager.AddTask(Task("1", "A")));
            Assert.True(manager.removeOrdersList(Task("1", "A")));
            Assert.False(manager.removeOrdersList(Task("1", "A")));
            Assert.True(manager.AddTask(Task("1", "A")));
        }

        [Fact]
        public void WorkerSendsAnOfferPerSenderAndTheServiceRecordsThem()
        {
            LogIn();
            SendTradeOfferBySteamManager manager = new SendTradeOfferBySteamManager();
            SendTradeOfferTask[] tasks = Tasks("S2001");
            foreach (SendTradeOfferTask task in tasks)
            {
                manager.AddTask(task);
            }
            ProcessSendTradeOfferBySteam.Start(manager);

            // The two senders of S2001 get offers 5000000001 and 5000000002, since the endpoint
            // numbers offers from 5000000001 by how many it holds, so the order ends with the
            // second offer's id.
            EvsanoSendTradeOfferOrderData order = WaitFor(() => SendOrder("S2001"), o => o.goods_status == "31");
            Assert.Equal("5000000002", order.trade_offer_id);
            Assert.Equal("发送报价成功", order.message);
            // A sent offer keeps its key, so the next feed does not queue it again.
            Assert.False(manager.AddTask(tasks[1]));
        }

        [Fact]
        public void WorkerFreesAnOrderThatTheServiceRefusesOrThatThrows()
        {
            LogIn();
            SendTradeOfferBySteamManager manager = new SendTradeOfferBySteamManager();
            // S2003 is not awaiting shipment, so the service refuses to allow its send.
            SendTradeOfferTask task = Tasks("S2003").Single();
            manager.AddTask(task);
            ProcessSendTradeOfferBySteam.Start(manager);

            // Freed once AddTask takes the key again; GetTask then keeps the worker from a rerun.
            WaitFor(() => manager.AddTask(task), added => added);
            Assert.Same(task, manager.GetTask());

            // The service allows S2001, but a task without a trade link throws while it is sent.
            SendTradeOfferTask broken = Task("S2001", "A");
            manager.AddTask(broken);
            WaitFor(() => manager.AddTask(broken), added => added);
            Assert.Same(broken, manager.GetTask());
        }

        [Fact]
        public void OfferThatSteamRefusesIsReportedAsFailed()
        {
            LogIn();
            // The S2002 task's partner token does not match the one the endpoint holds, so the
            // endpoint answers 400 with that text, which is stored on the order with goods status
            // 21.
            Assert.Equal("error", ReceiveThread.dealTradeOfferBySteam(Tasks("S2002").Single()));
            EvsanoSendTradeOfferOrderData order = SendOrder("S2002");
            Assert.Equal("The trade token does not belong to the partner.", order.message);
            Assert.Equal("21", order.goods_status);
        }
    }
}
