/*
 * Hooks up SSMS event subscriptions by delegating to two services: the session first, then the
 * Object Explorer selection service.
 */
using ZalriLio.SQLSourceControl.CommonUI.Ssms;
using ZalriLio.SQLSourceControl.UI.Services;

namespace ZalriLio.SQLSourceControl.CommonUI
{
    internal class LicensedSocSsmsEvents : ISsmsEvents
    {
        private readonly IObjectExplorerSelectionService m_ObjectExplorerService;
        private readonly ISsmsSession m_SsmsSession;

        public LicensedSocSsmsEvents(IObjectExplorerSelectionService objectExplorerService, ISsmsSession ssmsSession)
        {
            m_ObjectExplorerService = objectExplorerService;
            m_SsmsSession = ssmsSession;
        }

        /// <summary>
        /// Calling this twice calls both services twice; nothing here records whether the events
        /// are already hooked up.
        /// </summary>
        public void HookUpEvents()
        {
            m_SsmsSession.HookUpEvents();
            m_ObjectExplorerService.HookUpEvents();
        }
    }
}
