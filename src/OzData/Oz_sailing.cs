/*
 * Holds one oz_sailing row per voyage. StartAt is the primary key, and a Sailing's Location is
 * spread over the three position columns.
 */
using System;
using System.Data.Linq.Mapping;

namespace VELNONIA.OzData
{
    [Table(Name = "oz_sailing")]
    public class Oz_sailing
    {
        [Column(IsPrimaryKey = true)] public DateTime StartAt { get; set; }
        [Column] public DateTime EndAt { get; set; }
        [Column] public float Longitude { get; set; }
        [Column] public float Latitude { get; set; }
        [Column] public float Altitude { get; set; }
    }
}
