/*
 * Exposes NC settings through INCSettingService by forwarding each call to an injected
 * NCSettingData and returning its task unchanged.
 */
using System.Threading.Tasks;
using MiteRa.NC;
using EVVEZO_Interface.NC;
using BriveVel.Entities;

namespace ElroTo.NC
{
    public class NCSettingService : INCSettingService
    {
        private readonly NCSettingData _nCSettingData;

        public NCSettingService(NCSettingData nCSettingData)
        {
            _nCSettingData = nCSettingData;
        }

        public Task<NCSetting> GetFirstAsync()
        {
            return _nCSettingData.GetFirstAsync();
        }

        /// <summary>
        /// Like the device edits, the save carries clientUsedPoints and serialNumber alongside the
        /// model, passed through without checks.
        /// </summary>
        public Task SaveAsync(NCSetting model, int clientUsedPoints, string serialNumber)
        {
            return _nCSettingData.SaveAsync(model, clientUsedPoints, serialNumber);
        }

        public Task<NCSetting> GetRemoteTrans()
        {
            return _nCSettingData.GetRemoteTrans();
        }

        /// <summary>
        /// This and GetRemoteTrans return a whole NCSetting object rather than single values; which
        /// fields are set is decided by NCSettingData.
        /// </summary>
        public Task<NCSetting> GetLocalNCFilePathAndSuffix()
        {
            return _nCSettingData.GetLocalNCFilePathAndSuffix();
        }

        public Task<string> GetLocalNCFilePath()
        {
            return _nCSettingData.GetLocalNCFilePath();
        }

        public Task<bool> IsOpenESOPAsync()
        {
            return _nCSettingData.IsOpenESOPAsync();
        }
    }
}
