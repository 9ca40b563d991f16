/*
 * Shows the welcome window through a single parameterless call.
 */
using System.Windows;

namespace ZalriLio.SQLPrompt.CommonUI.ValueAwareness.Welcome
{
    public interface IWelcomeWindowProvider
    {
        void ShowWelcomeWindow();
    }
}
