/*
 * Decides whether a string or binary value must be split across batches when written, by comparing
 * its length with a limit for the column's SQL type on the side picked by runOnTwo.
 */
using System.Data.SqlTypes;
using ZalriLio.SQLDataCompare.Engine.FolderReader;
using SpatialCLRType = ZalriLio.SQLDataCompare.Engine.SpatialCLRType;

namespace ZalriLio.SQLDataCompare.Engine
{
	internal static class LargeValueWriter
	{
		internal static bool NeedsToBeWrittenOutInMoreThanOneBatch(
			IWriterBase writer, object value, FieldPair fieldPair, bool runOnTwo,
			ZalriLio.DalbeBex.Engine.IDatabaseObject target)
		{
			var type = fieldPair.SqlType(runOnTwo);
			var isAzure = target.Database.SqlServerVersionInfo.IsAzure;
			var sqlString = value as string;
			if (sqlString != null)
			{
				// Strings bound for Azure are never split; otherwise NChar over 4000 characters or
				// NVarChar over 8000 needs splitting, so a 4001-character NChar value returns
				// true.
				if (isAzure) return false;

				switch (type)
				{
					case ZalriLio.DalbeBex.Engine.SqlType.NChar:
						if (sqlString.Length > 4000) return true;
						break;
					case ZalriLio.DalbeBex.Engine.SqlType.NVarChar:
						if (sqlString.Length > 8000) return true;
						break;
				}
			}
			var blob = value as Blob;
			if (blob != null)
			{
				var byteArray = blob.ByteArray;
				var field = fieldPair.Field(runOnTwo);
				// Spatial values, script-folder targets, string writers, Azure targets and
				// filestream columns are never split; otherwise only VarBinary over 8000 bytes is.
				if (value is SpatialCLRType
				    || (writer as IWriter)?.Database?.DatabaseSource == ZalriLio.DalbeBex.Engine.DatabaseSource.ScriptFolder || writer is StringWriterBase
				    || isAzure || field.Field.Filestream)
				{
					return false;
				}

				switch (type)
				{
					case ZalriLio.DalbeBex.Engine.SqlType.VarBinary:
						if (byteArray.Length > 8000) return true;
						break;
				}
			}
			return false;
		}
	}
}
