/*
 * Storage type with no members of its own, usable as an IDatabaseObjectStorage.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
	public class ExternalStorage : IDatabaseObjectStorage
	{
		public ExternalStorage()
		{

		}
	}
}
