/*
 * Declares access to the machine authorization record and the tables tied to it. This covers
 * reading and adding the record, emptying or bulk-initializing all authorization data, and
 * applying authorization updates, including one after payment. It also covers offline bookkeeping,
 * dropping to the free version and the device id. Reads are asynchronous, most writes are
 * synchronous, and several writes return a bool.
 */
using BriveVel.Entities;

namespace EVVEZO_Interface.Authorization
{
    /// <summary>
    /// 机床授权参数服务
    /// </summary>
    public interface ITP_DevInfoService
    {
        Task<TP_DevInfo> GetFirstOneAsync();
        Task AddAsync(TP_DevInfo devInfo);
        void TruncateAllAuthTable();
        bool InitAllAuth(TP_DevInfo devInfo, Dictionary<string, object> authSettingUpdateDic, List<TP_DevAuthorization> tP_DevAuthorizationList, List<PayRecord> payRecordList);
        bool UpdateAndInitAllAuth(Dictionary<string, object> tP_DevInfoUpdateDic, Dictionary<string, object> authSettingUpdateDic, List<TP_DevAuthorization> tP_DevAuthorizationList, List<PayRecord> payRecordList);
        bool UpdateAuth(Dictionary<string, object> tP_DevInfoUpdateDic, Dictionary<string, object> authSettingUpdateDic, bool isDevAuthChanged, List<TP_DevAuthorization> tP_DevAuthorizationList);
        void SetDeviceExtSyncStatus(int extSyncStatus);
        void UpdateWhenOffline(double extOfflineTotalDays, DateTime extLastExecClientTime, short extSyncStatus, string deviceId);
        void DownToFreeVersion();
        bool ShutDownFunction();
        bool UpdateAuthAfterPaied(Dictionary<string, object> tP_DevInfoUpdateDic, List<TP_DevAuthorization> tP_DevAuthorizationInsertList, List<TP_DevAuthorization> tP_DevAuthorizationDeleteList);
        Task<string> GetDeviceIdAsync();
        Task<int> UpdateDeviceId(TP_DevInfo devInfo);
    }
}
