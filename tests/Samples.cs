using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using LidarWare.Tools;
using VELNONIA.OzData;
using VELNONIA.OzDataLoader;
using Xunit;

namespace OzDataLoader.Tests
{
    /// <summary>
    /// Synthetic samples and a synchronous run of LoadCaculatedDataAsync.
    /// </summary>
    internal static class Samples
    {
        public const int Length = 400;
        public const float Res = 7.5f;
        public const float Background = 10f;

        /// <summary>
        /// Returns of an atmosphere whose backscatter falls off over 8 km, holding ozonePerM3 ozone
        /// molecules per m³; the last 100 bins hold only the background.
        /// </summary>
        public static OzRawData Sample(DateTime at, double ozonePerM3, double scale = 1)
        {
            double[] sigma = { 9.4e-22, 1.5e-22, 0 };
            float[][] ch = new float[3][];
            for (int c = 0; c < 3; c++)
            {
                ch[c] = Enumerable.Repeat(Background, Length).ToArray();
                for (int i = 0; i < Length - 100; i++)
                {
                    double r = Res * (i + 1);
                    ch[c][i] += (float)(scale * 1e9 * Math.Exp(-r / 8000 - 2 * sigma[c] * ozonePerM3 * r) / (r * r));
                }
            }
            return new OzRawData()
            {
                AcquiredAt = at, AccCount = 100, Resolution = Res, Temperature = 20f, Baro = 1013f,
                CH266 = ch[0], CH289 = ch[1], CH316 = ch[2],
            };
        }

        /// <summary>
        /// Runs LoadCaculatedDataAsync over every sample on a new loader prepared by setup, and
        /// returns the results.
        /// </summary>
        public static List<NotifyCaculatedDataEventArgs> Compute(Action<DataLoader> setup, OzAlgrithms algrithms,
            params OzRawData[] samples)
        {
            DataLoader loader = new DataLoader();
            if (setup != null) setup(loader);
            foreach (OzRawData sample in samples) loader.AddRawData(sample);
            List<NotifyCaculatedDataEventArgs> results = new List<NotifyCaculatedDataEventArgs>();
            ManualResetEventSlim done = new ManualResetEventSlim();
            loader.CaculatedDataLoaded += (s, e) => results.Add(e);
            loader.LoadingCaculatedDataEnd += (s, e) => done.Set();
            loader.LoadCaculatedDataAsync(algrithms, new DateTimeRange()
            {
                StartTime = samples.Min(d => d.AcquiredAt), EndTime = samples.Max(d => d.AcquiredAt)
            });
            Assert.True(done.Wait(60000));
            return results;
        }

        /// <summary>
        /// µg/m³ of ozonePerM3 molecules per m³.
        /// </summary>
        public static double Gmm(double ozonePerM3)
        {
            return ozonePerM3 * 48 / 6.02214076e23 * 1e6;
        }
    }
}
