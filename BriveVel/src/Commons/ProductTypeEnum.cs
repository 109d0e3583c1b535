namespace BriveVel.Commons
{
    /// <summary>
    /// 产品类型
    /// </summary>
    public enum ProductTypeEnum
    {
        /// <summary>
        /// 工时输出
        /// </summary>
        CountSale = 1,

        /// <summary>
        /// 时长输出
        /// </summary>
        DurationSale,

        /// <summary>
        /// 功能输出
        /// </summary>
        FeatureSale
    }
}
