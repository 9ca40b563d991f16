/*
 * Keeps a collection of partition schemes, serializing each one with its own writer and rebuilding
 * it with the reader constructor. After loading, each scheme resolves its references against the
 * database before the collection's own patch-up runs.
 */
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Shared.SQL.ExecutionBlock;

namespace ZalriLio.DalbeBex.Engine
{
	public sealed class PartitionSchemes : SerializableDatabaseObjectCollection<PartitionScheme>, IPatchUpAfterDeserialization
	{
		internal PartitionSchemes(NullableBinaryReader reader) : base(reader)
		{
		}

		internal PartitionSchemes(bool caseSensitive)
			: base(caseSensitive)
		{
		}

		protected internal override void SerializeItem(PartitionScheme value, NullableBinaryWriter writer)
		{
			value.Serialize(writer);
		}

		protected internal override PartitionScheme DeserializeItem(NullableBinaryReader reader)
		{
			return new PartitionScheme(reader);
		}

		void IPatchUpAfterDeserialization.PatchUpAfterDeserialization(Database database)
		{
			foreach (PartitionScheme item in this)
			{
				item.PatchUpAfterDeserialization(database); 
			}
			PatchUpAfterDeserialization();
		}


		internal void PostprocessScriptObjects(Database database)
		{
			EngineLogger.Engine.LogInformation("Populate Folder postprocessing partition schemes.");
			foreach (PartitionScheme scheme in this)
			{
				scheme.PatchUpAfterDeserialization(database);

				// Script postprocessing does the same resolution, then fills in the file-group
				// list for schemes marked AllPartitionsSpecified.
				if (scheme.AllPartitionsSpecified &&
					scheme.Function != null &&
					scheme.FileGroups.Count > 0)
				{
					// Appends the first file group once per function value, so three values and
					// one group give four entries.
					for (int j = 0; j < scheme.Function.Values.Length; j++)
						scheme.FileGroups.Add(scheme.FileGroups[0]);
				}
			}
		}
	}
}
