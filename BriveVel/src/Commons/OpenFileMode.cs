/*
 * File open modes; OVERWRITE's 0x3 equals the bitwise OR of READ and WRITE.
 */
namespace BriveVel.Commons
{
    /// <summary>
    /// 系统文件打开方式
    /// </summary>
    public enum OpenFileMode
    {
        EZNC_FILE_INIT = 0x0,
        EZNC_FILE_READ = 0x1,
        EZNC_FILE_WRITE = 0x2,
        EZNC_FILE_OVERWRITE = 0x3,
    }
}
