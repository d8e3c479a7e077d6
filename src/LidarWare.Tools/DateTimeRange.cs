/*
 * A start and end time pair; nothing checks their order.
 */
using System;

namespace LidarWare.Tools
{
    public class DateTimeRange
    {
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
    }
}
