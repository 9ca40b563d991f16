/*
 * Holds LogEntryExtract objects for one file id and log reader in CollectionBase's inner
 * ArrayList, presized from EngineSettings.ExtractListCapacity. GetFirstLsn and GetLastLsn read the
 * two ends of the list, so both throw on an empty list.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Reflection;
using Microsoft.Win32.SafeHandles;
using ZalriLio.LogRescue.Engine;
using ZalriLio.LogRescue.Engine.LogEntries;
using ZalriLio.LogRescue.Engine.Schemata;
using ZalriLio.LogRescue.Engine.SqlLogDataTypes;

[DefaultMember("Item")]
internal class LogEntryExtractList : CollectionBase
{
	private short fileId;
	private ILogFileReader logReader;

	public bool IsFileLogReader()
	{
		return logReader is FileLogReader;
	}

	internal short GetFileId()
	{
		return fileId;
	}

	internal ILogFileReader GetLogReader()
	{
		return logReader;
	}

	internal int GetCapacity()
	{
		return base.InnerList.Capacity;
	}

	internal LogEntryExtractList(short fileID, ILogFileReader logReader)
	{
		fileId = fileID;
		this.logReader = logReader;
		base.InnerList.Capacity = EngineSettings.ExtractListCapacity;
	}

	internal int Add(LogEntryExtract extract)
	{
		return base.InnerList.Add(extract);
	}

	internal bool Contains(LogEntryExtract extract)
	{
		return base.InnerList.Contains(extract);
	}

	internal LogEntryExtract GetItem(int index)
	{
		return (LogEntryExtract)base.InnerList[index];
	}

	internal void SetItem(int index, LogEntryExtract extract)
	{
		base.InnerList[index] = extract;
	}

	/// <summary>
	/// The default comparer calls each item's CompareTo with value, and that method accepts only a
	/// DateTime, so value must be one and the items must be ordered by timestamp.
	/// </summary>
	internal int Search(object value)
	{
		return base.InnerList.BinarySearch(value);
	}

	internal void TrimExcess()
	{
		// With a setting of 1000 and 900 items, the 100 spare slots exceed 50 and the list is
		// trimmed.
		if (base.InnerList.Capacity - base.InnerList.Count > (double)EngineSettings.ExtractListCapacity * 0.05)
		{
			base.InnerList.TrimToSize();
		}
	}

	internal LogSequenceNumber GetFirstLsn()
	{
		return GetItem(0).RecordLsn;
	}

	internal LogSequenceNumber GetLastLsn()
	{
		return GetItem(base.Count - 1).RecordLsn;
	}
}
