// Stand-in for SQL Server Compact (not to be had here): the database is an SQLite file, through
// Mono.Data.Sqlite. Only what LINQ to SQL and DataLoader.ExportData use.
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// Runs its SQL on SQLite; the parameters are SQLite's own.
    /// </summary>
    public class SqlCeCommand : DbCommand
    {
        private readonly SqliteCommand _inner = new SqliteCommand();
        private SqlCeConnection _connection;
        private SqlCeTransaction _transaction;

        public override string CommandText
        {
            get { return _inner.CommandText; }
            set { _inner.CommandText = value; }
        }

        public override int CommandTimeout
        {
            get { return _inner.CommandTimeout; }
            set { _inner.CommandTimeout = value; }
        }

        public override CommandType CommandType
        {
            get { return _inner.CommandType; }
            set { _inner.CommandType = value; }
        }

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource
        {
            get { return _inner.UpdatedRowSource; }
            set { _inner.UpdatedRowSource = value; }
        }

        protected override DbParameterCollection DbParameterCollection { get { return _inner.Parameters; } }

        protected override DbConnection DbConnection
        {
            get
            {
                return _connection;
            }
            set
            {
                _connection = (SqlCeConnection)value;
                _inner.Connection = _connection == null ? null : _connection.Inner;
            }
        }

        protected override DbTransaction DbTransaction
        {
            get
            {
                return _transaction;
            }
            set
            {
                _transaction = (SqlCeTransaction)value;
                _inner.Transaction = _transaction == null ? null : _transaction.Inner;
            }
        }

        public override void Cancel()
        {
            _inner.Cancel();
        }

        public override void Prepare()
        {
            _inner.Prepare();
        }

        public override int ExecuteNonQuery()
        {
            return _inner.ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            return _inner.ExecuteScalar();
        }

        protected override DbParameter CreateDbParameter()
        {
            // This stub gives an SqliteParameter, whereas SQL Server Compact's SqlCeCommand gives
            // an SqlCeParameter.
            return _inner.CreateParameter();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            // This stub returns Mono.Data.Sqlite's reader, not SQL Server Compact's
            // SqlCeDataReader, and the SQL is run in SQLite's dialect.
            return _inner.ExecuteReader(behavior);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) _inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
