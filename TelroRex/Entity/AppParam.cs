namespace TelroRex.Entity
{
    /// <summary>
    /// Names are lower snake_case because Newtonsoft.Json maps JSON keys by property name.
    /// </summary>
    public class AppParam
    {
        /// <summary>
        /// 当前IP
        /// </summary>
        public string steam_ip { get; set; }

        /// <summary>
        /// 布置状态[1=成功，-1=失败]
        /// </summary>
        public int status { get; set; }
    }
}
