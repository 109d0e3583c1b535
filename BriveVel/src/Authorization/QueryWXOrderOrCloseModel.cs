/*
 * Request naming an order by id and order number, alongside a token and timestamp whose keys
 * follow the property names.
 */
using System.Text.Json.Serialization;

namespace BriveVel.Authorization
{
    public class QueryWXOrderOrCloseModel
    {
        public string token { get; set; }

        public string timestamp { get; set; }

        [JsonPropertyName("id")]
        public string Id { get; set; }

        [JsonPropertyName("orderNo")]
        public string OrderNo { get; set; }
    }
}
