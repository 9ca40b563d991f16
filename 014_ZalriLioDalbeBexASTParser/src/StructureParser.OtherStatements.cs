/*
 * Parses a group of statement forms by dispatching on one or two lookahead token types and
 * building each tree with the ANTLR 2 AST factory. Each rule clears returnAST, gathers nodes in a
 * local ASTPair and stores the resulting root back in returnAST, which the caller reads right
 * after the call. otherStatement hands most token types to one sub-rule each, while throwStatement
 * and enableDisableStatement match their own token sequences. Sub-rule trees are attached only
 * when inputState.guessing is zero, so a trial parse consumes tokens without building the
 * composite tree. Input that fits no alternative raises NoViableAltException carrying the current
 * token and file name.
 */
using antlr;
using antlr.collections;
using antlr.debug;
namespace ZalriLio.DalbeBex.ASTParser
{
	internal partial class StructureParser : LLkParser, IStructureParser
	{
		/// <summary>
		/// Chooses one statement alternative from LA(1); for the leading types 755 and 860 it also
		/// looks at LA(2). Because astPair starts empty, the first addASTChild makes the sub-rule's
		/// tree the root. So outside guessing, most cases return exactly the tree the sub-rule
		/// produced: on type 766, for example, returnStatement's tree comes back unchanged.
		/// </summary>
		public void otherStatement()
		{
			// Cleared first so a tree left by an earlier rule is not mistaken for this rule's
			// result.
			this.returnAST = null;
			ASTPair astPair = default(ASTPair);
			AST resultAst = null;
			switch (this.LA(1))
			{
			case 755:
			{
				// The 755 token becomes the first node; after addASTChild it is both root and
				// current child, so anything added next is chained after it as a sibling.
				IToken withToken = this.LT(1);
				AST withNode = this.astFactory.create(withToken);
				this.astFactory.addASTChild(ref astPair, withNode);
				this.match(755);
				// Two tokens of lookahead separate the three forms that share the 755 lead:
				// XMLNAMESPACES followed by LPAREN, CHANGE_TRACKING_CONTEXT followed by LPAREN,
				// and otherwise the CTE form checked below.
				if (this.LA(1) == XMLNAMESPACES && this.LA(2) == LPAREN)
				{
					this.withXMLNamespacesStatement();
					if (this.inputState.guessing == 0)
					{
						// No new root is built here, so the namespaces statement's tree follows
						// the 755 node in the same sibling chain.
						this.astFactory.addASTChild(ref astPair, this.returnAST);
					}
				}
				else if (this.LA(1) == CHANGE_TRACKING_CONTEXT && this.LA(2) == LPAREN)
				{
					this.withChangeTrackingContextStatement();
					AST astCTE = this.returnAST;
					if (this.inputState.guessing == 0)
					{
						AST combined = astPair.root;
						// The result is rebuilt as a new tree. Its root is the node that
						// NodeByCombiningTokens produces from the
						// WithChangeTrackingContextStatement type and the 755 node, and the parsed
						// statement tree becomes its child.
						combined = this.astFactory.make(new AST[]
						{
							this.NodeByCombiningTokens(StructureParser.WithChangeTrackingContextStatement, new AST[]
							{
								withNode
							}),
							astCTE
						});
						astPair.root = combined;
						// The cursor is moved onto the rebuilt tree so later additions append
						// after its last child. When the new root has no children, the cursor
						// stays on the root itself.
						if (combined != null && combined.getFirstChild() != null)
						{
							astPair.child = combined.getFirstChild();
						}
						else
						{
							astPair.child = combined;
						}
						astPair.advanceChildToEnd();
					}
				}
				else
				{
					// The CTE form is entered only when LA(1) is in tokenSet_2_ and LA(2) is 758
					// or 767. Any other pair fails here, before withStatement is called.
					if (!StructureParser.tokenSet_2_.member(this.LA(1)))
					{
						throw new NoViableAltException(this.LT(1), base.getFilename());
					}
					int nextToken = this.LA(2);
					if (nextToken != 758 && nextToken != 767)
					{
						throw new NoViableAltException(this.LT(1), base.getFilename());
					}
					this.withStatement();
					AST astCTEs = this.returnAST;
					if (this.inputState.guessing == 0)
					{
						AST combined = astPair.root;
						// Same reshaping as the change-tracking branch, with WithCteStatement as
						// the combined node's type and the withStatement tree as its child.
						combined = this.astFactory.make(new AST[]
						{
							this.NodeByCombiningTokens(StructureParser.WithCteStatement, new AST[]
							{
								withNode
							}),
							astCTEs
						});
						astPair.root = combined;
						if (combined != null && combined.getFirstChild() != null)
						{
							astPair.child = combined.getFirstChild();
						}
						else
						{
							astPair.child = combined;
						}
						astPair.advanceChildToEnd();
					}
				}
				resultAst = astPair.root;
				break;
			}
			// Two token types, 762 and 763, share the executeStatement rule.
			case 762:
			case 763:
				this.executeStatement();
				// Each remaining case delegates to one sub-rule. The sub-rule still consumes its
				// tokens while guessing, but its tree is attached only when guessing is zero, so a
				// trial parse leaves returnAST null.
				if (this.inputState.guessing == 0)
				{
					this.astFactory.addASTChild(ref astPair, this.returnAST);
				}
				resultAst = astPair.root;
				break;
			case 766:
				this.returnStatement();
				if (this.inputState.guessing == 0)
				{
					this.astFactory.addASTChild(ref astPair, this.returnAST);
				}
				resultAst = astPair.root;
				break;
			case 861:
				this.dropStatement();
				if (this.inputState.guessing == 0)
				{
					this.astFactory.addASTChild(ref astPair, this.returnAST);
				}
				resultAst = astPair.root;
				break;
			case 954:
				this.setStatement();
				if (this.inputState.guessing == 0)
				{
					this.astFactory.addASTChild(ref astPair, this.returnAST);
				}
				resultAst = astPair.root;
				break;
			case 1058:
				this.linenoStatement();
				if (this.inputState.guessing == 0)
				{
					this.astFactory.addASTChild(ref astPair, this.returnAST);
				}
				resultAst = astPair.root;
				break;
			case 1061:
				this.checkpointStatement();
				if (this.inputState.guessing == 0)
				{
					this.astFactory.addASTChild(ref astPair, this.returnAST);
				}
				resultAst = astPair.root;
				break;
			case 1062:
				this.revertStatement();
				if (this.inputState.guessing == 0)
				{
					this.astFactory.addASTChild(ref astPair, this.returnAST);
				}
				resultAst = astPair.root;
				break;
			case 1093:
				this.killStatement();
				if (this.inputState.guessing == 0)
				{
					this.astFactory.addASTChild(ref astPair, this.returnAST);
				}
				resultAst = astPair.root;
				break;
			case 1098:
				this.restoreStatement();
				if (this.inputState.guessing == 0)
				{
					this.astFactory.addASTChild(ref astPair, this.returnAST);
				}
				resultAst = astPair.root;
				break;
			case 1103:
				this.backupStatement();
				if (this.inputState.guessing == 0)
				{
					this.astFactory.addASTChild(ref astPair, this.returnAST);
				}
				resultAst = astPair.root;
				break;
			case 1110:
				this.loadStatement();
				if (this.inputState.guessing == 0)
				{
					this.astFactory.addASTChild(ref astPair, this.returnAST);
				}
				resultAst = astPair.root;
				break;
			case 1111:
				this.dumpStatement();
				if (this.inputState.guessing == 0)
				{
					this.astFactory.addASTChild(ref astPair, this.returnAST);
				}
				resultAst = astPair.root;
				break;
			case 1112:
				this.reconfigureStatement();
				if (this.inputState.guessing == 0)
				{
					this.astFactory.addASTChild(ref astPair, this.returnAST);
				}
				resultAst = astPair.root;
				break;
			case 1113:
				this.setUserStatement();
				if (this.inputState.guessing == 0)
				{
					this.astFactory.addASTChild(ref astPair, this.returnAST);
				}
				resultAst = astPair.root;
				break;
			case 1114:
				this.waitforStatement();
				if (this.inputState.guessing == 0)
				{
					this.astFactory.addASTChild(ref astPair, this.returnAST);
				}
				resultAst = astPair.root;
				break;
			case 1116:
				this.saveStatement();
				if (this.inputState.guessing == 0)
				{
					this.astFactory.addASTChild(ref astPair, this.returnAST);
				}
				resultAst = astPair.root;
				break;
			case 1117:
				this.rollbackStatement();
				if (this.inputState.guessing == 0)
				{
					this.astFactory.addASTChild(ref astPair, this.returnAST);
				}
				resultAst = astPair.root;
				break;
			case 1119:
				this.commitStatement();
				if (this.inputState.guessing == 0)
				{
					this.astFactory.addASTChild(ref astPair, this.returnAST);
				}
				resultAst = astPair.root;
				break;
			case 1121:
				this.dbccStatement();
				if (this.inputState.guessing == 0)
				{
					this.astFactory.addASTChild(ref astPair, this.returnAST);
				}
				resultAst = astPair.root;
				break;
			case 1122:
				this.readtextStatement();
				if (this.inputState.guessing == 0)
				{
					this.astFactory.addASTChild(ref astPair, this.returnAST);
				}
				resultAst = astPair.root;
				break;
			case 1124:
				this.writetextStatement();
				if (this.inputState.guessing == 0)
				{
					this.astFactory.addASTChild(ref astPair, this.returnAST);
				}
				resultAst = astPair.root;
				break;
			case 1129:
				this.truncateStatement();
				if (this.inputState.guessing == 0)
				{
					this.astFactory.addASTChild(ref astPair, this.returnAST);
				}
				resultAst = astPair.root;
				break;
			case 1130:
				this.raiserrorStatement();
				if (this.inputState.guessing == 0)
				{
					this.astFactory.addASTChild(ref astPair, this.returnAST);
				}
				resultAst = astPair.root;
				break;
			case 1131:
				this.grantStatement();
				if (this.inputState.guessing == 0)
				{
					this.astFactory.addASTChild(ref astPair, this.returnAST);
				}
				resultAst = astPair.root;
				break;
			case 1157:
				this.denyStatement();
				if (this.inputState.guessing == 0)
				{
					this.astFactory.addASTChild(ref astPair, this.returnAST);
				}
				resultAst = astPair.root;
				break;
			case 1162:
				this.printStatement();
				if (this.inputState.guessing == 0)
				{
					this.astFactory.addASTChild(ref astPair, this.returnAST);
				}
				resultAst = astPair.root;
				break;
			case 1164:
				this.revokeStatement();
				if (this.inputState.guessing == 0)
				{
					this.astFactory.addASTChild(ref astPair, this.returnAST);
				}
				resultAst = astPair.root;
				break;
			case 1387:
				this.throwStatement();
				if (this.inputState.guessing == 0)
				{
					this.astFactory.addASTChild(ref astPair, this.returnAST);
				}
				resultAst = astPair.root;
				break;
			case 1407:
				this.fetchStatement();
				if (this.inputState.guessing == 0)
				{
					this.astFactory.addASTChild(ref astPair, this.returnAST);
				}
				resultAst = astPair.root;
				break;
			case 1411:
				this.useStatement();
				if (this.inputState.guessing == 0)
				{
					this.astFactory.addASTChild(ref astPair, this.returnAST);
				}
				resultAst = astPair.root;
				break;
			case 1412:
				this.declareStatement();
				if (this.inputState.guessing == 0)
				{
					this.astFactory.addASTChild(ref astPair, this.returnAST);
				}
				resultAst = astPair.root;
				break;
			case 1419:
				this.openStatement();
				if (this.inputState.guessing == 0)
				{
					this.astFactory.addASTChild(ref astPair, this.returnAST);
				}
				resultAst = astPair.root;
				break;
			case 1420:
				this.closeStatement();
				if (this.inputState.guessing == 0)
				{
					this.astFactory.addASTChild(ref astPair, this.returnAST);
				}
				resultAst = astPair.root;
				break;
			case 1421:
				this.deallocateStatement();
				if (this.inputState.guessing == 0)
				{
					this.astFactory.addASTChild(ref astPair, this.returnAST);
				}
				resultAst = astPair.root;
				break;
			default:
				// Type 860 leads two statements that LA(2) tells apart: 1085 or 1086 selects
				// addSignatureStatement, and 1148 selects addSensitivityClassification.
				if (this.LA(1) == 860)
				{
					if (this.LA(2) == 1085 || this.LA(2) == 1086)
					{
						this.addSignatureStatement();
						if (this.inputState.guessing == 0)
						{
							this.astFactory.addASTChild(ref astPair, this.returnAST);
						}
						resultAst = astPair.root;
						break;
					}
				}
				// Reached both for an LA(1) that no case lists and for 860 followed by something
				// other than 1085 or 1086. Only the pair 860, 1148 gets past this check.
				if (this.LA(1) != 860 || this.LA(2) != 1148)
				{
					throw new NoViableAltException(this.LT(1), base.getFilename());
				}
				this.addSensitivityClassification();
				if (this.inputState.guessing == 0)
				{
					this.astFactory.addASTChild(ref astPair, this.returnAST);
				}
				resultAst = astPair.root;
				break;
			}
			this.returnAST = resultAst;
		}
		/// <summary>
		/// Matches a type-1387 token followed either by a three-part argument list or by nothing.
		/// With arguments the order is: 754 or 770, separator 761, a 770 token or a string literal,
		/// separator 761, then 754 or 770. Every matched node is chained as a sibling after the
		/// 1387 node, so the full form yields four nodes plus whatever stringLiteral contributes.
		/// </summary>
		public void throwStatement()
		{
			this.returnAST = null;
			ASTPair astPair = default(ASTPair);
			AST resultAst = null;
			AST throwNode = this.astFactory.create(this.LT(1));
			this.astFactory.addASTChild(ref astPair, throwNode);
			this.match(1387);
			// A 754 or 770 after the keyword commits the parse to the full argument list; a
			// missing separator or argument then fails inside match or the checks below.
			if (this.LA(1) == 754 || this.LA(1) == 770)
			{
				int errorNumberToken = this.LA(1);
				if (errorNumberToken == 754)
				{
					AST errorNumberNode = null;
					errorNumberNode = this.astFactory.create(this.LT(1));
					this.astFactory.addASTChild(ref astPair, errorNumberNode);
					this.match(754);
				}
				else
				{
					if (errorNumberToken != 770)
					{
						throw new NoViableAltException(this.LT(1), base.getFilename());
					}
					AST errorNumberVariableNode = null;
					errorNumberVariableNode = this.astFactory.create(this.LT(1));
					this.astFactory.addASTChild(ref astPair, errorNumberVariableNode);
					this.match(770);
				}
				// The 761 separators are matched without creating nodes, so they never appear in
				// the tree.
				this.match(761);
				int messageToken = this.LA(1);
				if (messageToken == 770)
				{
					AST messageVariableNode = null;
					messageVariableNode = this.astFactory.create(this.LT(1));
					this.astFactory.addASTChild(ref astPair, messageVariableNode);
					this.match(770);
				}
				else
				{
					// Two token types, ASCIIStringLiteral and the type number after it, are parsed
					// by stringLiteral, whose tree is attached only outside guessing; any other
					// type throws.
					if (messageToken != ASCIIStringLiteral && messageToken != ASCIIStringLiteral + 1)
					{
						throw new NoViableAltException(this.LT(1), base.getFilename());
					}
					this.stringLiteral();
					if (this.inputState.guessing == 0)
					{
						this.astFactory.addASTChild(ref astPair, this.returnAST);
					}
				}
				this.match(761);
				int stateToken = this.LA(1);
				if (stateToken == 754)
				{
					AST stateNode = null;
					stateNode = this.astFactory.create(this.LT(1));
					this.astFactory.addASTChild(ref astPair, stateNode);
					this.match(754);
				}
				else
				{
					if (stateToken != 770)
					{
						throw new NoViableAltException(this.LT(1), base.getFilename());
					}
					AST stateVariableNode = null;
					stateVariableNode = this.astFactory.create(this.LT(1));
					this.astFactory.addASTChild(ref astPair, stateVariableNode);
					this.match(770);
				}
			}
			else if (!StructureParser.tokenSet_10_.member(this.LA(1)))
			{
				throw new NoViableAltException(this.LT(1), base.getFilename());
			}
			resultAst = astPair.root;
			this.returnAST = resultAst;
		}
		/// <summary>
		/// Parses a statement made of 1059 or 1060, then 906, then a target, then 779, then a
		/// scope. All of these come back as one sibling chain headed by the first token's node. The
		/// target is an objectName when LA(1) is in tokenSet_38_, otherwise a lone 907; the scope
		/// is 799, the pair 907 807, or an objectName. For example, the sequence 1060 906 907 779
		/// 799 yields five nodes in that order.
		/// </summary>
		public void enableDisableStatement()
		{
			this.returnAST = null;
			ASTPair astPair = default(ASTPair);
			AST resultAst = null;
			int token = this.LA(1);
			if (token == 1059)
			{
				AST enableNode = null;
				enableNode = this.astFactory.create(this.LT(1));
				this.astFactory.addASTChild(ref astPair, enableNode);
				this.match(1059);
			}
			else
			{
				if (token != 1060)
				{
					throw new NoViableAltException(this.LT(1), base.getFilename());
				}
				AST disableNode = null;
				disableNode = this.astFactory.create(this.LT(1));
				this.astFactory.addASTChild(ref astPair, disableNode);
				this.match(1060);
			}
			// The 906 token is required in every form and is added as a node even while guessing,
			// since only sub-rule trees depend on the guessing flag.
			AST triggerNode = null;
			triggerNode = this.astFactory.create(this.LT(1));
			this.astFactory.addASTChild(ref astPair, triggerNode);
			this.match(906);
			// In the target position tokenSet_38_ is tested before 907, so a token found in both
			// would be parsed as an objectName.
			if (StructureParser.tokenSet_38_.member(this.LA(1)))
			{
				this.objectName();
				if (this.inputState.guessing == 0)
				{
					this.astFactory.addASTChild(ref astPair, this.returnAST);
				}
			}
			else
			{
				if (this.LA(1) != 907)
				{
					throw new NoViableAltException(this.LT(1), base.getFilename());
				}
				AST allTriggersNode = null;
				allTriggersNode = this.astFactory.create(this.LT(1));
				this.astFactory.addASTChild(ref astPair, allTriggersNode);
				this.match(907);
			}
			// The 779 token separates target from scope and is kept as a node, unlike the
			// separators in throwStatement.
			AST onNode = null;
			onNode = this.astFactory.create(this.LT(1));
			this.astFactory.addASTChild(ref astPair, onNode);
			this.match(779);
			// The variable is reused for the scope position. Here 799 and 907 are tested before
			// tokenSet_38_, so either one is taken in its keyword form even if the set also
			// contains it.
			token = this.LA(1);
			if (token == 799)
			{
				AST databaseNode = null;
				databaseNode = this.astFactory.create(this.LT(1));
				this.astFactory.addASTChild(ref astPair, databaseNode);
				this.match(799);
			}
			else
			{
				if (token != 907)
				{
					if (!StructureParser.tokenSet_38_.member(this.LA(1)))
					{
						throw new NoViableAltException(this.LT(1), base.getFilename());
					}
					this.objectName();
					if (this.inputState.guessing == 0)
					{
						this.astFactory.addASTChild(ref astPair, this.returnAST);
					}
				}
				else
				{
					// A 907 in the scope position must be followed by 807, and both tokens become
					// nodes in the chain.
					AST allServerNode = null;
					allServerNode = this.astFactory.create(this.LT(1));
					this.astFactory.addASTChild(ref astPair, allServerNode);
					this.match(907);
					AST serverNode = null;
					serverNode = this.astFactory.create(this.LT(1));
					this.astFactory.addASTChild(ref astPair, serverNode);
					this.match(807);
				}
			}
			// The root is the 1059 or 1060 node, since it was added first; the later parts hang
			// off it as siblings rather than as children.
			resultAst = astPair.root;
			this.returnAST = resultAst;
		}
	}
}
