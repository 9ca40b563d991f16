/*
 * Static helpers for the UI: per-user settings under one current-user registry key, a
 * recent-projects list kept there as one semicolon-separated string, error and warning boxes, hex
 * text for byte arrays, a signature check on log files, and saving and restoring filter state.
 * GetRecentProjects and AddRecentProject build on ReadRegistryValue and WriteRegistryValue.
 * SaveFilterState and LoadFilterState share a fixed queue layout, and LoadFilterState clears the
 * filter through ResetFilter before refilling it.
 */
#pragma warning disable 1591

namespace ZalriLio.LogRescue.UI
{
	using System;
	
	internal partial class RescueUtilities
	{
		public RescueUtilities()
		{
		}


		/// <summary>
		/// Returns defaultValue when the key does not exist and, through GetValue, when the named
		/// value is missing; the key is closed on every path.
		/// </summary>
		public static object ReadRegistryValue(string valueName, object defaultValue)
		{
			Microsoft.Win32.RegistryKey registryKey = null;
			try
			{
				registryKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\ZalriLio\\SQL Log Rescue");
				if (registryKey == null)
				{
					return defaultValue;
				}
				return registryKey.GetValue(valueName,defaultValue);
			}
			finally
			{
				if (registryKey != null)
				{
					registryKey.Close();
				}
			}
		}

		/// <summary>
		/// CreateSubKey opens the key or creates it when missing, so the first write also makes the
		/// key.
		/// </summary>
		public static void WriteRegistryValue(string valueName, object value)
		{
			Microsoft.Win32.RegistryKey registryKey = null;
			try
			{
                registryKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\ZalriLio\\SQL Log Rescue");
				registryKey.SetValue(valueName, value);
			}
			finally
			{
				if (registryKey != null)
				{
					registryKey.Close();
				}
			}
		}


		public static bool HasInvalidPathChars(string filename)
		{
			foreach (char c in System.IO.Path.InvalidPathChars)
			{
				if (filename.IndexOf(c) >= 0)
                {
					return true;
                }
			}
			return false;
		}

		/// <summary>
		/// A missing or blank stored value gives an empty array. Blank entries and entries with
		/// invalid path characters are dropped, and the rest keep their stored order.
		/// </summary>
		public static string[] GetRecentProjects()
		{
			object storedValue = RescueUtilities.ReadRegistryValue("Recent Projects", null);
			if (storedValue == null)
			{
				return new string[]
				{

				};
			}
			string storedList = storedValue.ToString();
			if (storedList == null || storedList.Trim().Length == 0)
			{
				return new string[]
				{

				};
			}
			string[] paths = storedList.Split(';');
			System.Collections.ArrayList validPaths = new System.Collections.ArrayList();
			foreach (string path in paths)
			{
				if (path != null && path.Trim().Length > 0 && !RescueUtilities.HasInvalidPathChars(path))
				{
					validPaths.Add(path);
				}
			}
			return validPaths.ToArray(typeof(string)) as string[];
		}

		/// <summary>
		/// Puts file first, then the earlier entries in order without duplicates, and keeps at most
		/// 20; with a;b;c stored, adding b writes b;a;c.
		/// </summary>
		public static void AddRecentProject(string file)
		{
			string[] recentProjects = RescueUtilities.GetRecentProjects();
			System.Collections.IList projects = new System.Collections.ArrayList();
			projects.Add(file);
			if (recentProjects.Length > 0)
			{
				for (int i = 0; i < recentProjects.Length; i++)
				{
					// Contains uses string equality, so paths that differ only in letter case
					// count as distinct entries.
					if (!projects.Contains(recentProjects[i]))
					{
						projects.Add(recentProjects[i]);
					}
				}
			}
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			for (int i = 0; i < System.Math.Min(projects.Count, 20); i++)
			{
				if (i > 0)
				{
					stringBuilder.Append(';');
				}
				stringBuilder.Append(projects[i] as string);
			}
			RescueUtilities.WriteRegistryValue("Recent Projects", stringBuilder.ToString());
		}


		/// <summary>
		/// Each exception in the InnerException chain adds its type, message and stack trace, each
		/// followed by CRLF; the null at the chain's end returns an empty string and stops the
		/// recursion.
		/// </summary>
		private static string GetExceptionDetails(System.Exception ex)
		{
			if (ex == null)
			{
				return string.Empty;
			}
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			stringBuilder.Append(ex.GetType().ToString());
			stringBuilder.Append("\r\n");
			stringBuilder.Append(ex.Message);
			stringBuilder.Append("\r\n");
			stringBuilder.Append(ex.StackTrace);
			stringBuilder.Append("\r\n");
			stringBuilder.Append(RescueUtilities.GetExceptionDetails(ex.InnerException));
			return stringBuilder.ToString();
		}


		/// <summary>
		/// Shows the message box first. On NT platforms it then writes the full exception chain to
		/// the event log under the same source name, and a Win32Exception from that write is
		/// ignored.
		/// </summary>
		internal static void ShowError(System.Exception ex)
		{
			System.Windows.Forms.MessageBox.Show(ex.Message, "SQL Log Rescue", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
			if (System.Environment.OSVersion.Platform == System.PlatformID.Win32NT)
			{
				try
				{
                    System.Diagnostics.EventLog.WriteEntry("SQL Log Rescue", RescueUtilities.GetExceptionDetails(ex), System.Diagnostics.EventLogEntryType.Error);
				}
				catch (System.ComponentModel.Win32Exception)
				{
				}
			}
		}

		internal static void ShowWarning(string message)
		{
			System.Windows.Forms.MessageBox.Show(message, "SQL Log Rescue", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
		}


		/// <summary>
		/// Null in gives null out; otherwise the whole array is converted.
		/// </summary>
		internal static string BytesToText(byte[] value)
		{
			if (value != null)
			{
				return RescueUtilities.BytesToText(value, 0, value.Length);
			}
			return null;
		}

		/// <summary>
		/// The bytes from start as a binary literal, 0x then two lower-case hex digits a byte.
		/// </summary>
		internal static string BytesToText(byte[] value, int start, int length)
		{
			// Two characters for the prefix plus two per byte, so a zero length yields just 0x.
			char[] text = new char[2 + length * 2];
			text[0] = '0';
			text[1] = 'x';
			for (int i = 0; i < length; i++)
			{
				// High nibble first, then low: byte 0x1F gives 1 from 0x1F >> 4 and f from 0x1F &
				// 0x0f.
				text[2 + i * 2] = HexDigits[value[start + i] >> 4];
				text[3 + i * 2] = HexDigits[value[start + i] & 0x0f];
			}
			return new string(text);
		}

		/// <summary>
		/// Indexes 0 to 15 map to their hex digit, in lower case for 10 to 15.
		/// </summary>
		private static char[] HexDigits = new char[]
		{
			'0',
			'1',
			'2',
			'3',
			'4',
			'5',
			'6',
			'7',
			'8',
			'9',
			'a',
			'b',
			'c',
			'd',
			'e',
			'f'
		};


		/// <summary>
		/// Opens the file read-only, lets others read it too, and returns true only if its first
		/// bytes match LogFileSignature. A file shorter than four bytes is false without being
		/// read. Exceptions from opening the file reach the caller, while exceptions on closing it
		/// are ignored.
		/// </summary>
		public static bool IsValidLogFile(string path)
		{
			System.IO.FileStream fileStream = null;
			try
			{
                fileStream = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
				if (fileStream.Length < 4L)
				{
					return false;
				}
				byte[] signature = new byte[LogFileSignature.Length];
				fileStream.Read(signature, 0, signature.Length);
				for (int i = 0; i < LogFileSignature.Length; i++)
				{
					if (signature[i] != LogFileSignature[i])
					{
						return false;
					}
				}
				return true;
			}
			finally
			{
				if (fileStream != null)
				{
					try
					{
						fileStream.Close();
					}
					catch
					{
					}
				}
			}
		}

		/// <summary>
		/// Leading bytes that IsValidLogFile compares one by one.
		/// </summary>
		private static readonly byte[] LogFileSignature = new byte[]
		{
			84,
			65,
			80,
			69
		};


		public static System.Drawing.Image ConvertImage(System.Drawing.Image image)
		{
            throw new NotSupportedException();
		}


		/// <summary>
		/// Queue layout, which LoadFilterState reads back in the same order: maximum date, minimum
		/// date, flags for Insert, Update, Delete, LOB and Miscellaneous, table count, the tables,
		/// user count, the users. With two tables and no users the queue holds 11 items.
		/// </summary>
		public static System.Collections.Queue SaveFilterState(ZalriLio.LogRescue.Engine.Filter filter)
		{
			System.Collections.Queue queue = new System.Collections.Queue();
			queue.Enqueue(filter.MaximumDateTime);
			queue.Enqueue(filter.MinimumDateTime);
			queue.Enqueue(filter.Operations.Contains(ZalriLio.LogRescue.Engine.LogEntryExtract.SimpleOperation.Insert));
			queue.Enqueue(filter.Operations.Contains(ZalriLio.LogRescue.Engine.LogEntryExtract.SimpleOperation.Update));
			queue.Enqueue(filter.Operations.Contains(ZalriLio.LogRescue.Engine.LogEntryExtract.SimpleOperation.Delete));
			queue.Enqueue(filter.Operations.Contains(ZalriLio.LogRescue.Engine.LogEntryExtract.SimpleOperation.LOB));
			queue.Enqueue(filter.Operations.Contains(ZalriLio.LogRescue.Engine.LogEntryExtract.SimpleOperation.Miscellaneous));
			queue.Enqueue(filter.Tables.Count);
			foreach (ZalriLio.LogRescue.Engine.TableConstraint table in filter.Tables)
			{
				queue.Enqueue(table);
			}
			queue.Enqueue(filter.Users.Count);
			foreach (ZalriLio.LogRescue.Engine.UserConstraint user in filter.Users)
			{
				queue.Enqueue(user);
			}
			return queue;
		}

		/// <summary>
		/// Dequeue removes items, so a saved queue can be loaded only once, and a queue in another
		/// layout fails at a cast. The reset makes operations, tables and users start empty before
		/// the saved ones are added.
		/// </summary>
		public static void LoadFilterState(System.Collections.Queue queue, ZalriLio.LogRescue.Engine.Filter filter)
		{
			RescueUtilities.ResetFilter(filter);
			System.DateTime date = (System.DateTime)queue.Dequeue();
			if (filter.MaximumDateTime != date)
			{
				filter.MaximumDateTime = date;
			}
			date = (System.DateTime)queue.Dequeue();
			if (filter.MinimumDateTime != date)
			{
				filter.MinimumDateTime = date;
			}
			if ((bool)queue.Dequeue())
			{
				filter.Operations.Add(ZalriLio.LogRescue.Engine.LogEntryExtract.SimpleOperation.Insert);
			}
			if ((bool)queue.Dequeue())
			{
				filter.Operations.Add(ZalriLio.LogRescue.Engine.LogEntryExtract.SimpleOperation.Update);
			}
			if ((bool)queue.Dequeue())
			{
				filter.Operations.Add(ZalriLio.LogRescue.Engine.LogEntryExtract.SimpleOperation.Delete);
			}
			if ((bool)queue.Dequeue())
			{
				filter.Operations.Add(ZalriLio.LogRescue.Engine.LogEntryExtract.SimpleOperation.LOB);
			}
			if ((bool)queue.Dequeue())
			{
				filter.Operations.Add(ZalriLio.LogRescue.Engine.LogEntryExtract.SimpleOperation.Miscellaneous);
			}
			int count = (int)queue.Dequeue();
			for (int i = 0; i < count; i++)
			{
				filter.Tables.Add((ZalriLio.LogRescue.Engine.TableConstraint)queue.Dequeue());
			}
			count = (int)queue.Dequeue();
			for (int j = 0; j < count; j++)
			{
				filter.Users.Add((ZalriLio.LogRescue.Engine.UserConstraint)queue.Dequeue());
			}
		}

		/// <summary>
		/// Sets the date range to DateTime.MinValue through DateTime.MaxValue and empties
		/// operations, tables and users, touching each member only when it is not already in that
		/// state.
		/// </summary>
		public static void ResetFilter(ZalriLio.LogRescue.Engine.Filter filter)
		{
			if (filter.MaximumDateTime != System.DateTime.MaxValue)
			{
				filter.MaximumDateTime = System.DateTime.MaxValue;
			}
			if (filter.MinimumDateTime != System.DateTime.MinValue)
			{
				filter.MinimumDateTime = System.DateTime.MinValue;
			}
			if (filter.Operations.Count != 0)
			{
				filter.Operations.RemoveAll();
			}
			if (filter.Tables.Count != 0)
			{
				filter.Tables.Clear();
			}
			if (filter.Users.Count != 0)
			{
				filter.Users.Clear();
			}
		}
	}
}

#pragma warning restore 1591
