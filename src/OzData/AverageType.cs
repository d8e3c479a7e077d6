namespace VELNONIA.OzData
{
    /// <summary>
    /// Time averaging of the samples: Auto computes each sample on its own; every other value is
    /// the length of a time bucket in minutes.
    /// </summary>
    public enum AverageType
    {
        Auto = 0,
        Minute1 = 1,
        Minute5 = 5,
        Minute10 = 10,
        Minute30 = 30,
        Minute60 = 60,
    }
}
