/*
 * Declares reads and saves of the NC settings record and parts of it.
 */
using BriveVel.Entities;

namespace EVVEZO_Interface.NC
{
    /// <summary>
    /// NC设置服务
    /// </summary>
    public interface INCSettingService
    {
        /// <summary>
        /// Program uses this record's refresh minutes and falls back to 3 when the record is null.
        /// </summary>
        Task<NCSetting> GetFirstAsync();
        Task SaveAsync(NCSetting model, int clientUsedPoints, string serialNumber);
        Task<NCSetting> GetRemoteTrans();
        Task<NCSetting> GetLocalNCFilePathAndSuffix();
        Task<string> GetLocalNCFilePath();
        Task<bool> IsOpenESOPAsync();
    }
}
