/*
 * Maps one row of oz_running_param for LINQ to SQL. The columns follow LidarStateData's properties
 * in the same order. AcquiredAt as the primary key allows only one record per timestamp.
 */
using System;
using System.Data.Linq.Mapping;

namespace VELNONIA.OzData
{
    /// <summary>
    /// One status record of the device.
    /// </summary>
    [Table(Name = "oz_running_param")]
    public class Oz_running_param
    {
        [Column(IsPrimaryKey = true)] public DateTime AcquiredAt { get; set; }
        [Column] public float Gas_pressure { get; set; }
        [Column] public float Laser_energy { get; set; }
        [Column] public float Dev_humidity { get; set; }
        [Column] public float Dev_temperature { get; set; }
        /// <summary>
        /// The Env_ columns pair with LidarStateData's unprefixed Humidity, Temperature, Baro,
        /// WindDirection and WindSpeed.
        /// </summary>
        [Column] public float Env_humidity { get; set; }
        [Column] public float Env_temperature { get; set; }
        [Column] public float Env_baro { get; set; }
        [Column] public float Env_wind_direction { get; set; }
        [Column] public float Env_wind_speed { get; set; }
        [Column] public float Cooler_temperature { get; set; }
        [Column] public float Crystal_temperature { get; set; }
        [Column] public float Dev_Consumption { get; set; }
    }
}
