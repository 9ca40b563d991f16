/*
 * Returns the single authentication callbacks object it was built with for every request.
 */
using ZalriLio.Compare.CommonUI.Shared.Services.SOC;
using ZalriLio.SqlSourceControl.Client;
using ZalriLio.Compare.CommonUI.Interfaces.CurrentProjectService;

namespace ZalriLio.SqlServer.SharedGUI
{
    public class GuiAuthCallbacksFactory : IAuthenticationCallbacksFactory
    {
        private readonly IAuthenticationCallbacks m_Callbacks;

        public GuiAuthCallbacksFactory(IAuthenticationCallbacks callbacks)
        {
            m_Callbacks = callbacks;
        }

        /// <summary>
        /// dataSourceNumber is ignored, so both data source sides share one callbacks instance.
        /// </summary>
        public IAuthenticationCallbacks GetCallbacks(DataSourceSide dataSourceNumber)
        {
            return m_Callbacks;
        }
    }
}
