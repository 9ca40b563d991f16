using System;
using System.Collections.Generic;
using ZalriLio.Profiler.Application;
using ZalriLio.Shared.Utils.Registry;

using Microsoft.Win32;

namespace ZalriLio.Profiler.Util
{
    /// <summary>
    /// Provides a way of storing multiple arbitrary values, used to populate dropdowns with the most recent settings.
    /// </summary>
    public class MostRecentlyUsedValueStore
    {
        /// <summary>
        /// Two shared instances, one per hive. The constructor is private, so these are the only
        /// instances.
        /// </summary>
        private static readonly MostRecentlyUsedValueStore _mruCurrentUser = new MostRecentlyUsedValueStore(true);
        private static readonly MostRecentlyUsedValueStore _mruLocalMachine = new MostRecentlyUsedValueStore(false);

        /// <summary>
        /// Gets an instance of <see cref="MostRecentlyUsedValueStore"/> that stores its data in the current user profile.
        /// </summary>
        /// <returns>Instance of <see cref="MostRecentlyUsedValueStore"/></returns>
        public static MostRecentlyUsedValueStore Get()
        {
            return _mruCurrentUser;
        }

        /// <summary>
        /// Gets an instance of <see cref="MostRecentlyUsedValueStore"/> that stores its data in the HKLM hives, accessible to all users.
        /// </summary>
        /// <returns>Instance of <see cref="MostRecentlyUsedValueStore"/></returns>
        public static MostRecentlyUsedValueStore GetLocalMachineInstance()
        {
            return _mruLocalMachine;
        }

        private static string HistoryKeyPath
        {
            get { return AppRegistryKeys.SubkeyApplication + "\\Setup Value History"; }
        }

        /// <summary>
        /// Retrieves the most recently stored value for the given <paramref name="identifier"/>.
        /// </summary>
        /// <param name="identifier">String which identifies the setting, e.g. "EXEToProfile"</param>
        /// <returns>The most recent value stored for this identifer, or null if there are not values stored.</returns>
        public string GetMostRecentValue(string identifier)
        {
            IList<string> values = GetValues(identifier);
            // Nothing stored, or a read that failed and was swallowed, both give null.
            if (values.Count == 0) return null;
            return values[0];
        }

        /// <summary>
        /// Stores a single value as the most recent for the given <paramref name="identifier"/>
        /// </summary>
        /// <param name="identifier">String which identifies the setting, e.g. "EXEToProfile"</param>
        /// <param name="value">An example of a recently use value, e.g. the path to an .exe</param>
        public void StoreValue(string identifier, string value)
        {
            // A single null value is skipped when stored, so storing null leaves the list
            // unchanged.
            IList<string> valuesToStore = new C5.ArrayList<string>();
            valuesToStore.Add(value);
            StoreValues(identifier, valuesToStore);
        }



        private readonly bool m_currentUser;

        private RegistryKey RootKey
        {
            get
            {
                if (m_currentUser)
                    return Registry.CurrentUser;
                else
                    return Registry.LocalMachine;
            }
        }

        private MostRecentlyUsedValueStore(bool currentUser)
        {
            m_currentUser = currentUser;
        }

        /// <summary>
        /// Returns a list of the most recent values that have been stored for a given <paramref name="identifier"/> 
        /// </summary>
        /// <param name="identifier">String which identifies the setting, e.g. "EXEToProfile"</param>
        /// <returns>The stored values, most recent first.</returns>
        public IList<string> GetValues(string identifier)
        {
            // Comparisons ignore case under the current UI culture, so "C:\A.exe" and "c:\a.exe"
            // count as the same entry when StoreValues removes duplicates.
            var valuesStored = new C5.ArrayList<string>(StringComparer.Create(System.Globalization.CultureInfo.CurrentUICulture, true));

            IRegistryAccess registryAccess = null;
            string[] values = null;
            try
            {
                // Any failure here, such as a missing key or access denied, gives an empty list.
                // Only OutOfMemory, StackOverflow and ExecutionEngine exceptions are rethrown.
                registryAccess = RegistryAccessFactory.GetLocalRegistryAccess(false);
                if (registryAccess.HasValue(RootKey, HistoryKeyPath, identifier))
                {
                    // Only REG_MULTI_SZ data comes back as string[]. A value of any other kind
                    // fails this cast and is treated as absent.
                    values = registryAccess.GetValue(RootKey, HistoryKeyPath, identifier, null) as string[];
                }

                if (values != null)
                {
                    valuesStored.AddAll(values);
                }

                // Disposed and nulled on success so the finally block does not dispose it twice.
                registryAccess.Dispose();
                registryAccess = null;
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
            }
            finally
            {
                try
                {
                    if (registryAccess != null)
                    {
                        registryAccess.Dispose();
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
                }
            }

            return valuesStored;
        }

        /// <summary>
        /// Stores a list of values for the given <paramref name="identifier"/>, inserting them into the list of most recently used. There must be no null values.
        /// </summary>
        /// <param name="identifier">String which identifies the setting, e.g. "EXEToProfile"</param>
        /// <param name="values">List of examples of recently used values, e.g. a list paths to .exe files</param>
        public void StoreValues(string identifier, IList<string> values)
        {
            RegistryKey registryKey = null;
            try
            {
                // The merge reuses GetValues' case-insensitive list, so a new value replaces any
                // entry that differs only in case.
                IList<string> existingValues = GetValues(identifier);
                foreach (string value in values)
                {
                    if (existingValues.Contains(value))
                        existingValues.Remove(value);
                }
                // Each value is inserted at the front in turn, so the last item of values ends up
                // most recent. For ["a","b"] over ["c"] the result is ["b","a","c"].
                foreach (string value in values)
                {
                    if (value != null)
                    {
                        if (existingValues.Count > 0)
                            existingValues.Insert(0, value);
                        else
                            existingValues.Add(value);
                    }
                }
                // Unlike the read path, failures here propagate to the caller. Writing the
                // LocalMachine instance usually needs elevated rights.
                registryKey = RootKey.CreateSubKey(HistoryKeyPath);
                // The cast assumes GetValues returns a C5.ArrayList, which is the only type it
                // builds. The list is never trimmed, so it grows with every distinct value.
                registryKey.SetValue(identifier, ((C5.ArrayList<string>) existingValues).ToArray(), RegistryValueKind.MultiString);

                registryKey.Close();
                registryKey = null;
            }
            finally
            {
                try
                {
                    if (registryKey != null)
                    {
                        registryKey.Close();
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
                }
            }
        }
    }
}
