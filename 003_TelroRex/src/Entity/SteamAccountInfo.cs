namespace TelroRex.Entity
{
    /// <summary>
    /// 获取可发货账号返回实体
    /// </summary>
    public class SteamAccountInfo
    {
        /// <summary>
        /// These members are private, so only code inside this class can read or set them.
        /// </summary>
        private string steamID { get; set; }
        private string nickName { get; set; }
        private string lastUpdateTime { get; set; }
        private string status { get; set; }
    }
}
