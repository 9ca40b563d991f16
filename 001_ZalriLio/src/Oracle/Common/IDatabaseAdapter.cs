/*
 * Disposable connection over the Devart Oracle provider. It runs scripts with an optional error
 * callback, queries returning a DbDataReader and non-queries returning an int, and reports the
 * server version.
 */
using System;
using Devart.Data.Oracle;

namespace ZalriLio.Oracle.Common
{
	public interface IDatabaseAdapter : IDisposable
	{
		string ConnectionString { get; }
		string UserId { get; }
		OracleConnectMode ConnectMode { get; }
		void ExecuteScript(string sql, Action<ScriptErrorArgs> onError = null);
		System.Data.Common.DbDataReader Execute(string sql);
		int ExecuteNonQuery(string sql);
		void Close();
		string GetDbVersion();
	}
}
