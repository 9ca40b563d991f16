/*
 * Disposable holder that exposes an ADO.NET SqlConnection to its users.
 */
using System;
using System.Data.SqlClient;

namespace ZalriLio.SqlPrompt.Metadata
{
	public interface ISqlConnectionWrapper : IDisposable
	{
		SqlConnection Connection { get; }
	}
}
