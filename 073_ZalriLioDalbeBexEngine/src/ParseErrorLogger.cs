/*
 * Writes diagnostic entries to the Windows event log when parsing SQL text or reading CLR assembly
 * header information fails, but only when a per-user registry flag turns this on. Both methods
 * read their own DWORD under the shared registry path and swallow any registry error, which leaves
 * logging off. They write only on Windows NT platforms, and a failed event log write is rethrown
 * as EventLogFullException.
 */
using System;

internal class ParseErrorLogger
{
	/// <summary>
	/// Key under HKEY_CURRENT_USER read by both methods; CreateSubKey opens it, creating it if it
	/// is absent.
	/// </summary>
	private static string registryPath = @"Software\ZalriLio\SQL Compare 4";

	private ParseErrorLogger()
	{
	}

	internal static void LogParseFailure(string text, Exception exception)
	{
		bool enabled = false;
		try
		{
			using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(ParseErrorLogger.registryPath))
			{
				// A missing value defaults to 0, so logging stays off; a value that is not an int
				// makes the cast throw, and the empty catch absorbs that.
				if ((int)key.GetValue("Debug parser", 0) != 0)
				{
					enabled = true;
				}
				key.Close();
			}
		}
		catch
		{
		}
		if (enabled && Environment.OSVersion.Platform == PlatformID.Win32NT)
		{
			// Keeps only the first 16384 characters, matching the note at the start of the entry
			// text.
			if (text.Length > 16384)
			{
				text = text.Substring(0, 16384);
			}
			try
			{
				System.Diagnostics.EventLog.WriteEntry("SQL Compare", "Couldn't parse the following [first 16k follows]. Please contact support@vendor.example.\r\n" + exception.ToString() + "\r\n" + text, System.Diagnostics.EventLogEntryType.Error);
			}
			catch (System.ComponentModel.Win32Exception)
			{
				throw new ZalriLio.DalbeBex.Engine.Database.EventLogFullException("The Event Log is full, thus debugging information cannot be saved.");
			}
		}
	}

	internal static void LogAssemblyFailure(string assemblyName, Exception exception)
	{
		bool enabled = false;
		try
		{
			using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(ParseErrorLogger.registryPath))
			{
				if ((int)key.GetValue("Debug assembly", 0) != 0)
				{
					enabled = true;
				}
				key.Close();
			}
		}
		catch
		{
		}
		if (enabled && Environment.OSVersion.Platform == PlatformID.Win32NT)
		{
			try
			{
				System.Diagnostics.EventLog.WriteEntry("SQL Compare", "Couldn't parse CLR assembly header information. Please contact support@vendor.example.\r\n" + exception.ToString() + "\r\n The assembly name is:" + assemblyName, System.Diagnostics.EventLogEntryType.Error);
			}
			catch (System.ComponentModel.Win32Exception)
			{
				throw new ZalriLio.DalbeBex.Engine.Database.EventLogFullException("The Event Log is full, thus debugging information cannot be saved.");
			}
		}
	}
}
