/*
 * Stores comparison results on disk. Rows are serialised one after another into a data file, and
 * for each result type a separate offsets index records where each row starts; the Undefined index
 * holds every row. The store starts in write mode. The first GetView call closes the stream,
 * writer and index writers and switches to read mode, after which Add and NextID throw. The
 * private constructor reopens files written earlier and replays every row through UpdateCounts to
 * rebuild the statistics. Views handed out are tracked so that Dispose can release them along with
 * the indexes and temporary files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ZalriLio.Shared.Utils.IO;

namespace ZalriLio.Oracle.DataCompare.Results.Store.DiskComparisonResultStore
{
	/// <summary>
	/// A comparison result store that is backed by disk
	/// </summary>
	public class DiskComparisonResultStore : ComparisonResultStore
	{
		private readonly SerialisationStrategy m_Serialiser;
		private readonly long m_BodyPosition;
		private readonly string m_DataFilename;
		private readonly bool m_Compressed;
		private readonly Stream m_Stream;
		private readonly BinaryWriter m_Writer;
		private readonly List<ComparisonResultStoreView> m_Views = new List<ComparisonResultStoreView>();
		private readonly TemporaryFileManager m_TemporaryFileManager = new TemporaryFileManager();
		/// <summary>
		/// One index per result type; the file suffix for each type matches an entry in
		/// StoreExtensions, which the serializer relies on to copy the whole set.
		/// </summary>
		private readonly Dictionary<RowComparisonResultType, Offsets> m_Offsets = new Dictionary<RowComparisonResultType, Offsets>();
		private Mode m_Mode;
		internal string FilenameBase { get; }

		public DiskComparisonResultStore(SerialisationStrategy serialisationStrategy, string subdirName)
		{
			if (serialisationStrategy == null) throw new ArgumentNullException("serialisationStrategy");

			m_Compressed = false;
			var directory = Path.Combine(TemporaryFileManager.DefaultTempPath, subdirName);

			if (!Directory.Exists(directory))
			{
				Directory.CreateDirectory(directory);
			}
			// All six files share this base name and differ only by extension.
			FilenameBase = Path.Combine(directory, TemporaryFileManager.GenerateName(string.Empty, ""));
			m_DataFilename = FilenameBase + ".tmp";
			//We have exclusive write access to our index/temp files - don't let other processes read/write to them
			m_Stream = new FileStream(m_DataFilename, FileMode.CreateNew, FileAccess.Write, FileShare.None);
			// Registered with the temporary file manager, which is disposed along with the store.
			m_TemporaryFileManager.RegisterFileOrDirectory( m_DataFilename );
			m_Writer = new BinaryWriter(m_Stream);
			m_Offsets[ RowComparisonResultType.Undefined ] = new Offsets( FilenameBase + ".idx", m_Compressed,
			                                                              m_TemporaryFileManager );
			m_Offsets[ RowComparisonResultType.Different ] = new Offsets( FilenameBase + ".D.idx", m_Compressed,
			                                                              m_TemporaryFileManager );
			m_Offsets[ RowComparisonResultType.SourceOnly ] = new Offsets( FilenameBase + ".1.idx", m_Compressed,
			                                                               m_TemporaryFileManager );
			m_Offsets[ RowComparisonResultType.TargetOnly ] = new Offsets( FilenameBase + ".2.idx", m_Compressed,
			                                                               m_TemporaryFileManager );
			m_Offsets[ RowComparisonResultType.Identical ] = new Offsets( FilenameBase + ".S.idx", m_Compressed,
			                                                              m_TemporaryFileManager );
			m_BodyPosition = m_Stream.Position;
			m_Serialiser = serialisationStrategy;
			m_Mode = Mode.Write;
		}

		private DiskComparisonResultStore(string filenameBase, SerialisationStrategy serialisationStrategy)
		{
			if (serialisationStrategy == null) throw new ArgumentNullException("serialisationStrategy");

			m_Compressed = false;
			FilenameBase = filenameBase;
			m_DataFilename = FilenameBase + ".tmp";
			// The copied-in data file is registered with the temporary file manager in the same
			// way as a freshly written one.
			m_TemporaryFileManager.RegisterFileOrDirectory( m_DataFilename );
			m_Offsets[RowComparisonResultType.Undefined] = Offsets.ReadExistingFile(FilenameBase + ".idx", m_TemporaryFileManager);
			m_Offsets[RowComparisonResultType.Different] = Offsets.ReadExistingFile(FilenameBase + ".D.idx", m_TemporaryFileManager);
			m_Offsets[RowComparisonResultType.SourceOnly] = Offsets.ReadExistingFile(FilenameBase + ".1.idx", m_TemporaryFileManager);
			m_Offsets[RowComparisonResultType.TargetOnly] = Offsets.ReadExistingFile(FilenameBase + ".2.idx", m_TemporaryFileManager);
			m_Offsets[RowComparisonResultType.Identical] = Offsets.ReadExistingFile(FilenameBase + ".S.idx", m_TemporaryFileManager);
			m_BodyPosition = 0;
			m_Serialiser = serialisationStrategy;
			m_Mode = Mode.Read;

			// populate statistics data by reading through the existing file
			var view = GetView();

			// Reading every row once rebuilds the per-type, invalid-row and column-difference
			// counts that Add would have recorded; the view used is kept in m_Views and released
			// on Dispose.
			foreach (var rowResult in view.GetRows(0, view.RowCount))
			{
				UpdateCounts(rowResult);
			}
		}

		public static DiskComparisonResultStore FromExistingFiles(SerialisationStrategy serialisationStrategy, string filenameBase)
		{
			return new DiskComparisonResultStore(filenameBase, serialisationStrategy);
		}

		private enum Mode
		{
			None = 0,
			Write = 1,
			Read = 2
		}

		public override long NextID {
			get
			{
				CheckInWriteMode("Cannot get the value of NextID once GetView() has been called.");
				// The byte position where the next row's data will start.
				return m_Stream.Position;
			}
		}
		
		public override void Add(RowComparisonResult rowResult, ComparisonSettings settings = null, bool staticData = false)
		{
			if (rowResult == null) throw new ArgumentNullException("rowResult");
			CheckInWriteMode("Cannot add items once GetView() has been called.");
			// Captured before serialising, so the offset points at the start of this row's bytes.
			var position = m_Stream.Position;
			m_Serialiser.Serialise(rowResult, m_Writer, settings, staticData);
			// The bookmark is the row's position in the all-rows index, taken before the row is
			// added there; the first row gets 0.
			var offset = new Offset(position, m_Offsets[RowComparisonResultType.Undefined].Count);
			m_Offsets[rowResult.ComparisonResultType].Add(offset);
			// A row of type Undefined was already added to the all-rows index on the line above,
			// so adding it again would list it twice.
			if (rowResult.ComparisonResultType != RowComparisonResultType.Undefined)
			{
				m_Offsets[RowComparisonResultType.Undefined].Add(offset);
			}
			UpdateCounts(rowResult);
		}

		public override ComparisonResultStoreView GetView(RowComparisonResultType rowType = RowComparisonResultType.Undefined,
												 SortInfo sortInfo = new SortInfo())
		{
			// The first view ends writing for good: Close finalises the files, and the mode never
			// returns to Write.
			if (m_Mode == Mode.Write)
			{
				Close();
				m_Mode = Mode.Read;
			}
			// The index for rowType decides which rows the view sees; Undefined gives every row.
			var view = new DiskComparisonResultStoreView(m_DataFilename, m_Serialiser, m_Offsets[rowType], m_TemporaryFileManager, sortInfo);
			m_Views.Add(view);

			return view;
		}

		protected override void Dispose(bool disposing)
		{
			if (!IsDisposed && disposing)
			{
				Close();
				foreach (var keyPair in m_Views)
				{
					keyPair.Dispose();
				}
				foreach (var offsets in m_Offsets)
				{
					offsets.Value.Close();
				}
				m_TemporaryFileManager.Dispose();
			}
			base.Dispose(disposing);
		}

		public override void Close()
		{
			// The count goes in the four bytes just before the body, so a body position under 4
			// leaves no slot and the count isn't written.
			if (m_Mode == Mode.Write && m_Writer != null && m_BodyPosition >= 4 && m_Stream != null)
			{
				m_Stream.Seek(m_BodyPosition - 4, SeekOrigin.Begin);
				m_Writer.Write(m_Offsets[RowComparisonResultType.Undefined].Count);
			}
			// m_Stream and m_Writer are null for a store opened from existing files, hence these
			// checks.
			if (m_Stream != null)
			{
				m_Stream.Close();
				m_Stream.Dispose();
			}
			if (m_Writer != null)
			{
				m_Writer.Close();
			}
			// Only the index writers are closed here; Dispose later calls Close on each index as
			// well.
			foreach (var keyPair in m_Offsets)
			{
				keyPair.Value.CloseWriters();
			}
		}

		private void CheckInWriteMode(string message)
		{
			if (m_Mode != Mode.Write)
				throw new InvalidOperationException(message);
		}

		/// <summary>
		/// The data file plus the five index files, using the suffixes the constructors use; the
		/// serializer copies exactly this set.
		/// </summary>
		internal static IReadOnlyCollection<string> StoreExtensions { get; } = new List<string> {
			".tmp", ".idx", ".D.idx", ".1.idx", ".2.idx", ".S.idx"
		};
	}
}
