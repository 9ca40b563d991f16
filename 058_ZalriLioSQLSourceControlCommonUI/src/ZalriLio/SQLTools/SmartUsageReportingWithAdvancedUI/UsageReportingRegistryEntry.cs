/*
 * Stores a per-user true, false or unset setting as a string registry value. A small assertion
 * helper and its exception type confirm that the registry key was obtained.
 */
using Microsoft.Win32;

namespace ZalriLio.SQLTools.SmartUsageReportingWithAdvancedUI
{
    public static class Aver
    {
        internal static void True(bool condition, string message)
        {
            if (!condition)
            {
                throw new InvalidStateException(message);
            }
        }

        internal static void NotNull<T>(T obj, string message) where T : class
        {
            if (obj == null)
            {
                throw new InvalidStateException(message);
            }
        }
    }

    [System.Serializable]
    public class InvalidStateException : System.Exception
    {
        public InvalidStateException() { }

        public InvalidStateException(string message) : base(message) { }

        public InvalidStateException(string message, System.Exception innerException) :
            base(message, innerException)
        { }

        protected InvalidStateException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context)
        { }

        /// <summary>
        /// The message is built with string.Format, so a format string that doesn't match its
        /// arguments throws FormatException here.
        /// </summary>
        public InvalidStateException(string formatString, params object[] args)
            : this(string.Format(formatString, args))
        { }
    }

    /// <summary>
    /// Opens the per-user "Software\ZalriLio\SQL Tools" key, creating it if absent. Dispose closes
    /// the key, so use an instance in a using block.
    /// </summary>
    class UsageReportingRegistryEntry : System.IDisposable
    {
        private const string c_ApplicationName = "SQL Tools";
        private const string c_CompanyName = "ZalriLio";
        
        private const string c_SmartAssemblyReportUsageValue = @"SmartAssemblyReportUsage";
        private const string c_SQLToolsRegistryKey = @"Software\ZalriLio\SQL Tools";
        
		/// <summary>
		/// Field initializers run before the constructor body, so the key is created or opened as
		/// soon as an instance is constructed.
		/// </summary>
		private readonly RegistryKey m_Key = Registry.CurrentUser.CreateSubKey(c_SQLToolsRegistryKey);

        public UsageReportingRegistryEntry()
        {
            // Throws InvalidStateException if the key could not be obtained.
            Aver.NotNull(m_Key, @"{0} should have been created if it didn't already exist");
        }

        internal bool? Value
        {
            get
            {
                var boolString = m_Key.GetValue(c_SmartAssemblyReportUsageValue);
                // A missing or empty value reads as null. Otherwise Convert.ToBoolean parses it,
                // so "True" gives true and any other text than true or false throws
                // FormatException.
                return boolString != null && boolString.ToString().Length != 0 ? System.Convert.ToBoolean(boolString) : (bool?) null;
            }
            set
            {
                // Written as text, so true becomes "True", and null becomes an empty string, which
                // the getter reads back as null.
                m_Key.SetValue(c_SmartAssemblyReportUsageValue, value.ToString(), RegistryValueKind.String);
            }
        }

        public void Dispose()
        {
            // Releases the key, so Value must not be used after disposal.
            m_Key.Close();
        }
    }
}
