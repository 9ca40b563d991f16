/*
 * Overwrites the file with a full script of the object through the shared object writer. Unlike
 * the create action, it reports None as its object type, and the name generators' predicate does
 * not treat it as claiming a file name.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
	public sealed class ScriptSynchronizationActionBlatObject : ScriptSynchronizationActionWrite
	{
		internal ScriptSynchronizationActionBlatObject(ScriptDatabaseInformation dbInfo, Options options, string scriptFolder, string fileName, ScriptableDatabaseObject dbObject)
			: base(dbInfo, options, scriptFolder, fileName, dbObject)
		{
		}

		public override ObjectType DatabaseObjectType
		{
			get { return ObjectType.None; }
		}

		public override void Execute()
		{
			ObjectFileWriter.WriteToFile(ScriptDatabaseInfo, FileName, DatabaseObject, Options);
		}
	}
}
