/*
 * Segment storage that adds nothing to SegmentStorage and can stand wherever an
 * IDatabaseObjectStorage is expected.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
	internal sealed class DatabaseObjectSegmentStorage : SegmentStorage, IDatabaseObjectStorage
	{
		public DatabaseObjectSegmentStorage()
		{
		}
	}
}
