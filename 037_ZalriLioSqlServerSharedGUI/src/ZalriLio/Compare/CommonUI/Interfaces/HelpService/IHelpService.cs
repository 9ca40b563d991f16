using System.Windows.Forms;
using System.Windows.Input;

namespace ZalriLio.Compare.CommonUI.Interfaces.HelpService
{
    /// <summary>
    /// The screens and pages that have a help topic. Each product maps them to its own topic
    /// numbers.
    /// </summary>
    public enum HelpContextId
    {
        NoContext,
        QuickStartGuide,
        UnderstandingDifferences,
        DifferenceViewer,
        FilteringSchemaAndData,
        SynchronizationNavigatorDataDifferences,
        DalbeBexAbout,
        DalbeBexConfigureScriptPage,
        DependenciesPage,
        ReviewSummaryPage,
        ReviewWarningsPage,
        ReviewDeploymentScriptPage,
        CreatingScriptsPage,
        SCHEMA_CUSTOM_EDITOR
    }

    /// <summary>The Help menu's commands, and help topics shown by number or by context.</summary>
    public interface IHelpService
    {
        ICommand ShowZalriLioWebsite { get; }

        ICommand ShowAboutScreen { get; }

        ICommand ProvideFeedback { get; }

        ICommand ShowHelpContents { get; }

        ICommand ShowSupportForums { get; }

        ICommand ShowProductWebPage { get; }

        ICommand ShowBuyNowPage { get; }

        void ShowHelpTopicByNumber(long helpContextId);

        void ShowHelpTopicByNumber(Control parent, long helpContextId);

        void ShowHelpTopicByContextID(HelpContextId helpContextId);

        void ShowHelpTopicByContextID(Control parent, HelpContextId helpContextId);
    }
}
