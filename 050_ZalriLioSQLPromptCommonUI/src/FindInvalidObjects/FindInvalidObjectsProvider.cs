/*
 * Hosts one InvalidObjectsControl in a tool window that is created once, in the constructor. Show
 * records the feature use, activates the window and then hands the connection to the control.
 */
using ZalriLio.SQLPrompt.UsageReporting.UsageData;
using System.Windows.Forms;
using ZalriLio.SQLPrompt.CommonUI.ToolWindow.Contract;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Core.ToolWindow;

namespace ZalriLio.SQLPrompt.CommonUI.FindInvalidObjects
{
    public class FindInvalidObjectsProvider : IFindInvalidObjectsProvider
    {
        private readonly IToolWindow _toolWindow;

        private readonly InvalidObjectsControl _control;

        public FindInvalidObjectsProvider(IToolWindowAddinService windowService, InvalidObjectsControl invalidObjectsControl)
        {
            _control = invalidObjectsControl;

            // The window is created here rather than in Show, so repeated Show calls reuse the
            // same window and control.
            _toolWindow = windowService.Create(_control, "SQL Prompt - Invalid Objects",
                typeof (InvalidObjectsControl).GUID, true);
        }

        public void Show(ConnectionProperties connectionProperties)
        {
            UsageReportingService.GetUsageReporter()
                .ReportFeatureUsage(UsageReporting.UsageData.FeatureUsage.FeatureUsageEventTypeFactory.FindInvalidObjectsInvoked());
            _toolWindow.Activate(true);

            // A null connection becomes a new default ConnectionProperties, so the control never
            // receives null.
            _control.Show(connectionProperties ?? new ConnectionProperties());
        }
    }
}
