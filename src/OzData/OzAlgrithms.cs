using System;

namespace VELNONIA.OzData
{
    /// <summary>
    /// The profiles that can be asked for, one bit each: CAN is the ozone profile, the others are
    /// the per-channel diagnostic profiles.
    /// </summary>
    [Flags]
    public enum OzAlgrithms
    {
        CAN = 1,
        Oz266Raw = 1 << 1,
        Oz289Raw = 1 << 2,
        Oz316Raw = 1 << 3,
        Oz266RawNoNoise = 1 << 4,
        Oz289RawNoNoise = 1 << 5,
        Oz316RawNoNoise = 1 << 6,
        Oz266PR2 = 1 << 7,
        Oz289PR2 = 1 << 8,
        Oz316PR2 = 1 << 9,
        Oz266EXTAero = 1 << 10,
        Oz289EXTAero = 1 << 11,
        Oz316EXTAero = 1 << 12,
        Oz266EXTAtom = 1 << 13,
        Oz289EXTAtom = 1 << 14,
        Oz316EXTAtom = 1 << 15,
        Oz266BsMAtom = 1 << 16,
        Oz289BsMAtom = 1 << 17,
        Oz316BsMAtom = 1 << 18,
        Oz266SNR = 1 << 19,
        Oz289SNR = 1 << 20,
        Oz316SNR = 1 << 21,
    }
}
