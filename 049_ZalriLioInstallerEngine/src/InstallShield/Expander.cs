/*
 * Resolves the path notation used by conditions. Folder turns bracketed folder tokens into real
 * directories and appends a file name. Registry splits a registry path into a root hive and the
 * remaining subkey path. Both methods are stateless and throw ApplicationException on a token or
 * root they do not recognise.
 */
using System;
using System.IO;
using Microsoft.Win32;

namespace ZalriLio.InstallerEngine.InstallShield
{
	internal sealed class Expander
	{
		public static string Folder(string path, string fileName)
		{
			// Splitting on ']' keeps each token's opening bracket. "[ProgramFilesFolder]App\Bin"
			// yields "[ProgramFilesFolder" and "App\Bin", which resolve to the Program Files
			// directory, then App\Bin, then fileName.
			string[] folders = path.Split(']');
			string result = string.Empty;
			foreach (string folder in folders)
			{
				string directory = String.Empty;
				switch (folder)
				{
					case "[CommonFilesFolder":
						directory = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
						break;
					case "[CommonAppDataFolder":
						directory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
						break;
					case "[ProgramFilesFolder":
						directory = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
						break;
					case "[SystemFolder":
						directory = Environment.GetFolderPath(Environment.SpecialFolder.System);
						break;
					case "[WindowsFolder":
						// The Windows folder is taken as the parent of the system folder.
						directory = Environment.GetFolderPath(Environment.SpecialFolder.System);
						directory = Path.GetDirectoryName(directory);
						break;
					default:
						if (!string.IsNullOrEmpty(folder) && folder[0] == '[')
						{
							throw new ApplicationException("Error in file condition " + folder);
						}
						if (folder != null)
							directory = folder.Trim(Path.DirectorySeparatorChar);
						break;
				}
				// An empty token, such as the one after a trailing ']', combines to the same
				// result and changes nothing.
				result = String.IsNullOrEmpty(result) ? directory : Path.Combine(result, directory);
			}
			result = Path.Combine(result, fileName);
			return result;
		}

		public static RegistryKey Registry(string inputPath, out string path)
		{
			RegistryKey key;
			string[] folders = inputPath.Split('\\');
			// The hive is chosen by substring match, so the first segment only needs to contain a
			// hive name.
			string rootKey = folders[0];
			if (rootKey.Contains("HKEY_CLASSES_ROOT"))
			{
				key = Microsoft.Win32.Registry.ClassesRoot;
			}
			else if (rootKey.Contains("HKEY_LOCAL_MACHINE"))
			{
				key = Microsoft.Win32.Registry.LocalMachine;
			}
			else if (rootKey.Contains("HKEY_CURRENT_USER"))
			{
				key = Microsoft.Win32.Registry.CurrentUser;
			}
			else if (rootKey.Contains("HKEY_CURRENT_CONFIG"))
			{
				key = Microsoft.Win32.Registry.CurrentConfig;
			}
			else if (rootKey.Contains("HKEY_USERS"))
			{
				key = Microsoft.Win32.Registry.Users;
			}
			else
			{
				throw new ApplicationException("Invalid regsitry " + folders[0]);
			}

			// The remaining segments are rejoined. "HKEY_LOCAL_MACHINE\Software\X" gives the path
			// "Software\X", and a bare hive gives an empty path.
			path = String.Join("\\", folders, 1, folders.Length - 1);
			return key;
		}
	}
}
