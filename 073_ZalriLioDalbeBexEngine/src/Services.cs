/*
 * A collection of services that writes each item with Service.Serialize and reads it back with the
 * Service reading constructor. Patch-up attaches the database to each service before the base
 * collection's own patch-up runs.
 */
namespace ZalriLio.DalbeBex.Engine
{
    public sealed class Services : SerializableDatabaseObjectCollection<Service>, IPatchUpAfterDeserialization
	{
		internal Services(NullableBinaryReader reader)
			: base(reader)
		{}

		internal Services(bool caseSensitive)
			: base(caseSensitive)
		{}

		protected internal override void SerializeItem(Service value, NullableBinaryWriter writer)
		{
			value.Serialize(writer);
		}

		protected internal override Service DeserializeItem(NullableBinaryReader reader)
		{
			return new Service(reader);
		}

		void IPatchUpAfterDeserialization.PatchUpAfterDeserialization(Database database)
		{
			foreach (Service Service in this)
			{
				Service.PatchUpAfterDeserialization(database);
			}

			PatchUpAfterDeserialization();
		}
	}
}
