/*
 * Blob fragment kinds with fixed numeric codes, and a data-size contract for blob structures.
 */
namespace ZalriLio.BackupReader.MTFReader.Blob
{
    enum FragmentType
    {
        SmallRoot = 0,
        LargeRootOrInternal = 1,
        LargeData = 2,
        NullRoot = 3
    }

    interface BlobStructure
    {
        uint DataSize { get; }
    }

}
