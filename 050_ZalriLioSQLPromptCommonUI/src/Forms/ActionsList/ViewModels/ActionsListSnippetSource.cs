/*
 * Supplies actions-list entries for snippets that use the selected-text placeholder, wrapping each
 * one in an ActionsListSnippetViewModel. All entries share the one engine and the one parameters
 * form, the form being created in the constructor.
 */
using ZalriLio.SqlPrompt.Shell.Api;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLPrompt.CommonUI.Commands;
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Engine.Snippets;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.ActionsList.ViewModels
{
    public class ActionsListSnippetSource : IActionsListCandidateSource
    {
        /// <summary>
        /// Token marking where selected text goes in a snippet; only snippets that contain it are
        /// offered.
        /// </summary>
        private const string c_Selectedtext = "$SELECTEDTEXT$";

        private readonly SnippetSpecifyTemplateParametersForm _specifyParametersForm;
        private readonly ISnippetCollection _snippetCollection;
        private readonly PromptEngineEmulator _engine;

        public ActionsListSnippetSource(ISnippetCollection snippetCollection, PromptEngineEmulator engine, IUIOptions options,
            IDTECommandExecutor dteCommandExecutor)
        {
            _snippetCollection = snippetCollection;
            _engine = engine;
            _specifyParametersForm = new SnippetSpecifyTemplateParametersForm(options, dteCommandExecutor);
        }

        /// <summary>
        /// GetSnippets runs on each call, while filtering and view-model creation are deferred
        /// until enumeration, so each enumeration builds new view models.
        /// </summary>
        public IEnumerable<IActionsListCandidateViewModel> GetActionsListCandidates()
        {
            return _snippetCollection.GetSnippets()
                .Where(SnippetContainsSelectedTextPlaceholder)
                .Select(x => new ActionsListSnippetViewModel(x, _engine, _specifyParametersForm))
                .Cast<IActionsListCandidateViewModel>();
        }

        /// <summary>
        /// A snippet qualifies if the token appears in its code or in the default value of any
        /// placeholder. String.Contains compares ordinally and case-sensitively, so a code of
        /// "SELECT $SELECTEDTEXT$" qualifies, while the token in lower case does not.
        /// </summary>
        private static bool SnippetContainsSelectedTextPlaceholder(Snippet snippet)
        {
            var snippetTextContainsPlaceholder = snippet.Code.Contains(c_Selectedtext);
            var hasPlaceholderInPlaceholderDefaults = snippet.Placeholders
                .Any(placeholder => placeholder.DefaultValue.Contains(c_Selectedtext));

            return snippetTextContainsPlaceholder || hasPlaceholderInPlaceholderDefaults;
        }
    }
}
