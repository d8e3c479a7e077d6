/*
 * Holds raw lidar samples and device state records in memory, raises events as they arrive, and
 * turns chosen samples into computed profiles for listeners or for export. Samples enter through
 * AddRawData and AddLidarStateData. LoadCaculatedDataAsync and ExportCalculateData both go through
 * ProcessData, which filters a copy of the raw list by time, can average it into time buckets, and
 * hands each sample to Calculate. Calculate runs OzDSP.C0 with the current settings and passes the
 * result to a DataCaculatedCallback, which either raises CaculatedDataLoaded once per algorithm or
 * writes one CSV file per algorithm. ExportData instead copies raw and state records into a new
 * SQL Server Compact file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Data;
using System.Data.SqlServerCe;
using System.Data.Linq;
using VELNONIA.MatrixAuth.Data;
using VELNONIA.OzData;
using VELNONIA.OzDCUData;

using VELNONIA.OzAlgrithm;

using LidarWare.Tools;

namespace VELNONIA.OzDataLoader
{
    public class DataLoader
    {
        /// <summary>
        /// Set while a calculation run is active and reset to null in the worker's finally block;
        /// while it is non-null, LoadCaculatedDataAsync ignores new requests.
        /// </summary>
        private BackgroundWorker _loadCaculatedDataThread = null;

        /// <summary>
        /// DownloadingDataBegin and DownloadingDataEnd are raised only by BeginLoadingRawData and
        /// EndLoadingRawData; the LoadingCaculatedData pair is raised from the worker thread around
        /// each calculation run.
        /// </summary>
        public event EventHandler DownloadingDataBegin;
        public event EventHandler LoadingCaculatedDataBegin;
        public event EventHandler LoadingCaculatedDataEnd;
        public event EventHandler DownloadingDataEnd;
        
        /// <summary>
        /// Raised on the thread that calls AddRawData or AddLidarStateData, after the item is
        /// already in its list.
        /// </summary>
        public event EventHandler<RawDataLoadedEventArgs> RawDataLoaded;
        public event EventHandler<LidarStateLoadedEventArgs> LidarStateLoaded;

        /// <summary>
        /// Raised once per selected algorithm for each computed sample, on the background worker's
        /// thread when started by LoadCaculatedDataAsync, so handlers that touch UI controls must
        /// marshal to the UI thread.
        /// </summary>
        public event EventHandler<NotifyCaculatedDataEventArgs> CaculatedDataLoaded;

        public event EventHandler ComputeParamChanged;
        public event EventHandler ClearDataRequested;

        /// <summary>
        /// Each of these is raised synchronously by the matching property setter, only when the
        /// value actually changes; the setter itself starts no recomputation.
        /// </summary>
        public event EventHandler TimeAverageTypeChanged;
        /// <summary>
        /// Raised by the UseRangeAverage setter, despite its name.
        /// </summary>
        public event EventHandler UseRangeAverageIntervalChanged;
        public event EventHandler RangeAverageIntervalChanged;
        public event EventHandler OzUnitChanged;
        public event EventHandler CorrectOzChanged;

        /// <summary>
        /// Result shape shared by Calculate and its two consumers: one ProcessResult, the
        /// algorithms to extract from it, the sample's time, position and weather, its range
        /// resolution, and a 0 to 100 progress value.
        /// </summary>
        private delegate void DataCaculatedCallback(ProcessResult result, OzAlgrithms[] algrithms,
            DateTime accquiredAt, float pitch, float heading,
            float longitude, float latitude, float altitude, float temperature, float pressure,
            float resolution, int progress);
        /// <summary>
        /// Receives a percentage from 0 to 100 as an export advances.
        /// </summary>
        public delegate void ExportProgressCallback(int progress);

        #region // 计算参数
        /// <summary>
        /// These fields are read by Calculate each time a sample is processed, so a change made
        /// while the background worker runs applies to every sample computed after it.
        /// </summary>
        private OzComputeParam _computeParam = null;        
        private AverageType _averageType = AverageType.Auto;
        private Boolean _useRangeAverage = false;
        private RangeAvgItem[] _ranges = null;
        private float _rangeAverageInterval = 200f;
        private OzDataUnit _ozUnit = OzDataUnit.GMM;
        private Boolean _correctOz = true;
        private Boolean _dignostic = true;

        #endregion

        public DataLoader()
        {

        }

        /// <summary>
        /// ExportData writes nothing while this is Guid.Empty; together with DevName and the
        /// XML-serialized ComputeParam it forms the exported file's Oz_dev row.
        /// </summary>
        public Guid DevID { get; set; }

        /// <summary>
        /// Unlike the other settings, changing this raises no event; the value only reaches
        /// OzDSP.C0 on the next calculation.
        /// </summary>
        public Boolean Dignostic 
        {
            get
            {
                return _dignostic; 
            }
            set {
                if (_dignostic == value) return;
                _dignostic = value;
            }
        }

        public OzComputeParam ComputeParam
        {
            get
            {
                return _computeParam;
            }
            set
            {
                if (_computeParam != value)
                {
                    _computeParam = value;
                    if (ComputeParamChanged != null) ComputeParamChanged.Invoke(this, new EventArgs());
                }
            }
        }

        public AverageType TimeAverageType
        {
            get
            {
                return _averageType;
            }
            set
            {
                if (_averageType != value)
                {
                    _averageType = value;
                    if (TimeAverageTypeChanged != null) TimeAverageTypeChanged.Invoke(this, new EventArgs());
                }
            }
        }

        public Boolean UseRangeAverage
        {
            get
            {
                return _useRangeAverage;
            }
            set
            {
                if (_useRangeAverage != value)
                {
                    _useRangeAverage = value;
                    if (UseRangeAverageIntervalChanged != null) UseRangeAverageIntervalChanged.Invoke(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Truncated to an int when passed to OzDSP.C0, so 200.9 is used as 200.
        /// </summary>
        public float RangeAverageInterval
        {
            get
            {
                return _rangeAverageInterval;
            }
            set
            {
                if (_rangeAverageInterval != value)
                {
                    _rangeAverageInterval = value;
                    if (RangeAverageIntervalChanged != null) RangeAverageIntervalChanged.Invoke(this, new EventArgs());
                }
            }
        }

        public Boolean CorrectOz
        {
            get
            {
                return _correctOz;
            }
            set
            {
                if (_correctOz != value)
                {
                    _correctOz = value;
                    if (CorrectOzChanged != null) CorrectOzChanged.Invoke(this, new EventArgs());
                }
            }
        }

        public OzDataUnit OzUnit
        {
            get
            {
                return _ozUnit;
            }
            set
            {
                if (_ozUnit != value)
                {
                    _ozUnit = value;
                    if (OzUnitChanged != null) OzUnitChanged.Invoke(this, new EventArgs());
                }
            }
        }        

        public String DevName { get; set; }

        /// <summary>
        /// This list doubles as the lock object for every add, clear and snapshot copy of raw
        /// samples in this class; RawDatas hands out the same live instance.
        /// </summary>
        private List<OzRawData> _lstRawData = new List<OzRawData>();
        public List<OzRawData> RawDatas { get { return _lstRawData; } }

        private List<LidarStateData> _lstStateData = new List<LidarStateData>();
        public List<LidarStateData> StateDatas { get { return _lstStateData; } }

        /// <summary>
        /// Only raises DownloadingDataBegin, as EndLoadingRawData only raises DownloadingDataEnd;
        /// neither touches the lists or settings.
        /// </summary>
        public void BeginLoadingRawData()
        {
            if (DownloadingDataBegin != null) DownloadingDataBegin.Invoke(this, new EventArgs());
        }

        public void EndLoadingRawData()
        {
            if (DownloadingDataEnd != null) DownloadingDataEnd.Invoke(this, new EventArgs());
        }

        protected void NotifyLoadingCaculatedDataBegin()
        {
            if (LoadingCaculatedDataBegin != null) LoadingCaculatedDataBegin.Invoke(this, new EventArgs());
        }

        protected void NotifyLoadingCaculatedDataEnd()
        {
            if (LoadingCaculatedDataEnd != null) LoadingCaculatedDataEnd.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Packs one algorithm's output for one sample into event args; called from
        /// OnRequestLoadCaculatedData, so it runs on the worker thread.
        /// </summary>
        protected void NotifyCaculatedDataLoaded(OzAlgrithms algrithm, DateTime accquiredAt,
            Binary data, float pitch, float heading, float res, float[] resolutions,
            float longitude, float latitude, float altitude)
        {
            if (CaculatedDataLoaded != null) CaculatedDataLoaded.Invoke(this, new NotifyCaculatedDataEventArgs() 
            { AccquiredAt = accquiredAt, Algrithm = algrithm, Pitch = pitch, Data = data, Heading = heading,
                Res = res, Resolutions=resolutions,
                Longitude = longitude, Latitude = latitude, Altitude = altitude});
        }

        /// <summary>
        /// The lock covers only the Add; RawDataLoaded is raised afterwards on the caller's thread,
        /// outside the lock.
        /// </summary>
        public void AddRawData(OzRawData rawData)
        {
            lock (_lstRawData) _lstRawData.Add(rawData);
            if (RawDataLoaded != null) RawDataLoaded.Invoke(this, new RawDataLoadedEventArgs() { Data = rawData });
        }

        /// <summary>
        /// Adds to the state list without taking a lock and raises LidarStateLoaded on the caller's
        /// thread.
        /// </summary>
        public void AddLidarStateData(LidarStateData state)
        {
            _lstStateData.Add(state);
            if (LidarStateLoaded != null) LidarStateLoaded.Invoke(this, new LidarStateLoadedEventArgs() { Data = state });
        }

        /// <summary>
        /// Starts at most one background run at a time: while a run is active, or when range is
        /// null, the call returns with no work and no event. A run with algrithm 0 computes nothing
        /// but still raises the begin and end events.
        /// </summary>
        public void LoadCaculatedDataAsync(OzAlgrithms algrithm, DateTimeRange range)
        {
            if (_loadCaculatedDataThread == null && range != null)
            {
                _loadCaculatedDataThread = new BackgroundWorker();
                _loadCaculatedDataThread.DoWork += new DoWorkEventHandler((object sender, DoWorkEventArgs e) =>
                    {
                        NotifyLoadingCaculatedDataBegin();
                        try
                        {
                            // No RunWorkerCompleted handler is attached, so an exception thrown
                            // here ends the run without reaching the caller of
                            // LoadCaculatedDataAsync.
                            if (algrithm != 0) OnRequestLoadCaculatedData(algrithm, range);
                        }
                        finally
                        {
                            // Also after a failed run: raises the end event and clears the field so
                            // the next request can start a new worker.
                            NotifyLoadingCaculatedDataEnd();
                            _loadCaculatedDataThread = null;
                        }
                    });
                _loadCaculatedDataThread.RunWorkerAsync();
            }
        }
        
        #region *** 导出数据 ***
        /// <summary>
        /// Builds a new SQL Server Compact file holding one device row, an optional sailing row,
        /// and every raw and state record whose AcquiredAt lies in the window with both bounds
        /// included. Runs on the caller's thread; progressCallback may be null.
        /// </summary>
        public void ExportData(DateTimeRange range, Sailing sailing, String savedPath, 
            String comment, ExportProgressCallback progressCallback)
        {
            // Returning here also leaves any existing file at savedPath untouched.
            if (DevID == Guid.Empty || _lstRawData == null || _lstStateData == null) return;
            SqlCeConnectionStringBuilder connStr = new SqlCeConnectionStringBuilder();
            // Both limits are in megabytes for SQL Server Compact.
            connStr.TempFileMaxSize = 1024;
            connStr.MaxDatabaseSize = 1024;
            connStr.DataSource = savedPath;
            // Any existing file is removed first so CreateDatabase can build a fresh one.
            if (System.IO.File.Exists(savedPath)) System.IO.File.Delete(savedPath);

            DateTime dtTo, dtFrom;
            // A sailing's start and end take priority; range is read only when sailing is null.
            if(sailing != null)
            {
                dtFrom = sailing.StartAt;
                dtTo = sailing.EndAt;
            }
            else
            {
                dtFrom = range.StartTime;
                dtTo = range.EndTime;
            }

            using (SqlCeConnection conn = new SqlCeConnection(connStr.ConnectionString))
            {
                using (OzRawDBFile dbFile = new OzRawDBFile(conn))
                {
                    dbFile.CreateDatabase();
                    dbFile.Oz_dev.InsertOnSubmit(new Oz_dev()
                    {
                        DevID = this.DevID,
                        ComputingParam = Serializer.ToXmlString(ComputeParam),
                        DevName = this.DevName,
                        Comment = comment,
                    });
                    if (sailing != null)
                    {
                        dbFile.Oz_sailing.InsertOnSubmit(new Oz_sailing()
                        {
                            Altitude = sailing.Location.Altitude,
                            Latitude = sailing.Location.Latitude,
                            Longitude = sailing.Location.Longitude,
                            StartAt = sailing.StartAt,
                            EndAt = sailing.EndAt,
                        });
                    }

                    // Commits the device and sailing rows before any data row is queued.
                    dbFile.SubmitChanges();

                    // Both ends are inclusive here, unlike the one-second widened window in
                    // ProcessData.
                    OzRawData[] rawdatas = _lstRawData.Where(raw => raw.AcquiredAt <= dtTo && raw.AcquiredAt >= dtFrom).ToArray();
                    LidarStateData[] states = _lstStateData.Where(state => state.AcquiredAt <= dtTo && state.AcquiredAt >= dtFrom).ToArray();
                    Int32 countRaw = rawdatas.Length;
                    Int32 countState = states.Length;
                    // Progress runs across both loops: with 3 raw and 1 state record, count is 4
                    // and the callback receives 25, 50, 75, then 100. When count is 0 neither loop
                    // runs, so the division is never reached.
                    Int32 count = countRaw + countState;
                    Int32 completed = 0;
                    for (Int32 i = 0; i < countRaw; i++)
                    {
                        // Channel arrays are stored through ToBinary, the photon columns as empty
                        // binaries, and a missing Location becomes 0 for altitude, latitude and
                        // longitude.
                        dbFile.Oz_raw.InsertOnSubmit(new Oz_raw()
                        {
                            AcquiredAt = rawdatas[i].AcquiredAt,
                            Acc_count = rawdatas[i].AccCount,
                            Altitude = rawdatas[i].Location == null ? 0 : rawdatas[i].Location.Altitude,
                            Baro = rawdatas[i].Baro,
                            Ch_266 = rawdatas[i].CH266.ToBinary(),
                            Ch_289 = rawdatas[i].CH289.ToBinary(),
                            Ch_316 = rawdatas[i].CH316.ToBinary(),
                            Photon_266 = new Binary(new Byte[0]),
                            Photon_289 = new Binary(new Byte[0]),
                            Photon_316 = new Binary(new Byte[0]),
                            DevHumidity = rawdatas[i].DevHumidity,
                            DevTemperature = rawdatas[i].DevTemperature,
                            Energy_266 = rawdatas[i].Energy266,
                            Energy_289 = rawdatas[i].Energy289,
                            Energy_316 = rawdatas[i].Energy316,
                            Humidity = rawdatas[i].Humidity,
                            Latitude = rawdatas[i].Location == null ? 0 : rawdatas[i].Location.Latitude,
                            Longitude = rawdatas[i].Location == null ? 0 : rawdatas[i].Location.Longitude,
                            Temperature = rawdatas[i].Temperature,
                            Resolution = rawdatas[i].Resolution,
                            Wd = rawdatas[i].WindDirection,
                            Ws = rawdatas[i].WindSpeed
                        });
                        // Each row is committed on its own, so every reported percentage covers
                        // rows already written to the file.
                        dbFile.SubmitChanges();
                        completed++;
                        if (progressCallback != null) progressCallback((Int32)((Single)completed / count * 100));
                    }

                    // State records are written after all raw records and continue the same
                    // completed counter.
                    for (Int32 i = 0; i < countState; i++)
                    {
                        dbFile.Oz_running_param.InsertOnSubmit(new Oz_running_param()
                        {
                            AcquiredAt = states[i].AcquiredAt,
                            Gas_pressure = states[i].GasPressure,
                            Laser_energy = states[i].LaserEnergy,
                            Dev_humidity = states[i].DeviceHumidity,
                            Dev_temperature = states[i].DeviceTemperature,
                            Env_humidity = states[i].Humidity,
                            Env_temperature = states[i].Temperature,
                            Env_baro = states[i].Baro,
                            Env_wind_direction = states[i].WindDirection,
                            Env_wind_speed = states[i].WindSpeed,
                            Cooler_temperature = states[i].CoolerTemperature,
                            Crystal_temperature = states[i].CrystalTemperature,
                            Dev_Consumption = states[i].DevConsumption
                        });
                        dbFile.SubmitChanges();
                        completed++;
                        if (progressCallback != null) progressCallback((Int32)((Single)completed / count * 100));
                    }
                }
            }
        }
        #endregion


        /// <summary>
        /// Runs ProcessData synchronously on the caller's thread. Here savedPath is a directory,
        /// and each computed sample or averaged bucket produces one CSV file per selected
        /// algorithm. progressCallback receives ProcessData's percentage once all files for that
        /// sample are written.
        /// </summary>
        public void ExportCalculateData(DateTimeRange range, String savedPath, OzAlgrithms selectedAlgrithms, ExportProgressCallback progressCallback)
        {
            ProcessData(selectedAlgrithms, range, 
                new DataCaculatedCallback((ProcessResult result, OzAlgrithms[] requiredOzAlgrithms,
                    DateTime acquiredAt, float pitch, float heading, float longitude, float latitude, float altitude, float temperature, float pressure,
                    float res, int progress) =>
                    {
                        foreach (OzAlgrithms ag in requiredOzAlgrithms)
                        {
                            // The Binary built for the event path is turned back into floats for
                            // writing.
                            float[] vals = GetDataFromProcessResultByAlgrithmItem(result, ag).ToFloatArray();
                            // The name has one-second precision, for example 20240105083007_CAN.csv.
                            // Two results with the same second and algorithm overwrite each other.
                            string fileName = System.IO.Path.Combine(savedPath, string.Format("{0}{1:D2}{2:D2}{3:D2}{4:D2}{5:D2}_{6}.csv",
                                acquiredAt.Year, acquiredAt.Month, acquiredAt.Day, acquiredAt.Hour, acquiredAt.Minute, acquiredAt.Second, ag.ToString()));
                            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(fileName))
                            {
                                sw.WriteLine("Datetime,Range Resolution,Temperature,Pressure,Altitude");
                                sw.WriteLine("{0},{1},{2},{3},{4}",acquiredAt , res, temperature, pressure, altitude);
                                sw.WriteLine("Height(Meter),Value");
                                // CAN rows take their heights from result.Resolutions; other
                                // algorithms use equal steps of res, so res = 15 gives heights 15,
                                // 30, 45 and so on.
                                if(ag == OzAlgrithms.CAN)
                                {
                                    // result.Resolutions is indexed with the same index as vals,
                                    // so it must be at least as long as vals.
                                    for (int i = 0; i < vals.Length; i++) sw.WriteLine("{0:F0},{1:F2}", result.Resolutions[i], vals[i]);
                                }
                                else
                                {
                                    for (int i = 0; i < vals.Length; i++) sw.WriteLine("{0:F0},{1:F2}", res * (i + 1), vals[i]);
                                }
                            }
                        }
                        if(progressCallback != null) progressCallback(progress);
                    }));
        }


        /// <summary>
        /// Every value defined in OzAlgrithms, read once; GetAlgrihmArray filters it by bitmask.
        /// </summary>
        private static OzAlgrithms[] allAlgrithm = (OzAlgrithms[])Enum.GetValues(typeof(OzAlgrithms));

        #region *** 计算算法 ***
        /// <summary>
        /// Body of the background run: each algorithm's output for each processed sample is raised
        /// as CaculatedDataLoaded, together with that sample's time, location and resolutions.
        /// </summary>
        private void OnRequestLoadCaculatedData(OzAlgrithms algrithm, DateTimeRange range)
        {
            ProcessData(algrithm, range,
                new DataCaculatedCallback((ProcessResult result, OzAlgrithms[] requiredOzAlgrithms,
                    DateTime acquiredAt, float pitch, float heading, float longitude, float latitude, float altitude, float temperature, float pressure,
                    float res, int progress) =>
                    {
                        foreach (OzAlgrithms ag in requiredOzAlgrithms)
                        {
                            NotifyCaculatedDataLoaded(ag,acquiredAt, GetDataFromProcessResultByAlgrithmItem(result, ag), pitch, heading, res,
                                result.Resolutions, longitude, latitude, altitude);
                        }
                    }));
        }

        /// <summary>
        /// Empties both lists and raises ClearDataRequested; ClearDataBefore raises no event.
        /// </summary>
        public void ClearData()
        {
            lock (_lstRawData) _lstRawData.Clear();
            _lstStateData.Clear();
            if (ClearDataRequested != null) ClearDataRequested.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Removes entries older than one second after dt, so for dt = 10:00:00 an entry at
        /// 10:00:00.900 is removed and one at 10:00:01 stays.
        /// </summary>
        public void ClearDataBefore(DateTime dt)
        {
            lock (_lstRawData) _lstRawData.RemoveAll(data => data.AcquiredAt < dt.AddSeconds(1));
            _lstStateData.RemoveAll(state => state.AcquiredAt < dt.AddSeconds(1));
        }

        /// <summary>
        /// Calls Calculate once per in-range sample in Auto mode, or once per averaged time bucket
        /// that yields data otherwise, in time order, passing a progress percentage each time.
        /// </summary>
        private void ProcessData(OzAlgrithms selectedAlgrithms, DateTimeRange range, DataCaculatedCallback callback)
        {
            OzAlgrithms[] algrithmArr = GetAlgrihmArray(selectedAlgrithms);
            // Works on a copy of the list, so samples added or cleared by another thread meanwhile
            // do not break the run.
            OzRawData[] rawDatas;
            lock (_lstRawData) rawDatas = _lstRawData.ToArray();
            // The window is widened by one second on both sides with strict bounds: for StartTime
            // 08:00:00, a sample at 07:59:59.5 is included and one at 07:59:59 is not. The query
            // is deferred, so it filters and sorts the copy again on every enumeration, including
            // once per bucket below.
            var queryExp = from data in rawDatas
                           where data.AcquiredAt < range.EndTime.AddSeconds(1) && data.AcquiredAt > range.StartTime.AddSeconds(-1)
                           orderby data.AcquiredAt
                           select data;

            float index = 0;
            // A float, so index / sum yields a fraction; with 4 samples, Auto mode reports 25, 50,
            // 75 and 100.
            float sum = queryExp.Count();
            if (TimeAverageType == AverageType.Auto)
            {
                foreach (var data in queryExp)
                {
                    index++;
                    Calculate(algrithmArr, data, (int)(index / sum * 100), callback);
                }
            }
            else
            {
                // With no sample in range, nothing is computed and the callback is never called.
                if (sum != 0)
                {
                    OzDataAvgGennerator ozGen = new OzDataAvgGennerator();

                    AvgTimeGennerator timeGen = new AvgTimeGennerator();
                    timeGen.AvgType = TimeAverageType;
                    // The bucket sequence starts at the first entry of the whole copy and stops
                    // after its last entry, while only in-range samples are summed into the
                    // buckets.
                    timeGen.StartTime = rawDatas[0].AcquiredAt;

                    DateTime end = rawDatas.Last().AcquiredAt;
                    DateTime dtLast = timeGen.StartTime;
                    // Runs until the bucket that holds the final sample has been averaged.
                    for (DateTime dt = timeGen.Current; dtLast <= end; dt = timeGen.Next)
                    {
                        ozGen.BeginSum();
                        // Each bucket spans [dtLast, dt), so a sample exactly on a boundary falls
                        // into the later bucket.
                        var bucketData = queryExp.Where(w => w.AcquiredAt >= dtLast && w.AcquiredAt < dt).OrderBy(w => w.AcquiredAt);
                        foreach (var data in bucketData)
                        {
                            ozGen.Sum(data);
                            // index counts summed samples, so progress follows the raw samples
                            // consumed, not the number of buckets.
                            index++;
                        }
                        // AvgData receives the bucket's end time; when it returns null, that
                        // bucket produces no result.
                        OzRawData avgData = ozGen.AvgData(dt);
                        if (avgData != null)
                            Calculate(algrithmArr, avgData, (int)(index / sum * 100), callback);
                        dtLast = dt;
                    }

                }
            }
        }

        #endregion


        /// <summary>
        /// Builds a ProcessResult sized to CH266's length and lets OzDSP.C0 fill it by reference
        /// using the loader's current settings. It then hands the result to the callback along with
        /// the sample's metadata.
        /// </summary>
        private void Calculate(OzAlgrithms[] algrithms, OzRawData rawData, int progress, DataCaculatedCallback callback)
        {
            ProcessResult result =
                ProcessResult.Create(rawData.CH266.Length, false);
            OzDSP.C0(rawData.CH266, rawData.CH289, rawData.CH316, rawData.Resolution, 100, 25, 25, 25,
                rawData.Location == null ? 0f : rawData.Location.Altitude, 90f, rawData.Temperature, rawData.Baro,
                    this.UseRangeAverage, (int)this.RangeAverageInterval, this.CorrectOz, this.OzUnit, this.ComputeParam, ref result, this.Dignostic);

            // The callback always receives pitch 90 and heading 0, and 0 for longitude, latitude
            // and altitude when the sample has no Location.
            if (callback != null) callback(result, algrithms, rawData.AcquiredAt,
                90f, 0f, rawData.Location == null ? 0f : rawData.Location.Longitude,
                rawData.Location == null ? 0f : rawData.Location.Latitude,
                rawData.Location == null ? 0f : rawData.Location.Altitude,
                rawData.Temperature, rawData.Baro, rawData.Resolution, progress);
        }

        /// <summary>
        /// Maps one single algorithm flag, as produced by GetAlgrihmArray, to the matching
        /// ProcessResult array and converts it to Binary.
        /// </summary>
        private Binary GetDataFromProcessResultByAlgrithmItem(ProcessResult pData, OzAlgrithms algrithm)
        {
            float[] vals = null;
            switch (algrithm)
            {
                case OzAlgrithms.CAN:
                    vals = pData.Oz;
                    break;
                case OzAlgrithms.Oz266Raw:
                    vals = pData.CH266Raw;
                    break;
                case OzAlgrithms.Oz289Raw:
                    vals = pData.CH289Raw;
                    break;
                case OzAlgrithms.Oz316Raw:
                    vals = pData.CH316Raw;
                    break;
                case OzAlgrithms.Oz266RawNoNoise:
                    vals = pData.CH266RawNoNoise;
                    break;
                case OzAlgrithms.Oz289RawNoNoise:
                    vals = pData.CH289RawNoNoise;
                    break;
                case OzAlgrithms.Oz316RawNoNoise:
                    vals = pData.CH316RawNoNoise;
                    break;
                case OzAlgrithms.Oz266PR2:
                    vals = pData.CH266PR2;
                    break;
                case OzAlgrithms.Oz289PR2:
                    vals = pData.CH289PR2;
                    break;
                case OzAlgrithms.Oz316PR2:
                    vals = pData.CH316PR2;
                    break;
                case OzAlgrithms.Oz266EXTAero:
                    vals = pData.CH266EXTAero;
                    break;
                case OzAlgrithms.Oz289EXTAero:
                    vals = pData.CH289EXTAero;
                    break;
                case OzAlgrithms.Oz316EXTAero:
                    vals = pData.CH316EXTAero;
                    break;
                case OzAlgrithms.Oz266EXTAtom:
                    vals = pData.CH266EXTAtom;
                    break;
                case OzAlgrithms.Oz289EXTAtom:
                    vals = pData.CH289EXTAtom;
                    break;
                case OzAlgrithms.Oz316EXTAtom:
                    vals = pData.CH316EXTAtom;
                    break;
                case OzAlgrithms.Oz266BsMAtom:
                    vals = pData.CH266BsMAtom;
                    break;
                case OzAlgrithms.Oz289BsMAtom:
                    vals = pData.CH289BsMAtom;
                    break;
                case OzAlgrithms.Oz316BsMAtom:
                    vals = pData.CH316BsMAtom;
                    break;
                case OzAlgrithms.Oz266SNR:
                    vals = pData.CH266SNR;
                    break;
                case OzAlgrithms.Oz289SNR:
                    vals = pData.CH289SNR;
                    break;
                case OzAlgrithms.Oz316SNR:
                    vals = pData.CH316SNR;
                    break;
                default:
                    break;
            }
            return vals.ToBinary();
        }

        /// <summary>
        /// Splits a flag mask into the enum values that share at least one bit with it, in the
        /// ascending value order of Enum.GetValues. A zero-valued member never matches, and a mask
        /// of 0 returns an empty array.
        /// </summary>
        protected OzAlgrithms[] GetAlgrihmArray(OzAlgrithms algrithms)
        {
            List<OzAlgrithms> lst = new List<OzAlgrithms>();
            foreach (var v in DataLoader.allAlgrithm)
            {
                if ((v & algrithms) != 0)
                    lst.Add(v);
            }
            return lst.ToArray();
        }
    }

    public enum ExportFileType
    {
        ExcelCSV = 0, BIN = 1
    }
}
