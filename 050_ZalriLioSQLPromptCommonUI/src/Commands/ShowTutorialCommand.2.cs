/*
 * Shows the onboarding tutorial as a modal window owned by the application's main window, so it
 * stays above that window while it is open.
 */
using System.Windows;
using ZalriLio.SQLPrompt.CommonUI.ValueAwareness.Onboarding;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Commands;

namespace ZalriLio.SQLPrompt.CommonUI.Commands
{
    internal sealed class ShowTutorialCommand : DefaultCommandImpl
    {
        public ShowTutorialCommand(string name, string caption) : base(name, caption)
        {
        }

        protected override void DoAction()
        {
            new OnboardingWindowView
            {
                Owner = Application.Current.MainWindow
            }.ShowDialog();
        }
    }
}
