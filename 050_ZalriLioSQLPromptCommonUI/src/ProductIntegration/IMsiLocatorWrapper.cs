/*
 * Returns the products found, as SwitcherProgram entries.
 */
using System.Collections.Generic;

using ZalriLio.Honeycomb.Switcher.Programs;


namespace ZalriLio.SQLPrompt.CommonUI.ProductIntegration {
    internal interface IMsiLocatorWrapper {
        IEnumerable<SwitcherProgram> GetProducts();
    }
}
