using System;
using System.Collections.Generic;
using Microsoft.Win32;
using ZalriLio.Compare.CommonUI.Shared.LoggingService;

namespace ZalriLio.Compare.CommonUI.Shared.Services
{
    /// <summary>
    /// An ordered list of strings kept as numbered values under one HKEY_CURRENT_USER key, for
    /// example File0, File1, ... for a most-recently-used list. At most maxCount are kept.
    /// </summary>
    public class RegistryValuesList
    {
        private readonly ILogger m_Logger;
        private readonly int m_MaxCount;
        private readonly string m_RegistryKey;
        private readonly string m_ValueNameFormat;

        public RegistryValuesList(ILoggingService loggingService, int maxCount, string registryKey, string valueNameFormat)
        {
            m_Logger = loggingService.GetLogger(nameof(RegistryValuesList));
            m_MaxCount = maxCount;
            m_RegistryKey = registryKey;
            m_ValueNameFormat = valueNameFormat;
        }

        /// <summary>The values in order, up to the first one missing. A registry failure is logged and gives none.</summary>
        public List<string> GetValues()
        {
            var values = new List<string>();
            try
            {
                using (var key = Registry.CurrentUser.OpenSubKey(m_RegistryKey))
                {
                    if (key == null)
                        return values;
                    for (var i = 0; i < m_MaxCount; i++)
                    {
                        var value = key.GetValue(string.Format(m_ValueNameFormat, i)) as string;
                        if (value == null)
                            break;
                        values.Add(value);
                    }
                }
            }
            catch (Exception e)
            {
                m_Logger.Warn("Could not read " + m_RegistryKey, e);
            }
            return values;
        }

        /// <summary>Replaces the list: the first maxCount values are written and the rest removed.</summary>
        public void SetValues(List<string> values)
        {
            try
            {
                using (var key = Registry.CurrentUser.CreateSubKey(m_RegistryKey))
                {
                    for (var i = 0; i < m_MaxCount; i++)
                    {
                        var name = string.Format(m_ValueNameFormat, i);
                        if (i < values.Count)
                            key.SetValue(name, values[i]);
                        else
                            key.DeleteValue(name, false);
                    }
                }
            }
            catch (Exception e)
            {
                m_Logger.Warn("Could not write " + m_RegistryKey, e);
            }
        }
    }
}
