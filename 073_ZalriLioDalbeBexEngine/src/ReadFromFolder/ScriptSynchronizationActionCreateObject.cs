/*
 * Writes a script file for an object through the shared object writer. It reports the object's own
 * type, and the filename generators treat its file name as claimed by that object.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
	public sealed class ScriptSynchronizationActionCreateObject : ScriptSynchronizationActionWrite
	{
		internal ScriptSynchronizationActionCreateObject(
			ScriptDatabaseInformation dbInfo,
			Options options,
			string scriptFolder,
			string fileName,
			ScriptableDatabaseObject dbObject) : base(dbInfo, options, scriptFolder, fileName, dbObject)
		{
		}

		public override ObjectType DatabaseObjectType
		{
			get { return DatabaseObject.ObjectType; }
		}

		public override void Execute()
		{
			ObjectFileWriter.WriteToFile(ScriptDatabaseInfo, FileName, DatabaseObject, Options);
		}
	}
}
