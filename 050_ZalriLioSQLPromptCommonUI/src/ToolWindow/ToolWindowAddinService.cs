/*
 * Turns a WinForms or WPF control into a Visual Studio tool window in one call. The factory first
 * wraps the control in a WinForms host, then ToolWindowService builds the frame around that host.
 * Both overloads pass caption, guid and isMdiTab through unchanged. isMdiTab defaults to true,
 * which asks for the MDI-tab creation flags.
 */
using System;
using System.Windows.Forms;
using ZalriLio.SQLPrompt.CommonUI.ToolWindow.Contract;
using ZalriLio.SqlPrompt.Core.ToolWindow;

namespace ZalriLio.SQLPrompt.CommonUI.ToolWindow
{
    internal sealed class ToolWindowAddinService : IToolWindowAddinService
    {
        private readonly IToolWindowService _toolWindowService;
        private readonly AddinControlHostFactory _addinControlHostFactory;

        public ToolWindowAddinService(
            IToolWindowService toolWindowService, AddinControlHostFactory addinControlHostFactory)
        {
            _toolWindowService = toolWindowService;
            _addinControlHostFactory = addinControlHostFactory;
        }

        public IToolWindow Create(Control control, string caption, Guid guid, bool isMdiTab = true)
        {
            return _toolWindowService.Create(
                _addinControlHostFactory.CreateHostFor(control),
                caption,
                guid,
                isMdiTab);
        }

        /// <summary>
        /// Takes the same path as the WinForms overload, except that the factory places the WPF
        /// control inside an ElementHost.
        /// </summary>
        public IToolWindow Create(
            System.Windows.Controls.Control control,
            string caption,
            Guid guid,
            bool isMdiTab = true)
        {
            return _toolWindowService.Create(
                _addinControlHostFactory.CreateHostFor(control),
                caption,
                guid,
                isMdiTab);
        }
    }
}
