/*
 * An exception carrying a file-system path, whose Message formats that path into a string-table
 * template.
 */
namespace AppSupport
{
	using System;
	using App.Resources;

	internal class PathAccessException : Exception
	{
		private readonly string path;

		public PathAccessException(string path)
		{
			this.path = path;
		}

		public string GetPath()
		{
			return this.path;
		}

		public override string Message
		{
			get
			{
				return string.Format(StringTable2.ReadTextAt5558Len524(), this.GetPath());
			}
		}
	}
}
