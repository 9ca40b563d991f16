/*
 * Builds cache, temp and common-data folder paths, and clears those folders. The cache folder sits
 * under the application data folder, and the common folder under common application data. Cleanup
 * empties and removes each cache subfolder, then empties the common data folder. GetLockedFolders
 * scans numbered cache subfolders 0, 1, 2 and so on, and reports those holding entries that match
 * string-table patterns.
 */
namespace AppSupport
{
	using System;
	using System.Collections;
	using System.IO;
	using System.Security.AccessControl;
	using System.Threading;
	using App.Resources;

	internal class TempFolders
	{
		public static string GetCacheFolder()
		{
			return Path.Combine(AppDataPaths.GetApplicationDataFolder(), StringTable2.ReadTextAt12472Len10());
		}

		public static string GetTempFolder()
		{
			return Path.Combine(TempFolders.GetCacheFolder(), StringTable2.ReadTextAt241710Len36());
		}

		public static string GetCommonDataFolder()
		{
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), StringTable2.ReadTextAt241212Len62());
		}

		public static string GetNumberedFolder(int number)
		{
			return Path.Combine(TempFolders.GetCacheFolder(), number.ToString());
		}

		/// <summary>
		/// Removes the characters from start up to but not including end; for example, "abcdef"
		/// with 2 and 4 gives "ab" + "ef" = "abef".
		/// </summary>
		public static string RemoveRange(string text, int start, int end)
		{
			return ((start > 0) ? text.Substring(0, start) : "") + ((end < text.Length) ? text.Substring(end) : "");
		}

		public static void CleanupFolders()
		{
			TempFolders.DeleteSubfolders();
			TempFolders.DeleteCommonFolder();
		}

		private static void DeleteSubfolders()
		{
			// The cache folder must exist, or GetDirectories throws.
			string[] directories = Directory.GetDirectories(TempFolders.GetCacheFolder());
			foreach (string text in directories)
			{
				// A PathAccessException from emptying a folder is not caught here, so it ends the
				// cleanup; only the errors from the final Directory.Delete are swallowed.
				TempFolders.DeleteFolderContents(text);
				try
				{
					Directory.Delete(text, true);
				}
				catch (IOException)
				{
				}
				catch (UnauthorizedAccessException)
				{
				}
			}
		}

		public static void DeleteCommonFolder()
		{
			TempFolders.DeleteFolderContents(TempFolders.GetCommonDataFolder());
		}

		public static IEnumerable GetLockedFolders()
		{
			ArrayList arrayList = new ArrayList();
			int i = 0;
			// The scan stops at the first missing number, so with folders 0 and 2 present, only 0
			// is checked.
			while (Directory.Exists(TempFolders.GetNumberedFolder(i)))
			{
				string text = TempFolders.GetNumberedFolder(i);
				if (Directory.Exists(text))
				{
					// Two tries: after an access denial it waits 10 ms, tries to grant the current
					// user full control, and then retries once.
					int num = 2;
					while (num > 0)
					{
						try
						{
							if (Directory.GetFiles(text, StringTable2.ReadFragment240584Len10()).Length > 0 || Directory.GetDirectories(text, StringTable2.ReadFragment240584Len24()).Length > 0)
							{
								arrayList.Add(text);
							}
							num = 0;
						}
						catch (UnauthorizedAccessException)
						{
							num--;
							Thread.Sleep(10);
							try
							{
								DirectorySecurity accessControl = Directory.GetAccessControl(text);
								accessControl.AddAccessRule(new FileSystemAccessRule(Environment.UserName, FileSystemRights.FullControl, AccessControlType.Allow));
								Directory.SetAccessControl(text, accessControl);
							}
							catch (IOException)
							{
							}
							catch (UnauthorizedAccessException)
							{
							}
						}
						catch (IOException)
						{
							// An IO error abandons the folder without listing it.
							num = 0;
						}
					}
				}
				i++;
			}
			return arrayList;
		}

		/// <summary>
		/// Deletes subfolders and then files, leaving the folder itself in place; a missing folder
		/// does nothing. The first failure is rethrown as a PathAccessException naming the failing
		/// entry.
		/// </summary>
		public static void DeleteFolderContents(string folder)
		{
			if (Directory.Exists(folder))
			{
				foreach (string text in Directory.GetDirectories(folder))
				{
					try
					{
						TempFolders.DeleteEntry(new DirectoryInfo(text));
					}
					catch (UnauthorizedAccessException)
					{
						throw new PathAccessException(text);
					}
					catch (IOException)
					{
						throw new PathAccessException(text);
					}
				}
				foreach (string text2 in Directory.GetFiles(folder))
				{
					try
					{
						TempFolders.DeleteEntry(new FileInfo(text2));
					}
					catch (UnauthorizedAccessException)
					{
						throw new PathAccessException(text2);
					}
					catch (IOException)
					{
						throw new PathAccessException(text2);
					}
				}
			}
		}

		/// <summary>
		/// Resets attributes to Normal so that flags such as read-only don't block deletion.
		/// Children are removed first, so a directory is empty when its own Delete runs. An
		/// ArgumentException while setting attributes skips the entry.
		/// </summary>
		private static void DeleteEntry(FileSystemInfo entry)
		{
			try
			{
				entry.Attributes = FileAttributes.Normal;
			}
			catch (ArgumentException)
			{
				return;
			}
			DirectoryInfo directoryInfo = entry as DirectoryInfo;
			if (directoryInfo != null)
			{
				foreach (FileSystemInfo child in directoryInfo.GetFileSystemInfos())
				{
					TempFolders.DeleteEntry(child);
				}
			}
			entry.Delete();
		}

		public static void EnsureCacheFolder()
		{
			TempFolders.CreateFolderIfMissing(TempFolders.GetCacheFolder());
		}

		/// <summary>
		/// Creates the folder only when it is absent.
		/// </summary>
		private static void CreateFolderIfMissing(string folder)
		{
			if (!Directory.Exists(folder))
			{
				Directory.CreateDirectory(folder);
			}
		}
	}
}
