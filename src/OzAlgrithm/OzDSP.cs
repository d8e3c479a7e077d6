using System;
using VELNONIA.OzData;

namespace VELNONIA.OzAlgrithm
{
    /// <summary>
    /// The ozone DIAL retrieval from the 266, 289 and 316 nm returns.
    /// </summary>
    public static class OzDSP
    {
        private const double Boltzmann = 1.380649e-23;
        private const double Avogadro = 6.02214076e23;

        /// <summary>
        /// Computes the profiles of one sample into result. Bin i lies at range resolution*(i+1)
        /// and height range*sin(pitch); the last noiseBins bins hold only background, and the
        /// inversion and the ozone start at each channel's first valid bin. Pitch in degrees,
        /// altitude in m, temperature in °C and pressure in hPa at the station (pressure ≤ 0: the
        /// standard atmosphere's at altitude). A null param means OzComputeParam's defaults. With
        /// range averaging, Oz and Resolutions get one value per window of rangeAverageInterval
        /// metres; with diagnostic false, only they are filled.
        /// </summary>
        public static void C0(float[] ch266, float[] ch289, float[] ch316, float resolution, int noiseBins,
            int first266, int first289, int first316, float altitude, float pitch, float temperature, float pressure,
            bool useRangeAverage, int rangeAverageInterval, bool correctOz, OzDataUnit unit, OzComputeParam param,
            ref ProcessResult result, bool diagnostic)
        {
            if (param == null) param = new OzComputeParam();
            int length = ch266.Length;
            int reference = length - noiseBins - 1;
            double t0 = temperature + 273.15;
            double p0 = pressure > 0 ? pressure : 1013.25 * Math.Pow(1 - 2.25577e-5 * altitude, 5.25588);
            double[] range = new double[length], height = new double[length], air = new double[length];
            for (int i = 0; i < length; i++)
            {
                range[i] = resolution * (i + 1.0);
                height[i] = range[i] * Math.Sin(pitch * Math.PI / 180);
                double t = t0 - 0.0065 * height[i];
                air[i] = 100 * p0 * Math.Pow(t / t0, 5.255) / (Boltzmann * t);
                if (!useRangeAverage) result.Resolutions[i] = (float)height[i];
            }

            float[][] signals = { ch266, ch289, ch316 };
            float[] lambdas = { 266f, 289f, 316f };
            int[] firsts = { first266, first289, first316 };
            float[][] raws = { result.CH266Raw, result.CH289Raw, result.CH316Raw };
            float[][] raws0 = { result.CH266RawNoNoise, result.CH289RawNoNoise, result.CH316RawNoNoise };
            float[][] pr2s = { result.CH266PR2, result.CH289PR2, result.CH316PR2 };
            float[][] snrs = { result.CH266SNR, result.CH289SNR, result.CH316SNR };
            float[][] atoms = { result.CH266EXTAtom, result.CH289EXTAtom, result.CH316EXTAtom };
            float[][] bsms = { result.CH266BsMAtom, result.CH289BsMAtom, result.CH316BsMAtom };
            float[][] aeros = { result.CH266EXTAero, result.CH289EXTAero, result.CH316EXTAero };
            double[][] noNoise = new double[3][], pr2 = new double[3][], bsm = new double[3][];
            double[][] extAtom = new double[3][], extAero = new double[3][];
            for (int c = 0; c < 3; c++)
            {
                float[] s = signals[c];
                double background = 0;
                for (int i = length - noiseBins; i < length; i++) background += s[i];
                background /= noiseBins;
                double rayleigh = 5.1e-31 * Math.Pow(532.0 / lambdas[c], 4);
                noNoise[c] = new double[length];
                pr2[c] = new double[length];
                extAtom[c] = new double[length];
                bsm[c] = new double[length];
                for (int i = 0; i < length; i++)
                {
                    noNoise[c][i] = s[i] - background;
                    pr2[c][i] = noNoise[c][i] * range[i] * range[i];
                    extAtom[c][i] = rayleigh * air[i];
                    bsm[c][i] = extAtom[c][i] * 3 / (8 * Math.PI);
                    if (!diagnostic) continue;
                    raws[c][i] = s[i];
                    raws0[c][i] = (float)noNoise[c][i];
                    pr2s[c][i] = (float)pr2[c][i];
                    snrs[c][i] = s[i] + background > 0 ? (float)(noNoise[c][i] / Math.Sqrt(s[i] + background)) : 0f;
                    atoms[c][i] = (float)extAtom[c][i];
                    bsms[c][i] = (float)bsm[c][i];
                }
            }

            double deltaSigma = (double)param.Sigma266 - param.Sigma289;
            int start = Math.Max(first266, first289);
            // Ozone density from the least-squares slope of ln(289/266) over the bins from..to where
            // both signals are positive, less the molecular and, withAerosol, the aerosol extinction
            // differences; NaN with fewer than two such bins. airDensity: their mean air density.
            double Ozone(int from, int to, bool withAerosol, out double airDensity)
            {
                double sx = 0, sy = 0, sxx = 0, sxy = 0, molecular = 0, aerosol = 0;
                int n = 0;
                airDensity = 0;
                for (int i = from; i <= to; i++)
                {
                    if (noNoise[0][i] <= 0 || noNoise[1][i] <= 0) continue;
                    double y = Math.Log(noNoise[1][i] / noNoise[0][i]);
                    n++;
                    sx += range[i];
                    sy += y;
                    sxx += range[i] * range[i];
                    sxy += range[i] * y;
                    molecular += extAtom[0][i] - extAtom[1][i];
                    if (withAerosol) aerosol += extAero[0][i] - extAero[1][i];
                    airDensity += air[i];
                }
                if (n < 2) return double.NaN;
                airDensity /= n;
                double slope = (n * sxy - sx * sy) / (n * sxx - sx * sx);
                return slope / (2 * deltaSigma) - (molecular + aerosol) / n / deltaSigma;
            }

            // The aerosol inversion works on the signals with the absorption of the uncorrected
            // ozone taken out, so that it does not count the ozone as aerosol.
            double[] column = new double[length];
            for (int i = start; i <= reference; i++)
            {
                double density = Ozone(Math.Max(i - 1, start), Math.Min(i + 1, reference), false, out _);
                column[i] = (i > start ? column[i - 1] : 0) + (double.IsNaN(density) ? 0 : density * resolution);
            }
            double[] sigmas = { param.Sigma266, param.Sigma289, 0 };
            for (int c = 0; c < 3; c++)
            {
                double[] cleared = new double[length];
                for (int i = 0; i < length; i++) cleared[i] = pr2[c][i] * Math.Exp(2 * sigmas[c] * column[i]);
                extAero[c] = Fernald(cleared, bsm[c], param.LidarRatio, firsts[c], reference, resolution);
                if (diagnostic) for (int i = firsts[c]; i <= reference; i++) aeros[c][i] = (float)extAero[c][i];
            }

            int window = useRangeAverage ? Math.Max(2, (int)(rangeAverageInterval / resolution)) : 3;
            int count = useRangeAverage ? (reference - start + 1) / window : length;
            if (useRangeAverage)
            {
                result.Oz = new float[count];
                result.Resolutions = new float[count];
            }
            for (int k = 0; k < count; k++)
            {
                // The window of bins from..to whose slope gives value k.
                int from = useRangeAverage ? start + k * window : Math.Max(k - 1, start);
                int to = useRangeAverage ? from + window - 1 : Math.Min(k + 1, reference);
                if (useRangeAverage) result.Resolutions[k] = (float)((height[from] + height[to]) / 2);
                else if (k < start || k > reference) continue;
                double ozone = Ozone(from, to, correctOz, out double airDensity);
                if (double.IsNaN(ozone)) continue;
                result.Oz[k] = (float)(unit == OzDataUnit.PPB ? 1e9 * ozone / airDensity : ozone * 48 / Avogadro * 1e6);
            }
        }

        /// <summary>
        /// Fernald's backward inversion of the range-corrected signal pr2 with the molecular
        /// backscatter bsm, from the reference bin, where the aerosol backscatter is taken as 0,
        /// down to the first bin; returns the aerosol extinction, lidarRatio times its backscatter.
        /// </summary>
        private static double[] Fernald(double[] pr2, double[] bsm, double lidarRatio, int first, int reference, double dr)
        {
            double[] extinction = new double[pr2.Length];
            double molecularRatio = 8 * Math.PI / 3;
            double total = bsm[reference];
            for (int i = reference - 1; i >= first; i--)
            {
                double x = pr2[i] * Math.Exp((lidarRatio - molecularRatio) * (bsm[i] + bsm[i + 1]) * dr);
                total = x / (pr2[i + 1] / total + lidarRatio * (pr2[i + 1] + x) * dr);
                extinction[i] = lidarRatio * (total - bsm[i]);
            }
            return extinction;
        }
    }
}
