/*
 * Hands out one cached IMessageLogger per component name, creating a LoggerAdapter on first
 * request. The type overloads pass the full type name through the same path.
 */
using System;
using System.Collections.Concurrent;

namespace ZalriLio.Shared.Utils.Logging
{
    public static class LogManager
    {
        public static IMessageLogger GetLogger<T>()
        {
            return GetLogger(typeof(T).FullName);
        }

        public static IMessageLogger GetLogger(Type type)
        {
            return GetLogger(type.FullName);
        }

        public static IMessageLogger GetLogger(string name)
        {
            // Keeps only the last 20 characters, so the 27-character "ZalriLio.Shared.Utils.Utils"
            // becomes "o.Shared.Utils.Utils". Names that share this tail share one logger.
            if (name.Length > 20)
            {
                name = name.Substring(name.Length - 20, 20);
            }
            return s_Loggers.GetOrAdd(name, (s) => new LoggerAdapter(s));
        }

        private static readonly ConcurrentDictionary<string, IMessageLogger> s_Loggers =
            new ConcurrentDictionary<string, IMessageLogger>();
    }
}
