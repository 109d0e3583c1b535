namespace BriveVel.Authorization
{
    /// <summary>
    /// 统一API返回结果类
    ///   code:  -1 　　错误码，-1代表失败，0代表成功   
    ///   message: "操作成功"　　反馈结果提示信息  
    ///    data="0"          返回其他相关数据信息
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ApiResult<T>
    {
        public ApiResult()
        {
            success = false;
            message = string.Empty;
            data = default(T);
            code = -1;
        }

        /// <summary>
        /// Code is derived here, 0 on success and -1 on failure.
        /// </summary>
        public ApiResult(bool _success, string _message, T _data = default(T))
        {
            success = _success;
            message = _message;
            data = _data;
            code = _success ? 0 : -1;
        }

        /// <summary>
        /// Code is taken as given and is not checked against success, so the two can disagree.
        /// </summary>
        public ApiResult(int _code, bool _success, string _message, T _data = default(T))
        {
            code = _code;
            success = _success;
            message = _message;
            data = _data;
        }

        /// <summary>
        /// 结果状态
        /// </summary>
        public int code { get; set; }
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool success { get; set; }
        /// <summary>
        /// 返回信息
        /// </summary>
        public string message { get; set; }
        /// <summary>
        /// 返回数据集
        /// </summary>
        public T data { get; set; }
    }
}
