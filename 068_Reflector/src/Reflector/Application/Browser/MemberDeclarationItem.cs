/*
 * Base tree node for member declarations. It stores the declaration in Value and handles the
 * commands shared by every member kind: bookmarks, documentation, help, web search, disassembler
 * and analyzer. Derived items add their own commands and pass unknown names down to these
 * overrides, which in turn pass them to AssemblyBrowserItem.
 */
namespace Reflector.Application.Browser;


using Annotations;

using Reflector;
using Reflector.CodeModel;

using ReflectorCustomDialog.FeatureReporting;

internal class MemberDeclarationItem : AssemblyBrowserItem
{
    public IMemberDeclaration MemberDeclaration
    {
        get => (IMemberDeclaration)this.Value;
        set
        {
            this.Value = value;
            return;
        }
    }

    public override void Execute(string commandName)
    {
        switch (commandName)
        {
            case "Toggle Bookmark":
                this.ToggleBookmark();
                break;

            case "Show Documentation":
                this.ShowDocumentation();
                break;

            case "Msdn Help":
                // Help and search objects are built from the declaration on each command and are
                // not kept.
                new MsdnHelp(this.MemberDeclaration).Navigate();
                break;

            case "Google Search":
                new BingSearch(this.MemberDeclaration).Navigate();
                break;

            case "Show Disassembler":
                this.ShowDisassembler();
                break;

            case "Show Analyzer":
                this.ShowAnalyzer();
                break;

            default:
                base.Execute(commandName);
                break;
        }
    }

    public override bool QueryStatus(string commandName)
    {
        switch (commandName)
        {
            case "Toggle Bookmark":
            case "Show Documentation":
            case "Google Search":
            case "Show Disassembler":
            case "Show Analyzer":
                return true;

            // Msdn Help is the only command whose status depends on the member: it is enabled
            // exactly when MsdnHelp reports Enabled for this declaration, and this is evaluated
            // again on every query.
            case "Msdn Help":
                return new MsdnHelp(this.MemberDeclaration).Enabled;

            default:
                return base.QueryStatus(commandName);
        }
    }

    [FeatureUsage]
    public void ShowDocumentation()
    {
        ReflectorUsageReporter.FeatureUsed(306U);
        var windowManager = (IWindowManager)this.GetService(typeof(IWindowManager));
        // Only makes the window registered under the name Documentation visible; the window
        // manager must already hold a window under that name.
        windowManager.Windows["Documentation"].Visible = true;
    }
}
