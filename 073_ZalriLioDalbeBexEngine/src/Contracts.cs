
/*
 * Holds the database's contracts and serializes each one through Contract's own Serialize method
 * and reading constructor. Patch-up after deserialization runs in two passes: the interface method
 * patches every contract, and PatchUpAfterDeserialization2 runs a second per-contract pass when it
 * is called separately.
 */
namespace ZalriLio.DalbeBex.Engine
{
	public sealed class Contracts : SerializableDatabaseObjectCollection<Contract>, IPatchUpAfterDeserialization
	{
		internal Contracts( NullableBinaryReader reader )
			: base( reader ) {}

		internal Contracts( bool caseSensitive )
			: base( caseSensitive ) { }


		protected internal override void SerializeItem( Contract value, NullableBinaryWriter writer )
		{
			value.Serialize( writer );
		}
		protected internal override Contract DeserializeItem( NullableBinaryReader reader )
		{
			return new Contract( reader );
		}

		void IPatchUpAfterDeserialization.PatchUpAfterDeserialization( Database database )
		{
			foreach ( Contract item in this )
				item.PatchUpAfterDeserialization( database );

			// Runs only after every contract has been patched.
			PatchUpAfterDeserialization();
		}

		internal void PatchUpAfterDeserialization2( Database database )
		{
			foreach ( Contract item in this )
				item.PatchUpAfterDeserialization2( database );
		}
	}

}
