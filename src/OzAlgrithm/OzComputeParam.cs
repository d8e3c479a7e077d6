namespace VELNONIA.OzAlgrithm
{
    /// <summary>
    /// Constants of the ozone retrieval; DataLoader exports it as XML with the raw data.
    /// </summary>
    public class OzComputeParam
    {
        /// <summary>
        /// Aerosol extinction-to-backscatter ratio in sr.
        /// </summary>
        public float LidarRatio { get; set; } = 50f;
        /// <summary>
        /// Ozone absorption cross-section at 266 nm in m².
        /// </summary>
        public float Sigma266 { get; set; } = 9.4e-22f;
        /// <summary>
        /// Ozone absorption cross-section at 289 nm in m².
        /// </summary>
        public float Sigma289 { get; set; } = 1.5e-22f;
    }
}
