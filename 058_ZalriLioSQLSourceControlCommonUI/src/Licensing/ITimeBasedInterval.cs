/*
 * Interval gate: read ShouldPerformAction, and call ActionPerformed after acting to record it.
 */
namespace ZalriLio.SQLSourceControl.CommonUI.Licensing;

internal interface ITimeBasedInterval
{
    bool ShouldPerformAction { get; }
    void ActionPerformed();
}
