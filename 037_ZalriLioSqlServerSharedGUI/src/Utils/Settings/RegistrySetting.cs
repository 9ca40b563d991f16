/*
 * Stores typed per-user settings as named values under a subkey of HKEY_CURRENT_USER. The generic
 * base class owns the read and write path in Value. Each subclass overrides only SetValue and
 * GetValue to choose how its type is stored: enums as a number or by name, string arrays as a
 * multi-string, and bools as 1 or 0. When the subkey exists but the value is missing, a read
 * writes the default back, so later reads find it.
 */
using System;
using System.Collections;
using Microsoft.Win32;

namespace ZalriLio.SqlServer.SharedGUI.Utils.Settings
{
    public abstract class RegistrySetting<T> : ISetting<T>
    {
        protected readonly T m_DefaultValue;
        protected readonly string m_SubKeyName;
        protected readonly string m_ValueName;

        protected RegistrySetting(string subKeyName, string valueName, T defaultValue)
        {
            m_SubKeyName = subKeyName;
            m_ValueName = valueName;
            m_DefaultValue = defaultValue;
        }

        /// <summary>
        /// Each get and set opens the key again and nothing is cached, so a change made outside the
        /// process shows on the next read.
        /// </summary>
        public virtual T Value
        {
            get
            {
                // OpenSubKey opens the subkey read-only and returns null when it is absent; in
                // that case the default is returned and nothing is created.
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(m_SubKeyName))
                {
                    if (key == null)
                        return m_DefaultValue;

                    if (key.GetValue(m_ValueName) != null)
                    {
                        return GetValue(key);
                    }
                }

                // Reached when the subkey exists but has no value of this name; the setter writes
                // the default so the next read takes the GetValue path.
                Value = m_DefaultValue;
                return m_DefaultValue;
            }
            set
            {
                // CreateSubKey opens the subkey for writing, creating it first when it is missing.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(m_SubKeyName))
                {
                    if (key != null)
                    {
                        SetValue(key, value);
                    }
                }
            }
        }
        protected virtual void SetValue(RegistryKey registryKey, T val)
        {
            // RegistryKey.SetValue picks the registry kind from the runtime type, so an int
            // becomes a DWORD and a string a plain string; GetValue must cast back to exactly that
            // type, or the cast throws.
            registryKey.SetValue(m_ValueName, val);
        }

        protected virtual T GetValue(RegistryKey registryKey)
        {
            return (T) registryKey.GetValue(m_ValueName);
        }
    }

    public class FontSizeSetting : RegistrySetting<ZalriLio.Compare.CommonUI.Interfaces.SettingsService.FontSize>
    {
        public FontSizeSetting(string subKeyName, string valueName, ZalriLio.Compare.CommonUI.Interfaces.SettingsService.FontSize defaultValue)
            : base(subKeyName, valueName, defaultValue)
        {

        }

        protected override void SetValue(RegistryKey registryKey, ZalriLio.Compare.CommonUI.Interfaces.SettingsService.FontSize val)
        {
            // Stored as an int DWORD, which GetValue unboxes straight back into the enum.
            registryKey.SetValue(m_ValueName, (int)val);
        }

        protected override ZalriLio.Compare.CommonUI.Interfaces.SettingsService.FontSize GetValue(RegistryKey registryKey)
        {
            return (ZalriLio.Compare.CommonUI.Interfaces.SettingsService.FontSize)registryKey.GetValue(m_ValueName);
        }
    }

    public class EnumSetting<T> : RegistrySetting<T>
    {
        public EnumSetting(string subKeyName, string valueName, T defaultValue)
            : base(subKeyName, valueName, defaultValue)
        {

        }

        protected override void SetValue(RegistryKey registryKey, T val)
        {
            // Stored by name. A name that won't parse, or a non-string value, reads back as
            // m_DefaultValue.
            registryKey.SetValue(m_ValueName, val.ToString());
        }

        protected override T GetValue(RegistryKey registryKey)
        {
            try
            {
                return (T)Enum.Parse(typeof(T), (string)registryKey.GetValue(m_ValueName));
            }
            catch
            {
                return m_DefaultValue;
            }
        }
    }

    public class StringArraySetting : RegistrySetting<string[]>
    {
        public StringArraySetting(string subKeyName, string valueName, string[] defaultValue)
            : base(subKeyName, valueName, defaultValue)
        {

        }

        protected override void SetValue(RegistryKey registryKey, string[] val)
        {
            // Written as a multi-string, which reads back as a string array.
            registryKey.SetValue(m_ValueName, val, RegistryValueKind.MultiString);
        }

        protected override string[] GetValue(RegistryKey registryKey)
        {
            // A multi-string reads back as string[] and takes the ICollection branch; a single
            // string is split on commas, so "a,b" gives {"a", "b"}; a missing value or any other
            // kind gives an empty array.
            object result = registryKey.GetValue(m_ValueName, null);

            if (result is ICollection)
            {
                ICollection res = result as ICollection;
                if (res == null)
                    return new string[0];

                string[] values = new string[res.Count];
                res.CopyTo(values, 0);

                return values;
            }

            if (result is string)
            {
                string res2 = result as string;

                if (res2 == null)
                    return new string[0];

                return res2.Split(',');
            }

            return new string[0];
        }
    }

    /// <summary>
    /// Uses the base storage: the int is written as a DWORD and read back by a direct cast.
    /// </summary>
    public class IntSetting : RegistrySetting<Int32>
    {
        public IntSetting(string subKeyName, string valueName, int defaultValue = 0)
            : base(subKeyName, valueName, defaultValue)
        {

        }
    }
    
    public class BoolSetting : RegistrySetting<bool>
    {
        public BoolSetting(string subKeyName, string valueName, bool defaultValue = false)
            : base(subKeyName, valueName, defaultValue)
        {

        }

        protected override void SetValue(RegistryKey registryKey, bool val)
        {
            // Written as DWORD 1 or 0; on read, any nonzero number counts as true, so a stored 2
            // also reads as true.
            registryKey.SetValue(m_ValueName, val ? 1 : 0);
        }

        protected override bool GetValue(RegistryKey registryKey)
        {
            return ((int)registryKey.GetValue(m_ValueName) != 0);
        }
    }

    public class StringSetting : RegistrySetting<string>
    {
        public StringSetting(string subKeyName, string valueName, string defaultValue)
            : base(subKeyName, valueName, defaultValue)
        {

        }	
    }
}
