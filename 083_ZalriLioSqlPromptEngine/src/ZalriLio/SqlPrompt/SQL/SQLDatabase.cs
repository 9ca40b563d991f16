/*
 * Holds a database's name, compatibility level, server version and a status flag set. The flags
 * are derived once from raw catalog values in the constructor, and the instance is read-only
 * afterwards.
 */
namespace ZalriLio.SqlPrompt.SQL
{
	public class SQLDatabase
	{
		string databaseName;
		int compatabilityMode;
		SQLDatabaseStatus status;
		SQLServerVersion version;
		/// <summary>
		/// status starts at its default value and is built up by OR-ing flags. A one-byte sid whose
		/// byte is 1, on a server with major version above 7, gives SystemOwned. A null sid, any
		/// other sid, or major version 7 or lower gives UserOwned.
		/// </summary>
		internal SQLDatabase(string databaseName, int compatabilityMode, int sqlStatusValue, byte[] sid,SQLServerVersion version) {
			this.databaseName = databaseName;
			this.compatabilityMode = compatabilityMode;
			this.version = version;
            // if Database Owner=dbo, set database owner status
            if (version.Major > 7 && sid != null && sid.Length == 1 && ((int)sid[0]) == 1) {
                status = status | SQLDatabaseStatus.SystemOwned;
            }else{
                status = status | SQLDatabaseStatus.UserOwned;
            }

			// refer to status values in sysdatabases in msdn
			// http://msdn.microsoft.com/library/default.asp?url=/library/en-us/tsqlref/ts_sysdat_9lz5.asp
			if((sqlStatusValue & 512) == 512) 
			{
				// Each bit is tested independently, so flags combine: a status value of 768 (512 +
				// 256) yields OffLine and Suspect alongside the ownership flag.
				status = status | SQLDatabaseStatus.OffLine;
			}
			if((sqlStatusValue & 256) == 256) 
			{
				status = status | SQLDatabaseStatus.Suspect;
			}
			if((sqlStatusValue & 128) == 128) 
			{				
				status = status | SQLDatabaseStatus.InRecovery;
			}
			if((sqlStatusValue & 64) == 64) 
			{
				status = status | SQLDatabaseStatus.NotRecoveredYet;
			}
			if((sqlStatusValue & 32) == 32) 
			{
				status = status | SQLDatabaseStatus.CrashedWhileLoading;
			}
		}

		public string DatabaseName 
		{
			get 
			{
				return databaseName;
			}
		}

		public int CompatabilityMode
		{
			get 
			{
				return compatabilityMode;
			}
		}

		public SQLDatabaseStatus Status
		{
			get 
			{
				return status;
			}
		}

		public SQLServerVersion ServerVersion
		{
			get 
			{
				return version;
			}
		}

		public override string ToString()
		{
			return DatabaseName;
		}
	}
}
