using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Win32;

namespace ZalriLio.Shared.Utils
{
    /// <summary>
    /// This class manages a registry based MRU, for use with ZalriLio developer
    /// tools. This class certainly does not perform very well, and not sure it
    /// even benefits from being called MostRecentlyUsed since I have made no attempts
    /// to make it multi-threaded or have it operate in an efficient way. The purpose
    /// it the fool-proof approach!
    /// </summary>
    public class MostRecentlyUsed
    {
        string m_MRURegistryKey;
        IList<string> m_Values;
        readonly uint m_nMaxNumberOfMRUs;

        /// <summary>
        /// default constructor, creates the root key if not there
        /// </summary>
        public MostRecentlyUsed(string registryKey)
            : this(registryKey, 10)
        {}

        /// <summary>
        /// default constructor, creates the root key if not there.
        /// </summary>
        /// <param name="registryKey">The RegistryKey to use</param>
        /// <param name="MRUlength">The size of the MRU</param>
        [CLSCompliant(false)]
        public MostRecentlyUsed(string registryKey, uint MRUlength)
        {
            SetMRURegistryKey(registryKey);
            m_nMaxNumberOfMRUs = MRUlength;
        }

        /// <summary>
        /// Returns the internal list of registry entries. Although
        /// this property only has a get (for now) you can still change
        /// items in de collection
        /// </summary>
        public IList<string> List
        {
            get { return m_Values; }
        }

        /// <summary>
        /// Set registry key, that all other calls operate in, and find
        /// the list of items with.
        /// </summary>
        /// <param name="s">The registry key to set.</param>
        private void SetMRURegistryKey(string s)
        {
            m_MRURegistryKey = s;
            RegistryKey userRoot = null;

            try
            {
                userRoot = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(m_MRURegistryKey);
                if (userRoot == null)
                {
                    userRoot = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(m_MRURegistryKey);
                    // Offset 0 makes the first added item land in slot "1".
                    userRoot.SetValue("offset", 0);
                }
            }
            catch
            {
                // Registry errors are ignored; the list is then loaded from whatever can be read.
                ;
            }
            finally
            {
                if (userRoot != null)
                    userRoot.Close();
            }

            m_Values = GetMRUList();
        }


        /// <summary>
        ///  This method, when called, will populate a string container
        ///  with list of currently recent used items. It will return the list
        ///  sorted starting with the most recently entered item, at index[0]
        ///</summary>
        /// <returns>A list of registry entries</returns>
        private IList<string> GetMRUList()
        {
            RegistryKey userRoot = null;
            IList<string> temporaryList = new List<string>();

            try
            {
                userRoot = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(m_MRURegistryKey);

                // The values form a ring: slots "1" to max hold entries and "offset" names the
                // newest. A missing key or offset throws here and leaves the list empty.
                int offset = (int) userRoot.GetValue("offset");
                object maxMRUs = userRoot.GetValue("maxMRUs");
                uint max;

                if (maxMRUs is uint)
                    max = (uint) maxMRUs;
                else if (!(maxMRUs is string) || !uint.TryParse((string) maxMRUs, NumberStyles.Integer, CultureInfo.InvariantCulture, out max))
                    max = 10;

                // Walks back from the newest slot, wrapping below 1: offset 3 with max 10 reads 3,
                // 2, 1, 10, 9 … 4, newest first.
                for (int n = 0, i = offset; n < (int) max; n++, i--)
                {
                    if (i < 1)
                        i += (int) max;

                    // Invariant culture keeps slot names the same under any locale.
                    string entry = userRoot.GetValue(i.ToString(CultureInfo.InvariantCulture)) as string;

                    // Unwritten slots are skipped, so a young ring returns fewer than max items.
                    if (!String.IsNullOrEmpty(entry))
                    {
                        temporaryList.Add(entry);
                    }
                }
            }
            catch
            {
               ;
            }
            finally
            {
                if (userRoot != null)
                    userRoot.Close();
            }

            return (temporaryList);
        }

        /// <summary>
        ///  This method adds an item to the MRU list, and keeps the size
        ///  of the list to less or equal to m_nMaxNumberOfMRUs. It does this
        ///  by overprinting the oldest item index by (m_nMaxNumberOfMRUs-1).
        /// </summary>
        /// <param name="s">String to add</param>
        public void AddItemToMRUList(string s)
        {
            RegistryKey userRoot = null;

            try
            {
                userRoot = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(m_MRURegistryKey, true);
                int offset;

                // With no values yet, start before slot 1.
                if (userRoot.ValueCount == 0)
                    offset = 0;
                else
                    offset = (int) userRoot.GetValue("offset");

                // Cycles 1..max: with max 10, offset 10 becomes 1 and the oldest entry is
                // overwritten. A length of 0 throws here, the catch swallows it and nothing is
                // stored.
                offset = (offset%(int) m_nMaxNumberOfMRUs) + 1;
                userRoot.SetValue("offset", offset);
                userRoot.SetValue(offset.ToString(CultureInfo.InvariantCulture), s);
                // Store value also in maxMRUS, errors if user attempts to run higher MRU count then
                // possible due to limitations of how we store entries
                userRoot.SetValue("maxMRUs", m_nMaxNumberOfMRUs);
                // Only the registry ring is bounded; the in-memory list gains the item in front
                // and keeps its older ones. Repeated strings are added again, not moved.
                m_Values.Insert(0, s);
            }
            catch
            {
                ;
            }
            finally
            {
                if (userRoot != null)
                    userRoot.Close();
            }
        }
    }
}
