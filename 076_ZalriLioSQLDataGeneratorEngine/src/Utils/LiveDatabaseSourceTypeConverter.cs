/*
 * Converts between a LiveDatabaseSource and connection-string style text. ConvertFrom splits the
 * text on semicolons and uses GetText to pick values by key. ConvertTo builds the text through
 * SQLServer.GetConnectionString and trims its tail. Text that throws while being parsed yields
 * null instead of an exception.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.Legacy.SharedUtils.SmartAssembly;

namespace ZalriLio.SQLDataGenerator.Engine.Utils
{
    /// <summary>
    /// Provides a compatibility layer. Previously, the source got stored as SQL connection string, newly
    /// we are storing it from LiveDatabaseSource's serialize methods. This is the equivalent of 
    /// DataCompare's and SchemaCompare's version of LiveDatabaseSourceTypeConverter.
    /// </summary>
    public sealed class LiveDatabaseSourceTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom( ITypeDescriptorContext context, Type sourceType )
        {
            return sourceType == typeof( string ) || base.CanConvertFrom( context, sourceType );
        }

        public override bool CanConvertTo( ITypeDescriptorContext context, Type destinationType )
        {
            return destinationType == typeof( string );
        }

        // to prevent error from being thrown from printing out all variables
        [DoNotCaptureVariables]
        public override object ConvertFrom( ITypeDescriptorContext context, CultureInfo culture, object value )
        {
            object retVal = null;
            if (value is string)
            {
                try
                {
                    LiveDatabaseSource retVal2 = new LiveDatabaseSource();
                    // Items are not trimmed, so a key after a space, such as "; Initial
                    // Catalog=db", is not found and its value stays empty.
                    string[] items = (value as string).Split(';');
                    retVal2.ServerName = this.GetText(items, "data source");
                    retVal2.DatabaseName = this.GetText(items, "initial catalog");
                    // Only the exact value SSPI selects Windows authentication; anything else,
                    // including a missing key, is treated as a server login.
                    if (this.GetText(items, "integrated security") == "SSPI")
                    {
                        retVal2.AuthenticationType = AuthenticationType.Windows;
                    }
                    else
                    {
                        retVal2.AuthenticationType = AuthenticationType.Server;
                        retVal2.UserName = this.GetText(items, "user id");
                        retVal2.Password = this.GetText(items, "password");
                        // Only the exact lower-case text true sets SavePassword.
                        if (this.GetText(items, "save password") == "true")
                        {
                            retVal2.SavePassword = true;
                        }
                    }
                    return retVal2;
                }
                catch (Exception)
                {
                    // swallow exception and return no value
                    return retVal;
                }
            }
            // Non-string values go to the base converter, which throws NotSupportedException for
            // types it cannot convert.
            retVal = base.ConvertFrom(context, culture, value);
            return retVal;
        }

        // to prevent error from being thrown from printing out all variables
        [DoNotCaptureVariables]
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value is LiveDatabaseSource)
            {
                LiveDatabaseSource source = value as LiveDatabaseSource;
                string str = SQLServer.GetConnectionString(source.ServerName, source.DatabaseName, source.IntegratedSecurity ? null : source.UserName, source.Password);
                // Everything from ";pooling=false" onward is dropped, so the generated string must
                // contain that marker; if it is missing, IndexOf returns -1 and Substring throws.
                str = str.Substring(0, str.IndexOf(";pooling=false"));
                // The save flag is written only for server logins, which matches ConvertFrom,
                // where it is read only in that branch.
                if (!source.IntegratedSecurity && source.SavePassword)
                {
                    str += ";save password=true";
                }
                return str;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Returns the rest of the first item whose lower-cased start matches the key, skipping one
        /// more character for the equals sign: for key data source (11 characters) and item Data
        /// Source=srv, it returns srv. No match returns an empty string.
        /// </summary>
        private string GetText(string[] list, string itemToCheck)
        {
            string retVal = string.Empty;
            itemToCheck = itemToCheck.ToLowerInvariant();
            foreach (string item in list)
            {
                if (item.ToLowerInvariant().StartsWith(itemToCheck))
                {
                    retVal = item.Substring(itemToCheck.Length + 1);
                    break;
                }
            }
            return retVal;
        }
    }
}
