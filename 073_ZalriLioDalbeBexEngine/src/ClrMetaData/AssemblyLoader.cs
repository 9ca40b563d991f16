/*
 * Loads an assembly by writing its bytes to a new temporary file from the given manager and
 * opening that file with a fresh Reflector AssemblyManager on each call.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;
using Reflector.CodeModel;
using Reflector.CodeModel.Assembly;
using ZalriLio.DalbeBex.Engine.IO;
using ZalriLio.DalbeBex.Engine.SmartAssembly;

namespace ZalriLio.DalbeBex.Engine.ClrMetaData
{
	internal static class AssemblyLoader
	{
		internal static IAssembly Load(byte[] assemblyBytes, TemporaryFileManager manager)
		{
			IAssemblyManager assemblyManager = new AssemblyManager();
			string temporaryPath = manager.GetNewTempFile();
			File.WriteAllBytes(temporaryPath, assemblyBytes);
			return assemblyManager.LoadFile(temporaryPath);
		}
	}
}
