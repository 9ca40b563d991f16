/*
 * Manages an archive file together with a scratch file of the same name with a .data extension,
 * which holds the uncompressed payload while the archive is open. OpenArchive parses the header
 * and entry records, then decodes the payload after them into the scratch file, where ExtractEntry
 * reads each entry by offset. FinishArchive rewrites a writable archive as header and records from
 * m_CompressedHeaderToCloseList followed by the scratch data, compressed by the chosen style, then
 * closes both streams and deletes the scratch file. Calls go open or create, then use, then finish
 * or dispose.
 */
using System;
using System.IO;
using ZalriLio.CompressResources.Engine;

partial class CompressedArchive : IDisposable, System.Collections.IEnumerable
{
	String m_CompressedFilename = null;
	String m_DataFilename       = null;

	FileStream m_CompressedStream   = null;
	FileStream m_DataStream         = null;

	/// <summary>
	/// Set by CreateArchive and OpenArchive and cleared by FinishArchive, so it is true while an
	/// archive is open and finishing runs only once even though Dispose calls FinishArchive again.
	/// </summary>
	Boolean m_bClosed               = false;
	Boolean m_bOpenedForWriting     = false;

	long m_lOriginalTotalSize = 0;
	
	COMPRESSION_STYLE m_enCompressionStyle = 0;

	/// <summary>
	/// The header starts with m_iHeaderLoVersion as a UInt16 and then m_iHeaderHiVersion as an
	/// Int16; ReadHeader rejects any file whose values differ.
	/// </summary>
	readonly int m_iHeaderHiVersion = ( int ) 1;
	readonly uint m_iHeaderLoVersion = ( uint ) 60636;

	/// <summary>
	/// Read from and written back to the header unchanged; a newly created archive writes zeros.
	/// </summary>
	UInt32 m_HeaderVersionHi = 0;
	UInt32 m_HeaderVersionLo = 0;

	/// <summary>
	/// Entries parsed on open, and the list that enumeration walks; WriteHeader uses
	/// m_CompressedHeaderToCloseList instead.
	/// </summary>
	System.Collections.Generic.List<ArchiveEntry> m_CompressedHeaderList = null;
	System.Collections.Generic.List<ArchiveEntry> m_CompressedHeaderToCloseList = null;
	System.Collections.Generic.Dictionary<String, System.Collections.Generic.List<ArchiveEntry>> m_PathComponents =
																null;

	#region Constructor/Destructor

	/// <summary>
	/// Read access is rejected before any file is touched. FileMode.CreateNew makes this throw if
	/// the archive already exists, while the scratch file is created or truncated.
	/// </summary>
	public Boolean CreateArchive( String compressedFilename, FileAccess fileAccess, COMPRESSION_STYLE compressionStyle )
	{
		Boolean bSuccessful = true;

		if ( fileAccess == FileAccess.Read )
		{
			throw new ApplicationException( "Cannot create with read only" );
		}

		// Store the name of the file.
		m_CompressedFilename = compressedFilename;
		// For "pkg.bin" this gives "pkg.data" in the same folder.
		m_DataFilename = Path.ChangeExtension( m_CompressedFilename, ".data" );

		// Open the file.
		m_CompressedStream = new FileStream( m_CompressedFilename, FileMode.CreateNew, FileAccess.ReadWrite );
		m_bOpenedForWriting = true;
		m_DataStream = new FileStream( m_DataFilename, FileMode.Create, FileAccess.ReadWrite );

		ResetDataStructures();

		m_enCompressionStyle = compressionStyle;

		m_bClosed = true;

		return bSuccessful;
	}

	/// <summary>
	/// The scratch file is recreated empty in every mode, including read-only, because the payload
	/// is decoded into it. m_bClosed is set even when ReadHeader fails, so FinishArchive or Dispose
	/// still closes both streams and deletes the scratch file.
	/// </summary>
	public Boolean OpenArchive ( String compressedFilename, FileAccess fileAccess )
	{
		Boolean bSuccessful = true;

		// Store the name of the file.
		m_CompressedFilename = compressedFilename;
		m_DataFilename = Path.ChangeExtension( m_CompressedFilename, ".data" );

		// Open the file.
		m_bOpenedForWriting = false;
		if ( fileAccess == FileAccess.Read )
		{
			m_CompressedStream = new FileStream( m_CompressedFilename, FileMode.Open, FileAccess.Read, FileShare.None, 4096, FileOptions.SequentialScan );
		}
		else
		{
			// Create a FileStream for the file.
			m_CompressedStream = new FileStream( 
				m_CompressedFilename, FileMode.OpenOrCreate, FileAccess.ReadWrite );
			m_bOpenedForWriting = true;
		}

		m_DataStream = new FileStream( m_DataFilename, FileMode.Create, FileAccess.ReadWrite );

		bSuccessful = ReadHeader();

		m_bClosed = true;

		return bSuccessful;
	}

	/// <summary>
	/// Returns true only when a writable archive was rewritten; a read-only archive is just closed,
	/// its scratch file deleted, and false returned.
	/// </summary>
	public Boolean FinishArchive()
	{
		Boolean bSuccessful = false;

		if ( m_bClosed )
		{
			if ( m_bOpenedForWriting)
			{
				// Truncating first means the new header and payload fully replace the old contents
				// rather than overlaying them.
				m_CompressedStream.SetLength( 0 );

				if ( WriteHeader() == true )
				{
					switch ( m_enCompressionStyle )
					{
						case COMPRESSION_STYLE.LZMA_7Zip:
						{
							CopyToCompressed7Zip();
							break;
						}

						case COMPRESSION_STYLE.Native:
						{
							// Disposing the GZipStream flushes its final block and also closes
							// m_CompressedStream, so the later Close on it has nothing left to do.
							using ( System.IO.Compression.GZipStream GZOut = new System.IO.Compression.GZipStream( m_CompressedStream, System.IO.Compression.CompressionMode.Compress ) )
							{
								m_DataStream.Position = 0;

								Copy( m_DataStream, GZOut );
							}

							break;
						}

						case COMPRESSION_STYLE.None:
						{
							m_DataStream.Position = 0;

							Copy( m_DataStream, m_CompressedStream );

							break;
						}
					}

					bSuccessful = true;
				}
			}

			m_DataStream.Close();
			m_CompressedStream.Close();

			try
			{
				// Only IOException is ignored here; other failures of Delete still propagate.
				File.Delete( m_DataFilename );
			}
			catch ( IOException )
			{
				// Do nothing. Sometimes not too important
				// to know at this stage that the delete has
				// failed.
			}

			m_bClosed = false;
		}

		return bSuccessful;
	}

	/// <summary>
	/// Output is the encoder's 5-byte property block, the uncompressed length as 8 little-endian
	/// bytes, then the LZMA data. The settings are a 16 MiB dictionary (1 &lt;&lt; 24), pb 2, lc 3,
	/// lp 0, 128 fast bytes, the bt4 match finder and no end marker. The full compressed result is
	/// held in a MemoryStream before being copied to the archive.
	/// </summary>
	void CopyToCompressed7Zip()
	{
		Int32 dictionary = 1 << 24;
		Int32 posStateBits = 2;
		Int32 litContextBits = 3; // for normal files
		Int32 litPosBits = 0;
		Int32 algorithm = 2;
		Int32 numFastBytes = 128;

		Boolean EOS = false;

		String mf = "bt4";

		SevenZip.CoderPropID[] propIDs = 
			{
				SevenZip.CoderPropID.DictionarySize,
				SevenZip.CoderPropID.PosStateBits,
				SevenZip.CoderPropID.LitContextBits,
				SevenZip.CoderPropID.LitPosBits,
				SevenZip.CoderPropID.Algorithm,
				SevenZip.CoderPropID.NumFastBytes,
				SevenZip.CoderPropID.MatchFinder,
				SevenZip.CoderPropID.EndMarker
			};
		
		object[] properties = 
			{
				(Int32)(dictionary),
				(Int32)(posStateBits),
				(Int32)(litContextBits),
				(Int32)(litPosBits),
				(Int32)(algorithm),
				(Int32)(numFastBytes),
				mf,
				EOS
			};

		MemoryStream mhs = new MemoryStream();

		SevenZip.Compression.LZMA.Encoder encoder = new SevenZip.Compression.LZMA.Encoder();
		encoder.SetCoderProperties( propIDs, properties );

		encoder.WriteCoderProperties( mhs );

		long fileSize;
		// Without an end marker the decoder relies on the stored length to know where to stop, so
		// the real size is recorded.
		if ( EOS )
		{
			fileSize = -1;
		}
		else
		{
			fileSize = m_DataStream.Length;
		}

		for ( int i = 0; i < 8; i++ )
		{
			// Little-endian: a length of 0x0102 is written as 02 01 followed by six zero bytes.
			mhs.WriteByte( (Byte)( fileSize >> ( 8 * i ) ) );
		}

		m_DataStream.Position = 0;

		encoder.Code( m_DataStream, mhs, -1, -1, null );

		mhs.Position = 0;

		Copy( mhs, m_CompressedStream );
	}

	/// <summary>
	/// Reads back what CopyToCompressed7Zip wrote, starting just after the header; everything left
	/// in the archive is treated as compressed input, and output goes to the scratch stream.
	/// </summary>
	void DecodeFrom7Zip()
	{
		byte[] properties = new byte[5];

		if ( m_CompressedStream.Read( properties, 0, 5 ) != 5 )
		{
			throw ( new Exception( "input .lzma is too short" ) );
		}

		SevenZip.Compression.LZMA.Decoder decoder = new SevenZip.Compression.LZMA.Decoder();
		decoder.SetDecoderProperties( properties );

		long outSize = 0;
		int v;
		for ( int i = 0; i < 8; i++ )
		{
			v = m_CompressedStream.ReadByte();
			if ( v < 0 )
			{
				throw (new Exception( "Can't Read 1" ) );
			}

			// Rebuilds the little-endian length one byte at a time; the byte cast keeps each value
			// within 0 to 255 before shifting.
			outSize |= ( ( long )(byte)v) << ( 8 * i );
		}
		
		long compressedSize = m_CompressedStream.Length - m_CompressedStream.Position;
		decoder.Code( m_CompressedStream, m_DataStream, compressedSize, outSize, null );
	}

	static void Copy( Stream sInput, Stream sOutput )
	{
		byte [] _data = new byte [4096];
		int _iNumberOfBytes;

		// Iterate until the Stream is exhausted and end-of-file
		// is returned from the read.
		while ( ( _iNumberOfBytes = sInput.Read( _data, 0, _data.Length ) ) != 0 )
		{
			sOutput.Write( _data, 0, _iNumberOfBytes );
		}
	}

	/// <summary>
	/// Header fields in order are UInt16 low version, Int16 high version, Int16 entry count, UInt32
	/// compression style, two UInt32 header version values, then the entry records. Returns false
	/// without decoding anything when either version value differs.
	/// </summary>
	Boolean ReadHeader()
	{
		Boolean bSucessful = false;

		ResetDataStructures();

		Int32 BufferSize = 0x100000;

		Byte[] buffer = new Byte[BufferSize];
		// Only the first 1 MiB of the archive is read, so the header and all entry records must
		// fit inside it.
		m_CompressedStream.Read( buffer, 0, BufferSize );

		MemoryStream MemStream = new MemoryStream( buffer );
		BinaryReader reader = new BinaryReader( MemStream );

		// Read the version header.
		if ( reader.ReadUInt16 () == m_iHeaderLoVersion )
		{
			int iHeaderHiVersionRead = reader.ReadInt16 ();

			if ( iHeaderHiVersionRead == m_iHeaderHiVersion )
			{
				Int32 iCompressedHeaderCount = reader.ReadInt16();

				m_enCompressionStyle = ( COMPRESSION_STYLE )reader.ReadUInt32 ();

				m_HeaderVersionHi = reader.ReadUInt32 ();
				m_HeaderVersionLo = reader.ReadUInt32 ();

				for ( int i = 0; i < iCompressedHeaderCount; i++ )
				{
					ArchiveEntry hdr = ArchiveEntry.ReadFrom( reader );

					AddToCompressedHeaderList( hdr );
				}

				// The buffer was filled from position 0, so the MemoryStream position equals the
				// archive offset where the payload starts; decoding begins there rather than at
				// the end of the 1 MiB read.
				m_CompressedStream.Position = MemStream.Position;

				switch ( m_enCompressionStyle )
				{
					case COMPRESSION_STYLE.LZMA_7Zip:
					{
						DecodeFrom7Zip();
						break;
					}
		
					case COMPRESSION_STYLE.Native:
					{
						using ( System.IO.Compression.GZipStream GZOut = new System.IO.Compression.GZipStream( m_CompressedStream, System.IO.Compression.CompressionMode.Decompress, true ) )
						{
							Copy( GZOut, m_DataStream );
						}
						break;
					}

					case COMPRESSION_STYLE.None:
					{
						Copy( m_CompressedStream, m_DataStream );
						break;
					}
				}

				m_lOriginalTotalSize = m_DataStream.Length;

				bSucessful = true;
			}
		}

		return bSucessful;
	}

	void ResetDataStructures ()
	{
		m_CompressedHeaderList = new System.Collections.Generic.List<ArchiveEntry>();
		m_CompressedHeaderToCloseList = new System.Collections.Generic.List<ArchiveEntry>();
		m_PathComponents = new System.Collections.Generic.Dictionary<String, System.Collections.Generic.List<ArchiveEntry>>();
	}

	/// <summary>
	/// Writes the same fields ReadHeader expects, with the entry count taken from
	/// m_CompressedHeaderToCloseList and cast to Int16.
	/// </summary>
	Boolean WriteHeader()
	{
		Boolean bSuccessful = false;
		
		// The writer is left undisposed; disposing it would close m_CompressedStream before
		// FinishArchive appends the payload.
		BinaryWriter writer = new BinaryWriter( m_CompressedStream );
		writer.Seek( 0, SeekOrigin.Begin );

		// Write the header version.
		writer.Write( (UInt16)m_iHeaderLoVersion );
		writer.Write( (Int16)m_iHeaderHiVersion );
		writer.Write( (Int16)m_CompressedHeaderToCloseList.Count );

		writer.Write( (UInt32)m_enCompressionStyle );

		writer.Write( m_HeaderVersionHi );
		writer.Write( m_HeaderVersionLo );

		// Write out each header.
		foreach ( ArchiveEntry header in m_CompressedHeaderToCloseList )
		{
			header.WriteTo( writer );
		}

		bSuccessful = true;

		return bSuccessful;
	}

	#endregion

	#region Extraction related calls.

	/// <summary>
	/// Resolves the target under directory, or under the current directory when directory is null
	/// or empty, and refuses any path that leaves it. With base C:\out\ and stored directory ..\x,
	/// the file resolves to C:\x\name, fails the prefix test and throws. The trailing separator
	/// keeps a sibling such as C:\out2 from passing.
	/// </summary>
	internal void ExtractEntry ( ArchiveEntry header, String directory )
	{
		// Build the path based on the header information.
		String sPath = header.GetDirectory();

		// A leading backslash would make Path.Combine treat the entry directory as rooted and drop
		// the base.
		if ( sPath.Length > 0 && sPath[0] == '\\' )
		{
			sPath = sPath.Substring( 1 );
		}

		String baseDirectory = Path.GetFullPath( String.IsNullOrEmpty( directory ) ? "." : directory );
		if ( !baseDirectory.EndsWith( Path.DirectorySeparatorChar.ToString() ) )
		{
			baseDirectory += Path.DirectorySeparatorChar;
		}

		String outputDirectory = Path.GetFullPath( Path.Combine( baseDirectory, sPath ) );
		String outputFile = Path.GetFullPath( Path.Combine ( outputDirectory, header.GetFileName() ) );

		if ( !outputFile.StartsWith( baseDirectory, StringComparison.OrdinalIgnoreCase ) )
		{
			throw new ApplicationException( "Archive entry path lies outside the extraction directory" );
		}

		Directory.CreateDirectory ( outputDirectory );
		
		// Reads from the decoded scratch stream, not the archive file, so this only works after
		// OpenArchive has decoded the payload.
		header.ExtractTo( outputFile, m_DataStream );
	}

	#endregion

	#region Dispose ()

	public void Dispose()
	{
		Dispose(true);
        GC.SuppressFinalize ( this );
    }

	/// <summary>
	/// FinishArchive runs first so a writable archive is written out before its streams are closed;
	/// when nothing was opened, the flag check and the null checks leave nothing to do.
	/// </summary>
	void Dispose ( Boolean bDisposing )
	{
		if ( bDisposing == true )
		{
			FinishArchive();

			if ( m_CompressedStream != null )
			{
				m_CompressedStream.Close();
			}
			if ( m_DataStream != null )
			{
				m_DataStream.Close();
			}
		}
	}

	#endregion Dispose()

	#region IEnumerator, IEnumerable

	public System.Collections.IEnumerator GetEnumerator()
	{
		System.Collections.IEnumerator _enum = m_CompressedHeaderList.GetEnumerator ();
		return ( System.Collections.IEnumerator )_enum;
	}

	#endregion IEnumerator, IEnumerable
}
