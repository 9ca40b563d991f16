/*
 * Wraps the shared SQL Server helper calls so that a failure returns an empty array and keeps the
 * exception for LastError, while server discovery falls back to a single "(local)" entry.
 */
using System;
using ZalriLio.SQLToolsUI.ProjectConfiguration;

internal sealed class SqlServerDatabaseSource : IDatabaseSource, IServerSource
{
	private Exception m_LastError;

	string IDatabaseSource.LastError
	{
		get { return m_LastError == null ? null : m_LastError.Message; }
	}

	public string[] GetDatabases(string server, bool force)
	{
		try
		{
			// Cleared before each fetch so LastError reflects only the most recent call.
			m_LastError = null;
			// Passes true with empty username and password; the overload below passes false with
			// the caller's credentials.
			return ZalriLio.Shared.SQL.Server.SQLServer.GetDatabases(server, true, "", "", force);
		}
		catch (Exception e)
		{
			m_LastError = e;
			return new string[0];
		}
	}

	public string[] GetDatabases(string server, string username, string password, bool force)
	{
		try
		{
			m_LastError = null;
			return ZalriLio.Shared.SQL.Server.SQLServer.GetDatabases(server, false, username, password, force);
		}
		catch (Exception e)
		{
			m_LastError = e;
			return new string[0];
		}
	}

    public string[] GetServers(bool force)
    {
        try
        {
            return ZalriLio.Shared.SQL.Server.SQLServerInstances.GetAvailable(force);
        }
        catch
        {
            return new[] { "(local)" };
        }
    }

	/// <summary>
	/// False because each fetch overwrites the shared m_LastError field without any locking.
	/// </summary>
	public bool IsThreadSafe
	{
		get { return false; }
	}
}
