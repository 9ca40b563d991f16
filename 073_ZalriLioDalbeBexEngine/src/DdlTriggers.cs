/*
 * Holds the database's DDL triggers, writing and reading each one through the trigger's own
 * serializer and reader constructor. After deserialization, it patches every trigger against the
 * database before patching itself. After scripts load, it turns each trigger's execute-as name
 * into a type and, where needed, a user.
 */
namespace ZalriLio.DalbeBex.Engine
{
	/// <summary>
	/// Represents the collection of Trigger objects on for the database.
	/// </summary>
	public sealed class DdlTriggers : SerializableDatabaseObjectCollection<DdlTrigger>, IPatchUpAfterDeserialization
	{
		internal DdlTriggers(NullableBinaryReader reader) : base(reader) { }
		internal DdlTriggers(bool caseSensitive) : base(caseSensitive) { }

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		protected internal override void SerializeItem(DdlTrigger value, NullableBinaryWriter writer)
		{
			value.Serialize(writer);
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		protected internal override DdlTrigger DeserializeItem(NullableBinaryReader reader)
		{
			return new DdlTrigger(reader);
		}

		void IPatchUpAfterDeserialization.PatchUpAfterDeserialization(Database database)
		{
			foreach (DdlTrigger ddlTrigger in this)
			{
				ddlTrigger.PatchUpAfterDeserialization(database);
			}
			PatchUpAfterDeserialization();
		}

		internal void PostprocessScriptObjects(Users users)
		{
			EngineLogger.Engine.LogInformation("Populate Folder postprocessing ddl triggers.");
			foreach (DdlTrigger ddlTrigger in this)
			{
				// Triggers without a name from scripts keep their current execute-as settings.
				if (ddlTrigger.ExecuteAsFromScripts == null)
					continue;
				switch (ddlTrigger.ExecuteAsFromScripts)
				{
					case "dbo":
						ddlTrigger.ExecuteAsType = ExecuteAs.Dbo;
						break;
					case "guest":
						ddlTrigger.ExecuteAsType = ExecuteAs.Guest;
						break;
					default:
						// Any other name is looked up in users; a null result falls back to
						// Caller.
						ddlTrigger.ExecuteAs = users[ddlTrigger.ExecuteAsFromScripts];
						ddlTrigger.ExecuteAsType = ddlTrigger.ExecuteAs == null ? ExecuteAs.Caller : ExecuteAs.User;
						break;
				}
				// Clearing the name makes a repeated call skip this trigger.
				ddlTrigger.ExecuteAsFromScripts = null;
			}
		}
	}
}
