/*
 * Builds an undo or redo SQL script from transaction-log extracts, writing batches through an
 * IBlockWriter. The first call that needs output writes a header comment, a USE statement and the
 * initial connection options. BeginTransaction and CommitTransaction keep a stack of named
 * transactions. Each AddSQL passes an extract to a TableScript, with this object as warning sink
 * and error-handler provider. EndScript requires every transaction to be committed and resets
 * identity-insert and option state. Summary can be read only after EndScript, and any later
 * building call throws.
 */
using System;
using System.Collections;
using System.Text;
using ZalriLio.LogRescue.Engine;
using ZalriLio.LogRescue.Engine.Helpers;
using ZalriLio.LogRescue.Scripting;
using ZalriLio.SQL.Shared;

internal class RecoveryScript : ISqlScript, IErrorHandlerProvider, IWarningSink
{
	private ZalriLio.LogRescue.Engine.IEngine engine;
	private ConnectionOptions initialOptions;
	private OptionsTracker optionsTracker;
	private ScriptType type;
	private IBlockWriter blockWriter;
	/// <summary>
	/// Names of the open transactions, innermost on top; its size sets the numeric suffix of new
	/// names and enforces the nesting limit.
	/// </summary>
	private Stack transactions;
	private bool begun;
	private bool ended;
	private bool isShortcutScript;
	private IdentityInsertTracker identityInsertTracker;
	private TableMigrationTracker migrationTracker;
	private Warnings warnings;
	private Summary summary;
	private ScriptingOptions scriptingOptions = new ScriptingOptions();

	public RecoveryScript
		(
		IEngine engine,
		ConnectionOptions connectionOptions,
		ScriptType type,
		IBlockWriter block
		) : this(engine, connectionOptions, type, block, false)
	{
	}

	public RecoveryScript
		(
		IEngine engine,
		ConnectionOptions connectionOptions,
		ScriptType type,
		IBlockWriter block,
        bool isShortcutScript
	)
	{
		this.engine = engine;
		// XACT_ABORT is switched on in the cloned options, not in the object the caller passed, so
		// the script starts with automatic rollback on error.
		initialOptions = (ConnectionOptions) connectionOptions.Clone();
		this.isShortcutScript = isShortcutScript;

		initialOptions["XACT_ABORT"].CurrentValue = ConnectionOptions.ON;

		optionsTracker = new OptionsTracker();

		this.type = type;
		blockWriter = block;
		transactions = new Stack();

		warnings = new Warnings();
	}

	public ConnectionOptions InitialOptions
	{
		get { return initialOptions; }
	}

	internal OptionsTracker OptionsTracker
	{
		get { return optionsTracker; }
	}

	internal ConnectionOptions CurrentOptions
	{
		get { return OptionsTracker.CurrentOptions; }
	}

	public ScriptType Type
	{
		get { return type; }
	}

	public Warnings Warnings
	{
		get { return warnings; }
	}

	public Summary Summary
	{
		get
		{
			if (false == ended)
				throw new ScriptNotEndedException("Script not yet ended.");
			return summary;
		}
	}

	public IBlockWriter BlockWriter
	{
		get { return blockWriter; }
	}

	#region Script Building Methods


	/// <summary>
	/// Must run only once; begun is set at the very end, so if any step throws, the script still
	/// counts as not begun.
	/// </summary>
	private void BeginScript()
	{
		if (begun)
			throw new ScriptAlreadyBegunException(Messages.GetString("ERR_ALREADYBEGUN"));

		StringBuilder header = new StringBuilder();
		DateTime now = DateTime.Now;
		header.Append(String.Format(Messages.GetString("MSG_CREATION"), now.ToShortDateString(), now.ToLongTimeString()));
		header.Append("\r\n");
		header.Append(Messages.GetString("MSG_COPYRIGHT"));
		header.Append("\r\n");

		String databaseName = engine.ConnectionProperties.DatabaseName;
		header.Append(String.Format(Messages.GetString("MSG_RECOVERY"),
			Messages.GetString(Type == ScriptType.Undo ? "MSG_UNDO" : "MSG_REDO"),
			engine.ConnectionProperties.ServerName,
			databaseName));
		header.Append("\r\n");

		// The summary keeps the header text without the comment delimiters added on the next two
		// lines.
		summary = new Summary(header.ToString(), type, warnings);

		header.Insert(0, "/*\r\n");
		header.Append("*/\r\n");
		blockWriter.AddBatch(header.ToString());
		blockWriter.AddBatch("USE [" + SqlValueHelper.EscapeTSQLIdentifierProblematicCharacters(databaseName) + "]");
		blockWriter.AddBatchMarker();

		identityInsertTracker = new IdentityInsertTracker();
		migrationTracker = new TableMigrationTracker(blockWriter, this, this);

		// The trackers are created here rather than in the constructor, so AddSQL and EndScript
		// depend on the script having begun.
		optionsTracker.PushOptions(blockWriter, InitialOptions);

		// Each of these script options left off produces a high-severity warning, which is also
		// written into the script as a comment.
		if (false == scriptingOptions.DisableTriggers)
			Warning(null, Messages.GetString("WARN_TRIGGERSENABLED"), WarningSeverity.High);

		if (false == scriptingOptions.DisableForeignKeys)
			Warning(null, Messages.GetString("WARN_FOREIGNKEYSENABLED"), WarningSeverity.High);

		if (false == scriptingOptions.DisableCascadeDeletes)
			Warning(null, Messages.GetString("WARN_CASCADEDELETESENABLED"), WarningSeverity.High);

		begun = true;
	}

	private void EnsureBegun()
	{
		if (false == begun)
		{
			BeginScript();
		}
	}

	private string GetTransactionName()
	{
		// The suffix is one more than the number of open transactions. For example, the first undo
		// transaction is ZALRILIO_LOGRESCUE_UNDO_1 and one nested inside it is
		// ZALRILIO_LOGRESCUE_UNDO_2. Names are reused after a commit.
		return "ZALRILIO_LOGRESCUE_" + ((ScriptType.Undo == Type) ? "UNDO" : "REDO") + "_" + (transactions.Count + 1);
	}

	public string BeginTransaction()
	{
		ThrowIfEnded();
		EnsureBegun();

		// At most nine transactions may be open at once; a tenth BeginTransaction throws before
		// anything is written.
		if (transactions.Count >= 9)
			throw new TransactionNestingOverflowException(Messages.GetString("ERR_TRANSACTIONOVERFLOW"));

		string transactionName = GetTransactionName();
		transactions.Push(transactionName);

		blockWriter.AddBatch("BEGIN TRANSACTION " + transactionName + "\r\n");

		return transactionName;
	}

	public string CurrentTransaction
	{
		get
		{
			if (transactions.Count == 0)
				return null;
			return (string)transactions.Peek();
		}
	}

	public void CommitTransaction()
	{
		ThrowIfEnded();
		EnsureBegun();

		if (transactions.Count == 0)
			throw new NoOpenTransactionException(Messages.GetString("ERR_NOTRANSACTION"));

		// Commits the innermost open transaction by name and removes it from the stack.
		blockWriter.AddBatch("\r\nCOMMIT TRANSACTION " + ((string)transactions.Pop()) + "\r\n");
	}
        
	public void EndBatch()
	{
		ThrowIfEnded();
		EnsureBegun();
		blockWriter.AddBatchMarker();
	}

	public void EndScript()
	{
		ThrowIfEnded();
		EnsureBegun();

		// Open transactions are popped while the message is built, so the stack is empty once this
		// exception is thrown.
		if (transactions.Count != 0)
		{
			StringBuilder unCommitted = new StringBuilder();
			while (transactions.Count > 0)
			{
				if (unCommitted.Length > 0)
					unCommitted.Append(", ");
				unCommitted.Append(transactions.Pop());
			}

			throw new UncommittedOpenTransactionException(String.Format(Messages.GetString("ERR_OPENTRANSACTIONS"), unCommitted.ToString()));
		}

		if (summary.OperationCount == 0)
		{
			Warning(null, Messages.GetString(""), WarningSeverity.ShowStopper);
		}

		// Identity-insert state is reset and every pushed options level is popped before the
		// writer is stopped, so those statements are still written.
		identityInsertTracker.Reset(blockWriter);

		while (optionsTracker.Depth > 0)
			optionsTracker.PopOptions(blockWriter);

		// Only an ExecutionBlock writer is told to stop writing; other writers are left as they
		// are.
		if (blockWriter is ExecutionBlock)
			((ExecutionBlock) blockWriter).StopWriting();

		ended = true;
	}

	public bool IsEnded
	{
		get { return ended; }
	}

	private void ThrowIfEnded()
	{
		if (IsEnded)
			throw new ScriptAlreadyEndedException(Messages.GetString("ERR_ENDED"));
	}


	/// <summary>
	/// Does not check or begin the script itself, so a method that begins it, such as
	/// BeginTransaction, must already have been called. A generation failure becomes a show-stopper
	/// warning instead of an exception.
	/// </summary>
	public void AddSQL(ZalriLio.LogRescue.Engine.LogEntryExtract extract)
	{
		try
		{
			new TableScript(blockWriter, summary, isShortcutScript, this, this, identityInsertTracker, migrationTracker, engine, scriptingOptions, extract).GenerateScript(Type);
		}
		catch (ScriptGenerationException be)
		{
			Warning(null, be.Message, WarningSeverity.ShowStopper);
		}
	}


	public void AddSQL(ILogEntryExtractList extracts)
	{
		ThrowIfEnded();
		EnsureBegun();

		// It's important that the extracts are added in reverse order for Undo scripts
		bool reverse = Type == ScriptType.Undo;

		// Only extracts marked as user-selected are scripted; the rest are dropped before sorting.
		ArrayList filteredExtracts = new ArrayList();

		// Add all of the user selected extracts in whereever they appear in the list
		for (int i = 0, len = extracts.Count; i < len; i++)
		{
			LogEntryExtract extract = extracts[i];
			if (extract.UserSelected)
				filteredExtracts.Add(extract);
		}

		// It is entirely possible that the extracts may not be in transaction order.
		// Ensure that they are at this point.
		filteredExtracts.Sort(new RecoveryScript.LsnComparer(reverse));

		// A failed extract is recorded as a show-stopper warning, and the loop goes on with the
		// next one.
		foreach (LogEntryExtract extract in filteredExtracts)
		{
			try
			{
				new TableScript(blockWriter, summary, isShortcutScript, this, this, identityInsertTracker, migrationTracker, engine, scriptingOptions, extract).GenerateScript(Type);
			}
			catch (ScriptGenerationException be)
			{
				Warning(null, be.Message, WarningSeverity.ShowStopper);
			}
		}
	}
	#endregion

	public string GetErrorHandlerSQL()
	{
		StringBuilder builder = new StringBuilder();
		AppendErrorHandlerSQL(builder);
		return builder.ToString();
	}

	public void AppendErrorHandlerSQL(StringBuilder buffer)
	{
		// Emits a rollback check only when XACT_ABORT is off in the current options. With the
		// initial options it is on, so nothing is appended until a tracked change turns it off.
		// The rollback names the innermost open transaction.
		if (CurrentOptions.IsOff("XACT_ABORT"))
			buffer.Append("\nIF @@ERROR <> 0 ROLLBACK TRANSACTION " + CurrentTransaction + "\n");
	}

	public void Warning(string tableName, string message, WarningSeverity severity)
	{
		// The warning is stored in the warnings list and also written to the script as a single
		// SQL comment batch.
		blockWriter.AddBatch("-- " + warnings.AddWarning(tableName, message, severity).ToString());
	}

	public void Reset()
	{
	}

	public StatusEventHandler StatusHandler
	{
		get { return null; }
		set { }
	}

	#region Nested type: LsnComparer

	private class LsnComparer : IComparer
	{
		private bool reverse;

		public LsnComparer(bool reverse)
		{
			this.reverse = reverse;
		}

		#region IComparer Members

		/// <summary>
		/// Orders extracts by LSN, ascending for redo and descending for undo, so the newest change
		/// in an undo script is undone first.
		/// </summary>
		public int Compare(object o1, object o2)
		{
			ZalriLio.LogRescue.Engine.LogEntryExtract l1 = (ZalriLio.LogRescue.Engine.LogEntryExtract) o1;
			ZalriLio.LogRescue.Engine.LogEntryExtract l2 = (ZalriLio.LogRescue.Engine.LogEntryExtract) o2;
			return reverse ?
				l2.LSN.CompareTo(l1.LSN)
				:
				l1.LSN.CompareTo(l2.LSN);
		}

		#endregion
	}

	#endregion
}
