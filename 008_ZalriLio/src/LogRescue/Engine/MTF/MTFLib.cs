using System;
using System.Runtime.InteropServices;

namespace MTFLib
{
    /// <summary>
    /// MTF_DB_HDR, the 52-byte header that starts every descriptor block of a Microsoft Tape
    /// Format file (MTF 1.00a). Only the fields the reader uses are named; the offsets are the
    /// specification's.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 52)]
    internal struct CommonBlockHeader
    {
        /// <summary>
        /// Four-byte ASCII tag, read as a little-endian uint ("TAPE" is 0x45504154).
        /// </summary>
        internal enum DBLKTypes : uint
        {
            MTF_TAPE = 0x45504154,
            MTF_SSET = 0x54455353,
            MTF_VOLB = 0x424C4F56,
            MTF_ESET = 0x54455345,
            MTF_SFMB = 0x424D4653,
            MTF_MSCI = 0x4943534D,
            MTF_MQSS = 0x5353514D,
            MTF_MSDA = 0x4144534D,
            MTF_MSTL = 0x4C54534D,
            MTF_MSLS = 0x534C534D,
            MTF_PH6S = 0x53364850
        }

        [FieldOffset(0)] internal uint DBLKType;
        /// <summary>
        /// From the start of this block to its first stream header.
        /// </summary>
        [FieldOffset(8)] internal ushort FirstEventOffset;
    }
}

namespace ZalriLio.LogRescue.Engine.MTF
{
    using MTFLib;

    /// C語言: MTF_TAPE
    [StructLayout(LayoutKind.Explicit)]
    internal struct DescriptorBlockTAPE
    {
        [FieldOffset(0)] internal CommonBlockHeader CommonBlockHeader;
        /// <summary>
        /// In 512-byte units; MTFFile multiplies it out.
        /// </summary>
        [FieldOffset(64)] internal ushort SoftFilemarkBlockSize;
    }

    /// C語言: MTF_SSET
    [StructLayout(LayoutKind.Explicit)]
    internal struct DescriptorBlockSSET
    {
        [FieldOffset(0)] internal CommonBlockHeader CommonBlockHeader;
        /// <summary>
        /// Offset is from the start of this block; the name is UTF-16.
        /// </summary>
        [FieldOffset(64)] internal TapeAddress DataSetName;
        /// <summary>
        /// The database's binding GUID, right after the specification's 98 bytes (guess to
        /// review: SQL Server's own extension of the block, not in the MTF text).
        /// </summary>
        [FieldOffset(98)] internal Guid BindingGuid;
    }

    /// C語言: MTF_VOLB
    [StructLayout(LayoutKind.Explicit)]
    internal struct DescriptorBlockVOLB
    {
        [FieldOffset(0)] internal CommonBlockHeader CommonBlockHeader;
    }

    /// C語言: MTF_ESET
    [StructLayout(LayoutKind.Explicit)]
    internal struct DescriptorBlockESET
    {
        [FieldOffset(0)] internal CommonBlockHeader CommonBlockHeader;
    }

    /// SQL Server's configuration-information block (MSCI): the common header, then streams.
    [StructLayout(LayoutKind.Explicit)]
    internal struct DescriptorBlockMSCI
    {
        [FieldOffset(0)] internal CommonBlockHeader CommonBlockHeader;
    }

    /// SQL Server's data block (MSDA): the common header, then the database's extents as streams.
    [StructLayout(LayoutKind.Explicit)]
    internal struct DescriptorBlockMSDA
    {
        [FieldOffset(0)] internal CommonBlockHeader CommonBlockHeader;
    }

    /// SQL Server's trailing block (MSLS): the common header, then the final configuration stream.
    [StructLayout(LayoutKind.Explicit)]
    internal struct DescriptorBlockMSLS
    {
        [FieldOffset(0)] internal CommonBlockHeader CommonBlockHeader;
    }

    /// <summary>
    /// One run of database extents inside an MSDA data stream: where it starts in the backup
    /// stream and how many bytes it holds.
    /// </summary>
    internal struct FullBackupExtent
    {
        internal long Offset;
        internal long Size;
    }
}
