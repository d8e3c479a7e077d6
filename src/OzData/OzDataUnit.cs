namespace VELNONIA.OzData
{
    public enum OzDataUnit
    {
        /// <summary>
        /// Micrograms per cubic metre.
        /// </summary>
        GMM,
        /// <summary>
        /// Parts per billion by volume.
        /// </summary>
        PPB,
    }
}
