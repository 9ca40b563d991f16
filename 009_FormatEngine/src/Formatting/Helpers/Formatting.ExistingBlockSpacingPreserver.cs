/*
 * Records alignment rules that keep the line breaks the source already had around the contents of
 * BEGIN/END blocks (atomic ones included) and of the TRY and CATCH parts of TRY/CATCH statements.
 * Each block kind is wrapped in an IBlockDetails object that supplies its contents range and its
 * begin and end tokens. Each gap that spans at least one line becomes a rule, stored in the shared
 * rule collector, on the later token of that gap.
 */
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.BlockRuleProviders;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.Helpers
{
	internal class ExistingBlockSpacingPreserver
	{
		private readonly IRuleCollector m_Rules;

		public ExistingBlockSpacingPreserver(IRuleCollector rules)
		{
			m_Rules = rules;
		}

		public void PreserveLineBreaksAroundBlockContents(TSqlFragment fragment)
		{
			// The two type checks are separate ifs, and a fragment that matches neither gets no
			// rules.
			if (fragment is BeginEndBlockStatement)
			{
				PreserveLineBreaksAroundBeginEndContents((BeginEndBlockStatement)fragment);
			}
			if (fragment is TryCatchStatement)
			{
				PreserveLineBreaksAroundTryCatchContents((TryCatchStatement)fragment);
			}
		}

		private void PreserveLineBreaksAroundTryCatchContents(TryCatchStatement tryCatchStatement)
		{
			var tryBlock = new TryBlockDetails(tryCatchStatement);
			// TRY is handled before CATCH, so the rules follow the order of the source.
			PreserveLineBreaksAroundBlockContents(tryCatchStatement, tryBlock);

			var catchBlock = new CatchBlockDetails(tryCatchStatement);
			PreserveLineBreaksAroundBlockContents(tryCatchStatement, catchBlock);
		}

		private void PreserveLineBreaksAroundBlockContents(
			TSqlFragment blockFragment, IBlockDetails blockDetails)
		{
			TokenRange contentsTokenRange = blockDetails.GetContentsTokenRange();

			if (contentsTokenRange != null)
			{
				// The previous token is found with comments included, so a comment between the
				// opening keyword and the first statement is measured against the contents.
				TSqlParserToken lastTokenBeforeBlock =
					FluentTokenProviderHelpers.GetTokensBeforeToken(
						blockFragment, contentsTokenRange.Start, false).FirstTokenOfAnyTypeIncludingComments;

				AddLineBreaksBetween(lastTokenBeforeBlock, contentsTokenRange.Start);
				AddLineBreaksBetween(contentsTokenRange.End, blockDetails.GetEndToken());
			}
			else
			{
				// When there is no contents range, the gap between the begin and end tokens is
				// kept instead.
				AddLineBreaksBetween(blockDetails.GetBeginToken(), blockDetails.GetEndToken());
			}
		}

		private void PreserveLineBreaksAroundBeginEndContents(BeginEndBlockStatement beginEndBlock)
		{
			IBlockDetails blockDetails = GetBlockDetails(beginEndBlock);
			PreserveLineBreaksAroundBlockContents(beginEndBlock, blockDetails);
		}

		private static IBlockDetails GetBlockDetails(BeginEndBlockStatement beginEndBlock)
		{
			// The atomic type is tested first because it passes the BeginEndBlockStatement check
			// as well.
			if (beginEndBlock is BeginEndAtomicBlockStatement)
				return new BeginEndAtomicBlockDetails(beginEndBlock);

			return new BeginEndBlockDetails(beginEndBlock);
		}

		private void AddLineBreaksBetween(TSqlParserToken previousToken, TSqlParserToken token)
		{
			int lineDifference = TSqlTokenHelpers.LineDifference(token, previousToken);

			if (lineDifference > 0)
			{
				m_Rules.AddRuleFor(token).WhichAligns().With(lineDifference);
			}
		}
	}
}
