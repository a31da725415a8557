/*
 * Plain data holder pairing an order's identifiers, date and int status codes with a failure
 * message; it has no logic or defaults.
 */
namespace TelroRex.Entity
{
    /// <summary>
    /// 卖家取消请求实体
    /// </summary>
    public class FailOrderData
    {
        public string orderID { get; set; }

        public string payCompleteDate { get; set; }

        public int sendType { get; set; }

        public string order { get; set; }

        public int sendStatus { get; set; }

        public string failMsg { get; set; }
    }
}
