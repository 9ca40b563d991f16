/*
 * Forwards hooking, unhooking and node selection straight to the static shared ObjectExplorer, so
 * callers depend on the ISharedSsmsObjectExplorer interface instead of the static class.
 */
using EnvDTE80;
using ZalriLio.SharedSSMS.ObjectExplorer;
using ZalriLio.SharedSSMS.ObjectExplorer.Names;

namespace ZalriLio.SQLSourceControl.CommonUI.Ssms
{
    public class SocSharedSsmsObjectExplorer : ISharedSsmsObjectExplorer
    {
        public void HookUpEvents(DTE2 application)
        {
            ZalriLio.SharedSSMS.ObjectExplorer.ObjectExplorer.HookUpEvents(application);
        }

        public void UnHookEvents()
        {
            ZalriLio.SharedSSMS.ObjectExplorer.ObjectExplorer.UnHookEvents();
        }

        public void Select(DatabaseName name, string connectionString)
        {
            ZalriLio.SharedSSMS.ObjectExplorer.ObjectExplorer.Select(name, connectionString);
        }
    }
}
