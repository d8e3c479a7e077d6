using System;
using System.Data.Linq.Mapping;

namespace VELNONIA.OzData
{
    /// <summary>
    /// The device that an exported file comes from, with its computation settings as XML.
    /// </summary>
    [Table(Name = "oz_dev")]
    public class Oz_dev
    {
        [Column(IsPrimaryKey = true)] public Guid DevID { get; set; }
        [Column(DbType = "NText")] public string ComputingParam { get; set; }
        [Column] public string DevName { get; set; }
        [Column(DbType = "NText")] public string Comment { get; set; }
    }
}
