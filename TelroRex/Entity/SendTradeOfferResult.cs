namespace TelroRex.Entity
{
    /// <summary>
    /// The JSON key follows the property name statu. If the key is missing, the int stays 0, which
    /// is neither 1 nor -1.
    /// </summary>
    public class SendTradeOfferResult
    {
        /// <summary>
        /// 机器人ID
        /// </summary>
        public string steam_uid { get; set; }

        /// <summary>
        /// 卖家订单号，推送订单的唯一码
        /// </summary>
        public string seller_order_id { get; set; }

        public string sender_steam_id { get; set; }

        public string sender_api_key { get; set; }

        /// <summary>
        /// 发送状态 1 成功 -1异常
        /// </summary>
        public int statu { get; set; }

        //异常信息
        public string msg { get; set; }

        //如果成功发送报价 tradeoffer_id
        public string tradeoffer_id { get; set; }
    }
}
