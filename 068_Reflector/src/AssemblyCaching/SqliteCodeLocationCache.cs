/*
 * Caches code locations in a SQLite database, keyed by the hash code of a path rather than the
 * path text. FindLocation normalizes the path and queries it; if nothing matches, it retries with
 * the last '/' segment removed, then prefers a location whose path starts with a given prefix.
 * StoreLocation and StoreEntry write rows and ignore database errors, and FindPath reads back one
 * stored path by key and two numbers. Open starts a transaction and Close commits it, so writes
 * made between the two are grouped.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using App.Resources;
using log4net;
using LoggingSupport;
using ZalriLio.Reflector.Addin.Engine;

namespace AssemblyCaching
{
  internal class SqliteCodeLocationCache : ICodeLocationCache
  {
    private readonly SqliteDatabase database = new SqliteDatabase();
    private static readonly ILog Log;
    private static RowReader<DbDataReader, IList<CodeFileLocation>> locationsReader;
    private static RowReader<DbDataReader, string> pathReader;

    public CodeFileLocation FindLocation(string path)
    {
      // An empty prefix matches every path, so this returns the first row found.
      return this.FindLocation(path, "");
    }

    public CodeFileLocation FindLocation(string path, string preferredPrefix)
    {
      path = SqliteCodeLocationCache.NormalizePath(path);
      IList<CodeFileLocation> list = this.QueryLocations(path);
      if (list.Count == 0)
      {
        path = path.Substring(0, path.LastIndexOf('/'));
        list = this.QueryLocations(path);
      }
      if (list.Count == 0)
        return null;
      foreach (CodeFileLocation codeFileLocation in list)
      {
        // The first match in query order wins; with no match, the first row is the fallback.
        if (codeFileLocation.Path.StartsWith(preferredPrefix))
          return codeFileLocation;
      }
      return list[0];
    }

    private IList<CodeFileLocation> QueryLocations(string path)
    {
      IList<CodeFileLocation> result = null;
      // The row reader is built once and kept in a static field. The query is keyed by the path's
      // hash code. Any exception goes to HelpfulFunctions.Throw.
      this.database.Query<IList<CodeFileLocation>>(StringTable2.ReadFragment34420Len128(), SqliteCodeLocationCache.locationsReader ?? (SqliteCodeLocationCache.locationsReader = new RowReader<DbDataReader, IList<CodeFileLocation>>(SqliteCodeLocationCache.ReadLocations)), path.GetHashCode()).GetValue(locations => result = locations, new Action<Exception>(HelpfulFunctions.Throw));
      return result;
    }

    public void ClearAll()
    {
      try
      {
        this.database.Execute(StringTable2.ReadFragment164604Len62());
        this.database.Execute(StringTable2.ReadFragment31686Len52());
      }
      catch (SQLiteException ex)
      {
        // A Busy error returns at once and skips the third statement. Other SQLite errors fall
        // through to it.
        if (ex.ErrorCode == SQLiteErrorCode.Busy)
          return;
      }
      try
      {
        this.database.Execute(StringTable2.ReadFragment30772Len12());
      }
      catch (SQLiteException)
      {
      }
    }

    public void StoreLocation(string path, string filePath, int line)
    {
      try
      {
        // The path is normalized before hashing, the same way QueryLocations hashes it, so stored
        // and looked-up keys agree.
        this.database.Execute(StringTable2.ReadFragment30382Len100(), SqliteCodeLocationCache.NormalizePath(path).GetHashCode(), filePath, line);
      }
      catch (DbException)
      {
      }
    }

    public string FindPath(string key, int first, int second)
    {
      string result = null;
      this.database.Query<string>(StringTable2.ReadFragment28682Len216(), SqliteCodeLocationCache.pathReader ?? (SqliteCodeLocationCache.pathReader = new RowReader<DbDataReader, string>(SqliteCodeLocationCache.ReadPath)), key.GetHashCode(), first, second).GetValue(path => result = path, new Action<Exception>(HelpfulFunctions.Throw));
      return result;
    }

    public void Open()
    {
      this.database.BeginTransaction2();
    }

    public void Close()
    {
      this.database.CommitTransaction();
    }

    public void StoreEntry(string key, int first, int second, int third, string path)
    {
      try
      {
        // The key is hashed without normalization, as in FindPath, while the stored path is
        // normalized.
        this.database.Execute(StringTable2.ReadFragment172992Len106(), key.GetHashCode(), first, second, third, SqliteCodeLocationCache.NormalizePath(path));
      }
      catch (DbException)
      {
      }
    }

    private static string NormalizePath(string path)
    {
      // Removes one character per pass while the path still ends with the fragment.
      while (path.EndsWith(StringTable2.ReadFragment1188Len2()))
        path = path.Substring(0, path.Length - 1);
      string[] segments = path.Split('/');
      string hostSegment = segments[2];
      if (hostSegment.Length > 0)
      {
        string host = hostSegment.Split(':')[0];
        path = path.Replace(hostSegment, host);
      }
      if (segments.Length > 4)
      {
        string nameSegment = segments[4];
        string[] parts = nameSegment.Split(':');
        int count;
        // Only the first ':' part of the fifth segment is kept when this test passes. Otherwise
        // the first two parts are kept, and a lone part gets a fixed part placed in front of it.
        if (parts[0].Contains(StringTable2.ReadFragment86Len2()) && !parts[0].StartsWith(StringTable2.ReadFragment118438Len10()))
        {
          count = 1;
        }
        else
        {
          count = 2;
          if (parts.Length == 1)
          {
            string[] extended = new string[parts.Length + 1];
            extended[0] = StringTable2.ReadFragment47282Len16();
            parts.CopyTo(extended, 1);
            parts = extended;
          }
        }
        string newValue = string.Join(StringTable2.ReadFragment294Len2(), parts, 0, count);
        path = path.Replace(nameSegment, newValue);
      }
      return path;
    }

    static SqliteCodeLocationCache()
    {
      SqliteCodeLocationCache.Log = LogService2.GetLogger(StringTable2.ReadFragment23364Len88());
    }

    private static IList<CodeFileLocation> ReadLocations(DbDataReader reader)
    {
      List<CodeFileLocation> list = new List<CodeFileLocation>();
      // Each row gives a file path in column 0 and a line number in column 1.
      while (reader.Read())
        list.Add(new CodeFileLocation(reader.GetString(0), reader.GetInt32(1)));
      return list;
    }

    private static string ReadPath(DbDataReader reader)
    {
      // Only the first row is read; with no rows, the result is null.
      if (reader.Read())
        return reader.GetString(0);
      else
        return null;
    }
  }
}
