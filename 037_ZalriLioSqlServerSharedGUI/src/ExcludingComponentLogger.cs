/*
 * Wraps another ILogger and drops any log call whose component name is in a fixed exclusion set,
 * passing every other call through unchanged. Level and Dispose go straight to the wrapped logger,
 * so disposing this wrapper also disposes the inner logger.
 */
using System;
using System.Collections.Generic;
using ZalriLio.Shared.Utils.Logging;

namespace ZalriLio.SqlServer.SharedGUI
{
    /// <summary>
    ///     Filters out a list of excluded components from the provided <paramref name="logger" />
    /// </summary>
    public class ExcludingComponentLogger : ILogger
    {
        private readonly HashSet<string> m_ExcludedComponents;
        private readonly ILogger m_Logger;

        public ExcludingComponentLogger(ILogger logger, IEnumerable<string> excludedComponents)
        {
            m_Logger = logger;
            // The names are copied into a HashSet so each Log call checks membership in constant
            // time. Duplicate names collapse into one entry, and matching is exact and
            // case-sensitive.
            m_ExcludedComponents = new HashSet<string>(excludedComponents);
        }

        public void Dispose()
        {
            m_Logger.Dispose();
        }

        public void Log(LogLevel level, string productName, string component, string message)
        {
            if (m_ExcludedComponents.Contains(component))
            {
                return;
            }
            m_Logger.Log(level, productName, component, message);
        }

        public LogLevel Level
        {
            get => m_Logger.Level;
            set => m_Logger.Level = value;
        }
    }
}
