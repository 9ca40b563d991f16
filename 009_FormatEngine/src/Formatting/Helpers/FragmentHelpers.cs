/*
 * Extension methods that read and rewrite a TSqlFragment's FirstTokenIndex and LastTokenIndex
 * against its ScriptTokenStream, so formatting rules can cover tokens the parser leaves outside a
 * fragment, such as surrounding parentheses, option keywords or equals signs. Most setters find a
 * token by scanning the tokens inside, before or after a span, then turn it into an index with
 * BinaryIndexOf on the stream. Other helpers test containment, wrap token ranges in FakeFragment
 * spans, and gather comparison operator tokens. An index of -1 marks a fragment with no token
 * span.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.RuleCollection;
using Format.Engine.Formatting.RuleProviders.Visitors;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.Helpers
{
	internal static class FragmentHelpers
	{
		/// <summary>
		/// Both indexes must be set before the scanning helpers below give meaningful results.
		/// </summary>
		public static bool HasTokenInformation(this TSqlFragment fragment)
		{
			return fragment.FirstTokenIndex != -1 && fragment.LastTokenIndex != -1;
		}

		/// <summary>
		/// True only for a one-token span. A fragment without token information returns false
		/// instead of comparing its two -1 indexes, which would be equal.
		/// </summary>
		public static bool StartTokenIsEndToken(this TSqlFragment fragment)
		{
			if (fragment.HasTokenInformation() == false)
			{
				return false;
			}

			return fragment.FirstTokenIndex == fragment.LastTokenIndex;
		}

		/// <summary>
		/// Resets the span from the first and last tokens the children visitor reports. If the
		/// first is not already a left parenthesis, the first ( after it is used. If the last is
		/// not a right parenthesis, the first ) found in the tokens before it is used.
		/// </summary>
		public static void PopulateTokenInformationFromContainedParentheses(this TSqlFragment fragment)
		{
			// Sometimes the fragment doesn't include parentheses and we have to add them
			var childrenVisitor = new FragmentChildrenVisitor();
			fragment.Accept(childrenVisitor);

			var firstParenthesis = childrenVisitor.FirstToken;
			var lastParenthesis = childrenVisitor.LastToken;

			if (firstParenthesis.TokenType != TSqlTokenType.LeftParenthesis)
			{
				firstParenthesis = fragment
					.GetTokensAfterToken(firstParenthesis, false)
					.FirstTokenOfType(TSqlTokenType.LeftParenthesis);
			}

			if (lastParenthesis.TokenType != TSqlTokenType.RightParenthesis)
			{
				lastParenthesis = fragment
					.GetTokensBeforeToken(lastParenthesis, false)
					.FirstTokenOfType(TSqlTokenType.RightParenthesis);
			}

			fragment.FirstTokenIndex = fragment.ScriptTokenStream.BinaryIndexOf(firstParenthesis);
			fragment.LastTokenIndex = fragment.ScriptTokenStream.BinaryIndexOf(lastParenthesis);
		}

		/// <summary>
		/// Collapses the span to the single given token, which must be in this fragment's
		/// ScriptTokenStream for BinaryIndexOf to locate it.
		/// </summary>
		public static void PopulateTokenInformationFromToken(this TSqlFragment fragment, TSqlParserToken token)
		{
			var indexOf = fragment.ScriptTokenStream.BinaryIndexOf(token);

			fragment.FirstTokenIndex = indexOf;
			fragment.LastTokenIndex = indexOf;
		}

		/// <summary>
		/// Finds the first token after lastToken in parentFragment that matches one of the
		/// identifiers and makes it this fragment's one-token span. lastToken is advanced to that
		/// token, so successive calls on sibling fragments walk forward through the parent, each
		/// one taking the next keyword.
		/// </summary>
		public static void PopulateTokenInformationFromToken(
			this TSqlFragment fragment,
			TSqlFragment parentFragment,
			ref TSqlParserToken lastToken,
			params string[] identifiers
			)
		{
			var firstToken = parentFragment
				.GetTokensAfterToken(lastToken, false)
				.FirstIdentifierToken(identifiers);

			lastToken = firstToken;
			fragment.PopulateTokenInformationFromTokenRange(new TokenRange(firstToken, lastToken));
		}

		/// <summary>
		/// Same walk as the identifier overload, but tokens are matched by token type.
		/// </summary>
		public static void PopulateTokenInformationFromToken(
			this TSqlFragment fragment,
			TSqlFragment parentFragment,
			ref TSqlParserToken lastToken,
			params TSqlTokenType[] tokenTypes)
		{
			var firstToken = parentFragment
				.GetTokensAfterToken(lastToken, false)
				.FirstTokenOfType(tokenTypes);

			lastToken = firstToken;
			fragment.PopulateTokenInformationFromTokenRange(new TokenRange(firstToken, firstToken));
		}

		/// <summary>
		/// Copies the donor's indexes as they are, including -1. The indexes only mean the same
		/// tokens if both fragments share a ScriptTokenStream.
		/// </summary>
		public static void PopulateTokenInformationFromFragment(this TSqlFragment fragment, TSqlFragment donorFragment)
		{
			fragment.FirstTokenIndex = donorFragment.FirstTokenIndex;
			fragment.LastTokenIndex = donorFragment.LastTokenIndex;
		}

		/// <summary>
		/// Turns a start and end token pair into indexes on this fragment's own stream.
		/// </summary>
		public static void PopulateTokenInformationFromTokenRange(this TSqlFragment fragment, TokenRange tokenRange)
		{
			fragment.FirstTokenIndex = fragment.ScriptTokenStream.BinaryIndexOf(tokenRange.Start);
			fragment.LastTokenIndex = fragment.ScriptTokenStream.BinaryIndexOf(tokenRange.End);
		}

		//sqldev defect 1554
		//The Options clause is contained within the QuerySpecification, preceded by the option token itself.
		//When this is combined with a ForClause, the option token will be consumed
		//by whatever fragment makes use of the Options fragment,
		//due to the SQL Parser setting the QuerySpecification.ForClause as this Options fragment.
		public static void PopulateTokenInformationForOption(
			this TSqlFragment fragment,
			TSqlFragment parentFragment,
			params string[] identifiers)
		{
			// The span runs from the first matching option keyword in the parent to the token
			// GetTokenAtIndex(1) returns from the tokens after that keyword. With the zero-based
			// use seen in ShiftFragmentEndForwardBy, that is the second token following the
			// keyword.
			var firstToken = parentFragment.GetTokens().FirstIdentifierToken(identifiers);
			var lastToken = parentFragment
				.GetTokensAfterToken(firstToken, false).GetTokenAtIndex(1);

			fragment.PopulateTokenInformationFromTokenRange(new TokenRange(firstToken, lastToken));
		}

		//sqldev defect 1554
		//The Options clause is contained within the QuerySpecification, preceded by the option token itself.
		//When this is combined with a ForClause, the option token will be consumed
		//by whatever fragment makes use of the Options fragment,
		//due to the SQL Parser setting the QuerySpecification.ForClause as this Options fragment.
		public static void PopulateTokenInformationForOption(
			this TSqlFragment fragment,
			TSqlFragment parentFragment,
			TSqlParserToken firstToken)
		{
			// Same span rule as the identifier overload, but the caller supplies the keyword token
			// directly.
			var lastToken = parentFragment
				.GetTokensAfterToken(firstToken, false).GetTokenAtIndex(1);

			fragment.PopulateTokenInformationFromTokenRange(new TokenRange(firstToken, lastToken));
		}

		public static void ShiftFragmentStartBackByOne(this TSqlFragment fragment)
		{
			// Extends the span one token at the front. LastTokenIndex is left untouched.
			var firstToken = fragment.GetTokensBeforeFragment().FirstTokenOfAnyType;
			fragment.FirstTokenIndex = fragment.ScriptTokenStream.BinaryIndexOf(firstToken);
		}

		/// <summary>
		/// When the token GetTokenAtIndex(1) returns inside the fragment is not =, this checks
		/// whether = is the token just before the fragment. If it is, the start moves to that = and
		/// then one token further back, so the span also takes in the token before it. Fragments
		/// without token information are left alone here, whereas FixUpOptionFragmentEnd throws for
		/// them.
		/// </summary>
		public static void FixUpOptionFragmentStart(this TSqlFragment fragment)
		{
			if (!fragment.HasTokenInformation())
			{
				return;
			}
			var token = fragment.GetTokens().GetTokenAtIndex(1).IfOfType(TSqlTokenType.EqualsSign);
			if (token == null)
			{
				// Back up in case we're looking at the whitespace
				token = fragment.GetTokensBeforeFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.EqualsSign);
				if (token != null)
				{
					fragment.ShiftFragmentStartToToken(token);
					fragment.ShiftFragmentStartBackByOne();
				}
			}
		}

		/// <summary>
		/// Works like FixUpOptionFragmentStart but on the end. Only when the fragment contains no =
		/// at all and = is the next token after it does the end move to that = and then one token
		/// past it.
		/// </summary>
		public static void FixUpOptionFragmentEnd(this TSqlFragment fragment)
		{
			if (!fragment.HasTokenInformation())
			{
				throw new ArgumentException("Can't fix up option end, there is no token information.");
			}

			TSqlParserToken token = fragment.GetTokens().FirstTokenOfType(TSqlTokenType.EqualsSign);

			if (token == null)
			{
				// Look forward in case we're looking at whitespace

				token = fragment.GetTokensAfterFragment().FirstTokenOfAnyType.IfOfType(TSqlTokenType.EqualsSign);
				if (token != null)
				{
					fragment.ShiftFragmentEndToToken(token);
					fragment.ShiftFragmentEndForwardByOne();
				}
			}
		}

		public static void ShiftFragmentStartToToken(this TSqlFragment fragment, params TSqlTokenType[] tokenTypes)
		{
			// FirstTokenIndex indexes the stream directly here, so it must already be a real
			// index. If the current first token already matches, the start stays where it is.
			if (fragment.ScriptTokenStream[fragment.FirstTokenIndex].IsOfType(tokenTypes))
			{
				return;
			}

			// Otherwise the start moves back to the first matching token found before the
			// fragment.
			var firstToken = fragment.GetTokensBeforeFragment().FirstTokenOfType(tokenTypes);
			fragment.FirstTokenIndex = fragment.ScriptTokenStream.BinaryIndexOf(firstToken);
		}

		public static void ShiftFragmentStartToToken(this TSqlFragment fragment, params string[] identifiers)
		{
			// This is the identifier counterpart of the type-based overload: a start already on a
			// matching keyword is kept.
			if (fragment.ScriptTokenStream[fragment.FirstTokenIndex].IsOfType(identifiers))
			{
				return;
			}

			var firstToken = fragment.GetTokensBeforeFragment().FirstIdentifierToken(identifiers);
			fragment.FirstTokenIndex = fragment.ScriptTokenStream.BinaryIndexOf(firstToken);
		}

		public static void ShiftFragmentStartToToken(this TSqlFragment fragment, TSqlParserToken token)
		{
			fragment.FirstTokenIndex = fragment.ScriptTokenStream.BinaryIndexOf(token);
		}

		/// <summary>
		/// Moves the end to the token before the current last token, dropping one token from the
		/// span.
		/// </summary>
		public static void ShiftFragmentEndBackByOne(this TSqlFragment fragment)
		{
			var lastToken = fragment
				.GetTokensBeforeToken(
					fragment.GetTokensReversed().FirstTokenOfAnyType, false)
				.FirstTokenOfAnyType;
			fragment.LastTokenIndex = fragment.ScriptTokenStream.BinaryIndexOf(lastToken);
		}

		/// <summary>
		/// Counting from the token after the current last token, index tokensToShiftBy - 1 is
		/// taken. A shift of 1 therefore picks index 0, the first following token, and a shift of 3
		/// picks the third.
		/// </summary>
		public static void ShiftFragmentEndForwardBy(this TSqlFragment fragment, int tokensToShiftBy)
		{
			var lastToken = fragment
				.GetTokensAfterToken(
					fragment.GetTokensReversed().FirstTokenOfAnyType, false)
				.GetTokenAtIndex(tokensToShiftBy - 1); // Clunky, but seems to work.
			fragment.LastTokenIndex = fragment.ScriptTokenStream.BinaryIndexOf(lastToken);
		}

		public static void ShiftFragmentEndForwardByOne(this TSqlFragment fragment)
		{
			// Extends the span by the first token found after it.
			var lastToken = fragment.GetTokensAfterFragment().FirstTokenOfAnyType;
			fragment.LastTokenIndex = fragment.ScriptTokenStream.BinaryIndexOf(lastToken);
		}

		public static void ShiftFragmentEndToToken(this TSqlFragment fragment, TSqlParserToken token)
		{
			fragment.LastTokenIndex = fragment.ScriptTokenStream.BinaryIndexOf(token);
		}

		public static void ShiftFragmentEndToToken(this TSqlFragment fragment, params TSqlTokenType[] tokenTypes)
		{
			// An end already on a matching token is kept. Otherwise it moves forward to the first
			// matching token after the fragment.
			if (fragment.ScriptTokenStream[fragment.LastTokenIndex].IsOfType(tokenTypes))
			{
				return;
			}

			var lastToken = fragment.GetTokensAfterFragment().FirstTokenOfType(tokenTypes);
			fragment.LastTokenIndex = fragment.ScriptTokenStream.BinaryIndexOf(lastToken);
		}

		public static void ShiftFragmentEndToToken(this TSqlFragment fragment, params string[] identifiers)
		{
			if (fragment.ScriptTokenStream[fragment.LastTokenIndex].IsOfType(identifiers))
			{
				return;
			}

			var lastToken = fragment.GetTokensAfterFragment().FirstIdentifierToken(identifiers);
			fragment.LastTokenIndex = fragment.ScriptTokenStream.BinaryIndexOf(lastToken);
		}

		/// <summary>
		/// Wraps a token range in a FakeFragment over the given stream, so code that works on
		/// fragments can use a bare range.
		/// </summary>
		public static TSqlFragment AsFakeFragment(this TokenRange tokenRange, IList<TSqlParserToken> scriptTokenStream)
		{
			return new FakeFragment(scriptTokenStream, tokenRange.Start, tokenRange.End);
		}

		/// <summary>
		/// Collects comparison operator tokens in left-to-right order. For example, a = 1 AND b
		/// &gt; 2 yields = then &gt;. The AND/OR tokens of binary expressions are not collected.
		/// </summary>
		public static IEnumerable<TSqlParserToken> GetOperatorTokens(this BooleanExpression fragment)
		{
			var operatorTokens = new List<TSqlParserToken>();
			fragment.GetOperatorTokens(operatorTokens);
			return operatorTokens;
		}

		private static void GetOperatorTokens(this BooleanExpression fragment, IList<TSqlParserToken> operatorTokens)
		{
			// Binary expressions recurse into both sides and parentheses recurse inward. Other
			// expression kinds add nothing.
			var booleanBinaryExpression = fragment as BooleanBinaryExpression;
			if (booleanBinaryExpression != null)
			{
				booleanBinaryExpression.FirstExpression.GetOperatorTokens(operatorTokens);
				booleanBinaryExpression.SecondExpression.GetOperatorTokens(operatorTokens);
			}

			var booleanComparisonExpression = fragment as BooleanComparisonExpression;
			if (booleanComparisonExpression != null)
			{
				// The operator is taken to be the first token after the comparison's left operand.
				var token = booleanComparisonExpression.FirstExpression.GetTokensAfterFragment().FirstTokenOfAnyType;
				operatorTokens.Add(token);
			}

			var booleanParenthesisExpression = fragment as BooleanParenthesisExpression;
			if (booleanParenthesisExpression != null)
			{
				booleanParenthesisExpression.Expression.GetOperatorTokens(operatorTokens);
			}
		}

		//iterator method
		public static IEnumerable<TSqlParserToken> GetAllTokens(this TSqlFragment fragment)
		{
			// This runs lazily, so the bounds are read during enumeration rather than when the
			// method is called. Both ends are inclusive.
			for(var itr = fragment.FirstTokenIndex; itr <= fragment.LastTokenIndex; itr++)
			{
				yield return fragment.ScriptTokenStream[itr];
			}
		}

		/// <summary>
		/// Builds a new span from the first tokenType token before this fragment to this fragment's
		/// last token, leaving the fragment itself unchanged.
		/// </summary>
		public static TSqlFragment AsFakeFragmentWithStart(this TSqlFragment fragment, TSqlTokenType tokenType)
		{
			var start = fragment
				.GetTokensBeforeFragment()
				.FirstTokenOfType(tokenType);

			var end = fragment.GetTokensReversed().FirstTokenOfAnyType;

			return new TokenRange(start, end).AsFakeFragment(fragment.ScriptTokenStream);
		}

		/// <summary>
		/// This is the identifier counterpart, starting at the first matching keyword found before
		/// the fragment.
		/// </summary>
		public static TSqlFragment AsFakeFragmentWithStart(this TSqlFragment fragment, string identifier)
		{
			var start = fragment
				.GetTokensBeforeFragment()
				.FirstIdentifierToken(identifier);

			var end = fragment.GetTokensReversed().FirstTokenOfAnyType;

			return new TokenRange(start, end).AsFakeFragment(fragment.ScriptTokenStream);
		}

		public static TSqlFragment AsFakeFragmentWithStart<TFragmentType>(
			this IList<TFragmentType> fragments,
			TSqlParserToken startToken)
			where TFragmentType : TSqlFragment
		{
			// The span ends at the last token of the whole list. The list must not be empty, since
			// First() supplies the token stream.
			var end = fragments.GetTokensReversed().FirstTokenOfAnyType;

			return new TokenRange(startToken, end).AsFakeFragment(fragments.First().ScriptTokenStream);
		}

		/// <summary>
		/// Containment is by index and inclusive at both ends. For example, a parent at 3..10
		/// contains a child at 5..10 but not one at 2..4. A null parent or child gives false.
		/// </summary>
		public static bool Contains(this TSqlFragment parent, TSqlFragment child)
		{
			if (parent == null || child == null)
			{
				return false;
			}

			return parent.FirstTokenIndex <= child.FirstTokenIndex && child.LastTokenIndex <= parent.LastTokenIndex;
		}

		public static bool IsBlockStatement(this TSqlFragment fragment)
		{
			return fragment is BeginEndBlockStatement || fragment is TryCatchStatement;
		}

		/// <summary>
		/// When the fragment's first and last tokens are ( and ), it is narrowed to run from the
		/// token after ( to the token before ). Otherwise it is left unchanged.
		/// </summary>
		public static void ShiftFragmentToInsideParentheses(this TSqlFragment selectStatement)
		{
			var surroundedByParentheses =
				selectStatement.GetTokens().FirstTokenOfAnyType.IsOfType(TSqlTokenType.LeftParenthesis) &&
				selectStatement.GetTokensReversed().FirstTokenOfAnyType.IsOfType(TSqlTokenType.RightParenthesis);
			if (!surroundedByParentheses)
			{
				return;
			}
			var firstToken =
				selectStatement.GetTokensAfterToken(TSqlTokenType.LeftParenthesis, false).
					FirstTokenOfAnyType;
			var lastToken =
				selectStatement.GetTokensBeforeToken(TSqlTokenType.RightParenthesis, false).
					FirstTokenOfAnyType;
			selectStatement.ShiftFragmentStartToToken(firstToken);
			selectStatement.ShiftFragmentEndToToken(lastToken);
		}
	}
}
