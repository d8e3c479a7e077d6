namespace VELNONIA.OzAlgrithm
{
    /// <summary>
    /// A range averaging interval; DataLoader only declares a field of it.
    /// </summary>
    public class RangeAvgItem
    {
    }
}
