namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Why a snapshot file could not be read (InvalidSnapshotFileException.Type).
    /// </summary>
    public enum InvalidSnapshotType
    {
        InvalidFile
    }
}
