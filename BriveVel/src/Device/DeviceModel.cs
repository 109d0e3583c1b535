using System;
using System.Collections.Generic;
using BriveVel;

namespace BriveVel.Device
{
    /// <summary>
    /// Device record shown in lists; the IsOpen flags are plain booleans even though their notes
    /// speak of 1 and 0.
    /// </summary>
    public class DeviceModel
    {
        public int Id { get; set; }

        /// <summary>
        /// 设备名称
        /// </summary>
        public string DeviceName { get; set; }
        /// <summary>
        /// 设备编号
        /// </summary>
        public string MachineNumber { get; set; }

        /// <summary>
        /// 设备品牌
        /// </summary>
        public string Brand { get; set; }

        /// <summary>
        /// 设备型号
        /// </summary>
        public string DeviceMode { get; set; }

        /// <summary>
        /// 设备图片
        /// </summary>
        public string Image { get; set; }
        /// <summary>
        /// NC主程序文件路径
        /// </summary>
        public string CurrentNCFile { get; set; }

        public short Status { get; set; }
        /// <summary>
        /// 当前生产数量
        /// </summary>
        public int CurrentProductCount { get; set; }

        /// <summary>
        /// Stored as a double. Nothing here fixes whether it is a fraction or a percentage.
        /// </summary>
        public double CurrentOEE { get; set; }
        /// <summary>
        /// 当前设备AC状态 1.Open 0.Close
        /// </summary>
        public bool IsOpenDataAc { get; set; }
        /// <summary>
        /// 当前设备NC状态 1.Open 0.Close
        /// </summary>
        public bool IsOpenNC { get; set; }
    }
    /// <summary>
    /// Same status record with an added Index, for when rows must keep a position.
    /// </summary>
    public class DeviceStatusContainIndexModel : DeviceStatusModel
    {
        public int Index { get; set; }
    }
    public class DeviceStatusModel
    {
        public int Id { get; set; }

        /// <summary>
        /// 设备Id
        /// </summary>
        public int DeviceId { get; set; }

        /// <summary>
        /// 产生日期
        /// </summary>
        public DateTime Ac_Date { get; set; }

        /// <summary>
        /// 产生时间
        /// </summary>
        public DateTime Ac_Time { get; set; }

        /// <summary>
        /// 运行时间
        /// </summary>
        public int RunStatusSeconds { get; set; }
        /// <summary>
        /// 停止时间
        /// </summary>
        public int StopStatusSeconds { get; set; }
        /// <summary>
        /// 故障时间
        /// </summary>
        public int FaultStatusSeconds { get; set; }
        /// <summary>
        /// 离线时间
        /// </summary>
        public int OfflineStatusSeconds { get; set; }
        /// <summary>
        /// 对比声空运行时，首次产量
        /// </summary>
        public int FisrtTimeProductCount { get; set; }
        /// <summary>
        /// 首次上线时间
        /// </summary>
        public DateTime? FirstTimeOnline { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public short Status { get; set; }

        /// <summary>
        /// 当前OEE
        /// </summary>
        public double CurrentOEE { get; set; }
        /// <summary>
        /// 当前产量
        /// </summary>
        public int CurrentProductCount { get; set; }

    }
    /// <summary>
    /// LastModifyTime is kept as text, so sorting it compares strings, not times.
    /// </summary>
    public class LocalFileMode
    {
        /// <summary>
        /// 文件名称
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// 文件全路径
        /// </summary>
        public string FileFullPath { get; set; }
        /// <summary>
        /// 文件最后修改时间
        /// </summary>
        public string LastModifyTime { get; set; }

        /// <summary>
        /// Not set by any constructor, so it stays null until assigned.
        /// </summary>
        public List<DrawingFile> DrawingFileList { get; set; }
    }
    public class DrawingFile
    {
        /// <summary>
        /// 附件文件路径
        /// </summary>
        public string FileFullPath { get; set; }
        /// <summary>
        /// 附件类型   1.PDF  2.IMAGE
        /// </summary>
        public string FileType { get; set; }
    }
}
