/*
 * Holds a current table schema and a list of earlier schema versions, each valid up to an LSN. It
 * also gathers LSN ranges into validUntilLsns as log records are fed in. GetSchemaAt picks the
 * matching version, and falls back to the current schema when history is off or no version
 * matches. AddLsn opens a new range for each LSN, except when the pending flag is set and the
 * single range still starts at LogSequenceNumber.abe; in that case it fills that start instead,
 * from the range's second item if one is present.
 */
using System;
using System.Collections;

using ZalriLio.LogRescue.Engine;
using ZalriLio.LogRescue.Engine.SqlLogDataTypes;
using ZalriLio.LogRescue.Engine.Schemata;

class SchemaHistoryTracker
{
	ArrayList validSchemata, validUntilLsns;
	bool insideLOP_BEGIN_XACT = false;
	bool insideLOP_COMMIT_XACT = false;
	bool hasSchemaHistory = false;
	bool rangeClosed = false;
	UInt32 fileID = 0;
	UInt32 blockOffset = 0;
	LogEngine engine;

	SqlTableSchemaInfo schema = null;

	private SchemaHistoryTracker() { }

	internal SchemaHistoryTracker(LogEngine engine)
	{
		this.engine = engine;
		validSchemata = new ArrayList(1);
		validUntilLsns = new ArrayList(1);
	}

	internal void SetCurrentSchema(SqlTableSchemaInfo value)
	{
		this.schema = value;
	}

	internal SqlTableSchemaInfo GetCurrentSchema()
	{
		return schema;
	}

	internal SqlTableSchemaInfo GetSchemaAt(LogSequenceNumber currentLsn)
	{
		if(this.hasSchemaHistory)
		{
			for(int count = validSchemata.Count, i = 0; i < count; ++i)
			{
				SchemaVersion version = (SchemaVersion)validSchemata[i];
				// The list is searched in order and the first version whose validUntil is not
				// below currentLsn wins. An LSN past every version falls back to the current
				// schema.
				if(!(currentLsn > version.validUntil))
				{
					return version.schema;
				}
			}
			return schema;
		}
		return schema;
	}

	internal void UpdatePendingLsn(LogSequenceNumber newLsn)
	{
		if(insideLOP_BEGIN_XACT)
		{
			insideLOP_BEGIN_XACT = false;
			((ArrayList)validUntilLsns[validUntilLsns.Count - 1])[0] = newLsn;
		}
	}

	internal void AddLsn(LogSequenceNumber newLsn)
	{
		if(insideLOP_COMMIT_XACT == true && validUntilLsns.Count == 1 && (LogSequenceNumber)((ArrayList)validUntilLsns[0])[0] == LogSequenceNumber.abe)
		{
			ArrayList range = (ArrayList)validUntilLsns[0];
			if(range.Count > 1)
			{
				range[0] = ((LogEntryExtract)range[1]).RecordLsn;
			}
			else
			{
				range[0] = newLsn;
			}
			insideLOP_COMMIT_XACT = false;
		}
		else
		{
			validUntilLsns.Add(new ArrayList(2));
			((ArrayList)validUntilLsns[validUntilLsns.Count - 1]).Add(newLsn);
			this.rangeClosed = false;
		}
		fileID = newLsn.FileSequenceNumber;
		blockOffset = newLsn.BlockOffset;
	}


	private class SchemaVersion
	{
		internal SqlTableSchemaInfo schema;
		internal LogSequenceNumber validUntil;

		internal SchemaVersion(SqlTableSchemaInfo schema, ref LogSequenceNumber validUntilLSN)
		{
			this.schema = schema;
			this.validUntil = validUntilLSN;
		}

		private SchemaVersion() {}
	}

	internal void SetPendingLsn(bool value)
	{
		// Once set, the flag stays true until AddLsn clears it.
		insideLOP_COMMIT_XACT = insideLOP_COMMIT_XACT ? true : value;
	}

	internal void SetRangeClosed(bool value)
	{
		// OR-ing keeps the range closed once it is closed; only AddLsn reopens it, when it starts
		// a new range.
		this.rangeClosed |= value;
	}
}
