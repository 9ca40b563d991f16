/*
 * Resolves the main pane from the service locator as PaneControlBase and returns it as an
 * IPaneControl.
 */
using ZalriLio.SQLSourceControl.Engine.Utils;
using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

namespace ZalriLio.SQLSourceControl.CommonUI.Ssms
{
    public static class MainPaneCreator
    {
        public static Controls.IPaneControl GetMainPane()
        {
            return ServiceLocator.Get<Controls.PaneControlBase>();
        }
    }
}
