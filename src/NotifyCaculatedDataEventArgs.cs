/*
 * Carries one algorithm's computed profile for one sample, packed as Binary, along with the
 * sample's time, position and range resolutions.
 */
using System;
using VELNONIA.OzData;
using System.Data.Linq;

namespace VELNONIA.OzDataLoader
{
    public class NotifyCaculatedDataEventArgs : EventArgs
    {
        public OzAlgrithms Algrithm { get; set; }
        public DateTime AccquiredAt { get; set; }
        public Binary Data { get; set; }
        public float Pitch { get; set; }
        public float Heading { get; set; }
        /// <summary>
        /// Res is the sample's own resolution; Resolutions holds the result's per-value heights.
        /// </summary>
        public float Res { get; set; }
        public float[] Resolutions { get; set; }
        public float Longitude { get; set; }
        public float Latitude { get; set; }
        public float Altitude { get; set; }
    }
}
