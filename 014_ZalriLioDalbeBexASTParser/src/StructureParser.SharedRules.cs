using System;
using System.Collections.Generic;

using antlr;
using antlr.collections;
using ZalriLio.DalbeBex.ASTParser.Syntax;

namespace ZalriLio.DalbeBex.ASTParser
{
	using ASTArray = antlr.collections.impl.ASTArray;
	using BitSet = antlr.collections.impl.BitSet;

	/// <summary>
	/// The grammar rules the other fragments of this parser call but do not hold, and the lookahead
	/// sets 224 to 297 that the static constructor builds. Each rule follows the generated ones next
	/// to it: LA/LT lookahead, match, trees built through astFactory only outside guessing, and the
	/// result left in returnAST.
	/// </summary>
	internal partial class StructureParser
	{
		// Token names some fragments of this class were written against; each is the token of this
		// grammar that stands for the same word.
		private const int NULL_KEYWORD = NULL;
		private const int STRING_LITERAL = ASCIIStringLiteral;
		private const int UNICODE_STRING_LITERAL = UnicodeStringLiteral;
		private const int NTEXT = UnicodeStringLiteral;
		private const int VARCHAR_LITERAL = ASCIIStringLiteral;
		private const int VARCHAR_MAX_LITERAL = UnicodeStringLiteral;
		private const int BINARY_LITERAL = HexLiteral;
		private const int ConstantBinary = HexLiteral;
		private const int Monetary = Money;
		private const int MinusSign = MINUS;
		private const int TRY_CONVERT = TRYCONVERT;
		private const int Decimal = Real;
		private const int IGNORE_KEYWORD = IGNORE;
		private const int BaseStatement = Generic;
		private const int PropertyListPair = Options;
		private const int AlterTableOrIndexRebuildWithOptions = Options;

		// Words this grammar's lexer reads as plain identifiers (or as two tokens, like "+" "="),
		// so no token carries these types: the cases that name them are never taken.
		private const int PLACEHOLDER = -10;
		private const int COMMITTED = -11;
		private const int REPEATABLE = -12;
		private const int PLUS_EQUALS = -13;
		private const int MINUS_EQUALS = -14;
		private const int STAR_EQUALS = -15;
		private const int FORWARD_SLASH_EQUALS = -16;
		private const int MODULO_EQUALS = -17;
		private const int BITWISE_AND_EQUALS = -18;
		private const int BITWISE_XOR_EQUALS = -19;
		private const int BITWISE_OR_EQUALS = -20;
		private const int CAST_FUNC = -21;

		private void AddError(RecognitionException e)
		{
			AddError(e, null);
		}

		private AST NodeByCombiningTokens(int nodeType, ASTArray tokenNodes)
		{
			var nodes = new AST[tokenNodes.size];
			Array.Copy(tokenNodes.array, nodes, tokenNodes.size);
			return NodeByCombiningTokens(nodeType, nodes);
		}

		#region helpers shared by the rules below

		/// <summary>Points the pair at the new root the way every generated rule does.</summary>
		private static void SetRoot(ref ASTPair currentAST, AST root)
		{
			currentAST.root = root;
			if (root != null && root.getFirstChild() != null)
				currentAST.child = root.getFirstChild();
			else
				currentAST.child = root;
			currentAST.advanceChildToEnd();
		}

		/// <summary>Matches one token of the given type and returns its node.</summary>
		private AST MatchNode(int type)
		{
			AST node = astFactory.create(LT(1));
			match(type);
			return node;
		}

		/// <summary>Matches the next token whatever its type and returns its node.</summary>
		private AST ConsumeNode()
		{
			AST node = astFactory.create(LT(1));
			consume();
			return node;
		}

		/// <summary>Runs a sub-rule and returns its tree (null while guessing).</summary>
		private AST Sub(Action rule)
		{
			rule();
			return 0 == inputState.guessing ? returnAST : null;
		}

		/// <summary>A sibling list without a root, as make builds it for a null first entry.</summary>
		private AST Siblings(params AST[] nodes)
		{
			var all = new AST[nodes.Length + 1];
			Array.Copy(nodes, 0, all, 1, nodes.Length);
			return astFactory.make(all);
		}

		/// <summary>A node of the given imaginary type over the given children.</summary>
		private AST Node(int type, string text, params AST[] children)
		{
			var all = new AST[children.Length + 1];
			all[0] = astFactory.create(type, text);
			Array.Copy(children, 0, all, 1, children.Length);
			return astFactory.make(all);
		}

		private static readonly int[] statementStarts =
		{
			SELECT, INSERT, UPDATE, DELETE, MERGE, CREATE, ALTER, DROP, DECLARE, SET, EXEC, EXECUTE,
			IF, ELSE, WHILE, BEGIN, END, RETURN, PRINT, GRANT, DENY, REVOKE, USE, TRUNCATE, RAISERROR,
			THROW, COMMIT, ROLLBACK, SAVE, WAITFOR, OPEN, CLOSE, FETCH, DEALLOCATE, BREAK, CONTINUE,
			GOTO, BACKUP, RESTORE, DBCC, KILL, CHECKPOINT, RECONFIGURE, SEND, RECEIVE, GO, SEMICOLON
		};

		/// <summary>
		/// Reads the rest of a clause whose words the tools do not look into: tokens up to the end
		/// of the statement (a ";", GO, end of input, a ")" that closes an outer bracket, or, when
		/// stopAtStatement is set, a word that starts a new statement outside brackets, but for the
		/// words in goOnAt, which the clause itself may hold, as DROP and SET in ALTER). Bracketed
		/// runs are read whole. The tokens become the children of one node of the given type, or
		/// null when there were none.
		/// </summary>
		private AST TokenRun(int type, bool stopAtStatement, params int[] goOnAt)
		{
			ASTPair run = new ASTPair();
			int depth = 0;
			while (LA(1) != EOF)
			{
				int t = LA(1);
				if (depth == 0)
				{
					if (t == SEMICOLON || t == GO || t == RPAREN) break;
					if (stopAtStatement && Array.IndexOf(statementStarts, t) >= 0 && Array.IndexOf(goOnAt, t) < 0) break;
				}
				if (t == LPAREN) depth++;
				else if (t == RPAREN) depth--;
				AST node = ConsumeNode();
				if (0 == inputState.guessing) astFactory.addASTChild(ref run, node);
			}
			if (0 != inputState.guessing || run.root == null) return null;
			return astFactory.make(astFactory.create(type, "Generic"), run.root);
		}

		/// <summary>
		/// The form shared by the CREATE and ALTER rules below whose statements carry no parts the
		/// tools read: the leading keywords (count of them) and the object name make the head,
		/// which the caller combines with CREATE or ALTER into the statement node, and the rest of
		/// the statement is its tail.
		/// </summary>
		private void CreateOrAlterOther(int headType, int keywords)
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			var head = new List<AST>();
			for (int i = 0; i < keywords; i++) head.Add(ConsumeNode());
			AST name = null;
			if (tokenSet_2_.member(LA(1)) || LA(1) == DOT)
				name = Sub(objectName);
			AST tail = TokenRun(Generic, true, DROP, SET, ALTER);
			if (0 == inputState.guessing)
			{
				AST result = Siblings(astFactory.make(astFactory.create(Generic), NodeByCombiningTokens(headType, head.ToArray())), name, tail);
				SetRoot(ref currentAST, result);
				returnAST = currentAST.root;
			}
		}

		/// <summary>
		/// ALTER FULLTEXT INDEX ON table ...: after the head, the table under its own node, the
		/// alteration and an options node, as AlterFulltextIndex reads them. ADD (column [TYPE COLUMN
		/// c] [LANGUAGE l], ...) becomes a columns node over one FulltextColumn a column; any other
		/// alteration stays the run of its words.
		/// </summary>
		public void alterFulltextIndexStatement()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST head = NodeByCombiningTokens(AlterFulltextIndexStatement, ConsumeNode(), ConsumeNode());
			AST name = Sub(objectName);
			AST alteration = TokenRun(Generic, true, DROP, SET, ALTER);
			if (0 == inputState.guessing)
			{
				IList<Element> words = alteration == null ? new List<Element>() : ((Element) alteration).GetChildren();
				if (words.Count > 0 && Syntax.Statements.CreateOrAlter.StatementWords.Is(words[0], "ADD"))
				{
					Element columns = (Element) astFactory.create(FulltextIndexColumns, "ADD");
					foreach (IList<Element> item in Syntax.Statements.CreateOrAlter.StatementWords.Split(Syntax.Statements.CreateOrAlter.StatementWords.BracketedAt(words, 1)))
					{
						AST column = astFactory.create(FulltextIndexColumn, "FulltextColumn");
						foreach (Element word in item) column.addChild(Syntax.Statements.CreateOrAlter.StatementWords.Copy(word));
						columns.addChild(column);
					}
					columns.TreeStart = ((Element) alteration).TreeStart;
					columns.TreeEnd = ((Element) alteration).TreeEnd;
					alteration = columns;
				}
				AST result = Siblings(astFactory.make(astFactory.create(Generic), head), Node(FulltextIndexTable, "ON", name), alteration, Node(Options, "Options"));
				SetRoot(ref currentAST, result);
				returnAST = currentAST.root;
			}
		}

		/// <summary>A permission statement (GRANT, DENY, REVOKE): the keyword heads the tokens up to
		/// the end of the statement; the permission words inside are not statement starts.</summary>
		private void PermissionStatement(int keyword, int type)
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST key = MatchNode(keyword);
			// The five parts GrantOrRevoke reads: permissions, ON securable ("class :: name" kept as
			// class . name), TO/FROM grantees, options, AS grantor.
			grantPermissionList();
			AST permissions = returnAST;
			ASTPair securable = new ASTPair();
			if (LA(1) == ON)
			{
				match(ON);
				if (LA(2) == COLCOL)
				{
					astFactory.addASTChild(ref securable, ConsumeNode());
					astFactory.addASTChild(ref securable, NodeByCombiningTokens(PERIOD, MatchNode(COLCOL)));
				}
				objectName();
				astFactory.addASTChild(ref securable, returnAST);
			}
			if (LA(1) == TO || LA(1) == FROM) consume();
			grantIdentifierList();
			AST grantees = returnAST;
			ASTPair options = new ASTPair();
			AST grantor = null;
			while (LA(1) == WITH || LA(1) == CASCADE || LA(1) == AS)
			{
				if (LA(1) == AS)
				{
					match(AS);
					identifier();
					grantor = NodeByCombiningTokens(Identifier, returnAST);
				}
				else if (LA(1) == WITH)
					astFactory.addASTChild(ref options, NodeByCombiningTokens(WithGrantOption, true, MatchNode(WITH), MatchNode(GRANT), MatchNode(OPTION)));
				else
					astFactory.addASTChild(ref options, ConsumeNode());
			}
			if (0 == inputState.guessing)
			{
				SetRoot(ref currentAST, astFactory.make(NodeByCombiningTokens(type, key),
					astFactory.make(astFactory.create(GrantPermissions, "GrantPermissions"), astFactory.make(astFactory.create(PermissionList, "PermissionList"), permissions)),
					astFactory.make(astFactory.create(GrantOnWhat, "GrantOnWhat"), securable.root),
					astFactory.make(astFactory.create(GrantTo, "GrantTo"), grantees),
					astFactory.make(astFactory.create(Options, "Options"), options.root),
					astFactory.make(astFactory.create(GrantAs, "GrantAs"), grantor)));
				returnAST = currentAST.root;
			}
		}

		#endregion

		#region literals and names

		public void stringLiteral()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST stringLiteral_AST = null;
			switch (LA(1))
			{
				case ASCIIStringLiteral:
				case UnicodeStringLiteral:
				{
					AST tmp_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp_AST);
					consume();
					stringLiteral_AST = currentAST.root;
					break;
				}
				default:
					throw new NoViableAltException(LT(1), getFilename());
			}
			returnAST = stringLiteral_AST;
		}

		public void integerOrNegative()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST minus_AST = null;
			if (LA(1) == MINUS) minus_AST = MatchNode(MINUS);
			AST integer_AST = MatchNode(Integer);
			if (0 == inputState.guessing)
			{
				SetRoot(ref currentAST, minus_AST == null ? integer_AST : NodeByCombiningTokens(Integer, false, minus_AST, integer_AST));
			}
			returnAST = currentAST.root;
		}

		public void integerOrReal()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			switch (LA(1))
			{
				case Integer:
				case Real:
				{
					AST tmp_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp_AST);
					consume();
					break;
				}
				default:
					throw new NoViableAltException(LT(1), getFilename());
			}
			returnAST = currentAST.root;
		}

		/// <summary>A column name: up to four dotted parts (omitted parts kept as dots) under a
		/// ColumnName node, as noStoreColumnName builds its NoStoreColumnName node.</summary>
		public void columnName()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST columnName_AST = null;
			if (LA(1) == OPENDATASOURCE)
			{
				openDataSourceColumn();
				if (0 == inputState.guessing) astFactory.addASTChild(ref currentAST, returnAST);
				returnAST = currentAST.root;
				return;
			}
			while (LA(1) == DOT)
			{
				AST dot_AST = MatchNode(DOT);
				if (0 == inputState.guessing) astFactory.addASTChild(ref currentAST, dot_AST);
			}
			identifier();
			if (0 == inputState.guessing) astFactory.addASTChild(ref currentAST, returnAST);
			while (LA(1) == DOT && (tokenSet_2_.member(LA(2)) || LA(2) == DOT))
			{
				AST dot_AST = MatchNode(DOT);
				if (0 == inputState.guessing) astFactory.addASTChild(ref currentAST, dot_AST);
				while (LA(1) == DOT)
				{
					AST dot2_AST = MatchNode(DOT);
					if (0 == inputState.guessing) astFactory.addASTChild(ref currentAST, dot2_AST);
				}
				identifier();
				if (0 == inputState.guessing) astFactory.addASTChild(ref currentAST, returnAST);
			}
			if (0 == inputState.guessing)
			{
				columnName_AST = currentAST.root;
				columnName_AST = astFactory.make((new ASTArray(2)).add(astFactory.create(ColumnName, "ColumnName")).add(columnName_AST));
				SetRoot(ref currentAST, columnName_AST);
			}
			returnAST = currentAST.root;
		}

		/// <summary>OPENDATASOURCE(provider, init).server.schema.object.column as a column reference.</summary>
		public void openDataSourceColumn()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST source_AST = Sub(openDataSourceUnknown);
			if (0 == inputState.guessing) astFactory.addASTChild(ref currentAST, source_AST);
			while (LA(1) == DOT)
			{
				AST dot_AST = MatchNode(DOT);
				if (0 == inputState.guessing) astFactory.addASTChild(ref currentAST, dot_AST);
				if (tokenSet_2_.member(LA(1)))
				{
					identifier();
					if (0 == inputState.guessing) astFactory.addASTChild(ref currentAST, returnAST);
				}
			}
			if (0 == inputState.guessing)
				SetRoot(ref currentAST, astFactory.make(astFactory.create(ColumnName, "ColumnName"), currentAST.root));
			returnAST = currentAST.root;
		}

		/// <summary>OPENDATASOURCE ( provider , init-string ) under an OpenDataSourceParameters node.</summary>
		public void openDataSourceUnknown()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST ods_AST = MatchNode(OPENDATASOURCE);
			AST lp_AST = MatchNode(LPAREN);
			AST provider_AST = Sub(stringLiteral);
			match(COMMA);
			AST init_AST = Sub(stringLiteral);
			AST rp_AST = MatchNode(RPAREN);
			if (0 == inputState.guessing)
			{
				SetRoot(ref currentAST, astFactory.make(NodeByCombiningTokens(OpenDataSourceParameters, ods_AST, lp_AST, rp_AST),
					astFactory.make(astFactory.create(ProviderName, "ProviderName"), provider_AST),
					astFactory.make(astFactory.create(InitString, "InitString"), init_AST)));
			}
			returnAST = currentAST.root;
		}

		/// <summary>
		/// A column reference or a function call: dotted name parts (an omitted part kept as its
		/// dot) followed by "(" make a call through normalFunction; otherwise the parts become a
		/// Column node over a ColumnName node, whose last part the resolvers read as the column.
		/// </summary>
		public void columnNameOrNormalFunction()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			int i = 1;
			while (tokenSet_2_.member(LA(i)) || LA(i) == DOT) i++;
			if (LA(i) == LPAREN && i > 1)
			{
				normalFunction();
				if (0 == inputState.guessing) astFactory.addASTChild(ref currentAST, returnAST);
				returnAST = currentAST.root;
				return;
			}
			ASTPair name = new ASTPair();
			while (LA(1) == DOT)
			{
				AST dot_AST = MatchNode(DOT);
				if (0 == inputState.guessing) astFactory.addASTChild(ref name, dot_AST);
			}
			identifier();
			if (0 == inputState.guessing) astFactory.addASTChild(ref name, returnAST);
			while (LA(1) == DOT && (tokenSet_2_.member(LA(2)) || LA(2) == DOT))
			{
				AST dot_AST = MatchNode(DOT);
				if (0 == inputState.guessing) astFactory.addASTChild(ref name, dot_AST);
				while (LA(1) == DOT)
				{
					AST dot2_AST = MatchNode(DOT);
					if (0 == inputState.guessing) astFactory.addASTChild(ref name, dot2_AST);
				}
				identifier();
				if (0 == inputState.guessing) astFactory.addASTChild(ref name, returnAST);
			}
			if (0 == inputState.guessing)
				SetRoot(ref currentAST, astFactory.make(astFactory.create(Column, "Column"),
					astFactory.make(astFactory.create(ColumnName, "ColumnName"), name.root)));
			returnAST = currentAST.root;
		}

		/// <summary>An object name given without brackets: identifiers joined by dots.</summary>
		public void normalName()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			identifier();
			if (0 == inputState.guessing) astFactory.addASTChild(ref currentAST, returnAST);
			while (LA(1) == DOT && tokenSet_2_.member(LA(2)))
			{
				AST dot_AST = MatchNode(DOT);
				if (0 == inputState.guessing) astFactory.addASTChild(ref currentAST, dot_AST);
				identifier();
				if (0 == inputState.guessing) astFactory.addASTChild(ref currentAST, returnAST);
			}
			if (0 == inputState.guessing)
				SetRoot(ref currentAST, astFactory.make(astFactory.create(ObjectName, "ObjectName"), currentAST.root));
			returnAST = currentAST.root;
		}

		/// <summary>A keyword used as a function without brackets (CURRENT_TIMESTAMP, CURRENT_USER,
		/// SESSION_USER, SYSTEM_USER, USER), or one called with brackets.</summary>
		public void keywordFunction()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST name_AST = ConsumeNode();
			AST params_AST = null;
			if (LA(1) == LPAREN)
			{
				match(LPAREN);
				if (LA(1) != RPAREN) params_AST = Sub(expressionList);
				match(RPAREN);
			}
			if (0 == inputState.guessing)
			{
				SetRoot(ref currentAST, astFactory.make(astFactory.create(Function, "Function"),
					astFactory.make(astFactory.create(FunctionName, "FunctionName"), name_AST),
					astFactory.make(astFactory.create(Parameters, "Parameters"), params_AST)));
			}
			returnAST = currentAST.root;
		}

		/// <summary>A comma-separated list of object names.</summary>
		public void objectList()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			objectName();
			if (0 == inputState.guessing) astFactory.addASTChild(ref currentAST, returnAST);
			while (LA(1) == COMMA)
			{
				match(COMMA);
				objectName();
				if (0 == inputState.guessing) astFactory.addASTChild(ref currentAST, returnAST);
			}
			returnAST = currentAST.root;
		}

		/// <summary>The bracketed argument list of a function call: the Parameters node that
		/// functionParameterList builds (empty brackets give an empty Parameters node).</summary>
		public void functionParameters()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST lp_AST = MatchNode(LPAREN);
			AST list_AST = null;
			if (LA(1) != RPAREN)
				list_AST = Sub(functionParameterList);
			AST rp_AST = MatchNode(RPAREN);
			if (0 == inputState.guessing)
				SetRoot(ref currentAST, list_AST ?? astFactory.create(Parameters, "Parameters"));
			returnAST = currentAST.root;
		}

		/// <summary>A column in an index or key list, with its optional ASC or DESC.</summary>
		public void orderedColumn()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST column_AST = Sub(columnName);
			AST dir_AST = null;
			if (LA(1) == ASC || LA(1) == DESC) dir_AST = ConsumeNode();
			if (0 == inputState.guessing)
				SetRoot(ref currentAST, astFactory.make(astFactory.create(OrderedColumn, "OrderedColumn"), column_AST, dir_AST));
			returnAST = currentAST.root;
		}

		/// <summary>A comma-separated column list whose names are not reported as references: the
		/// OrderedColumn nodes as siblings, as orderedColumnList leaves them (the callers wrap them).</summary>
		public void noStoreOrderedColumnList()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			do
			{
				if (currentAST.root != null || LA(1) == COMMA) match(COMMA);
				AST column_AST = Sub(noStoreColumnName);
				AST dir_AST = null;
				if (LA(1) == ASC || LA(1) == DESC) dir_AST = ConsumeNode();
				if (0 == inputState.guessing)
					astFactory.addASTChild(ref currentAST, astFactory.make(astFactory.create(OrderedColumn, "OrderedColumn"), column_AST, dir_AST));
			}
			while (LA(1) == COMMA);
			returnAST = currentAST.root;
		}

		#endregion

		#region SELECT

		/// <summary>
		/// One query specification: SELECT [ALL|DISTINCT] [TOP ...] list [INTO t] [FROM ...]
		/// [WHERE ...] [GROUP BY ...] [HAVING ...] [WINDOW ...]. The SELECT, ALL or DISTINCT token is
		/// the root; the parts follow in a fixed order, each present even when empty, as the Select
		/// node reads them.
		/// </summary>
		public void simpleSelectExpression()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST select_AST = MatchNode(SELECT);
			AST quantifier_AST = null;
			if (LA(1) == ALL || LA(1) == DISTINCT) quantifier_AST = ConsumeNode();

			AST top_AST = null;
			if (LA(1) == TOP)
			{
				AST topTok = MatchNode(TOP);
				AST count_AST;
				if (LA(1) == LPAREN)
				{
					match(LPAREN);
					count_AST = Sub(expression);
					match(RPAREN);
				}
				else
				{
					count_AST = Sub(constant);
				}
				AST percent_AST = null, ties_AST = null;
				if (LA(1) == PERCENT) percent_AST = MatchNode(PERCENT);
				if (LA(1) == WITH && LA(2) != LPAREN && LT(2).getText() != null && LT(2).getText().Equals("ties", StringComparison.OrdinalIgnoreCase))
				{
					AST w = MatchNode(WITH);
					AST t = ConsumeNode();
					ties_AST = NodeByCombiningTokens(TopWith, w, t);
				}
				top_AST = Siblings(count_AST, percent_AST, ties_AST);
			}

			AST list_AST = Sub(selectList);

			AST into_AST = null;
			if (LA(1) == INTO)
			{
				match(INTO);
				into_AST = Sub(objectName);
			}

			AST from_AST = null;
			if (LA(1) == FROM) from_AST = Sub(fromPart);

			AST where_AST = null;
			if (LA(1) == WHERE)
			{
				match(WHERE);
				where_AST = Sub(searchCondition);
			}

			AST group_AST = null;
			if (LA(1) == GROUP)
			{
				AST g = MatchNode(GROUP);
				AST b = MatchNode(BY);
				AST all_AST = null;
				if (LA(1) == ALL) all_AST = MatchNode(ALL);
				AST exprs_AST = Sub(groupByExpressionList);
				AST with_AST = null;
				if (LA(1) == WITH && (LA(2) != LPAREN))
				{
					AST w = MatchNode(WITH);
					AST k = ConsumeNode();
					with_AST = Siblings(w, k);
				}
				if (0 == inputState.guessing)
					group_AST = Siblings(
						astFactory.make(NodeByCombiningTokens(GroupBy, g, b), exprs_AST),
						astFactory.make(astFactory.create(Options, "Options"), all_AST),
						astFactory.make(astFactory.create(GroupByWith, "GroupByWith"), with_AST));
			}

			AST having_AST = null;
			if (LA(1) == HAVING)
			{
				match(HAVING);
				having_AST = Sub(searchCondition);
			}

			AST window_AST = null;
			if (LA(1) == WINDOW)
			{
				match(WINDOW);
				window_AST = Sub(windowDefinitionList);
			}

			if (0 == inputState.guessing)
			{
				if (m_ObjectsOnly)
				{
					SetRoot(ref currentAST, Siblings(top_AST, list_AST, into_AST, from_AST, where_AST, group_AST, having_AST, window_AST));
					returnAST = currentAST.root;
					return;
				}
				AST root = quantifier_AST != null ? NodeByCombiningTokens(quantifier_AST.Type, select_AST, quantifier_AST) : select_AST;
				AST result = astFactory.make(root,
					astFactory.make(astFactory.create(TopPart, "TopPart"), top_AST),
					astFactory.make(astFactory.create(ListPart, "ListPart"), list_AST),
					astFactory.make(astFactory.create(IntoPart, "IntoPart"), into_AST),
					from_AST ?? astFactory.create(FromPart, "FromPart"),
					astFactory.make(astFactory.create(WherePart, "WherePart"), where_AST),
					astFactory.make(astFactory.create(GroupPart, "GroupPart"), group_AST),
					astFactory.make(astFactory.create(HavingPart, "HavingPart"), having_AST),
					astFactory.make(astFactory.create(WindowPart, "WindowPart"), window_AST));
				SetRoot(ref currentAST, result);
			}
			returnAST = currentAST.root;
		}

		/// <summary>A query in brackets, as TOP ( ... ) and IN ( ... ) take it: a select expression
		/// with its tail, or a plain expression.</summary>
		public void subqueryExpression()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			if (LA(1) == SELECT || LA(1) == WITH || (LA(1) == LPAREN && (LA(2) == SELECT || LA(2) == LPAREN)))
			{
				AST query_AST = Sub(selectExpression);
				AST tail_AST = Sub(selectTail);
				if (0 == inputState.guessing)
					SetRoot(ref currentAST, astFactory.make(astFactory.create(Subquery, "Subquery"), query_AST, tail_AST));
			}
			else
			{
				AST expr_AST = Sub(expression);
				if (0 == inputState.guessing) SetRoot(ref currentAST, expr_AST);
			}
			returnAST = currentAST.root;
		}

		/// <summary>One entry of a select list: *, t.*, @v = expr, alias = expr, or expr [AS] alias;
		/// assignments are Assignment nodes, the rest AliasExpression nodes.</summary>
		public void selectCol()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			if (LA(1) == STAR)
			{
				AST star_AST = Sub(starThatIsEverything);
				if (0 == inputState.guessing)
					SetRoot(ref currentAST, astFactory.make(astFactory.create(AliasExpression, "AliasExpression"), star_AST));
				returnAST = currentAST.root;
				return;
			}
			bool dotStarablePredicted = false;
			if (tokenSet_2_.member(LA(1)) && LA(2) == DOT)
			{
				int _m = mark();
				dotStarablePredicted = true;
				inputState.guessing++;
				try
				{
					dotStarable();
				}
				catch (RecognitionException)
				{
					dotStarablePredicted = false;
				}
				rewind(_m);
				inputState.guessing--;
			}
			if (dotStarablePredicted)
			{
				AST star_AST = Sub(dotStarable);
				if (0 == inputState.guessing)
					SetRoot(ref currentAST, astFactory.make(astFactory.create(AliasExpression, "AliasExpression"), star_AST));
				returnAST = currentAST.root;
				return;
			}
			if (LA(1) == Variable && LA(2) == EQUALS)
			{
				AST var_AST = MatchNode(Variable);
				AST eq_AST = MatchNode(EQUALS);
				AST value_AST = Sub(expression);
				if (0 == inputState.guessing)
					SetRoot(ref currentAST, astFactory.make(NodeByCombiningTokens(Assignment, var_AST, eq_AST), var_AST, value_AST));
				returnAST = currentAST.root;
				return;
			}
			if (LA(1) == Variable && LA(2) != EQUALS && LA(3) == EQUALS && tokenSet_291_.member(LA(2)))
			{
				AST var_AST = MatchNode(Variable);
				AST op_AST = ConsumeNode();
				AST eq_AST = MatchNode(EQUALS);
				AST value_AST = Sub(expression);
				if (0 == inputState.guessing)
					SetRoot(ref currentAST, astFactory.make(NodeByCombiningTokens(CompoundAssignment, op_AST, eq_AST), var_AST, value_AST));
				returnAST = currentAST.root;
				return;
			}
			if ((tokenSet_2_.member(LA(1)) || LA(1) == ASCIIStringLiteral) && LA(2) == EQUALS)
			{
				AST alias_AST = LA(1) == ASCIIStringLiteral ? MatchNode(ASCIIStringLiteral) : Sub(identifier);
				AST eq_AST = MatchNode(EQUALS);
				AST value_AST = Sub(expression);
				if (0 == inputState.guessing)
					SetRoot(ref currentAST, astFactory.make(NodeByCombiningTokens(AliasExpression, eq_AST), value_AST, alias_AST));
				returnAST = currentAST.root;
				return;
			}
			AST expr_AST = Sub(expression);
			AST as_AST = null;
			AST name_AST = null;
			if (LA(1) == AS)
			{
				as_AST = MatchNode(AS);
				name_AST = Sub(aliasPhrase);
			}
			else if (tokenSet_2_.member(LA(1)) && !tokenSet_231_.member(LA(1)) || LA(1) == ASCIIStringLiteral || LA(1) == UnicodeStringLiteral)
			{
				name_AST = Sub(aliasPhrase);
			}
			if (0 == inputState.guessing)
			{
				// Every entry of the list is an AliasExpression over the value and, when given,
				// its alias, as ListPart reads its children.
				SetRoot(ref currentAST, astFactory.make(as_AST != null ? NodeByCombiningTokens(AliasExpression, as_AST) : astFactory.create(AliasExpression, "AliasExpression"), expr_AST, name_AST));
			}
			returnAST = currentAST.root;
		}

		/// <summary>The * that stands for every column.</summary>
		public void starThatIsEverything()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST star_AST = MatchNode(STAR);
			if (0 == inputState.guessing)
				SetRoot(ref currentAST, NodeByCombiningTokens(Everything, star_AST));
			returnAST = currentAST.root;
		}

		/// <summary>name[.name...].* : every column of one table, the name under an Everything node.</summary>
		public void dotStarable()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			ASTPair name = new ASTPair();
			AST first_AST = Sub(identifier);
			if (0 == inputState.guessing) astFactory.addASTChild(ref name, first_AST);
			AST dot_AST = MatchNode(DOT);
			while (LA(1) != STAR)
			{
				if (0 == inputState.guessing) astFactory.addASTChild(ref name, dot_AST);
				AST part_AST = Sub(identifier);
				if (0 == inputState.guessing) astFactory.addASTChild(ref name, part_AST);
				dot_AST = MatchNode(DOT);
			}
			AST star_AST = MatchNode(STAR);
			if (0 == inputState.guessing)
				SetRoot(ref currentAST, astFactory.make(NodeByCombiningTokens(Everything, star_AST),
					astFactory.make(astFactory.create(ObjectName, "ObjectName"), name.root)));
			returnAST = currentAST.root;
		}

		/// <summary>An alias: an identifier or a string, after an optional AS (which leaves no node).</summary>
		public void aliasPhrase()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			if (LA(1) == AS) match(AS);
			if (LA(1) == ASCIIStringLiteral || LA(1) == UnicodeStringLiteral)
				stringLiteral();
			else
				identifier();
			if (0 == inputState.guessing) astFactory.addASTChild(ref currentAST, returnAST);
			returnAST = currentAST.root;
		}

		/// <summary>FROM followed by table sources separated by commas, each with its joins; the
		/// FromPart node holds one table source per comma.</summary>
		public void fromPart()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST from_AST = MatchNode(FROM);
			tableSource();
			if (0 == inputState.guessing) astFactory.addASTChild(ref currentAST, returnAST);
			while (LA(1) == COMMA)
			{
				match(COMMA);
				tableSource();
				if (0 == inputState.guessing) astFactory.addASTChild(ref currentAST, returnAST);
			}
			if (0 == inputState.guessing)
				SetRoot(ref currentAST, astFactory.make(NodeByCombiningTokens(FromPart, from_AST), currentAST.root));
			returnAST = currentAST.root;
		}

		/// <summary>
		/// A table with the joins that follow it: each join from fromJoin (its type node, the
		/// joined table and the ON condition) takes the tree so far as its left table.
		/// </summary>
		public void tableSource()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST tableSource_AST = Sub(fromTable);
			while (tokenSet_227_.member(LA(1)) && LA(1) != COMMA)
			{
				if ((LA(1) == LEFT || LA(1) == RIGHT) && LA(2) == LPAREN) break;
				AST join_AST = Sub(fromJoin);
				if (0 == inputState.guessing && !m_ObjectsOnly && join_AST != null)
				{
					AST type_AST = join_AST.getFirstChild();
					AST rest_AST = join_AST.getNextSibling();
					if (type_AST == null)
					{
						type_AST = join_AST;
					}
					type_AST.setFirstChild(null);
					tableSource_AST = astFactory.make(type_AST, tableSource_AST, rest_AST);
				}
			}
			if (0 == inputState.guessing) SetRoot(ref currentAST, tableSource_AST);
			returnAST = currentAST.root;
		}

		/// <summary>
		/// One table reference: a named table or view (with alias, hints and sampling), a table
		/// variable, a rowset or XML/JSON function, or a bracketed subquery or join. A named table
		/// becomes TableObject over (AliasTable over name and alias), Sampling and TableHints.
		/// </summary>
		public void fromTable()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST fromTable_AST = null;
			switch (LA(1))
			{
				case LPAREN when LA(2) != SELECT && LA(2) != WITH && LA(2) != LPAREN && LA(2) != VALUES:
				{
					// A bracketed table source (joins in brackets): fromTableSubquery reads up to
					// the closing bracket.
					match(LPAREN);
					fromTable_AST = Sub(fromTableSubquery);
					match(RPAREN);
					break;
				}
				case OPENQUERY:
				case OPENROWSET:
					fromTable_AST = Sub(rowsetFunction);
					break;
				case OPENXML:
					fromTable_AST = Sub(openXMLStatement);
					break;
				case OPENJSON:
					fromTable_AST = Sub(openJSONStatement);
					break;
				case CONTAINSTABLE:
				case FREETEXTTABLE:
					fromTable_AST = Sub(containsOrFreeText);
					break;
				case SEMANTICKEYPHRASETABLE:
				case SEMANTICSIMILARITYTABLE:
				case SEMANTICSIMILARITYDETAILSTABLE:
					fromTable_AST = Sub(semanticSearchFunction);
					break;
				default:
				{
					int type = TableObject;
					AST name_AST;
					if (LA(1) == LPAREN)
					{
						// A derived table: ( query ) as a SelectStatement node over the query and its
						// tail, the shape selectStatement gives, aliased like a table.
						type = TableSubquery;
						AST lp_AST = MatchNode(LPAREN);
						AST query_AST = Sub(selectExpression);
						AST tail_AST = Sub(selectTail);
						AST rp_AST = MatchNode(RPAREN);
						name_AST = astFactory.make(NodeByCombiningTokens(SelectStatement, lp_AST, rp_AST), query_AST, tail_AST);
					}
					else if (LA(1) == Variable)
					{
						type = TableVariable;
						name_AST = MatchNode(Variable);
					}
					else if (LA(1) == OPENDATASOURCE)
					{
						name_AST = Sub(openDataSourceObject);
					}
					else
					{
						name_AST = Sub(objectName);
						if (LA(1) == LPAREN) type = TableFunction;
					}
					AST parts_AST = null;
					if (LA(1) == LPAREN || LA(1) == WITH || LA(1) == TABLESAMPLE || LA(1) == AS
						|| (tokenSet_182_.member(LA(1)) && !tokenSet_231_.member(LA(1))))
						parts_AST = Sub(tableAliasHintsOrFunctionParameters);
					AST time_AST = null;
					if (LA(1) == FOR && LA(2) == SYSTEM_TIME)
					{
						AST f = MatchNode(FOR);
						AST s = MatchNode(SYSTEM_TIME);
						AST bounds_AST = TokenRun(Generic, true);
						time_AST = astFactory.make(NodeByCombiningTokens(SYSTEM_TIME, f, s), bounds_AST);
					}
					if (0 == inputState.guessing)
					{
						// The parts come as labelled siblings: Alias, As, Hint/Param list and, when
						// written, TableSample (function parameters lead them when present).
						AST alias_AST = null, hints_AST = null, sample_AST = null, params_AST = null;
						for (AST p = parts_AST; p != null; p = p.getNextSibling())
						{
							string label = p.getText();
							if (label == "Alias") alias_AST = p.getFirstChild();
							else if (label == "Hint/Param list") hints_AST = p.getFirstChild();
							else if (label == "TableSample") sample_AST = p.getFirstChild();
							else if (p.Type == Parameters || p.Type == TableHintOrParameterList) params_AST = p;
						}
						if (params_AST != null && type == TableFunction)
							name_AST = astFactory.make(astFactory.create(Function, "Function"), name_AST, params_AST);
						else if (type == TableFunction)
							type = TableObject;
						if (hints_AST != null && hints_AST.Type == TableHintOrParameterList && type == TableObject)
							type = TableObjectOrFunction;
						fromTable_AST = astFactory.make(astFactory.create(type, "Table"),
							astFactory.make(astFactory.create(AliasTable, "AliasTable"), name_AST, alias_AST),
							astFactory.make(astFactory.create(Sampling, "Sampling"), sample_AST),
							astFactory.make(astFactory.create(TableHints, "TableHints"), hints_AST),
							time_AST);
					}
					break;
				}
			}
			if (0 == inputState.guessing) SetRoot(ref currentAST, fromTable_AST);
			returnAST = currentAST.root;
		}

		/// <summary>ORDER BY list under an OrderPart node, with OFFSET/FETCH kept after it.</summary>
		public void orderByPart()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST o = MatchNode(ORDER);
			AST b = MatchNode(BY);
			// The items take the shape orderClauseElement gives them (OrderBy over the expression
			// and a direction node); a statement's ORDER BY may be followed by anything, where the
			// list of an OVER clause ends only at ")" or a frame.
			ASTPair items = new ASTPair();
			do
			{
				if (LA(1) == COMMA) match(COMMA);
				AST expr_AST = Sub(expression);
				AST direction_AST = null;
				if (LA(1) == ASC || LA(1) == DESC) direction_AST = ConsumeNode();
				if (0 == inputState.guessing)
					astFactory.addASTChild(ref items, astFactory.make(astFactory.create(OrderBy, "OrderBy"), expr_AST,
						astFactory.make(astFactory.create(Options), direction_AST)));
			}
			while (LA(1) == COMMA);
			AST list_AST = items.root;
			AST offset_AST = null;
			if (LA(1) == OFFSET)
			{
				AST off = MatchNode(OFFSET);
				AST count_AST = Sub(expression);
				AST rows = ConsumeNode();
				AST fetch_AST = null;
				if (LA(1) == FETCH)
				{
					AST fetch = MatchNode(FETCH);
					AST which = ConsumeNode();
					AST fetchCount_AST = Sub(expression);
					AST fetchRows = ConsumeNode();
					AST only = MatchNode(ONLY);
					fetch_AST = astFactory.make(NodeByCombiningTokens(FETCH, fetch, which, fetchRows, only), fetchCount_AST);
				}
				offset_AST = astFactory.make(NodeByCombiningTokens(OffsetPart, off, rows), count_AST, fetch_AST);
			}
			if (0 == inputState.guessing)
				SetRoot(ref currentAST, astFactory.make(astFactory.create(OrderPart, "OrderPart"),
					astFactory.make(NodeByCombiningTokens(OrderBy, o, b), list_AST), offset_AST));
			returnAST = currentAST.root;
		}

		/// <summary>COMPUTE f(expr), ... [BY expr, ...] as the siblings ComputeFunctions and ComputeBy.</summary>
		public void computePart()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST compute_AST = MatchNode(COMPUTE);
			AST functions_AST = Sub(expressionListNoBrackets);
			AST by_AST = null;
			if (LA(1) == BY)
			{
				AST b = MatchNode(BY);
				by_AST = astFactory.make(NodeByCombiningTokens(ComputeBy, b), Sub(expressionListNoBrackets));
			}
			if (0 == inputState.guessing)
				SetRoot(ref currentAST, Siblings(astFactory.make(NodeByCombiningTokens(ComputeFunctions, compute_AST), functions_AST), by_AST));
			returnAST = currentAST.root;
		}

		/// <summary>FOR BROWSE / FOR XML mode, options / FOR JSON mode, options under a ForPart node.</summary>
		public void forPart()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST for_AST = MatchNode(FOR);
			AST what_AST = ConsumeNode();
			AST options_AST = null;
			if (LA(1) == COMMA || tokenSet_2_.member(LA(1)) && LA(1) != OPTION && Array.IndexOf(statementStarts, LA(1)) < 0)
			{
				AST first_AST = LA(1) == COMMA ? null : Sub(forPartHelper);
				AST rest_AST = Sub(forOptList);
				options_AST = Siblings(first_AST, rest_AST);
			}
			if (0 == inputState.guessing)
				SetRoot(ref currentAST, astFactory.make(NodeByCombiningTokens(ForPart, for_AST),
					astFactory.make(astFactory.create(ForWhat, "ForWhat"), what_AST),
					astFactory.make(astFactory.create(ForOptions, "ForOptions"), options_AST)));
			returnAST = currentAST.root;
		}

		/// <summary>OPTION ( hint, ... ) under an OptionPart node.</summary>
		public void optionPart()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST option_AST = MatchNode(OPTION);
			match(LPAREN);
			ASTPair hints = new ASTPair();
			do
			{
				if (LA(1) == COMMA) match(COMMA);
				AST hint_AST = Sub(singleOption);
				if (0 == inputState.guessing) astFactory.addASTChild(ref hints, hint_AST);
			}
			while (LA(1) == COMMA);
			match(RPAREN);
			if (0 == inputState.guessing)
				SetRoot(ref currentAST, astFactory.make(NodeByCombiningTokens(OptionPart, option_AST), hints.root));
			returnAST = currentAST.root;
		}

		/// <summary>One query hint or option: its words up to the next comma or closing bracket,
		/// under a TableHint node (OPTIMIZE FOR goes to optimizeFor).</summary>
		public void singleOption()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			ASTPair words = new ASTPair();
			int depth = 0;
			do
			{
				if (LA(1) == LPAREN) depth++;
				else if (LA(1) == RPAREN) depth--;
				AST node = ConsumeNode();
				if (0 == inputState.guessing) astFactory.addASTChild(ref words, node);
			}
			while (LA(1) != EOF && (depth > 0 || (LA(1) != COMMA && LA(1) != RPAREN)));
			if (0 == inputState.guessing)
				SetRoot(ref currentAST, astFactory.make(astFactory.create(TableHint, "TableHint"), words.root));
			returnAST = currentAST.root;
		}

		#endregion

		#region EXECUTE and DECLARE

		/// <summary>The arguments of EXECUTE proc: [@name =] value [OUTPUT|OUT|DEFAULT], ... as
		/// siblings; execProc puts them under its ExecuteProcedureParameterList node.</summary>
		public void execParameterList()
		{
			returnAST = null;
			ASTPair list = new ASTPair();
			if (tokenSet_232_.member(LA(1)))
			{
				do
				{
					if (LA(1) == COMMA) match(COMMA);
					AST name_AST = null;
					if (LA(1) == Variable && LA(2) == EQUALS)
					{
						name_AST = MatchNode(Variable);
						match(EQUALS);
					}
					AST value_AST;
					if (LA(1) == DEFAULT) value_AST = MatchNode(DEFAULT);
					else value_AST = Sub(expression);
					AST output_AST = null;
					if (LA(1) == OUTPUT || LA(1) == OUT) output_AST = ConsumeNode();
					else if (LA(1) == READ_ONLY) output_AST = ConsumeNode();
					if (0 == inputState.guessing)
						astFactory.addASTChild(ref list, astFactory.make(astFactory.create(ExecuteProcedureParameter, "ExecuteProcedureParameter"),
							astFactory.make(astFactory.create(ExecuteParamName, "ExecuteParamName"), name_AST),
							astFactory.make(astFactory.create(ExecuteParamValue, "ExecuteParamValue"), value_AST),
							astFactory.make(astFactory.create(Options, "Options"), output_AST)));
				}
				while (LA(1) == COMMA);
			}
			returnAST = list.root;
		}

		/// <summary>EXECUTE ( 'string' + ... ) [AS LOGIN|USER = '...'] [AT server].</summary>
		public void execString()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST lp_AST = MatchNode(LPAREN);
			ASTPair parts = new ASTPair();
			do
			{
				if (LA(1) == PLUS) match(PLUS);
				AST part_AST = LA(1) == Variable ? MatchNode(Variable) : Sub(stringLiteral);
				if (0 == inputState.guessing) astFactory.addASTChild(ref parts, part_AST);
			}
			while (LA(1) == PLUS);
			while (LA(1) == COMMA)
			{
				match(COMMA);
				AST arg_AST = Sub(expression);
				if (0 == inputState.guessing) astFactory.addASTChild(ref parts, arg_AST);
			}
			AST rp_AST = MatchNode(RPAREN);
			AST rest_AST = null;
			if (LA(1) == AS && (LA(2) == LOGIN || LA(2) == USER))
				rest_AST = TokenRun(Options, true);
			if (0 == inputState.guessing)
				SetRoot(ref currentAST, astFactory.make(NodeByCombiningTokens(ExecuteString, lp_AST, rp_AST),
					astFactory.make(astFactory.create(ExecuteStringString, "ExecuteStringString"), parts.root), rest_AST));
			returnAST = currentAST.root;
		}

		/// <summary>EXECUTE AS CALLER | SELF | OWNER | LOGIN = '...' | USER = '...' [WITH ...].</summary>
		public void execAs()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST as_AST = MatchNode(AS);
			AST rest_AST = TokenRun(Options, true);
			if (0 == inputState.guessing)
				SetRoot(ref currentAST, astFactory.make(NodeByCombiningTokens(Options, as_AST), rest_AST));
			returnAST = currentAST.root;
		}

		/// <summary>The options after WITH in EXECUTE: RECOMPILE, RESULT SETS ..., comma separated.</summary>
		public void executeOption()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			ASTPair options = new ASTPair();
			do
			{
				if (LA(1) == COMMA) match(COMMA);
				ASTPair words = new ASTPair();
				int depth = 0;
				do
				{
					if (LA(1) == LPAREN) depth++;
					else if (LA(1) == RPAREN) depth--;
					AST node = ConsumeNode();
					if (0 == inputState.guessing) astFactory.addASTChild(ref words, node);
				}
				while (LA(1) != EOF && (depth > 0 || (LA(1) != COMMA && LA(1) != SEMICOLON && LA(1) != GO && LA(1) != RPAREN && Array.IndexOf(statementStarts, LA(1)) < 0)));
				if (0 == inputState.guessing)
					astFactory.addASTChild(ref options, astFactory.make(astFactory.create(Options, "Options"), words.root));
			}
			while (LA(1) == COMMA);
			if (0 == inputState.guessing) SetRoot(ref currentAST, options.root);
			returnAST = currentAST.root;
		}

		/// <summary>The column list of RESULT SETS ( ... ): name type [NULL|NOT NULL], ...</summary>
		public void resultColumnDefinition()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			do
			{
				if (LA(1) == COMMA)
				{
					AST comma_AST = MatchNode(COMMA);
					if (0 == inputState.guessing) astFactory.addASTChild(ref currentAST, comma_AST);
				}
				AST name_AST = Sub(identifier);
				AST type_AST = Sub(dataType);
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref currentAST, name_AST);
					astFactory.addASTChild(ref currentAST, type_AST);
				}
				while (LA(1) == NOT || LA(1) == NULL || LA(1) == COLLATE)
				{
					AST word_AST = ConsumeNode();
					if (0 == inputState.guessing) astFactory.addASTChild(ref currentAST, word_AST);
					if (word_AST.Type == COLLATE)
					{
						AST collation_AST = Sub(identifier);
						if (0 == inputState.guessing) astFactory.addASTChild(ref currentAST, collation_AST);
					}
				}
			}
			while (LA(1) == COMMA);
			returnAST = currentAST.root;
		}

		/// <summary>DECLARE @a type [= value], @t TABLE (...), @c CURSOR: each one a DeclareVariable
		/// node over its name and its type or table.</summary>
		public void declareVariableList()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			do
			{
				if (LA(1) == COMMA) match(COMMA);
				AST name_AST = MatchNode(Variable);
				AST as_AST = null;
				if (LA(1) == AS) as_AST = MatchNode(AS);
				AST type_AST;
				AST value_AST = null;
				if (LA(1) == TABLE)
				{
					AST table_AST = MatchNode(TABLE);
					AST props_AST = Sub(bracketedTablePropertyList);
					type_AST = astFactory.make(NodeByCombiningTokens(DeclareAsTable, table_AST), props_AST);
				}
				else if (LA(1) == CURSOR)
				{
					type_AST = NodeByCombiningTokens(DeclareAsCursor, MatchNode(CURSOR));
				}
				else
				{
					type_AST = astFactory.make(astFactory.create(DeclareAsType, "DeclareAsType"), Sub(dataType));
					if (LA(1) == EQUALS)
					{
						match(EQUALS);
						value_AST = Sub(expression);
					}
				}
				if (0 == inputState.guessing)
					astFactory.addASTChild(ref currentAST, astFactory.make(astFactory.create(DeclareVariable, "DeclareVariable"),
						astFactory.make(NodeByCombiningTokens(DeclareVariableName, name_AST), name_AST),
						type_AST, value_AST));
			}
			while (LA(1) == COMMA);
			returnAST = currentAST.root;
		}

		/// <summary>DECLARE name CURSOR [options] FOR select [FOR UPDATE [OF cols]]: the name and the
		/// cursor body.</summary>
		public void declareCursor()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST name_AST = Sub(identifier);
			ASTPair options = new ASTPair();
			while (LA(1) != CURSOR && LA(1) != EOF)
			{
				AST word_AST = ConsumeNode();
				if (0 == inputState.guessing) astFactory.addASTChild(ref options, word_AST);
			}
			AST cursor_AST = MatchNode(CURSOR);
			AST body_AST = Sub(declareCursorFor);
			if (0 == inputState.guessing)
				SetRoot(ref currentAST, Siblings(astFactory.make(NodeByCombiningTokens(DeclareCursorStatement, cursor_AST), name_AST),
					astFactory.make(astFactory.create(Options, "Options"), options.root), body_AST));
			returnAST = currentAST.root;
		}

		/// <summary>The cursor options after CURSOR and FOR select [FOR UPDATE [OF col, ...]].</summary>
		public void declareCursorFor()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			ASTPair options = new ASTPair();
			while (LA(1) != FOR && LA(1) != EOF)
			{
				AST word_AST = ConsumeNode();
				if (0 == inputState.guessing) astFactory.addASTChild(ref options, word_AST);
			}
			AST for_AST = MatchNode(FOR);
			AST select_AST = Sub(selectStatement);
			AST update_AST = null;
			if (LA(1) == FOR && (LA(2) == UPDATE || LA(2) == READ))
			{
				AST f = MatchNode(FOR);
				AST rest_AST = TokenRun(Options, true);
				update_AST = astFactory.make(NodeByCombiningTokens(Options, f), rest_AST);
			}
			if (0 == inputState.guessing)
				SetRoot(ref currentAST, Siblings(astFactory.make(astFactory.create(Options, "Options"), options.root),
					astFactory.make(NodeByCombiningTokens(DeclareCursorFor, for_AST), select_AST), update_AST));
			returnAST = currentAST.root;
		}

		/// <summary>SET @v op= value: the operator and = combined into a CompoundAssignment node.</summary>
		public void compoundAssignment()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST op_AST = ConsumeNode();
			AST eq_AST = MatchNode(EQUALS);
			if (0 == inputState.guessing)
				SetRoot(ref currentAST, NodeByCombiningTokens(CompoundAssignment, false, op_AST, eq_AST));
			returnAST = currentAST.root;
		}

		#endregion

		#region tables and indexes

		/// <summary>One argument of a column definition. A column constraint (NULL, NOT NULL, DEFAULT,
		/// IDENTITY, PRIMARY KEY, UNIQUE, CHECK, REFERENCES, PERSISTED, optionally named by CONSTRAINT)
		/// becomes a ColumnConstraint over its ConstraintName and its kind node, as Constraint reads it;
		/// COLLATE, ROWGUIDCOL, SPARSE, FILESTREAM, COLUMN_SET FOR ALL_SPARSE_COLUMNS and MASKED WITH
		/// (FUNCTION = '...') stand alone, as ColumnDefinition reads them; any other argument, its
		/// words up to the next one.</summary>
		public void columnDefinitionArgument()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST constraint_AST = null, name_AST = null, kind_AST;
			if (LA(1) == CONSTRAINT)
			{
				constraint_AST = MatchNode(CONSTRAINT);
				name_AST = Sub(identifier);
			}
			bool known = true;
			if (LA(1) == NULL || LA(1) == NOT && LA(2) == NULL)
				kind_AST = Sub(nullOrNotNull);
			else if (LA(1) == DEFAULT)
				kind_AST = astFactory.make(MatchNode(DEFAULT), Sub(expression));
			else if (LA(1) == IDENTITY)
			{
				AST identity_AST = MatchNode(IDENTITY);
				AST seed_AST = null, increment_AST = null;
				if (LA(1) == LPAREN)
				{
					match(LPAREN);
					seed_AST = Sub(expression)?.getFirstChild();
					if (LA(1) == COMMA)
					{
						match(COMMA);
						increment_AST = Sub(expression)?.getFirstChild();
					}
					match(RPAREN);
				}
				AST nfr_AST = LA(1) == NOT && LA(2) == FOR ? Sub(notForReplicationClause) : null;
				kind_AST = astFactory.make(NodeByCombiningTokens(IdentityColumn, identity_AST),
					astFactory.make(astFactory.create(IdentityParameters, "IdentityParameters"), seed_AST, increment_AST), nfr_AST);
			}
			else if (LA(1) == PRIMARY && LA(2) == KEY || LA(1) == UNIQUE)
			{
				AST key_AST = LA(1) == UNIQUE ? MatchNode(UNIQUE) : NodeByCombiningTokens(PrimaryKey, MatchNode(PRIMARY), MatchNode(KEY));
				kind_AST = astFactory.make(key_AST, astFactory.create(OrderedColumnList, "OrderedColumnList"),
					astFactory.make(astFactory.create(Options, "Options"), ArgumentWords(false)));
			}
			else if (LA(1) == CHECK)
			{
				AST check_AST = MatchNode(CHECK);
				AST nfr_AST = LA(1) == NOT ? Sub(notForReplicationClause) : null;
				AST lparen_AST = MatchNode(LPAREN);
				AST condition_AST = Sub(searchCondition);
				AST rparen_AST = MatchNode(RPAREN);
				if (condition_AST != null)
				{
					// The condition spans its brackets, as in a table's CHECK constraint.
					((Element) condition_AST).TreeStart = ((Element) lparen_AST).TreeStart;
					((Element) condition_AST).TreeEnd = ((Element) rparen_AST).TreeEnd;
				}
				kind_AST = astFactory.make(NodeByCombiningTokens(CheckConstraint, check_AST), astFactory.make(astFactory.create(Options, "Options"), nfr_AST), condition_AST);
			}
			else if (LA(1) == REFERENCES || LA(1) == FOREIGN)
				kind_AST = Sub(tableConstraintFKSection);
			else if (LA(1) == Identifier && LT(1).getText().ToLowerInvariant() == "persisted")
				kind_AST = NodeByCombiningTokens(Persisted, ConsumeNode());
			else if (LA(1) == COLLATE)
			{
				known = false;
				kind_AST = Sub(collation);
			}
			else if (LA(1) == ROWGUIDCOL || LA(1) == SPARSE || LA(1) == FILESTREAM)
			{
				known = false;
				kind_AST = ConsumeNode();
			}
			else if (LA(1) == COLUMN_SET)
			{
				known = false;
				kind_AST = NodeByCombiningTokens(ColumnSet, MatchNode(COLUMN_SET), MatchNode(FOR), ConsumeNode());
			}
			else if (LA(1) == MASKED && LA(2) == WITH)
			{
				known = false;
				AST masked_AST = MatchNode(MASKED);
				kind_AST = astFactory.make(NodeByCombiningTokens(DataMaskingFunction, masked_AST, MatchNode(WITH)), Sub(dataMaskingFunction));
			}
			else
			{
				known = constraint_AST != null;
				kind_AST = astFactory.make(astFactory.create(ColumnArguments, "ColumnArguments"), ArgumentWords(constraint_AST == null));
			}
			if (0 == inputState.guessing)
				SetRoot(ref currentAST, !known ? kind_AST : astFactory.make(astFactory.create(ColumnConstraint, "ColumnConstraint"),
					astFactory.make(NodeByCombiningTokens(ConstraintName, constraint_AST), name_AST), kind_AST));
			returnAST = currentAST.root;
		}

		/// <summary>The words of a column argument up to the next argument, comma or closing bracket
		/// (bracketed runs whole); the first word is taken whatever it is when atLeastOne is set.</summary>
		private AST ArgumentWords(bool atLeastOne)
		{
			ASTPair words = new ASTPair();
			int depth = 0;
			while (LA(1) != EOF && (atLeastOne || depth > 0 || (LA(1) != COMMA && LA(1) != RPAREN && !tokenSet_233_.member(LA(1)))))
			{
				atLeastOne = false;
				if (LA(1) == LPAREN) depth++;
				else if (LA(1) == RPAREN) depth--;
				AST node = ConsumeNode();
				if (0 == inputState.guessing) astFactory.addASTChild(ref words, node);
			}
			return words.root;
		}

		/// <summary>An index declared inside CREATE TABLE: INDEX name [UNIQUE] [CLUSTERED|NONCLUSTERED]
		/// (columns) [INCLUDE (...)] [WHERE ...] [WITH (...)] [ON ...].</summary>
		public void inlineTableOrColumnIndex()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST index_AST = MatchNode(INDEX);
			AST name_AST = Sub(identifier);
			ASTPair words = new ASTPair();
			int depth = 0;
			while (LA(1) != EOF && (depth > 0 || (LA(1) != COMMA && LA(1) != RPAREN)))
			{
				if (LA(1) == LPAREN) depth++;
				else if (LA(1) == RPAREN) depth--;
				AST node = ConsumeNode();
				if (0 == inputState.guessing) astFactory.addASTChild(ref words, node);
			}
			if (0 == inputState.guessing)
				SetRoot(ref currentAST, astFactory.make(NodeByCombiningTokens(InlineIndex, index_AST),
					astFactory.make(astFactory.create(IndexName, "IndexName"), name_AST),
					astFactory.make(astFactory.create(Options, "Options"), words.root)));
			returnAST = currentAST.root;
		}

		/// <summary>REFERENCES table [(columns)] [ON DELETE ...] [ON UPDATE ...] [NOT FOR REPLICATION],
		/// optionally after FOREIGN KEY (columns), as one ForeignKey node over the local OrderedColumnList
		/// (when given), TableName(table, referenced OrderedColumnList) and Options(actions, NOT FOR REPLICATION).</summary>
		public void tableConstraintFKSection()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST fk_AST = null;
			AST columns_AST = null;
			if (LA(1) == FOREIGN)
			{
				AST f = MatchNode(FOREIGN);
				AST k = MatchNode(KEY);
				fk_AST = NodeByCombiningTokens(ForeignKey, f, k);
			}
			if (LA(1) == LPAREN)
			{
				match(LPAREN);
				columns_AST = Sub(noStoreOrderedColumnList);
				match(RPAREN);
			}
			AST ref_AST = MatchNode(REFERENCES);
			AST table_AST = Sub(objectName);
			AST refColumns_AST = null;
			if (LA(1) == LPAREN)
			{
				match(LPAREN);
				refColumns_AST = Sub(noStoreOrderedColumnList);
				match(RPAREN);
			}
			ASTPair actions = new ASTPair();
			while (LA(1) == ON && (LA(2) == DELETE || LA(2) == UPDATE))
			{
				AST on = MatchNode(ON);
				AST what = ConsumeNode();
				ASTPair act = new ASTPair();
				do
				{
					AST w = ConsumeNode();
					if (0 == inputState.guessing) astFactory.addASTChild(ref act, w);
				}
				while (LA(1) == ACTION || LA(1) == NULL || LA(1) == DEFAULT);
				if (0 == inputState.guessing)
					astFactory.addASTChild(ref actions, astFactory.make(NodeByCombiningTokens(what.Type == DELETE ? OnDelete : OnUpdate, on, what), act.root));
			}
			AST nfr_AST = null;
			if (LA(1) == NOT && LA(2) == FOR) nfr_AST = Sub(notForReplicationClause);
			if (0 == inputState.guessing)
				SetRoot(ref currentAST, astFactory.make(fk_AST ?? astFactory.create(ForeignKey, "ForeignKey"),
					columns_AST == null ? null : astFactory.make(astFactory.create(OrderedColumnList, "OrderedColumnList"), columns_AST),
					astFactory.make(NodeByCombiningTokens(TableName, ref_AST), table_AST,
						astFactory.make(astFactory.create(OrderedColumnList, "OrderedColumnList"), refColumns_AST)),
					astFactory.make(astFactory.create(Options, "Options"), actions.root, nfr_AST)));
			returnAST = currentAST.root;
		}

		/// <summary>A comma-separated list of name = value options (up to the closing bracket), as
		/// the WITH ( ... ) of constraints, tables, statistics and indexes take them.</summary>
		private void OptionList()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			do
			{
				if (LA(1) == COMMA) match(COMMA);
				ASTPair words = new ASTPair();
				int depth = 0;
				while (LA(1) != EOF && (depth > 0 || (LA(1) != COMMA && LA(1) != RPAREN)))
				{
					if (LA(1) == LPAREN) depth++;
					else if (LA(1) == RPAREN) depth--;
					AST node = ConsumeNode();
					if (0 == inputState.guessing) astFactory.addASTChild(ref words, node);
				}
				if (0 == inputState.guessing && words.root != null)
					astFactory.addASTChild(ref currentAST, astFactory.make(astFactory.create(Options, "Option"), words.root));
			}
			while (LA(1) == COMMA);
			returnAST = currentAST.root;
		}

		/// <summary>The WITH options of a key, right after WITH: ( name = value, ... ), or the older
		/// FILLFACTOR = n, as one ConstraintWith node over each option's name with its value (and any
		/// further words of it) below, as Constraint.WithValue reads them.</summary>
		public void tableConstraintOptionList()
		{
			returnAST = null;
			ASTPair options = new ASTPair();
			bool bracketed = LA(1) == LPAREN;
			if (bracketed) match(LPAREN);
			do
			{
				if (LA(1) == COMMA) match(COMMA);
				AST name_AST = ConsumeNode();
				match(EQUALS);
				AST value_AST = ConsumeNode();
				ASTPair words = new ASTPair();
				int depth = 0;
				while (bracketed && LA(1) != EOF && (depth > 0 || (LA(1) != COMMA && LA(1) != RPAREN)))
				{
					if (LA(1) == LPAREN) depth++;
					else if (LA(1) == RPAREN) depth--;
					AST node = ConsumeNode();
					if (0 == inputState.guessing) astFactory.addASTChild(ref words, node);
				}
				if (0 == inputState.guessing)
					astFactory.addASTChild(ref options, astFactory.make(name_AST, astFactory.make(value_AST, words.root)));
			}
			while (bracketed && LA(1) == COMMA);
			if (bracketed) match(RPAREN);
			if (0 == inputState.guessing)
				returnAST = astFactory.make(astFactory.create(ConstraintWith, "ConstraintWith"), options.root);
		}

		public void tableOptionList() { OptionList(); }
		public void spatialIndexOptionList() { OptionList(); }
		public void lowPriorityLockWaitOptionList() { OptionList(); }
		public void externalTableOptionsList() { OptionList(); }

		/// <summary>The WITH options of CREATE STATISTICS: FULLSCAN, SAMPLE n PERCENT|ROWS, ...</summary>
		public void createStatisticsOptionsList()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			do
			{
				if (LA(1) == COMMA) match(COMMA);
				ASTPair words = new ASTPair();
				int depth = 0;
				do
				{
					if (LA(1) == LPAREN) depth++;
					else if (LA(1) == RPAREN) depth--;
					AST node = ConsumeNode();
					if (0 == inputState.guessing) astFactory.addASTChild(ref words, node);
				}
				while (LA(1) != EOF && (depth > 0 || (LA(1) != COMMA && LA(1) != SEMICOLON && LA(1) != GO && LA(1) != RPAREN && Array.IndexOf(statementStarts, LA(1)) < 0)));
				if (0 == inputState.guessing)
					astFactory.addASTChild(ref currentAST, astFactory.make(astFactory.create(Options, "Option"), words.root));
			}
			while (LA(1) == COMMA);
			returnAST = currentAST.root;
		}

		/// <summary>DATA_COMPRESSION = NONE|ROW|PAGE|COLUMNSTORE[_ARCHIVE] [ON PARTITIONS (...)].</summary>
		public void dataCompressionOption()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST dc_AST = MatchNode(DATA_COMPRESSION);
			match(EQUALS);
			AST value_AST = ConsumeNode();
			AST partitions_AST = null;
			if (LA(1) == ON && LA(2) == PARTITIONS)
			{
				AST on = MatchNode(ON);
				AST p = MatchNode(PARTITIONS);
				match(LPAREN);
				partitions_AST = astFactory.make(NodeByCombiningTokens(PARTITIONS, on, p), TokenRun(Generic, false));
				match(RPAREN);
			}
			if (0 == inputState.guessing)
				SetRoot(ref currentAST, astFactory.make(NodeByCombiningTokens(DataCompressionOption, dc_AST), value_AST, partitions_AST));
			returnAST = currentAST.root;
		}

		/// <summary>An entry of DROP INDEX: name ON table [WITH (...)], or table.name.</summary>
		public void dropIndexHelper()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST name_AST = Sub(objectName);
			AST table_AST = null;
			AST options_AST = null;
			if (LA(1) == ON)
			{
				match(ON);
				table_AST = Sub(objectName);
			}
			if (LA(1) == WITH && LA(2) == LPAREN)
			{
				match(WITH);
				match(LPAREN);
				options_AST = Sub(OptionList);
				match(RPAREN);
			}
			if (0 == inputState.guessing)
				SetRoot(ref currentAST, astFactory.make(astFactory.create(IndexName, "IndexName"), name_AST,
					astFactory.make(astFactory.create(IndexOn, "IndexOn"), table_AST),
					astFactory.make(astFactory.create(Options, "Options"), options_AST)));
			returnAST = currentAST.root;
		}

		#endregion

		#region permissions, Service Broker and other statements

		public void grantStatement() { PermissionStatement(GRANT, GrantStatement); }
		public void denyStatement() { PermissionStatement(DENY, DenyStatement); }
		public void revokeStatement() { PermissionStatement(REVOKE, RevokeStatement); }

		/// <summary>The statements nested in CREATE SCHEMA: CREATE TABLE/VIEW and GRANT/DENY/REVOKE,
		/// up to the end of the batch or a statement of another kind.</summary>
		public void createSchemaStatements()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			while (LA(1) == CREATE && (LA(2) == TABLE || LA(2) == VIEW) || LA(1) == GRANT || LA(1) == DENY || LA(1) == REVOKE)
			{
				AST statement_AST;
				if (LA(1) == GRANT) statement_AST = Sub(grantStatement);
				else if (LA(1) == DENY) statement_AST = Sub(denyStatement);
				else if (LA(1) == REVOKE) statement_AST = Sub(revokeStatement);
				else statement_AST = Sub(createStatement);
				if (0 == inputState.guessing) astFactory.addASTChild(ref currentAST, statement_AST);
				if (LA(1) == SEMICOLON) match(SEMICOLON);
			}
			if (0 == inputState.guessing)
				SetRoot(ref currentAST, astFactory.make(astFactory.create(SchemaStatements, "SchemaStatements"), currentAST.root));
			returnAST = currentAST.root;
		}

		public void createMessageTypeStatement() { CreateOrAlterOther(CreateMessageTypeStatement, 2); }
		public void createContractStatement() { CreateOrAlterOther(CreateContractStatement, 1); }
		public void createQueueStatement() { CreateOrAlterOther(CreateQueueStatement, 1); }
		public void createRouteStatement() { CreateOrAlterOther(CreateRouteStatement, 1); }
		public void createRemoteServiceBindingStatement() { CreateOrAlterOther(CreateRemoteServiceBindingStatement, 3); }
		public void createLoginStatement() { CreateOrAlterOther(CreateLoginStatement, 1); }
		public void createApplicationRoleStatement() { CreateOrAlterOther(CreateApplicationRoleStatement, 2); }
		public void createAsymmetricKeyStatement() { CreateOrAlterOther(CreateAsymmetricKeyStatement, 2); }
		public void createSymmetricKeyStatement() { CreateOrAlterOther(CreateSymmetricKeyStatement, 2); }
		public void createAggregateStatement() { CreateOrAlterOther(CreateAggregateStatement, 1); }
		public void createFulltextCatalogStatement() { CreateOrAlterOther(CreateFulltextCatalogStatement, 1); }
		public void createFulltextIndexStatement() { CreateOrAlterOther(CreateFulltextIndexStatement, 2); }
		public void createFulltextStoplistStatement() { CreateOrAlterOther(CreateFulltextStoplistStatement, 1); }
		public void createServiceStatement() { CreateOrAlterOther(CreateServiceStatement, 1); }
		public void createCertificateStatement() { CreateOrAlterOther(CreateCertificateStatement, 1); }
		public void createResourcePoolStatement() { CreateOrAlterOther(CreateResourcePoolStatement, 2); }
		public void createWorkloadGroupStatement() { CreateOrAlterOther(CreateWorkloadGroupStatement, 2); }
		public void createDBOrEncKeyOrScopedCredentialStatement() { CreateOrAlterOther(CreateMiscStatement, 1); }
		public void createCredentialStatement() { CreateOrAlterOther(CreateMiscStatement, 1); }
		public void createEndpointStatement() { CreateOrAlterOther(CreateMiscStatement, 1); }
		public void createMasterKeyStatement() { CreateOrAlterOther(CreateMiscStatement, 2); }
		/// <summary>
		/// CREATE EVENT NOTIFICATION name ON {SERVER | DATABASE | QUEUE queue} [WITH FAN_IN] FOR
		/// event, ... TO SERVICE 'service', 'instance': after the head, the parts in the order
		/// EventNotification reads them: the name, the scope (a queue over its name), the fan-in,
		/// the events in a list, and the two strings.
		/// </summary>
		public void createEventNotificationStatement()
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST head = NodeByCombiningTokens(CreateEventNotificationStatement, ConsumeNode(), ConsumeNode());
			AST name = Sub(objectName);
			match(ON);
			AST scope = ConsumeNode();
			AST queue = scope.Type == QUEUE ? Sub(objectName) : null;
			AST fanIn = null;
			if (LA(1) == WITH)
			{
				consume();
				fanIn = MatchNode(FAN_IN);
			}
			match(FOR);
			AST events = astFactory.create(LIST, "LIST");
			events.addChild(ConsumeNode());
			while (LA(1) == COMMA)
			{
				consume();
				events.addChild(ConsumeNode());
			}
			match(TO);
			match(SERVICE);
			AST service = ConsumeNode();
			match(COMMA);
			AST instance = ConsumeNode();
			if (0 == inputState.guessing)
			{
				AST result = Siblings(astFactory.make(astFactory.create(Generic), head), Node(ElementTypes.DEFINE_EVENT_NOTIFICATION, "DEFINE", name),
					Node(EventNotification, "ON", astFactory.make(scope, queue)), Node(ElementTypes.DATA_IS, "DATA IS", fanIn),
					Node(DataTypeNamedParameter, "FOR", events), Node(Generic, "TO SERVICE", service, instance));
				SetRoot(ref currentAST, result);
				returnAST = currentAST.root;
			}
		}

		public void alterAssemblyStatement() { CreateOrAlterOther(AlterAssemblyStatement, 1); }
		public void alterAuthorizationStatement() { CreateOrAlterOther(AlterAuthorizationStatement, 1); }
		public void alterDBOrEncKeyStatement() { CreateOrAlterOther(AlterMiscStatement, 1); }
		public void alterFulltextCatalogStatement() { CreateOrAlterOther(AlterMiscStatement, 1); }
		public void alterFulltextStoplistStatement() { CreateOrAlterOther(AlterFulltextStoplistStatement, 1); }
		public void alterIndexStatement() { CreateOrAlterOther(AlterIndexStatement, 1); }
		public void alterMessageTypeStatement() { CreateOrAlterOther(AlterMiscStatement, 2); }
		public void alterPartitionFunctionStatement() { CreateOrAlterOther(AlterPartitionFunctionStatement, 1); }
		public void alterPartitionSchemeStatement() { CreateOrAlterOther(AlterPartitionSchemeStatement, 1); }
		public void alterQueueStatement() { CreateOrAlterOther(AlterMiscStatement, 1); }
		public void alterRoleStatement() { CreateOrAlterOther(AlterMiscStatement, 1); }
		public void alterRouteStatement() { CreateOrAlterOther(AlterMiscStatement, 1); }
		public void alterSchemaStatement() { CreateOrAlterOther(AlterMiscStatement, 1); }
		public void alterServiceStatement() { CreateOrAlterOther(AlterMiscStatement, 1); }
		/// <summary>TABLE name, then the alteration as alterWhat builds it (ADD columns and constraints,
		/// DROP, ALTER COLUMN, [WITH CHECK|NOCHECK] CHECK|NOCHECK CONSTRAINT, ...), the children
		/// AlterTable reads; an alteration alterWhat doesn't take whole stays a run of tokens.</summary>
		public void alterTableStatement()
		{
			if (!AlterWhatFollows())
			{
				CreateOrAlterOther(AlterTableStatement, 1);
				return;
			}
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST table_AST = ConsumeNode();
			AST name_AST = Sub(objectName);
			AST alteration_AST = Sub(alterWhat);
			if (0 == inputState.guessing)
			{
				SetRoot(ref currentAST, Siblings(astFactory.make(astFactory.create(Generic), NodeByCombiningTokens(AlterTableStatement, table_AST)), name_AST, alteration_AST));
				returnAST = currentAST.root;
			}
		}

		/// <summary>Whether TABLE name is followed by an alteration alterWhat reads to the end of the
		/// statement (tried while guessing, then rewound).</summary>
		private bool AlterWhatFollows()
		{
			int start = mark();
			inputState.guessing++;
			bool whole;
			try
			{
				consume();
				objectName();
				alterWhat();
				whole = LA(1) == EOF || Array.IndexOf(statementStarts, LA(1)) >= 0;
			}
			catch (ANTLRException)
			{
				whole = false;
			}
			rewind(start);
			inputState.guessing--;
			return whole;
		}
		public void alterXMLSchemaCollectionStatement() { CreateOrAlterOther(AlterXmlSchemaCollectionStatement, 3); }

		#endregion

		#region lookahead sets 224 to 297

		/// <summary>A set of the given token types, as the mk_tokenSet_N_ methods return them.</summary>
		private static long[] TokenTypes(params int[] types)
		{
			var data = new long[(ML_COMMENT >> 6) + 1];
			foreach (int t in types) data[t >> 6] |= 1L << (t & 63);
			return data;
		}

		private static long[] Union(long[] a, params int[] types)
		{
			long[] b = TokenTypes(types);
			var data = new long[Math.Max(a.Length, b.Length)];
			for (int i = 0; i < data.Length; i++) data[i] = (i < a.Length ? a[i] : 0) | (i < b.Length ? b[i] : 0);
			return data;
		}

		private static long[] Minus(long[] a, params int[] types)
		{
			var data = (long[]) a.Clone();
			foreach (int t in types) if ((t >> 6) < data.Length) data[t >> 6] &= ~(1L << (t & 63));
			return data;
		}

		/// <summary>Every token the lexer makes (keywords, punctuation, literals) and the end of input.</summary>
		private static long[] AnyToken()
		{
			var data = TokenTypes(EOF);
			for (int t = GO; t <= RESTRICT; t++) data[t >> 6] |= 1L << (t & 63);
			return data;
		}

		private static long[] StatementStarts() { return TokenTypes(statementStartsForSets()); }
		private static int[] statementStartsForSets()
		{
			return new[]
			{
				SELECT, INSERT, UPDATE, DELETE, MERGE, CREATE, ALTER, DROP, DECLARE, SET, EXEC, EXECUTE,
				IF, ELSE, WHILE, BEGIN, END, RETURN, PRINT, GRANT, DENY, REVOKE, USE, TRUNCATE, RAISERROR,
				THROW, COMMIT, ROLLBACK, SAVE, WAITFOR, OPEN, CLOSE, FETCH, DEALLOCATE, BREAK, CONTINUE,
				GOTO, BACKUP, RESTORE, DBCC, KILL, CHECKPOINT, RECONFIGURE, SEND, RECEIVE, GO, SEMICOLON, WITH
			};
		}

		// expression(): LA(2) after a token that can start one — any token.
		private static long[] mk_tokenSet_224_() { return AnyToken(); }
		// An object name, optionally led by dots.
		private static long[] mk_tokenSet_225_() { return Union(mk_tokenSet_2_(), DOT); }
		// otherFunctionName(): a name, or LEFT/RIGHT used as function names.
		private static long[] mk_tokenSet_226_() { return Union(mk_tokenSet_2_(), LEFT, RIGHT); }
		// fromJoin(): the words that start a join.
		private static long[] mk_tokenSet_227_() { return TokenTypes(CROSS, OUTER, JOIN, LEFT, RIGHT, FULL, INNER, LOJ, ROJ, PIVOT, UNPIVOT); }
		// An alias after a bracketed hint or argument list: a word that is not a clause keyword.
		private static long[] mk_tokenSet_228_() { return Minus(mk_tokenSet_182_(), mk_tokenSet_231_ToArray()); }
		private static int[] mk_tokenSet_231_ToArray() { return new BitSet(mk_tokenSet_231_()).toArray(); }
		// After a table reference: anything may follow.
		private static long[] mk_tokenSet_229_() { return AnyToken(); }
		// "(" then a column list rather than a query.
		private static long[] mk_tokenSet_230_() { return Minus(Union(mk_tokenSet_2_(), DOT), SELECT, WITH, VALUES); }
		// Words that end a select-list entry rather than name its alias.
		private static long[] mk_tokenSet_231_() { return Union(StatementStarts(), EOF, RPAREN, COMMA, FROM, INTO, WHERE, GROUP, HAVING, ORDER, UNION, EXCEPT, INTERSECT, OPTION, FOR, COMPUTE, WINDOW, ON, JOIN, CROSS, OUTER, INNER, LEFT, RIGHT, FULL, PIVOT, UNPIVOT, OFFSET); }
		// execParameterList(): what can start an argument.
		private static long[] mk_tokenSet_232_() { return Union(mk_tokenSet_40_(), Variable, DEFAULT, Integer, Real, Money, HexLiteral, ASCIIStringLiteral, UnicodeStringLiteral, NULL, MINUS, PLUS, LPAREN); }
		// Words that end a column argument list.
		private static long[] mk_tokenSet_233_() { return TokenTypes(CONSTRAINT, PRIMARY, UNIQUE, CHECK, FOREIGN, REFERENCES, DEFAULT, NOT, NULL, IDENTITY, COLLATE, INDEX, ROWGUIDCOL, SPARSE, FILESTREAM, COLUMN_SET, MASKED); }
		private static long[] mk_tokenSet_234_() { return AnyToken(); }
		private static long[] mk_tokenSet_235_() { return AnyToken(); }
		private static long[] mk_tokenSet_236_() { return AnyToken(); }
		private static long[] mk_tokenSet_237_() { return AnyToken(); }
		// hintOrParameterListFirst(): a hint word or the start of an expression.
		private static long[] mk_tokenSet_238_() { return Union(mk_tokenSet_40_(), INDEX, Integer, Variable, ASCIIStringLiteral, UnicodeStringLiteral, NULL, MINUS, LPAREN, DEFAULT); }
		private static long[] mk_tokenSet_239_() { return AnyToken(); }
		// withTableHintsOrTableSample(): WITH, TABLESAMPLE, or hints in brackets.
		private static long[] mk_tokenSet_240_() { return TokenTypes(WITH, TABLESAMPLE, LPAREN); }
		private static long[] mk_tokenSet_241_() { return Minus(AnyToken(), SELECT); }
		// A data-changing statement used as a table source.
		private static long[] mk_tokenSet_242_() { return TokenTypes(INSERT, UPDATE, DELETE, MERGE); }
		private static long[] mk_tokenSet_243_() { return AnyToken(); }
		// tableSource(): what can start a table reference.
		private static long[] mk_tokenSet_244_() { return Union(mk_tokenSet_2_(), Variable, LPAREN, DOT, COLCOL, OPENQUERY, OPENROWSET, OPENDATASOURCE, OPENXML, OPENJSON, CONTAINSTABLE, FREETEXTTABLE, SEMANTICKEYPHRASETABLE, SEMANTICSIMILARITYTABLE, SEMANTICSIMILARITYDETAILSTABLE); }
		private static long[] mk_tokenSet_245_() { return AnyToken(); }
		private static long[] mk_tokenSet_246_() { return AnyToken(); }
		private static long[] mk_tokenSet_247_() { return AnyToken(); }
		// tableHintList(): a hint word (not a number, which is an index number).
		private static long[] mk_tokenSet_248_() { return Minus(Union(mk_tokenSet_2_(), INDEX, HOLDLOCK, FORCESEEK, FORCESCAN), Integer); }
		private static long[] mk_tokenSet_249_() { return AnyToken(); }
		// The words a table-hint loop goes on with.
		private static long[] mk_tokenSet_250_() { return TokenTypes(COMMA, INDEX, HOLDLOCK, FASTFIRSTROW, FORCESEEK, FORCESCAN, IGNORE_CONSTRAINTS, IGNORE_TRIGGERS, KEEPDEFAULTS, KEEPIDENTITY, NOLOCK, NOEXPAND, NOWAIT, PAGLOCK, READCOMMITTED, READCOMMITTEDLOCK, READPAST, READUNCOMMITTED, REPEATABLEREAD, ROWLOCK, SERIALIZABLE, SNAPSHOT, TABLOCK, TABLOCKX, UPDLOCK, XLOCK, WITH); }
		private static long[] mk_tokenSet_251_() { return AnyToken(); }
		// matchedBracketList(): every token but the brackets and the end of input.
		private static long[] mk_tokenSet_252_() { return Minus(AnyToken(), LPAREN, RPAREN, EOF); }
		private static long[] mk_tokenSet_253_() { return AnyToken(); }
		private static long[] mk_tokenSet_254_() { return AnyToken(); }
		private static long[] mk_tokenSet_255_() { return AnyToken(); }
		// GROUPING SETS / CUBE / ROLLUP are followed by "(".
		private static long[] mk_tokenSet_256_() { return TokenTypes(LPAREN, SETS); }
		private static long[] mk_tokenSet_257_() { return AnyToken(); }
		// A window body starts with PARTITION, ORDER, ROWS, RANGE or ")".
		private static long[] mk_tokenSet_258_() { return TokenTypes(PARTITION, ORDER, ROWS, RANGE, RPAREN); }
		private static long[] mk_tokenSet_259_() { return AnyToken(); }
		private static long[] mk_tokenSet_260_() { return AnyToken(); }
		// "(" then insert columns rather than a query.
		private static long[] mk_tokenSet_261_() { return Minus(Union(mk_tokenSet_2_(), DOT), SELECT, WITH, VALUES); }
		private static long[] mk_tokenSet_262_() { return AnyToken(); }
		private static long[] mk_tokenSet_263_() { return AnyToken(); }
		private static long[] mk_tokenSet_264_() { return AnyToken(); }
		private static long[] mk_tokenSet_265_() { return AnyToken(); }
		private static long[] mk_tokenSet_266_() { return AnyToken(); }
		private static long[] mk_tokenSet_267_() { return AnyToken(); }
		private static long[] mk_tokenSet_268_() { return AnyToken(); }
		private static long[] mk_tokenSet_269_() { return AnyToken(); }
		private static long[] mk_tokenSet_270_() { return AnyToken(); }
		private static long[] mk_tokenSet_271_() { return AnyToken(); }
		private static long[] mk_tokenSet_272_() { return AnyToken(); }
		private static long[] mk_tokenSet_273_() { return AnyToken(); }
		private static long[] mk_tokenSet_274_() { return AnyToken(); }
		private static long[] mk_tokenSet_275_() { return AnyToken(); }
		private static long[] mk_tokenSet_276_() { return AnyToken(); }
		private static long[] mk_tokenSet_277_() { return AnyToken(); }
		private static long[] mk_tokenSet_278_() { return AnyToken(); }
		private static long[] mk_tokenSet_279_() { return AnyToken(); }
		// After SET @v: = or an operator written before =.
		private static long[] mk_tokenSet_280_() { return TokenTypes(EQUALS, PLUS, MINUS, STAR, DIVIDE, AMPERSAND, VERTICALLINE, CIRCUMFLEX); }
		private static long[] mk_tokenSet_281_() { return AnyToken(); }
		private static long[] mk_tokenSet_282_() { return AnyToken(); }
		private static long[] mk_tokenSet_283_() { return AnyToken(); }
		private static long[] mk_tokenSet_284_() { return AnyToken(); }
		// updateTextInsertData(): a value or a table.column.
		private static long[] mk_tokenSet_285_() { return Union(mk_tokenSet_40_(), Variable, ASCIIStringLiteral, UnicodeStringLiteral, NULL, HexLiteral); }
		private static long[] mk_tokenSet_286_() { return AnyToken(); }
		// UPDATE STATISTICS ... WITH: the statistics options.
		private static long[] mk_tokenSet_287_() { return TokenTypes(FULLSCAN, SAMPLE, RESAMPLE, STATS_STREAM, NORECOMPUTE, INCREMENTAL, ALL, INDEX, ROWCOUNT, Identifier); }
		private static long[] mk_tokenSet_288_() { return Minus(AnyToken(), EQUALS, ON); }
		private static long[] mk_tokenSet_289_() { return mk_tokenSet_2_(); }
		private static long[] mk_tokenSet_290_() { return AnyToken(); }
		// An assignment operator: = or an operator written before =.
		private static long[] mk_tokenSet_291_() { return TokenTypes(EQUALS, PLUS, MINUS, STAR, DIVIDE, AMPERSAND, VERTICALLINE, CIRCUMFLEX); }
		private static long[] mk_tokenSet_292_() { return AnyToken(); }
		private static long[] mk_tokenSet_293_() { return AnyToken(); }
		// BEGIN DIALOG ... WITH: the dialog options.
		private static long[] mk_tokenSet_294_() { return TokenTypes(RELATED_CONVERSATION, RELATED_CONVERSATION_GROUP, LIFETIME, ENCRYPTION); }
		private static long[] mk_tokenSet_295_() { return AnyToken(); }
		private static long[] mk_tokenSet_296_() { return AnyToken(); }
		private static long[] mk_tokenSet_297_() { return AnyToken(); }

		#endregion
	}
}
