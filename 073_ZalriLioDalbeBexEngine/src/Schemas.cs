/*
 * Holds a database's Schema objects as a keyed collection that writes and reads each schema
 * through the base snapshot format. The reading constructor fills only the item list, so the
 * patch-up step must run before anything relies on the key dictionary.
 */
using ZalriLio.DalbeBex.Engine.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;

namespace ZalriLio.DalbeBex.Engine
{
	/// <summary>
	/// The Schemas owned by a database
	/// </summary>
	public sealed class Schemas : SerializableDatabaseObjectCollection<Schema>, IPatchUpAfterDeserialization
	{
		internal Schemas(NullableBinaryReader reader) : base(reader)
		{
		}

		protected internal override void SerializeItem(Schema value, NullableBinaryWriter writer)
		{
			value.Serialize(writer);
		}

		protected internal override Schema DeserializeItem(NullableBinaryReader reader)
		{
			return new Schema(reader);
		}

		internal Schemas(bool caseSensitive) : base(caseSensitive)
		{
		}

		internal bool Contains(string Schema)
		{
			return ContainsKey(Schema);
		}

		#region IPatchUpAfterDeserialization Members

		void IPatchUpAfterDeserialization.PatchUpAfterDeserialization(Database database)
		{
			foreach (var schema in this)
			{
				schema.PatchUpAfterDeserialization(database);
			}
			// Runs after every schema is patched, then adds each item's key to the key dictionary
			// unless that key is already present.
			PatchUpAfterDeserialization();
		}

		#endregion
	}
}
