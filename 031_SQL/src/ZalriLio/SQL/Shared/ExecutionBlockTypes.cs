using System;
using System.IO;

namespace ZalriLio.SQL.Shared
{
	/// <summary>
	/// A script block that batches are appended to.
	/// </summary>
	public interface IBlockWriter
	{
		void AddBatch(string batch);
		void AddBatch(string batch, bool repeating);
		void AddBatchMarker();
		void AddBatchMarker(bool clearRepeatCommands);
	}

	/// <summary>
	/// One line of an execution block and the character position it starts at.
	/// </summary>
	public class Line
	{
		private readonly string contents;
		private readonly long startIndex;

		internal Line(string contents, long startIndex)
		{
			this.contents = contents;
			this.startIndex = startIndex;
		}

		public string Contents
		{
			get { return this.contents; }
		}

		public long StartIndex
		{
			get { return this.startIndex; }
		}
	}

	/// <summary>
	/// How a block is written to a file. UTF8AndAppend adds to the end of an existing file.
	/// </summary>
	public enum EncodingType
	{
		UTF8AndAppend,
		UTF8WithPreamble,
		Unicode,
		ASCII
	}

	/// <summary>
	/// Creates temporary files whose names start with a prefix and deletes them on Dispose.
	/// </summary>
	public class TempFiles : IDisposable
	{
		private readonly string prefix;
		private readonly System.Collections.Generic.List<string> files = new System.Collections.Generic.List<string>();

		public TempFiles(string prefix)
		{
			this.prefix = prefix;
		}

		/// <summary>
		/// Creates an empty file in the temporary folder, its name made of this helper's prefix,
		/// the given one and a GUID, and returns its path.
		/// </summary>
		public string CreateNewTempFile(string filePrefix)
		{
			string path = Path.Combine(Path.GetTempPath(), this.prefix + filePrefix + Guid.NewGuid().ToString("N") + ".tmp");
			File.Create(path).Close();
			lock (this.files)
			{
				this.files.Add(path);
			}
			return path;
		}

		public void Dispose()
		{
			string[] paths;
			lock (this.files)
			{
				paths = this.files.ToArray();
				this.files.Clear();
			}
			foreach (string path in paths)
			{
				try
				{
					File.Delete(path);
				}
				catch (IOException)
				{
				}
				catch (UnauthorizedAccessException)
				{
				}
			}
		}
	}
}

namespace ZalriLio.SQL.Shared
{
	/// <summary>
	/// Builds connection strings for a SQL Server: Windows authentication when no user name is
	/// given, SQL Server authentication otherwise.
	/// </summary>
	public static class SQLServer
	{
		/// <summary>
		/// applicationNameSuffix is added to the application name the server sees.
		/// </summary>
		public static string GetConnectionString(string server, string database, string userName, string password, string applicationNameSuffix)
		{
			System.Data.SqlClient.SqlConnectionStringBuilder builder = new System.Data.SqlClient.SqlConnectionStringBuilder();
			builder.DataSource = server;
			if (!string.IsNullOrEmpty(database))
				builder.InitialCatalog = database;
			if (userName == null)
			{
				builder.IntegratedSecurity = true;
			}
			else
			{
				builder.UserID = userName;
				builder.Password = password ?? string.Empty;
			}
			builder.ApplicationName = "ZalriLio" + (applicationNameSuffix ?? string.Empty);
			return builder.ConnectionString;
		}
	}
}
