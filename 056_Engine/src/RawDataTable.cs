/*
 * Caches one byte array per uint id. The indexer returns the stored array. When that array is
 * null, it looks up a file name for the id in the snapshot's thread-name mappings, hashes that
 * file, and stores the hash through AddHash.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using ZalriLio.Profiler.Engine;
using ZalriLio.Profiler.Engine.Memory;
using ZalriLio.Profiler.Transfer;

[DefaultMember("Item")]
internal class RawDataTable : BaseInfos
{
	private MemorySnapshot memoryState;
	internal RawDataTable(MemorySnapshot memoryState)
	{
		this.memoryState = memoryState;
	}

	public byte[] AddHash(uint id, byte[] hash)
	{
		byte[] result = hash;
		if (!Items.ContainsKey(id))
		{
			// A null hash is stored as the shared empty array. A later lookup then gets a non-null
			// entry and does not hash the file again.
			if (result == null)
			{
				result = EmptyArrays.EmptyRawBundle;
			}
			Items.Add(id, result);
		}
		return result;
	}

	[SpecialName]
	public byte[] ContainsId(uint id)
	{
		byte[] hash = (byte[])Items[id];
		if (hash == null)
		{
			string fileName = memoryState.ThreadNameMappings[id];
			FileHash hashForFile = Utilities.GetHashForFile(fileName);
			hash = AddHash(id, hashForFile.Hash);
		}
		return hash;
	}
}
