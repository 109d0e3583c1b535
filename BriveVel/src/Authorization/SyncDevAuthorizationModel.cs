using System.Text.Json.Serialization;

namespace BriveVel.Authorization
{
    /// <summary>
    /// Member names double as JSON keys since none carry JsonPropertyName.
    /// </summary>
    public class SyncDevAuthorizationModel
    {
        /// <summary>
        /// 授权编码
        /// </summary>
        public string authorizationNumber { get; set; }

        /// <summary>
        /// 客户端发送请求时的日期和时间
        /// </summary>
        public string clientDateTime { get; set; }

        /// <summary>
        /// Non-nullable, so an omitted value is sent or read as 0.
        /// </summary>
        public int usedPoints { get; set; }

        /// <summary>
        /// Token
        /// </summary>
        public string token { get; set; }

        /// <summary>
        /// 渠道编号
        /// </summary>
        public string channelNo { get; set; }
    }
}
