namespace VELNONIA.OzAlgrithm
{
    /// <summary>
    /// The profiles that OzDSP.C0 computes for one sample, one value per range bin, except Oz and
    /// Resolutions under range averaging, which hold one value per averaging window.
    /// </summary>
    public class ProcessResult
    {
        public float[] Oz;
        /// <summary>
        /// Height in metres of each Oz value.
        /// </summary>
        public float[] Resolutions;
        public float[] CH266Raw, CH289Raw, CH316Raw;
        public float[] CH266RawNoNoise, CH289RawNoNoise, CH316RawNoNoise;
        public float[] CH266PR2, CH289PR2, CH316PR2;
        public float[] CH266EXTAero, CH289EXTAero, CH316EXTAero;
        public float[] CH266EXTAtom, CH289EXTAtom, CH316EXTAtom;
        public float[] CH266BsMAtom, CH289BsMAtom, CH316BsMAtom;
        public float[] CH266SNR, CH289SNR, CH316SNR;

        /// <summary>
        /// Allocates every profile at length, holding NaN when fillNaN and 0 otherwise.
        /// </summary>
        public static ProcessResult Create(int length, bool fillNaN)
        {
            ProcessResult r = new ProcessResult();
            r.Oz = New(length, fillNaN); r.Resolutions = New(length, fillNaN);
            r.CH266Raw = New(length, fillNaN); r.CH289Raw = New(length, fillNaN); r.CH316Raw = New(length, fillNaN);
            r.CH266RawNoNoise = New(length, fillNaN); r.CH289RawNoNoise = New(length, fillNaN); r.CH316RawNoNoise = New(length, fillNaN);
            r.CH266PR2 = New(length, fillNaN); r.CH289PR2 = New(length, fillNaN); r.CH316PR2 = New(length, fillNaN);
            r.CH266EXTAero = New(length, fillNaN); r.CH289EXTAero = New(length, fillNaN); r.CH316EXTAero = New(length, fillNaN);
            r.CH266EXTAtom = New(length, fillNaN); r.CH289EXTAtom = New(length, fillNaN); r.CH316EXTAtom = New(length, fillNaN);
            r.CH266BsMAtom = New(length, fillNaN); r.CH289BsMAtom = New(length, fillNaN); r.CH316BsMAtom = New(length, fillNaN);
            r.CH266SNR = New(length, fillNaN); r.CH289SNR = New(length, fillNaN); r.CH316SNR = New(length, fillNaN);
            return r;
        }

        private static float[] New(int length, bool fillNaN)
        {
            float[] values = new float[length];
            if (fillNaN) for (int i = 0; i < length; i++) values[i] = float.NaN;
            return values;
        }
    }
}
