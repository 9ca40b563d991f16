/*
 * Final onboarding page. It exposes the previous and next commands supplied by the wizard host,
 * plus three commands that each open a fixed web page through WebPageUtils. The view is its own
 * DataContext, so the XAML binds directly to these properties.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SqlPrompt.Metadata.UI;

namespace ZalriLio.SQLPrompt.CommonUI.ValueAwareness.Onboarding.OnboardingScreens
{
    public partial class EndScreenView : UserControl
    {
        public ICommand OnPrevious { get; }
        public ICommand OnNext { get; }
        public ICommand OnTrainingCourses { get; }
        public ICommand OnDocumentation { get; }
        public ICommand OnProductArticles { get; }

        public EndScreenView(ICommand onPrevious, ICommand onNext)
        {
            InitializeComponent();
            DataContext = this;
            OnPrevious = onPrevious;
            OnNext = onNext;
            OnTrainingCourses = new RelayCommand(() => WebPageUtils.ShowWebPage("https://links.example/2N0lnAY"));
            OnDocumentation = new RelayCommand(() => WebPageUtils.ShowWebPage("https://links.example/2pjnsPG"));
            OnProductArticles = new RelayCommand(() => WebPageUtils.ShowWebPage("https://links.example/2PyveQk"));
        }
    }
}
