/*
 * Exposes auth-setting reads through the IAuthSettingService contract by forwarding each call to
 * an injected AuthSettingData and returning its task unchanged.
 */
using System.Threading.Tasks;
using MiteRa.Authorization;
using EVVEZO_Interface.Authorization;
using BriveVel.Entities;

namespace ElroTo.Authorization
{
    public class AuthSettingService : IAuthSettingService
    {
        private readonly AuthSettingData _authSettingData;
        
        /// <summary>
        /// The data object must not be null; it is stored without a check, so a null would only
        /// fail on the first call.
        /// </summary>
        public AuthSettingService(AuthSettingData authSettingData)
        {
            _authSettingData = authSettingData;
        }

        public Task<AuthSetting> GetFirstOneAsync()
        {
            return _authSettingData.GetFirstOneAsync();
        }

        public Task<int> GetSynchronizeIntervalDaysAsync()
        {
            return _authSettingData.GetSynchronizeIntervalDaysAsync();
        }
    }
}
