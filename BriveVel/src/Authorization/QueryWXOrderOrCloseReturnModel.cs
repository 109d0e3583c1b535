/*
 * Result of an order query or close: a status code plus optional payment and closing details.
 */
using System;
using System.Text.Json.Serialization;

namespace BriveVel.Authorization
{
    public class QueryWXOrderOrCloseReturnModel
    {
        [JsonPropertyName("payStatus")]
        public int PayStatus { get; set; }

        [JsonPropertyName("payTime")]
        public DateTime? PayTime { get; set; }

        [JsonPropertyName("payNo")]
        public string PayNo { get; set; }

        [JsonPropertyName("payCloseTime")]
        public DateTime? PayCloseTime { get; set; }

        /// <summary>
        /// Nullable int, so a missing deadline reads as null rather than 0.
        /// </summary>
        [JsonPropertyName("payDeadlineSecond")]
        public int? PayDeadlineSecond { get; set; }
    }
}
