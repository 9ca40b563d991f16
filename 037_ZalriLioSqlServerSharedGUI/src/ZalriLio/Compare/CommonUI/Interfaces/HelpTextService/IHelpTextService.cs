using System.Drawing;

namespace ZalriLio.Compare.CommonUI.Interfaces.HelpTextService
{
    /// <summary>The product's texts for the interactive help bubbles, and their icon.</summary>
    public interface IHelpTextService
    {
        Image InteractiveHelpIcon { get; }

        string ConfigureScript { get; }

        string SyncWizardDepends { get; }

        string GhostObjects { get; }

        string SaveTargetSnaphot { get; }

        string Filtering { get; }

        string ObjectsSelected { get; }

        string ObjectDifferences { get; }

        string ParserMessagesForm { get; }
    }
}
