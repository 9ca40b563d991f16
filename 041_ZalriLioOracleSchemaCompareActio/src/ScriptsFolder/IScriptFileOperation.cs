/*
 * Describes a script file operation through one relative path, a set of relative paths and the
 * ISchemaObjectDifference it carries.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Comparison;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ScriptsFolder
{
	public interface IScriptFileOperation
	{
		string RelativeFilePath
		{
			get;
		}

		IEnumerable<string> RelativeFilePaths
		{
			get;
		}

		ISchemaObjectDifference Difference
		{
			get;
		}
	}
}
