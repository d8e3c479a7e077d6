/*
 * Averages a run of raw samples into one. BeginSum clears a private running total, each Sum adds a
 * sample's channels bin by bin and its readings field by field, and AvgData divides by the count.
 * Call them in the order BeginSum, Sum any number of times, then AvgData. AvgData does not reset
 * the total, so later Sum calls keep adding to it until BeginSum is called again.
 */
using System;
using System.Linq;

namespace VELNONIA.OzData
{
    /// <summary>
    /// Sums samples and gives their mean as one sample.
    /// </summary>
    public class OzDataAvgGennerator
    {
        /// <summary>
        /// This accumulator is created from the first sample summed, and its channel lengths fix
        /// how many bins are added for every later sample.
        /// </summary>
        private OzRawData _sum = null;
        private int _count = 0;

        public void BeginSum()
        {
            _sum = null;
            _count = 0;
        }

        public void Sum(OzRawData data)
        {
            // The channel arrays take the first sample's lengths. A later sample with a shorter
            // channel throws IndexOutOfRangeException, and a longer one has its extra bins
            // ignored.
            if (_sum == null) _sum = new OzRawData()
            {
                CH266 = new float[data.CH266.Length],
                CH289 = new float[data.CH289.Length],
                CH316 = new float[data.CH316.Length],
            };
            for (int i = 0; i < _sum.CH266.Length; i++) _sum.CH266[i] += data.CH266[i];
            for (int i = 0; i < _sum.CH289.Length; i++) _sum.CH289[i] += data.CH289[i];
            for (int i = 0; i < _sum.CH316.Length; i++) _sum.CH316[i] += data.CH316[i];
            _sum.Baro += data.Baro;
            _sum.Temperature += data.Temperature;
            _sum.Humidity += data.Humidity;
            _sum.DevTemperature += data.DevTemperature;
            _sum.DevHumidity += data.DevHumidity;
            _sum.Energy266 += data.Energy266;
            _sum.Energy289 += data.Energy289;
            _sum.Energy316 += data.Energy316;
            _sum.WindDirection += data.WindDirection;
            _sum.WindSpeed += data.WindSpeed;
            _sum.AccCount += data.AccCount;
            _sum.Resolution = data.Resolution;
            _sum.Location = data.Location;
            _count++;
        }

        /// <summary>
        /// The mean of the samples summed since BeginSum, stamped at; AccCount is their total,
        /// Resolution and Location are the last sample's. Null when nothing was summed.
        /// </summary>
        public OzRawData AvgData(DateTime at)
        {
            if (_count == 0) return null;
            // The count is held as a float so that every division is done in float: a bin summing
            // to 6 over three samples gives 2.
            float n = _count;
            // Select builds new arrays, so the returned sample shares no channel array with the
            // accumulator; Location, however, is the same object as the last sample's.
            return new OzRawData()
            {
                AcquiredAt = at,
                AccCount = _sum.AccCount,
                Resolution = _sum.Resolution,
                Location = _sum.Location,
                CH266 = _sum.CH266.Select(v => v / n).ToArray(),
                CH289 = _sum.CH289.Select(v => v / n).ToArray(),
                CH316 = _sum.CH316.Select(v => v / n).ToArray(),
                Baro = _sum.Baro / n,
                Temperature = _sum.Temperature / n,
                Humidity = _sum.Humidity / n,
                DevTemperature = _sum.DevTemperature / n,
                DevHumidity = _sum.DevHumidity / n,
                Energy266 = _sum.Energy266 / n,
                Energy289 = _sum.Energy289 / n,
                Energy316 = _sum.Energy316 / n,
                WindDirection = _sum.WindDirection / n,
                WindSpeed = _sum.WindSpeed / n,
            };
        }
    }
}
