/*
 * Base for candidates that complete as a qualified name. GetCompletionFragment asks the completer
 * for a name qualified by CandidateToQualifyWith, which is the owner candidate unless overridden.
 * The result is wrapped with the context's start and end indexes so the text replaces that span.
 */
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.CompletionFragment;
using ZalriLio.SqlPrompt.Metadata.Engine;

namespace ZalriLio.SqlPrompt.Cache.Candidates
{
	abstract class QualifiableCandidateBase : DbObjectBase, IQualifiableCandidate
	{
		protected QualifiableCandidateBase(string name) : base(name) { }

		/// <summary>
		/// Subclasses override this to qualify with a candidate other than the owner.
		/// </summary>
		public virtual ICandidate CandidateToQualifyWith
			=> OwnerCandidate;

		public override IndexedCompletionFragment GetCompletionFragment(ICandidateCompleter completer, ICompletionContext context)
			=> new IndexedCompletionFragment(
				completer.CompleteQualified(new QualificationConfiguration(context.Node, false, context.DefaultDatabase, false),
					this, CandidateToQualifyWith),
				context.StartIndex, context.EndIndex);
	}
}
