// Stand-in for the SqlSugar ORM (not obtainable here), written from the calls in MiteRa and DraraLin.
// It stores in a SQLite file through Microsoft.Data.Sqlite: queries read the table's rows and evaluate the
// compiled expressions in memory; every write is parameterised SQL. Table = class name, column = property name.
using System.Globalization;
using System.Reflection;
using Microsoft.Data.Sqlite;

namespace SqlSugar
{
    /// <summary>
    /// Only Sqlite here; SqlSugar's DbType also lists SqlServer, MySql and other databases.
    /// </summary>
    public enum DbType { Sqlite }

    public class ConnectionConfig
    {
        public string ConnectionString { get; set; }
        public DbType DbType { get; set; }
        public bool IsAutoCloseConnection { get; set; }
    }

    public class SqlSugarClient : IDisposable
    {
        public SqlSugarClient(ConnectionConfig config)
        {
            Ado = new AdoProvider(config.ConnectionString);
            DbMaintenance = new DbMaintenanceProvider(Ado);
            CodeFirst = new CodeFirstProvider(Ado);
        }

        public AdoProvider Ado { get; }
        public DbMaintenanceProvider DbMaintenance { get; }
        public CodeFirstProvider CodeFirst { get; }

        public void BeginTran() => Ado.BeginTran();
        public void CommitTran() => Ado.CommitTran();
        public void RollbackTran() => Ado.RollbackTran();

        public SugarQueryable<T> Queryable<T>() where T : class, new() => new SugarQueryable<T>(Ado, Ado.Read<T>());
        public InsertableProvider<T> Insertable<T>(T obj) where T : class, new() => new InsertableProvider<T>(Ado, new List<T> { obj });
        public InsertableProvider<T> Insertable<T>(List<T> objs) where T : class, new() => new InsertableProvider<T>(Ado, objs);
        public UpdateableProvider<T> Updateable<T>() where T : class, new() => new UpdateableProvider<T>(Ado, null, null);
        public UpdateableProvider<T> Updateable<T>(T obj) where T : class, new() => new UpdateableProvider<T>(Ado, new List<T> { obj }, null);
        public UpdateableProvider<T> Updateable<T>(List<T> objs) where T : class, new() => new UpdateableProvider<T>(Ado, objs, null);
        public UpdateableProvider<T> Updateable<T>(Dictionary<string, object> columnDictionary) where T : class, new() => new UpdateableProvider<T>(Ado, null, columnDictionary);
        public DeleteableProvider<T> Deleteable<T>() where T : class, new() => new DeleteableProvider<T>(Ado);

        public void Dispose() => Ado.Dispose();
    }

    /// <summary>The connection, its transaction, and the row mapping.</summary>
    public class AdoProvider : IDisposable
    {
        private readonly SqliteConnection connection;
        private SqliteTransaction transaction;

        public AdoProvider(string connectionString) => connection = new SqliteConnection(connectionString);

        public void BeginTran()
        {
            Open();
            transaction = connection.BeginTransaction();
        }

        public void CommitTran()
        {
            transaction?.Commit();
            EndTran();
        }

        public void RollbackTran()
        {
            transaction?.Rollback();
            EndTran();
        }

        private void EndTran()
        {
            transaction?.Dispose();
            transaction = null;
            connection.Close();
        }

        private void Open()
        {
            if (connection.State != System.Data.ConnectionState.Open) connection.Open();
        }

        /// <summary>Runs one command on the open transaction, if any; outside one the connection closes again.</summary>
        internal T Run<T>(string sql, IEnumerable<KeyValuePair<string, object>> parameters, Func<SqliteCommand, T> action)
        {
            Open();
            try
            {
                using var command = connection.CreateCommand();
                command.CommandText = sql;
                command.Transaction = transaction;
                foreach (var p in parameters ?? Enumerable.Empty<KeyValuePair<string, object>>())
                    command.Parameters.AddWithValue(p.Key, p.Value ?? DBNull.Value);
                return action(command);
            }
            finally
            {
                if (transaction == null) connection.Close();
            }
        }

        public int ExecuteCommand(string sql, IEnumerable<KeyValuePair<string, object>> parameters = null) => Run(sql, parameters, c => c.ExecuteNonQuery());

        internal List<T> Read<T>() where T : new() => Run($"SELECT * FROM \"{typeof(T).Name}\"", null, command =>
        {
            var rows = new List<T>();
            using var reader = command.ExecuteReader();
            var properties = Enumerable.Range(0, reader.FieldCount).Select(i => typeof(T).GetProperty(reader.GetName(i))).ToArray();
            while (reader.Read())
            {
                var row = new T();
                for (int i = 0; i < properties.Length; i++)
                {
                    if (properties[i] != null && !reader.IsDBNull(i))
                        properties[i].SetValue(row, ToPropertyValue(reader.GetValue(i), properties[i].PropertyType));
                }
                rows.Add(row);
            }
            return rows;
        });

        private static object ToPropertyValue(object value, Type type)
        {
            var t = Nullable.GetUnderlyingType(type) ?? type;
            if (t == typeof(DateTime)) return DateTime.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            if (t == typeof(bool)) return Convert.ToInt64(value, CultureInfo.InvariantCulture) != 0;
            return Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
        }

        internal static PropertyInfo[] Columns(Type type) => type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.CanWrite).ToArray();

        internal static SugarColumnAttribute Column(PropertyInfo property) => property.GetCustomAttribute<SugarColumnAttribute>() ?? new SugarColumnAttribute();

        internal static string[] PrimaryKeys(Type type) => Columns(type).Where(p => Column(p).IsPrimaryKey).Select(p => p.Name).ToArray();

        public void Dispose()
        {
            transaction?.Dispose();
            connection.Dispose();
        }
    }

    public class DbMaintenanceProvider
    {
        private readonly AdoProvider ado;
        public DbMaintenanceProvider(AdoProvider ado) => this.ado = ado;

        /// <summary>Empties the table and resets its identity counter.</summary>
        public bool TruncateTable<T>()
        {
            ado.ExecuteCommand($"DELETE FROM \"{typeof(T).Name}\"");
            ado.ExecuteCommand("UPDATE sqlite_sequence SET seq = 0 WHERE name = @name", new Dictionary<string, object> { ["@name"] = typeof(T).Name });
            return true;
        }
    }

    public class CodeFirstProvider
    {
        private readonly AdoProvider ado;
        public CodeFirstProvider(AdoProvider ado) => this.ado = ado;

        /// <summary>Creates each entity's table when it is missing.</summary>
        public void InitTables(params Type[] entityTypes)
        {
            foreach (var type in entityTypes)
            {
                var columns = AdoProvider.Columns(type).Select(p =>
                {
                    var attribute = AdoProvider.Column(p);
                    var t = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                    string sqlType = t == typeof(string) ? "TEXT" : t == typeof(DateTime) ? "DATETIME" : t == typeof(decimal) ? "DECIMAL"
                        : t == typeof(double) || t == typeof(float) ? "REAL" : "INTEGER";
                    return $"\"{p.Name}\" {sqlType}" + (attribute.IsIdentity ? " PRIMARY KEY AUTOINCREMENT" : attribute.IsPrimaryKey ? " PRIMARY KEY NOT NULL" : "");
                });
                // An existing table is left as it is, with no column added; SqlSugar's InitTables
                // also adds columns that are new on the class.
                ado.ExecuteCommand($"CREATE TABLE IF NOT EXISTS \"{type.Name}\" ({string.Join(", ", columns)})");
            }
        }
    }

    /// <summary>Functions that are only meaningful inside query expressions.</summary>
    public static class SqlFunc
    {
        [ThreadStatic] internal static int CurrentRowNumber;

        public static bool DateIsSame(DateTime date1, DateTime date2) => date1.Date == date2.Date;

        /// <summary>ROW_NUMBER() OVER(PARTITION BY partitionBy ORDER BY orderByField); the query numbers the rows before projecting.</summary>
        public static int RowNumber(object orderByField, object partitionBy) => CurrentRowNumber;
    }
}
