/*
 * Actions-list entry for one snippet. It holds the snippet's display data and, when executed,
 * inserts the snippet through the engine and then offers the template parameters form.
 */
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Engine.Snippets;
using ZalriLio.SqlPrompt.Metadata.CompletionFragment;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.ActionsList.ViewModels
{
    public class ActionsListSnippetViewModel : IActionsListCandidateViewModel
    {
        private readonly Snippet _snippet;
        private readonly PromptEngineEmulator _engine;
        private readonly SnippetSpecifyTemplateParametersForm _templateParametersForm;
        public ActionsListCandidateData ActionsListCandidateData { get; }

        internal ActionsListSnippetViewModel(Snippet snippet, PromptEngineEmulator engine, SnippetSpecifyTemplateParametersForm templateParametersForm)
        {
            _snippet = snippet;
            _engine = engine;
            _templateParametersForm = templateParametersForm;
            // Every snippet entry gets a fixed candidate rank of 100, which the list's comparer
            // uses to order entries whose filter rank is equal.
            ActionsListCandidateData = new ActionsListCandidateData(snippet, 100, snippet.Description, snippet.GetImage());
        }

        public void Execute()
        {
            // The snippet is completed before the parameters form is offered;
            // ShowTemplateFormIfApplicable decides for itself whether to show.
            _engine.Complete(_snippet, CompletionKey.Enter);
            _templateParametersForm.ShowTemplateFormIfApplicable(_snippet);

        }
    }
}
