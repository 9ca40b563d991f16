/*
 * Maps parser storage descriptions to object-model enums: compression text becomes a
 * CompressionLevel, parser LOB kinds become model LOB kinds, and boolean partitioning flags choose
 * a partitioning or subpartitioning type. Each method is static and reads only its argument.
 */
using System;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;
using ZalriLio.Oracle.SchemaCompare.Parser.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.FolderPopulation
{
	internal class StorageConverters
	{
		internal static CompressionLevel ConvertTableCompression(Parser.Interfaces.ICompression compression)
		{
			return CompressionLevel.Parse(compression.CompressionLevel);
		}

		internal static LobType ConvertLobType(Parser.Interfaces.LobType type)
		{
			// Starts as Lob, so any parser kind not matched below also comes back as Lob.
			LobType lobType = LobType.Lob;
			switch (type)
			{
				case Parser.Interfaces.LobType.Lob:
					lobType = LobType.Lob;
					break;
				case Parser.Interfaces.LobType.Varray:
					lobType = LobType.Varray;
					break;
				case Parser.Interfaces.LobType.Opaque:
					lobType = LobType.Opaque;
					break;
				case Parser.Interfaces.LobType.Xmltype:
					lobType = LobType.Xmltype;
					break;
			}
			return lobType;
		}

		internal static PartitioningType GetPartitionType(ICommonProperties properties)
		{
			// Flags are tested in a fixed order, so the first set flag wins; with both List and
			// Range set, the result is List.
			if (properties.ListPartitions)
			{
				return PartitioningType.List;
			}
			if (properties.RangePartitions)
			{
				return PartitioningType.Range;
			}
			if (properties.HashPartitions)
			{
				return PartitioningType.Hash;
			}
			if (properties.SystemPartitioning)
			{
				return PartitioningType.System;
			}
			if (properties.ReferencePartitioning)
			{
				return PartitioningType.Reference;
			}
			// When no partitioning flag is set, this throws rather than returning None.
			throw new NotSupportedException("Partition type not yet supported");
		}

		internal static PartitioningType GetSubPartitionType(ICommonProperties properties)
		{
			// Stays None when no list, range or hash subpartition flag is set, so there is no
			// error case here.
			var subPartitionType = PartitioningType.None;
			if (properties.ListSubPartitions)
			{
				subPartitionType = PartitioningType.List;
			}
			else if (properties.RangeSubPartitions)
			{
				subPartitionType = PartitioningType.Range;
			}
			else if (properties.HashSubPartitions)
			{
				subPartitionType = PartitioningType.Hash;
			}
			return subPartitionType;
		}
	}
}
