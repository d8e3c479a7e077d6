/*
 * Runs DataLoader's calculated-data computation end to end on Samples profiles with a known ozone
 * density, and checks the results against numbers derived from that density. Samples.Compute adds
 * the samples to a fresh loader, starts LoadCaculatedDataAsync over their time span and blocks
 * until LoadingCaculatedDataEnd, so each test reads a complete, ordered result list. The tests
 * cover event order, range and time averaging, unit conversion, aerosol correction, the diagnostic
 * switch, runs that fail or meet concurrent changes, and CSV export.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using LidarWare.Tools;
using VELNONIA.OzData;
using VELNONIA.OzDataLoader;
using Xunit;

namespace OzDataLoader.Tests
{
    public class ComputationTests
    {
        /// <summary>
        /// The nonzero seconds show up in the export file names and in the time-bucket stamps,
        /// which count from this value rather than from a whole minute.
        /// </summary>
        private static readonly DateTime T0 = new DateTime(2024, 1, 5, 8, 30, 7);
        /// <summary>
        /// Molecules per m³; Samples.Gmm turns this into about 79.7 µg/m³, the step each ozone
        /// difference below is held to.
        /// </summary>
        private const double Ozone = 1e18;

        [Fact]
        public void LoadCaculatedDataAsyncRaisesOneResultPerAlgorithmAndSampleInTimeOrder()
        {
            List<string> log = new List<string>();
            // The later sample is added first, so the log shows that results are sorted by
            // acquisition time and, within one sample, come in the order CAN then Oz266Raw.
            List<NotifyCaculatedDataEventArgs> results = Samples.Compute(loader =>
            {
                loader.LoadingCaculatedDataBegin += (s, e) => log.Add("begin");
                loader.CaculatedDataLoaded += (s, e) => log.Add(e.Algrithm + "@" + e.AccquiredAt.Minute);
                loader.LoadingCaculatedDataEnd += (s, e) => log.Add("end");
            }, OzAlgrithms.CAN | OzAlgrithms.Oz266Raw, Samples.Sample(T0.AddMinutes(1), Ozone), Samples.Sample(T0, 0));

            Assert.Equal(new[] { "begin", "CAN@30", "Oz266Raw@30", "CAN@31", "Oz266Raw@31", "end" }, log);
            // Results alternate by algorithm, so index 0 is CAN on the ozone-free sample and index
            // 2 is CAN on the sample with ozone; their difference isolates the ozone term.
            float[] clean = results[0].Data.ToFloatArray(), withOzone = results[2].Data.ToFloatArray();
            // Only bins 25 to 299 carry the ozone step; bin 300 is the first bin holding only
            // background, and bins 24 and 300 must come out as zero.
            for (int i = 25; i < 300; i++) Assert.InRange(withOzone[i] - clean[i], Samples.Gmm(Ozone) * 0.999, Samples.Gmm(Ozone) * 1.001);
            Assert.Equal(0f, withOzone[24]);
            Assert.Equal(0f, withOzone[300]);
            // Oz266Raw passes the 266 channel through unchanged.
            Assert.Equal(Samples.Sample(T0, 0).CH266, results[1].Data.ToFloatArray());
        }

        [Fact]
        public void RangeAveragingUnitCorrectionAndDiagnosticShapeTheProfiles()
        {
            // Range averaging: one value per 30 m window of 4 bins, at the window's centre height.
            Action<DataLoader> averaged = l => { l.CorrectOz = false; l.UseRangeAverage = true; l.RangeAverageInterval = 30f; };
            // Both runs share one setup, so window k of the clean run lines up with window k of
            // the ozone run.
            float[] clean = Samples.Compute(averaged, OzAlgrithms.CAN, Samples.Sample(T0, 0))[0].Data.ToFloatArray();
            NotifyCaculatedDataEventArgs windows = Samples.Compute(averaged, OzAlgrithms.CAN, Samples.Sample(T0, Ozone))[0];
            float[] withOzone = windows.Data.ToFloatArray();
            // Bins 25 to 299 are 275 bins, and 275 / 4 in integer division gives 68 windows, with
            // the remainder dropped.
            Assert.Equal((300 - 25) / 4, withOzone.Length);
            Assert.Equal(withOzone.Length, windows.Resolutions.Length);
            // Resolutions holds each window's height here: bin i sits at 7.5 × (i + 1) m, so the
            // first window spans 195 to 217.5 m and centres on 206.25 m.
            Assert.Equal(206.25f, windows.Resolutions[0]);
            for (int k = 0; k < withOzone.Length; k++) Assert.InRange(withOzone[k] - clean[k], Samples.Gmm(Ozone) * 0.999, Samples.Gmm(Ozone) * 1.001);

            // PPB: about 40 ppb of 1e18 molecules per m³ in air at 20 °C and 1013 hPa near the ground.
            Action<DataLoader> ppb = l => { l.CorrectOz = false; l.OzUnit = OzDataUnit.PPB; };
            float ppbClean = Samples.Compute(ppb, OzAlgrithms.CAN, Samples.Sample(T0, 0))[0].Data.ToFloatArray()[25];
            float ppbOzone = Samples.Compute(ppb, OzAlgrithms.CAN, Samples.Sample(T0, Ozone))[0].Data.ToFloatArray()[25];
            // Ideal-gas mixing ratio n·k·T/p × 1e9 at the sample's 20 °C and 1013 hPa: 1e18 ×
            // 1.380649e-23 × 293.15 / 101300 × 1e9 ≈ 39.96, with up to 3% allowed above it.
            double expected = 1e9 * Ozone * 1.380649e-23 * 293.15 / 101300;
            Assert.InRange(ppbOzone - ppbClean, expected, expected * 1.03);

            // CorrectOz takes the aerosol extinction difference, averaged over the window, from the ozone.
            List<NotifyCaculatedDataEventArgs> corrected = Samples.Compute(null,
                OzAlgrithms.CAN | OzAlgrithms.Oz266EXTAero | OzAlgrithms.Oz289EXTAero, Samples.Sample(T0, Ozone));
            float[] uncorrected = Samples.Compute(l => l.CorrectOz = false, OzAlgrithms.CAN, Samples.Sample(T0, Ozone))[0].Data.ToFloatArray();
            float[] oz = corrected[0].Data.ToFloatArray(), aero266 = corrected[1].Data.ToFloatArray(), aero289 = corrected[2].Data.ToFloatArray();
            // Recovers the aerosol term as the mean 266/289 difference over bins 99 to 101,
            // divided by the difference of the two coefficients Samples.Sample uses for those
            // channels.
            double aerosol = Enumerable.Range(99, 3).Average(i => (double)aero266[i] - aero289[i]) / (9.4e-22 - 1.5e-22);
            Assert.NotEqual(0, aerosol);
            // The drop from the uncorrected ozone at bin 100 must match that term in µg/m³, with
            // the ratio equal to 1 to three decimals.
            Assert.Equal(1, (uncorrected[100] - oz[100]) / Samples.Gmm(aerosol), 3);

            // Without diagnostic only the ozone is computed.
            List<NotifyCaculatedDataEventArgs> quiet = Samples.Compute(l => l.Dignostic = false,
                OzAlgrithms.CAN | OzAlgrithms.Oz266Raw, Samples.Sample(T0, Ozone));
            // This run requested no aerosol outputs yet matches the corrected ozone, so the
            // correction does not depend on them being requested; the non-ozone result comes back
            // all zeros.
            Assert.Equal(oz, quiet[0].Data.ToFloatArray());
            Assert.All(quiet[1].Data.ToFloatArray(), v => Assert.Equal(0f, v));
        }

        [Fact]
        public void TimeAveragingGivesOneProfilePerNonEmptyBucketFromItsMean()
        {
            // Each pair falls into one 5-minute bucket: minutes 0 and 1 into the first, 11 and 12
            // into the third, and the second bucket stays empty.
            OzRawData[] samples =
            {
                Samples.Sample(T0, Ozone, 1), Samples.Sample(T0.AddMinutes(1), Ozone, 3),
                Samples.Sample(T0.AddMinutes(11), 0), Samples.Sample(T0.AddMinutes(12), 2 * Ozone),
            };
            List<NotifyCaculatedDataEventArgs> results = Samples.Compute(l => l.TimeAverageType = AverageType.Minute5,
                OzAlgrithms.CAN, samples);

            // Each result is stamped with its bucket's end, counted from the range start, and the
            // empty bucket in between yields no result.
            Assert.Equal(new[] { T0.AddMinutes(5), T0.AddMinutes(15) }, results.Select(r => r.AccquiredAt));
            for (int b = 0; b < 2; b++)
            {
                OzRawData first = samples[2 * b], second = samples[2 * b + 1];
                // Starting from a sample keeps the metadata the same; its channels are then
                // replaced by the element-wise mean of the bucket's two samples.
                OzRawData mean = Samples.Sample(T0, 0);
                mean.CH266 = first.CH266.Zip(second.CH266, (x, y) => (x + y) / 2).ToArray();
                mean.CH289 = first.CH289.Zip(second.CH289, (x, y) => (x + y) / 2).ToArray();
                mean.CH316 = first.CH316.Zip(second.CH316, (x, y) => (x + y) / 2).ToArray();
                float[] expected = Samples.Compute(null, OzAlgrithms.CAN, mean)[0].Data.ToFloatArray();
                float[] actual = results[b].Data.ToFloatArray();
                for (int i = 0; i < expected.Length; i++) Assert.Equal(expected[i], actual[i], 2);
            }
        }

        [Fact]
        public void ARunThatFailsOrMeetsNewSamplesStillEndsAndFreesTheLoader()
        {
            // Minute1 buckets over samples one minute apart give 30 results, one per sample, and
            // the second half counts them.
            DataLoader loader = new DataLoader() { TimeAverageType = AverageType.Minute1 };
            for (int i = 0; i < 30; i++) loader.AddRawData(Samples.Sample(T0.AddMinutes(i), Ozone));
            DateTimeRange range = new DateTimeRange() { StartTime = T0, EndTime = T0.AddMinutes(29) };
            ManualResetEventSlim ended = new ManualResetEventSlim();
            loader.LoadingCaculatedDataEnd += (s, e) => ended.Set();
            // A handler that throws on each result must still let the run reach
            // LoadingCaculatedDataEnd within the wait.
            EventHandler<NotifyCaculatedDataEventArgs> fail = (s, e) => { throw new InvalidOperationException(); };
            loader.CaculatedDataLoaded += fail;
            loader.LoadCaculatedDataAsync(OzAlgrithms.CAN, range);
            Assert.True(ended.Wait(60000));
            // Reset so that the device thread can use ended to see the second run finish.
            ended.Reset();
            loader.CaculatedDataLoaded -= fail;

            // From the first result on, until the run ends, another thread adds a sample and clears all.
            int results = 0;
            ManualResetEventSlim arriving = new ManualResetEventSlim();
            // Counts the results and, at the first one, releases the device thread.
            loader.CaculatedDataLoaded += (s, e) => { results++; arriving.Set(); };
            OzRawData later = Samples.Sample(T0.AddHours(1), 0);
            Thread device = new Thread(() =>
            {
                arriving.Wait(60000);
                // The iteration cap stops the thread if the end event never arrives.
                for (int i = 0; i < 1000000 && !ended.IsSet; i++)
                {
                    loader.AddRawData(later);
                    loader.ClearDataBefore(later.AcquiredAt);
                }
            });
            device.Start();
            // The loader is freed just after the end event, so the request is repeated until it starts.
            for (int i = 0; i < 1000 && !arriving.Wait(10); i++) loader.LoadCaculatedDataAsync(OzAlgrithms.CAN, range);
            device.Join();
            // Exactly 30 results show that the run keeps to the samples it started with while the
            // raw list is added to and emptied under it.
            Assert.Equal(30, results);
        }

        [Fact]
        public void ExportCalculateDataWritesOneCsvPerSampleAndAlgorithm()
        {
            // A fresh directory limits the file listing to this export's output.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            // Range averaging is on, yet only the CAN file is cut down to windows.
            DataLoader loader = new DataLoader() { UseRangeAverage = true, RangeAverageInterval = 30f };
            loader.AddRawData(Samples.Sample(T0, Ozone));
            loader.AddRawData(Samples.Sample(T0.AddMinutes(1), Ozone));
            List<int> progress = new List<int>();

            loader.ExportCalculateData(new DateTimeRange() { StartTime = T0, EndTime = T0.AddMinutes(1) }, dir,
                OzAlgrithms.CAN | OzAlgrithms.Oz289PR2, p => progress.Add(p));

            // Progress is reported per sample: two samples give 50, then 100.
            Assert.Equal(new[] { 50, 100 }, progress);
            // Each name is the acquisition time as yyyyMMddHHmmss, an underscore and the
            // algorithm; the ordinal sort keeps the order independent of culture.
            Assert.Equal(new[] { "20240105083007_CAN.csv", "20240105083007_Oz289PR2.csv", "20240105083107_CAN.csv", "20240105083107_Oz289PR2.csv" },
                Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
            string[] can = File.ReadAllLines(Path.Combine(dir, "20240105083007_CAN.csv"));
            Assert.Equal("Datetime,Range Resolution,Temperature,Pressure,Altitude", can[0]);
            // The metadata row holds the time in the current culture's default format, the 7.5 m
            // resolution, 20 °C, 1013 hPa and altitude 0.
            Assert.Equal(string.Format("{0},7.5,20,1013,0", T0), can[1]);
            Assert.Equal("Height(Meter),Value", can[2]);
            // Three header lines plus the 68 averaged windows; the first height, 206.25, is
            // written as 206.
            Assert.Equal(3 + 68, can.Length);
            Assert.StartsWith("206,", can[3]);
            string[] pr2 = File.ReadAllLines(Path.Combine(dir, "20240105083007_Oz289PR2.csv"));
            // Oz289PR2 is not range-averaged and writes all 400 bins at heights 7.5 × (i + 1), so
            // row two starts with 15 and the last row with 3000.
            Assert.Equal(3 + Samples.Length, pr2.Length);
            Assert.StartsWith("15,", pr2[4]);
            Assert.StartsWith("3000,", pr2[3 + Samples.Length - 1]);
        }
    }
}
