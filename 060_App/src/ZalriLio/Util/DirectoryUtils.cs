/*
 * Deletes a directory tree after clearing read-only and archive attributes on every file and
 * folder in it, and reports IOException as false.
 */
using System;
using System.IO;

namespace ZalriLio.Util
{
	public static class DirectoryUtils
	{
		public static bool TryDeleteDirectory(string dir)
		{
			bool result;
			try
			{
				SetFileAttributesRecursive(dir);
				Directory.Delete(dir, recursive: true);
				result = true;
			}
			catch (IOException)
			{
				// A missing directory makes Directory.Delete throw DirectoryNotFoundException, an
				// IOException, so it also returns false; other exceptions such as
				// UnauthorizedAccessException propagate.
				result = false;
			}
			return result;
		}

		private static void SetFileAttributesRecursive(string dirFullName)
		{
			ApplyToFileSystemObjects(new DirectoryInfo(dirFullName), delegate(FileInfo fileInfo)
			{
				string fullName = fileInfo.FullName;
				File.SetAttributes(fullName, File.GetAttributes(fullName) & ~(FileAttributes.ReadOnly | FileAttributes.Archive));
			}, delegate(DirectoryInfo directoryInfo)
			{
				directoryInfo.Attributes &= ~(FileAttributes.ReadOnly | FileAttributes.Archive);
			});
		}

		/// <summary>
		/// Post-order walk: files first, then each subdirectory recursively, then the directory
		/// itself; a directory that does not exist is skipped.
		/// </summary>
		private static void ApplyToFileSystemObjects(DirectoryInfo directoryInfo, Action<FileInfo> fileAction, Action<DirectoryInfo> directoryAction)
		{
			if (!directoryInfo.Exists)
			{
				return;
			}
			FileInfo[] files = directoryInfo.GetFiles();
			foreach (FileInfo file in files)
			{
				fileAction(file);
			}
			DirectoryInfo[] directories = directoryInfo.GetDirectories();
			foreach (DirectoryInfo subdirectory in directories)
			{
				ApplyToFileSystemObjects(subdirectory, fileAction, directoryAction);
			}
			directoryAction(directoryInfo);
		}
	}
}
