/*
 * A script file operation that can also run against a scripts folder path.
 */
using ZalriLio.Oracle.SchemaCompare.Comparison;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ScriptsFolder
{
	internal interface IExecutableScriptFileOperation : IScriptFileOperation
	{
		void Execute(string scriptsFolderPath);
	}
}
