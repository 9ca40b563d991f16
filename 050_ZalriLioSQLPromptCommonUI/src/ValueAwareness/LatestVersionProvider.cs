/*
 * Reads the stored latest version from its file, returning NotFound when the file is missing,
 * unreadable or not a valid version string.
 */
using System;
using ZalriLio.SqlPrompt.Core.IO.ApplicationData;
using ZalriLio.SqlPrompt.Core.IO.FileSystem;

namespace ZalriLio.SQLPrompt.CommonUI.ValueAwareness
{
	internal sealed class LatestVersionProvider : IVersionProvider
	{
		/// <summary>
		/// Sorts below any version with a non-zero part, for example below 1.0.
		/// </summary>
		public static readonly Version NotFound = new Version(0, 0, 0, 0);
		private readonly IFile _file;
		private readonly string _path;

		public LatestVersionProvider(IFile file, LatestVersionFilePath path)
		{
			_file = file;
			_path = path;
		}

		public Version GetVersion()
		{
			try
			{
				if (_file.Exists(_path) && Version.TryParse(_file.ReadAllText(_path), out var result))
				{
					return result;
				}
			}
			catch
			{
			}

			return NotFound;
		}
	}
}
