/*
 * A LINQ to SQL DataContext over a caller-given connection. Each table property calls GetTable,
 * which maps rows through the Table and Column attributes on the four row classes.
 */
using System.Data;
using System.Data.Linq;

namespace VELNONIA.OzData
{
    /// <summary>
    /// The database file that raw data is exported to.
    /// </summary>
    public class OzRawDBFile : DataContext
    {
        public OzRawDBFile(IDbConnection connection) : base(connection)
        {
        }

        public Table<Oz_dev> Oz_dev { get { return GetTable<Oz_dev>(); } }
        public Table<Oz_sailing> Oz_sailing { get { return GetTable<Oz_sailing>(); } }
        public Table<Oz_raw> Oz_raw { get { return GetTable<Oz_raw>(); } }
        public Table<Oz_running_param> Oz_running_param { get { return GetTable<Oz_running_param>(); } }
    }
}
