namespace BriveVel.Commons
{
    /// <summary>
    /// 系统报警类型
    /// </summary>
    public enum alarmType
    {
        /// <summary>
        /// 0 selects every alarm; each type steps by 0x100, so PLC is 0x300.
        /// </summary>
        M_ALM_ALL_ALARM = 0x0,      // 全部报警
        M_ALM_NC_ALARM = 0x100,     // NC报警
        M_ALM_STOP_CODE = 0x200,    // 停机码
        M_ALM_PLC_ALARM = 0x300,    // PLC报警
        M_ALM_OPE_MSG = 0x400,      // 操作者信息
        M_ALM_WARNING = 0x500       // 提示信息
    }
}
