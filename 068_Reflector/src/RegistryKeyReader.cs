/*
 * Answers registry queries while keeping every opened subkey in a cache, so repeated queries on
 * the same path reuse one handle. Each public query goes through OpenReadOnly and OpenKey, which
 * look up the cache by root name and subkey path. Missing keys are not cached. Dispose closes all
 * cached keys, and after it every query throws ObjectDisposedException.
 */
using Microsoft.Win32;
using App.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security.Permissions;

[Serializable, StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = "0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9"), EditorBrowsable(EditorBrowsableState.Never)]
internal class RegistryKeyReader : RegistryAccess.IRegistryReader, IDisposable
{
    /// <summary>
    /// This map is keyed by the root's name plus a separator plus the subkey path. The reader owns
    /// these handles and closes them in Dispose.
    /// </summary>
    private readonly IDictionary<string, RegistryKey> openKeys;
    private bool disposed;

    internal RegistryKeyReader()
    {
        this.openKeys = new Dictionary<string, RegistryKey>();
    }

    /// <summary>
    /// The writable flag only matters the first time a path is opened; after that the cached key is
    /// returned as it was first opened.
    /// </summary>
    private RegistryKey OpenKey(RegistryKey root, string subKeyPath, bool writable)
    {
        this.ThrowIfDisposed();
        string key = root.ToString() + StringTable2.TextAt80Len2() + subKeyPath;
        RegistryKey key2;
        if (!this.openKeys.TryGetValue(key, out key2))
        {
            key2 = root.OpenSubKey(subKeyPath, writable);
            // A null result for a missing key is not stored, so a key created later is found on
            // the next query.
            if (key2 != null)
            {
                this.openKeys.Add(key, key2);
            }
        }
        return key2;
    }

    private RegistryKey OpenReadOnly(RegistryKey root, string subKeyPath)
    {
        this.ThrowIfDisposed();
        return this.OpenKey(root, subKeyPath, false);
    }

    public bool HasKey(RegistryKey root, string subKeyPath)
    {
        this.ThrowIfDisposed();
        return (null != this.OpenReadOnly(root, subKeyPath));
    }

    public bool HasValue(RegistryKey root, string subKeyPath, string valueName)
    {
        this.ThrowIfDisposed();
        RegistryKey key = this.OpenReadOnly(root, subKeyPath);
        if (key == null)
        {
            return false;
        }
        // Value names are matched with an ordinal, case-insensitive comparison.
        return key.GetValueNames().Contains<string>(valueName, StringComparer.OrdinalIgnoreCase);
    }

    public object GetValue(RegistryKey root, string subKeyPath, string valueName, object defaultValue)
    {
        this.ThrowIfDisposed();
        RegistryKey key = this.OpenReadOnly(root, subKeyPath);
        if (key == null)
        {
            // The default is returned both when the key is missing and, through
            // RegistryKey.GetValue, when the value is missing.
            return defaultValue;
        }
        return key.GetValue(valueName, defaultValue);
    }

    public string[] GetSubKeyNames(RegistryKey root, string subKeyPath)
    {
        this.ThrowIfDisposed();
        RegistryKey key = this.OpenReadOnly(root, subKeyPath);
        if (key != null)
        {
            return key.GetSubKeyNames();
        }
        // A missing key yields an empty array, not null.
        return new string[0];
    }

    private void ThrowIfDisposed()
    {
        if (this.disposed)
        {
            throw new ObjectDisposedException(StringTable2.TextAt160858Len38());
        }
    }

    /// <summary>
    /// Cached keys are closed only when disposing is true and the reader is not yet disposed. The
    /// finally block marks the reader disposed even if a Close throws, so later calls still fail
    /// fast.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        try
        {
            if (disposing && !this.disposed)
            {
                foreach (RegistryKey key in this.openKeys.Values)
                {
                    key.Close();
                }
                this.openKeys.Clear();
            }
        }
        finally
        {
            this.disposed = true;
        }
    }

    public void Dispose()
    {
        this.Dispose(true);
    }
}
