using TelroRex.Entity;

namespace CydeDex.thread
{
    /// <summary>
    /// One sender's part of one send order (EvsanoSendTradeOfferOrderData): what its trade offer
    /// and the report of it need.
    /// </summary>
    public class SendTradeOfferTask
    {
        public string seller_order_id { get; set; }

        public TradeOfferSender sender { get; set; }

        /// <summary>
        /// 报价对方SteamId
        /// </summary>
        public string partner_steamid { get; set; }

        /// <summary>
        /// 报价对方交易链接
        /// </summary>
        public string partner_tradelink { get; set; }

        public string api_key { get; set; }
    }
}
