using System;

namespace ZalriLio.Usage.Client
{
    /// <summary>
    /// A usage session whose pending events can be waited for.
    /// </summary>
    public interface IWaitableUsageSession : IUsageSession
    {
        /// <summary>
        /// True when every event reported so far was sent within the timeout.
        /// </summary>
        bool WaitForAllEventsToBeSent(TimeSpan timeout);
    }
}
