/*
 * Passes a list of warnings to whatever listens for ShowWarnings messages on the event aggregator,
 * wrapping the given list without filtering it here.
 */
using System.Collections.Generic;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.EventAggregation;
using ZalriLio.SqlServer.SharedGUI.Events;
using ZalriLio.SqlServer.SharedGUI.Model.Syncronization;

namespace ZalriLio.SqlServer.SharedGUI.Services.Common
{
    public class WarningsService : IWarningsService
    {
        private readonly IEventAggregator m_EventAggregator;

        public WarningsService(IEventAggregator eventAggregator)
        {
            m_EventAggregator = eventAggregator;
        }

        public void ShowWarnings(List<IWarning> warnings)
        {
            m_EventAggregator.SendMessage(new ShowWarnings(warnings));
        }
    }
}
