/*
 * Builds one feature page of the onboarding wizard from a title, body text, an image name and a
 * learn-more address, and marks its place in a four-dot progress row. The back and forward
 * commands come from the caller, so the page knows nothing of its position beyond the dot it
 * colours.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SqlPrompt.Metadata.UI;

namespace ZalriLio.SQLPrompt.CommonUI.ValueAwareness.Onboarding.OnboardingScreens;

public partial class FeatureInfoView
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
        // The image is looked up relative to the application under an images folder, so
        // "write-code-faster.png" resolves to images/write-code-faster.png.
        _image.Source = new BitmapImage(new Uri("images/" + imageName, UriKind.Relative));

        OnLearnMore = new RelayCommand(() =>
        {
            WebPageUtils.ShowWebPage(learnMoreClickedUrl);
        });

        OnPrevious = onPrevious;
        OnNext = onNext;

        var colour = Brushes.Red;
        // Exactly one dot turns red for PageNumber One to Four. Any other value matches no case
        // and leaves every dot as the markup draws it.
        switch (pageNumber)
        {
            case PageNumber.One:
                _dot1.Fill = colour;
                break;
            case PageNumber.Two:
                _dot2.Fill = colour;
                break;
            case PageNumber.Three:
                _dot3.Fill = colour;
                break;
            case PageNumber.Four:
                _dot4.Fill = colour;
                break;
        }
    }
}
