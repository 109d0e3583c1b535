// Stand-in for the SqlSugar ORM (not obtainable here): queries over one to three tables, evaluated in memory
// on the rows read from SQLite. An unmatched LEFT JOIN row reads as default values, as SqlSugar maps NULLs.
using System.Linq.Expressions;
using Microsoft.Data.Sqlite;

namespace SqlSugar
{
    public class SugarQueryable<T>
    {
        private readonly AdoProvider ado;
        private readonly List<T> rows;

        internal SugarQueryable(AdoProvider ado, IEnumerable<T> rows)
        {
            this.ado = ado;
            this.rows = rows.ToList();
        }

        public SugarQueryable<T> Where(Expression<Func<T, bool>> expression) => new SugarQueryable<T>(ado, rows.Where(expression.Compile()));
        public SugarQueryable<T> WhereIF(bool isWhere, Expression<Func<T, bool>> expression) => isWhere ? Where(expression) : this;
        public SugarQueryable<TResult> Select<TResult>(Expression<Func<T, TResult>> expression) =>
            new SugarQueryable<TResult>(ado, Projection.Run<TResult>(expression, rows.Select(r => new object[] { r })));
        public SugarQueryable<T> MergeTable() => this;

        public SugarQueryable<T, T2> LeftJoin<T2>(Expression<Func<T, T2, bool>> joinExpression) where T2 : class, new()
        {
            var on = joinExpression.Compile();
            var right = ado.Read<T2>();
            return new SugarQueryable<T, T2>(ado, rows.SelectMany(a => right.Where(b => on(a, b)).DefaultIfEmpty(new T2()).Select(b => (a, b))));
        }

        public Task<T> FirstAsync() => Task.FromResult(rows.FirstOrDefault());
        public Task<List<T>> ToListAsync() => Task.FromResult(rows.ToList());
        public Task<int> CountAsync() => Task.FromResult(rows.Count);
        public Task<int> CountAsync(Expression<Func<T, bool>> expression) => Task.FromResult(rows.Count(expression.Compile()));
        public Task<bool> AnyAsync() => Task.FromResult(rows.Count > 0);
    }

    public class SugarQueryable<T, T2>
    {
        private readonly AdoProvider ado;
        private readonly List<(T, T2)> rows;

        internal SugarQueryable(AdoProvider ado, IEnumerable<(T, T2)> rows)
        {
            this.ado = ado;
            this.rows = rows.ToList();
        }

        public SugarQueryable<T, T2> Where(Expression<Func<T, T2, bool>> expression)
        {
            var predicate = expression.Compile();
            return new SugarQueryable<T, T2>(ado, rows.Where(r => predicate(r.Item1, r.Item2)));
        }

        public SugarQueryable<TResult> Select<TResult>(Expression<Func<T, T2, TResult>> expression) =>
            new SugarQueryable<TResult>(ado, Projection.Run<TResult>(expression, rows.Select(r => new object[] { r.Item1, r.Item2 })));

        public SugarQueryable<T, T2, T3> LeftJoin<T3>(Expression<Func<T, T2, T3, bool>> joinExpression) where T3 : class, new()
        {
            var on = joinExpression.Compile();
            var right = ado.Read<T3>();
            return new SugarQueryable<T, T2, T3>(ado, rows.SelectMany(a => right.Where(c => on(a.Item1, a.Item2, c)).DefaultIfEmpty(new T3()).Select(c => (a.Item1, a.Item2, c))));
        }
    }

    public class SugarQueryable<T, T2, T3>
    {
        private readonly AdoProvider ado;
        private readonly List<(T, T2, T3)> rows;

        internal SugarQueryable(AdoProvider ado, IEnumerable<(T, T2, T3)> rows)
        {
            this.ado = ado;
            this.rows = rows.ToList();
        }

        public SugarQueryable<T, T2, T3> Where(Expression<Func<T, T2, T3, bool>> expression)
        {
            var predicate = expression.Compile();
            return new SugarQueryable<T, T2, T3>(ado, rows.Where(r => predicate(r.Item1, r.Item2, r.Item3)));
        }

        public SugarQueryable<TResult> Select<TResult>(Expression<Func<T, T2, T3, TResult>> expression) =>
            new SugarQueryable<TResult>(ado, Projection.Run<TResult>(expression, rows.Select(r => new object[] { r.Item1, r.Item2, r.Item3 })));

        public SugarQueryable<TResult> Select<TResult>(Expression<Func<T, T2, TResult>> expression) =>
            new SugarQueryable<TResult>(ado, Projection.Run<TResult>(expression, rows.Select(r => new object[] { r.Item1, r.Item2 })));
    }

    /// <summary>Projects rows through a select expression, numbering them first where it holds SqlFunc.RowNumber.</summary>
    internal static class Projection
    {
        internal static List<TResult> Run<TResult>(LambdaExpression expression, IEnumerable<object[]> arguments)
        {
            var select = expression.Compile();
            var rowArguments = arguments.ToList();
            var numbers = RowNumbers(expression, rowArguments);
            return rowArguments.Select((a, i) =>
            {
                SqlFunc.CurrentRowNumber = numbers?[i] ?? 0;
                return (TResult)select.DynamicInvoke(a);
            }).ToList();
        }

        private static int[] RowNumbers(LambdaExpression expression, List<object[]> rowArguments)
        {
            var call = Find(expression.Body);
            if (call == null) return null;
            var order = ColumnOf(expression, call.Arguments[0]);
            var partition = ColumnOf(expression, call.Arguments[1]);
            var numbers = new int[rowArguments.Count];
            var indexes = Enumerable.Range(0, rowArguments.Count);
            foreach (var group in indexes.GroupBy(i => partition.Value(rowArguments[i])))
            {
                var ordered = order.Descending ? group.OrderByDescending(i => order.Value(rowArguments[i])) : group.OrderBy(i => order.Value(rowArguments[i]));
                int n = 0;
                foreach (var i in ordered) numbers[i] = ++n;
            }
            return numbers;
        }

        private static MethodCallExpression Find(Expression body) => body switch
        {
            MethodCallExpression m when m.Method.DeclaringType == typeof(SqlFunc) && m.Method.Name == nameof(SqlFunc.RowNumber) => m,
            MemberInitExpression init => init.Bindings.OfType<MemberAssignment>().Select(b => Find(b.Expression)).FirstOrDefault(m => m != null),
            UnaryExpression u => Find(u.Operand),
            _ => null,
        };

        /// <summary>
        /// Turns a string.Format argument into the SQL text it stands for,
        /// then into a getter of that column; a text that names no column fails as the SQL would.
        /// </summary>
        private static (Func<object[], object> Value, bool Descending) ColumnOf(LambdaExpression expression, Expression argument)
        {
            var text = Expression.Lambda<Func<object>>(Expression.Convert(new ColumnNames(expression.Parameters).Visit(argument), typeof(object))).Compile()().ToString().Trim();
            var parts = text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var name = parts[0].Substring(parts[0].LastIndexOf('.') + 1);
            for (int i = 0; i < expression.Parameters.Count; i++)
            {
                var property = expression.Parameters[i].Type.GetProperty(name);
                int index = i;
                if (property != null)
                    return (a => property.GetValue(a[index]), parts.Length > 1 && parts[1].Equals("desc", StringComparison.OrdinalIgnoreCase));
            }
            throw new SqliteException($"SQLite Error 1: 'no such column: {text}'.", 1);
        }

        private class ColumnNames : ExpressionVisitor
        {
            private readonly IReadOnlyCollection<ParameterExpression> parameters;
            public ColumnNames(IReadOnlyCollection<ParameterExpression> parameters) => this.parameters = parameters;

            protected override Expression VisitMember(MemberExpression node) =>
                node.Expression is ParameterExpression p && parameters.Contains(p) ? Expression.Constant(p.Name + "." + node.Member.Name, typeof(object)) : base.VisitMember(node);

            protected override Expression VisitUnary(UnaryExpression node) =>
                node.NodeType == ExpressionType.Convert && node.Type == typeof(object) ? Expression.Convert(Visit(node.Operand), typeof(object)) : base.VisitUnary(node);
        }
    }
}
