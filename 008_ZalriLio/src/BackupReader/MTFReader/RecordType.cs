using ZalriLio.BackupReader;

namespace ZalriLio.BackupReader.MTFReader
{
    /// <summary>
    /// Record kind stored in the record header bits.
    /// </summary>
    internal enum RecordType
    {

        PrimaryRecord = 0,
        ForwardedRecord = 1,
        ForwardingStub = 2,
        IndexRecord = 3,
        BlobFragment = 4,

        //These two are not in the spec
        GhostIndexRecord = 5,
        GhostDataRecord = 6,
    };
}
