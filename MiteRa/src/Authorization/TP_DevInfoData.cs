/*
 * Reads and writes the machine's authorization state through one SqlSugar client. That state is a
 * TP_DevInfo row, the TP_DevAuthorization and PayRecord tables, an AuthSetting row, and the
 * feature switches kept in DeviceInfo and NCSetting. Most multi-step methods open a transaction
 * with BeginTran and end it with CommitTran, or with RollbackTran when any step throws. Partial
 * updates take dictionaries whose keys are column names, and one key column selects the row.
 * Failures reach callers in two ways: some methods rethrow the inner exception, while
 * ShutDownFunction and UpdateAuthAfterPaied return false.
 */
using Microsoft.Extensions.Logging;
using SqlSugar;
using BriveVel.Entities;

namespace MiteRa.Authorization;

/// <summary>
/// 机床授权参数表
/// </summary>
public class TP_DevInfoData
{
    /// <summary>
    /// Shared by every method, so a transaction begun here covers all later calls in that method
    /// until it is committed or rolled back.
    /// </summary>
    private readonly SqlSugarClient db;
    private readonly ILogger<TP_DevInfoData> logger;

    public TP_DevInfoData(SqlSugarClient _db, ILogger<TP_DevInfoData> _logger)
    {
        db = _db;
        logger = _logger;
    }

    /// <summary>
    /// No ordering is applied, so this relies on the table holding a single row, which
    /// UpdateDeviceId keeps by truncating before it inserts.
    /// </summary>
    public Task<TP_DevInfo> GetFirstOneAsync()
    {
        return db.Queryable<TP_DevInfo>().FirstAsync();
    }

    public async Task AddAsync(TP_DevInfo devInfo)
    {
        await db.Insertable(devInfo).ExecuteCommandAsync();
    }

    /// <summary>
    /// Runs without a transaction, so each truncate and update takes effect on its own, and a
    /// failure partway leaves the earlier steps done.
    /// </summary>
    public void TruncateAllAuthTable()
    {
        db.DbMaintenance.TruncateTable<TP_DevInfo>();
        
        db.DbMaintenance.TruncateTable<TP_DevAuthorization>();

        db.DbMaintenance.TruncateTable<PayRecord>();
        
        //锁住功能
        DateTime dtNow=DateTime.Now;
        // Where(it => true) makes the update reach every DeviceInfo row, switching off both
        // features and stamping the same time on each.
        db.Updateable<DeviceInfo>()
            .SetColumns(it => new DeviceInfo { IsOpenNC = false, IsOpenDataAc = false, UpdateTime = dtNow })
            .Where(it => true)
            .ExecuteCommand();

        // ESOP is switched off on every NCSetting row, the third feature that the lock step
        // covers.
        db.Updateable<NCSetting>()
            .SetColumns(it => new NCSetting { IsOpenESOP = false })
            .Where(it => true)
            .ExecuteCommand();
    }

    /// <summary>
    /// 初始化所有授权相关数据
    /// </summary>
    /// <param name="devInfo"></param>
    /// <param name="authSettingUpdateDic"></param>
    /// <param name="tP_DevAuthorizationList"></param>
    /// <param name="payRecordList"></param>
    public bool InitAllAuth(TP_DevInfo devInfo, Dictionary<string, object> authSettingUpdateDic,
        List<TP_DevAuthorization> tP_DevAuthorizationList, List<PayRecord> payRecordList)
    {
        try
        {
            // The steps run in order: insert devInfo, update AuthSetting, truncate both child
            // tables, then refill them. Truncating first means the new lists replace the old rows
            // instead of being merged with them.
            db.BeginTran();
            
            db.Insertable(devInfo).ExecuteCommand();

            if (authSettingUpdateDic.Count > 0)
            {
                // The dictionary must hold an "Id" entry, because that column picks the row to
                // update. The other keys are column names of the AuthSetting table, which is named
                // after the class.
                db.Updateable<Dictionary<string, object>>(authSettingUpdateDic)
                    .AS(nameof(AuthSetting))
                    .WhereColumns(new List<string> { nameof(AuthSetting.Id) })
                    .ExecuteCommand();
            }

            // 要清空TP_DevAuthorization表，因为不一定存在旧的authorization
            db.DbMaintenance.TruncateTable<TP_DevAuthorization>();

            // 要清空消费记录表
            db.DbMaintenance.TruncateTable<PayRecord>();

            // An empty list skips the insert, so that table stays empty after the truncate above.
            if (tP_DevAuthorizationList.Count > 0)
            {
                db.Insertable(tP_DevAuthorizationList).ExecuteCommand();
            }

            if (payRecordList.Count > 0)
            {
                db.Insertable(payRecordList).ExecuteCommand();
            }

            db.CommitTran();
            return true;
        }
        catch (Exception ex)
        {
            // Rolls back and rethrows the inner exception when there is one. Success is always
            // reported as true, and failure always arrives as an exception.
            logger.LogError(ex, "初始化所有授权相关数据");
            db.RollbackTran();
            throw ex.InnerException ?? ex;
        }
    }

    /// <summary>
    /// 更新并初始化所有授权相关数据
    /// </summary>
    /// <param name="tP_DevInfoUpdateDic"></param>
    /// <param name="authSettingUpdateDic"></param>
    /// <param name="tP_DevAuthorizationList"></param>
    /// <param name="payRecordList"></param>
    public bool UpdateAndInitAllAuth(Dictionary<string, object> tP_DevInfoUpdateDic,
        Dictionary<string, object> authSettingUpdateDic, List<TP_DevAuthorization> tP_DevAuthorizationList,
        List<PayRecord> payRecordList)
    {
        // Same sequence as InitAllAuth, except that the existing TP_DevInfo row is updated in
        // place by DeviceId instead of a new row being inserted.
        try
        {
            db.BeginTran();

            // 机床设备信息
            if (tP_DevInfoUpdateDic.Count > 0)
            {
                // Same rule as for AuthSetting: "DeviceId" selects the TP_DevInfo row, and every other key
                // names a column to set.
                db.Updateable<Dictionary<string, object>>(tP_DevInfoUpdateDic)
                    .AS(nameof(TP_DevInfo))
                    .WhereColumns(new List<string> { nameof(TP_DevInfo.DeviceId) })
                    .ExecuteCommand();
            }

            if (authSettingUpdateDic.Count > 0)
            {
                db.Updateable<Dictionary<string, object>>(authSettingUpdateDic)
                    .AS(nameof(AuthSetting))
                    .WhereColumns(new List<string> { nameof(AuthSetting.Id) })
                    .ExecuteCommand();
            }


            // 要清空TP_DevAuthorization表，因为不一定存在旧的authorization
            db.DbMaintenance.TruncateTable<TP_DevAuthorization>();

            // 要清空消费记录表
            db.DbMaintenance.TruncateTable<PayRecord>();

            if (tP_DevAuthorizationList.Count > 0)
            {
                db.Insertable(tP_DevAuthorizationList).ExecuteCommand();
            }

            if (payRecordList.Count > 0)
            {
                db.Insertable(payRecordList).ExecuteCommand();
            }

            db.CommitTran();
            return true;
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "更新并初始化所有授权相关数据");
            db.RollbackTran();
            throw ex.InnerException ?? ex;
        }
    }

    /// <summary>
    /// 更新授权
    /// </summary>
    public bool UpdateAuth(Dictionary<string, object> tP_DevInfoUpdateDic,
        Dictionary<string, object> authSettingUpdateDic, bool isDevAuthChanged,
        List<TP_DevAuthorization> tP_DevAuthorizationList)
    {
        // Payment records are left alone. Only the device row, the AuthSetting row and,
        // optionally, the authorization table change.
        try
        {
            db.BeginTran();

            // 机床设备信息
            if (tP_DevInfoUpdateDic.Count > 0)
            {
                db.Updateable<Dictionary<string, object>>(tP_DevInfoUpdateDic)
                    .AS(nameof(TP_DevInfo))
                    .WhereColumns(new List<string> { nameof(TP_DevInfo.DeviceId) })
                    .ExecuteCommand();
            }

            if (authSettingUpdateDic.Count > 0)
            {
                db.Updateable<Dictionary<string, object>>(authSettingUpdateDic)
                    .AS(nameof(AuthSetting))
                    .WhereColumns(new List<string> { nameof(AuthSetting.Id) })
                    .ExecuteCommand();
            }


            // When the flag is set, the given list fully replaces the authorization table. When it
            // is false, the table and the list are both ignored.
            if (isDevAuthChanged)
            {
                // 要清空TP_DevAuthorization表，因为不一定存在旧的authorization
                db.DbMaintenance.TruncateTable<TP_DevAuthorization>();

                db.Insertable(tP_DevAuthorizationList).ExecuteCommand();
            }

            db.CommitTran();
            return true;
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "更新授权");
            db.RollbackTran();
            throw ex.InnerException ?? ex;
        }
    }

    /// <summary>
    /// 设置DZSoftSend和ESOP的更新状态
    /// </summary>
    public void SetDeviceExtSyncStatus(int extSyncStatus)
    {
        // The int argument is cast to short to fit the ExtSyncStatus property, and with Where(it
        // => true) every TP_DevInfo row gets the value.
        db.Updateable<TP_DevInfo>()
            .SetColumns(it => new TP_DevInfo { ExtSyncStatus = (short)extSyncStatus })
            .Where(it => true)
            .ExecuteCommand();
    }


    /// <summary>
    /// 设置DZSoftSend和ESOP的更新状态，已离线多少天
    /// </summary>
    public void UpdateWhenOffline(double extOfflineTotalDays, DateTime extLastExecClientTime,
        short extSyncStatus, string deviceId)
    {
        // Unlike SetDeviceExtSyncStatus, only the row whose DeviceId matches is changed. An
        // unknown id updates nothing.
        db.Updateable<TP_DevInfo>()
            .SetColumns(it => new TP_DevInfo
            {
                ExtOfflineTotalDays = extOfflineTotalDays,
                ExtLastExecClientTime = extLastExecClientTime,
                ExtSyncStatus = extSyncStatus
            })
            .Where(it => it.DeviceId == deviceId)
            .ExecuteCommand();
    }

    /// <summary>
    /// 降级到免费版
    /// </summary>
    public void DownToFreeVersion()
    {
        // Captured once, so the DeviceInfo rows and the TP_DevInfo rows receive an identical
        // UpdateTime.
        DateTime dtNow=DateTime.Now;
        try
        {
            db.BeginTran();
            //锁住功能
            db.Updateable<DeviceInfo>()
                .SetColumns(it => new DeviceInfo { IsOpenNC = false, IsOpenDataAc = false, UpdateTime = dtNow })
                .Where(it => true)
                .ExecuteCommand();

            db.Updateable<NCSetting>()
                .SetColumns(it => new NCSetting { IsOpenESOP = false })
                .Where(it => true)
                .ExecuteCommand();

            // All authorizations are removed, but PayRecord rows are kept.
            db.DbMaintenance.TruncateTable<TP_DevAuthorization>();

            // it.GiftPoints refers to each row's own column, so the free tier keeps only gifted
            // points. For example, GiftPoints 100 becomes AllPoints 100 and RemainingPoints 100,
            // with AuthPoints and UsedPoints at 0. The validity window is reset to
            // default(DateTime).
            db.Updateable<TP_DevInfo>()
                .SetColumns(it => new TP_DevInfo
                {
                    AuthPoints = 0,
                    AllPoints = it.GiftPoints,
                    UsedPoints = 0,
                    RemainingPoints = it.GiftPoints,
                    AuthorizationValidityBeginTime = default,
                    AuthorizationValidityEndTime = default,
                    OpenedFunctionCounts = 0,
                    UpdateTime = dtNow,
                    ClientUsedPoints = 0
                })
                .Where(it => true)
                .ExecuteCommand();

            db.CommitTran();
        }
        catch (Exception ex)
        {
            // Rolls back before logging, then rethrows the inner exception when present.
            db.RollbackTran();
            logger.LogError(ex, "DownToFreeVersion");
            throw ex.InnerException ?? ex;
        }
    }

    /// <summary>
    /// 关闭功能
    /// </summary>
    public bool ShutDownFunction()
    {
        // Locks the same features as DownToFreeVersion but keeps points, validity dates and
        // authorizations. Only ClientUsedPoints is reset.
        DateTime dtNow=DateTime.Now;
        try
        {
            db.BeginTran();
            //锁住功能
            db.Updateable<DeviceInfo>()
                .SetColumns(it => new DeviceInfo { IsOpenNC = false, IsOpenDataAc = false, UpdateTime = dtNow })
                .Where(it => true)
                .ExecuteCommand();

            db.Updateable<NCSetting>()
                .SetColumns(it => new NCSetting { IsOpenESOP = false })
                .Where(it => true)
                .ExecuteCommand();


            db.Updateable<TP_DevInfo>()
                .SetColumns(it => new TP_DevInfo
                {
                    UpdateTime = dtNow,
                    ClientUsedPoints = 0
                })
                .Where(it => true)
                .ExecuteCommand();

            db.CommitTran();
            return true;
        }
        catch (Exception ex)
        {
            // Returns false instead of throwing, so callers must check the result to know the lock
            // did not apply.
            db.RollbackTran();
            logger.LogError(ex, "ShutDownFunction");
            return false;
        }
    }

    /// <summary>
    /// 支付成功后更新授权
    /// </summary>
    public bool UpdateAuthAfterPaied(Dictionary<string, object> tP_DevInfoUpdateDic,
        List<TP_DevAuthorization> tP_DevAuthorizationInsertList, List<TP_DevAuthorization> tP_DevAuthorizationDeleteList)
    {
        // Deletes run before inserts, so a product that appears in both lists ends up as the newly
        // inserted row.
        try
        {
            db.BeginTran();
            // 机床设备信息
            if (tP_DevInfoUpdateDic.Count > 0)
            {
                db.Updateable<Dictionary<string, object>>(tP_DevInfoUpdateDic)
                    .AS(nameof(TP_DevInfo))
                    .WhereColumns(new List<string> { nameof(TP_DevInfo.DeviceId) })
                    .ExecuteCommand();
            }

            if (tP_DevAuthorizationDeleteList.Count > 0)
            {
                // One single-key dictionary is built per item, so only ProductNo is matched. Rows
                // whose ProductNo equals any listed value are deleted. For example, items with
                // ProductNo A and B remove every row holding A or B, whatever their other fields
                // are.
                var dic = new List<Dictionary<string, object>>();
                const string productNo = nameof(TP_DevAuthorization.ProductNo);
                foreach (var authorization in tP_DevAuthorizationDeleteList)
                {
                    var dicTemp = new Dictionary<string, object>();
                    dicTemp.Add(productNo, authorization.ProductNo);
                    dic.Add(dicTemp);
                }

                db.Deleteable<TP_DevAuthorization>()
                    .WhereColumns(dic)
                    .ExecuteCommand();
            }

            if (tP_DevAuthorizationInsertList.Count > 0)
                db.Insertable(tP_DevAuthorizationInsertList).ExecuteCommand();

            db.CommitTran();
            return true;
        }
        catch (Exception ex)
        {
            // Logs and rolls back, then reports failure as false rather than as an exception.
            logger.LogError(ex, "更新授权");
            db.RollbackTran();
            return false;
        }
    }

    /// <summary>
    /// 获取当前机床DeviceId
    /// </summary>
    /// <returns></returns>
    public Task<string?> GetDeviceIdAsync()
    {
        // Projects only the DeviceId column of the first row.
        return db.Queryable<TP_DevInfo>()
            .Select(x => x.DeviceId)
            .FirstAsync();
    }

    public Task<int> UpdateDeviceId(TP_DevInfo devInfo)
    {
        // The synchronous truncate finishes before the insert starts, so the table ends with
        // exactly the one given row. The task yields the affected row count. Both steps run
        // outside a transaction.
        db.DbMaintenance.TruncateTable<TP_DevInfo>();
        return db.Insertable(devInfo).ExecuteCommandAsync();
    }
}
