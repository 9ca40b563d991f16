/*
 * Checks SQL Server connections and collects backup device paths for a database from the msdb
 * backup history. VerifyConnection opens a connection only to run VerifySQLServerVersion, which
 * accepts a major version of 8 and nothing else. Register runs that same check, then appends each
 * device name the query returns to the list exposed by LogFiles. Each method opens and disposes
 * its own connection.
 */
using System;
using System.Data.SqlClient;
using System.ComponentModel;

using ZalriLio.LogRescue.Project;

namespace ZalriLio.LogRescue.Engine
{
	/// <summary>
	/// Represents a database.
	/// </summary> 
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class Database
	{
		/// <summary>
		/// Register only appends, so calling it twice adds every path again.
		/// </summary>
		LogFiles m_LogFiles = new LogFiles();
		
		/// <summary>
		/// Main constructor.
		/// </summary>
		public Database()
		{ }

    /// <summary>
    /// Attempts to connect to the database.  Throws exceptions on errors.
    /// </summary>
    public static void VerifyConnection(ConnectionProperties connectionProperties)
    {
      SqlConnection sqlConnection = connectionProperties.NewConnection();
      try
      {
        sqlConnection.Open();

        VerifySQLServerVersion(sqlConnection);
      }
      finally
      {
        sqlConnection.Close();
        sqlConnection.Dispose();
      }
    }

    /// <summary>
    /// Verify that connection or throw exception
    /// </summary>
    private static void VerifySQLServerVersion(SqlConnection connection)
    {
      string fullServerVersion = connection.ServerVersion;
      int firstSeparator = fullServerVersion.IndexOf(".");
      // If ServerVersion has no dot, IndexOf returns -1 and Substring throws before the version
      // check.
      int majorServerVersion = System.Convert.ToInt32(fullServerVersion.Substring(0, firstSeparator));

      if (majorServerVersion != 8)
      {
        throw new InvalidSQLServerVersionException(String.Format(global::Messages.FastRes("ERR_INVALIDSERVERVERSION"), connection.DataSource, fullServerVersion));
      }
    }

		/// <summary>
		/// Registers a database connection and determines the other log files that exist for
		/// the given log files.
		/// </summary>
		public void Register(ConnectionProperties connectionProperties)
		{
      SqlConnection connection = connectionProperties.NewConnection();

			string sqlString = 
				@"
SELECT distinct bmf.physical_device_name, bs.backup_finish_date
FROM msdb..backupmediafamily AS bmf LEFT OUTER JOIN msdb..backupset AS bs
ON bmf.media_set_id = bs.media_set_id
WHERE bmf.media_set_id IN (SELECT media_set_id FROM msdb..backupset WHERE database_name = @databaseName AND type LIKE '[LDI]'
AND database_creation_date IN (SELECT MAX(database_creation_date) FROM msdb..backupset 
WHERE database_name = @databaseName)
)
AND bmf.device_type IN (2,7,102)
ORDER BY bs.backup_finish_date DESC";

			SqlCommand sqlCommand = new SqlCommand(sqlString, connection);
			sqlCommand.Parameters.AddWithValue("@databaseName", connectionProperties.DatabaseName);
			// CommandTimeout is in seconds, so 100 * 60 allows 6000 seconds, or 100 minutes.
			sqlCommand.CommandTimeout = 100 * 60;
			SqlDataReader sqlDataReader = null;
			try
			{
			connection.Open();

			VerifySQLServerVersion(connection);

			sqlDataReader = sqlCommand.ExecuteReader();

			while (sqlDataReader.Read())
			{
				m_LogFiles.Add(new LogFile((string)sqlDataReader["physical_device_name"]));
			}
	
			}
			finally
			{
				if (sqlDataReader != null)
					sqlDataReader.Close();
				sqlCommand.Dispose();
				connection.Close();
				connection.Dispose();
			}
		}

		/// <summary>
		/// Returns the list of log files.
		/// </summary>
		public LogFiles LogFiles
		{
			get
			{
				return m_LogFiles;
			}
		}
	}
}
