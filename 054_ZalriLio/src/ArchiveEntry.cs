/*
 * Describes one file stored in an archive and converts it to and from its binary entry record.
 * FromFile builds an entry from a file on disk. WriteTo writes the record field by field and
 * ReadFrom parses the fields in the same order. ExtractTo copies the entry's bytes out of an
 * already decompressed data stream into a file. Version numbers and the content hash are stored
 * only for names ending in .exe or .dll, so writer and reader must agree on IsAssemblyFile or the
 * following fields shift.
 */
using System;
using System.IO;

partial class ArchiveEntry
{
    /// <summary>
    /// Every record begins with this 16-bit value; ReadFrom returns null instead of parsing when
    /// the first two bytes differ.
    /// </summary>
    const UInt16 HEADER_ID_MARKER = 0xecdc;

	Int32	uncompressedSize;
	Int32	compressedSize;

    /// <summary>
    /// Byte position of this entry's data within the decompressed data stream; ExtractTo seeks here
    /// before reading compressedSize bytes.
    /// </summary>
    Int64   streamOffset;
	
	String	directory,
			filename;

    Int32   fileVersionMajor,
            fileVersionMinor,
            fileVersionRevision,
            fileVersionBuild;

    /// <summary>
    /// Set through SetDescription; FromFile stores the Base64 MD5 text from FileVersionReader here,
    /// and IsSameAs compares it.
    /// </summary>
    String  fileHash;

	#region Construction

    /// <summary>
    /// Record layout is marker, stored size, flags, original size as UInt32, the combined path as a
    /// length-prefixed string, and the stream offset. For .exe and .dll it then adds four version
    /// Int32s (major, minor, build, revision) and the hash string. Always returns true; write
    /// failures surface as exceptions.
    /// </summary>
    internal Boolean WriteTo(BinaryWriter writer)
    {
        writer.Write(HEADER_ID_MARKER);

        writer.Write(compressedSize);

        writer.Write((UInt32)flags);

        writer.Write((UInt32)uncompressedSize);

        // Directory and name are joined into one string here and split again by ReadFrom, so the
        // reader rebuilds both fields from a single value.
        string dir = Path.Combine(directory, filename);
        writer.Write(dir);

        writer.Write(streamOffset);

        if (IsAssemblyFile == true)
        {
            writer.Write(fileVersionMajor);
            writer.Write(fileVersionMinor);
            writer.Write(fileVersionBuild);
            writer.Write(fileVersionRevision);
            writer.Write(fileHash);
        }

        return (true);
    }

    /// <summary>
    /// Mirrors WriteTo field for field. Returns null when the marker does not match or on any
    /// IOException, which includes the EndOfStreamException raised by a record cut short.
    /// </summary>
    internal static ArchiveEntry ReadFrom(BinaryReader stream)
    {
        ArchiveEntry header = null;

        try
        {
            UInt16 idHeaderField = stream.ReadUInt16();

            if (idHeaderField == HEADER_ID_MARKER)
            {
                header = new ArchiveEntry();

                header.compressedSize = stream.ReadInt32();

                header.flags = (EntryFlags)stream.ReadUInt32();

                header.uncompressedSize = stream.ReadInt32();

                string path = stream.ReadString();
                header.directory = Path.GetDirectoryName(path);
                header.filename = Path.GetFileName(path);

                header.streamOffset = stream.ReadInt64();

                // IsAssemblyFile depends on the filename just read, so the path must be parsed
                // before deciding whether version fields follow.
                if (header.IsAssemblyFile == true)
                {
                    header.fileVersionMajor = stream.ReadInt32();
                    header.fileVersionMinor = stream.ReadInt32();
                    header.fileVersionBuild = stream.ReadInt32();
                    header.fileVersionRevision = stream.ReadInt32();
                    header.SetDescription(stream.ReadString());
                }
            }
        }
        catch (System.IO.IOException)
        {
            // Failure to read the header details should return null as the
            // header.
            header = null;
        }


        return (header);
    }

    /// <summary>
    /// Returns true only for .exe or .dll entries whose name, stored size, all four version parts
    /// and hash equal those of dh; entries of any other type never count as the same.
    /// </summary>
    internal Boolean IsSameAs( ArchiveEntry dh)
    {
        Boolean ret = false;

        if (dh.GetFileName() == GetFileName())
        {
            if (IsAssemblyFile == true)
            {
                if (dh.GetStoredSize() == GetStoredSize())
                {
                    if (dh.GetVersionMajor() == GetVersionMajor())
                    {
                        if (dh.GetVersionMinor() == GetVersionMinor())
                        {
                            if (dh.GetVersionBuild() == GetVersionBuild())
                            {
                                if (dh.GetVersionRevision() == GetVersionRevision())
                                {
                                    if (dh.GetDescription() == GetDescription())
                                    {
                                        ret = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// Compares the lower-cased extension, so "Setup.EXE" gives ".exe" and counts, while
    /// "notes.txt" does not.
    /// </summary>
    Boolean IsAssemblyFile
    {
        get
        {
            String ext = Path.GetExtension(GetFileName()).ToLower();

            return (ext == ".exe" || ext == ".dll");
        }
    }

    /// <summary>
    /// subPath is kept as the entry's directory as given. Both size fields start as the on-disk
    /// length cast to Int32, and for .exe and .dll files the version parts and MD5 hash are read as
    /// well.
    /// </summary>
    internal static ArchiveEntry FromFile(String filePathName, String subPath)
    {
        ArchiveEntry entry = new ArchiveEntry();

        entry.filename = Path.GetFileName(filePathName);
        entry.directory = subPath;

        using (FileStream reader = new FileStream(filePathName, FileMode.Open, FileAccess.Read))
        {
            entry.compressedSize = entry.uncompressedSize = (Int32)reader.Length;
            reader.Close();
        }

        if (entry.IsAssemblyFile == true)
        {
            FileVersionReader versionReader = FileVersionReader.Read(filePathName);
            entry.fileVersionMajor = versionReader.GetFileMajor();
            entry.fileVersionMinor = versionReader.GetFileMinor();
            entry.SetVersionRevision(versionReader.GetFileBuild());
            entry.SetVersionBuild(versionReader.GetFileRevision());
            entry.SetDescription(versionReader.GetFileHash());
        }

        return entry;
    }

    #endregion Construction

    #region Extraction

    /// <summary>
    /// outputDirectory is the full path of the file to create, and nothing is written if that file
    /// already exists. Data goes first to a sibling file with a ".~1" suffix and is renamed into
    /// place only after the write finishes, so the final name never holds partial output.
    /// </summary>
    internal void ExtractTo( string outputDirectory, FileStream inSource)
    {
        if (File.Exists(outputDirectory) == true)
        {
            return;
        }

        inSource.Seek(streamOffset, SeekOrigin.Begin);

        string tempName = outputDirectory + ".~1";

        using (FileStream outStream = new FileStream(tempName, FileMode.Create, FileAccess.Write))
        {
            // The whole entry is held in one buffer of compressedSize bytes; for entries made by
            // FromFile this equals the original length.
            byte[] data = new byte[compressedSize];

            inSource.Read(data, 0, data.Length);
            outStream.Write(data, 0, data.Length);
            outStream.Close();
        }

        File.Move(tempName, outputDirectory);
    }

    /// <summary>
    /// Only the offset is taken; sizes, path and version fields of source are left as they were.
    /// </summary>
    internal void CopyDataOffset( ArchiveEntry source )
    {
        streamOffset = source.streamOffset;
    }

    #endregion Extraction

    #region IO Utilities

    /// <summary>
    /// Copies in 16 KiB chunks from the input's current position until Read returns 0.
    /// </summary>
    static void Copy( Stream sInput, Stream sOutput )
	{
		byte [] _data = new byte [16 * 1024];
		int _iNumberOfBytes;

		// Iterate until the Stream is exhausted and end-of-file
		// is returned from the read.
		while ( ( _iNumberOfBytes = sInput.Read( _data, 0, _data.Length ) ) != 0 )
		{
			sOutput.Write( _data, 0, _iNumberOfBytes );
		}
	}

	#endregion

    #region Property accessor functions

    internal EntryFlags GetFlags()
    {
        return (flags);
    }

    internal void SetFlags(EntryFlags value)
    {
        flags = value;
    }

    internal Int32 GetStoredSize()
    {
        return (compressedSize);
    }

    internal void SetStoredSize(Int32 value)
    {
        compressedSize = value;
    }

    internal Int32 GetOriginalSize()
    {
        return (uncompressedSize);
    }

    internal Int32 GetVersionMajor()
    {
        return (fileVersionMajor);
    }

    internal void SetVersionMajor(Int32 value)
    {
        fileVersionMajor = value;
    }

    internal Int32 GetVersionMinor()
    {
        return (fileVersionMinor);
    }

    internal void SetVersionMinor(Int32 value)
    {
        fileVersionMinor = value;
    }

    internal Int32 GetVersionBuild()
    {
        return (fileVersionBuild);
    }

    internal void SetVersionBuild(Int32 value)
    {
        fileVersionBuild = value;
    }

    internal Int32 GetVersionRevision()
    {
        return (fileVersionRevision);
    }

    internal void SetVersionRevision(Int32 value)
    {
        fileVersionRevision = value;
    }

    public String GetDirectory()
    {
        return (directory);
    }

    public void SetDirectory(String value)
    {
        directory = value;
    }

    public String GetFileName()
    {
        return (filename);
    }

    public void SetFileName(String value)
    {
        filename = value;
    }

    public String GetDescription()
    {
        return (fileHash);
    }

    public void SetDescription(String value)
    {
        fileHash = value;
    }

    #endregion Property accessor functions
}
