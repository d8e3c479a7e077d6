using System;
using VELNONIA.MatrixAuth.Data;

namespace VELNONIA.OzData
{
    /// <summary>
    /// One raw lidar sample: the accumulated returns of the three channels, one value per range bin
    /// of Resolution metres, with the readings taken at the same time.
    /// </summary>
    public class OzRawData
    {
        public DateTime AcquiredAt { get; set; }
        /// <summary>
        /// Number of laser shots accumulated in the channels.
        /// </summary>
        public int AccCount { get; set; }
        public Location Location { get; set; }
        public float[] CH266 { get; set; }
        public float[] CH289 { get; set; }
        public float[] CH316 { get; set; }
        /// <summary>
        /// Bin length in metres.
        /// </summary>
        public float Resolution { get; set; }
        /// <summary>
        /// Air pressure at the station in hPa, 0 when not measured.
        /// </summary>
        public float Baro { get; set; }
        /// <summary>
        /// Air temperature at the station in °C.
        /// </summary>
        public float Temperature { get; set; }
        public float Humidity { get; set; }
        public float DevTemperature { get; set; }
        public float DevHumidity { get; set; }
        public float Energy266 { get; set; }
        public float Energy289 { get; set; }
        public float Energy316 { get; set; }
        public float WindDirection { get; set; }
        public float WindSpeed { get; set; }
    }
}
