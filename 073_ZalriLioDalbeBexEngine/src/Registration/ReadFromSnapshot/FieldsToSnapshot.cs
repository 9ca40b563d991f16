/*
 * Writes Fields to a snapshot with its case sensitivity and count, serializing each item as a
 * Field through FieldToSnapshot.
 */
namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSnapshot
{
	internal static class FieldsToSnapshot
	{
		public static void Serialize(Fields fields, NullableBinaryWriter writer)
		{
			SerializableCollection<IField>.WriteCollectionToSnapshot(writer, fields, fields.CaseSensitive, fields.Count, (w, field) => FieldToSnapshot.Serialize((Field)field, w));
		}
	}
}
