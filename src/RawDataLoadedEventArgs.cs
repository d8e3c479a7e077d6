/*
 * Carries the raw sample that AddRawData has just added to the list.
 */
using System;
using VELNONIA.OzData;

namespace VELNONIA.OzDataLoader
{
    public class RawDataLoadedEventArgs : EventArgs
    {
        public OzRawData Data { get; set; }
    }
}
