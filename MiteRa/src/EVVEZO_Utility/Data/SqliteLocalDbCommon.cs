/*
 * Reads the device ID kept in the local SQLite database with a short-lived client on
 * DatabaseInitializer.ConnectionString, so InitForWeb must have set that string first.
 */
using BriveVel.Authorization;
using BriveVel.Entities;
using MiteRa.Sugar;
using SqlSugar;

namespace EVVEZO_Utility.Data
{
    /// <summary>
    /// 本地库公共读取
    /// </summary>
    public static class SqliteLocalDbCommon
    {
        /// <summary>
        /// 本地保存的机床授权参数；本地表没有NCCount列，故NCCount为空
        /// </summary>
        public static TP_DevInfoModel GetTP_DevInfoData()
        {
            using var db = new SqlSugarClient(new ConnectionConfig { ConnectionString = DatabaseInitializer.ConnectionString, DbType = DbType.Sqlite, IsAutoCloseConnection = true });
            var devInfo = db.Queryable<TP_DevInfo>().FirstAsync().Result;
            // With no TP_DevInfo row devInfo is null, and the ?. turns that into a null DeviceId
            // instead of an exception.
            return new TP_DevInfoModel { DeviceId = devInfo?.DeviceId };
        }
    }
}
