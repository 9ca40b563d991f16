using System;

namespace ZalriLio.LogRescue.Engine.DBInternals
{
	/// <summary>
	/// A database page address: the page number within a file and the file's ID, stored on disk
	/// as six bytes (page number, then file ID, little-endian).
	/// </summary>
	internal struct PageAndFileID : IEquatable<PageAndFileID>
	{
		public static readonly PageAndFileID NULL_PAGEANDFILE_ID = new PageAndFileID(0u, (ushort)0);

		public readonly uint PageID;

		public readonly ushort FileID;

		public PageAndFileID(uint pageID, ushort fileID)
		{
			PageID = pageID;
			FileID = fileID;
		}

		public PageAndFileID(byte[] bytes, int offset)
		{
			PageID = BitConverter.ToUInt32(bytes, offset);
			FileID = BitConverter.ToUInt16(bytes, offset + 4);
		}

		public bool Equals(PageAndFileID other)
		{
			return PageID == other.PageID && FileID == other.FileID;
		}

		public override bool Equals(object obj)
		{
			return obj is PageAndFileID && Equals((PageAndFileID)obj);
		}

		public override int GetHashCode()
		{
			return (int)PageID ^ (FileID << 24);
		}

		public static bool operator ==(PageAndFileID a, PageAndFileID b)
		{
			return a.Equals(b);
		}

		public static bool operator !=(PageAndFileID a, PageAndFileID b)
		{
			return !a.Equals(b);
		}

		public override string ToString()
		{
			return FileID + ":" + PageID;
		}
	}
}
