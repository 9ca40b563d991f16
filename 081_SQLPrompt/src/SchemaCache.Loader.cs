using System;
using System.Collections;
using System.Data.SqlClient;

internal partial class SchemaCache
{
	/// <summary>
	/// Reads the columns of a table or view, or with kind Procedure the parameters of a procedure,
	/// into three parallel lists: names, type descriptions and column ids. Owner and table come as
	/// string literals (quoted by the caller); an empty database is the connection's own. SQL errors
	/// are logged and leave the lists as filled so far.
	/// </summary>
	internal void CollectColumns(SchemaObjectKind kind, string database, string owner, string table, ArrayList names, ArrayList descriptions, ArrayList columnIds, bool orderByColumnId)
	{
		if (database.Length == 0)
			database = IdentifierQuoter.QuoteIdentifier(sqlConnection.Database);
		string allPrefix = AppSettings.OptionsAccess.IncludeSystemObjects() ? "all_" : "";
		string query = !isSQL2005OrGreater ? ColumnsQuery2000 : (kind == SchemaObjectKind.Procedure ? sParamListSQL2005Plus : ColumnsQuery);

		lock (this)
		{
			SqlCommand cmd = sqlConnection.CreateCommand();
			cmd.CommandText = String.Format(query, database, owner, table, allPrefix) + (orderByColumnId ? sColListOrderBy : "");
			log.Write("Executing: " + cmd.CommandText);
			SqlDataReader reader = null;
			try
			{
				reader = cmd.ExecuteReader();
				while (reader.Read())
				{
					names.Add(reader["column_name"] as string);
					descriptions.Add(reader["type_name"] as string);
					columnIds.Add((int)reader["column_id"]);
				}
			}
			catch (SqlException e)
			{
				log.Write("Got SQL Exception: {0}", e);
			}
			finally
			{
				if (reader != null)
					reader.Close();
			}
		}
	}

	private partial class CacheLoader
	{
		/// <summary>
		/// The loader thread: the database list (once), the owners and the objects of this
		/// database, with the INFORMATION_SCHEMA views when system views are on; then the cache is
		/// registered and saved.
		/// </summary>
		public void CacheObjectNames()
		{
			try
			{
				if (host.FoundDatabases.Count == 0)
					BuildDatabaseList();
				BuildOwnerList(databaseName);
				ArrayList objects = GetList();
				if (AppSettings.OptionsAccess.IncludeSystemViews())
					objects.AddRange(GetSysObjects());
				lock (host.ObjectsByOwner)
				{
					host.ObjectsByOwner[databaseName] = objects;
				}
				log.Write("Cached {0} objects of {1}", objects.Count, databaseName);
				host.SaveCache();
			}
			catch (Exception e)
			{
				log.Write("Could not cache the objects of {0}: {1}", databaseName, e.Message);
			}
		}
	}
}
