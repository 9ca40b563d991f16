/*
 * Holds a fixed set of five Oracle tablespace names in one static field.
 */
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators
{
	internal static class StandardTablespaces
	{
		public static readonly Set<string> Names = new Set<string> {"SYS", "SYSTEM", "SYSAUX", "TEMP", "USERS"};
	}
}
