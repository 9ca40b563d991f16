/*
 * Keeps per-connection lists of SQL Server databases, owners and object names for completion, and
 * builds column suggestions on request by querying the system catalogue. Object lists for a
 * database are loaded on a below-normal-priority background thread started by
 * GetObjectsDatabaseName, and callers get an empty list until an entry for that database appears
 * in ObjectsByOwner. LoadColumns turns resolved object names into one UNION query, waits for the
 * current database's object list, and merges the returned columns with derived-table columns into
 * the caller's list. The version flag set in the constructor picks either the 2005+ catalogue
 * views or the older system tables for every query. Collections can be shared by reference with a
 * registered instance for the same connection string, and commands on the shared connection are
 * serialised by locking this instance.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using System.Threading;

/// <summary>
/// This caches information about the database objects. It caches the names of databases, owners, and object names. It then loads the information
/// on demand about object column information.
/// </summary>
[Serializable] internal partial class SchemaCache {
	
	/// <summary>
	/// Lists every database on the server with the same name, type and owner columns as the other
	/// list queries. This and the next query have identical text, so the version check in
	/// BuildDatabaseList yields the same SQL either way.
	/// </summary>
	static readonly string sDBList = "select name as name, 'Database' as type, '' as owner from master..sysdatabases";
	static readonly string sDBListStar = "select name as name, 'Database' as type, '' as owner from master..sysdatabases";

	/// <summary>
	/// {0} is the database prefix ending in '..', so sysusers is read in that database; rows with a
	/// null sid are left out.
	/// </summary>
	static readonly string sOwnerList = "select name as name, 'User' as type, '' as owner from {0}sysusers where sid is not null";
	/// <summary>
	/// {0} is the quoted database followed by a single '.', giving database.sys.schemas.
	/// </summary>
	static readonly string sOwnerListSQL2005Plus = "select name as name, 'User' as type, '' as owner from {0}sys.schemas";

	/// <summary>
	/// Placeholders: {0} database prefix ending in '..', {1} one extra object type added to the
	/// fixed type list (or empty), {2} the TOP row cap.
	/// </summary>
	static readonly string sObjList = "select top {2} sysobjs.name as name, sysobjs.type, sysus.name as owner from {0}sysobjects as sysobjs\r\njoin {0}sysusers  as sysus on sysobjs.uid=sysus.uid\r\nwhere sysobjs.type in ('U', 'V', 'P', 'IF', 'FN', 'TF', '{1}')";
	/// <summary>
	/// Placeholders: {0} quoted database plus '.', {1} 'all_' or empty to choose sys.all_objects or
	/// sys.objects, {2} the TOP row cap, {3} a schema name to exclude.
	/// </summary>
	static readonly string sObjListSQL2005Plus = "select top {2} sysobjs.name as name, sysobjs.type, sysschemas.name as owner from {0}sys.{1}objects as sysobjs\r\njoin {0}sys.schemas  as sysschemas on sysobjs.schema_id=sysschemas.schema_id\r\nwhere sysobjs.type in ('U', 'V', 'P', 'PC', 'S', 'FN', 'FS', 'IF', 'TF', 'FT') and sysschemas.name <> '{3}'";
	
	/// <summary>
	/// One select per requested object, joined with UNION by LoadColumns. {0} is the quoted
	/// database, echoed back as database_name; {1} is an owner string literal, echoed back as
	/// supplied_owner_name; {2} is the object name literal. An empty owner literal matches the
	/// object under every owner. type_name appends the length in parentheses when it differs from
	/// the base type's length, and ' NULL' for nullable columns except where the owning object has
	/// xtype 'P'.
	/// </summary>
	internal static readonly string ColumnsQuery2000 =  "select '{0}' as database_name, {1} as supplied_owner_name, sysus.name as owner_name, sysobjs.name as table_name, syscols.name as column_name, cast(syscols.colid as int) as column_id,\r\nsystyp.name + case when syscols.length = systyp.length\r\nthen '' else +'(' + cast(syscols.length as varchar(5)) + ')' end  +\r\ncase when syscols.isnullable = 1 and sysobjs.xtype <> 'P' then ' NULL' else '' end as type_name \r\nfrom {0}..syscolumns as syscols\r\njoin {0}..sysobjects as sysobjs on sysobjs.id=syscols.id\r\njoin {0}..sysusers as sysus on sysobjs.uid=sysus.uid\r\njoin {0}..systypes as systyp on syscols.xtype=systyp.xtype and syscols.usertype=systyp.usertype\r\nwhere sysobjs.name in ({2})\r\nand ({1} = '' or sysus.name = {1})";
	/// <summary>
	/// Same row shape as the 2000 query, read from the 2005+ catalogue; {3} is 'all_' or empty.
	/// Example: quoted database Sales, owner literal '' and object 'Orders' return the columns of
	/// the Orders table in every schema.
	/// </summary>
	internal static readonly string ColumnsQuery =  "select '{0}' as database_name, {1} as supplied_owner_name, sysschemas.name as owner_name, sysobjs.name as table_name, syscols.name as column_name, cast(syscols.column_id as int) as column_id,\r\nsystyp.name + case when syscols.max_length = systyp.max_length\r\nthen '' else +'(' + cast(syscols.max_length as varchar(5)) + ')' end  +\r\ncase when syscols.is_nullable = 1 then ' NULL' else '' end as type_name \r\nfrom {0}.sys.{3}columns as syscols\r\njoin {0}.sys.{3}objects as sysobjs on sysobjs.object_id=syscols.object_id\r\njoin {0}.sys.schemas as sysschemas on sysobjs.schema_id=sysschemas.schema_id\r\njoin {0}.sys.types as systyp on syscols.system_type_id=systyp.system_type_id and syscols.user_type_id=systyp.user_type_id\r\nwhere sysobjs.name in ({2})\r\nand ({1} = '' or sysschemas.name = {1})";
	static readonly string sColListOrderBy = "\r\norder by column_id";
	/// <summary>
	/// Parameter variant of the 2005+ column query: type_name also carries ' = ' plus the default
	/// value when one exists, and ' OUTPUT' for output parameters.
	/// </summary>
	static readonly string sParamListSQL2005Plus =  "select '{0}' as database_name, {1} as supplied_owner_name, sysschemas.name as owner_name, sysobjs.name as table_name, syspars.name as column_name, cast(syspars.parameter_id as int) as column_id,\r\nsystyp.name + case when syspars.max_length = systyp.max_length\r\nthen '' else +'(' + cast(syspars.max_length as varchar(5)) + ')' end  +\r\ncase when syspars.has_default_value = 1 then ' = ' + cast(syspars.default_value as varchar(4096)) else '' end  +\r\ncase when syspars.is_output = 1 then ' OUTPUT' else '' end as type_name \r\nfrom {0}.sys.{3}parameters as syspars\r\njoin {0}.sys.{3}objects as sysobjs on sysobjs.object_id=syspars.object_id\r\njoin {0}.sys.schemas as sysschemas on sysobjs.schema_id=sysschemas.schema_id\r\njoin {0}.sys.types as systyp on syspars.system_type_id=systyp.system_type_id and syspars.user_type_id=systyp.user_type_id\r\nwhere sysobjs.name in ({2})\r\nand ({1} = '' or sysschemas.name = {1})";

	/// <summary>
	/// Every command created on this connection in this file is created and run inside lock(this)
	/// or lock(host).
	/// </summary>
	[NonSerialized] private SqlConnection sqlConnection = null;
	[NonSerialized] private Logger log = null;
	/// <summary>
	/// Set once by the constructor; chooses the catalogue queries, the owner filtering and schema
	/// qualification in GetQualifiedName.
	/// </summary>
	[NonSerialized] private bool isSQL2005OrGreater = false;

	/// <summary>
	/// Loader thread per database name, so a second request for a database still loading reuses the
	/// running thread instead of starting another. FillInCache does not take this from the
	/// registered instance.
	/// </summary>
	[NonSerialized] System.Collections.Hashtable ThreadsByDatabaseName = new Hashtable();
	ArrayList FoundDatabases = new ArrayList();
	/// <summary>
	/// Owner item lists keyed by the database name the loader was given; GetOwners passes the
	/// quoted form.
	/// </summary>
	Hashtable OwnersByDatabaseName = new Hashtable();
	/// <summary>
	/// Despite the name, keyed by database name, each value read as an ArrayList of that database's
	/// objects. It is also the monitor guarding the check-then-start sequence in
	/// GetObjectsDatabaseName.
	/// </summary>
	Hashtable ObjectsByOwner = new Hashtable();
	/// <summary>
	/// INFORMATION_SCHEMA objects read from master, built on first use by the loader's
	/// GetSysObjects and reused afterwards.
	/// </summary>
	private ArrayList SystemObjects = null;

	public SchemaCache(SqlConnection sqlConnection, Logger log)
	{
		// A null connection leaves only the initialisers' empty collections and skips the version
		// check and registry lookup.
		if (sqlConnection != null)
		{
			this.sqlConnection = sqlConnection;
			this.log = log;
			// A server version string with a major version of 9 or higher sets the flag. Every other server,
			// including an unreadable version string, gets the pre-2005 catalogue queries and the
			// sysusers-based owner list.
			int majorVersion;
			if (int.TryParse(sqlConnection.ServerVersion.Split('.')[0], out majorVersion) && majorVersion >= 9)
			{
				isSQL2005OrGreater = true;
			}
			// Runs after the version flag is set; may replace this instance's collections with
			// those of a registered instance for the same connection string.
			FillInCache();
		}
	}

	public string DatabaseName
	{
		get { return sqlConnection.Database; }
	}

	/// <summary>
	/// Clear() empties the collection objects themselves, so an instance sharing them through
	/// FillInCache sees the reset too; this instance is then registered as the one later instances
	/// copy from.
	/// </summary>
	public void ResetCache()
	{
		FoundDatabases.Clear();
		OwnersByDatabaseName.Clear();
		ObjectsByOwner.Clear();
		// Forgetting the threads lets the next request for a database start a new loader instead
		// of finding an old thread entry.
		ThreadsByDatabaseName.Clear();
		SaveCache();
	}

	/// <summary>
	/// Starts the background load for a database without waiting; the returned list is discarded.
	/// </summary>
	public void QueueLoad(string databaseName)
	{
		GetObjectsDatabaseName(databaseName, false);
	}

	public ICollection GetObjectNames()
	{
		// The database names whose object lists are cached; Hashtable.Keys is a live view, not a
		// snapshot.
		return ObjectsByOwner.Keys;
	}

	public ArrayList GetDatabases()
	{
		// Returns the cached list itself, not a copy.
		return FoundDatabases;
	}

	/// <summary>
	/// An empty name means the connection's current database. The name is quoted before both the
	/// load request and the owner lookup; until owners are stored under that quoted key, an empty
	/// list is returned.
	/// </summary>
	public ArrayList GetOwners(string databaseName)
	{
		if (databaseName == "")
			databaseName = sqlConnection.Database;
		databaseName = IdentifierQuoter.QuoteIdentifier(databaseName);

		GetObjectsDatabaseName(databaseName, false);

		ArrayList a;
		a = OwnersByDatabaseName[databaseName] as ArrayList;
		if (a != null)
			return a;
		else
			return new ArrayList();
	}

	/// <summary>
	/// Unlike GetOwners, the name is passed unquoted, so the cache entry is keyed by the name as
	/// given.
	/// </summary>
	public ArrayList GetOrLoadObjects(string databaseName)
	{
		if (databaseName == "")		// Empty database name is an unknown database name, no work either
			databaseName = sqlConnection.Database;

		return GetObjectsDatabaseName(databaseName, false);
	}

	/// <summary>
	/// True when no object list is cached under the connection's current database name.
	/// </summary>
	internal bool NeedsBuild()
	{
		lock(ObjectsByOwner)
		{
			log.Write("Looking to see if cache being built for " + sqlConnection.Database);
			return !ObjectsByOwner.ContainsKey(sqlConnection.Database);
		}
	}

	/// <summary>
	/// Returns the cached list when present. Otherwise it starts a loader thread unless one is
	/// already recorded for the name, then either returns an empty list at once or, with
	/// waitForLoad, joins that thread and reads the entry.
	/// </summary>
	private ArrayList GetObjectsDatabaseName(string databaseName, bool waitForLoad)
	{
		Thread thread = null;

		// The lock makes the cache check and thread registration one step, so two callers for the
		// same database cannot both start a loader.
		lock(ObjectsByOwner)
		{
			if (ObjectsByOwner.ContainsKey(databaseName))
			{
				return ObjectsByOwner[databaseName] as ArrayList;
			}

			thread = ThreadsByDatabaseName[databaseName] as Thread;
			if (thread == null)
			{
				CacheLoader loader = new CacheLoader(databaseName, this);
				thread = new Thread(new ThreadStart(loader.CacheObjectNames));
				thread.Priority = ThreadPriority.BelowNormal;
				ThreadsByDatabaseName[databaseName] = thread;
				thread.Start();
			}
		}

		// The join happens outside the lock, so other callers are not blocked on ObjectsByOwner
		// during the wait.
		if (thread != null && waitForLoad)
		{
			thread.Join();
			// Returns null if the loader finished without storing an entry under this name.
			return ObjectsByOwner[databaseName] as ArrayList;
		}
		return new ArrayList();
	}

    /// <summary>
    /// Appends column completions to list. Each string value in ObjectsByDatabaseName is a resolved
    /// object name of up to three parts, and its key is the prefix the caller wants before the
    /// columns; each ArrayList value holds derived-table column names under its key. Output order:
    /// bare names unique across all objects (sorted), then qualified suggestions (sorted if the
    /// option is on), then SQL functions.
    /// </summary>
    public void LoadColumns(ArrayList list, Hashtable ObjectsByDatabaseName)
    {
        StringBuilder thisDatabase      = new StringBuilder();
        StringBuilder thisOwner         = new StringBuilder();
        StringBuilder thisObject        = new StringBuilder();
        string key;

        // Groups resolved names by quoted database; the grouping only makes selects for the same
        // database adjacent in the single UNION query.
        Hashtable KeysByDatabase = new Hashtable();
        ArrayList Keys, Keys_for_this_database;
        foreach(string key2Key in ObjectsByDatabaseName.Keys)
        {
            string key2 = ObjectsByDatabaseName[key2Key] as string;
            if (key2 != null)
            {
                if (!SplitObjectName(key2, thisDatabase, thisOwner, thisObject))
                {
                    log.Write("Failed to split '{0}' -- ignoring it", key2);
                    continue;
                }

                // INFORMATION_SCHEMA views are looked up in master, whatever database the name
                // gave.
                if (thisOwner.ToString() == "INFORMATION_SCHEMA")
                    thisDatabase = new StringBuilder("master");

                key = IdentifierQuoter.QuoteIdentifier(thisDatabase);

                Keys_for_this_database = KeysByDatabase[key] as ArrayList;
                if (Keys_for_this_database == null)
                {
                    Keys_for_this_database = new ArrayList();
                    KeysByDatabase[key] = Keys_for_this_database;
                }
                Keys_for_this_database.Add(key2);
            }
        }

        string sql = "";
        foreach(string keyKey in KeysByDatabase.Keys)
        {
            Keys = KeysByDatabase[keyKey] as ArrayList;

            foreach(string objectKey in Keys)
            {
                // UNION also drops identical rows, so two keys resolving to the same object return
                // one row set; the matching loop below still gives each key its own suggestions.
                if (sql != "")
                    sql += "\r\nUNION\r\n";			// add extra returns for easy reading
                
                SplitObjectName(objectKey, thisDatabase, thisOwner, thisObject);

                if (thisOwner.ToString() == "INFORMATION_SCHEMA")
                    thisDatabase = new StringBuilder("master");
                // Owner and object go in as string literals with single quotes doubled, so a name
                // containing a quote stays one literal.
                if (isSQL2005OrGreater)
                {
                    string allPrefix = AppSettings.OptionsAccess.IncludeSystemObjects() ? "all_" : "";
                    sql += String.Format(ColumnsQuery, IdentifierQuoter.QuoteIdentifier(thisDatabase), "'" + thisOwner.ToString().Replace("'", "''") + "'", "'" + thisObject.ToString().Replace("'", "''") + "'", allPrefix);
                }
                else
                {
                    if (thisOwner.ToString() == "INFORMATION_SCHEMA")
                        thisDatabase = new StringBuilder("master");
                    sql += String.Format(ColumnsQuery2000, IdentifierQuoter.QuoteIdentifier(thisDatabase), "'" + thisOwner.ToString().Replace("'", "''") + "'", "'" + thisObject.ToString().Replace("'", "''") + "'");
                }
            }
        }

        // Waits for the current database's object list before the column query runs, starting the
        // load if nothing is cached.
        GetObjectsDatabaseName(sqlConnection.Database, true);

        // Same monitor that GetList, BuildDatabaseList and BuildOwnerList take, so only one
        // command at a time uses the shared connection.
        lock(this)
        {
            SqlCommand cmd = sqlConnection.CreateCommand();
            cmd.CommandText = sql;

            log.Write("Executing: " + cmd.CommandText);

            Hashtable uniquesByName = new Hashtable();		// names that uniquely identify it. 
            Hashtable lastObjectByName = new Hashtable();   // the last object that matches the name

            SqlDataReader reader = null;
            ArrayList suggestions = new ArrayList();
            try
            {
                // With no resolved names the query is empty and never runs; reader stays null and
                // only derived columns are produced.
                if (sql != "")
                    reader = cmd.ExecuteReader();
                while(reader != null && reader.Read())
                {
                    string objDatabaseName = reader["database_name"]		as String;
                    string suppliedObjOwner		= reader["supplied_owner_name"] as string;
                    string table	= reader["table_name"]		as String;
                    string column	= reader["column_name"]		as String;
                    int columnID	= (int)reader["column_id"];
                    string colType	= reader["type_name"]		as String;

                    // database_name holds the quoted database text put into the query and
                    // supplied_owner_name the owner literal as supplied (possibly empty), so this
                    // key can be compared with the one currentKey builds from the caller's name.
                    string onlyTableName = IdentifierQuoter.QuoteIdentifier(objDatabaseName) + "." + IdentifierQuoter.QuoteIdentifier(suppliedObjOwner) + "." + IdentifierQuoter.QuoteIdentifier(table);

                    // For each possible full table name we were supplied with
                    foreach(string objFullName in ObjectsByDatabaseName.Keys)
                    {
                        string objectName = ObjectsByDatabaseName[objFullName] as string;

                        if (objectName == null) 
                        {
                            continue;
                        }

                        if (!SplitObjectName(objectName, thisDatabase, thisOwner, thisObject))
                        {
                            log.Write("Failed to split '{0}' -- ignoring it", objectName);
                        }
                        else
                        {
	                        if (thisOwner.ToString() == "INFORMATION_SCHEMA")
                                thisDatabase = new StringBuilder("master");
                            string currentKey = IdentifierQuoter.QuoteIdentifier(thisDatabase) + "." + IdentifierQuoter.QuoteIdentifier(thisOwner) + "." + IdentifierQuoter.QuoteIdentifier(thisObject);

                            // If this is one of them
                            if (onlyTableName == currentKey)
                            {
                                // Check to see if this column name only matches one name
                                int currentCount = 0;
                                if (uniquesByName[column] != null)
                                    currentCount = (int)uniquesByName[column];

                                // Counts each column name across all matched objects. Example: if
                                // two supplied tables both have an id column, the count reaches 2,
                                // id is dropped from lastObjectByName and no bare id suggestion is
                                // made.
                                uniquesByName[column] = ++currentCount;

                                string fullName = objFullName + "." + IdentifierQuoter.QuoteIdentifier(column);

                                // qualifiedName is built from the returned names with the supplied
                                // owner, while fullName keeps the caller's key as its prefix.
                                string qualifiedName = objDatabaseName + "." + IdentifierQuoter.QuoteIdentifier(suppliedObjOwner) + "." + IdentifierQuoter.QuoteIdentifier(table) + "." + IdentifierQuoter.QuoteIdentifier(column);

                                string DisplayName = fullName + " " + colType;

                                CompletionItem obj = new CompletionItem(SchemaObjectKind.Column, fullName, qualifiedName, DisplayName, columnID);

                                suggestions.Add(obj);

                                if (currentCount == 1)
                                	lastObjectByName[column] = obj;
                                else
                                	lastObjectByName.Remove(column);
                            }
                        }
                    }
                }
            }

            catch(System.Data.SqlClient.SqlException e)
            {
                // A failed query is only logged; rows read before the failure and the derived
                // columns are still turned into suggestions.
                log.Write("Got SQL Exception: {0}", e);
            }

            finally
            {
                if (reader != null)
                    reader.Close();
            }

            // Derived-table columns share the uniqueness counts with real columns, so a derived
            // column named like a table column is not offered bare.
            foreach(string derivedKey in ObjectsByDatabaseName.Keys)
            {
                ArrayList objects = ObjectsByDatabaseName[derivedKey] as ArrayList;
                if (objects != null)
                {
                    foreach(string s in objects)
                    {
                        int currentCount = 0;
                        if (uniquesByName[s] != null)
                            currentCount = (int)uniquesByName[s];
                        uniquesByName[s] = ++currentCount;

                        CompletionItem obj = CreateDerivedColumn(derivedKey, IdentifierQuoter.QuoteIdentifier(s));

                        suggestions.Add(obj);
                        if (currentCount == 1)
                            lastObjectByName[s] = obj;
                        else
                            lastObjectByName.Remove(s);
                    }
                }
            }

            ArrayList list2 = new ArrayList();

            // Only names seen exactly once become bare-name suggestions, built from the single
            // item kept for them.
            foreach(string s in uniquesByName.Keys)
            {
                int i = (int)uniquesByName[s];

                if (i == 1)
                {
                    CompletionItem obj = lastObjectByName[s] as CompletionItem;
                    list2.Add(obj.ToKindString(IdentifierQuoter.QuoteIdentifier(s)));
                }
            }

            list2.Sort();
            list.AddRange(list2);

			// Sort the column info, rather than returning it chronologically, as the multiple 
			// sql queries mean this isn't necessarily the case
			if (AppSettings.OptionsAccess.SortColumns())
			{
				suggestions.Sort();
			}
			list.AddRange(suggestions);

            SqlFunctionEntry.AppendFunctions(list, false);
        }
    }


	/// <summary>
	/// Builds a column item prefixed with the derived table's key and a dot; a null key gives an
	/// unprefixed name. The name and full name are the same text.
	/// </summary>
	public CompletionItem CreateDerivedColumn(string s1, string s2)
	{
		string prefix = s1 == null ? "" : s1 + ".";
		string name = prefix + IdentifierQuoter.QuoteIdentifier(s2);
		string fullName = prefix + IdentifierQuoter.QuoteIdentifier(s2);
		string displayText = name + " : column from derived table " + s1;
		return new CompletionItem(SchemaObjectKind.Column, name, fullName, displayText);
	}
	

	/// <summary>
	/// Writes the connection, cached databases, owners per database and objects per database to the
	/// writer for diagnostics.
	/// </summary>
	internal void DumpCache(System.IO.TextWriter e)
	{
		e.WriteLine("db.Manager instance for connection {0}, sqlConnection.Database {1}", sqlConnection.DataSource, sqlConnection.Database);
		if (FoundDatabases != null)
		{
			e.WriteLine("Databases:");
			foreach (object o in FoundDatabases)
			{
				e.WriteLine("  {0}", o);
			}
		}
		
		e.WriteLine("Owners");
		foreach(string s in OwnersByDatabaseName.Keys)
		{
			e.WriteLine("  {0}", s);
			ArrayList list = OwnersByDatabaseName[s] as System.Collections.ArrayList;
			
			foreach (object o in list)
			{
				e.WriteLine("    {0}", o);
			}
		}
		e.WriteLine("Objects");
		foreach(string s in ObjectsByOwner.Keys)
		{
			e.WriteLine("  {0}", s);
			ArrayList list = ObjectsByOwner[s] as System.Collections.ArrayList;
		
			foreach (object o in list)
			{			
				e.WriteLine("    {0}", o.ToString());
			}
		}

	}

	/// <summary>
	/// Builds an object's insertion text from the qualification options. With owner qualification
	/// on and a non-empty owner it gives owner.object, adding the current database in front only if
	/// database qualification is also on; schema qualification applies only on 2005+ and only when
	/// owner qualification is off. Example: owner dbo, object Orders, both options on, connection
	/// database Sales gives quoted Sales.dbo.Orders.
	/// </summary>
	internal string GetQualifiedName(string objectName, string ownerName)
	{
		string prefix = IdentifierQuoter.QuoteIdentifier(objectName);
		if (AppSettings.OptionsAccess.QualifyWithOwner() && ownerName != "")
		{
			prefix = IdentifierQuoter.QuoteIdentifier(ownerName) + "." + prefix;
			if (AppSettings.OptionsAccess.QualifyWithDatabase())
			{
				prefix = IdentifierQuoter.QuoteIdentifier(this.sqlConnection.Database) + "." + prefix;
			}
		}
		else if (isSQL2005OrGreater && AppSettings.OptionsAccess.QualifyWithSchema() && ownerName != "")
		{
			prefix = IdentifierQuoter.QuoteIdentifier(ownerName) + "." + prefix;
		}
		return prefix;
	}

	/// <summary>
	/// Forwards to the eight-argument overload with true as the last argument.
	/// </summary>
	internal void CollectColumns(SchemaObjectKind tablecolumn, string database, string owner, string table, System.Collections.ArrayList colChronological, System.Collections.ArrayList colAlphabetical, System.Collections.ArrayList backupProcRecommendation)
	{
		this.CollectColumns(tablecolumn, database, owner, table, colChronological, colAlphabetical, backupProcRecommendation, true);
	}


	/// <summary>
	/// Copies references, not contents, from a registered instance for the same connection string,
	/// so both instances then read and write the same collections.
	/// </summary>
	private void FillInCache()
	{
		SchemaCache cache = CacheRegistry.GetInstance().GetCachebyDataSource(sqlConnection.ConnectionString);

		if (cache != null)
		{
			FoundDatabases = cache.FoundDatabases;
			ObjectsByOwner = cache.ObjectsByOwner;
			OwnersByDatabaseName = cache.OwnersByDatabaseName;
			SystemObjects = cache.SystemObjects;
		}
	}

	/// <summary>
	/// Registers this instance under its connection string for later instances to copy from.
	/// </summary>
	private void SaveCache()
	{
		CacheRegistry.GetInstance().AddCache(sqlConnection.ConnectionString, this);
	}

	/// <summary>
	/// Splits a dotted name of one to three parts, filled from the right: last part is the name,
	/// then owner, then database. Bracketed parts run to the first ']', unbracketed parts over
	/// identifier characters. Example: 'master..sysobjects' gives database master, empty owner,
	/// name sysobjects; 'Orders' gives only a name. Returns false for an empty string, more than
	/// three parts or a syntax error, though after an error the parts read before it are still
	/// filled in.
	/// </summary>
	static public bool SplitObjectName(string s,  StringBuilder database, StringBuilder owner, StringBuilder name)
	{
		// Clearing first lets callers reuse the same builders across calls.
		database.Length = 0;
		owner.Length = 0;
		name.Length = 0;

		ArrayList list = new ArrayList();

		bool isOK = true;
		Logger log = Logger.GetInstance();

		int at = 0;

		while(at < s.Length)
		{
			// Get quoted bit
			if (s[at] == '[')
			{
				int @delimiter = s.IndexOf("]", at);
				if (@delimiter == -1)
				{
					log.Write("Expected a ']' after char {0} in '{1}'", at, s);
					isOK = false;
					break;
				}

				string inside = s.Substring(at + 1, @delimiter - at - 1);

				list.Add(inside);

				at = @delimiter + 1;

				if (at < s.Length)
				{
					if (s[at] != '.')
					{
						log.Write("Expected a '.' at char {0} in '{1}'", at,  s);
						isOK = false;
						break;
					}
					at++;
				}
			}
			else
			{
				// Non-quoted item, look for the end of the identifier
				int end = at;
				// Stops at a dot, the end, or the first non-identifier character; a part starting
				// at a dot is recorded as empty, which is how '..' yields an empty owner.
				while(end != s.Length && s[end] != '.' && IdentifierQuoter.IsIdentifierChar(s[end]))
					end ++;

				string whole = s.Substring(at, end - at);
				list.Add(whole);

				at = end;

				if (at < s.Length)
				{
					// Any character other than a dot after a part, such as a space, ends parsing
					// as an error.
					if (s[at] != '.')
					{
						log.Write("Expected a '.' at char {0} in '{1}'", at, s);
						isOK = false;
						break;
					}
					at++;
				}
			}
		}


		int i = list.Count - 1;
		if (i < 0)
			return false;

		name.Append(list[i] as string);
		if (--i >= 0)
		{
			owner.Append(list[i] as string);
		}
		if (--i >= 0)
		{
			database.Append(list[i] as string);
		}

		if (--i >= 0)
		{
			log.Write("Too many parts to '{0}'", s);
			return false;
		}

		return isOK;
	}

    private partial class CacheLoader
    {
        /// <summary>
        /// The database this loader reads; GetSysObjects switches it to master temporarily.
        /// </summary>
        private string databaseName = "";
        private SchemaCache host;
        private Logger log = Logger.GetInstance();

        public CacheLoader(string databaseName, SchemaCache manager)
        {
            this.databaseName = databaseName;
            host = manager;
        }

        /// <summary>
        /// Computed once per SystemObjects list: runs the object query against master by
        /// temporarily changing databaseName, keeps only INFORMATION_SCHEMA-owned items, then
        /// restores the name.
        /// </summary>
        private ArrayList GetSysObjects() // list of system objects not to be ignored in the list of objects
        {
            if (host.SystemObjects != null) // if it already exists
            {
                return host.SystemObjects;
            }

            string d = databaseName;			// save the value on the stack
            // we are caching information about system objects in master db
            databaseName = "master";
            ArrayList objList = GetList();
            // Stored on the host before filling, so later calls return it even if master yields no
            // such objects.
            host.SystemObjects = new ArrayList();
            foreach (CompletionItem obj in objList)
            {
                if (obj.GetOwner() == "INFORMATION_SCHEMA") 
                {
                    host.SystemObjects.Add(obj);
                }
            }
            databaseName = d;	// restore database name
            return host.SystemObjects;
        }

        /// <summary>
        /// Runs the object-list query for databaseName and turns each row into an item with name,
        /// owner, insertion prefix from GetQualifiedName and a quoted database.owner.name full
        /// name. Any exception is logged and the items read so far are returned.
        /// </summary>
        private ArrayList GetList()
        {
            SqlDataReader reader = null;
            SqlCommand cmd;

            lock (host)
            {
                cmd = host.sqlConnection.CreateCommand();

                if (host.isSQL2005OrGreater)
                {
                    string allPrefix = AppSettings.OptionsAccess.IncludeSystemObjects() ? "all_" : "";
                    // With system objects off the sys schema is excluded; with them on, the
                    // excluded schema name is empty, so no named schema is filtered out.
                    string hiddenSchema = !AppSettings.OptionsAccess.IncludeSystemObjects() ? "sys" : "";
                    // The TOP cap from MaxNamesToMatch limits how many objects are read per
                    // database.
                    cmd.CommandText = String.Format(sObjListSQL2005Plus, IdentifierQuoter.QuoteIdentifier(databaseName) + ".", allPrefix, AppSettings.OptionsAccess.MaxNamesToMatch(), hiddenSchema);
                }
                else
                {
                    // Adds type 'S' to the type list only when system views are included.
                    string nonUserAllowed = AppSettings.OptionsAccess.IncludeSystemViews() ? "S" : "";
                    cmd.CommandText = String.Format(sObjList, IdentifierQuoter.QuoteIdentifier(databaseName) + "..", nonUserAllowed, AppSettings.OptionsAccess.MaxNamesToMatch());
                }

                ArrayList objects = new ArrayList();

                try
                {
                    log.Write("Executing: " +cmd.CommandText);
                    reader = cmd.ExecuteReader();

                    while (reader.Read())
                    {
                        string Name = reader["name"] as String;
                        string OwnerName = reader["owner"] as String;
                        string TypeStr = reader["type"] as String;
                        SchemaObjectKind Type = CompletionItem.FromString(TypeStr);
                        string DisplayName = ObjectKeyBuilder.Build(Type, Name, OwnerName);
                        string fullName = IdentifierQuoter.QuoteIdentifier(databaseName) + "." + IdentifierQuoter.QuoteIdentifier(OwnerName) + "." + IdentifierQuoter.QuoteIdentifier(Name);
                        string Prefix = host.GetQualifiedName(Name, OwnerName);

                        objects.Add(new CompletionItem(Type, Name, OwnerName, Prefix, fullName, DisplayName));
                    }
                }
                catch (Exception e)
                {
                    log.Write("Got exception {0}, which is probably OK, {1}", e.Message, e.StackTrace);
                }
                finally
                {
                    if (reader != null)
                    {
                        reader.Close();
                    }
                }
                return objects;
            }
        }

        /// <summary>
        /// Lists all databases and assigns host.FoundDatabases a new list rather than filling the
        /// existing one. Exceptions are not caught here; the reader is closed either way.
        /// </summary>
        private void BuildDatabaseList()
        {
            lock (host)
            {
                SqlCommand cmd = host.sqlConnection.CreateCommand();

                // Both version branches give the same text, and the format string has no
                // placeholders to fill.
                cmd.CommandText = String.Format((host.isSQL2005OrGreater) ? sDBListStar : sDBList, "");
                log.Write("Executing: " + cmd.CommandText);

                SqlDataReader reader = null;

                try
                {
                    reader = cmd.ExecuteReader();
                    ArrayList databases = new ArrayList();

                    while (reader.Read())
                    {
                        string name = reader["name"] as String;
                        string DisplayName = ObjectKeyBuilder.Build(SchemaObjectKind.Database, name, "");
                        databases.Add(new CompletionItem(SchemaObjectKind.Database, name, "", IdentifierQuoter.QuoteIdentifier(name), IdentifierQuoter.QuoteIdentifier(name), DisplayName));
                    }
                    host.FoundDatabases = databases;
                }
                finally
                {
                    if (reader != null)
                    {
                        reader.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Reads the owners of one database, users before 2005 and schemas from 2005 on, and stores
        /// them in host.OwnersByDatabaseName under the name exactly as passed. Exceptions propagate
        /// after the reader is closed.
        /// </summary>
        private void BuildOwnerList(string databaseName)
        {
            lock (host)
            {
                SqlCommand cmd = host.sqlConnection.CreateCommand();

                if (host.isSQL2005OrGreater)
                {
                    cmd.CommandText = String.Format(sOwnerListSQL2005Plus, IdentifierQuoter.QuoteIdentifier(databaseName) + ".");
                }
                else
                {
                    cmd.CommandText = String.Format(sOwnerList, IdentifierQuoter.QuoteIdentifier(databaseName) + "..");
                }
                log.Write("Executing: " + cmd.CommandText);
                SqlDataReader reader = null;

                try
                {
                    reader = cmd.ExecuteReader();

                    ArrayList owners = new ArrayList();
                    while (reader.Read())
                    {
                        string name = reader["name"] as String;

                        if (!host.isSQL2005OrGreater || name != "sys" || AppSettings.OptionsAccess.IncludeSystemObjects())		// hide sys owner without changing the cached name
                        {
                            string DisplayName = ObjectKeyBuilder.Build(SchemaObjectKind.Owner, name, "");

                            owners.Add(new CompletionItem(SchemaObjectKind.Owner, name, "", IdentifierQuoter.QuoteIdentifier(name), IdentifierQuoter.QuoteIdentifier(name), DisplayName));
                        }
                    }

                    // On pre-2005 servers INFORMATION_SCHEMA is added as an owner with fixed
                    // display text when system views are enabled.
                    if (!host.isSQL2005OrGreater && AppSettings.OptionsAccess.IncludeSystemViews())
                        owners.Add(new CompletionItem(SchemaObjectKind.Owner, "INFORMATION_SCHEMA", "", "INFORMATION_SCHEMA", "INFORMATION_SCHEMA", "Information Schema Views"));

                    host.OwnersByDatabaseName[databaseName] = owners;
                }
                finally
                {
                    if (reader != null)
                    {
                        reader.Close();
                    }
                }
            }
        }

    }

}
