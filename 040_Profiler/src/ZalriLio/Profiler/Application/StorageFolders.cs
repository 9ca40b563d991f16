using System;
using System.IO;
using ZalriLio.Profiler.Application;
using ZalriLio.Shared.Utils.Registry;
using Microsoft.Win32;
using System.Collections.Generic;

namespace ZalriLio.Profiler.Application
{
	/// <summary>
	/// Provides properties and methods which describe the current user's ZalriLio-
	/// related resource folders.
	/// </summary>
	public static class StorageFolders
	{
		/// <summary>
		/// Wraps the exception provided in the parameter.
		/// </summary>
		/// <param name="ex"></param>
		private static string ConvertExToStorageFoldersEx(Exception ex)
		{
			// Declared to return string so each catch can write "return
			// ConvertExToStorageFoldersEx(ex)" and compile, but it always throws. The caught
			// exception is kept as the inner exception, and its message fills the resource
			// string's placeholder.
			throw new StorageFoldersException(String.Format(StorageFoldersStrings.Err_DefaultSettingsAccessFail, ex.Message), ex);
		}

		/// <summary>
		/// Generates a default (fallback) settings folder path, which uses the 
		/// current Windows user's application data as a parent folder.
		/// </summary>
		public static string GetDefaultSettingsFolderPath()
		{
			// Builds "<LocalApplicationData>\ZalriLio\<AppName>", for example "...\ZalriLio\Profiler
			// 5". Any listed failure, including one from AppNameFinder, leaves here as
			// StorageFoldersException.
			try
			{
				return Path.Combine(Environment.GetFolderPath(
					Environment.SpecialFolder.LocalApplicationData),
					Path.Combine("ZalriLio", AppNameFinder.AppName));
			} 
			catch (ArgumentException ex)
			{
				return ConvertExToStorageFoldersEx(ex);
			}
			catch (FormatException ex)
			{
				return ConvertExToStorageFoldersEx(ex);
			}
			catch (InvalidOperationException ex)
			{
				return ConvertExToStorageFoldersEx(ex);
			}
			catch (IOException ex)
			{
				return ConvertExToStorageFoldersEx(ex);
			}
			catch (NotSupportedException ex)
			{
				return ConvertExToStorageFoldersEx(ex);
			}
			catch (System.Security.SecurityException ex)
			{
				return ConvertExToStorageFoldersEx(ex);
			}
			catch (UnauthorizedAccessException ex)
			{
				return ConvertExToStorageFoldersEx(ex);
			}
		}

		/// <summary>
		/// One lock covers the cache lookup, the registry read and the folder creation. Concurrent
		/// first calls for the same value name therefore yield a single cached result.
		/// </summary>
		static readonly object _cacheLockObject = new object();
		static readonly IDictionary<string, string> _cache = new Dictionary<string, string>();

		private static string FolderProperty(string valueName)
		{
			lock (_cacheLockObject)
			{
				string result;
				// On a miss TryGetValue leaves result null. Every path below stores a non-null
				// path, so null here always means a miss.
				_cache.TryGetValue(valueName, out result);

				if (result == null)
				{
					try
					{
						using (IRegistryAccess registryAccess = RegistryAccessFactory.GetLocalRegistryAccess(false))
						{
							// A registry value under HKEY_CURRENT_USER overrides the default. A
							// value that is not a string is treated as missing by the "as string"
							// cast.
							if (registryAccess.HasKey(Registry.CurrentUser, AppRegistryKeys.SubkeyApplication))
							{
								result = registryAccess.GetValue(
												Registry.CurrentUser,
												AppRegistryKeys.SubkeyApplication,
												valueName,
												null) as string;

								//If it failed to get a valid folder path, use the default.
								if (result == null)
									result = GetDefaultSettingsFolderPath();
							}
							else
								result = GetDefaultSettingsFolderPath();

							// The folder is created on first lookup, so callers can write into it
							// at once. A creation failure falls through to the catch blocks below.
							if (!Directory.Exists(result))
								Directory.CreateDirectory(result);
						}
					}
					catch (ArgumentException)
					{
						// If this fallback throws StorageFoldersException, it leaves the method
						// before _cache.Add, so the name stays uncached and the next call tries
						// again.
						result = GetDefaultSettingsFolderPath();
					}
					catch (FormatException)
					{
						result = GetDefaultSettingsFolderPath();
					}
					catch (InvalidOperationException)
					{
						result = GetDefaultSettingsFolderPath();
					}
					catch (IOException)
					{
						result = GetDefaultSettingsFolderPath();
						Directory.CreateDirectory(result);
					}
					catch (NotSupportedException)
					{
						result = GetDefaultSettingsFolderPath();
					}
					catch (OperationCanceledException)
					{
						result = GetDefaultSettingsFolderPath();
					}
					catch (UnauthorizedAccessException)
					{
						result = GetDefaultSettingsFolderPath();
					}
					catch (System.Security.SecurityException)
					{
						result = GetDefaultSettingsFolderPath();
					}

					// Add is used rather than the indexer; this cannot collide because the miss
					// check above ran under the same lock. The result is cached for the app
					// domain's lifetime, so registry changes after the first call are not seen.
					_cache.Add(valueName, result);
				}

				return result;
			}
		}

		/// <summary>
		/// Gets the folder path for this user's logging files. This is in the user's 
		/// application data folder by default, but can be mapped to a network drive or a
		/// HKEY_CURRENT_USER registry key to make it roam with the user's profile.
		/// </summary>
		public static string GetLoggingFolderPath()
		{
			// The string must match the registry value name exactly.
			return FolderProperty( "Logging Folder" );
		}

		/// <summary>
		/// Gets the path to the user settings folder. This is in the user's 
		/// application data folder by default, but can be mapped to a network drive or a
		/// HKEY_CURRENT_USER registry key to make it roam with the user's profile.
		/// </summary>
		public static string GetSettingsFolderPath()
		{
			return FolderProperty( "Settings Folder" );
		}
	}
}
