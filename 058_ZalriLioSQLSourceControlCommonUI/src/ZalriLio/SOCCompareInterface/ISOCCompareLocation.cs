namespace ZalriLio.SOCCompareInterface
{
    /// <summary>
    /// A source-control location as the comparison tool holds it: it only passes it back to the
    /// add-in (every ISrcCLocation is one).
    /// </summary>
    public interface ISOCCompareLocation
    {
    }
}
