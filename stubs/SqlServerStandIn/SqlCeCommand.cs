// Stand-in for SQL Server: runs the SQL Server Compact dialect that LINQ to SQL sends on PostgreSQL,
// rewritten where the two differ.
using System.Data.Common;
using System.Text.RegularExpressions;
using Npgsql;

namespace System.Data.SqlServerCe
{
    public class SqlCeCommand : DbCommand
    {
        private readonly NpgsqlCommand inner = new NpgsqlCommand();
        private SqlCeConnection connection;
        private SqlCeTransaction transaction;

        public override string CommandText { get; set; }
        public override int CommandTimeout { get { return inner.CommandTimeout; } set { inner.CommandTimeout = value; } }
        public override CommandType CommandType { get { return inner.CommandType; } set { inner.CommandType = value; } }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get { return inner.UpdatedRowSource; } set { inner.UpdatedRowSource = value; } }
        protected override DbParameterCollection DbParameterCollection { get { return inner.Parameters; } }

        protected override DbConnection DbConnection
        {
            get { return connection; }
            set { connection = (SqlCeConnection)value; inner.Connection = connection == null ? null : connection.Inner; }
        }

        protected override DbTransaction DbTransaction
        {
            get { return transaction; }
            set { transaction = (SqlCeTransaction)value; inner.Transaction = transaction == null ? null : transaction.Inner; }
        }

        // [name] quoting, TOP (n), the case-insensitive LIKE, the identity of the last insert and DateTime.Date
        internal static string ToPostgreSql(string sql)
        {
            sql = Regex.Replace(sql, @"\[([^\]]+)\]", "\"$1\"");
            Match top = Regex.Match(sql, @"^SELECT TOP \((\d+)\)");
            if (top.Success)
                sql = "SELECT" + sql.Substring(top.Length) + " LIMIT " + top.Groups[1].Value;
            sql = Regex.Replace(sql, @"\bLIKE\b", "ILIKE");
            sql = sql.Replace("SELECT CONVERT(Int,@@IDENTITY)", "SELECT CAST(lastval() AS integer)");
            return Regex.Replace(sql, @"DATEADD\(HOUR, -DATEPART\(HOUR, (.+?)\), DATEADD\(MINUTE, -DATEPART\(MINUTE, \1\), DATEADD\(SECOND, -DATEPART\(SECOND, \1\), DATEADD\(MILLISECOND, -DATEPART\(MILLISECOND, \1\), \1\)\)\)\)", "date_trunc('day', $1)");
        }

        private NpgsqlCommand Prepared()
        {
            // CommandText keeps the SQL Server Compact text the caller set and is rewritten on
            // every execution, whereas the real class sends its text to the engine unchanged.
            inner.CommandText = ToPostgreSql(CommandText);
            return inner;
        }

        public override void Cancel() { inner.Cancel(); }
        public override int ExecuteNonQuery() { return Prepared().ExecuteNonQuery(); }
        public override object ExecuteScalar() { return Prepared().ExecuteScalar(); }
        /// <summary>
        /// Prepare does nothing here, while the real SqlCeCommand prepares the command on the data
        /// source.
        /// </summary>
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() { return inner.CreateParameter(); }
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) { return new SqlCeDataReader(Prepared().ExecuteReader(behavior)); }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
