/*
 * Returns a device's point totals, authorization validity window and authorization entries; every
 * count except OpenedFunctionCounts is nullable.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace BriveVel.Authorization
{
    /// <summary>
    /// A pure data carrier: the totals below are stored as received, and nothing here keeps
    /// RemainingPoints equal to AllPoints minus UsedPoints.
    /// </summary>
    public class SyncDevAndDevAuthReturnModel
    {
        [JsonPropertyName("deviceId")]
        public string DeviceId { get; set; }

        [JsonPropertyName("giftPoints")]
        public int? GiftPoints { get; set; }

        [JsonPropertyName("authPoints")]
        public int? AuthPoints { get; set; }

        /// <summary>
        /// 总共获得次数
        /// </summary>
        [JsonPropertyName("allPoints")]
        public int? AllPoints { get; set; }

        /// <summary>
        /// 已使用次数
        /// </summary>
        [JsonPropertyName("usedPoints")]
        public int? UsedPoints { get; set; }

        /// <summary>
        /// 剩余次数
        /// </summary>
        [JsonPropertyName("remainingPoints")]
        public int? RemainingPoints { get; set; }

        /// <summary>
        /// 授权有效期开始时间
        /// </summary>
        [JsonPropertyName("authorizationValidityBeginTime")]
        public DateTime? AuthorizationValidityBeginTime { get; set; }

        /// <summary>
        /// 授权有效期结束时间
        /// </summary>
        [JsonPropertyName("authorizationValidityEndTime")]
        public DateTime? AuthorizationValidityEndTime { get; set; }

        /// <summary>
        /// Non-nullable, so an absent key deserializes as 0 instead of null.
        /// </summary>
        [JsonPropertyName("openedFunctionCounts")]
        public int OpenedFunctionCounts { get; set; }

        /// <summary>
        /// Has no JsonPropertyName, so its key follows the property name and any naming policy in
        /// use.
        /// </summary>
        public List<TP_DevAuthorizationModel> tP_DevAuthorizationList { get; set; }
    }
}
