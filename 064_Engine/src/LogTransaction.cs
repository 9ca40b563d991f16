/*
 * Holds one transaction found in a log: its position fields, a mark flag, and a TransactionDetails
 * object carrying the id, timestamp and user id.
 */
using System;

internal class LogTransaction
{
	private int		m_Sequence;
	private short	m_FileId;
	private int		m_Slot;
	private int		m_EntryIndex;
	private short	m_SourceFileId;
	private LogTransaction.TransactionDetails m_Details;
	private bool	m_IsMarked = false;

	/// <summary>
	/// Sequence starts at -1 and Slot at 0. FileId and SourceFileId both start as the given file
	/// id, and their setters can later make them differ.
	/// </summary>
	internal LogTransaction(ZalriLio.LogRescue.Engine.SqlLogDataTypes.TransactionID transactionID, int index, short fileId, DateTime dateTime, short userID)
	{
		m_Details		= new LogTransaction.TransactionDetails(transactionID, dateTime, userID);
		m_Sequence		= -1;
		m_FileId		= fileId;
		m_Slot			= 0;
		m_EntryIndex	= index;
		m_SourceFileId	= fileId;
	}

	/// <summary>
	/// Transaction, Timestamp and UserId read and write through m_Details. Assigning a new Details
	/// therefore replaces all three, and a Details object shared by two transactions changes for
	/// both.
	/// </summary>
	internal ZalriLio.LogRescue.Engine.SqlLogDataTypes.TransactionID Transaction
	{
		get {return m_Details.Transaction;}
		set {m_Details.Transaction = value;}
	}

	internal int Sequence
	{
		get {return m_Sequence;}
		set {m_Sequence = value;}
	}

	internal short FileId
	{
		get {return m_FileId;}
		set {m_FileId = value;}
	}

	internal LogTransaction.TransactionDetails Details
	{
		get {return m_Details;}
		set {m_Details = value;}
	}

	internal int EntryIndex
	{
		get {return m_EntryIndex;}
		set {m_EntryIndex = value;}
	}

	internal short SourceFileId
	{
		get {return m_SourceFileId;}
		set {m_SourceFileId = value;}
	}

	internal DateTime Timestamp
	{
		get {return m_Details.timestamp;}
		set {m_Details.timestamp = value;}
	}

	internal short UserId
	{
		get {return m_Details.userId;}
		set {m_Details.userId = value;}
	}

	internal int Slot
	{
		get {return m_Slot;}
		set {m_Slot = value;}
	}

	internal bool IsMarked
	{
		get {return m_IsMarked;}
		set {m_IsMarked = value;}
	}

	internal class TransactionDetails
	{
		internal ZalriLio.LogRescue.Engine.SqlLogDataTypes.TransactionID Transaction;
		internal DateTime timestamp;
		internal short userId;

		/// <summary>
		/// Private, so code outside the class must supply all three values.
		/// </summary>
		private TransactionDetails()
		{
		}

		internal TransactionDetails(ZalriLio.LogRescue.Engine.SqlLogDataTypes.TransactionID transactionID, DateTime dateTime, short userID)
		{
			Transaction	= transactionID;
			timestamp	= dateTime;
			userId		= userID;
		}
	}
}
