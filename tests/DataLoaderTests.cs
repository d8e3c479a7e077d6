/*
 * Checks DataLoader's bookkeeping without any computation: change events on its settings, the
 * begin, per-record and end events of raw-data loading, lidar state storage, and how the two
 * clearing methods trim RawDatas and StateDatas.
 */
using System;
using System.Collections.Generic;
using VELNONIA.OzAlgrithm;
using VELNONIA.OzData;
using VELNONIA.OzDataLoader;
using VELNONIA.OzDCUData;
using Xunit;

namespace OzDataLoader.Tests
{
    public class DataLoaderTests
    {
        private static readonly DateTime T0 = new DateTime(2024, 1, 5, 8, 30, 0);

        [Fact]
        public void SettingsRaiseTheirChangeEventOnlyWhenTheValueDiffers()
        {
            DataLoader loader = new DataLoader();
            List<string> raised = new List<string>();
            loader.ComputeParamChanged += (s, e) => raised.Add("ComputeParam");
            loader.TimeAverageTypeChanged += (s, e) => raised.Add("TimeAverageType");
            loader.UseRangeAverageIntervalChanged += (s, e) => raised.Add("UseRangeAverage");
            loader.RangeAverageIntervalChanged += (s, e) => raised.Add("RangeAverageInterval");
            loader.CorrectOzChanged += (s, e) => raised.Add("CorrectOz");
            loader.OzUnitChanged += (s, e) => raised.Add("OzUnit");
            // The same instance is assigned on both passes, so the second assignment must count as
            // unchanged.
            OzComputeParam param = new OzComputeParam();
            // The second pass repeats every value, so each change event may appear only once, in
            // assignment order.
            for (int i = 0; i < 2; i++)
            {
                loader.ComputeParam = param;
                loader.TimeAverageType = AverageType.Minute5;
                loader.UseRangeAverage = true;
                loader.RangeAverageInterval = 300f;
                loader.CorrectOz = false;
                loader.OzUnit = OzDataUnit.PPB;
                loader.Dignostic = false;
            }
            Assert.Equal(new[] { "ComputeParam", "TimeAverageType", "UseRangeAverage", "RangeAverageInterval", "CorrectOz", "OzUnit" }, raised);
            // No change handler is attached for Dignostic; only its stored value is checked.
            Assert.False(loader.Dignostic);
        }

        [Fact]
        public void LoadingRawDataRaisesItsEventsInOrderAndFillsRawDatas()
        {
            DataLoader loader = new DataLoader();
            List<object> log = new List<object>();
            loader.DownloadingDataBegin += (s, e) => log.Add("begin");
            loader.RawDataLoaded += (s, e) => log.Add(e.Data);
            loader.DownloadingDataEnd += (s, e) => log.Add("end");
            // The records carry only timestamps; the events must pass on the very instances that
            // were added.
            OzRawData first = new OzRawData() { AcquiredAt = T0 }, second = new OzRawData() { AcquiredAt = T0.AddSeconds(30) };

            // The begin and end calls raise their events around the RawDataLoaded events that
            // AddRawData raises per record.
            loader.BeginLoadingRawData();
            loader.AddRawData(first);
            loader.AddRawData(second);
            loader.EndLoadingRawData();

            Assert.Equal(new object[] { "begin", first, second, "end" }, log);
            // RawDatas keeps the records in the order they were added.
            Assert.Equal(new[] { first, second }, loader.RawDatas);
        }

        [Fact]
        public void AddLidarStateDataRaisesLidarStateLoadedAndFillsStateDatas()
        {
            DataLoader loader = new DataLoader();
            List<LidarStateData> raised = new List<LidarStateData>();
            loader.LidarStateLoaded += (s, e) => raised.Add(e.Data);
            LidarStateData state = new LidarStateData() { AcquiredAt = T0 };

            loader.AddLidarStateData(state);

            Assert.Equal(new[] { state }, raised);
            Assert.Equal(new[] { state }, loader.StateDatas);
        }

        [Fact]
        public void ClearDataBeforeDropsRecordsUpToOneSecondAfterAndClearDataEmptiesBoth()
        {
            DataLoader loader = new DataLoader();
            int cleared = 0;
            loader.ClearDataRequested += (s, e) => cleared++;
            // Four times around the cutoff, 0, 10, 10.999 and 11 seconds, each added as both a raw
            // and a state record.
            foreach (double seconds in new[] { 0, 10, 10.999, 11 })
            {
                loader.AddRawData(new OzRawData() { AcquiredAt = T0.AddSeconds(seconds) });
                loader.AddLidarStateData(new LidarStateData() { AcquiredAt = T0.AddSeconds(seconds) });
            }

            // With a 10 s cutoff, records earlier than 11 s are removed, so 10.999 is dropped and
            // 11 is kept, in both lists.
            loader.ClearDataBefore(T0.AddSeconds(10));
            Assert.Equal(new[] { T0.AddSeconds(11) }, loader.RawDatas.ConvertAll(d => d.AcquiredAt));
            Assert.Equal(new[] { T0.AddSeconds(11) }, loader.StateDatas.ConvertAll(d => d.AcquiredAt));
            // Trimming raises no ClearDataRequested; only ClearData does, once per call.
            Assert.Equal(0, cleared);

            loader.ClearData();
            Assert.Empty(loader.RawDatas);
            Assert.Empty(loader.StateDatas);
            Assert.Equal(1, cleared);
        }
    }
}
