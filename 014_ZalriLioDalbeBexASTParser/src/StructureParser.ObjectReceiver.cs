/*
 * Wires the object and column receivers, records up to eight object names while ObjectsOnly is
 * set, builds a node holding the lexer's ANSI-nulls and quoted-identifier settings, and stretches
 * statement spans back to their first token.
 */
using antlr;
using antlr.collections;
using ZalriLio.DalbeBex.ASTParser.Factory;
using ZalriLio.DalbeBex.ASTParser.Syntax;

namespace ZalriLio.DalbeBex.ASTParser
{
	internal partial class StructureParser : antlr.LLkParser, IStructureParser
	{
		public bool ObjectsOnly
		{
			get { return m_ObjectsOnly; }
			set { m_ObjectsOnly = value; }
		}

		public ISqlObjectReceiver ObjectReceiver
		{
			get { return m_ObjectReceiver; }
			set
			{
				m_ObjectReceiver = value;
				// The column receiver is null unless the object receiver also implements
				// ISqlColumnReceiver.
				m_ColumnReceiver = value as ISqlColumnReceiver;
			}
		}

		private void ObjName(string s)
		{
            // Only slots 0 to 7 are written; the parameterless overload advances the count.
            if (m_ObjectsOnly && m_LastObjectCount < 8)
				m_LastObjectName[m_LastObjectCount] = s;
		}

		private void ObjName()
		{
            if (m_ObjectsOnly)
				m_LastObjectCount++;
		}

		private antlr.collections.AST LexerOpts()
		{
			ITokenStreamWithOptions opts = (ITokenStreamWithOptions)inputState.input.getInput();
			antlr.collections.AST a = opts.AnsiNulls ? astFactory.create(StructureParser.LexAnsiNulls) : astFactory.create(StructureParser.LexNoAnsiNulls);
			antlr.collections.AST b = opts.QuotedIdentifiers ? astFactory.create(StructureParser.LexQuotedIdentifiers) : astFactory.create(StructureParser.LexNoQuotedIdentifiers);
			return astFactory.make(astFactory.create(StructureParser.LexerOptions), a, b);
		}

		private antlr.collections.AST FixStatementStart(antlr.collections.AST statement, int firstTokenStart)
		{
			if (statement == null)
				return null;
            ((Element)statement).TreeStart = firstTokenStart;
            // With end 10 and new start 15, the end moves to the lookahead token's start.
            if (((Element)statement).TreeEnd < ((Element)statement).TreeStart)
				((Element)statement).TreeEnd = ((SqlToken)LT(1)).Start;
			return statement;
		}
	}
}
