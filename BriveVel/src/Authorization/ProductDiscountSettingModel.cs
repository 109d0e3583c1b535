/*
 * Carries one product discount tier as plain JSON-mapped properties, with no logic of its own.
 */
using System.Text.Json.Serialization;

namespace BriveVel.Authorization
{
    public class ProductDiscountSettingModel
    {
        [JsonPropertyName("productNo")]
        public string ProductNo { get; set; }

        [JsonPropertyName("beginCount")]
        public int BeginCount { get; set; }

        /// <summary>
        /// Nullable, unlike BeginCount, which reads as 0 when its key is absent.
        /// </summary>
        [JsonPropertyName("endCount")]
        public int? EndCount { get; set; }

        /// <summary>
        /// The key is capitalised "Discount", unlike the camelCase keys around it.
        /// </summary>
        [JsonPropertyName("Discount")]
        public decimal Discount { get; set; }

        [JsonPropertyName("giftCount")]
        public int GiftCount { get; set; }

        [JsonPropertyName("pointType")]
        public int PointType { get; set; }

        [JsonPropertyName("durationType")]
        public int DurationType { get; set; }

        [JsonPropertyName("sortNo")]
        public int SortNo { get; set; }
    }
}
