/*
 * Exports DataLoader records into an SQLite file through ExportData and reads the file back with
 * plain SQL to check which rows, device settings and channel bytes were written: first for a time
 * range, then for a sailing, then with no device ID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LidarWare.Tools;
using Mono.Data.Sqlite;
using VELNONIA.MatrixAuth.Data;
using VELNONIA.OzAlgrithm;
using VELNONIA.OzData;
using VELNONIA.OzDataLoader;
using VELNONIA.OzDCUData;
using Xunit;

namespace OzDataLoader.Tests
{
    public class ExportDataTests
    {
        private static readonly DateTime T0 = new DateTime(2024, 1, 5, 8, 30, 0);

        /// <summary>
        /// Opens a separate connection per call and returns the first column of the first row, so
        /// each assertion sees the file as ExportData left it.
        /// </summary>
        private static object Query(string path, string sql)
        {
            using (SqliteConnection conn = new SqliteConnection("Data Source=" + path))
            {
                conn.Open();
                using (SqliteCommand cmd = new SqliteCommand(sql, conn)) return cmd.ExecuteScalar();
            }
        }

        [Fact]
        public void ExportDataWritesTheRecordsInTheWindowToANewFile()
        {
            DataLoader loader = new DataLoader() { DevID = Guid.NewGuid(), DevName = "ozone-1" };
            // Samples at 0, 1 and 10 minutes and states at 30 s and 20 minutes; the 0–5 minute
            // range keeps two samples and one state.
            foreach (int minutes in new[] { 0, 1, 10 }) loader.AddRawData(Samples.Sample(T0.AddMinutes(minutes), 1e18));
            loader.AddLidarStateData(new LidarStateData() { AcquiredAt = T0.AddSeconds(30), LaserEnergy = 42f });
            loader.AddLidarStateData(new LidarStateData() { AcquiredAt = T0.AddMinutes(20) });
            string path = Path.GetTempFileName();
            // The file already exists and holds non-database text, yet it reads back as a database
            // afterwards, so ExportData replaces it.
            File.WriteAllText(path, "old");
            List<int> progress = new List<int>();

            loader.ExportData(new DateTimeRange() { StartTime = T0, EndTime = T0.AddMinutes(5) }, null, path, "no sailing", p => progress.Add(p));

            // Three progress reports, in integer thirds.
            Assert.Equal(new[] { 33, 66, 100 }, progress);
            Assert.Equal("ozone-1", Query(path, "SELECT DevName FROM oz_dev"));
            // A null ComputeParam is stored as serialized XML marked nil.
            Assert.Contains("nil=\"true\"", (string)Query(path, "SELECT ComputingParam FROM oz_dev"));
            Assert.Equal(0L, Query(path, "SELECT COUNT(*) FROM oz_sailing"));
            Assert.Equal(2L, Query(path, "SELECT COUNT(*) FROM oz_raw"));
            Assert.Equal(42.0, Convert.ToDouble(Query(path, "SELECT Laser_energy FROM oz_running_param")));
            byte[] blob = (byte[])Query(path, "SELECT Ch_289 FROM oz_raw ORDER BY AcquiredAt LIMIT 1");
            float[] floats = new float[blob.Length / 4];
            // Ch_289 stores the floats as raw bytes, four per value, so BlockCopy rebuilds the
            // array.
            Buffer.BlockCopy(blob, 0, floats, 0, blob.Length);
            Assert.Equal(loader.RawDatas[0].CH289, floats);

            // A sailing's times replace the range.
            loader.ComputeParam = new OzComputeParam() { LidarRatio = 40f };
            Sailing sailing = new Sailing() { StartAt = T0.AddMinutes(5), EndAt = T0.AddMinutes(15), Location = new Location() { Altitude = 12f } };
            loader.ExportData(null, sailing, path, "sailing", null);
            Assert.Equal(12.0, Convert.ToDouble(Query(path, "SELECT Altitude FROM oz_sailing")));
            Assert.Contains("<LidarRatio>40</LidarRatio>", (string)Query(path, "SELECT ComputingParam FROM oz_dev"));
            // The 5–15 minute sailing holds only the 10-minute sample and neither state; a single
            // row rather than three shows that the file was rewritten, not appended to.
            Assert.Equal(1L, Query(path, "SELECT COUNT(*) FROM oz_raw"));
            Assert.Equal(0L, Query(path, "SELECT COUNT(*) FROM oz_running_param"));

            // Without a DevID nothing is written.
            File.Delete(path);
            loader.DevID = Guid.Empty;
            loader.ExportData(null, sailing, path, "none", null);
            // With an empty DevID the file is not created at all.
            Assert.False(File.Exists(path));
        }
    }
}
