using System;
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.Win32;

/// <summary>
/// Utility class for handling an MRU list in the registry
/// </summary>
[EditorBrowsable(EditorBrowsableState.Never)]
internal class MruList
{
    private string _registryPath;

    // Use a list to store the mrus
    private List<string> mrus;

    /// <summary>
    /// Initialize the object and load the persisted list
    /// </summary>
    internal MruList() : this(@"Software\ZalriLio\Shared Components 5\MRU List")
    {
    }

    /// <summary>
    /// Initialize the object and load the persisted list
    /// </summary>
    internal MruList(string registryKey)
    {
        Load(registryKey);
        // Set after Load, which reads its own length from the "maxMRUs" registry value or defaults
        // to 10.
        maxMRUs = 10;
    }

    /// <summary>
    /// Load the persisted list into the object
    /// </summary>
    /// <param name="registryPath"></param>
    private void Load(string registryPath)
    {
        this._registryPath = registryPath;

        // Try to create the required registry keys
        RegistryKey key = null;
        try
        {
            // Open registry key for reading
            key = Registry.CurrentUser.OpenSubKey(this._registryPath);
            if (key == null)
            {
                // If it doesn't exist, create it with writeable permission
                key = Registry.CurrentUser.CreateSubKey(this._registryPath);
                // A newly created key gets offset 0. Load then finds no entries and Add starts at
                // slot 1.
                key.SetValue("offset", 0);
            }
        }
        catch
        {
            // Fail silently
        }
        finally
        {
            if (key != null)
            {
                key.Close();
            }
        }

        mrus = this.Load();
    }

    /// <summary>
    /// Load the MRUList
    /// </summary>
    /// <returns></returns>
    private List<string> Load()
    {
        RegistryKey key = null;
        List<string> list = new List<string>();

        try
        {
            // Open registry key for reading MRU values
            key = Registry.CurrentUser.OpenSubKey(this._registryPath);

            // Get the offset and maximum MRUs
            int offset = (int)key.GetValue("offset");
            uint mruLength = 10;
            object o = key.GetValue("maxMRUs");
            if (o is UInt32)
            {
                mruLength = (uint)o;
            }

            // Read in the MRU values, in order
            for (int count = 0; count < (int)mruLength; count++)
            {
                // Walks backwards from the newest slot. With offset 2 and length 10 it reads slots
                // 2, 1, 10, 9 and so on down to 3.
                int i = offset - count;

                // Make sure it checks the circular nature of this list
                if (i < 1)
                {
                    // Slots are 1-based, so 0 wraps to mruLength.
                    i += (int)mruLength;
                }

                // Get the value and add to list
                string value = key.GetValue(i.ToString()) as string;
                if ((value != null) && (value != string.Empty))
                {
                    list.Add(value);
                }
            }
        }
        catch
        {
        }
        finally
        {
            if (key != null)
            {
                key.Close();
            }
        }

        return list;
    }

    /// <summary>
    /// Read a list of MRUs
    /// </summary>
    /// <returns></returns>
    public List<string> GetItems()
    {
        return mrus;
    }

    /// <summary>
    /// Add a new MRU
    /// </summary>
    /// <param name="mru"></param>
    public void Add(string mru)
    {
        RegistryKey key = null;

        try
        {
            // Open registry key for reading/writing
            key = Registry.CurrentUser.OpenSubKey(this._registryPath, true);

            // Get offset
            int offset = 0;
            if (key.ValueCount == 0)
            {
                offset = 0;
            }
            else
            {
                offset = (int)key.GetValue("offset");
            }

            // Advances the slot in the range 1..maxMRUs. From 10 with a maximum of 10, this wraps
            // to 1 and overwrites the oldest entry.
            offset = (offset % (int)maxMRUs) + 1;   // will always be +1 the last one we added
            key.SetValue("offset", offset);
            key.SetValue(offset.ToString(), mru);
            key.SetValue("maxMRUs", maxMRUs);

            // Also add this straight into the list - so don't need to reload it all again
            mrus.Insert(0, mru);
            if (mrus.Count > (int)maxMRUs)
            {
                mrus.RemoveRange((int)maxMRUs, mrus.Count - (int)maxMRUs);
            }
        }
        catch
        {
            // Probably unauthorized to edit the registry or has gone faulty.
            // Not really a problem.
        }
        finally
        {
            if (key != null)
            {
                key.Close();
            }
        }
    }

    private uint maxMRUs;
}
