using System.Runtime.InteropServices;
using System.Text;

namespace ZalriLio.LogRescue.Engine.MTF;

/// <summary>
/// A fixed 22-byte header whose fields are packed with no gaps; the offsets have to match the bytes
/// on tape.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
internal struct StreamHeader
{
	internal const int STREAM_HEADER_SIZE = 22;

	// File system and media formatter stream IDs known to provided dblib tools.
	internal enum StreamIDs
	{
		/*
		**	Invalid ID that must never be scribed to MT_DF
		*/
		INVALID_ID = 0,

		/*
		**	File system tapes IDs:
		*/
		STANDARD_DATA = 1398030670,
		/// <summary>
		/// Each ID is a four-byte tag read as a little-endian int and compared to StreamID exactly,
		/// so these values must not change.
		/// </summary>
		NT_SECURITY_DATA = 1312899916,
		NTFS_EA_DATA = 1314145601,
		HPFS_SECURITY_DATA = 1329677132,
		HPFS_EA_DATA = 1328694593,
		MBC_LMO_SET_MAP_DATA = 1414745424,
		MBC_LMO_FDD_DATA = 1413891140,
		MBC_SLO_SET_MAP_DATA = 1296126002,
		MBC_SLO_FDD_DATA = 1178879026,
		PATH_NAME_STREAM = 1347305805,
		FILE_NAME_STREAM = 1179533645,
		MAC_RESOURCE_STREAM = 1297240899,
		NOVELL_286_TRUSTEE_STREAM = 1311914038,
		NOVELL_386_TRUSTEE_STREAM = 1311979574,
		CRC_STREAM = 1396920899,
		NTFS_ALT_DATA = 1094992212,
		STRM_PAD = 1397768516,
		STANDARD_CHECKSUM = 1297437507,
		MAC_PRIVELEGE_STREAM = 1297109590,
		MAC_INFO_STREAM = 1296649798,
		CORRUPT_STREAM = 1129467988,
		WIN95_REGISTRY_STREAM = 1195725379,
		NOVELL_SMS_DATA_STREAM = 1397576516,
		ALIGNMENT_PAD_STREAM = 1095778628,
		RAID_STREAM = 1380010308,

		/*
		**	RDBMS tape IDs:
		*/
		SQL_CONFIG_STREAM = 1297171273,
		/// <summary>
		/// These four SQL IDs mark the config, data, log and sequence streams inside a backup.
		/// </summary>
		SQL_DATA_STREAM = 1297171521,
		SQL_LOG_STREAM = 1297175628,
		SQL_SEQUENCE_STREAM = 1297173587,

		/*
		**	Streams used for system alignment:
		*/
		MBC_PAD_STREAM = 1330922320,

		/*
		**	Message queuing streams
		*/
		MQCI = 1229148493,
		MQDA = 1094996301,
		MQTL = 1280594253,
		SPAD = 1145131091,
		APAD = 1145131073,
		MQSS = 1397969229
	}
	// File system tape attributes
	internal enum StreamFileAttributes
	{
		STREAM_MODIFIED_BY_READ = 0x00000001, //		** Obtain before reading the file
		STREAM_CONTAINS_SECURITY_ = 0x00000002, //		** NT/MAC/OS2 Security attributes
		STREAM_IS_NON_PORTABLE = 0x00000004, //		** Non-portable stream
		STREAM_IS_SPARSE = 0x00000008,
		//		** Stream can be sparse.
	}
	// Stream format definitions.  Used as a bitmask directive in STREAM_HEADERs
	internal enum StreamMediaFormatAttributes
	{
		/// <summary>
		/// These values are bit flags that can be combined in MediaFormatAttributes, so test them
		/// with a bitwise AND rather than equality.
		/// </summary>
		STREAM_CONTINUE = 0x00000001,
		STREAM_VARIABLE = 0x00000002,
		STREAM_VAR_END = 0x00000004,

		/*
			** Indicate compression or encryption to //
			** the media format routine.  Bits 3 and //
			** 4 are tape bootable format specific   */
		STREAM_ENCRYPTED = 0x00000008,
		STREAM_COMPRESSED = 0x00000010,

		STREAM_CHECKSUMED = 0x00000020,
		STREAM_EMBEDDED_LENGTH = 0x00000040,

		/*
		** The following bits control representation of
		** variable data within the MT_DF.		 */
		STREAM_VAR_PAD = 0x00000080
	}
	/// <summary>
	/// This is read as a signed int, so a tag whose top bit is set comes out negative, and the enum
	/// values are matched the same way.
	/// </summary>
	[FieldOffset(0)] internal int StreamID;
	[FieldOffset(4)] internal ushort FileSystemAttributes;
	[FieldOffset(6)] internal ushort MediaFormatAttributes;
	/// <summary>
	/// This is the length of the stream data that follows this header, which is not counted in the
	/// length.
	/// </summary>
	[FieldOffset(8)] internal long Length;
	[FieldOffset(16)] internal ushort DataEncryptionAlgorithm;
	[FieldOffset(18)] internal ushort DataCompressionAlgorithm;
	[FieldOffset(20)] internal ushort HeaderChecksum;

	// ************************************************************
	// Debug helper to display common information
	// ************************************************************
	[System.Diagnostics.Conditional("DEBUG")] internal void DebugPrintSummaryInformation()
	{
        System.Text.StringBuilder buf = new StringBuilder();
		buf.Append("Stream Header[\n");
        // Casting to StreamIDs prints the name when the ID is known and the plain number
        // otherwise.
        buf.AppendFormat("  Stream ID    = {0}\n", (StreamIDs)StreamID);
        buf.AppendFormat("  Length       = {0}\n", Length);
        buf.Append("]\n");
        LogEngine.DebugLog(buf.ToString());
	}
}
