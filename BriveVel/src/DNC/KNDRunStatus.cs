namespace BriveVel.DNC
{
    /// <summary>
    /// KND控制器运行状态（run-status）
    /// </summary>
    public enum KNDRunStatus
    {
        /// <summary>
        /// 运行结束，无报警（空闲）
        /// </summary>
        COMPLETED_NO_ALARM = 0,
    }
}
