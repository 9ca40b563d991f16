/*
 * Records the client's connection status by running caller-supplied actions and noting their
 * outcome. Before each action, the injected finder is asked about a local install unless an
 * earlier action succeeded. A successful action sets Running, and a thrown exception sets
 * ConnectionError and is rethrown to the caller.
 */
using System;

namespace ZalriLio.Client.Shims.Common
{
    public sealed class ClientConnectionTracker: IClientConnectionTracker
    {
        private readonly IClientFinder m_ClientFinder;
        public ClientStatus CurrentStatus { get; private set; }

        public ClientConnectionTracker(IClientFinder clientFinder)
        {
            if(clientFinder == null)
            {
                throw new ArgumentNullException("clientFinder");
            }
            m_ClientFinder = clientFinder;

            // If the client isn't found, it may or may not become available later
            CurrentStatus = ClientStatus.Unknown;
        }

        private bool IsInstalled()
        {
            // Unless it's known to be running, try to find it:
            if (CurrentStatus != ClientStatus.Running &&
                !m_ClientFinder.IsInstalledLocally())
            {
                // Nothing ever clears this status, so once it is set every later call skips its
                // action silently, even if the finder afterwards reports an install.
                CurrentStatus = ClientStatus.NotInstalled;
            }

            return CurrentStatus != ClientStatus.NotInstalled;
        }

        public void TrackConnectionOf(Action action)
        {
            if (!IsInstalled())
            {
                return;
            }

            try
            {
                action();
                CurrentStatus = ClientStatus.Running;
            }
            catch (Exception)
            {
                CurrentStatus = ClientStatus.ConnectionError;
                throw;
            }
        }
    }
}
