using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;

namespace ZalriLio.DalbeBex.Engine
{
	///<summary>
	/// This class contains some information about how a <see cref="FileSystemRegistration"/> or <see cref="WorkingFolderRegistration"/>
	/// should be constructed.
	/// </summary>
	public class ScriptRegistrationInformation
	{
		public IDatabase Database { get; private set; }
		public ScriptDatabaseInformation DBInfo { get; private set; }
		public Options Options { get; private set; }
		public IList<string> FilesToUse { get; private set; }

		public ScriptRegistrationInformation(IDatabase database, ScriptDatabaseInformation dbInfo, Options options, IEnumerable<string> filesToUse)
		{
			Database = database;
			DBInfo = dbInfo;
			Options = options;
			// The sequence is copied into an array so later changes to the caller's collection are
			// not seen; a null list stays null.
			FilesToUse = filesToUse == null ? null : filesToUse.ToArray();
		}
	}

	/// <summary>
	/// Used by <see cref="FileSystemRegistration"/> and <see cref="WorkingFolderRegistration"/> to port the values
	/// from the results of <see cref="ScriptDatabaseReader"/> into the original database.
	/// </summary>
	internal static class ScriptRegistrationInformationExtensions
	{
		public static Database GetOriginalDatabase(this ScriptRegistrationInformation registrationInfo)
		{
			// Null is returned when no database was given, but a database of another IDatabase
			// type is an error rather than silently ignored.
			var database = registrationInfo.Database as Database;
			if (database == null && registrationInfo.Database != null)
				throw new InvalidOperationException("The original database was not a " + typeof (Database));
			return database;
		}
	}
}
