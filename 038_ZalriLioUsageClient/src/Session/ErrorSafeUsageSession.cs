/*
 * Decorator that forwards both report calls to the wrapped session. It catches any exception
 * thrown there and logs it through the logger as unexpected, so an exception from the wrapped
 * session does not reach the caller.
 */
using System;

namespace ZalriLio.Usage.Client.Session
{
    internal class ErrorSafeUsageSession : IUsageSession
    {
        private readonly IUsageSession m_Proxy;
        /// <summary>
        /// Protected so subclasses can log through the same logger that OnError uses.
        /// </summary>
        protected readonly IUsageLogger Logger;

        public ErrorSafeUsageSession(IUsageSession proxy, IUsageLogger logger)
        {
            if (proxy == null)
            {
                throw new ArgumentNullException(nameof(proxy));
            }

            if (logger == null)
            {
                throw new ArgumentNullException(nameof(logger));
            }

            m_Proxy = proxy;
            Logger  = logger;
        }

        /// <summary>
        /// Single point where caught exceptions are logged; both report methods route through it.
        /// </summary>
        protected void OnError(Exception exception)
        {
            Logger.LogUnexpectedException(exception);
        }

        public void ReportProductUsage(string eventType, object payload)
        {
            try
            {
                m_Proxy.ReportProductUsage(eventType, payload);
            }
            catch (Exception e)
            {
                OnError(e);
            }
        }

        public void ReportFeatureUsage(string eventType, object payload)
        {
            try
            {
                m_Proxy.ReportFeatureUsage(eventType, payload);
            }
            catch (Exception e)
            {
                OnError(e);
            }
        }
    }
}
