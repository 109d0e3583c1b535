namespace BriveVel.Commons
{
    /// <summary>
    /// 系统类型:别名(查询时进行连接),设备类型(0 车床 1 铣床/加工中心)
    /// </summary>
    public enum MAZAKModels
    {
        /// <summary>
        /// Starts at 1, so a default of 0 matches no model.
        /// </summary>
        Smooth = 1,
    }
}
