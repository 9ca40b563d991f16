/*
 * Reads a file's four version numbers through the Windows version.dll functions and computes a
 * Base64 MD5 of its contents. Read gets the size of the version data, copies it into unmanaged
 * memory and parses the start by hand. BufferVersionDetails and BufferString take three 16-bit
 * fields and a null-terminated UTF-16 key, then Read takes thirteen DWORDs of fixed file
 * information. The numbers come from the 16-bit halves of the file version fields; a file without
 * version data keeps zeros but still gets its hash.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;

sealed class FileVersionReader
{
	/// <summary>
	/// Mirrors the Windows VS_FIXEDFILEINFO layout of thirteen 32-bit fields, filled in order by
	/// Read.
	/// </summary>
	[StructLayout ( LayoutKind.Sequential )]
	struct FixedFileInfo 
	{
		public  uint Signature;
		public  uint StrucVersion;
		public  uint FileVersionMS;
		public  uint FileVersionLS;
		public  uint ProductVersionMS;
		public  uint ProductVersionLS;
		public  uint FileFlagsMask;
		public  uint FileFlags;
		public  uint FileOS;
		public  uint FileType;
		public  uint FileSubtype;
		public  uint FileDateMS;
		public  uint FileDateLS;
	};

	[StructLayout(LayoutKind.Sequential)]
	struct VersionBlock
	{ 
	    public short Length;
	    public short ValueLength;
		public short Type;
		public string Key;
		public FixedFileInfo FixedInfo;
	}

	[StructLayout(LayoutKind.Sequential)]
	struct VersionHeader
	{ 
	    public short Length;
	    public short ValueLength;
		public short Type;
		public string Key;
	}

	// Initalisation
	FileVersionReader()
	{
	}

	#region Class member accessor functions

	public Int32 GetFileMajor()
	{
		return (this.m_Major);
	}

	public Int32 GetFileMinor()
	{
		return (this.m_Minor);
	}

	public Int32 GetFileRevision()
	{
		return (this.m_Revision);
	}

	public Int32 GetFileBuild()
	{
		return (this.m_Build);
	}

	public String GetFileHash()
	{
		return (this.m_FileHash);
	}

	#endregion
	#region Public API

	/// <summary>
	/// The hash is computed before any version lookup. Throws ApplicationException when a size is
	/// reported but the data cannot be read.
	/// </summary>
	public static FileVersionReader Read( string pszFileName )
	{
		FileVersionReader fvi = new FileVersionReader();

		fvi.m_FileHash = FileHash( pszFileName );

        int payloadSize;
		uint size = GetFileVersionInfoSize(pszFileName, out payloadSize);

        // There is file version information available.
		if (size > 0)
		{
            // Freed in the finally block below, including when the exception is thrown.
            IntPtr buffer = Marshal.AllocHGlobal((int)size);

            try
            {
                if (GetFileVersionInfo(pszFileName, 0, (int)size, buffer))
                {
                    VersionBlock vinfo;

                    // Extract block header and bascis payload

                    Int32 offset = 0;
                    VersionHeader header = BufferVersionDetails(ref offset, buffer);
                    vinfo.Length = header.Length;
                    vinfo.ValueLength = header.ValueLength;
                    vinfo.Type = header.Type;
                    vinfo.Key = header.Key;

                    // Each DWORD is read at the running offset left by BufferVersionDetails, which
                    // is already on a 4-byte boundary.
                    vinfo.FixedInfo.Signature = (uint)Marshal.ReadInt32(buffer, offset);
                    offset += sizeof(UInt32);
                    vinfo.FixedInfo.StrucVersion = (uint)Marshal.ReadInt32(buffer, offset);
                    offset += sizeof(UInt32);
                    vinfo.FixedInfo.FileVersionMS = (uint)Marshal.ReadInt32(buffer, offset);
                    offset += sizeof(UInt32);
                    vinfo.FixedInfo.FileVersionLS = (uint)Marshal.ReadInt32(buffer, offset);
                    offset += sizeof(UInt32);
                    vinfo.FixedInfo.ProductVersionMS = (uint)Marshal.ReadInt32(buffer, offset);
                    offset += sizeof(UInt32);
                    vinfo.FixedInfo.ProductVersionLS = (uint)Marshal.ReadInt32(buffer, offset);
                    offset += sizeof(UInt32);
                    vinfo.FixedInfo.FileFlagsMask = (uint)Marshal.ReadInt32(buffer, offset);
                    offset += sizeof(UInt32);
                    vinfo.FixedInfo.FileFlags = (uint)Marshal.ReadInt32(buffer, offset);
                    offset += sizeof(UInt32);
                    vinfo.FixedInfo.FileOS = (uint)Marshal.ReadInt32(buffer, offset);
                    offset += sizeof(UInt32);
                    vinfo.FixedInfo.FileType = (uint)Marshal.ReadInt32(buffer, offset);
                    offset += sizeof(UInt32);
                    vinfo.FixedInfo.FileSubtype = (uint)Marshal.ReadInt32(buffer, offset);
                    offset += sizeof(UInt32);
                    vinfo.FixedInfo.FileDateMS = (uint)Marshal.ReadInt32(buffer, offset);
                    offset += sizeof(UInt32);
                    vinfo.FixedInfo.FileDateLS = (uint)Marshal.ReadInt32(buffer, offset);
                    offset += sizeof(UInt32);

                    // FileVersionMS 0x00020005 gives major 2 and minor 5; FileVersionLS 0x00030007
                    // gives build 3 and revision 7.
                    fvi.m_Major = (Int32)((vinfo.FixedInfo.FileVersionMS & 0xffff0000) >> 16);
                    fvi.m_Minor = (Int32)((vinfo.FixedInfo.FileVersionMS & 0xffff));
                    fvi.m_Build = (Int32)((vinfo.FixedInfo.FileVersionLS & 0xffff0000) >> 16);
                    fvi.m_Revision = (Int32)(vinfo.FixedInfo.FileVersionLS & 0xffff);

                }
                else
                {
                    throw new ApplicationException(string.Format("File {0} does not have a valid version information field", pszFileName));
                }
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
		}

		return (fvi);
	}

	#endregion

	#region Internals

	/// <summary>
	/// Hashes the whole file; the 16 MD5 bytes become a 24-character Base64 string with no line
	/// breaks.
	/// </summary>
	static string FileHash ( string pszFileName)
	{
		byte[] hash;

		// get hash from file
		using (FileStream stream = new FileStream (pszFileName, FileMode.Open, FileAccess.Read))
		{
			System.Security.Cryptography.MD5 md5cyrpto = new System.Security.Cryptography.MD5CryptoServiceProvider ();
			hash = md5cyrpto.ComputeHash (stream);
		}

		return Convert.ToBase64String (hash, Base64FormattingOptions.None);
	}

    /// <summary>
    /// Advances offset past the three Int16 fields (6 bytes) and the padded key, leaving it on the
    /// first value byte.
    /// </summary>
    static VersionHeader BufferVersionDetails(ref Int32 offset, IntPtr buffer)
    {
        VersionHeader fixedInfo;

        fixedInfo.Length = Marshal.ReadInt16(buffer, offset);
        offset += sizeof(Int16);
        fixedInfo.ValueLength = Marshal.ReadInt16(buffer, offset);
        offset += sizeof(Int16);
        fixedInfo.Type = Marshal.ReadInt16(buffer, offset);
        offset += sizeof(Int16);
        fixedInfo.Key = BufferString(ref offset, buffer);

        return fixedInfo;
    }

    /// <summary>
    /// Reads UTF-16 code units until a zero unit; offset stops on that terminator, not past it.
    /// </summary>
    static string BufferString(ref Int32 offset, IntPtr buffer)
    {
        string szValue = string.Empty;

        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        for (UInt16 nextChar = (UInt16)Marshal.ReadInt16(buffer, offset);
             nextChar != 0;
             nextChar = (ushort)Marshal.ReadInt16(buffer, offset))
        {
            char c = (char)nextChar;
            sb.Append(c);

            offset += sizeof(Int16);
        }

        szValue = sb.ToString();

        // move offset on to next dword boundary
        if (offset % 4 == 0)
        {
            // The loop moves in 2-byte steps, so offset is even; on a 4-byte boundary, skipping
            // the 2-byte terminator and 2 padding bytes reaches the next one. A 15-character key
            // after the 6-byte header leaves offset at 36, which becomes 40.
            offset += 4;
        }
        else
        {
            // Here the remainder is 2, so skipping just the terminator reaches the boundary;
            // offset 34 becomes 36.
            offset += (offset % 4);
        }

        return szValue;
    }

	#endregion Internals

    #region dll imports

    [DllImport("version.dll")]
    static extern bool GetFileVersionInfo(String sFileName, int handle, int size,
       IntPtr infoBuffer);

    /// <summary>
    /// Returns 0 when the file has no version data, which Read treats as leaving all numbers at
    /// zero.
    /// </summary>
    [DllImport("version.dll")]
    static extern uint GetFileVersionInfoSize(string sFileName, out int handle);

    #endregion Dll imports

    #region Fields

    /// <summary>
    /// Zero unless Read found version data.
    /// </summary>
    Int32 m_Major;
    Int32 m_Minor;
    Int32 m_Build;
    Int32 m_Revision;

    String m_FileHash;

    #endregion Fields
}
