using System;
using System.Collections;
using System.Resources;
using ZalriLio.SQL.Shared;

namespace ZalriLio.LogRescue.Engine
{
	/// <summary>
	/// Whether the server meets what the engine needs before it reads the log.
	/// </summary>
	public enum EnginePreconditionSatisfaction
	{
		Satisfied,
		NotSatisfied
	}

	/// <summary>
	/// The analysis of one database's log: the log sources read, the filter the results show and
	/// the summaries of the entries' row values.
	/// </summary>
	public partial class LogEngine : IEngine, ICancellable
	{
		private static readonly ResourceManager s_Resources = new ResourceManager("ZalriLio.LogRescue.Engine.EngineStrings", typeof(LogEngine).Assembly);

		private readonly CombinedLogEntries m_LogEntries = new CombinedLogEntries();
		private readonly Filter m_Filter = new Filter();
		private readonly Hashtable m_Summaries = new Hashtable();
		private readonly HistoryCache m_HistoryCache = new HistoryCache();
		private readonly ArrayList m_BackupFiles = new ArrayList();

		/// <summary>
		/// The engine's own texts (progress messages).
		/// </summary>
		internal ResourceManager Resources
		{
			get { return s_Resources; }
		}

		/// <summary>
		/// Where the setup's progress goes (the results view runs the setup behind a progress dialog).
		/// </summary>
		public StatusEventHandler Status { get; set; }

		/// <summary>
		/// Nothing of the setup here runs long enough to stop: the log reader is not built
		/// (InitProcessLogFiles refuses at once).
		/// </summary>
		public void CancelOperation()
		{
		}

		/// <summary>
		/// A large value held whole in its log entry is read from it; the rest would be read from
		/// the log's LOB pages, and the log reader is not built.
		/// </summary>
		internal System.IO.TextReader GetFullTextLOB(TextLOBExtract lob)
		{
			if (lob.InformationContent != LOBExtract.InformationContents.COMPLETE_INFORMATION || lob.Value == null)
			{
				throw new EngineException(LobNotReadable);
			}
			return new System.IO.StringReader(lob.Value);
		}

		internal System.IO.Stream GetFullImageLOB(ImageLOBExtract lob)
		{
			if (lob.InformationContent != LOBExtract.InformationContents.COMPLETE_INFORMATION || lob.Value == null)
			{
				throw new EngineException(LobNotReadable);
			}
			return new System.IO.MemoryStream(lob.Value, false);
		}

		private const string LobNotReadable = "The large value is not held whole in its log entry, and its pages cannot be read from the log here.";

		internal object RetrieveLOB(ref RecordLocator locator, ZalriLio.LogRescue.Engine.SqlLogDataTypes.LogSequenceNumber lsn, int offset, int maximumSize)
		{
			throw new EngineException(LobNotReadable);
		}

		internal object RetrieveLOB(LobLocator locator, ZalriLio.LogRescue.Engine.SqlLogDataTypes.LogSequenceNumber lsn)
		{
			throw new EngineException(LobNotReadable);
		}

		internal object RetrieveUnicodeLOB(ref RecordLocator locator, ZalriLio.LogRescue.Engine.SqlLogDataTypes.LogSequenceNumber lsn, int offset, int maximumSize)
		{
			throw new EngineException(LobNotReadable);
		}

		internal object RetrieveUnicodeLOB(LobLocator locator, ZalriLio.LogRescue.Engine.SqlLogDataTypes.LogSequenceNumber lsn)
		{
			throw new EngineException(LobNotReadable);
		}

		internal object RetrieveImageLOB(ref RecordLocator locator, ZalriLio.LogRescue.Engine.SqlLogDataTypes.LogSequenceNumber lsn, int offset, int maximumSize)
		{
			throw new EngineException(LobNotReadable);
		}

		internal object RetrieveImageLOB(LobLocator locator, ZalriLio.LogRescue.Engine.SqlLogDataTypes.LogSequenceNumber lsn)
		{
			throw new EngineException(LobNotReadable);
		}

		public void Close()
		{
			m_BackupFiles.Clear();
		}

		public void Dispose()
		{
			Close();
		}

		/// <summary>
		/// The server must be reachable with the analysis' connection.
		/// </summary>
		public EnginePreconditionSatisfaction InitCheckPreconditions()
		{
			using (System.Data.SqlClient.SqlConnection connection = m_ConnectionProperties.NewConnection())
			{
				connection.Open();
			}
			return EnginePreconditionSatisfaction.Satisfied;
		}

		/// <summary>
		/// Attaches log backup files; returns the files that are not log backups.
		/// </summary>
		public ArrayList InitAttachBackupFiles(string[] backupFiles)
		{
			ArrayList refused = new ArrayList();
			foreach (string file in backupFiles)
			{
				if (ZalriLio.BackupReader.LogRescue.MTF.MTFFile.IsMTFFile(file))
				{
					m_BackupFiles.Add(file);
				}
				else
				{
					refused.Add(file);
				}
			}
			return refused;
		}

		public void InitProcessLogFiles()
		{
			InitProcessLogFiles(true);
		}

		/// <summary>
		/// Reading the log records of the attached backups and of the live log takes the log
		/// record reader, which is in no file.
		/// </summary>
		public void InitProcessLogFiles(bool attachLiveLog)
		{
			if (attachLiveLog || m_BackupFiles.Count > 0)
			{
				throw new EngineException("The log record reader is not available.");
			}
		}

		/// <summary>
		/// Adds one log source's entries, with the row values each entry changes.
		/// </summary>
		internal void AddLogEntries(LogEntryExtract[] entries, LogEntrySummary[] summaries)
		{
			m_LogEntries.AddSource(entries);
			for (int i = 0; i < entries.Length; i++)
			{
				m_Summaries[entries[i]] = summaries[i];
			}
		}

		/// <summary>
		/// Links each row's entries in log order (Previous/Next) and sorts them by log position.
		/// </summary>
		public void InitPostProcessLogEntryExtracts()
		{
			Hashtable last = new Hashtable();
			ArrayList all = new ArrayList();
			foreach (LogEntryExtract lex in m_LogEntries)
			{
				all.Add(lex);
			}
			all.Sort(new LsnComparer());
			foreach (LogEntryExtract lex in all)
			{
				RowId row = lex.GetRowId();
				if (RowId.IsEqual(row, RowId.NULL))
				{
					continue;
				}
				LogEntryExtract previous = last[row] as LogEntryExtract;
				if (previous != null)
				{
					lex.Previous = previous;
					previous.Next = lex;
				}
				last[row] = lex;
			}
		}

		private class LsnComparer : IComparer
		{
			public int Compare(object x, object y)
			{
				return ((LogEntryExtract)x).RecordLsn.TypedCompareTo(((LogEntryExtract)y).RecordLsn);
			}
		}

		/// <summary>
		/// The rows a dropped or emptied table held, read from an attached full database backup;
		/// null when none is attached (the full backup reader, BackupFileReader, is not built).
		/// </summary>
		internal IDroppedTableEnumerator GetTableRestoreEnumerator(LogEntryExtract lex)
		{
			return null;
		}

		public Filter GetFilter()
		{
			return m_Filter;
		}

		public FilteredLogEntryExtracts GetFilteredLogEntryExtracts()
		{
			return new FilteredLogEntryExtracts(m_LogEntries.Select(m_Filter), m_LogEntries, this);
		}

		public void ClearUserFindSelectedFlags()
		{
			foreach (LogEntryExtract lex in m_LogEntries)
			{
				lex.UserFindSelected = false;
			}
		}

		public LogEntrySummary GetLogEntrySummary(LogEntryExtract lex)
		{
			return m_Summaries[lex] as LogEntrySummary;
		}

		/// <summary>
		/// The entries of the extract's row, oldest first.
		/// </summary>
		public HistoryRow[] GetRowHistory(LogEntryExtract lex)
		{
			HistoryRow[] history = m_HistoryCache.FindByKey(lex.GetRowId(), lex.RecordLsn);
			if (history != null)
			{
				return history;
			}
			LogEntryExtract first = lex;
			while (first.Previous != null)
			{
				first = first.Previous;
			}
			ArrayList rows = new ArrayList();
			for (LogEntryExtract entry = first; entry != null; entry = entry.Next)
			{
				rows.Add(new HistoryRow(entry, GetLogEntrySummary(entry)));
			}
			history = (HistoryRow[])rows.ToArray(typeof(HistoryRow));
			m_HistoryCache.AddByKey(lex.GetRowId(), history);
			return history;
		}
	}
}
