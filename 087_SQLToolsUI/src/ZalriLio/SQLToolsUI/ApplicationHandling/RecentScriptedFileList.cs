/*
 * Keeps a most-recently-used file list with the newest at index 0, stored under a current-user
 * registry subkey as values File0, File1 and so on. Add moves a repeated name to the front or
 * inserts a new one and trims to MaxEntries. Loading appends in stored order through AppendEntry,
 * bypassing that logic.
 */
using System.IO;
using Microsoft.Win32;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.SQLToolsUI.ApplicationHandling
{
	public class RecentScriptedFileList : InnerList<string>
	{
		public void PersistToRegistry(string subkey)
		{
			RegistryKey cuKey = Registry.CurrentUser;
			RegistryKey key = cuKey.CreateSubKey(subkey);
			for (int i = 0; i < Count; i++)
			{
				string fileName = base[i];
				key.SetValue("File" + i, fileName);
			}
			key.Close();
		}

		public static RecentScriptedFileList LoadFromRegistry(string subkey)
		{
			RecentScriptedFileList files = new RecentScriptedFileList();

			RegistryKey cuKey = Registry.CurrentUser;
			RegistryKey key = cuKey.OpenSubKey(subkey);
			if (key == null)
				return files;

			try
			{
				int i = 0;
				// Stops at the first missing index; a non-string value throws, and the catch keeps
				// the entries read so far.
				while (true)
				{
					object value = key.GetValue("File" + i);
					if (value == null) break;

					string fileName = (string) value;
					files.AppendEntry(fileName);

					i++;
				}
			}
			catch
			{}

			key.Close();
			return files;
		}

		public static int MaxEntries = 9;

		private void AppendEntry(string fileName)
		{
			base.Add(fileName);
		}

		public override void Add(string fileName)
		{
			for (int i = 0; i < base.Count; i++)
			{
				string value = base[i];
				if (value == fileName)
				{
					base.RemoveAt(i);
					base.Insert(0, value);
					return;
				}
			}

			// With MaxEntries 9, a tenth distinct name goes to index 0 and the entry pushed to
			// index 9 is removed.
			base.Insert(0, fileName);
			if (Count > MaxEntries)
			{
				base.RemoveAt(base.Count - 1);
			}
		}
	}
}
