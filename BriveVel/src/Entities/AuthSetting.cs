using SqlSugar;

namespace BriveVel.Entities
{
    /// <summary>
    /// Holds point amounts and a sync interval as plain integers; nothing here limits their range,
    /// so zero or negative values are stored as given.
    /// </summary>
    public class AuthSetting
    {
        [SugarColumn(IsIdentity = true, IsPrimaryKey = true)]
        public int Id { get; set; }

        /// <summary>
        /// 赠送积分
        /// </summary>
        public int GiftPoints { get; set; }

        /// <summary>
        /// 加工监控激活授权积分
        /// </summary>
        public int ESOPActivationPoints { get; set; }

        /// <summary>
        /// 单台设备数据相关授权积分
        /// </summary>
        public int SingleDevDataPoints { get; set; }

        /// <summary>
        /// 单台设备NC File相关积分
        /// </summary>
        public int SingleDevNCPoints { get; set; }

        /// <summary>
        /// 标签同步间隔
        /// </summary>
        public int SynchronizeIntervalDays { get; set; }
    }
}
