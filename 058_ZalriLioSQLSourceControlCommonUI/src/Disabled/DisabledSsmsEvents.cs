
/*
 * Event hook-up for disabled mode: HookUpEvents is empty, so calling it subscribes nothing.
 */
namespace ZalriLio.SQLSourceControl.CommonUI.Disabled
{
    internal class DisabledSsmsEvents: ISsmsEvents
    {
        public void HookUpEvents()
        {
        }
    }
}
