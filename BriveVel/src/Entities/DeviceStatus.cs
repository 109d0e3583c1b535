using SqlSugar;
using System;

namespace BriveVel.Entities
{
    /// <summary>
    /// One row per device and collection date; Ac_Date follows the device's collection time, not
    /// the time the record was received. CurrentProductCount counts from first power-on, so a day's
    /// output is the difference between two counts, for example 1250 minus 1180 gives 70.
    /// </summary>
    public  class DeviceStatus
    {
        /// <summary>
        /// Desc:Id
        /// Default:
        /// Nullable:False
        /// </summary>           
        [SugarColumn(IsIdentity = true, IsPrimaryKey = true)]
        public int Id { get; set; }

        /// <summary>
        /// Desc:机床ID
        /// Default:
        /// Nullable:False
        /// </summary>           
        public int DeviceId { get; set; }

        /// <summary>
        /// Desc:采集数据日期（比如采集15:06:12， 就是20240902,不是20240903,日期业务逻辑以采集数据时间为准，不以接收数据时间为准)
        /// Default:
        /// Nullable:False
        /// </summary>           
        public DateTime Ac_Date { get; set; }

        /// <summary>
        /// Desc:运行状态持续秒数
        /// Default:
        /// Nullable:False
        /// </summary>           
        public int RunStatusSeconds { get; set; }

        /// <summary>
        /// Desc:停止状态持续秒数
        /// Default:
        /// Nullable:False
        /// </summary>           
        public int StopStatusSeconds { get; set; }

        /// <summary>
        /// Desc:故障状态持续秒数
        /// Default:
        /// Nullable:False
        /// </summary>           
        public int FaultStatusSeconds { get; set; }

        /// <summary>
        /// Desc:掉线状态持续秒数
        /// Default:
        /// Nullable:False
        /// </summary>           
        public int OfflineStatusSeconds { get; set; }

        /// <summary>
        /// Desc:当前零件件数（不是当前日期的，是从第一次开机到当前采集的产量）
        /// Default:
        /// Nullable:False
        /// </summary>           
        public int CurrentProductCount { get; set; }

        /// <summary>
        /// Desc:第一次开机时的零件件数
        /// Default:
        /// Nullable:False
        /// </summary>           
        public int FisrtTimeProductCount { get; set; }

        /// <summary>
        /// Desc:第一次开机时间
        /// Default:
        /// Nullable:True
        /// </summary>           
        public DateTime? FirstTimeOnline { get; set; }

        /// <summary>
        /// Desc:当前OEE
        /// Default:
        /// Nullable:False
        /// </summary>           
        public double CurrentOEE { get; set; }

        /// <summary>
        /// Desc:采集时间
        /// Default:
        /// Nullable:False
        /// </summary>           
        public DateTime Ac_Time { get; set; }

        /// <summary>
        /// Desc:数据入库时间
        /// Default:
        /// Nullable:False
        /// </summary>           
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// Desc:数据修改时间
        /// Default:
        /// Nullable:False
        /// </summary>           
        public DateTime UpdateTime { get; set; }
    }
}
