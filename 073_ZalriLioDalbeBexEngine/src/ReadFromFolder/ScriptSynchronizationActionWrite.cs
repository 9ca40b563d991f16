/*
 * Base for actions that write an object's script. Its constructor also records, in the shared
 * script database information, the object's ANSI_NULLS and QUOTED_IDENTIFIER settings wherever
 * they differ from the folder defaults.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
	public abstract class ScriptSynchronizationActionWrite : ScriptSynchronizationAction
	{
		private readonly ScriptableDatabaseObject m_DatabaseObject;

		protected ScriptSynchronizationActionWrite(ScriptDatabaseInformation dbInfo, Options options, string scriptFolder,
			string fileName, ScriptableDatabaseObject dbObject)
			: base(dbInfo, options, scriptFolder, fileName)
		{
			m_DatabaseObject = dbObject;
			// This runs in the constructor, so creating the action alone changes the shared
			// information and can mark it as changed.
			UpdateSetStatements(dbInfo, dbObject, options);
		}

		public ScriptableDatabaseObject DatabaseObject
		{
			get { return m_DatabaseObject; }
		}

		public override void Check()
		{
			new ValidateWrite(FileName).Check();
		}

		private static void UpdateSetStatements(ScriptDatabaseInformation scriptDatabaseInfo, ScriptableDatabaseObject databaseObject, Options options)
		{
			var session = databaseObject as ISessionSetObject;
			if (session != null)
			{
				UpdateSetStatements(scriptDatabaseInfo, session, options);
			}
		}

		private static void UpdateSetStatements(ScriptDatabaseInformation scriptDatabaseInfo,
		                                        ISessionSetObject databaseObject, Options options)
		{
			// Nothing is recorded unless the option for set statements in the database information
			// is enabled.
			if (databaseObject == null ||
			    !options.AreAllEnabled(ZalriLio.DalbeBex.Engine.Options.UseSetStatementsInScriptDatabaseInfo))
				return;

			// Each value is kept only if it differs from the folder default. An object with
			// ANSI_NULLS off against a default of on gives false; a match gives null.
			bool? ansiNulls = databaseObject.AnsiNullsOn != scriptDatabaseInfo.AnsiNulls ? (bool?)databaseObject.AnsiNullsOn : null;
			bool? quotedIdentifier = databaseObject.QuotedIdentifierOn != scriptDatabaseInfo.QuotedIdentifier ? (bool?)databaseObject.QuotedIdentifierOn : null;

			string objectName = databaseObject.FullyQualifiedName;
			UpdateSetStatements(scriptDatabaseInfo, objectName, ansiNulls, quotedIdentifier);
		}

		private static void UpdateSetStatements(ScriptDatabaseInformation scriptDatabaseInfo, string objectName, bool? ansiNulls, bool? quotedIdentifier)
		{
			// Objects matching both defaults get no entry, and any older entry for them is removed.
			bool skipObject = (!ansiNulls.HasValue && !quotedIdentifier.HasValue);

			//make sure there is only one property entry for each tsql object
			bool removed = scriptDatabaseInfo.DatabaseObjectProperties.Remove(objectName);
			if (skipObject)
			{
				if (removed) scriptDatabaseInfo.HasChanged = true;
				return;
			}

			var databaseObjectProperty = new DatabaseObjectProperty(objectName, ansiNulls, quotedIdentifier);
			scriptDatabaseInfo.DatabaseObjectProperties.Add(objectName, databaseObjectProperty);

			// Any entry that is added marks the information as changed, even if it equals the
			// entry just removed.
			scriptDatabaseInfo.HasChanged = true;
		}
	}
}
