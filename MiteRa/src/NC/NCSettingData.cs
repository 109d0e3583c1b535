/*
 * Reads and saves the NC settings record through the injected SqlSugar client. Each read method
 * queries the NCSetting table, projects only the columns its caller needs and takes the first row,
 * so the table is used as a single settings record. SaveAsync writes that record and, when a
 * serial number is given, updates the matching device's point counts inside the same transaction.
 */
using SqlSugar;
using System;
using System.Linq;
using System.Threading.Tasks;
using BriveVel.Entities;

namespace MiteRa.NC
{
    public class NCSettingData
    {
        private readonly SqlSugarClient db;
        public NCSettingData(SqlSugarClient _db)
        {
            this.db = _db;
        }

        public async Task<NCSetting> GetFirstAsync()
        {
            // Only the listed columns are filled in the result; any other NCSetting property keeps
            // its default value.
            return await db.Queryable<NCSetting>()
                .Select(x => new NCSetting
                {
                    Id = x.Id,
                    IsRemoteTrans = x.IsRemoteTrans,
                    RemoteTransIp = x.RemoteTransIp,
                    RemoteTransPort = x.RemoteTransPort,
                    RemoteTransHTTPSPort = x.RemoteTransHTTPSPort,
                    DeviceStatusFreshMin = x.DeviceStatusFreshMin,
                    DefaultPrinter = x.DefaultPrinter,
                    NCLocalPath = x.NCLocalPath,
                    NCQRLocalPath = x.NCQRLocalPath,
                    NCFileSuffix = x.NCFileSuffix,
                    NCFileNameDupli = x.NCFileNameDupli,
                    IsNCFileCanModify = x.IsNCFileCanModify,
                    NCDrawingFileSuffix = x.NCDrawingFileSuffix,
                    IsOpenESOP=x.IsOpenESOP,
                }).FirstAsync();
        }

        /// <summary>
        /// 目前只有邊緣運算使用
        /// </summary>
        /// <returns></returns>
        public async Task<NCSetting> GetRemoteTrans()
        {
            // Id is not projected, so the returned object has Id 0, and passing it to SaveAsync
            // would insert a new row rather than update the existing one.
            return await db.Queryable<NCSetting>()
                .Select(x => new NCSetting
                {
                    IsRemoteTrans = x.IsRemoteTrans,
                    RemoteTransIp = x.RemoteTransIp,
                    RemoteTransPort = x.RemoteTransPort,
                    RemoteTransHTTPSPort = x.RemoteTransHTTPSPort,
                    DeviceStatusFreshMin = x.DeviceStatusFreshMin,
                }).FirstAsync();
        }

        /// <summary>
        /// 最重要的前端主頁需要的資訊
        /// </summary>
        /// <returns></returns>
        public async Task<NCSetting> GetLocalNCFilePathAndSuffix()
        {
            return await db.Queryable<NCSetting>()
                .Select(x => new NCSetting
                {
                    NCLocalPath = x.NCLocalPath,
                    NCFileSuffix = x.NCFileSuffix,
                    NCDrawingFileSuffix = x.NCDrawingFileSuffix,
                    IsOpenESOP = x.IsOpenESOP,
                }).FirstAsync();
        }

        public async Task<string> GetLocalNCFilePath()
        {
            // Selecting one column returns just that value instead of a whole entity.
            return await db.Queryable<NCSetting>()
                .Select(x => x.NCLocalPath)
                .FirstAsync();
        }

        public async Task<bool> IsOpenESOPAsync()
        {
            return await db.Queryable<NCSetting>()
                .Select(x => x.IsOpenESOP)
                .FirstAsync();
        }

        /// <summary>
        /// 傳輸單元中和 TP_Device 共用
        /// </summary>
        /// <param name="model"></param>
        /// <param name="clientUsedPoints">閘門已被扣的點數</param>
        /// <returns></returns>
        public async Task SaveAsync(NCSetting model, int clientUsedPoints,string serialNumber)
        {
            try
            {
                // The settings write and the device point update share this transaction, so they
                // commit or roll back together.
                db.Ado.BeginTran();
                // Id 0 means the record has not been stored yet; any other Id updates the row with
                // that key.
                if (model.Id == 0)
                    await db.Insertable<NCSetting>(model).ExecuteCommandAsync();
                else
                    await db.Updateable<NCSetting>(model).ExecuteCommandAsync();

                // A null or empty serial number skips the device update. RemainingPoints is
                // computed in SQL from each row's own AllPoints; with AllPoints 100 and
                // clientUsedPoints 30 it becomes 70, applied to every row whose DeviceId matches.
                if(!string.IsNullOrEmpty(serialNumber))
                    await db.Updateable<TP_DevInfo>()
                    .SetColumns(x => new TP_DevInfo()
                    {
                        ClientUsedPoints = clientUsedPoints,
                        RemainingPoints = x.AllPoints - clientUsedPoints
                    })
                    .Where(x => x.DeviceId == serialNumber)
                    .ExecuteCommandAsync();

                db.Ado.CommitTran();
            }
            catch (Exception ex)
            {
                // Undoes whichever of the writes already ran.
                db.Ado.RollbackTran();
                // Rethrows the inner exception when one exists, otherwise the caught exception
                // itself.
                throw ex.InnerException ?? ex;
            }
        }
    }
}
