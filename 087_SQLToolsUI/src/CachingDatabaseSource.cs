using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using ZalriLio.Shared.SQL;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.SQLToolsUI.ProjectConfiguration;

// This class thread-synchronizes and caches requests to fetch list of databases to databases.
internal sealed class CachingDatabaseSource : IDatabaseSource
{
    // Keyed server-to-databases map with a lock (the one for the whole map and all the classes)
    // Any access to this class must be locked with dictLock
    private readonly object dictLock = new Object();

    private readonly Dictionary< string, Databases > dict = new Dictionary< string, Databases >();

    [ThreadStatic]
    private static string lastError;

    /// <summary>
    /// Separate credentials get separate cache entries; the password appears only as its hash code,
    /// so its text is not kept in the key. Interning lets equal keys share one string instance.
    /// </summary>
    private static string MakeServerKey(string server, string username, string password)
    {
        if (server == null)
        {
            throw new ArgumentNullException("server", "Server name must not be null");
        }
        // A username and password must be given together or both omitted; the null pair means
        // Windows authentication.
        if (username != null && password == null)
        {
            throw new ArgumentNullException( "password", "Password must not be null " +
                                                         "if a username is supplied" );
        }
       if (username == null && password != null)
        {
            throw new ArgumentNullException( "username", "Username must not be null " +
                                                         "if a password is supplied" );
        }

        System.Text.StringBuilder key = new System.Text.StringBuilder();
        if (username != null)
        {
            // the maximum servername length is 128 characters
            // (although there has to be a '\' in there somewhere)
            key.Append("SQL-");
            key.Append(server);
            key.Append("_-$-_");
            key.Append(username);
            key.Append("_-$-_");
            key.Append(password.GetHashCode());
        }
        else
        {
            key.Append("WIN-");
            key.Append(server);
        }
        return String.Intern(key.ToString());
    }

    // get a copy of the list, or return null
    public string[] GetDatabases(string server, bool force)
    {
        // The caller's force flag decides whether the cached list may be reused.
        return GetDatabases(server, null, null, force);
    }

    /// <summary>
    /// Per-connection cache entry; its own lock means one slow server blocks only callers for that
    /// server, not the whole dictionary.
    /// </summary>
    private class Databases
    {
        // if fetching all is true, no other thread can set databases
        internal bool fetchingAll;
        // databases is null if no databases; may be empty but not null
        internal string[] databases;
        // may only access when holding lock

        // the error message of the last fetch of databases
        internal string lastError = null;

        internal readonly object mylock = new object();
    }

    // This returns a copy of the list from the cache
    public string[] GetDatabases(string server, string username, string password, bool force)
    {
        // Built before taking any lock, so invalid arguments throw without touching the cache.
        string key = MakeServerKey(server, username, password);

        Databases d;

        // Thread-safely find out or insert the class which caches what databases the server has
        lock (dictLock)
        {
            // First see if the key is in the dict
            // If so, we will (possibly) wait for someone to resolve the databases
            // otherwise, add the key, indicating we will fetch them
            if (!dict.ContainsKey(key))
            {
                d = new Databases();
                dict.Add(key, d);
            }
            else
            {
                d = dict[key];
            }
        }

        // The dictionary lock is released first; holding it while waiting on a fetch would block
        // every other server.
        lock (d.mylock)
        {
            // Only one thread fetches per key; others wait on the entry's monitor until the
            // fetcher pulses it on success or failure.
            if (d.fetchingAll)
            {
                // no point forcing the case here, as the other fetch will have forced it
                force = false;
                // somebody else is fetching
                // wait for a fetch - we get notified if the fetch finishes or aborts
                System.Threading.Monitor.Wait(d.mylock);

                // Null after waking means the fetch failed with no earlier list, so the waiter
                // gets an empty array and the stored error.
                if (d.databases == null)
                {
                    lastError = d.lastError;

                    // we've been unblocked, but the fetch has died
                    return new string[0];
                }

                // we can retry as we've been told to
            }

            // Once a fetch finished, waiters fall through here with force cleared and get a copy
            // of the fresh list.
            if (d.databases != null && !force)
            {
                lastError = d.lastError;
                // we've fetched the databases already and we don't want to force a refetch
                string[] dbs = new string[d.databases.Length]; //can't return original, or somebody can edit it
                d.databases.CopyTo(dbs, 0);
                return dbs;
            }

            // we're fetching the databases, either forced, or not yet fetched
            d.fetchingAll = true;
            // fetchingAll is set under the lock, so this thread is now the only fetcher until it
            // resets the flag.
            d.lastError = null;
        }

        // The query runs outside any lock so waiting threads can still block on the monitor rather
        // than spinning.
        string[] temp = null;

        List< string > mydbs = new List< string >();
        try
        {
            // get the list of databases from sqlserver
            var cs = SQLServer.GetConnectionString(server, "master", username, password);
            using (SqlConnection cn = new SqlConnection())
            {
                try
                {
                    cn.ConnectionString = cs;
                }
                catch (ArgumentException)
                {
                    // Argument errors from a malformed connection string become a readable message
                    // naming the server.
                    throw new Exception( String.Format("Invalid server '{0}' name", server));
                }
                try
                {
                    cn.Open();
                }
                catch (ArgumentException)
                {
                    if (username == null)
                    {
                        throw new Exception( String.Format( "Invalid server '{0}' name", server ) );
                    }
                    throw new Exception( String.Format("Invalid server '{0}' name or username/password", server));
                }

                using (SqlCommand command = new SqlCommand("SELECT name, cmptlevel, sid, status FROM dbo.sysdatabases ORDER BY name", cn))
                {
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Names are interned because the same database names repeat across
                            // servers and refreshes.
                            mydbs.Add(String.Intern(reader["name"] as string));
                        }
                    }
                }

                cn.Close();
            }
        }
        catch (Exception e)
        {
            // On failure a forced refresh falls back to a copy of the previous list, or an empty
            // array if none was ever fetched.
            temp = new string[0];
            // one error resolving the list of databases

            // if we're running in under a forced update, just return the standard list (which will be null if it'd an initial update)
            lock (d.mylock)
            {
                if (d.databases != null)
                {
                    temp = new string[d.databases.Length];
                    d.databases.CopyTo(temp, 0);
                }
                // the attempt at resolving list of databases is dead
                d.fetchingAll = false;
                d.lastError = e.Message;
                // inform any waiters of this failure
                System.Threading.Monitor.PulseAll(d.mylock);
            }
            // The thread-static field gives each calling thread its own last error.
            lastError = e.Message;
            return temp;
        }
        // Success replaces the list, ends the fetch, wakes all waiters and returns a copy so
        // callers cannot change the cached array.
        lock (d.mylock)
        {
            // store the databases
            d.databases = mydbs.ToArray();
            // the list of databases has been found
            d.fetchingAll = false;
            // inform any waiters of this success
            System.Threading.Monitor.PulseAll(d.mylock);

            lastError = null;
            // return copy of databases
            temp = new string[d.databases.Length];
            d.databases.CopyTo(temp, 0);
            return temp;
        }
    }

    public string LastError
    {
        get { return lastError; }
    }

    public bool IsThreadSafe
    {
		get { return true; }
    }
}
