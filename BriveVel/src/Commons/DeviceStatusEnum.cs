namespace BriveVel.Commons
{
    /// <summary>
    /// 设备运行状态
    /// </summary>
    public enum DeviceStatusEnum
    {
        [Text("离线")]
        Offline = -1 /*设备无信号*/,
        [Text("生产")]
        Producting = 1 /*设备运行*/,
        [Text("暂停")]
        Pause = 2 /*设备暂停*/,
        [Text("报警/故障")]
        Fault = 3 /*设备报警*/,
        /// <summary>
        /// Running while alarmed has its own value rather than combining Producting and Fault.
        /// </summary>
        [Text("生产并报警")]
        ProductingFault = 4 /*设备运行并报警*/
    }
}
