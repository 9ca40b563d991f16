namespace ZalriLio.DalbeBex.Engine
{
	/// <summary>
	/// A string set whose key is the string itself, so case sensitivity follows the collection
	/// setting.
	/// </summary>
	public class SerializableCollectionString : SerializableCollection<string>
	{
		internal SerializableCollectionString(bool caseSensitive) : base(caseSensitive)
		{
		}

		protected internal override string GetKey(string value)
		{
			return value;
		}

		protected internal override void SerializeItem(string value, NullableBinaryWriter writer)
		{
			writer.Write(value);
		}

		protected internal override string DeserializeItem(NullableBinaryReader reader)
		{
			return reader.ReadString();
		}

		/// <summary>
		/// Replaces an entry in this collection. 
		/// This method is useful when, for example, renaming one string in a collection where the hash is generated from that string.
		/// </summary>
		public void ReplaceEntry(string oldEntry, string newEntry)
		{
			// The key is the value, so a rename must remove and re-add rather than edit in place.
			Remove(oldEntry);
			Add(newEntry);
		}
	}
}
