#region Using Directives
using System;
using System.ComponentModel;
using Microsoft.Win32;
#endregion

namespace ZalriLio.Shared.Registry
{
	/// <summary>
	/// Provides access to the registry.
	/// </summary>
	public interface IRegistryAccess : IDisposable
	{
		/// <summary>
		/// Returns whether the specified key has the specified subkey.  
		/// </summary>
		/// <param name="key">The key. For example, <see cref="Registry.LocalMachine"/>.</param>
		/// <param name="subKeyName">The name of the subkey that will be checked.</param>
		/// <returns>True if the subkey exists.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		bool HasKey(RegistryKey key, string subKeyName);

		/// <summary>
		/// Returns whether the specified Subkey's key has the specified value.  
		/// </summary>
		/// <param name="subKeyName">The name of the subkey that will be checked.</param>
		/// <param name="valueName">The name of the property that will be checked.</param>
		/// <param name="key">The key. For example, <see cref="Registry.LocalMachine"/>.</param>
		/// <returns>True if the property exists.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		bool HasValue(RegistryKey key, string subKeyName, string valueName);

		/// <summary>
		/// Retrieves the specified Subkey's key's value. Will return the defaultValue if the fetch fails.
		/// </summary>
		/// <param name="subKeyName">The name of the subkey that will be checked.</param>
		/// <param name="valueName">The name of the property that will be checked.</param>
		/// <param name="key">The key. For example, <see cref="Registry.LocalMachine"/>.</param>
		/// <param name="defaultValue">The value that will be returned if the operation fails.</param>
		/// <returns>The value if successful; otherwise, <paramref name="defaultValue"/>.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		object GetValue(RegistryKey key, string subKeyName, string valueName, object defaultValue);

		/// <summary>
		/// Retrieve names of subkeys for a specific key.
		/// </summary>
		/// <param name="key">The key. For example, Microsoft.Win32.LocalMachine.</param>
		/// <param name="subKeyName">The name of the subkey we want to look at.</param>
		/// <returns>An array of strings containing the subkey names, or null if subkeyName doesn't exist.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		string[] GetSubKeyNames(RegistryKey key, string subKeyName);
	}
}
