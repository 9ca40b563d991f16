/*
 * Keeps a disk-backed index of fixed 12-byte records, each a long file offset followed by an int
 * bookmark, and serves them by position, optionally in reverse order. Records are appended through
 * a writer and read back through a reader that seeks only when access is not sequential. A rebuild
 * runs in two phases: UseNewOffsets starts writing a fresh temporary file while reads and Count
 * still see the previous one, then FinaliseNewOffsets switches reads to the new file, or
 * UsePreviousOffsets discards it. The indexer and these switching methods lock on the instance so
 * a read never meets a half-swapped reader. Dispose and the rebuild methods keep the file the
 * instance started with; Close deletes it as well.
 */
namespace ZalriLio.Oracle.DataCompare.Results.Store.DiskComparisonResultStore
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.IO;
	using System.IO.Compression;

	using ZalriLio.Legacy.LZ;
	using ZalriLio.Shared.Utils;
	using ZalriLio.Shared.Utils.IO;
	using LZStream = ZalriLio.Legacy.LZ.LZStream;

	public sealed class Offsets : DisposableBase
	{
		/// <summary>
		/// Chosen once, so every writer and reader reopened during a rebuild uses the same setting;
		/// the file-reading constructor always sets it false.
		/// </summary>
		private readonly bool m_Compressed;
		private readonly TemporaryFileManager m_FileManager;
		private readonly string m_OriginalFilename;
		/// <summary>
		/// Records in the file at m_IndexFilename; reset to 0 when a new file is started.
		/// </summary>
		private int m_Count;
		private string m_IndexFilename;
		private BinaryReader m_IndexReader;
		private BinaryWriter m_IndexWriter;
		/// <summary>
		/// Stays -1 until the first UseNewOffsets, which stores the count from before that rebuild;
		/// later rebuilds leave it unchanged.
		/// </summary>
		private int m_OriginalCount = -1;
		/// <summary>
		/// Position of the last record read, letting the indexer skip the seek for the next one;
		/// PrepareToRead sets it to -1 so record 0 on a fresh reader is read without seeking.
		/// </summary>
		private int m_PrevIndex = -2;
		private int m_PreviousCount;
		/// <summary>
		/// Empty when no rebuild is under way; otherwise the file reads keep using until the
		/// rebuild is finalised or abandoned.
		/// </summary>
		private string m_PreviousFilename = "";
		private bool m_Reverse;
		/// <summary>
		/// Running sum of the FileOffset values added, not of record sizes.
		/// </summary>
		private long m_TotalRecordsSize;

		/// <summary>
		/// FileMode.Create creates or truncates the file and opens it for writing only, so Count
		/// reports m_PreviousCount, which is 0, until a rebuild is finalised.
		/// </summary>
		internal Offsets(string filename, bool useCompression, TemporaryFileManager fileManager)
		{
			m_IndexFilename = filename;
			m_OriginalFilename = filename;
			m_Compressed = useCompression;
			m_FileManager = fileManager;

			PrepareToWrite(useCompression);
			fileManager.RegisterFileOrDirectory(filename);
		}

		/// <summary>
		/// Derives the record count from the file length: a 36-byte file gives 3 records, while a
		/// 40-byte file leaves a remainder of 4, so the reader is closed and ArgumentException
		/// thrown. The checked cast throws OverflowException above int.MaxValue records.
		/// </summary>
		private Offsets(string filename, TemporaryFileManager fileManager)
		{
			m_IndexFilename = filename;
			m_OriginalFilename = filename;
			m_Compressed = false;
			m_FileManager = fileManager;

			PrepareToRead(m_Compressed);
			fileManager.RegisterFileOrDirectory(filename);

			var recordSize = sizeof(long) + sizeof(int);
			var len = m_IndexReader.BaseStream.Length;
			long rem;
			m_Count = checked((int) Math.DivRem(len, recordSize, out rem));

			if (rem != 0)
			{
				CloseReaders();
				throw new ArgumentException(string.Format("\"{0}\" is not a multiple of {1} long", filename, recordSize),
				                            "filename");
			}
		}

		/// <summary>
		/// While a writer is open this reports the file being replaced, matching what the indexer
		/// reads.
		/// </summary>
		internal int Count
		{
			get
			{
				if (m_IndexWriter != null)
					return m_PreviousCount;
				return m_Count;
			}
		}

		private string IndexFilename
		{
			get
			{
				if (m_IndexWriter != null)
					return m_PreviousFilename;
				return m_IndexFilename;
			}
		}

		/// <summary>
		/// With Reverse on, index 0 maps to the last record; with Count 5, index 1 reads record 3.
		/// </summary>
		internal Offset this[int index]
		{
			[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0"),
			 SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope",
				 MessageId = "ZalriLio.Shared.Utils.IO.RGFileStream.#ctor(System.String,System.IO.FileStream)"),
			 SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope",
				 MessageId = "ZalriLio.Shared.Utils.IO.RGFileStream"),
			 SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope",
				 MessageId = "ZalriLio.Shared.Utils.IO.RGFileStream.#ctor(System.String,System.IO.FileStream)"),
			 SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults",
				 MessageId = "System.IO.FileStream.#ctor(System.String,System.IO.FileMode,System.IO.FileAccess)")]
			get
			{
				lock (this)
				{
					if (m_Reverse)
						index = Count - index - 1;

					try
					{
						// Sequential reads continue where the last one ended; any other access
						// seeks to index times 12, so index 3 goes to byte 36. Reverse reading
						// always seeks because the index falls.
						if (m_PrevIndex != index - 1)
							m_IndexReader.BaseStream.Seek(index*(sizeof(long) + sizeof(int)), SeekOrigin.Begin);

						m_PrevIndex = index;

						return new Offset(m_IndexReader.ReadInt64(), m_IndexReader.ReadInt32());
					}
					catch (NullReferenceException)
					{
						return null; // returning null here crosses the block between when we finalize a replace and when we refresh results. I don't know how to synchronize it better than this.
					}
				}
			}
		}

		/// <summary>
		/// Toggles, so two calls restore forward order; the rebuild methods also reset it to
		/// forward.
		/// </summary>
		internal void Reverse()
		{
			m_Reverse = !m_Reverse;
		}

		/// <summary>
		/// Does nothing if a writer is already open; with compression the file stream is wrapped in
		/// an LZStream so the BinaryWriter's bytes are compressed.
		/// </summary>
		private void PrepareToWrite(bool useCompression)
		{
			if (m_IndexWriter == null)
				m_IndexWriter = useCompression
					                ? new BinaryWriter(
					                  new LZStream(new FileStream(m_IndexFilename, FileMode.Create, FileAccess.Write, FileShare.None),
					                               CompressionMode.Compress))
					                : new BinaryWriter(new FileStream(m_IndexFilename, FileMode.Create, FileAccess.Write, FileShare.None));
		}

		/// <summary>
		/// Other handles may still write the file; m_PrevIndex is reset because the new stream
		/// starts at position 0.
		/// </summary>
		private void PrepareToRead(bool useCompression)
		{
			if (m_IndexReader == null)
			{
				m_IndexReader = useCompression
					                ? new BinaryReader(
					                  new LZStream(new FileStream(m_IndexFilename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite),
					                               CompressionMode.Decompress))
					                : new BinaryReader(new FileStream(m_IndexFilename, FileMode.Open, FileAccess.Read,
					                                                  FileShare.ReadWrite));
				m_PrevIndex = -1;
			}
		}

		internal static Offsets ReadExistingFile(string filename, TemporaryFileManager fileManager)
		{
			return new Offsets(filename, fileManager);
		}

		/// <summary>
		/// Starts from another instance's visible Count and IndexFilename, which are its previous
		/// file's while it is writing. That file becomes this instance's original, so Dispose here
		/// does not delete it, and in write mode FileMode.Create truncates it. The file is not
		/// registered with the file manager.
		/// </summary>
		internal Offsets(Offsets offsets, bool readMode, bool useCompression, TemporaryFileManager fileManager)
		{
			m_Count = offsets.Count;
			m_TotalRecordsSize = offsets.m_TotalRecordsSize;
			m_IndexFilename = offsets.IndexFilename;
			m_OriginalFilename = offsets.IndexFilename;
			m_Reverse = offsets.m_Reverse;
			m_Compressed = useCompression;
			m_FileManager = fileManager;

			if (readMode)
				PrepareToRead(useCompression);
			else
				PrepareToWrite(useCompression);
		}

		/// <summary>
		/// Appends one 12-byte record and needs an open writer; unlike the switching methods it
		/// takes no lock.
		/// </summary>
		internal void Add(Offset offset)
		{
			m_IndexWriter.Write(offset.FileOffset);
			m_IndexWriter.Write(offset.Bookmark);
			m_TotalRecordsSize += offset.FileOffset;
			m_Count++;
		}

		/// <summary>
		/// Closes the written file and reopens it for reading as the previous set, then creates a
		/// fresh temporary .nidx file for writing with count and total reset.
		/// </summary>
		internal void UseNewOffsets()
		{
			lock (this)
			{
				CloseWriters();
				PrepareToRead(m_Compressed);

				m_PreviousFilename = m_IndexFilename;
				m_PreviousCount = m_Count;
				m_Reverse = false;
				m_IndexFilename = m_FileManager.GetNewTempFile(String.Empty, "nidx", false, true);
				if (m_OriginalCount == -1)
				{
					m_OriginalCount = m_Count;
				}
				m_Count = 0;
				m_TotalRecordsSize = 0;
				PrepareToWrite(m_Compressed);
			}
		}

		/// <summary>
		/// Deletes the previous file unless it is the one the instance started with, then closes
		/// the writer on the new file and reopens it for reading. Deletion failures of the listed
		/// types are ignored and the switch still completes.
		/// </summary>
		internal void FinaliseNewOffsets()
		{
			lock (this)
			{
				CloseReaders();
				if (!m_PreviousFilename.Equals(m_OriginalFilename))
				{
					try
					{
						m_FileManager.DeleteFile(m_PreviousFilename);
					}
					catch (UnauthorizedAccessException){}
					catch (ArgumentException){}
					catch (PathTooLongException){}
					catch (DirectoryNotFoundException){}
					catch (IOException){}
					catch (NotSupportedException){}
				}
				m_PreviousFilename = "";
				m_PreviousCount = 0;
				CloseWriters();
				PrepareToRead(m_Compressed);
			}
		}

		/// <summary>
		/// Deletes the new file and restores the previous filename and count; does nothing when no
		/// rebuild is under way. The reader opened on the previous file by UseNewOffsets stays in
		/// use.
		/// </summary>
		internal void UsePreviousOffsets()
		{
			if (m_PreviousFilename.Length != 0)
			{
				lock (this)
				{
					CloseWriters();

					try
					{
						m_FileManager.DeleteFile(m_IndexFilename);
					}
					catch (UnauthorizedAccessException){}
					catch (ArgumentException){}
					catch (PathTooLongException){}
					catch (DirectoryNotFoundException){}
					catch (IOException){}
					catch (NotSupportedException){}

					m_IndexFilename = m_PreviousFilename;
					m_Count = m_PreviousCount;
					m_PreviousFilename = "";
					m_PreviousCount = 0;
					m_Reverse = false;
				}
			}
		}

		/// <summary>
		/// A second call does nothing because the field is cleared, which also makes Count and
		/// IndexFilename report the current file.
		/// </summary>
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

		/// <summary>
		/// Closes both streams and deletes the previous and current files unless either is the file
		/// the instance started with.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (!IsDisposed && disposing)
			{
				CloseWriters();
				CloseReaders();

				if (m_PreviousFilename.Length != 0 && !m_PreviousFilename.Equals(m_OriginalFilename))
				{
					try
					{
						m_FileManager.DeleteFile(m_PreviousFilename);
					}
					catch (UnauthorizedAccessException) {}
					catch (ArgumentException) {}
					catch (PathTooLongException) {}
					catch (DirectoryNotFoundException) {}
					catch (IOException) {}
					catch (NotSupportedException) {}
				}

				if (!m_OriginalFilename.Equals(m_IndexFilename))
				{
					try
					{
						m_FileManager.DeleteFile(m_IndexFilename);
					}
					catch (UnauthorizedAccessException) {}
					catch (ArgumentException) {}
					catch (PathTooLongException) {}
					catch (DirectoryNotFoundException) {}
					catch (IOException) {}
					catch (NotSupportedException) {}
				}
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Disposes, then also deletes the original file, ignoring failures of the listed types.
		/// </summary>
		internal void Close()
		{
			Dispose();
			try
			{
				m_FileManager.DeleteFile(m_OriginalFilename);
			}
			catch (UnauthorizedAccessException){}
			catch (ArgumentException){}
			catch (PathTooLongException){}
			catch (DirectoryNotFoundException){}
			catch (IOException){}
			catch (NotSupportedException){}
		}
	}
}
