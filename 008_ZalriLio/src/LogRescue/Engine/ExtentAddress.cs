namespace ZalriLio.LogRescue.Engine
{
    /// <summary>
    /// Where a differential backup holds an extent: which of its data runs
    /// (FullBackupExtents index) and the byte offset inside that run.
    /// </summary>
    internal struct ExtentAddress
    {
        internal readonly int ExtentIndex;
        internal readonly long Offset;

        internal ExtentAddress(int extentIndex, long offset)
        {
            ExtentIndex = extentIndex;
            Offset = offset;
        }
    }
}
