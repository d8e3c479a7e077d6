namespace VELNONIA.MatrixAuth.Data
{
    public class Location
    {
        public float Longitude { get; set; }
        public float Latitude { get; set; }
        /// <summary>
        /// Metres above sea level.
        /// </summary>
        public float Altitude { get; set; }
    }
}
