/*
 * Reads client option values from HKLM\SOFTWARE\ZalriLio\SQL Backup\Client, and writes the
 * activity cache folder path there. Read failures are swallowed and replaced by a default, while
 * the setter lets registry errors propagate. Boolean options are read on every access. The history
 * record limit is read once in the static constructor, so it keeps that first value for the life
 * of the process.
 */
using System;
using System.Data.SqlClient;
using System.Globalization;
using Microsoft.Win32;
using ZalriLio.SQLBackup.Engine.Commands;

namespace ZalriLio.SQLBackup.Engine
{
    public static class UserOptions
    {
        /// <summary>
        /// Returns true only for a value whose text is "1" or "true" in any case, so a DWORD 1
        /// counts. A missing key or value, any other text, or any exception gives false.
        /// </summary>
        private static bool GetBoolWithDefaultFalse(string keyValueName)
        {
            try
            {
                using (RegistryKey reg = Registry.LocalMachine.OpenSubKey(c_KeyName))
                {
                    if (reg != null)
                    {
                        
                        object value = reg.GetValue(keyValueName);
                        if (value != null)
                        {
                            string stringValue = value.ToString();
                            if (stringValue == "1" || stringValue.Equals("true", StringComparison.InvariantCultureIgnoreCase))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Parses the value's text allowing only leading white space. So "-5", "1,000" or a
        /// trailing space give null, as do a missing key or value and any exception.
        /// </summary>
        private static int? GetInt(string keyValueName)
        {
            try
            {
                using (RegistryKey reg = Registry.LocalMachine.OpenSubKey(c_KeyName))
                {
                    if (reg != null)
                    {
                        object value = reg.GetValue(keyValueName);
                        int intValue;
                        if ((value != null && int.TryParse(value.ToString(), NumberStyles.AllowLeadingWhite,
                                                           CultureInfo.InvariantCulture, out intValue)))
                        {
                            return intValue;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        public static bool AllowForNoSchedulesInScheduleEditor
        {
            get
            {
                return GetBoolWithDefaultFalse("AllowForEmptySchedules");
            }
        }
        
        private static readonly int? m_MaxNumberOfRecords;
        /// <summary>
        /// Runs once before UserOptions is first used, so MaxNumberOfRecord reflects the registry
        /// only as it was at that moment.
        /// </summary>
        static UserOptions()
        {
            m_MaxNumberOfRecords = GetInt("MaxNumberOfHistoryRecords");
        }
        public static int? MaxNumberOfRecord
        {
            get
            {
                return m_MaxNumberOfRecords;
            }
        }

        public static bool IsTimeLineDisabled
        {
            get
            {
                return GetBoolWithDefaultFalse("DisableTimelineItemRequests");
            }
        }

        public static string ActivityCacheFolderPath
        {
            get
            {
                try
                {
                    using (RegistryKey reg = Registry.LocalMachine.OpenSubKey(c_KeyName))
                    {
                        if (reg != null)
                        {
                            // The as cast yields null for a value that is not a string, such as a
                            // DWORD.
                            return reg.GetValue(c_ValueNameActivityCacheFolderPath) as string;
                        }
                    }
                }
                catch (System.Security.SecurityException) { }
                catch (UnauthorizedAccessException) { }
                catch (System.IO.IOException) { }

                return null;
            }
            set
            {
                try
                {
                    // CreateSubKey opens the key for writing, creating it if needed. A null or
                    // empty value deletes the entry, and passing false means an entry that does
                    // not exist is not an error.
                    using (RegistryKey reg = Registry.LocalMachine.CreateSubKey(c_KeyName))
                    {
                        if (string.IsNullOrEmpty(value))
                        {
                            reg.DeleteValue(c_ValueNameActivityCacheFolderPath, false);
                        }
                        else
                        {
                            reg.SetValue(c_ValueNameActivityCacheFolderPath, value);
                        }
                    }
                }
                catch (System.Security.SecurityException) { throw; }
                catch (UnauthorizedAccessException) { throw; }
                catch (System.IO.IOException) { throw; }
            }
        }

        private const string c_KeyName = @"SOFTWARE\ZalriLio\SQL Backup\Client";
        private const string c_ValueNameActivityCacheFolderPath = @"ActivityCacheFolderPath";
    }
}
