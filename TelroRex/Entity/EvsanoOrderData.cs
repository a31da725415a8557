using Newtonsoft.Json;
using System.Collections.Generic;

namespace TelroRex.Entity
{
    /// <summary>
    /// price and quantity arrive as strings and must be parsed before arithmetic. For example,
    /// price "12.50" with quantity "2" gives 25.00 yuan.
    /// </summary>
    public class EvsanoOrderDataItem
    {
        /// <summary>
        /// 礼包图片地址
        /// </summary>
        public string icon_url { get; set; }

        /// <summary>
        /// 礼包名称AK-47 | 寒霜Frost Xt4000 (Factory New)
        /// </summary>
        public string market_name { get; set; }

        /// <summary>
        /// 单价，元
        /// </summary>
        public string price { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public string quantity { get; set; }
    }

    /// <summary>
    /// Statuses and timestamps here are strings, so compare goods_status with "2", not 2, and parse
    /// created before doing date math. bot_steam_uid carries [JsonIgnore], so Newtonsoft.Json never
    /// fills it when reading and never writes it out. product_list stays null when the key is
    /// absent, so check it before iterating.
    /// </summary>
    public class EvsanoOrderData
    {
        /// <summary>
        /// 卖家订单号，推送订单的唯一码
        /// </summary>
        public string seller_order_id { get; set; }

        /// <summary>
        /// 发货状态
        /// 0：等于待提取
        /// 1：待提取、已发出报价
        /// 2：已提取、已交易成功
        /// 3：提取超时
        /// 4：交易失败
        /// 5：提取异常
        /// 6：已退款
        /// 7：提取中
        /// 8：等待退款
        /// 999：退款异常，请联系客服
        /// </summary>
        public string goods_status { get; set; }

        /// <summary>
        /// 接收状态
        /// 0：未接收
        /// 2：已接收
        /// </summary>
        public string fetch_status { get; set; }

        /// <summary>
        /// 买家昵称
        /// </summary>
        public string buyer_name { get; set; }

        /// <summary>
        /// 订单商品详情{ "market_name": 礼包名称 "price":单价，元, "quantity": 数量 }
        /// </summary>
        public List<EvsanoOrderDataItem> product_list { get; set; }


        /// <summary>
        /// 订单创建时间戳
        /// </summary>
        public string created { get; set; }

        /// <summary>
        /// 速度，发货速度
        /// </summary>
        public string speed { get; set; }

        /// <summary>
        /// 发货报价返回唯一码
        /// </summary>
        public string trade_offer_id { get; set; }

        /// <summary>
        /// 分流订单号
        /// </summary>
        public string shunt_order_code { get; set; }

        /// <summary>
        /// 没有使用
        /// </summary>
        [JsonIgnore]
        public string bot_steam_uid { get; set; }

        /// <summary>
        /// 付款时间戳
        /// </summary>
        public string pay_time { get; set; }

        /// <summary>
        /// 订单完成时间戳
        /// </summary>
        public string delivery_time { get; set; }

        /// <summary>
        /// 异常信息
        /// </summary>
        public string message { get; set; }

        /// <summary>
        /// 1为托管网站 0为发货端
        /// </summary>
        public string is_auto_send { get; set; }
    }

    /// <summary>
    /// 发送报价所需订单数据
    /// </summary>
    public class EvsanoSendTradeOfferOrderData
    {
        /// <summary>
        /// 卖家订单号，推送订单的唯一码
        /// </summary>
        public string seller_order_id { get; set; }

        /// <summary>
        /// This record repeats the order fields, so its goods_status codes must stay in step with
        /// EvsanoOrderData. api_key has no [JsonIgnore] and is serialized along with the rest.
        /// senders is null if the JSON lacks the key.
        /// </summary>
        public string api_key { get; set; }
        /// <summary>
        /// 卖家交易连接
        /// </summary>
        public string seller_track_link { get; set; }

        /// <summary>
        /// 卖家SteamId
        /// </summary>
        public string partner_steamid { get; set; }

        /// <summary>
        /// 卖家交易连接
        /// </summary>
        public string partner_tradelink { get; set; }

        /// <summary>
        /// 交易状态0：等于待提取
        /// 1：待提取、已发出报价
        /// 2：已提取、已交易成功
        /// 3：提取超时
        /// 4：交易失败
        /// 5：提取异常
        /// 6：已退款
        /// 7：提取中
        /// 8：等待退款
        /// 999：退款异常，请联系客服
        /// </summary>
        public string goods_status { get; set; }

        /// <summary>
        /// 接收状态0：未接收2：已接收
        /// </summary>
        public string fetch_status { get; set; }

        /// <summary>
        /// 订单创建时间戳
        /// </summary>
        public string created { get; set; }

        /// <summary>
        /// 买家昵称
        /// </summary>
        public string buyer_name { get; set; }
        
        /// <summary>
        /// 速度，发货速度
        /// </summary>
        public string speed { get; set; }

        /// <summary>
        /// 发货成功后报价id，手动标记时， 该字段必填
        /// </summary>
        public string trade_offer_id { get; set; }

        /// <summary>
        /// 分流订单号
        /// </summary>
        public string shunt_order_code { get; set; }

        /// <summary>
        /// 付款时间戳
        /// </summary>
        public string pay_time { get; set; }

        /// <summary>
        /// 订单完成时间戳
        /// </summary>
        public string delivery_time { get; set; }

        /// <summary>
        /// 异常信息
        /// </summary>
        public string message { get; set; }

        /// <summary>
        /// 订单数据
        /// </summary>
        public List<TradeOfferSender> senders { get; set; }
    }
}
