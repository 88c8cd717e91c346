// Stand-in for SQL Server: LINQ to SQL takes a foreign connection only on its SQL Server Compact path
// (a Data Source ending in ".sdf", factory "System.Data.SqlServerCe.3.5"). This factory, connection and
// transaction open the PostgreSQL database named by that Data Source, through Npgsql.
using System.Data;
using System.Data.Common;
using System.IO;
using Npgsql;

namespace System.Data.SqlServerCe
{
    public class SqlCeProviderFactory : DbProviderFactory
    {
        public static readonly SqlCeProviderFactory Instance = new SqlCeProviderFactory();

        public override DbConnection CreateConnection() { return new SqlCeConnection(); }
        public override DbCommand CreateCommand() { return new SqlCeCommand(); }
        /// <summary>
        /// Parameters are Npgsql's own type here, not the SqlCeParameter that the real factory
        /// returns.
        /// </summary>
        public override DbParameter CreateParameter() { return new NpgsqlParameter(); }
    }

    public class SqlCeConnection : DbConnection
    {
        internal readonly NpgsqlConnection Inner = new NpgsqlConnection();
        private string connectionString;

        // "Data Source=SimplePOS.sdf;Host=...;Username=...;Password=..." opens the database simplepos
        public override string ConnectionString
        {
            get { return connectionString; }
            set
            {
                connectionString = value;
                DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = value };
                // The real class opens the named .sdf file; here only its file name without folder
                // or extension counts, lower-cased, and a string with no Data Source throws from
                // the builder's indexer.
                string database = Path.GetFileNameWithoutExtension((string)builder["Data Source"]).ToLowerInvariant();
                builder.Remove("Data Source");
                builder["Database"] = database;
                Inner.ConnectionString = builder.ConnectionString;
            }
        }

        public override string Database { get { return Inner.Database; } }
        public override string DataSource { get { return Inner.DataSource; } }
        public override string ServerVersion { get { return Inner.ServerVersion; } }
        public override ConnectionState State { get { return Inner.State; } }
        public override void ChangeDatabase(string databaseName) { Inner.ChangeDatabase(databaseName); }
        public override void Open() { Inner.Open(); }
        public override void Close() { Inner.Close(); }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return new SqlCeTransaction(this, Inner.BeginTransaction(isolationLevel == IsolationLevel.Unspecified ? IsolationLevel.ReadCommitted : isolationLevel));
        }

        protected override DbCommand CreateDbCommand() { return new SqlCeCommand { Connection = this }; }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Inner.Dispose();
            base.Dispose(disposing);
        }
    }

    // Reports the stand-in connection as its own, as LINQ to SQL checks
    public class SqlCeTransaction : DbTransaction
    {
        private readonly SqlCeConnection connection;
        internal readonly NpgsqlTransaction Inner;

        internal SqlCeTransaction(SqlCeConnection connection, NpgsqlTransaction inner)
        {
            this.connection = connection;
            Inner = inner;
        }

        protected override DbConnection DbConnection { get { return connection; } }
        public override IsolationLevel IsolationLevel { get { return Inner.IsolationLevel; } }
        public override void Commit() { Inner.Commit(); }
        public override void Rollback() { Inner.Rollback(); }
    }
}
