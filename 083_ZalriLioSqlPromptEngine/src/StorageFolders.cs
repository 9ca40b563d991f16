/*
 * Resolves the options, cache, snippets and completion-config folders, each from a named value
 * under one current-user registry key. A value is used only if it names an existing directory;
 * otherwise the fixed default under local application data is used. Results are cached per value
 * name, so registry changes are not seen after the first successful lookup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using ZalriLio.Shared.Utils.Registry;

namespace ZalriLio.SqlPrompt.Engine
{
	/// <summary>
	/// Factory providing references to folders used by SQL Prompt.
	/// </summary>
	public static class StorageFolders
	{
		public static string GetDefaultSettingsFolderPath()
		{
			return Path.Combine(
				Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
				@"ZalriLio\SQL Prompt 3");
		}

		static readonly object lockObject = new object();
		static readonly IDictionary<string, string> cache = new Dictionary<string, string>();

		/// <summary>
		/// Runs entirely under one lock, including the registry read, so concurrent first calls
		/// wait for each other. If "Cache Folder" names a missing directory, the default is
		/// returned and cached. If registry access throws, the default is returned uncached and the
		/// next call tries again.
		/// </summary>
		private static string GetSettingsFolderPath(string valueName)
		{
			lock (lockObject)
			{
				string folderPath;
				cache.TryGetValue(valueName, out folderPath);
				if (folderPath == null)
				{
					// Registry errors other than fatal runtime ones are swallowed, and the
					// default folder is returned without being cached.
					try
					{
						using (IRegistryAccess store = RegistryAccessFactory.GetLocalRegistryAccess(false))
						{
							const string valueLocation = @"Software\ZalriLio\SQL Prompt 3";
							if (store.HasKey(Registry.CurrentUser, valueLocation))
							{
								folderPath = store.GetValue(Registry.CurrentUser, valueLocation, valueName, null) as string;
								folderPath = folderPath != null && Directory.Exists(folderPath) ? folderPath : GetDefaultSettingsFolderPath();
							}
							else
							{
								folderPath = GetDefaultSettingsFolderPath();
							}
						}
					}
					catch (OutOfMemoryException)
					{
						throw;
					}
					catch (StackOverflowException)
					{
						throw;
					}
					catch (ExecutionEngineException)
					{
						throw;
					}
					catch (Exception)
					{
						return GetDefaultSettingsFolderPath();
					}
					cache[valueName] = folderPath;
				}
				return folderPath;
			}
		}

		public static string GetOptionsFolderPath()
		{
			return GetSettingsFolderPath("Options Folder");
		}

		public static string GetCacheFolderPath()
		{
			return GetSettingsFolderPath("Cache Folder");
		}

		public static string GetSnippetsFolderPath()
		{
			return GetSettingsFolderPath("Snippets Folder");
		}

		public static string GetCompletionConfigFolderPath()
		{
			return GetSettingsFolderPath("Completion Config Folder");
		}
	}
}
