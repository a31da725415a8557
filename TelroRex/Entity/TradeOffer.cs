/*
 * Models a trade offer's payload: each TradeOfferSender pairs a sender Steam ID with the order
 * items and the asset entries it gives, and each asset names a game, a context and an item.
 */
using System.Collections.Generic;

namespace TelroRex.Entity
{
    public class TradeOfferAssets
    {
        /// <summary>
        /// 游戏appid
        /// </summary>
        public int appid { get; set; }

        public string contextid { get; set; }
        /// <summary>
        /// 1
        /// </summary>
        public int amount { get { return 1; } }
        /// <summary>
        /// 将要发送的报价的ID
        /// 自己没库存的报价，该id就为空
        /// </summary>
        public string assetid { get; set; }
    }

    public class TradeOfferSender
    {
        /// <summary>
        /// 发送者steamId
        /// </summary>
        public string sender_steamid { get; set; }

        /// <summary>
        /// 商品
        /// </summary>
        public List<EvsanoOrderDataItem> product_list { get; set; }

        /// <summary>
        /// Each entry's amount is fixed at 1, so two copies of an item need two entries.
        /// </summary>
        public List<TradeOfferAssets> assets { get; set; }
    }
}
