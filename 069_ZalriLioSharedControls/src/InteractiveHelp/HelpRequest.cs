/*
 * Pairs a help source with a requested ID. Help repeats the string lookup on every read, so
 * nothing is cached and the result is whatever the source returns for that ID at that moment.
 */
namespace ZalriLio.Shared.Controls.InteractiveHelp
{
    public class HelpRequest
    {
        private readonly IHelpSource m_HelpSource;
        private readonly string m_RequestedId;

        public HelpRequest(IHelpSource helpObjectSource, string requestedId)
        {
            m_HelpSource = helpObjectSource;
            m_RequestedId = requestedId;
        }

        public string RequestedId
        {
            get { return m_RequestedId; }
        }

        public IHelpSource HelpSource
        {
            get { return m_HelpSource; }
        }

        public string Help
        {
            get { return m_HelpSource.GetObject<string>(m_RequestedId); }
        }
    }
}
