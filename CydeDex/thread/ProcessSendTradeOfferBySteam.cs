/*
 * Runs an endless worker loop that polls a send-trade-offer manager every two seconds, takes one
 * task when the manager reports one available, and passes it to
 * ReceiveThread.dealTradeOfferBySteam. The task's order is removed from the manager when the
 * handler returns exactly "error" or when anything in the pass throws.
 */
using Common;
using TelroRex;
using TelroRex.thread;
using Newtonsoft.Json;
using System;
using System.Threading;

namespace CydeDex.thread
{
    class ProcessSendTradeOfferBySteam
    {

        //发送报价托管工具
        private SendTradeOfferBySteamManager sendManager;

        /// <summary>
        /// Each call starts another non-background thread; because Run never returns, it keeps the
        /// process alive.
        /// </summary>
        public static void Start(SendTradeOfferBySteamManager stm)
        {
            (new Thread(() => { new ProcessSendTradeOfferBySteam(stm).Run(); })).Start();

        }

        protected ProcessSendTradeOfferBySteam(SendTradeOfferBySteamManager stm)
        {
            if (stm == null)
            {
                throw new ArgumentNullException("stm");
            }

            this.sendManager = stm;

        }

        protected void Run()
        {
            while (true)
            {
                // Reset every pass so the catch only removes a task taken in this pass.
                SendTradeOfferTask task = null;
                try
                {
                    ToolClass.ConsoleOutput("开始处理...");
                    if (sendManager.IsTaskAvailable)
                    {
                        task = sendManager.GetTask();
                        if (task != null)
                        {
                            ConfigSetting.writeSendLog(string.Format("当前获取到一个发送报价任务,订单号{0}", task.seller_order_id));
                            // A null result makes Equals throw, so the catch removes the order
                            // too.
                            string result = ReceiveThread.dealTradeOfferBySteam(task);
                            // An exact "error" drops the order here; a throw drops it in the catch.
                            if (result.Equals("error"))
                            {
                                sendManager.removeOrdersList(task);
                            }

                        }
                    }
                    else
                    {
                        ConfigSetting.writeSendLog("当前发送报价队列中没有任务");
                    }
                }
                catch
                {
                    // A throw before GetTask leaves task null, and nothing is removed.
                    if (task != null)
                    {
                        sendManager.removeOrdersList(task);
                    }
                }
                // Sleeps after every pass, so one thread handles at most one task about every two
                // seconds.
                Thread.Sleep(2000);
            }
        }

    }
}
