/*
 * Adapts the installer-based program locator to this application's log. It never returns null for
 * the installed-product list, so callers can query it with LINQ directly.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Honeycomb.Switcher;
using ZalriLio.Honeycomb.Switcher.MsiLocator;
using ZalriLio.Honeycomb.Switcher.Programs;
using ZalriLio.SqlPrompt.Logging;

namespace ZalriLio.SQLPrompt.CommonUI.ProductIntegration
{
    internal sealed class MsiLocatorWrapper : IMsiLocatorWrapper
    {
        private readonly MsiLocator _msiLocator;

        public MsiLocatorWrapper(ILog logger)
        {
            // Info and error messages from the locator are forwarded to the matching log methods.
            var switcherLogger = new DefaultSwitcherLogger(
                s => logger.Info(s),
                (s, exception) => logger.Error(s, exception));
    
            _msiLocator = new MsiLocator(switcherLogger);
        }

        public IEnumerable<SwitcherProgram> GetProducts()
        {
            return _msiLocator.GetProducts() ?? Enumerable.Empty<SwitcherProgram>();
        }
    }
}
