namespace RegistryAccess
{
    using System;
    using Microsoft.Win32;

    /// <summary>
    /// Reads keys and values under a registry root; RegistryReaderFactory gives a reader that
    /// opens each key per call or one that keeps the keys it opened until it is disposed.
    /// </summary>
    internal interface IRegistryReader : IDisposable
    {
        bool HasKey(RegistryKey root, string subKeyPath);

        bool HasValue(RegistryKey root, string subKeyPath, string valueName);

        object GetValue(RegistryKey root, string subKeyPath, string valueName, object defaultValue);

        string[] GetSubKeyNames(RegistryKey root, string subKeyPath);
    }
}
