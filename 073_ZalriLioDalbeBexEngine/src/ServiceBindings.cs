/*
 * A collection of service bindings that writes each item with ServiceBinding.Serialize and reads
 * it back through the ServiceBinding reading constructor. Patch-up first attaches the database to
 * every binding and then runs the base collection's own patch-up.
 */
namespace ZalriLio.DalbeBex.Engine
{
    public sealed class ServiceBindings : SerializableDatabaseObjectCollection<ServiceBinding>, IPatchUpAfterDeserialization
	{
		internal ServiceBindings(NullableBinaryReader reader)
			: base(reader)
		{}

		internal ServiceBindings(bool caseSensitive)
			: base(caseSensitive)
		{}

		protected internal override void SerializeItem(ServiceBinding value, NullableBinaryWriter writer)
		{
			value.Serialize(writer);
		}

		protected internal override ServiceBinding DeserializeItem(NullableBinaryReader reader)
		{
			return new ServiceBinding(reader);
		}

		void IPatchUpAfterDeserialization.PatchUpAfterDeserialization(Database database)
		{
			foreach (ServiceBinding serviceBinding in this)
			{
				serviceBinding.PatchUpAfterDeserialization(database);
			}

			// This runs only after every binding has been given its database.
			PatchUpAfterDeserialization();
		}
	}
}
