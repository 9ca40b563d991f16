/*
 * Writes a sequence of 12-byte records, each a 64-bit file offset and a 32-bit bookmark, to an
 * index file, optionally LZ-compressed, and reads them back by position. UseNewOffsets keeps
 * reading the current file while a new one is written. FinaliseNewOffsets then switches reads to
 * the new file, or UsePreviousOffsets keeps the old one. UseOriginalOffsets returns to the first
 * file. While a writer is open, Count reports the previous file's count, which matches what the
 * open reader serves.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using ZalriLio.DalbeBex.Engine.IO;
using ZalriLio.Shared.Utils;
using System.Runtime.CompilerServices;
using System.IO.Compression;
using ZalriLio.Legacy.LZ;
namespace ZalriLio.SQLDataCompare.Engine.ResultsStore
{
	internal sealed class Offsets : DisposableBase
	{
		/// <summary>
		/// The file is opened for writing at once, so Count reports 0 until CloseWriters runs.
		/// </summary>
		internal Offsets(string filename, bool useCompression)
		{
			m_IndexFilename = filename;
			m_OriginalFilename = m_IndexFilename;
			this.m_Compressed = useCompression;
			PrepareToWrite(useCompression);
		}

		/// <summary>
		/// Copies the count, file name and reverse flag from another instance and reopens that
		/// file; writing mode recreates it empty through FileMode.Create.
		/// </summary>
		internal Offsets(Offsets offsets, bool readMode, bool useCompression)
		{
			m_Count = offsets.Count;
			m_IndexFilename = offsets.IndexFilename;
			m_OriginalFilename = m_IndexFilename;
			m_Reverse = offsets.m_Reverse;
			this.m_Compressed = useCompression;
			if (readMode)
				PrepareToRead(useCompression);
			else
				PrepareToWrite(useCompression);
		}

		internal int Count
		{
			get
			{
				if (m_IndexWriter == null)
				{
					return m_Count;
				}
				return m_PreviousCount;
			}
		}

		private int m_Count;
		private string m_IndexFilename;
		private readonly string m_OriginalFilename;
		private BinaryReader m_IndexReader;
		private BinaryWriter m_IndexWriter;
		private string m_PreviousFilename = "";
		private int m_PreviousCount;
		private int m_OriginalCount = -1;
		/// <summary>
		/// -2 makes the first read on a reader from this state seek. PrepareToRead sets -1 so that
		/// reading index 0 needs no seek.
		/// </summary>
		private int m_PrevIndex = -2;
		private bool m_Reverse;
		private readonly bool m_Compressed;

		private string IndexFilename
		{
			get
			{
				if (m_IndexWriter == null)
				{
					return m_IndexFilename;
				}
				return m_PreviousFilename;
			}
		}

		internal Offset this[int index]
		{
			get
			{
				lock (this)
				{
					if (m_Reverse)
					{
						// With Count 5, index 0 maps to record 4 and index 4 maps to record 0.
						index = Count - index - 1;
					}
					try
					{
						// Sequential reads skip the seek: after record 3 is read, the stream
						// already sits at byte 48, where record 4 starts.
						if (m_PrevIndex != index - 1)
						{
							m_IndexReader.BaseStream.Seek(12 * index, SeekOrigin.Begin);
						}
						m_PrevIndex = index;
						long fileOffset = m_IndexReader.ReadInt64();
						var bookmark = m_IndexReader.ReadInt32();
						return new Offset(fileOffset, bookmark);
					}
					catch (NullReferenceException) { }
					return null;
				}
			}
		}

		internal void Reverse()
		{
			m_Reverse = !m_Reverse;
		}

		private void PrepareToWrite(bool useCompression)
		{
			if (m_IndexWriter == null)
				m_IndexWriter = useCompression ? new BinaryWriter(new LZStream(new FileStream(m_IndexFilename, FileMode.Create, FileAccess.Write, FileShare.None), CompressionMode.Compress)) : new BinaryWriter(new FileStream(m_IndexFilename, FileMode.Create, FileAccess.Write, FileShare.None));
		}

		private void PrepareToRead(bool useCompression)
		{
			if (m_IndexReader == null)
			{
				m_IndexReader = useCompression ? new BinaryReader(new LZStream(new FileStream(m_IndexFilename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), CompressionMode.Decompress)) : new BinaryReader(new FileStream(m_IndexFilename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
				m_PrevIndex = -1;
			}
		}

		internal void Add(Offset offset)
		{
			m_IndexWriter.Write(offset.FileOffset);
			m_IndexWriter.Write(offset.Bookmark);
			// The count covers only records written to the current file.
			m_Count++;
		}

		internal void UseNewOffsets(string newFilename)
		{
			lock (this)
			{
				CloseWriters();
				PrepareToRead(this.m_Compressed);
				m_PreviousFilename = m_IndexFilename;
				m_PreviousCount = m_Count;
				m_Reverse = false;
				m_IndexFilename = newFilename;
				// Only the first file's count is saved, so later passes cannot overwrite it.
				if (m_OriginalCount == -1)
				{
					m_OriginalCount = m_Count;
				}
				m_Count = 0;
				PrepareToWrite(this.m_Compressed);
			}
		}

		internal void FinaliseNewOffsets()
		{
			lock (this)
			{
				// The reader on the previous file is closed before the new file is reopened for
				// reading, and Count falls back to m_Count once the writer closes.
				CloseReaders();
				m_PreviousFilename = "";
				m_PreviousCount = 0;
				CloseWriters();
				PrepareToRead(this.m_Compressed);
			}
		}

		internal void UsePreviousOffsets()
		{
			// When no previous file is pending, this does nothing. Otherwise the reader, still
			// open on the previous file, stays in use.
			if (m_PreviousFilename.Length != 0)
			{
				lock (this)
				{
					CloseWriters();
					m_IndexFilename = m_PreviousFilename;
					m_Count = m_PreviousCount;
					m_PreviousFilename = "";
					m_PreviousCount = 0;
					m_Reverse = false;
				}
			}
		}

		internal void UseOriginalOffsets()
		{
			lock (this)
			{
				CloseWriters();
				CloseReaders();
				m_IndexFilename = m_OriginalFilename;
				if (m_OriginalCount != -1)
				{
					m_Count = m_OriginalCount;
				}
				m_Reverse = false;
				PrepareToRead(this.m_Compressed);
			}
		}

		internal void CloseWriters()
		{
			if (m_IndexWriter != null)
			{
				m_IndexWriter.Flush();
				m_IndexWriter.BaseStream.Close();
				m_IndexWriter.Close();
				m_IndexWriter = null;
			}
		}
		
		private void CloseReaders()
		{
			if (m_IndexReader != null)
			{
				m_IndexReader.Close();
				m_IndexReader = null;
			}
		}
		
		protected override void Dispose(bool disposing)
		{
			if (!IsDisposed && disposing)
			{
				CloseWriters();
				CloseReaders();
			}
			base.Dispose(disposing);
		}
		
		internal void Close()
		{
			Dispose();
			try
			{
				// Close disposes both streams before deleting the first file, and delete failures
				// are ignored.
				File.Delete(m_OriginalFilename);
			}
			catch (System.UnauthorizedAccessException) { }
			catch (System.ArgumentException) { }
			catch (System.IO.PathTooLongException) { }
			catch (System.IO.DirectoryNotFoundException) { }
			catch (System.IO.IOException) { }
			catch (System.NotSupportedException) { }
		}
	}
}
