using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.IO;

namespace ZalriLio.SQLToolsUI.ApplicationHandling
{
    /// <summary>
    /// Keeps recently used file paths as registry values named by formatting the slot index into
    /// the value format, with slot 0 the newest.
    /// </summary>
    public abstract class MRU_RecentFilesList
    {
        readonly int m_MaxNumber;
        readonly string m_MRUKeyString;
        readonly string m_MRUValueFormat;
        readonly string m_MRUKeyBase;

        /// <summary>
        /// mruKey is the full key path given to Registry.GetValue and SetValue, while mruKeyBase is
        /// opened under HKCU for deletes, so both must name the same key.
        /// </summary>
        protected MRU_RecentFilesList(int maximumFileNames, string mruKey, string mruKeyBase, string mruValue)
        {
            m_MaxNumber = maximumFileNames;
            m_MRUKeyString = mruKey;
            m_MRUKeyBase = mruKeyBase;
            m_MRUValueFormat = mruValue;
        }

        /// <summary>
        /// Inserts the selected entry into the list as the first item and shifts the rest down, note this will clip so last list item is discarded
        /// does not allow duplicates, will case insensitively search and remove any other, for whole path, having the selected path as the first.
        /// existing order of other dbs will be maintained.
        /// </summary>
        public virtual void AddNewMRUFileNameEx(string fileName)
        {
            // Null or empty names are ignored.
            if (string.IsNullOrEmpty(fileName))
                return;
            List<string> currentList = new List<string>();
            currentList.AddRange(GetMRUFileNamesEx());
            currentList.Insert(0, fileName);

            // Walks backwards so a RemoveAt never shifts an unchecked item into a visited index,
            // so every duplicate is removed.
            for (int loop = currentList.Count - 1; loop >= 1; loop--)
            {
                if (currentList[loop].ToLower() == fileName.ToLower())
                    currentList.RemoveAt(loop);
            }

            // Only one item is trimmed, which is enough because the read list holds at most the
            // maximum and one item is added.
            if (currentList.Count > m_MaxNumber)
            {
                currentList.RemoveAt(m_MaxNumber);
            }

            // Slots beyond the new count are cleared, so values left there from before do not stay in
            // the registry.
            for (int loop = 0; loop < currentList.Count; loop++)
            {
                Registry.SetValue(m_MRUKeyString, string.Format(m_MRUValueFormat, loop), currentList[loop]);
            }
            using (RegistryKey mrukey = Registry.CurrentUser.OpenSubKey(m_MRUKeyBase, true))
            {
                if (null != mrukey)
                {
                    for (int loop = currentList.Count; loop < m_MaxNumber; loop++)
                        mrukey.DeleteValue(string.Format(m_MRUValueFormat, loop), false);
                }
            }
        }

        /// <summary>
        /// Reads slots 0 to the maximum minus 1 and keeps only paths of files that still exist.
        /// Values for missing files are deleted from the registry as a side effect. Gaps are closed
        /// up in the result, so result indices may differ from slot numbers.
        /// </summary>
        public virtual string[] GetMRUFileNamesEx()
        {
            List<string> fileNames = new List<string>(m_MaxNumber);
            for (int loop = 0; loop < m_MaxNumber; loop++)
            {
                object obj = Registry.GetValue(m_MRUKeyString, string.Format(m_MRUValueFormat, loop), null);
                // Values of kinds other than string are skipped but not deleted.
                if (null != obj && obj is string)
                {
                    string fileName = (string)obj;
                    if (!File.Exists(fileName))
                    {
                        using (RegistryKey mrukey = Registry.CurrentUser.OpenSubKey(m_MRUKeyBase, true))
                        {
                            if (null != mrukey)
                                mrukey.DeleteValue(string.Format(m_MRUValueFormat, loop), false);
                        }
                    }
                    else
                        fileNames.Add((string)obj);
                }
            }
            return fileNames.ToArray();
        }
    }
}
