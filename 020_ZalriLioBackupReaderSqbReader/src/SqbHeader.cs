/*
 * Exposes the read-only backup metadata that a parsed header offers to outside code: times, Lsn
 * strings, server, database, backup type, size and group position.
 */
using System;

namespace ZalriLio.BackupReader.SqbReader
{
    public interface SqbHeader
    {
        Double BackupEnd { get; }
        Double BackupStart { get; }
        String FirstLsn { get; }
        String CheckpointLsn { get; }
        String LastLsn { get; }
        String Server { get; }
        String Database { get; }
        Byte BackupType { get; }
        Int64 Size { get; }
        Byte GroupCount { get; }
        Byte GroupIndex { get; }
    }
}
