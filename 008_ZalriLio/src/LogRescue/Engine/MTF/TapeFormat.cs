using System;
using System.Linq;
using System.Runtime.InteropServices;
using MTFLib;

namespace ZalriLio.LogRescue.Engine.MTF
{
    /// C語言: union DESCRIPTOR_BLOCK__MQSS
    [StructLayout(LayoutKind.Explicit)]
    internal struct DescriptorBlockMQSS
    {
        /// <summary>
        /// Explicit offsets mirror the on-tape byte layout, so field order and sizes must not
        /// change.
        /// </summary>
        [FieldOffset(0)]
        internal CommonBlockHeader CommonBlockHeader; /*+00..0F*/
    } /* DESCRIPTOR_BLOCK_MQSS_Len(24) */

    /// C語言: struct RAID_INFO
    [StructLayout(LayoutKind.Explicit)]
    internal struct RAIDInfo
    {
        [FieldOffset(0)]
        internal Guid m_FamilyID; // ID of the family of drives that this RAID family belongs to /*+00..0F*/
        [FieldOffset(16)]
        internal uint m_RaidType; // Type of RAID /*+10..13*/
        /// <summary>
        /// Bytes 22 and 23 are padding, so the next field starts at 24.
        /// </summary>
        [FieldOffset(20)]
        internal ushort m_DeviceCount; // Number of devices in this raid family /*+14..15*/
        [FieldOffset(24)]
        internal uint m_SequenceNumber; // This drive's sequence in the RAID family /*+18..1B*/
        [FieldOffset(28)]
        internal uint m_StripingSize; // Striping size of the RAID set /*+1C..1F*/
    } /* RAID_INFO_Len */


    /// C語言: struct SQL_HEADER
    /// <summary>
    /// マイクロソフト SQL サーバのMapを示します。
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    internal struct SQLHeader
    {
        /// <summary>
        /// Four-byte tag identifying the block. The enum values are ASCII tags read as
        /// little-endian uints.
        /// </summary>
        [FieldOffset(0)]
        internal uint Type; /* SQL_HEADER_Off.Type */
        /// <summary>
        /// Size excludes the terminator and end-of-line bytes, so it must not be used as the full
        /// block length.
        /// </summary>
        [FieldOffset(4)]
        internal uint Size; /* Size of data - includes rounding but does not include term or eol */

        internal enum MTFSQLHeaderTypes
        {
            SQL_CONFIG_INFO = 0x4E494353,
            SQL_FILEGROUP_INFO = 0x49474653,
            SQL_FILE_INFO = 0x4E494653
        }
    } /* SQL_INFO_Len */

    /// C語言: struct SQL_FILE_INFO
    /// <summary>
    /// マイクロソフト SQL サーバのファイル情報を表します。
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    internal struct SQLFileInfo
    {
        [FieldOffset(0)]
        internal SQLHeader Header; /*H*/
        /// <summary>
        /// Bit 0 set means additional info follows this structure.
        /// </summary>
        [FieldOffset(8)]
        internal uint m_Flags; /*const unsigned __int32#define SQL_ADDITIONAL_INFO_PRESENT   0x00000001*/
        [FieldOffset(12)]
        internal uint m_FileHeaderSize; /* Size of the physical file header block in bytes */
        [FieldOffset(16)]
        internal uint m_PageSize; /* Size of a page in bytes */
        [FieldOffset(20)]
        internal uint m_FileNumber; /* The file number in the SQL database */
        [FieldOffset(24)]
        internal uint m_BackedUpPageCount; /* Number of pages of data to restore */
        [FieldOffset(28)]
        internal uint m_FileType; /* The type of this file */
        [FieldOffset(32)]
        internal uint m_SourceFileBlockSize; /* Information about the original file. */
        /// <summary>
        /// Two bytes at offset 38 are padding before the 8-byte-aligned file size.
        /// </summary>
        [FieldOffset(36)]
        internal ushort m_GroupID;
        [FieldOffset(40)]
        internal ulong m_FileSize; /* Uncompressed file size from *physical* header (strings added to virtual header do not count) */
        /// <summary>
        /// Tape address fields hold only an offset and size. The text is stored elsewhere in the
        /// block and must be read from there.
        /// </summary>
        [FieldOffset(48)]
        internal TapeAddress m_LogicalName; /* Logical name of the file, e.g. "master.mdf". */
        [FieldOffset(52)]
        internal TapeAddress m_PhysicalName; /*const char* PhysicalName;   Physical name of the file, e.g. "dir1\dir2\master.mdf". */
    } /* char  SQL_FILE_INFO_Len */

} /* ZalriLio.LogRescue.Engine.MTF */
