namespace BriveVel.Authorization
{
    /// <summary>
    /// Codes start at 1, so 0 means no tip; these values may be exchanged with the server.
    /// </summary>
    public enum TipCodeEnum
    {
        /// <summary>
        /// 达到提醒时间
        /// </summary>
        ReachRemindDate = 1,

        /// <summary>
        /// 超过截至时间
        /// </summary>
        ExceedRemindDeadline = 2,

        /// <summary>
        /// 积分超额
        /// </summary>
        AuthPointsExceeded = 3,


        /// <summary>
        /// 服务端无响应序列号
        /// </summary>
        FailedGenerateSerialNumber = 4,

        /// <summary>
        /// 服务端异常错误
        /// </summary>
        ExceptionSync = 5,

        /// <summary>
        /// 已经授权过
        /// </summary>
        AlreadyExec = 6
    }
}
