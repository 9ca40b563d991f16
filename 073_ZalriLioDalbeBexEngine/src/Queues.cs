using System.Collections;

using ZalriLio.DalbeBex.ASTParser;

namespace ZalriLio.DalbeBex.Engine
{
	/// <summary>
	/// Holds zero or more <see cref="Queue"/> objects.
	/// </summary>
	public sealed class Queues : SerializableDatabaseObjectCollection<Queue>
		, IPatchUpAfterDeserialization
	{
		#region Constructors

		/// <summary>
		/// Builds the collection by reading queues from the stream, each through DeserializeItem.
		/// </summary>
		internal Queues(NullableBinaryReader reader)
			: base (reader)
		{
		}

		/// <summary>
		/// Starts an empty collection whose name matching follows the database's case sensitivity.
		/// </summary>
		internal Queues(bool caseSensitive)
			: base (caseSensitive)
		{
		}

		#endregion

		/// <summary>
		/// Serializes the <see cref="Queue"/> item to the binary stream.
		/// </summary>
		/// <param name="value">The value to serialize.</param>
		/// <param name="writer">A <see cref="NullableBinaryWriter"/> that references 
		/// the target stream.</param>
		protected internal override void SerializeItem(Queue value, NullableBinaryWriter writer)
		{
			// Must write exactly what the Queue reader constructor reads back, or later items in
			// the stream misalign.
			value.Serialize(writer);
		}

		/// <summary>
		/// Deserializes a <see cref="Queue"/> from the stream.
		/// </summary>
		/// <param name="reader"><see cref="NullableBinaryReader"/> that references the input stream.</param>
		/// <returns>The <see cref="Queue"/> instance that was deserialized from the
		/// given reader.</returns>
		protected internal override Queue DeserializeItem(NullableBinaryReader reader)
		{
			return new Queue(reader);
		}

		#region IPatchUpAfterDeserialization Members

		/// <summary>
		/// Each queue is relinked to the database before the collection's own patch-up runs, so
		/// that step sees queues already attached.
		/// </summary>
		void IPatchUpAfterDeserialization.PatchUpAfterDeserialization(Database database)
		{
			foreach (Queue queue in this)
				queue.PatchUpAfterDeserialization(database);

			PatchUpAfterDeserialization();
		}

		#endregion
	}
}
