using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using ZalriLio.Shared.Utils.CommandLine;

namespace ZalriLio.SQLToolsCommandLine
{
    /// <summary>
    /// Turns the /options switch (a comma-separated list of option names) into an options value.
    /// Without the switch the default options stand; with it, the options start empty unless the
    /// list names "Default", and each other name is handed to ResolveOption.
    /// </summary>
    public abstract class OptionsResolver<T>
    {
        protected T ResolveOptions(Parameters parameters, Func<T> defaultOptions, Func<T> noOptions)
        {
            object given = parameters["options"];
            if (given == null || given is bool)
                return defaultOptions();
            List<string> names = new List<string>();
            AddNames(given, names);
            bool useDefaults = names.Exists(name => string.Equals(name, "Default", StringComparison.OrdinalIgnoreCase));
            T options = useDefaults ? defaultOptions() : noOptions();
            foreach (string name in names)
            {
                if (name.Length > 0 && !string.Equals(name, "Default", StringComparison.OrdinalIgnoreCase))
                    ResolveOption(name, ref options);
            }
            return options;
        }

        private static void AddNames(object value, List<string> names)
        {
            IList list = value as IList;
            if (list == null)
            {
                foreach (string name in value.ToString().Split(','))
                    names.Add(name.Trim());
                return;
            }
            foreach (object item in list)
                AddNames(item, names);
        }

        protected abstract void ResolveOption(string name, ref T options);

        /// <summary>
        /// Reads a name of E, ignoring case: a member of an enum, or a static field of an options
        /// type that holds one such value.
        /// </summary>
        protected static bool TryParse<E>(string name, out E value)
        {
            FieldInfo field = typeof(E).GetField(name, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            value = field != null && field.FieldType == typeof(E) ? (E)field.GetValue(null) : default(E);
            return field != null && field.FieldType == typeof(E);
        }
    }
}
