using ZalriLio.Compare.CommonUI.Interfaces.HelpService;

namespace ZalriLio.SqlServer.SharedGUI.Forms.SynchronizationWizard
{
    /// <summary>The help for a wizard page: a help context id, or a help page number.</summary>
    public class HelpPageContext
    {
        public HelpPageContext(HelpContextId helpContextId)
        {
            Type = HelpPageType.HelpContextId;
            HelpContextId = helpContextId;
        }

        public HelpPageContext(long pageNumber)
        {
            Type = HelpPageType.HelpPageNumber;
            PageNumber = pageNumber;
        }

        public HelpPageType Type { get; }

        public HelpContextId HelpContextId { get; }

        public long PageNumber { get; }
    }
}
