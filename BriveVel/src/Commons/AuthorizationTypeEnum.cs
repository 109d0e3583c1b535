namespace BriveVel.Commons
{
    /// <summary>
    /// 授权方式:通过积分、通过时间
    /// </summary>
    public enum AuthorizationTypeEnum
    {
        /// <summary>
        /// 基于积分
        /// </summary>
        Points = 1,
        /// <summary>
        /// 基于时间
        /// </summary>
        ValidityTime = 2
    }
}
