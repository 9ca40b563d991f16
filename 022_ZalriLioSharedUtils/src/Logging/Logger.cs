namespace ZalriLio.Shared.Utils.Logging
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The product's logging entry point: messages at a level within <see cref="Level"/> go to
    /// every logger in <see cref="Loggers"/>, with the product name given to Initialize.
    /// Components log through a <see cref="ComponentLogger"/>.
    /// </summary>
    public static class Logger
    {
        private static readonly List<ILogger> s_Loggers = new List<ILogger>();
        private static string s_ProductName = string.Empty;
        private static LogLevel s_Level = LogLevel.Default;

        public static void Initialize(string productName, LogLevel level)
        {
            s_ProductName = productName ?? string.Empty;
            s_Level = level;
        }

        public static IList<ILogger> Loggers
        {
            get { return s_Loggers; }
        }

        public static LogLevel Level
        {
            get { return s_Level; }
            set { s_Level = value; }
        }

        public static ComponentLogger GetComponentLogger(string component)
        {
            return new ComponentLogger(component);
        }

        /// <summary>
        /// The message is formatted with args when there are any.
        /// </summary>
        public static void Log(LogLevel level, string component, string message, object[] args)
        {
            if (!IsLogged(level))
                return;
            Write(level, component, args == null || args.Length == 0 ? message : string.Format(message, args));
        }

        public static void Log(LogLevel level, string component, Exception e)
        {
            if (!IsLogged(level))
                return;
            Write(level, component, e == null ? string.Empty : e.ToString());
        }

        public static void Log(LogLevel level, string component, Exception e, string message)
        {
            Log(level, component, e, message, null);
        }

        public static void Log(LogLevel level, string component, Exception e, string message, params object[] args)
        {
            if (!IsLogged(level))
                return;
            string text = args == null || args.Length == 0 ? message : string.Format(message, args);
            Write(level, component, e == null ? text : text + Environment.NewLine + e);
        }

        private static bool IsLogged(LogLevel level)
        {
            return ((byte)s_Level & (byte)level) != 0;
        }

        private static void Write(LogLevel level, string component, string message)
        {
            ILogger[] loggers;
            lock (s_Loggers)
            {
                loggers = s_Loggers.ToArray();
            }
            foreach (ILogger logger in loggers)
            {
                logger.Log(level, s_ProductName, component, message);
            }
        }
    }
}
