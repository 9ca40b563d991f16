/*
 * Wraps the welcome view in a host control and creates a maximised tool window for it as soon as
 * the provider is constructed, whether or not it is later shown. ShowWelcomeWindow only activates
 * that existing tool window.
 */
using System;
using ZalriLio.SQLPrompt.CommonUI.ToolWindow;
using ZalriLio.SqlPrompt.Core;
using ZalriLio.SqlPrompt.Core.ToolWindow;
using ZalriLio.SqlPrompt.Metadata;

namespace ZalriLio.SQLPrompt.CommonUI.ValueAwareness.Welcome
{
    public sealed class WelcomeWindowProvider : IWelcomeWindowProvider
    {
        /// <summary>
        /// Fixed identifier passed to the tool window service for the welcome window.
        /// </summary>
        private static readonly Guid s_WelcomeWindowGuid = new Guid("BBC6A7C1-8D19-45E0-B59B-EDFA9E16538B");

        private readonly IToolWindow _toolWindow;

        public WelcomeWindowProvider(AddinControlHostFactory addinControlHostFactory, IToolWindowService toolWindowService, WelcomeWindowView view)
        {
            var addInControl = addinControlHostFactory.CreateHostFor(view);
            _toolWindow = toolWindowService.Create(addInControl, $"{ProductInfo.ProductName} - Welcome", s_WelcomeWindowGuid, true);
            _toolWindow.Maximise();
        }

        public void ShowWelcomeWindow()
        {
            _toolWindow.Activate(true);
        }
    }
}
