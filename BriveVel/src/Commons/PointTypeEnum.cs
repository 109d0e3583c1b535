namespace BriveVel.Commons
{
    /// <summary>
    /// 积分类型
    /// </summary>
    public enum PointTypeEnum
    {
        /// <summary>
        /// 积分数
        /// </summary>
        Point = 1,

        /// <summary>
        /// 百分比
        /// </summary>
        Percent
    }
}
