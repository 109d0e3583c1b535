/*
 * Describes one product authorization held by a device: purchase, adjust and auth point counts, a
 * validity window and an enabled flag.
 */
using System;
using System.Text.Json.Serialization;

namespace BriveVel.Authorization
{
    /// <summary>
    /// This is the element type of the authorization lists in the sync models. All counts, both
    /// validity times and IsEnabled are nullable, so a missing key yields null rather than 0. Among
    /// the value-typed members, only ProductType falls back to 0. IsEnabled is an int rather than a
    /// bool, so the sender sets which values it takes, not this class.
    /// </summary>
    public class TP_DevAuthorizationModel
    {
        /// <summary>
        /// 设备ID
        /// </summary>
        [JsonPropertyName("deviceId")]
        public string DeviceId { get; set; }

        /// <summary>
        /// 产品编码
        /// </summary>
        [JsonPropertyName("productNo")]
        public string ProductNo { get; set; }

        /// <summary>
        /// 产品类型
        /// </summary>
        [JsonPropertyName("productType")]
        public int ProductType { get; set; }

        /// <summary>
        /// 产品名称
        /// </summary>
        [JsonPropertyName("productName")]
        public string ProductName { get; set; }

        /// <summary>
        /// 购买点数
        /// </summary>
        [JsonPropertyName("purchasePoints")]
        public int? PurchasePoints { get; set; }

        /// <summary>
        /// 赠送点数
        /// </summary>
        [JsonPropertyName("adjustPoints")]
        public int? AdjustPoints { get; set; }

        /// <summary>
        /// 授权次数
        /// </summary>
        [JsonPropertyName("authPoints")]
        public int? AuthPoints { get; set; }

        /// <summary>
        /// 授权有效时间-开始时间
        /// </summary>
        [JsonPropertyName("authorizationValidityBeginTime")]
        public DateTime? AuthorizationValidityBeginTime { get; set; }

        /// <summary>
        /// 授权有效时间-结束时间
        /// </summary>
        [JsonPropertyName("authorizationValidityEndTime")]
        public DateTime? AuthorizationValidityEndTime { get; set; } 
        
        /// <summary>
        /// 是否可用
        /// </summary>
        [JsonPropertyName("isEnabled")]
        public int? IsEnabled { get; set; }
    }
}
