/*
 * Defines an exception type carrying a message, optionally wrapping the underlying exception that
 * caused it.
 */
using System;

namespace ZalriLio.SQLBackup.Engine
{
	public class SQLBackupEngineException : Exception
	{
		public SQLBackupEngineException(string msg) : base(msg)
		{
		}

		public SQLBackupEngineException(string msg, Exception innerException) : base(msg, innerException)
		{
		}
	}
}
