using Common;
using CydeDex;
using CydeDex.thread;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Text.RegularExpressions;
using TelroRex.Entity;

namespace TelroRex.thread
{
    public class ReceiveThread
    {
        private static readonly HttpClass httpClass = new HttpClass(null);

        /// <summary>
        /// Asks the service whether the order may be sent, sends the sender's assets to the
        /// partner's trade link through Steam and reports the outcome to the service. Returns the
        /// new tradeofferid, or "error" when the offer was not allowed, not sent or not reported,
        /// so that the worker frees the order for a later pass.
        /// </summary>
        public static string dealTradeOfferBySteam(SendTradeOfferTask task)
        {
            EvsanoAPI evsanoAPI = new EvsanoAPI();
            int statu = 0;
            string msg = "";
            if (!evsanoAPI.orderapply(EvsanoSession.steamId, task.seller_order_id, ref statu, ref msg))
            {
                ConfigSetting.writeSendLog(string.Format("订单号{0}不允许发送报价:{1}", task.seller_order_id, msg));
                return "error";
            }

            string tradeofferid = sendTradeOffer(task, ref msg);
            ConfigSetting.writeSendLog(string.Format("订单号{0}发送者{1}发送报价:{2}", task.seller_order_id, task.sender.sender_steamid, tradeofferid ?? msg));
            SendTradeOfferResult sendResult = new SendTradeOfferResult()
            {
                steam_uid = EvsanoSession.steamId,
                seller_order_id = task.seller_order_id,
                sender_steam_id = task.sender.sender_steamid,
                sender_api_key = task.api_key,
                statu = tradeofferid != null ? 1 : -1,
                msg = msg,
                tradeoffer_id = tradeofferid
            };
            int notify = evsanoAPI.notifyEvsanoAPI(sendResult, ref msg, ref statu);
            ConfigSetting.writeSendLog(string.Format("订单号{0}通知服务端发送报价结果:{1}", task.seller_order_id, notify == 1 ? "成功" : msg));
            return tradeofferid != null && notify == 1 ? tradeofferid : "error";
        }

        /// <summary>
        /// Posts the offer to Steam's trade-offer endpoint; returns its tradeofferid, or null with
        /// the reason in msg.
        /// </summary>
        private static string sendTradeOffer(SendTradeOfferTask task, ref string msg)
        {
            string token = Regex.Match(task.partner_tradelink, "[?&]token=([^&]+)").Groups[1].Value;
            string tradeoffer = JsonConvert.SerializeObject(new { me = new { assets = task.sender.assets } });
            string form = string.Format("partner={0}&token={1}&json_tradeoffer={2}", task.partner_steamid, token, Uri.EscapeDataString(tradeoffer));
            WebResult webResult = httpClass.Request_Post_String(Global.STEAM_SEND_TRADEOFFER_URL, form, null);
            msg = webResult.content;
            try
            {
                JObject obj = JObject.Parse(webResult.content);
                if (webResult.status == 200 && obj["tradeofferid"] != null)
                {
                    msg = "发送报价成功";
                    return obj["tradeofferid"].ToString();
                }
                if (obj["strError"] != null)
                {
                    msg = obj["strError"].ToString();
                }
            }
            catch (JsonException)
            {
                msg = webResult.exContent ?? webResult.content;
            }
            return null;
        }
    }
}
