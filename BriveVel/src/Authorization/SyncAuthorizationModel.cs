/*
 * Bundles a device's info, its authorization settings and its per-product authorization entries,
 * with JSON keys that follow the property names as written.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace BriveVel.Authorization
{
    public class SyncAuthorizationModel
    {
        /// <summary>
        /// 设备信息
        /// </summary>
        public TP_DevInfoModel devInfo { get; set; }

        /// <summary>
        /// 设备授权基础配置
        /// </summary>
        public AuthSettingModel authSetting { get; set; }

        public List<TP_DevAuthorizationModel> tP_DevAuthorizationList { get; set; }
    }
}
