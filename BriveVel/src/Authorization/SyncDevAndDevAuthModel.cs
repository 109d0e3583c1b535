/*
 * Request carrying a token, an authorization number and a productNos string.
 */
using System.Text.Json.Serialization;

namespace BriveVel.Authorization
{
    public class SyncDevAndDevAuthModel
    {
        public string token { get; set; }

        public string authorizationNumber { get; set; }

        public string productNos { get; set; }
    }
}
