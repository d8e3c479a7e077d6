/*
 * Carries the state record that AddLidarStateData has just stored.
 */
using System;
using VELNONIA.OzDCUData;

namespace VELNONIA.OzDataLoader
{
    public class LidarStateLoadedEventArgs : EventArgs
    {
        public LidarStateData Data { get; set; }
    }
}
