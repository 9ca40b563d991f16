/*
 * Procedure object: a PLSQLObject with no members of its own; the optional ccFlags value is passed
 * to the base.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
	internal sealed class Procedure : PLSQLObject, IProcedure
	{
		internal Procedure(string schema, string name, ILiveDatabase database, string ccFlags = null)
			: base(schema, name, database, ccFlags)
		{
		}
	}
}
