// Stand-in for SQL Server Compact (not to be had here): the database is an SQLite file, through
// Mono.Data.Sqlite. Only what LINQ to SQL and DataLoader.ExportData use.
using System.Data.Common;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// LINQ to SQL looks this type up when it opens an SQL CE connection; nothing reads through it.
    /// </summary>
    public abstract class SqlCeDataReader : DbDataReader
    {
    }
}
