/*
 * Holds Synonym items, writing and reading each one through the binary writer and reader; after
 * loading, every synonym is patched against the database before the collection's own patch-up
 * runs.
 */
using ZalriLio.Shared.Utils;

namespace ZalriLio.DalbeBex.Engine
{
	public sealed class Synonyms : SerializableDatabaseObjectCollection<Synonym>, IPatchUpAfterDeserialization
	{
		
		internal Synonyms(NullableBinaryReader reader)
			: base(reader)
		{
		}

		internal Synonyms(bool caseSensitive)
			: base(caseSensitive)
		{
		}
		
		protected internal override void SerializeItem(Synonym value, NullableBinaryWriter writer)
		{
			value.Serialize(writer);
		}

		protected internal override Synonym DeserializeItem(NullableBinaryReader reader)
		{
			return new Synonym(reader);
		}

		void IPatchUpAfterDeserialization.PatchUpAfterDeserialization(Database database)
		{
			foreach (Synonym o in this)
			{
				o.PatchUpAfterDeserialization(database);
			}

			// Runs only after the loop, once every synonym has been patched.
			PatchUpAfterDeserialization();
		}
	}
}
