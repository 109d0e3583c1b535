/*
 * Reads authorization configuration: the first settings record and the synchronization interval in
 * days.
 */
using BriveVel.Entities;

namespace EVVEZO_Interface.Authorization
{
    /// <summary>
    /// 授权配置服务
    /// </summary>
    public interface IAuthSettingService
    {
        Task<AuthSetting> GetFirstOneAsync();
        Task<int> GetSynchronizeIntervalDaysAsync();
    }
}
