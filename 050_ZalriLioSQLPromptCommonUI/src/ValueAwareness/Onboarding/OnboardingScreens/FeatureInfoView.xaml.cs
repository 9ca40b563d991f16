/*
 * Reusable onboarding page that shows a title, body text and an image loaded from a relative
 * images/ path. A learn-more command opens the supplied URL. It also marks the position indicator
 * for its page number in red and leaves the other dots at their XAML fill.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SqlPrompt.Metadata.UI;

namespace ZalriLio.SQLPrompt.CommonUI.ValueAwareness.Onboarding.OnboardingScreens
{
    public partial class FeatureInfoView : UserControl
    {
        public ICommand OnPrevious { get; }
        public ICommand OnNext { get; }
        public ICommand OnLearnMore { get; }

        public FeatureInfoView(string title, string content, string imageName, string learnMoreClickedUrl, PageNumber pageNumber, ICommand onPrevious, ICommand onNext)
        {
            InitializeComponent();
            DataContext = this;
            _title.Text = title;
            _content.Text = content;
            // The relative path is built from the file name, so "write-code-faster.png" becomes
            // images/write-code-faster.png.
            _image.Source = new BitmapImage(new Uri($"images/{imageName}", UriKind.Relative));
            // The lambda captures the URL passed to the constructor, so each page opens its own
            // address.
            OnLearnMore = new RelayCommand(() => WebPageUtils.ShowWebPage(learnMoreClickedUrl));
            OnPrevious = onPrevious;
            OnNext = onNext;
            var selectedDotColor = Brushes.Red;
            // A PageNumber with no case here leaves every dot unhighlighted.
            switch (pageNumber)
            {
                case PageNumber.One:
                    _dot1.Fill = selectedDotColor;
                    break;
                case PageNumber.Two:
                    _dot2.Fill = selectedDotColor;
                    break;
                case PageNumber.Three:
                    _dot3.Fill = selectedDotColor;
                    break;
                case PageNumber.Four:
                    _dot4.Fill = selectedDotColor;
                    break;
            }
        }
    }
}
