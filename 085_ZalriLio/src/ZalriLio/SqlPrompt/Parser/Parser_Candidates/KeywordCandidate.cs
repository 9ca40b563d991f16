/*
 * Completion candidate for a SQL keyword. The candidate's name is the keyword text. The inserted
 * text is that name auto-cased by the layout options together with the typed filter, so the output
 * casing can differ from the stored text.
 */
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Format.Layout;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SqlPrompt.Parser.Parser_Candidates
{
	public class KeywordCandidate : CandidateBase, IKeywordCandidate
	{
		public KeywordCandidate(string text)
			: base(text)
		{
		}

		public override string GetCompletionText(IEngineOptions engineOptions, LayoutOptions layoutOptions, IBasicTreeNode node, IDatabaseCandidate defaultDatabase, string filter)
		{
			return layoutOptions.GetAutoCasedName(this, filter);
		}

		public override SqlPromptObjectType ObjectType
		{
			get { return SqlPromptObjectType.Keyword; }
		}
	}
}
