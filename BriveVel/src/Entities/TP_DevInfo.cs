using SqlSugar;
using System;

namespace BriveVel.Entities
{
    /// <summary>
    /// 设备信息表
    /// </summary>
    public class TP_DevInfo
    {
        /// <summary>
        /// 设备Id
        /// </summary>
        [SugarColumn(IsPrimaryKey = true)]
        public string DeviceId { get; set; } = null!;

        /// <summary>
        /// 赠送点数
        /// </summary>
        public int? GiftPoints { get; set; }

        /// <summary>
        /// 授权点数
        /// </summary>
        public int? AuthPoints { get; set; }

        /// <summary>
        /// 全部点数
        /// </summary>
        public int? AllPoints { get; set; }

        /// <summary>
        /// 已使用点数
        /// </summary>
        public int? UsedPoints { get; set; }

        /// <summary>
        /// 剩余点数
        /// </summary>
        public int? RemainingPoints { get; set; }

        /// <summary>
        /// 授权有效期开始时间
        /// </summary>
        public DateTime? AuthorizationValidityBeginTime { get; set; }

        /// <summary>
        /// 授权有效期结束时间
        /// </summary>
        public DateTime? AuthorizationValidityEndTime { get; set; }

        /// <summary>
        /// 最后同步时间
        /// </summary>
        public DateTime? LastSynchronizeTime { get; set; }

        /// <summary>
        /// 最后客户端时间
        /// </summary>
        public DateTime? LastClientTime { get; set; }

        /// <summary>
        /// 已开启的功能个数
        /// </summary>
        public int OpenedFunctionCounts { get; set; }

        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime? CreateTime { get; set; }

        /// <summary>
        /// 更新日期
        /// </summary>
        public DateTime? UpdateTime { get; set; }

        /// <summary>
        /// These four non-nullable fields never hold null: an unset row reads 0, 0,
        /// DateTime.MinValue and 0.0.
        /// </summary>
        public short ExtSyncStatus { get; set; }
        /// <summary>
        /// Kept apart from the nullable UsedPoints, so both counts can be stored and differ.
        /// </summary>
        public int ClientUsedPoints { get; set; }
        /// <summary>
        /// Code that checks for a missing time must compare against DateTime.MinValue, since null
        /// is impossible here.
        /// </summary>
        public DateTime ExtLastExecClientTime { get; set; }
        public double ExtOfflineTotalDays { get; set; }
    }
}
