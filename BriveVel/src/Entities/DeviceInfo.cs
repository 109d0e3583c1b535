using SqlSugar;
using System;
using System.Resources;

namespace BriveVel.Entities
{
    /// <summary>
    /// 设备信息
    /// </summary>
    public  class DeviceInfo
    {
        /// <summary>
        /// 设备ID
        /// </summary>
        [SugarColumn(IsIdentity = true, IsPrimaryKey = true)]
        public int Id { get; set; }

        /// <summary>
        /// 设备名称
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// 机床编号
        /// </summary>
        public string MachineNumber { get; set; }

        /// <summary>
        /// 机床品牌
        /// </summary>
        public string Brand { get; set; }

        /// <summary>
        /// 机床型号
        /// </summary>
        public string DeviceMode { get; set; }

        /// <summary>
        /// 机床数控系统品牌
        /// </summary>
        public string ControllerBrand { get; set; }

        /// <summary>
        /// 机床数控系统型号
        /// </summary>
        public string ControllerType { get; set; }

        /// <summary>
        /// 通信协议
        /// </summary>
        public string TransProtocal { get; set; }

        /// <summary>
        /// IP地址 With "Socket" TransProtocal only
        /// </summary>
        public string IP { get; set; }

        /// <summary>
        /// 端口号 With "Socket" TransProtocal only
        /// </summary>
        public string Port { get; set; }

        /// <summary>
        /// 机床NC文件目录
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// 机床图片
        /// </summary>
        public string Image { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime? CreateTime { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime? UpdateTime { get; set; }

        /// <summary>
        /// 是否删除
        /// </summary>
        public bool? IsDelete { get; set; }

        /// <summary>
        /// 删除时间
        /// </summary>
        public DateTime? DeleteTime { get; set; }

        /// <summary>
        /// 是否开启读取NCFile服务
        /// </summary>
        public bool IsOpenNC { get; set; }

        /// <summary>
        /// 是否开启数据采集服务
        /// </summary>
        public bool IsOpenDataAc { get; set; }
    }
}
