namespace TelroRex.Entity
{
    /// <summary>
    /// 获取可发货账号返回实体
    /// </summary>
    public class SteamAccountInfo
    {
        public string steamID { get; set; }
        public string nickName { get; set; }
        /// <summary>
        /// Kept as raw text; nothing here parses the time.
        /// </summary>
        public string lastUpdateTime { get; set; }
        /// <summary>
        /// Free text; no allowed values are enforced.
        /// </summary>
        public string status { get; set; }
    }
}
