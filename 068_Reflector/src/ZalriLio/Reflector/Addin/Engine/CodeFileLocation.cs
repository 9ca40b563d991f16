/*
 * Holds a file path and a line number as a serializable read-only value.
 */
using System;
namespace ZalriLio.Reflector.Addin.Engine
{
	[Serializable]
	internal class CodeFileLocation
	{
		public readonly string Path;
		public readonly int Line;
		public CodeFileLocation(string path, int line)
		{
			this.Path = path;
			this.Line = line;
		}
	}
}
