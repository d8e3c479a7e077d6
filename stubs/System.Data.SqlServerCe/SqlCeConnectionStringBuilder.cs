// Stand-in for SQL Server Compact (not to be had here): the database is an SQLite file, through
// Mono.Data.Sqlite. Only what LINQ to SQL and DataLoader.ExportData use.
using System;
using System.Data.Common;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// SQL CE's connection string keys; the sizes are in megabytes.
    /// </summary>
    public class SqlCeConnectionStringBuilder : DbConnectionStringBuilder
    {
        public string DataSource
        {
            get { return ContainsKey("Data Source") ? (string)this["Data Source"] : ""; }
            set { this["Data Source"] = value; }
        }

        public int MaxDatabaseSize
        {
            get { return ContainsKey("Max Database Size") ? Convert.ToInt32(this["Max Database Size"]) : 256; }
            set { this["Max Database Size"] = value; }
        }

        public int TempFileMaxSize
        {
            get { return ContainsKey("Temp File Max Size") ? Convert.ToInt32(this["Temp File Max Size"]) : 128; }
            set { this["Temp File Max Size"] = value; }
        }
    }
}
