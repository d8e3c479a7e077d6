/*
 * Maps one row of oz_raw for LINQ to SQL. AcquiredAt is the primary key, so two samples with the
 * same timestamp cannot both be stored. Each channel column holds a Binary of 4 bytes per bin.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace VELNONIA.OzData
{
    /// <summary>
    /// One raw sample; the channels hold their floats packed by ToBinary.
    /// </summary>
    [Table(Name = "oz_raw")]
    public class Oz_raw
    {
        [Column(IsPrimaryKey = true)] public DateTime AcquiredAt { get; set; }
        [Column] public int Acc_count { get; set; }
        /// <summary>
        /// The three position columns hold a Location's values as separate floats rather than as
        /// one object.
        /// </summary>
        [Column] public float Longitude { get; set; }
        [Column] public float Latitude { get; set; }
        [Column] public float Altitude { get; set; }
        [Column] public float Resolution { get; set; }
        /// <summary>
        /// Decode these with ToFloatArray; a channel of N bins takes 4N bytes, so 2000 bins take
        /// 8000 bytes.
        /// </summary>
        [Column(DbType = "Image")] public Binary Ch_266 { get; set; }
        [Column(DbType = "Image")] public Binary Ch_289 { get; set; }
        [Column(DbType = "Image")] public Binary Ch_316 { get; set; }
        [Column(DbType = "Image")] public Binary Photon_266 { get; set; }
        [Column(DbType = "Image")] public Binary Photon_289 { get; set; }
        [Column(DbType = "Image")] public Binary Photon_316 { get; set; }
        [Column] public float Energy_266 { get; set; }
        [Column] public float Energy_289 { get; set; }
        [Column] public float Energy_316 { get; set; }
        [Column] public float Baro { get; set; }
        [Column] public float Temperature { get; set; }
        [Column] public float Humidity { get; set; }
        [Column] public float DevTemperature { get; set; }
        [Column] public float DevHumidity { get; set; }
        [Column] public float Wd { get; set; }
        [Column] public float Ws { get; set; }
    }
}
