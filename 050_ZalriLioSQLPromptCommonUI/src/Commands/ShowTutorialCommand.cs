/*
 * Opens the onboarding tutorial as a modal dialog owned by the application's main window, giving
 * the view the capability usage persister.
 */
using System.Windows;
using ZalriLio.SQLPrompt.CommonUI.ValueAwareness.Onboarding;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.Capabilities;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Commands;

namespace ZalriLio.SQLPrompt.CommonUI.Commands;

internal sealed class ShowTutorialCommand : DefaultCommandImpl
{
    private readonly ICapabilityUsagePersister _capabilityUsagePersister;
    
    public ShowTutorialCommand(string name, string caption, ICapabilityUsagePersister capabilityUsagePersister) :
        base(name: name, caption: caption, MenuIcons.DiligentlyUnknownIcon)
    {
        _capabilityUsagePersister = capabilityUsagePersister;
    }

    protected override void DoAction()
    {
        var view = new OnboardingWindowView(_capabilityUsagePersister)
        {
            Owner = Application.Current.MainWindow
        };
        view.ShowDialog();
    }
}
