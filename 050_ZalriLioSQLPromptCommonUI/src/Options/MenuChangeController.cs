/*
 * Relays menu-change notifications: OnMenuChanged raises MenuChanged with a null sender.
 */
using System;

namespace ZalriLio.SQLPrompt.CommonUI.Options
{
    public class MenuChangeController : IMenuChangeController
    {
        public event EventHandler MenuChanged;
        public void OnMenuChanged()
        {
            MenuChanged?.Invoke(null, EventArgs.Empty);
        }
    }
}
