using System;

namespace ZalriLio.Client.Shims.Common
{
    /// <summary>
    /// Unknown is the starting state, before any connection attempt.
    /// </summary>
    public enum ClientStatus
    {
        /// <summary>
        /// Activation plugin is yet to connect to the Zalrilio client
        /// </summary>
        Unknown,

        /// <summary>
        /// Activation plugin could not find the Zalrilio client
        /// </summary>
        NotInstalled,

        /// <summary>
        /// Activation plugin has failed to connect to the Zalrilio client
        /// </summary>
        ConnectionError,

        /// <summary>
        /// Activation plugin has successfully connected to the Zalrilio client
        /// </summary>
        Running
    }

    /// <summary>
    /// Exposes the last known client state and runs calls that update it.
    /// </summary>
    public interface IClientConnectionTracker
    {
        ClientStatus CurrentStatus { get; }
        
        void TrackConnectionOf(Action action);
    }
}
