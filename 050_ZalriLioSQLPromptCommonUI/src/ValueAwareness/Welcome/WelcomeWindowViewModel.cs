/*
 * Holds the two flags the welcome page binds to. The feedback box starts visible with no feedback
 * sent, and each setter raises a change notice even when the value is unchanged.
 */
using System.CodeDom.Compiler;
using ZalriLio.SqlPrompt.Metadata.UI;

namespace ZalriLio.SQLPrompt.CommonUI.ValueAwareness.Welcome;

internal sealed class WelcomeWindowViewModel : ViewModelBase
{
    private bool _showFeedbackBox = true;

    public bool ShowFeedbackBox
    {
        get => _showFeedbackBox;
        set
        {
            _showFeedbackBox = value;
            RaisePropertyChanged(nameof(ShowFeedbackBox));
        }
    }

    private bool _feedbackSent;

    public bool FeedbackSent
    {
        get => _feedbackSent;
        set
        {
            _feedbackSent = value;
            RaisePropertyChanged(nameof(FeedbackSent));
        }
    }
}
