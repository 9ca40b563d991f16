/*
 * Answers registry queries without keeping any handles. Each method opens the subkey read-only,
 * runs one query, and closes the key in a finally block, so no handle outlives the call. Dispose
 * therefore has nothing to release.
 */
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Linq;
using System.Security.Permissions;

[Serializable, StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = "0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9"), EditorBrowsable(EditorBrowsableState.Never)]
internal class RegistryReader : RegistryAccess.IRegistryReader, IDisposable
{
    /// <summary>
    /// Returning from inside the try still runs the finally block, so the opened key is closed
    /// before the result reaches the caller.
    /// </summary>
    public bool HasKey(RegistryKey root, string subKeyPath)
    {
        RegistryKey key = null;
        try
        {
            key = root.OpenSubKey(subKeyPath);
            return (null != key);
        }
        finally
        {
            if (key != null)
            {
                key.Close();
            }
        }
    }

    public bool HasValue(RegistryKey root, string subKeyPath, string valueName)
    {
        RegistryKey key = null;
        try
        {
            key = root.OpenSubKey(subKeyPath);
            if (key == null)
            {
                return false;
            }
            // Value names are matched with an ordinal, case-insensitive comparison.
            return key.GetValueNames().Contains<string>(valueName, StringComparer.OrdinalIgnoreCase);
        }
        finally
        {
            if (key != null)
            {
                key.Close();
            }
        }
    }

    /// <summary>
    /// The default is returned both when the subkey is missing and when the value is missing under
    /// it.
    /// </summary>
    public object GetValue(RegistryKey root, string subKeyPath, string valueName, object defaultValue)
    {
        RegistryKey key = null;
        try
        {
            key = root.OpenSubKey(subKeyPath);
            if (key == null)
            {
                return defaultValue;
            }
            return key.GetValue(valueName, defaultValue);
        }
        finally
        {
            if (key != null)
            {
                key.Close();
            }
        }
    }

    public string[] GetSubKeyNames(RegistryKey root, string subKeyPath)
    {
        RegistryKey key = null;
        try
        {
            key = root.OpenSubKey(subKeyPath);
            // A missing subkey gives an empty array rather than null.
            return (key == null) ? new string[0] : key.GetSubKeyNames();
        }
        finally
        {
            if (key != null)
            {
                key.Close();
            }
        }
    }

    /// <summary>
    /// Dispose(bool) releases nothing here, and GC.SuppressFinalize keeps the pattern intact for
    /// subclasses that override it.
    /// </summary>
    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
    }
}
