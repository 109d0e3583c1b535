using NLog;

namespace Commons.HEIDENHAIN
{
    /// <summary>
    /// 登入模式
    /// </summary>
    public enum LoginCommandEnum
    {
        /// <summary>
        /// Values are fixed at 1 to 3 rather than starting at zero.
        /// </summary>
        INSPECT = 1,//登入系統檢查
        FILE = 2,   //登入文件管理 (檔案管理、檔案上傳下載,) 取消遠端操作 // 是 System 等級,有很多 Function,是最高等級的。
        DNC = 3     //登入一般模式   開機時，進入點
    }
}
