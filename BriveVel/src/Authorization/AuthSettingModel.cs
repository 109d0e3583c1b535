using System.Text.Json.Serialization;

namespace BriveVel.Authorization
{
    /// <summary>
    /// 授权设置模型
    /// </summary>
    public class AuthSettingModel
    {
        /// <summary>
        /// 赠送积分
        /// </summary>
        [JsonPropertyName("giftPoints")]
        public int GiftPoints { get; set; } = 0;

        /// <summary>
        /// eSOP激活点数
        /// </summary>
        [JsonPropertyName("eSOPActivationPoints")]
        public int ESOPActivationPoints { get; set; } = 0;

        /// <summary>
        /// 单设备数据采集有效期（天）
        /// </summary>
        [JsonPropertyName("singleDevDataPoints")]
        public int SingleDevDataPoints { get; set; } = 0;

        /// <summary>
        /// 单设备NC管理有效期（天）
        /// </summary>
        [JsonPropertyName("singleDevNCPoints")]
        public int SingleDevNCPoints { get; set; } = 0;

        /// <summary>
        /// 同步周期（天）
        /// </summary>
        [JsonPropertyName("synchronizeIntervalDays")]
        public int SynchronizeIntervalDays { get; set; } = 0;
    }
}
