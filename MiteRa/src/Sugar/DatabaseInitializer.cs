/*
 * Points the shared static connection string at DNC.db under the given root. On the first call for
 * each connection string in this process, it creates the tables and seeds one NCSetting and one
 * AuthSetting row where those tables are empty. A lock on the set of initialized strings keeps
 * concurrent calls from running the setup twice, and later calls only build a new client.
 */
using SqlSugar;
using BriveVel.Entities;

namespace MiteRa.Sugar
{
    /// <summary>
    /// 本地SQLite数据库：首次使用时建表，并写入一行NC设置和一行授权配置
    /// </summary>
    public static class DatabaseInitializer
    {
        public const string DbFileName = "DNC.db";

        private static readonly HashSet<string> initialized = new HashSet<string>();

        /// <summary>
        /// Replaced on every InitForWeb call and read by other code such as SqliteLocalDbCommon; it
        /// stays null until the first call.
        /// </summary>
        public static string ConnectionString { get; private set; }

        public static SqlSugarClient InitForWeb(string rootPath)
        {
            // 桌面端和远程传输服务两个进程共用同一个库文件，忙时等待
            ConnectionString = $"Data Source={Path.Combine(rootPath, DbFileName)};Default Timeout=30";
            var db = new SqlSugarClient(new ConnectionConfig { ConnectionString = ConnectionString, DbType = DbType.Sqlite, IsAutoCloseConnection = true });
            lock (initialized)
            {
                // HashSet.Add gives false for a string already present, so setup runs once per
                // path in this process; another process on the same file runs it again, and the
                // Any checks then insert nothing where rows exist.
                if (initialized.Add(ConnectionString))
                {
                    db.CodeFirst.InitTables(typeof(AuthSetting), typeof(NCSetting), typeof(DeviceInfo), typeof(DeviceStatus),
                        typeof(DeviceStatus_RealTime), typeof(TP_DevInfo), typeof(TP_DevAuthorization), typeof(PayRecord));
                    if (!db.Queryable<NCSetting>().AnyAsync().Result)
                        // 打印机与重名处理存空串（设置页选中“未选择”项；空值会使其 SelectedValue 赋值抛异常）
                        db.Insertable(new NCSetting { DefaultPrinter = string.Empty, NCFileNameDupli = string.Empty }).ExecuteCommand();
                    if (!db.Queryable<AuthSetting>().AnyAsync().Result)
                        db.Insertable(new AuthSetting()).ExecuteCommand();
                }
            }
            return db;
        }
    }
}
