/*
 * The first onboarding page holds only the forward command from the wizard, and it binds to itself
 * so its markup can reach that command.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace ZalriLio.SQLPrompt.CommonUI.ValueAwareness.Onboarding.OnboardingScreens;

public partial class SplashScreenView
{
    public ICommand OnNext { get; }

    public SplashScreenView(ICommand onNext)
    {
        InitializeComponent();
        DataContext = this;

        OnNext = onNext;
    }
}
