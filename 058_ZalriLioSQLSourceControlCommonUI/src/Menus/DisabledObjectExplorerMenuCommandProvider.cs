using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLSourceControl.CommonUI.Menus.Commands;

namespace ZalriLio.SQLSourceControl.CommonUI.Menus
{
    /// <summary>
    /// The Object Explorer menu of the disabled add-in (written from the callers): it offers no
    /// command, because every action of the disabled view controller throws.
    /// </summary>
    internal class DisabledObjectExplorerMenuCommandProvider : IObjectExplorerMenuCommandProvider
    {
        public IEnumerable<IMenuCommand> GetCommands()
        {
            return Enumerable.Empty<IMenuCommand>();
        }
    }
}
