namespace BriveVel.Commons
{
    /// <summary>
    /// 系统类型:别名(查询时进行连接),设备类型(0 车床 1 铣床/加工中心)
    /// </summary>
    public enum HEIDENHAINModels
    {
        iTNC530 = 1,
        /// <summary>
        /// Numbered implicitly from 1, so TNC640 is 2.
        /// </summary>
        TNC640,
    }
}
