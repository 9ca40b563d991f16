namespace ZalriLio.LogRescue.Search
{
	using System;
	using System.Text;
	using System.Text.RegularExpressions;
	using ZalriLio.LogRescue.Engine;
	using ZalriLio.LogRescue.Engine.Helpers;
	using ZalriLio.SQL.Shared;

	/// <summary>
	/// A class that is responsible for finding data across LogEntryExtracts
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class Finder : ICancellable
	{
		#region Variables
		/// <summary>
		/// Searches log entries for a table name, a column name or a value, raising MatchFound for
		/// each hit and Status for progress; it can be cancelled from another thread.
		/// </summary>
		private event FindEventHandler m_MatchFound;
		private StatusEventHandler m_Status;
		/// <summary>
		/// Built from the query on the first entry of each call to Find and reused for the rest
		/// of that search.
		/// </summary>
		private Regex m_SearchRegex;
		private int m_MatchFound_Count;
		private int m_MaxResults = int.MaxValue;
		private bool m_IsPreScanning;
		private bool m_IsCancelling;
		/// <summary>
		/// True when the query text is the localised word for NULL; null column values then count
		/// as matches too.
		/// </summary>
		private bool m_SpecialWhereNull;
		#endregion // Variables

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="Finder" /> class.
		/// </summary>
		public Finder()
		{
		}
		#endregion // Constructors

		#region Properties
		/// <summary>
		/// Gets a value indicating whether the current find process should
		/// be iterating over all log extracts once to get statistics from only the
		/// first page of its results.
		/// </summary>
		/// <value><c>true</c> if this process is for pre-scanning; otherwise, <c>false</c>.</value>
		public bool IsPrescanning
		{
			get
			{
				return m_IsPreScanning;
			}
		}

		/// <summary>
		/// Gets or sets the maximum number of results that this find process should
		/// continue past.
		/// </summary>
		/// <value>The number of maximum results before termination.</value>
		public int MaxResults
		{
			get
			{
				return m_MaxResults;
			}
			set
			{
				m_MaxResults = value;
			}
		}

		/// <summary>
		/// Gets or sets the match found count.
		/// </summary>
		/// <value>The match found count.</value>
		public int MatchesFound
		{
			get
			{
				return m_MatchFound_Count;
			}
			set
			{
				m_MatchFound_Count = value;
			}
		}
		#endregion // Properties

		#region Methods
		/// <summary>
		/// Announces a match and increments the count of finds
		/// </summary>
		/// <param name="key">The matched log entry</param>
		/// <param name="match">The details of the match</param>
		private void RaiseFindEvent(LogEntryExtract key, object match)
		{
			m_MatchFound_Count++;
			// Marks the entry as a hit. SearchSingle clears this flag before each test.
			key.UserFindSelected = true;
			if (m_MatchFound != null)
			{
				m_MatchFound(this, new FindEventArgs(key, match));
			}
		}

		/// <summary>
		/// Gets the table name for the given CreateTable log entry extract.
		/// </summary>
		/// <param name="engine">The Log Recovery engine class instance to use for table queries.</param>
		/// <param name="extract">The create table log extract to get a table name for.</param>
		/// <returns>The table name (including schema).</returns>
		private static string GetCreateTableLogEntryTableName(LogEngine engine, LogEntryExtract extract)
		{
			if (extract.Operation != LogEntryExtract.SimpleOperation.CreateTable)
			{
				throw new ArgumentException();
			}

			LogEntrySummary summary = engine.GetLogEntrySummary(extract);
			string name = Messages.GetString("MSG_UNKNOWN");
			short userID = -1;
			foreach (LogEntrySummary.Field field in summary.Fields)
			{
				if (field.Name.ToLower().Equals("name"))
				{
					// "name" and "uid" are compared in lower case, so the logged column names
					// match in any case.
					name = field.OldValue.ToString();
				}
				else if (field.Name.ToLower().Equals("uid"))
				{
					// The unboxing cast needs OldValue to be a boxed short; any other type throws
					// InvalidCastException.
					userID = (short)field.OldValue;
				}
			}
			// -1 means no uid field was found, and the name is then given without a schema.
			if (userID >= 0)
			{
				return String.Format("[{0}].[{1}]", engine.UserIDToName(userID), name);
			}

			return String.Format("[{0}]", name);
		}

		/// <summary>
		/// Gets the file/status text describing a given search result/finding.
		/// </summary>
		/// <param name="engine">The engine to use to resolve the source of the result/finding.</param>
		/// <param name="extract">The log entry extract that contains the found result/finding.</param>
		/// <returns>The human-readable text of the result/finding.</returns>
		private string GetFindResultText(LogEngine engine, LogEntryExtract extract)
		{
			LogEntryExtract.SimpleOperation operation = extract.Operation;
			if (operation == LogEntryExtract.SimpleOperation.CreateTable)
			{
				// Both this and MSG_STATUSN use the match count so far to choose the singular or
				// plural message.
				return String.Format(Messages.GetString(m_MatchFound_Count == 1 ? "MSG_TABLEDROPSTATUSONE" : "MSG_TABLEDROPSTATUSN"),
					GetCreateTableLogEntryTableName(engine, extract), m_MatchFound_Count);
			}
			return String.Format(Messages.GetString(m_MatchFound_Count == 1 ? "MSG_STATUSONE" : "MSG_STATUSN"), extract.Operation.ToString().ToLower(), engine.TableIDToName(extract.TableID), m_MatchFound_Count);
		}

		/// <summary>
		/// Determines whether [is binary string type] [the specified datatype].
		/// </summary>
		/// <param name="field">The datatype to check.</param>
		/// <returns>
		/// 	<c>true</c> if [is binary string type] [the specified datatype]; otherwise, <c>false</c>.
		/// </returns>
		private bool IsBinaryStringType(LogEntrySummary.Field field)
		{
			// Checked for each field, so a cancel takes effect even inside a large entry.
			if (m_IsCancelling)
			{
				throw new OperationCancelledException();
			}

			//Take the base data type into consideration, because it is easier to build a list of banned
			// data types than a white list
			switch (field.BaseDataType)
			{
				case SqlDataTypeExtract.BaseSqlDataTypes.Binary:
				case SqlDataTypeExtract.BaseSqlDataTypes.Bit:
				case SqlDataTypeExtract.BaseSqlDataTypes.DateTime:
				case SqlDataTypeExtract.BaseSqlDataTypes.Image:
				case SqlDataTypeExtract.BaseSqlDataTypes.NText:
				case SqlDataTypeExtract.BaseSqlDataTypes.SmallDateTime:
				case SqlDataTypeExtract.BaseSqlDataTypes.Variant:
				case SqlDataTypeExtract.BaseSqlDataTypes.Text:
				case SqlDataTypeExtract.BaseSqlDataTypes.Timestamp:
				case SqlDataTypeExtract.BaseSqlDataTypes.UniqueIdentifier:
				case SqlDataTypeExtract.BaseSqlDataTypes.VarBinary:
				case SqlDataTypeExtract.BaseSqlDataTypes.Unknown:
					return false;
				default:
					return true;
			}
		}

		/// <summary>
		/// Determines whether [is name matched] [the specified log entry extract].
		/// </summary>
		/// <param name="extract">The log entry extract.</param>
		/// <param name="field">The field.</param>
		/// <returns>
		/// 	<c>true</c> if [is name matched] [the specified log entry extract]; otherwise, <c>false</c>.
		/// </returns>
		private bool IsNameMatched(LogEntryExtract extract, LogEntrySummary.Field field)
		{
			object matchable = field.Name;

			if (matchable != null && m_SearchRegex.IsMatch(matchable.ToString()))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Extracts the given log extract using the given Log engine instance and determines
		/// if there is a log extract that matches the criteria of the given search query.
		/// </summary>
		/// <param name="engine">The engine to find a log extract match against.</param>
		/// <param name="extract">The log extract to match against the given search query.</param>
		/// <param name="query">The query to search the log extract for.</param>
		private void SearchSingle(LogEngine engine, LogEntryExtract extract, ISearchQuery query)
		{
			// The flag is cleared first so an entry is left marked only if it matches this time.
			extract.UserFindSelected = false;
			if (extract.Operation == LogEntryExtract.SimpleOperation.DropTable)
			{
				//Will be discovered by the 'create'
				return;
			}
			else if (extract.Operation == LogEntryExtract.SimpleOperation.LockInfo)
			{
				// Will never be interested in finding LockInfo records.
				return;
			}

			if (m_SearchRegex == null && !m_SpecialWhereNull)
			{
				// The cast assumes a StringSearchQuery; any other ISearchQuery throws
				// InvalidCastException.
				string rawQueryString = ((StringSearchQuery)query).RawQueryString;

				// The query counts as a NULL search when it equals either localised NULL word,
				// ignoring case.
				if (rawQueryString.ToLower() == Messages.GetString("COLUMNVALUE_NULL").ToLower() ||
					rawQueryString.ToLower() == Messages.GetString("COLUMNVALUE_NULL2").ToLower())
				{
					m_SpecialWhereNull = true;
				}

				// The query is already escaped, so it matches as a literal substring, ignoring
				// case.
				m_SearchRegex = new Regex((query as StringSearchQuery).QueryString, RegexOptions.IgnoreCase);
			}

			// A table-name hit reports the whole entry and skips checking its fields.
			if (m_SearchRegex.IsMatch(engine.TableIDToName(extract.TableID)))
			{
				RaiseFindEvent(extract, extract);
				return;
			}

			LogEntrySummary summary = engine.GetLogEntrySummary(extract);
			object matchable;

			switch (extract.Operation)
			{
				case LogEntryExtract.SimpleOperation.InsertRow:
					foreach (LogEntrySummary.Field field in summary.Fields)
					{
						if (IsNameMatched(extract, field))
						{
							RaiseFindEvent(extract, field.Name);
							// Only the first matching field is reported for each entry.
							break;
						}
						else if (IsBinaryStringType(field))
						{
							matchable = field.NewValue;
							if ((m_SpecialWhereNull && matchable == null) ||
							  (matchable != null && m_SearchRegex.IsMatch(matchable.ToString())))
							{
								RaiseFindEvent(extract, field.Name);
								break;
							}
						}
					}
					break;
				case LogEntryExtract.SimpleOperation.DeleteRow:
					foreach (LogEntrySummary.Field field in summary.Fields)
					{
						if (IsNameMatched(extract, field))
						{
							RaiseFindEvent(extract, field.Name);
							break;
						}
						else if (IsBinaryStringType(field))
						{
							// A deleted row has only old values.
							matchable = field.OldValue;
							if ((m_SpecialWhereNull && matchable == null) ||
							  (matchable != null && m_SearchRegex.IsMatch(matchable.ToString())))
							{
								RaiseFindEvent(extract, field.Name);
								break;
							}
						}
					}
					break;
				case LogEntryExtract.SimpleOperation.CreateTable:
					// A created table is searched through the rows recovered for it when it was
					// dropped; a null enumerator means there are none.
					IDroppedTableEnumerator enumerator = engine.GetTableRestoreEnumerator(extract);
					if (enumerator != null)
					{
						while (enumerator.MoveNext())
						{
							LogEntrySummary datadrop = enumerator.CurrentLogEntrySummary;
							foreach (LogEntrySummary.Field field in datadrop.Fields)
							{
								if (IsNameMatched(extract, field))
								{
									RaiseFindEvent(extract, field.Name);
									// Return rather than break, because break would only leave the
									// inner loop and the next row could report the same entry
									// again.
									return;
								}
								else if (IsBinaryStringType(field))
								{
									matchable = field.OldValue;
									if ((m_SpecialWhereNull && matchable == null) ||
									  (matchable != null && m_SearchRegex.IsMatch(matchable.ToString())))
									{
										RaiseFindEvent(extract, field.Name);
										return;
									}
								}
							}
						}
					}
					break;
				case LogEntryExtract.SimpleOperation.UpdateRow:
					foreach (LogEntrySummary.Field field in summary.Fields)
					{
						if (IsNameMatched(extract, field))
						{
							RaiseFindEvent(extract, field.Name);
							break;
						}
						else if (IsBinaryStringType(field))
						{
							matchable = field.NewValue;
							if ((m_SpecialWhereNull && matchable == null) ||
							  (matchable != null && m_SearchRegex.IsMatch(matchable.ToString())))
							{
								RaiseFindEvent(extract, field.Name);
								break;
							}
							// The old value is tested only when it differs, so an unchanged value
							// is not matched twice.
							if (!field.Same)
							{
								matchable = field.OldValue;
								if ((m_SpecialWhereNull && matchable == null) ||
								  (matchable != null && m_SearchRegex.IsMatch(matchable.ToString())))
								{
									RaiseFindEvent(extract, field.Name);
									break;
								}
							}
						}
					}
					break;
			}
		}
		#endregion // Methods

		#region IFinder Members
		/// <summary>
		/// Finds in the list of log entry extracts the given query using the
		/// given engine implementation and raises the FindEvent in the event
		/// that there is a match within one of the log extracts.
		/// </summary>
		/// <param name="extracts">The list of log extracts to search.</param>
		/// <param name="query">The query to search for.</param>
		public void Find(
			LogEngine engine,
			ILogEntryExtractList extracts,
			ISearchQuery query
		   )
		{
			int index = 0;
			int total = extracts.Count;
			// At least every 10 entries, and about every 1% when there are more than 1000 entries;
			// for example 5000 entries gives a status every 50. Also stops a zero modulus.
			int limit = Math.Max(10, total / 100); // Update every percent or 10 log extracts
			string queryString = (query is StringSearchQuery ? ((StringSearchQuery)query).QueryString : null);
			// An empty query matches every entry without searching, and the MaxResults limit is
			// not applied to it.
			bool isEmptyString = (queryString == null || queryString.Length == 0);
			m_SearchRegex = null;
			m_SpecialWhereNull = false;

			if (m_IsCancelling)
			{
				throw new OperationCancelledException();
			}

			try
			{
				foreach (LogEntryExtract extract in extracts)
				{
					if (isEmptyString)
					{
						if (m_IsCancelling)
						{
							throw new OperationCancelledException();
						}
						RaiseFindEvent(extract, extract);
						if ((index % limit) == 0 || extract.Operation == LogEntryExtract.SimpleOperation.CreateTable)
						{
							HandleStatus(GetFindResultText(engine, extract), index, total);
						}
					}
					else
					{
						if (m_IsCancelling)
						{
							throw new OperationCancelledException();
						}

						// Checked before each entry, so the search stops by throwing once
						// MaxResults matches have been found. A value of 0 or less turns off the
						// limit.
						if (m_MaxResults > 0 && m_MatchFound_Count >= m_MaxResults)
						{
							throw new TooManyResultsException(String.Format(Messages.GetString("ERR_TOOMANYRESULTS"), m_MaxResults));
						}

						if ((index % limit) == 0 || extract.Operation == LogEntryExtract.SimpleOperation.CreateTable)
						{
							HandleStatus(GetFindResultText(engine, extract), index, total);
						}
						SearchSingle(engine, extract, query);
					}
					index++;
				}
				HandleStatus(String.Format(Messages.GetString(m_MatchFound_Count == 1 ? "MSG_COMPLETEONE" : "MSG_COMPLETEN"), m_MatchFound_Count), total, total);
			}
			catch (FindException)
			{
				throw;
			}
			catch (ObjectDisposedException)
			{
			}
		}
		#endregion // IFinder Members

		#region ICancellable Members
		/// <summary>
		/// Cancels the current operation
		/// </summary>
		public void CancelOperation()
		{
			// Only sets a flag; the running search sees it at its next check and throws
			// OperationCancelledException.
			m_IsCancelling = true;
		}
		#endregion // ICancellable Members

		#region IStatus Members
		/// <summary>
		/// Gets or sets the status event handler.
		/// </summary>
		/// <value>The status event handler.</value>
		public StatusEventHandler Status
		{
			get
			{
				return m_Status;
			}
			set
			{
				m_Status = value;
			}
		}

		/// <summary>
		/// Handles the status.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="step">The step.</param>
		/// <param name="max">The max.</param>
		private void HandleStatus(string message, int step, int max)
		{
			if (m_Status == null)
			{
				return;
			}
			// For example step 3 of 8 gives 37, because integer division rounds down. An empty
			// list counts as 100%.
			int completed = (max == 0 ? 100 : (step * 100) / max); // Do not divide by zero
			m_Status(this, (message == null ? new StatusEventArgs(completed) : new StatusEventArgs(message, completed)));
		}
		#endregion // IStatus Members

		#region Events
		/// <summary>
		/// Called when [match found].
		/// </summary>
		public event FindEventHandler MatchFound
		{
			// Synchronized locks this instance, so handlers can be added or removed safely from
			// several threads.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				m_MatchFound += value;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				m_MatchFound -= value;
			}
		}
		#endregion // Events

		#region IDataFind Members

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		public void Initialize()
		{
			// Must be called between searches; otherwise the count carries over and may hit
			// MaxResults too early.
			m_MatchFound_Count = 0;
			m_IsCancelling = false;
		}
		#endregion // IDataFind Members
	}
}
