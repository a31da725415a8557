namespace TelroRex.Entity
{
    /// <summary>
    /// versions is an int, so newer builds can be found by comparison, while versions_name is only
    /// display text. start is a string "0" or "1", but update_status is an int.
    /// </summary>
    public class UpgradeInfo
    {
        /// <summary>
        /// 版本号
        /// </summary>
        public int versions { get; set; }

        /// <summary>
        /// 下载链接
        /// </summary>
        public string download_link { get; set; }

        /// <summary>
        /// update_content	更新内容
        /// </summary>
        public string update_content { get; set; }

        /// <summary>
        /// versions_name	版本名称
        /// </summary>
        public string versions_name { get; set; }

        /// <summary>
        /// update_status	是否强制更新0：不强制1：强制性更新
        /// </summary>
        public int update_status { get; set; }

        /// <summary>
        /// start	是否启动时执行0不启动1：启动
        /// </summary>
        public string start { get; set; }
    }
}
