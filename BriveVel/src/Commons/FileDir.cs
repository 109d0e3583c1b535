namespace BriveVel.Commons
{
    /// <summary>
    /// 文件目录类型
    /// </summary>
    public enum FileDir
    {
        /// <summary>
        /// The values are distinct bits, so they can be combined with bitwise OR.
        /// </summary>
        EZNC_DISK_DIRTYPE = 65536,  // 纯文件夹

        EZNC_DISK_COMMENT = 4,  // 注释
        EZNC_DISK_DATE = 2,     // 日期
        EZNC_DISK_SIZE = 1,     // 大小
    }
}
