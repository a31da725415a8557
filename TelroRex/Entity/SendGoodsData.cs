/*
 * Plain data holder for a dispatch request, carrying order, logistics and bot IDs, two date
 * strings and int type and status codes.
 */
using System.Collections.Generic;

namespace TelroRex.Entity
{
    /// <summary>
    /// 发货请求体
    /// </summary>
    public class SendGoodsData
    {
        public string orderID { get; set; }

        public string logisticsOrderID { get; set; }

        public string botID { get; set; }

        /// <summary>
        /// Stays null unless assigned; nothing here creates an empty list.
        /// </summary>
        public List<string> goodsList { get; set; }

        public string payCompleteDate { get; set; }

        public string sendCompleteDate { get; set; }

        public int sendType { get; set; }

        public int sendStatus { get; set; }
    }
}
