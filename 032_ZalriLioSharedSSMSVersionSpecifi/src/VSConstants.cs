namespace ZalriLio.SharedSSMS
{
    /// <summary>
    /// Return codes of the studio's COM interfaces.
    /// </summary>
    public static class VSConstants
    {
        public const int S_OK = 0;
    }
}
