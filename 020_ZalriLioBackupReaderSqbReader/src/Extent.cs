namespace ZalriLio.BackupReader.SqbReader
{
    /// <summary>
    /// One stripe of a backup file: where it lies in the file (mapped) and which bytes of the
    /// device's uncompressed stream it holds (exposed). A start or length of -1 is not known yet.
    /// </summary>
    sealed internal class Extent
    {
        public long exposedStart;
        public int exposedLength;
        public readonly long mappedStart;
        public readonly int mappedLength;
        public readonly int deviceNumber;
        public int globalExtentIndex;
        public int deviceExtentIndex;

        public Extent(long exposedStart, long mappedStart, int exposedLength, int mappedLength, int deviceNumber)
        {
            this.exposedStart = exposedStart;
            this.mappedStart = mappedStart;
            this.exposedLength = exposedLength;
            this.mappedLength = mappedLength;
            this.deviceNumber = deviceNumber;
        }

        /// <summary>
        /// True once the extent has been read, so its place in the exposed stream is known.
        /// </summary>
        public bool Mapped
        {
            get { return exposedStart >= 0 && exposedLength >= 0; }
        }

        public bool IsContained(long position)
        {
            return Mapped && position >= exposedStart && position < exposedStart + exposedLength;
        }
    }
}
