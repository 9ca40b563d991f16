/*
 * Wraps the welcome view in a tool window as soon as the class is constructed. The view is hosted,
 * given a titled tool window with a fixed identifier, and maximised. Showing it later only
 * activates that existing window.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows.Controls;
using ZalriLio.SQLPrompt.CommonUI.ToolWindow;
using ZalriLio.SqlPrompt.Core.ToolWindow;
using ZalriLio.SqlPrompt.Core.Utils;
using ZalriLio.SqlPrompt.Metadata;

namespace ZalriLio.SQLPrompt.CommonUI.ValueAwareness.Welcome;

public sealed class WelcomeWindowProvider : IWelcomeWindowProvider
{
    /// <summary>
    /// A fixed identifier that the tool window service receives for this window.
    /// </summary>
    private static readonly Guid _welcomeWindowGuid = new Guid("BBC6A7C1-8D19-45E0-B59B-EDFA9E16538B");
    private readonly IToolWindow _toolWindow;

    public WelcomeWindowProvider(
        AddinControlHostFactory addinControlHostFactory,
        IToolWindowService toolWindowService,
        WelcomeWindowView view)
    {
        var addInControl = addinControlHostFactory.CreateHostFor(view);
        _toolWindow = toolWindowService.Create(addInControl, $"{ProductInfo.ProductName} - Welcome", _welcomeWindowGuid, true);
        _toolWindow.Maximise();
    }

    public void ShowWelcomeWindow()
    {
        _toolWindow.Activate(true);
    }
}
