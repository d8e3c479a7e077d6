/*
 * A plain holder with no logic. Its thirteen properties match the columns of Oz_running_param in
 * the same order and by name: GasPressure to Gas_pressure, Humidity to Env_humidity, and so on.
 * Nothing here checks ranges or units.
 */
using System;

namespace VELNONIA.OzDCUData
{
    /// <summary>
    /// One status record of the device control unit.
    /// </summary>
    public class LidarStateData
    {
        public DateTime AcquiredAt { get; set; }
        public float GasPressure { get; set; }
        public float LaserEnergy { get; set; }
        public float DeviceHumidity { get; set; }
        public float DeviceTemperature { get; set; }
        public float Humidity { get; set; }
        public float Temperature { get; set; }
        public float Baro { get; set; }
        public float WindDirection { get; set; }
        public float WindSpeed { get; set; }
        public float CoolerTemperature { get; set; }
        public float CrystalTemperature { get; set; }
        public float DevConsumption { get; set; }
    }
}
