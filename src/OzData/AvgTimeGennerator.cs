using System;

namespace VELNONIA.OzData
{
    /// <summary>
    /// Steps through the boundaries of consecutive time buckets of AvgType minutes from StartTime.
    /// </summary>
    public class AvgTimeGennerator
    {
        private int _bucket = 0;

        public AverageType AvgType { get; set; }
        public DateTime StartTime { get; set; }

        /// <summary>
        /// The upper boundary of the current bucket, StartTime plus one interval at first.
        /// </summary>
        public DateTime Current
        {
            get
            {
                return StartTime.AddMinutes((int)AvgType * (_bucket + 1));
            }
        }

        /// <summary>
        /// Moves to the following bucket and returns its upper boundary.
        /// </summary>
        public DateTime Next
        {
            get
            {
                _bucket++;
                return Current;
            }
        }
    }
}
