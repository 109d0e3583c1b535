/*
 * Fixed Chinese messages for socket client errors, plus the login confirmation code.
 */
namespace Commons.HEIDENHAIN
{
    /// <summary>
    /// AsyncSocketClient的提示文字
    /// </summary>
    public static class Resource
    {
        public const string SocketClient_Not_Initialized = "Socket未初始化";
        /// <summary>
        /// 控制器确认登录/登出的控制码（LSV2 T_OK）
        /// </summary>
        public const string SocketClient_LOGIN_OK = "T_OK";
        /// <summary>
        /// Ends with a colon so the error detail can follow it.
        /// </summary>
        public const string SocketClient_SendError = "发送数据失败，错误：";
        public const string SocketClient_ReceiveError = "接收数据失败，错误：";
        public const string SocketClient_ReceiveError_Message = "接收数据失败：未收到控制器的回复";
    }
}
