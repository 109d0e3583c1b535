/*
 * Fixed Chinese messages for connection, login, delete and upload results.
 */
namespace Commons.HEIDENHAIN.Resources
{
    /// <summary>
    /// HEIDENHAINHandler的提示文字
    /// </summary>
    public static class Strings
    {
        public const string HEIDENHAINHandler_ConnectAsync_FailureToConnect = "连接控制器失败：";
        /// <summary>
        /// Opens a parenthesis that LoginResult closes, so the two wrap a login type between them.
        /// </summary>
        public const string HEIDENHAINHandler_ConnectAsync_LoginStatus = "登录（类型";
        public const string HEIDENHAINHandler_ConnectAsync_LoginResult = "）失败";
        public const string HEIDENHAINHandler_DeleteFileAsync_Exception = "删除文件失败";
        /// <summary>
        /// Content longer than 2048 characters with no line break cannot be split for transfer.
        /// </summary>
        public const string HEIDENHAINHandler_UpLoadFileMoreNewAsync_Exception = "文件内容没有换行，且超过2048个字符，无法分段传输";
        public const string HEIDENHAINHandler_UpLoadFileMoreNewAsync_Fileignorereason = "（NC程序名已更改）";
        public const string HEIDENHAINHandler_UpLoadFileNewAsync_TransferTheClient = "客户端(";
        /// <summary>
        /// Separator placed between parts of the transfer message.
        /// </summary>
        public const string HEIDENHAINHandler_UpLoadFileMoreNewAsync_TransferTheFileDownInformation = ":";
        public const string HEIDENHAINHandler_UpLoadFileNewAsync_OperateFileFailure = "上传文件失败：";
    }
}
