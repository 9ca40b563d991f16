/*
 * First onboarding page. It binds to itself and exposes only a forward command, so it has no back
 * navigation.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZalriLio.SQLPrompt.CommonUI.ValueAwareness.Onboarding.OnboardingScreens
{
    public partial class SplashScreenView : UserControl
    {
        public ICommand OnNext { get; }

        public SplashScreenView(ICommand onNext)
        {
            InitializeComponent();
            DataContext = this;
            OnNext = onNext;
        }
    }
}
