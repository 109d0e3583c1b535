/*
 * Same payload as SyncAuthorizationModel, with device info, auth settings and the device
 * authorization list, plus a list of pay records.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace BriveVel.Authorization
{
    public class SyncAuthorizationFirstModel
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

        /// <summary>
        /// The only member that SyncAuthorizationModel lacks.
        /// </summary>
        public List<PayRecordModel> payRecordList { get; set; }
    }
}
