using System;

namespace VELNONIA.MatrixAuth.Data
{
    /// <summary>
    /// A voyage of the lidar's carrier: its time span and where it took place.
    /// </summary>
    public class Sailing
    {
        public DateTime StartAt { get; set; }
        public DateTime EndAt { get; set; }
        public Location Location { get; set; }
    }
}
