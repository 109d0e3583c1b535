/*
 * Wraps TP_DevInfoData behind ITP_DevInfoService, forwarding device-info reads, writes and bulk
 * authorization updates one-to-one. Most members return the data layer's task or bool directly;
 * TruncateAllAuthTable, SetDeviceExtSyncStatus, UpdateWhenOffline and DownToFreeVersion are
 * synchronous and return nothing, so callers learn only of completion or an exception. The service
 * keeps no state beyond the injected data object, so any required order between these calls is not
 * enforced here.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MiteRa.Authorization;
using EVVEZO_Interface.Authorization;
using BriveVel.Entities;

namespace ElroTo.Authorization
{
    public class TP_DevInfoService : ITP_DevInfoService
    {
        private readonly TP_DevInfoData _tP_DevInfoData;

        public TP_DevInfoService(TP_DevInfoData tP_DevInfoData)
        {
            _tP_DevInfoData = tP_DevInfoData;
        }

        public Task<TP_DevInfo> GetFirstOneAsync()
        {
            return _tP_DevInfoData.GetFirstOneAsync();
        }

        public Task AddAsync(TP_DevInfo devInfo)
        {
            return _tP_DevInfoData.AddAsync(devInfo);
        }

        public void TruncateAllAuthTable()
        {
            _tP_DevInfoData.TruncateAllAuthTable();
        }

        /// <summary>
        /// The dictionaries and lists are handed on as the same instances, with no null or
        /// emptiness check here; the bool comes straight from the data layer.
        /// </summary>
        public bool InitAllAuth(TP_DevInfo devInfo, Dictionary<string, object> authSettingUpdateDic, List<TP_DevAuthorization> tP_DevAuthorizationList, List<PayRecord> payRecordList)
        {
            return _tP_DevInfoData.InitAllAuth(devInfo, authSettingUpdateDic, tP_DevAuthorizationList, payRecordList);
        }

        public bool UpdateAndInitAllAuth(Dictionary<string, object> tP_DevInfoUpdateDic, Dictionary<string, object> authSettingUpdateDic, List<TP_DevAuthorization> tP_DevAuthorizationList, List<PayRecord> payRecordList)
        {
            return _tP_DevInfoData.UpdateAndInitAllAuth(tP_DevInfoUpdateDic, authSettingUpdateDic, tP_DevAuthorizationList, payRecordList);
        }

        public bool UpdateAuth(Dictionary<string, object> tP_DevInfoUpdateDic, Dictionary<string, object> authSettingUpdateDic, bool isDevAuthChanged, List<TP_DevAuthorization> tP_DevAuthorizationList)
        {
            return _tP_DevInfoData.UpdateAuth(tP_DevInfoUpdateDic, authSettingUpdateDic, isDevAuthChanged, tP_DevAuthorizationList);
        }

        public void SetDeviceExtSyncStatus(int extSyncStatus)
        {
            _tP_DevInfoData.SetDeviceExtSyncStatus(extSyncStatus);
        }

        /// <summary>
        /// The offline values are forwarded in the order given; extSyncStatus is a short here while
        /// SetDeviceExtSyncStatus takes an int, and this layer does no conversion or range check.
        /// </summary>
        public void UpdateWhenOffline(double extOfflineTotalDays, DateTime extLastExecClientTime, short extSyncStatus, string deviceId)
        {
            _tP_DevInfoData.UpdateWhenOffline(extOfflineTotalDays, extLastExecClientTime, extSyncStatus, deviceId);
        }

        public void DownToFreeVersion()
        {
            _tP_DevInfoData.DownToFreeVersion();
        }

        public bool ShutDownFunction()
        {
            return _tP_DevInfoData.ShutDownFunction();
        }

        public bool UpdateAuthAfterPaied(Dictionary<string, object> tP_DevInfoUpdateDic, List<TP_DevAuthorization> tP_DevAuthorizationInsertList, List<TP_DevAuthorization> tP_DevAuthorizationDeleteList)
        {
            return _tP_DevInfoData.UpdateAuthAfterPaied(tP_DevInfoUpdateDic, tP_DevAuthorizationInsertList, tP_DevAuthorizationDeleteList);
        }

        public Task<string> GetDeviceIdAsync()
        {
            return _tP_DevInfoData.GetDeviceIdAsync();
        }

        public Task<int> UpdateDeviceId(TP_DevInfo devInfo)
        {
            return _tP_DevInfoData.UpdateDeviceId(devInfo);
        }
    }
}
