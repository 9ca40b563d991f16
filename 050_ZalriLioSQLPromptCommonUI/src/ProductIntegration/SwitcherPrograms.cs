using System.Collections.Generic;
using System.Linq;
using ZalriLio.Honeycomb.Switcher.Interface;
using ZalriLio.Honeycomb.Switcher.Programs;

// Stands in for the product switcher library's list of installed programs
// (ZalriLio.Honeycomb.Switcher.MsiLocator and .Programs, in no file; the switcher's other
// stand-in is 037's ProductSwitcherUI.cs, whose DefaultSwitcherLogger this takes, so it is built
// with the library rather than in stubs/). The list is Windows Installer's, which this machine
// does not have: no program is installed, so the list is empty.
namespace ZalriLio.Honeycomb.Switcher.Programs
{
    /// <summary>An installed program the switcher knows: which one, and its executable.</summary>
    public class SwitcherProgram : ISwitcherProgram
    {
        public KnownProgram KnownProgram { get; }

        public string ExecutablePath { get; }
    }
}

namespace ZalriLio.Honeycomb.Switcher.MsiLocator
{
    /// <summary>Lists the installed programs the switcher knows.</summary>
    public class MsiLocator
    {
        private readonly DefaultSwitcherLogger m_Logger;

        public MsiLocator(DefaultSwitcherLogger logger)
        {
            m_Logger = logger;
        }

        public IEnumerable<SwitcherProgram> GetProducts()
        {
            m_Logger.Info("No installed programs: Windows Installer is not present");
            return Enumerable.Empty<SwitcherProgram>();
        }
    }
}
