// Stands in for AssemblyWriter.cs (same folder), which stays out until the metadata writer it
// builds the image with (MetaDataWriter, in no file) and CoffHeader's writing side exist. Only
// AssemblyManager.SaveFile calls it; saving refuses. Remove this file when AssemblyWriter.cs comes in.
using System;

namespace Reflector.CodeModel.Assembly
{
	internal class AssemblyWriter
	{
		public static void WriteAssembly(IAssembly assembly, string location)
		{
			throw new NotSupportedException("Writing an assembly needs MetaDataWriter, which no file holds.");
		}
	}
}
