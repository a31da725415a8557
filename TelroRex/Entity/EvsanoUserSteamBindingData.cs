/*
 * Holds one Steam account's binding record as settable properties, covering its parent machine,
 * identifiers, credentials, trade link, timestamps and integer status fields.
 */
using Newtonsoft.Json;

namespace TelroRex.Entity
{
    public class EvsanoUserSteamBindingData
    {
        /// <summary>
        /// 隶属的搬砖机
        /// </summary>
        public string masterSteamId { get; set; }

        /// <summary>
        /// evsanoId，无需的话编辑器上传db会忽略，但是会在保存后返回
        /// </summary>
        public string evsanoId { get; set; }

        public string account { get; set; }

        public string password { get; set; }

        public string apiKey { get; set; }

        /// <summary>
        /// steamId
        /// </summary>
        public string steamId { get; set; }
        /// <summary>
        /// createDate and updateDate are unsigned, so negative values cannot be stored; no unit or
        /// epoch is fixed here.
        /// </summary>
        public ulong createDate { get; set; }
        public ulong updateDate { get; set; }
        public string tradeUrl { get; set; }
        public string name { get; set; }
        public string ip { get; set; }
        public string deviceCode { get; set; }
        public string phone { get; set; }
        /// <summary>
        /// json is a free-form string; nothing in this class parses or validates it.
        /// </summary>
        public string json { get; set; }
        public int status { get; set; }
        public int escrowDays { get; set; }
        public int bot_type { get; set; }
        public int billing_status { get; set; }
    }
}
