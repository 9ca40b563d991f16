/*
 * Lets callers create a tool window straight from a WinForms or WPF control. Each overload has the
 * factory wrap the control in a host, then passes the host, caption, guid and tab flag on to the
 * tool window service. isMdiTab defaults to true, and the service uses it to choose its window
 * creation flags.
 */
using System;
using System.Windows.Forms;
using ZalriLio.SqlPrompt.Core.ToolWindow;
using ZalriLio.SQLPrompt.CommonUI.ToolWindow.Contract;
using WFControl = System.Windows.Controls.Control;

namespace ZalriLio.SQLPrompt.CommonUI.ToolWindow
{
    internal sealed class ToolWindowAddinService : IToolWindowAddinService
    {
        private readonly IToolWindowService _toolWindowService;
        private readonly AddinControlHostFactory _addinControlHostFactory;

        public ToolWindowAddinService(IToolWindowService toolWindowService, AddinControlHostFactory addinControlHostFactory)
        {
            _toolWindowService = toolWindowService;
            _addinControlHostFactory = addinControlHostFactory;
        }

        public IToolWindow Create(Control control, string caption, Guid guid, bool isMdiTab = true)
        {
            return _toolWindowService.Create(_addinControlHostFactory.CreateHostFor(control), caption, guid, isMdiTab);
        }

        public IToolWindow Create(WFControl control, string caption, Guid guid, bool isMdiTab = true)
        {
            return _toolWindowService.Create(_addinControlHostFactory.CreateHostFor(control), caption, guid, isMdiTab);
        }
    }
}
