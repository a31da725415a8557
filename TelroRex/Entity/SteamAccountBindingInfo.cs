namespace TelroRex.Entity
{
    /// <summary>
    /// 绑定机器人请求体
    /// </summary>
    public class SteamAccountBindingInfo
    {
        /// <summary>
        /// 机器人名称
        /// </summary>
        public string bot_name { get; set; }

        /// <summary>
        /// 机器人SteamId
        /// </summary>
        public string s_steam_uid { get; set; }

        public string account { get; set; }

        public string api_key { get; set; }

        /// <summary>
        /// 机器人交易链接
        /// </summary>
        public string trade_link { get; set; }
    }
}
