/*
 * Runs Oracle dictionary queries through IDatabaseAdapter to list schemas, find the current user
 * and DBA-related privileges, classify the database version, and kill a user's sessions. Methods
 * taking an ILiveDataSource open their own connection with
 * DatabaseConnection.CreateOpenOracleConnection and dispose it before returning. The
 * IDatabaseAdapter overloads use the caller's connection. Readers come from ExecuteDataReader,
 * which tries query texts in order and moves to the next one on an OracleException. Database
 * versions are cached per connection string in a static dictionary shared by all callers.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Oracle.Utils.DataReaders;
using ZalriLio.Oracle.Common;
using ZalriLio.Shared.Utils.Logging;
using Devart.Data.Oracle;

namespace ZalriLio.Oracle.Utils
{
	using DatabaseConnection = global::ZalriLio.Oracle.Common.DatabaseConnection;

	/// <summary>
	/// Database that provides db related extension methods
	/// </summary>
	public static class DatabaseUtils
	{
		/// <summary>
		/// The {0} slot takes the user name prepared by GetPermissionsReader. UNION merges direct
		/// grants with grants held through roles on DBA_ objects and drops duplicate names.
		/// </summary>
		private const string c_ListOfAccessiblePermissions =
			"SELECT table_name FROM all_tab_privs WHERE grantee = '{0}' AND table_name LIKE 'DBA_%' UNION SELECT table_name FROM role_tab_privs WHERE table_name LIKE 'DBA_%'";

		private const string c_CurrentUser =
			"SELECT user FROM dual";

		private const string c_ListThatAllowToAssignDbaPermissions =
			"select privilege from SESSION_PRIVS where privilege like 'SELECT ANY DICTIONARY'";

		private static readonly IMessageLogger s_Logger = LogManager.GetLogger("DatabaseUtils");
		/// <summary>
		/// Filled by GetDatabaseVersion and never emptied here, so a connection string keeps its
		/// first classified version for the life of the process.
		/// </summary>
		private static readonly ConcurrentDictionary<string, DatabaseVersion> s_DatabaseVersionCache = new ConcurrentDictionary<string, DatabaseVersion>();
		/// <summary>
		/// This assembly's own version, which InterpretDatabaseVersion uses to choose the oldest
		/// database it accepts.
		/// </summary>
		private static readonly Version s_ProductVersion = typeof(DatabaseUtils).Assembly.GetName().Version;

		/// <summary>
		/// Returns true if the object is null or is DBNull
		/// </summary>
		public static bool IsNullOrDBNull(this object o)
		{
			return o == null || Convert.IsDBNull(o);
		}

		/// <summary>
		/// Returns the schemas available on the connection
		/// </summary>
		public static Schema[] GetSchemas(IDatabaseAdapter conn)
		{
			var schemas = new List<Schema>();

			using (IDataReader reader = GetSchemasReader(conn))
			{
				while (reader.Read())
					schemas.Add(new Schema { SchemaName = reader["USERNAME"] as string, IsEmpty = (string)reader["IS_EMPTY"] == "TRUE" });
			}

			// OrderBy uses Schema.CompareTo, so the array is sorted by SchemaName.
			return schemas.OrderBy(x => x).ToArray();
		}

		public static string GetCurrentUser(IDatabaseAdapter conn)
		{
			using (IDataReader reader = conn.Execute(c_CurrentUser))
			{
				reader.Read();
				return reader.GetString(0);
			}
		}

		public static Permissions GetListOfAccessiblePermissions(ILiveDataSource dataSource, IDatabaseAdapterFactory databaseAdapterFactory)
		{
			Permissions retVal = null;
			using (var conn = DatabaseConnection.CreateOpenOracleConnection(dataSource, "GetDbaPermissions", databaseAdapterFactory))
			{
				try
				{
					// When no user id is configured, the session user is queried first.
					string userId = dataSource.UserId ?? GetCurrentUser(conn);
					retVal = GetPermissions(conn, userId);
				}
				catch (Exception ex)
				{
					// A failure after the connection opens is only logged, and null is returned.
					s_Logger.Error(ex.Message);
				}
			}
			return retVal;
		}

		public static Permissions GetPermissions(IDatabaseAdapter conn, string userId)
		{
			var tables = new HashSet<string>();
			using (IDataReader reader = GetPermissionsReader(conn, userId))
			{
				while (reader.Read())
				{
					string table = (string)reader["TABLE_NAME"];
					if (!tables.Contains(table))
					{
						tables.Add(table);
					}
				}
			}
			return new Permissions(tables, userId);
		}

		public static List<string> GetPermissionsThatAllowAssignDbaPermissions(IDatabaseAdapter conn)
		{
			var result = new List<string>();
			using (IDataReader reader = GetListThatAllowToAssignDbaPermissions(conn))
			{
				while (reader.Read())
				{
					string table = (string)reader["PRIVILEGE"];
					// Skips duplicates while keeping the order in which the reader returns rows.
					if (!result.Contains(table))
					{
						result.Add(table);
					}
				}
			}

			return result;
		}

		public static IDataReader GetSchemasReader(IDatabaseAdapter conn)
		{
			// A SysDba connection reads the dba_ views; any other connection reads the all_ views.
			return ExecuteDataReader(conn, GetUsersScripts(conn.ConnectMode == OracleConnectMode.SysDba));
		}

		internal static IDataReader GetPermissionsReader(IDatabaseAdapter conn, string userId)
		{
			// A user id in double quotes is unquoted and keeps its case, and any other is
			// upper-cased. Quotes are then doubled: "\"Scott\"" gives Scott, and o'neil gives
			// O''NEIL.
			var query = string.Format(c_ListOfAccessiblePermissions, EscapeSqlLiteral(DatabaseConnection.IsUserIdBetweenDoubleQuotes(userId) ? NormalizeSchema(userId) : userId.ToUpper()));
			return ExecuteDataReader(conn,
				new[]
					{
						query
					});
		}

		internal static IDataReader GetListThatAllowToAssignDbaPermissions(IDatabaseAdapter conn)
		{
			return ExecuteDataReader(conn,
				new[]
					{
						c_ListThatAllowToAssignDbaPermissions
					});
		}

		private static string EscapeSqlLiteral(string value)
		{
			// O'Neil becomes O''Neil; null stays null.
			return value?.Replace("'", "''");
		}

		private static string[] GetUsersScripts(bool dba)
		{
			var all_dba_users = dba ? "dba_users" : "all_users";
			var all_dba_objects = dba ? "dba_objects" : "all_objects";

			// Three queries in order of preference, each returning USERNAME and IS_EMPTY. The
			// first counts owned objects through sys.obj$, the second derives emptiness from set
			// operations over the users and objects views, and the third lists every user as not
			// empty.
			return new[]
					{
						"SELECT  u.username,\r\n        (case\r\n          when COUNT( o.obj#) > 0 then 'FALSE'\r\n          else 'TRUE'\r\n        end) as is_empty\r\n  FROM  sys.obj$ o, " + all_dba_users +
						" u\r\n WHERE  u.user_id = o.owner# (+)\r\n GROUP  BY username",
						string.Format(
							" (SELECT username, 'TRUE' as is_empty from {0}\r\n minus\r\n select owner, 'TRUE' as  is_empty from {1})\r\n union all\r\n ( SELECT username, 'FALSE' as is_empty from {0}\r\n intersect\r\n select owner, 'FALSE' as is_empty from {1})",
							all_dba_users, all_dba_objects),
						"SELECT u.username, 'FALSE' as is_empty FROM " + all_dba_users + " u"
					};
		}

		private static IDataReader ExecuteDataReader(IDatabaseAdapter conn, string[] scripts)
		{
			int i;
			// Every script but the last is tried with OracleException swallowed; other exception
			// types propagate at once. The array needs at least one element, since the final call
			// indexes scripts[i].
			for (i = 0; i < scripts.Length - 1; i++)
			{
				try
				{
					return conn.Execute(scripts[i]);
				}
				// try next one if we don't have permissions, or invalid identifier, etc
				catch (OracleException)
				{
				}
			}
			// do not catch the exception the last time
			try
			{
				// At this point i equals scripts.Length - 1, the last script.
				return conn.Execute(scripts[i]);
			}
			catch (OracleException ex)
			{
				//ORA-00942: table or view does not exist
				if (ex.Code == 942)
				{
					// On ORA-00942 the result is a one-row reader that names only the connection's
					// user, upper-cased, as not empty. It uses the USERNAME and IS_EMPTY columns
					// that GetSchemas reads.
					var retObj = new List<KeyValuePair<string, IList<object[]>>>
					                 	{
					                 		new KeyValuePair<string, IList<object[]>>("user", new List<object[]> { new object[] { conn.UserId.ToUpper(), "FALSE" } })
					                 	};
					return new ArrayDataReader(retObj, new Dictionary<string, int> { { "USERNAME", 0 }, { "IS_EMPTY", 1 } });
				}

				throw;
			}
		}

		/// <summary>
		/// Returns the schemas of the current connection
		/// </summary>
		public static Schema[] GetSchemasFromDataSource(ILiveDataSource live, IDatabaseAdapterFactory databaseAdapterFactory)
		{
			using (var conn = DatabaseConnection.CreateOpenOracleConnection(live, "GetSchemas", databaseAdapterFactory))
				return GetSchemas(conn);
		}
		
		/// <summary>
		/// Normalizes an schema to upper case or exact match
		/// </summary>
		public static string NormalizeSchema(this string token)
		{
			//if the schema name is quoted between ", we need a exact match
			if (token.StartsWith("\"", StringComparison.Ordinal) && token.EndsWith("\"", StringComparison.Ordinal) && token.Length >= 2)
			{
				return token.Substring(1, token.Length - 2);
			}
			
			// "\"MixedCase\"" returns MixedCase and scott returns SCOTT. A lone '"' fails the
			// length check and is returned upper-cased.
			return token.ToUpper();
		}

		/// <summary>
		/// Gets the database version. E.g. GetDatabaseVersion(connection)
		/// </summary>
		public static DatabaseVersion GetDatabaseVersionFromDataSource(ILiveDataSource live, IDatabaseAdapterFactory databaseAdapterFactory)
		{
			using (var conn = DatabaseConnection.CreateOpenOracleConnection(live, "GetVersion", databaseAdapterFactory))
				return GetDatabaseVersion(conn);
		}

		public static DatabaseVersion GetDatabaseVersion(IDatabaseAdapter connection)
		{
			DatabaseVersion dbVersion;

			// The key is the full connection string, so two different strings for one database are
			// cached separately.
			if (s_DatabaseVersionCache.TryGetValue(connection.ConnectionString, out dbVersion))
				return dbVersion;

			string versionstr = connection.GetDbVersion();

			s_Logger.Trace("Database version: " + versionstr);

			dbVersion = InterpretDatabaseVersion(versionstr);
			// When two callers miss the cache at once, both query the server, and TryAdd keeps the
			// first stored result.
			s_DatabaseVersionCache.TryAdd(connection.ConnectionString, dbVersion);

			return dbVersion;
		}

		/// <summary>
		/// Gets the database version string. E.g. GetDbVersion(connection)
		/// </summary>
		public static string GetDbVersion(ILiveDataSource live, IDatabaseAdapterFactory databaseAdapterFactory)
		{
			using (var conn = DatabaseConnection.CreateOpenOracleConnection(live, "GetVersion", databaseAdapterFactory))
				return conn.GetDbVersion();
		}

		/// <summary>
		/// returns true if the connection user is dba
		/// </summary>
		public static bool IsDbaUser(ILiveDataSource live, IDatabaseAdapterFactory databaseAdapterFactory)
		{
			string dbaUserScript = "SELECT username FROM dba_users WHERE username = user";
			using (var conn = DatabaseConnection.CreateOpenOracleConnection(live, "DbaUserScript", databaseAdapterFactory))
			{
				try
				{
					// A true result only means the query on dba_users ran. Any exception makes the
					// result false, and finally closes the connection on both paths.
					conn.Execute(dbaUserScript);
				}
				catch (Exception)
				{
					return false;
				}
				finally
				{
					conn.Close();
				}
				return true;
			}
		}

		/// <summary>
		/// Interprets the version info returned by v$version to get the product version.
		/// </summary>
		internal static DatabaseVersion InterpretDatabaseVersion(string versionstr)
		{
			// A null version string is treated as 11g.
			if (versionstr == null)
				return DatabaseVersion.ElevenG;

			// "12.1.0.2.0" parses to [12, 1, 0, 2, 0]. Text without a leading number gives an
			// empty array and ends as ElevenG.
			int[] version = ParseVersion(versionstr).ToArray();
			if (version.Length >= 1)
			{
				// Assembly major version 6 or later rejects databases below 11; older assemblies
				// accept version 9 and up.
				if (s_ProductVersion.Major >= 6)
				{
					if (version[0] < 11)
						throw new DatabaseVersionNotSupportedException("Oracle Database 10g and below is not supported.");
				}
				else
				{
					if(version[0] < 9)
						throw new DatabaseVersionNotSupportedException("Oracle Database 8i and below is not supported.");
				}

				switch (version[0])
				{
					case 9:
						return DatabaseVersion.NineI;
					case 10:
						if (version.Length >= 2 && version[1] >= 2)
							return DatabaseVersion.TenG2;
						return DatabaseVersion.TenG1;
					case 11:
						if (version.Length >= 2 && version[1] >= 2)
							return DatabaseVersion.ElevenG2;
						return DatabaseVersion.ElevenG;
					case 12:
					    if (version.Length >= 2 && version[1] >= 2)
					        return DatabaseVersion.TwelveC2;
					    if(version.Length >= 4 && version[3] >= 2)
					        return DatabaseVersion.TwelveC102;
					    return DatabaseVersion.TwelveC;
					case 18:
						if (IsAppropriateEighteen(version, 2))
							return DatabaseVersion.EighteenC3;
						if (IsAppropriateEighteen(version, 0))
							return DatabaseVersion.EighteenC1;
						return DatabaseVersion.EighteenC;
					case 19:
						return DatabaseVersion.NineteenC;
					default:
						// Majors above 19 map to NineteenC, while 13 through 17 break out and end
						// as ElevenG.
						if(version[0] > 19){
							return DatabaseVersion.NineteenC;
						}
						break;
				}
			}

			return DatabaseVersion.ElevenG;
		}

		private static IEnumerable<int> ParseVersion(string versionstr)
		{

			// Stops at the first part that is not an integer, so "11.2.0.4.0 Production" yields
			// 11, 2, 0, 4.
			foreach (string s in versionstr.Split('.'))
			{
				int v;
				if (int.TryParse(s, out v))
				{
					yield return v;
				}
				else
				{
					yield break;
				}
			}
		}

		public static TEnumType GetSKE<TEnumType>(this IDataReader reader, string Key) where TEnumType : struct
		{
			// The cast throws InvalidCastException when the column holds DBNull.
			return SKE<TEnumType>.GetTypeFromString((string)reader[Key]);
		}

		private static bool IsAppropriateEighteen(int[] version, int numForFirstIndex)
		{
			return version.Length >= 4 && version[0] == 18 && version[1] > numForFirstIndex;
		}

		public static void KillSession(IDatabaseAdapter connection, string user)
		{
			// The database builds one statement per session of the user, in the form alter system
			// kill session 'sid,serial#'. The name is matched as given, without upper-casing.
			using (IDataReader r = connection.Execute("select 'alter system kill session ''' || sid || ',' || serial# || '''' as kill from v$session where username = '" + EscapeSqlLiteral(user) + "'"))
			{
				while (r.Read())
				{
					// Each statement runs on the same connection while the reader over v$session
					// is still open.
					connection.ExecuteNonQuery(r["KILL"] as string);
				}
			}
		}

	}
}
