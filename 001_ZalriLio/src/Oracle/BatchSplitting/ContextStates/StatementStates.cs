/*
 * Top-level statement context. BOF keeps the state at None, and a lone semicolon or slash becomes
 * EmptyStatement. Any other token opens Body, which ends without the semicolon and can enter
 * blocks, SET DEFINE, CREATE or GRANT/REVOKE contexts.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.Utils;
using static ZalriLio.Oracle.BatchSplitting.State;
using static ZalriLio.Oracle.Utils.SqlTokenType;

namespace ZalriLio.Oracle.BatchSplitting.ContextStates
{
	class StatementStates : IScriptContextStates
	{

		public string Name => "Statement";

		public bool IsSqlPlusStatement => false;

		static readonly State Body = new("Body");

		/// <summary>
		/// Exposes the private EmptyStatement state for comparison outside the class.
		/// </summary>
		public static State EmptyStatementState => EmptyStatement;

		static readonly State EmptyStatement = new("EmptyStatement");
		static readonly IEnumerable<StateTransition> s_StateTransitions = new[]
		{
			new StateTransition(None, None, BOF),

			new StateTransition(None, EmptyStatement, SEMICOLON),
			new StateTransition(None, EmptyStatement, SLASH),

			new StateTransition(None, Body, (_) => true),

			StateTransition.EndOfStatement(Body, false)
		};

		public IEnumerable<StateTransition> StateTransitions => s_StateTransitions;
		/// <summary>
		/// Each nested context is wrapped with None as the second InnerTransition argument.
		/// </summary>
		public IDictionary<State, IEnumerable<InnerTransition>> PossibleInnerTransitions => new Dictionary<State, IEnumerable<InnerTransition>>
		{
			{Body, new IScriptContextStates[]{new DeclareBeginEndBlockStates(true), new SetDefineStates(),new  CreateStates(), new GrantRevokeStates()}.Select(x => new InnerTransition(x, None))}
		};
	}
}
