/*
 * Supplies the menu commands as a sequence of IMenuCommand.
 */
using ZalriLio.SQLSourceControl.CommonUI.Menus.Commands;
using System.Collections.Generic;

namespace ZalriLio.SQLSourceControl.CommonUI.Menus;

public interface IObjectExplorerMenuCommandProvider
{
    IEnumerable<IMenuCommand> GetCommands();
}
