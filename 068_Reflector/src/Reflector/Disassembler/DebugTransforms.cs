/*
 * Debug hooks for dumping method trees during transforms; each is marked Conditional on
 * DUMP_TRANSFORMS, so when that symbol is undefined in the calling build, the calls and their
 * argument evaluation are removed.
 */
using Reflector.CodeModel;
using Reflector.CodeModel.Memory;
using System.Diagnostics;

namespace Reflector.Disassembler
{
	class DebugTransforms
	{
		[System.Diagnostics.Conditional("DUMP_TRANSFORMS")]
		internal static void Start(IMethodDeclaration value)
		{
			// Start is a fixed-label shortcut over DumpTree.
			DumpTree(value, "0-Start");
		}

		[System.Diagnostics.Conditional("DUMP_TRANSFORMS")]
		internal static void StartDebugTransform(string name, IMethodDeclaration value) 
		{
		}

		[System.Diagnostics.Conditional("DUMP_TRANSFORMS")]
		internal static void StopDebugTransform(IMethodDeclaration value)
		{
		}

		[System.Diagnostics.Conditional("DUMP_TRANSFORMS")]
		public static void DumpStatements(string title, IStatementCollection statements)
		{
		}

		[System.Diagnostics.Conditional("DUMP_TRANSFORMS")]
		public static void DumpTree(IMethodDeclaration value, string lastTransform)
		{
		}
	}
}
