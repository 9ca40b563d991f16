/*
 * Single parameterless Report call, so anything reported must come from the implementation's own
 * state.
 */
namespace ZalriLio.SQLSourceControl.CommonUI.Controls.EmbeddedProgressPanel;

internal interface IExceptionReportingStrategy
{
    void Report();
}
