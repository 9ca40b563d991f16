/*
 * Turns the "options" command-line parameter into one combined SqlOptions value. Each given name
 * is matched, ignoring case, against the public fields of SqlOptions, and the matched values are
 * OR-ed together. The field list is read by reflection once and cached in a static array that all
 * callers share. Unknown names are logged and add SqlOptions.None.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Resources;
using ZalriLio.Shared.Utils.CommandLine;
using ZalriLio.SQLDataCompare.Engine;

namespace ZalriLio.SQLDataCompare.CommandLine
{
    public class OptionsResolver
    {
        private static readonly ResourceManager pResources = new ResourceManager(typeof(OptionsResolver));
        private static readonly object pSyncObject = new object();
        /// <summary>
        /// Filled lazily by SetupFields and stays null until the first lookup.
        /// </summary>
        private static FieldInfo[] pFields;

        private OptionsResolver(){}

        private static void SetupFields()
        {
            // Double-checked locking: the outer test skips the lock once the array is set, and the
            // inner test stops a thread that waited on the lock from repeating the reflection
            // call.
            if (pFields == null)
            {
                lock (pSyncObject)
                {
                    if (pFields == null)
                    {
                        pFields = typeof(SqlOptions).GetFields();
                    }
                }
            }
        }

        private static FieldInfo GetField(string name)
        {
            SetupFields();
            for (int i = 0, size = pFields.Length; i < size; i++)
            {
                // Both sides are lowered with the invariant culture, so any casing of a field name
                // matches. The first match wins, and null means no field has that name; name
                // itself must not be null.
                if (pFields[i].Name.ToLowerInvariant() == name.ToLowerInvariant())
                {
                    return pFields[i];
                }
            }
            return null;
        }

        private static SqlOptions GetOption(string optn)
        {
            FieldInfo field = GetField(optn);
            if (field == null)
            {
                Logger.Debug(string.Format(pResources.GetString("WARN_UNRECOGNISED"), optn));
                return SqlOptions.None;
            }
            try
            {
                // GetValue(null) reads a static field. A failure here, or in the cast below, is
                // wrapped in a CommandLineException that names the option.
                object value = field.GetValue(null);
                Logger.Verbose(string.Format(pResources.GetString("LOG_USEOPTION"), optn));
                return (SqlOptions) value;
            }
            catch (Exception ex)
            {
                throw new CommandLineException(string.Format(pResources.GetString("ERR_VALUERESOLVE"), optn), ex);
            }
        }

        public static SqlOptions ResolveOptions(Parameters parms)
        {
            object opts = parms["options"];
            // A missing parameter yields the fixed value 14, not None.
            if (opts == null) return (SqlOptions) 14;

            if (opts is string)
            {
                // A single string is wrapped in a one-element array so it passes the string[]
                // check below.
                opts = new string[1] {(string) opts};
            }

            if (opts is ArrayList)
            {
                opts = ((ArrayList) opts).ToArray(typeof(string));
            }
            else if (!(opts is string[]))
            {
                // Any type other than string, string[] or ArrayList also falls back to 14.
                return (SqlOptions) 14;
            }

            string[] options = (string[]) opts;

            // Each resolved flag is OR-ed in, starting from None, so an empty list gives None.
            SqlOptions selected = SqlOptions.None;
            foreach (string option in options)
            {
                selected = selected | GetOption(option);
            }
            return selected;
        }
    }
}
