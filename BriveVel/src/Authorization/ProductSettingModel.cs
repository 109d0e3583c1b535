/*
 * Describes one purchasable product: name, type, unit price, purchase-count bounds and optional
 * duration, mapped to camelCase JSON keys.
 */
using System.Text.Json.Serialization;

namespace BriveVel.Authorization
{
    public class ProductSettingModel
    {
        [JsonPropertyName("productNo")]
        public string ProductNo { get; set; }

        [JsonPropertyName("productName")]
        public string ProductName { get; set; }

        [JsonPropertyName("productDescribe")]
        public string ProductDescribe { get; set; }

        [JsonPropertyName("productType")]
        public int ProductType { get; set; }

        /// <summary>
        /// Both count bounds are nullable and independent, so either can be null on its own.
        /// </summary>
        [JsonPropertyName("minPurchaseCount")]
        public int? MinPurchaseCount { get; set; }

        [JsonPropertyName("maxPurchaseCount")]
        public int? MaxPurchaseCount { get; set; }

        /// <summary>
        /// Decimal keeps prices in exact base-10 values rather than binary floating-point.
        /// </summary>
        [JsonPropertyName("unitPrice")]
        public decimal UnitPrice { get; set; }

        [JsonPropertyName("durationOfEffect")]
        public int? DurationOfEffect { get; set; }

        [JsonPropertyName("durationType")]
        public int? DurationType { get; set; }
    }
}
