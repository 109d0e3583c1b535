namespace BriveVel.Commons
{
    /// <summary>
    /// 设备类型：0 车床 1 铣床/加工中心
    /// </summary>
    public enum MachineToolType
    {
        /// <summary>
        /// Lathe is 0, so an unset value reads as a lathe.
        /// </summary>
        [Text("车床")]
        Lathe = 0,

        [Text("铣床/加工中心")]
        MillingMachine_MachiningCenter = 1
    }
}
