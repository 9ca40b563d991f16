/*
 * Provides a menu command that empties the shared styles store and then the shared snippets store,
 * and afterwards tells the user so in a message box.
 */
using Format.Engine.Styles;
using ZalriLio.SqlPrompt.Engine.Snippets;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Commands;
using System.Windows;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.Menu
{
    internal sealed class ClearSharedItemsCommand : DefaultCommandImpl
    {
        private readonly ISharedStylesCleaner _stylesCleaner;
        private readonly ISharedSnippetsCleaner _snippetsCleaner;

        public ClearSharedItemsCommand(string name, ISharedStylesCleaner stylesCleaner, ISharedSnippetsCleaner snippetsCleaner)
            : base(name, "&Clear shared styles")
        {
            _stylesCleaner = stylesCleaner;
            _snippetsCleaner = snippetsCleaner;
        }

        protected override void DoAction()
        {
            _stylesCleaner.Clean();
            _snippetsCleaner.Clean();

            // The box is reached only after both Clean calls return; if either one throws, it is
            // not shown.
            MessageBox.Show("All shared styles have been cleared.", "Shared styles cleared");
        }
    }
}
