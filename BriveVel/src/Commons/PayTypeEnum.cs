namespace BriveVel.Commons
{
    /// <summary>
    /// 支付类型
    /// </summary>
    public enum PayTypeEnum
    {
        /// <summary>
        /// 微信支付
        /// </summary>
        Wechat=1,
    }
}
