// Stand-in for SQL Server Compact (not to be had here): the database is an SQLite file, through
// Mono.Data.Sqlite. Only what LINQ to SQL and DataLoader.ExportData use.
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// LINQ to SQL's DataContext.CreateDatabase creates this by reflection to make the file.
    /// </summary>
    public class SqlCeEngine
    {
        private readonly string _dataSource;

        public SqlCeEngine(string connectionString)
        {
            _dataSource = new SqlCeConnectionStringBuilder() { ConnectionString = connectionString }.DataSource;
        }

        /// <summary>
        /// Creates the empty database file.
        /// </summary>
        public void CreateDatabase()
        {
            SqliteConnection.CreateFile(_dataSource);
        }
    }
}
