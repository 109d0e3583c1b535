/*
 * Reads authorization settings through a SqlSugar client, returning either the first AuthSetting
 * row or only its synchronization interval.
 */
using SqlSugar;
using BriveVel.Entities;

namespace MiteRa.Authorization;

/// <summary>
/// 授权配置数据
/// </summary>
public class AuthSettingData
{
    private readonly SqlSugarClient db;
    public AuthSettingData(SqlSugarClient _db)
    {
        db = _db;
    }

    public Task<AuthSetting> GetFirstOneAsync()
    {
        return db.Queryable<AuthSetting>().FirstAsync();
    }

    public Task<int> GetSynchronizeIntervalDaysAsync()
    {
        // Selects just the interval column, and takes it from the first row the query returns,
        // since no ordering is applied.
        return db.Queryable<AuthSetting>().Select(a => a.SynchronizeIntervalDays).FirstAsync();
    }

}
