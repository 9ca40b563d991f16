using System;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Honeycomb.Switcher.Interface;

// Stands in for the product switcher's UI library (ZalriLio.Honeycomb.Switcher, in no file): the
// menu that opens the current comparison in a partner program. No partner program is installed
// here, so Initialize finds none and the switcher is never shown.
namespace ZalriLio.Honeycomb.Switcher
{
    /// <summary>Shows the switcher at a screen point over its owner.</summary>
    public delegate void ShowSwitcherDelegate(Point point);

    /// <summary>The switcher's log: plain messages and failures with their exception.</summary>
    public class DefaultSwitcherLogger
    {
        public DefaultSwitcherLogger(Action<string> info, Action<string, Exception> error)
        {
            Info = info;
            Error = error;
        }

        public Action<string> Info { get; }

        public Action<string, Exception> Error { get; }
    }

    public class ProductSwitcherUI
    {
        private readonly DefaultSwitcherLogger m_Logger;

        public ProductSwitcherUI(IProductSwitcher productSwitcher, DefaultSwitcherLogger logger, Action<string, object> reportUsage)
        {
            m_Logger = logger;
        }

        /// <summary>False when no partner program is installed, and the switcher is not offered.</summary>
        public bool Initialize()
        {
            m_Logger.Info("No partner programs are installed");
            return false;
        }

        public void ShowUI(IWin32Window owner, Point point)
        {
        }
    }
}
