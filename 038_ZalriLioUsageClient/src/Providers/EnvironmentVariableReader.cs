/*
 * Reads process environment variables for the providers. A SecurityException from the runtime
 * becomes a logged error and a null result, so callers see a denied read the same as an unset
 * variable.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Security;

namespace ZalriLio.Usage.Client.Providers
{
    [ExcludeFromCodeCoverage]
    internal class EnvironmentVariableReader : IEnvironmentVariableReader
    {
        private readonly IUsageLogger m_Logger;
        public EnvironmentVariableReader(IUsageLogger logger)
        {
            m_Logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public string GetValue(string variableName)
        {
            try
            {
                return Environment.GetEnvironmentVariable(variableName);
            }
            catch (SecurityException ex)
            {
                m_Logger.LogEnvironmentVariableReadError(variableName, ex);
                return null;
            }
        }
    }
}
