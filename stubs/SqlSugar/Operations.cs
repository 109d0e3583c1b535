// Stand-in for the SqlSugar ORM (not obtainable here): inserts, updates and deletes as parameterised SQL.
// Row-set writes (SetColumns/Where, Deleteable.Where) pick their rows in memory and write them by primary key.
using System.Linq.Expressions;
using System.Reflection;

namespace SqlSugar
{
    internal static class Sql
    {
        internal static string Name(string identifier) => "\"" + identifier.Replace("\"", "\"\"") + "\"";

        /// <summary>"col1" = @p0 AND ... for the given columns, adding their values to the parameters.</summary>
        internal static string Match(IEnumerable<KeyValuePair<string, object>> columns, Dictionary<string, object> parameters, string separator) =>
            string.Join(separator, columns.Select(c =>
            {
                string p = "@p" + parameters.Count;
                parameters[p] = c.Value;
                return Name(c.Key) + " = " + p;
            }));

        internal static int Update(AdoProvider ado, string table, IEnumerable<KeyValuePair<string, object>> set, IEnumerable<KeyValuePair<string, object>> where)
        {
            var parameters = new Dictionary<string, object>();
            string sets = Match(set, parameters, ", ");
            if (sets.Length == 0) return 0;
            return ado.ExecuteCommand($"UPDATE {Name(table)} SET {sets} WHERE {Match(where, parameters, " AND ")}", parameters);
        }

        internal static IEnumerable<KeyValuePair<string, object>> Values(object row, IEnumerable<string> names) =>
            names.Select(n => new KeyValuePair<string, object>(n, row.GetType().GetProperty(n).GetValue(row)));
    }

    public class InsertableProvider<T>
    {
        private readonly AdoProvider ado;
        private readonly List<T> objs;

        internal InsertableProvider(AdoProvider ado, List<T> objs)
        {
            this.ado = ado;
            this.objs = objs;
        }

        public int ExecuteCommand()
        {
            var columns = AdoProvider.Columns(typeof(T)).Where(p => !AdoProvider.Column(p).IsIdentity).Select(p => p.Name).ToList();
            int count = 0;
            foreach (var obj in objs)
            {
                var parameters = new Dictionary<string, object>();
                var names = columns.Select((c, i) => { parameters["@p" + i] = typeof(T).GetProperty(c).GetValue(obj); return "@p" + i; });
                // The table name here is always the class name, while SqlSugar uses the
                // [SugarTable] name when the class has one; the UPDATE and DELETE statements in
                // this stub do the same.
                count += ado.ExecuteCommand($"INSERT INTO {Sql.Name(typeof(T).Name)} ({string.Join(", ", columns.Select(Sql.Name))}) VALUES ({string.Join(", ", names)})", parameters);
            }
            return count;
        }

        /// <summary>
        /// Runs the insert synchronously and hands back a finished task, unlike SqlSugar, which
        /// awaits the database; the other Async methods here behave the same way.
        /// </summary>
        public Task<int> ExecuteCommandAsync() => Task.FromResult(ExecuteCommand());

        public Task<int> ExecuteReturnIdentityAsync()
        {
            ExecuteCommand();
            // Reads the new id with SQLite's last_insert_rowid(), so this works only on SQLite,
            // whereas SqlSugar picks the identity query for each database type.
            return Task.FromResult(ado.Run("SELECT last_insert_rowid()", null, c => Convert.ToInt32(c.ExecuteScalar())));
        }
    }

    public class UpdateableProvider<T> where T : class, new()
    {
        private readonly AdoProvider ado;
        private readonly List<T> objs;
        private readonly Dictionary<string, object> dictionary;
        private string tableName = typeof(T).Name;
        private string[] updateColumns, ignoreColumns, whereColumns;
        private Expression<Func<T, T>> setColumns;
        private Expression<Func<T, bool>> where;

        internal UpdateableProvider(AdoProvider ado, List<T> objs, Dictionary<string, object> dictionary)
        {
            this.ado = ado;
            this.objs = objs;
            this.dictionary = dictionary;
        }

        public UpdateableProvider<T> AS(string tableName) { this.tableName = tableName; return this; }
        public UpdateableProvider<T> SetColumns(Expression<Func<T, T>> columns) { setColumns = columns; return this; }
        public UpdateableProvider<T> Where(Expression<Func<T, bool>> expression) { where = expression; return this; }
        /// <summary>Names that match no column are dropped, as SqlSugar does.</summary>
        public UpdateableProvider<T> UpdateColumns(params string[] columns) { updateColumns = columns; return this; }
        public UpdateableProvider<T> IgnoreColumns(params string[] columns) { ignoreColumns = columns; return this; }
        public UpdateableProvider<T> WhereColumns(string columnName) { whereColumns = new[] { columnName }; return this; }
        public UpdateableProvider<T> WhereColumns(List<string> columnNames) { whereColumns = columnNames.ToArray(); return this; }

        public int ExecuteCommand()
        {
            if (dictionary != null)
                return Sql.Update(ado, tableName, dictionary.Where(d => !whereColumns.Contains(d.Key)), whereColumns.Select(w => new KeyValuePair<string, object>(w, dictionary[w])));

            var keys = whereColumns ?? AdoProvider.PrimaryKeys(typeof(T));
            if (objs != null)
            {
                var columns = AdoProvider.Columns(typeof(T)).Select(p => p.Name)
                    .Where(c => !keys.Contains(c) && !AdoProvider.PrimaryKeys(typeof(T)).Contains(c))
                    .Where(c => updateColumns == null || updateColumns.Contains(c))
                    .Where(c => ignoreColumns == null || !ignoreColumns.Contains(c)).ToList();
                return objs.Sum(o => Sql.Update(ado, tableName, Sql.Values(o, columns), Sql.Values(o, keys)));
            }

            // SetColumns(it => new T { A = ..., B = it.C - x }) on the rows that Where picks, each value worked out per row.
            var init = (MemberInitExpression)setColumns.Body;
            var values = init.Bindings.Cast<MemberAssignment>().Select(b => (b.Member.Name,
                Value: Expression.Lambda<Func<T, object>>(Expression.Convert(b.Expression, typeof(object)), setColumns.Parameters).Compile())).ToList();
            var predicate = where.Compile();
            return ado.Read<T>().Where(predicate).Sum(row =>
                Sql.Update(ado, tableName, values.Select(v => new KeyValuePair<string, object>(v.Name, v.Value(row))), Sql.Values(row, keys)));
        }

        public Task<int> ExecuteCommandAsync() => Task.FromResult(ExecuteCommand());
    }

    public class DeleteableProvider<T> where T : class, new()
    {
        private readonly AdoProvider ado;
        private Expression<Func<T, bool>> where;
        private List<Dictionary<string, object>> whereColumns;

        internal DeleteableProvider(AdoProvider ado) => this.ado = ado;

        public DeleteableProvider<T> Where(Expression<Func<T, bool>> expression) { where = expression; return this; }
        /// <summary>Deletes the rows matching any one of the dictionaries (all of its columns).</summary>
        public DeleteableProvider<T> WhereColumns(List<Dictionary<string, object>> columns) { whereColumns = columns; return this; }

        public int ExecuteCommand()
        {
            var groups = whereColumns ?? ado.Read<T>().Where(where.Compile())
                .Select(row => Sql.Values(row, AdoProvider.PrimaryKeys(typeof(T))).ToDictionary(k => k.Key, k => k.Value)).ToList();
            if (groups.Count == 0) return 0;
            var parameters = new Dictionary<string, object>();
            string condition = string.Join(" OR ", groups.Select(g => "(" + Sql.Match(g, parameters, " AND ") + ")"));
            return ado.ExecuteCommand($"DELETE FROM {Sql.Name(typeof(T).Name)} WHERE {condition}", parameters);
        }

        public Task<int> ExecuteCommandAsync() => Task.FromResult(ExecuteCommand());
    }
}
