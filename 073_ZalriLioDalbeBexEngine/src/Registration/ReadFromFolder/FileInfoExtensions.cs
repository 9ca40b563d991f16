using System.IO;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder
{
	public static class FileInfoExtensions
	{
		/// <summary>
		/// Writes all text to the given file, creating the directory if needed.
		/// </summary>
		public static void WriteAllText(this FileInfo file, string contents)
		{
			// Without this, File.WriteAllText throws DirectoryNotFoundException for a new folder;
			// Create also builds any missing parent folders.
			if (!file.Directory.Exists)
				file.Directory.Create();
			File.WriteAllText(file.FullName, contents);
		}

		public static string ReadAllText(this FileInfo file)
		{
			return File.ReadAllText(file.FullName);
		}
	}
}
