using ZalriLio.SQLSourceControl.UI.Services.Tabs;

namespace ZalriLio.SQLSourceControl.CommonUI
{
    /// <summary>
    /// Message: close the open toast; with a tab, only a toast about that tab (null Tab: any).
    /// </summary>
    internal sealed class CloseToast
    {
        public CloseToast()
        {
        }

        public CloseToast(Tab tab)
        {
            Tab = tab;
        }

        public Tab? Tab { get; }
    }
}
