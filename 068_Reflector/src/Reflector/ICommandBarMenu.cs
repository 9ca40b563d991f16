/*
 * Menu that is both an item and a command bar, with a DropDown event.
 */
using System;

namespace Reflector
{
    public interface ICommandBarMenu : ICommandBarItem, ICommandBar
    {
        event EventHandler DropDown;
    }
}
