using System;

namespace ZalriLio.SharedSSMS
{
    /// <summary>
    /// The studio did not give what the integration asked of it (a window, a service, a buffer).
    /// </summary>
    public class SsmsIntegrationException : Exception
    {
        public SsmsIntegrationException(string message) : base(message)
        {
        }
    }
}
