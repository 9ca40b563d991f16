/*
 * Parses a data type's parenthesised parameters, WITHIN GROUP and IGNORE/RESPECT NULLS clauses,
 * dotted object names that may end in "::" member access, OPENDATASOURCE object wrappers and
 * column names, and builds a tree for each. Each rule reads tokens through LA/LT and match, makes
 * nodes through astFactory, and passes its result to the caller in the shared returnAST field. A
 * caller must therefore read returnAST right after a sub-rule returns, before the next call
 * overwrites it. Tree building is skipped while inputState.guessing is nonzero, so those passes
 * only consume tokens. When m_ObjectsOnly is set, the data type rules reset the m_LastObjectName
 * buffer and record names through ObjName.
 */
using System;
using antlr;
using ZalriLio.DalbeBex.ASTParser.Syntax;

namespace ZalriLio.DalbeBex.ASTParser {
	internal partial class StructureParser : antlr.LLkParser, IStructureParser
	{
		/// <summary>
		/// Reads one or two identifiers, then an optional ".identifier", and stops before RPAREN.
		/// Trace "a.b": a is name1, DOT follows so there is no second identifier, b becomes name3,
		/// and the result is DataTypeNamedParameter(ObjectName(a . b)). Trace "k s.t": k is name1
		/// and is retyped Keyword, s is name2, t is name3, and the result is
		/// DataTypeNamedParameter(k, ObjectName(s . t)).
		/// </summary>
		public void dataTypeNamedParam() {
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST dataTypeNamedParam_AST = null;
			antlr.collections.AST name1_AST = null;
			antlr.collections.AST name2_AST = null;
			antlr.IToken dot = null;
			antlr.collections.AST dot_AST = null;
			antlr.collections.AST name3_AST = null;
			
			// In objects-only mode a fresh eight-slot buffer and a zero count make ObjName collect
			// only the parts of this parameter.
			if (m_ObjectsOnly) {
				m_LastObjectCount = 0;
				m_LastObjectName = new String[8];
			}
			
			identifier();
			if (0 == inputState.guessing) {
				name1_AST = (antlr.collections.AST) returnAST;
			}
			if (0 == inputState.guessing) {
				// ObjName is fed m_LastIdentifier right after each identifier() call, so the name
				// recorded follows the order of the tokens consumed.
				ObjName(m_LastIdentifier);
			}
			{
				// The tokenSet_2_ test is the same lookahead this part uses before every
				// identifier() call, so a second name is taken only when one can start here.
				if ((tokenSet_2_.member(LA(1)))) {
					identifier();
					if (0 == inputState.guessing) {
						name2_AST = (antlr.collections.AST) returnAST;
					}
					if (0 == inputState.guessing) {
						
						// Once a second identifier follows, the first is treated as a keyword. The
						// buffer is restarted so the recorded object name begins with the second
						// identifier.
						if (name1_AST != null)
						name1_AST.Type = Keyword;
						if (m_ObjectsOnly)
						{
						m_LastObjectCount = 0;
						m_LastObjectName = new String[8];
						}
						ObjName(m_LastIdentifier);
					}
				}
				else if ((LA(1)==RPAREN) || (LA(1)==DOT)) {
				}
				else {
					// Any token other than an identifier start, RPAREN or DOT after the first name
					// ends the rule.
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
			}
			{
				switch ( LA(1)) {
				case RPAREN:
				{
					break;
				}
				case DOT:
				{
					// The dot node is created but not attached to currentAST; it is placed inside
					// the ObjectName node built at the end.
					dot = LT(1);
					dot_AST = astFactory.create(dot);
					match(DOT);
					identifier();
					if (0 == inputState.guessing) {
						name3_AST = (antlr.collections.AST) returnAST;
					}
					if (0 == inputState.guessing) {
						ObjName();
						ObjName(m_LastIdentifier);
					}
					break;
				}
				default:
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				 }
			}
			if (0 == inputState.guessing) {
				dataTypeNamedParam_AST = (antlr.collections.AST) currentAST.root;
				antlr.collections.AST objectName_AST = null;
				
				// With a keyword present, ObjectName takes name2, the dot and name3; dot_AST and
				// name3_AST are still null when no dot was seen.
				if (name2_AST != null)
				objectName_AST = astFactory.make((new antlr.collections.AST[] {astFactory.create(ObjectName), name2_AST, dot_AST, name3_AST}));
				else if (dot_AST != null)
				{
					objectName_AST = astFactory.make((new antlr.collections.AST[] {astFactory.create(ObjectName), name1_AST, dot_AST, name3_AST}));
					// Clearing name1 keeps the first identifier from showing up both inside
					// ObjectName and as a sibling of it.
					name1_AST = null;
				}
				dataTypeNamedParam_AST = astFactory.make((new antlr.collections.AST[] {astFactory.create(DataTypeNamedParameter), name1_AST, objectName_AST}));
				
				// The rebuilt node replaces the root, and the child pointer moves to its last
				// child so later additions in this pair would append after it.
				currentAST.root = dataTypeNamedParam_AST;
				if ( (null != dataTypeNamedParam_AST) && (null != dataTypeNamedParam_AST.getFirstChild()) )
				currentAST.child = dataTypeNamedParam_AST.getFirstChild();
				else
				currentAST.child = dataTypeNamedParam_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = dataTypeNamedParam_AST;
		}
		
		/// <summary>
		/// Parses "(", then one integer, two comma-separated integers or a named parameter, then
		/// ")". Trace "(10, 2)": int1 is 10, COMMA is matched, int2 is 2, and the result is
		/// DataTypeParameters(10, 2) with no named child. Its TreeStart and TreeEnd span from the
		/// "(" to the ")".
		/// </summary>
		public void dataTypeParam() {
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST dataTypeParam_AST = null;
			antlr.IToken lparen = null;
			antlr.collections.AST lparen_AST = null;
			antlr.IToken int1 = null;
			antlr.collections.AST int1_AST = null;
			antlr.IToken int2 = null;
			antlr.collections.AST int2_AST = null;
			antlr.collections.AST namedParam_AST = null;
			antlr.collections.AST rparen_AST = null;
			
			// Objects-only mode drops any earlier name buffer; dataTypeNamedParam allocates a new
			// one if a named parameter follows.
			if (m_ObjectsOnly) {
				m_LastObjectName = null;
			}
			
			lparen = LT(1);
			lparen_AST = astFactory.create(lparen);
			match(LPAREN);
			{
				if ((LA(1)==Integer)) {
					int1 = LT(1);
					int1_AST = astFactory.create(int1);
					match(Integer);
					{
						switch ( LA(1)) {
						case RPAREN:
						{
							break;
						}
						case COMMA:
						{
							// The comma is matched without a node, so only the two integers appear
							// in the tree.
							match(COMMA);
							int2 = LT(1);
							int2_AST = astFactory.create(int2);
							match(Integer);
							break;
						}
						default:
						{
							throw new antlr.NoViableAltException(LT(1), getFilename());
						}
						 }
					}
				}
				else if ((tokenSet_2_.member(LA(1)))) {
					dataTypeNamedParam();
					if (0 == inputState.guessing) {
						namedParam_AST = (antlr.collections.AST) returnAST;
					}
				}
				else {
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
			}
			// The node is taken from LT(1) before match, so it is the closing token itself and
			// supplies TreeEnd; match throws if that token is not RPAREN.
			rparen_AST = astFactory.create(LT(1));
			match(RPAREN);
			if (0 == inputState.guessing) {
				dataTypeParam_AST = (antlr.collections.AST) currentAST.root;
				
				// The early return skips the final assignment. returnAST then keeps whatever the
				// last sub-rule left there: the named parameter tree if one was parsed, otherwise
				// the null set on entry.
				if (m_ObjectsOnly)
				return;
				dataTypeParam_AST = astFactory.make((new antlr.collections.AST[] {astFactory.create(DataTypeParameters, "DataTypeParameters"), int1_AST, int2_AST, namedParam_AST}));
				((Element)dataTypeParam_AST).TreeStart = ((Element)lparen_AST).TreeStart;
				((Element)dataTypeParam_AST).TreeEnd = ((Element)rparen_AST).TreeEnd;
				
				currentAST.root = dataTypeParam_AST;
				if ( (null != dataTypeParam_AST) && (null != dataTypeParam_AST.getFirstChild()) )
				currentAST.child = dataTypeParam_AST.getFirstChild();
				else
				currentAST.child = dataTypeParam_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = dataTypeParam_AST;
		}
		
		/// <summary>
		/// Matches WITHIN GROUP ( ORDER BY list ) and returns every token as a flat sibling, with
		/// the orderClauseList tree placed between BY and ")". No root node is added. The keyword
		/// nodes are attached even while guessing; only the list tree waits for guessing to be
		/// zero.
		/// </summary>
		public void withinGroupClause() {
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST withinGroupClause_AST = null;
			antlr.collections.AST tmp40_AST = null;
			tmp40_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp40_AST);
			match(WITHIN);
			antlr.collections.AST tmp41_AST = null;
			tmp41_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp41_AST);
			match(GROUP);
			antlr.collections.AST tmp42_AST = null;
			tmp42_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp42_AST);
			match(LPAREN);
			antlr.collections.AST tmp43_AST = null;
			tmp43_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp43_AST);
			match(ORDER);
			antlr.collections.AST tmp44_AST = null;
			tmp44_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp44_AST);
			match(BY);
			orderClauseList();
			if (0 == inputState.guessing) {
				astFactory.addASTChild(ref currentAST, (antlr.collections.AST) returnAST);
			}
			antlr.collections.AST tmp46_AST = null;
			tmp46_AST = astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp46_AST);
			match(RPAREN);
			withinGroupClause_AST = (antlr.collections.AST) currentAST.root;
			returnAST = withinGroupClause_AST;
		}
		
		/// <summary>
		/// Returns the two matched tokens as flat siblings, IGNORE NULLS or RESPECT NULLS; any
		/// other first token throws NoViableAltException.
		/// </summary>
		public void ignoreOrRespectNulls() {
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST ignoreOrRespectNulls_AST = null;
			
			switch (LA(1)) {
			case IGNORE:
			{
				antlr.collections.AST tmp50_AST = null;
				tmp50_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp50_AST);
				match(IGNORE);
				antlr.collections.AST tmp51_AST = null;
				tmp51_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp51_AST);
				match(NULLS);
				break;
			}
			case RESPECT:
			{
				antlr.collections.AST tmp52_AST = null;
				tmp52_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp52_AST);
				match(RESPECT);
				antlr.collections.AST tmp53_AST = null;
				tmp53_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp53_AST);
				match(NULLS);
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			}
			ignoreOrRespectNulls_AST = (antlr.collections.AST) currentAST.root;
			returnAST = ignoreOrRespectNulls_AST;
		}
		
		/// <summary>
		/// Repeats zero or more times: one to three dots followed by an identifier. Trace ".a..b":
		/// nodes ., a, ., ., b are returned as siblings. With no leading DOT the loop ends at once
		/// and the result is null.
		/// </summary>
		public void openDataSourceObjectName() {
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST openDataSourceObjectName_AST = null;
			
			for (;;) {
				// Two-token lookahead: a dot is consumed only when the token after it can continue
				// the name, otherwise the DOT is left for the caller.
				if ((LA(1) == DOT) && (tokenSet_31_.member(LA(2)))) {
					antlr.collections.AST tmp54_AST = null;
					tmp54_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp54_AST);
					match(DOT);
					{
						if ((LA(1) == DOT)) {
							antlr.collections.AST tmp55_AST = null;
							tmp55_AST = astFactory.create(LT(1));
							astFactory.addASTChild(ref currentAST, tmp55_AST);
							match(DOT);
							{
								// A third consecutive dot is the most accepted; after it an
								// identifier start is required.
								if ((LA(1) == DOT)) {
									antlr.collections.AST tmp56_AST = null;
									tmp56_AST = astFactory.create(LT(1));
									astFactory.addASTChild(ref currentAST, tmp56_AST);
									match(DOT);
								}
								else if ((tokenSet_2_.member(LA(1)))) {
								}
								else {
									throw new antlr.NoViableAltException(LT(1), getFilename());
								}
							}
						}
						else if ((tokenSet_2_.member(LA(1)))) {
						}
						else {
							throw new antlr.NoViableAltException(LT(1), getFilename());
						}
					}
					identifier();
					if (0 == inputState.guessing) {
						astFactory.addASTChild( ref currentAST, (antlr.collections.AST) returnAST );
					}
				}
				else {
					break;
				}
				
			}
			openDataSourceObjectName_AST = (antlr.collections.AST) currentAST.root;
			returnAST = openDataSourceObjectName_AST;
		}
		
		/// <summary>
		/// Wraps whatever openDataSourceUnknown returns under an ObjectName node whose text
		/// "ObjectName (ODS)" marks it apart from ObjectName nodes made elsewhere.
		/// </summary>
		public void openDataSourceObject() {
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST openDataSourceObject_AST = null;
			antlr.collections.AST tmp62_AST = null;
			
			openDataSourceUnknown();
			if (0 == inputState.guessing) {
				tmp62_AST = (antlr.collections.AST) returnAST;
			}
			if (0 == inputState.guessing) {
				openDataSourceObject_AST = (antlr.collections.AST) currentAST.root;
				openDataSourceObject_AST = astFactory.make((new antlr.collections.AST[] {astFactory.create(ObjectName, "ObjectName (ODS)"), tmp62_AST}));
				currentAST.root = openDataSourceObject_AST;
				if ( (null != openDataSourceObject_AST) && (null != openDataSourceObject_AST.getFirstChild()) )
				currentAST.child = openDataSourceObject_AST.getFirstChild();
				else
				currentAST.child = openDataSourceObject_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = openDataSourceObject_AST;
		}
		
		/// <summary>
		/// Parses a dotted name that is followed either by "(" or by "::identifier", and passes the
		/// flat token list to RewriteClrExpression. The first branch is chosen by two-token
		/// lookahead. The second branch handles the plain "identifier::identifier" form.
		/// </summary>
		public void objectNameWithDotOrColCol() {
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST objectNameWithDotOrColCol_AST = null;
			
			if ((tokenSet_31_.member(LA(1))) && (tokenSet_31_.member(LA(2)))) {
				// Any number of leading dots may precede the first identifier.
				for (;;) {
					if ((LA(1) == DOT)) {
						antlr.collections.AST tmp63_AST = null;
						tmp63_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp63_AST);
						match(DOT);
					}
					else {
						break;
					}
					
				}
				identifier();
				if (0 == inputState.guessing) {
					astFactory.addASTChild( ref currentAST, (antlr.collections.AST) returnAST );
				}
				{ // ( ... )+
				// _cnt312 counts the ".[identifier]" groups after the first identifier. At least
				// one is required, so the name must contain a dot.
				int _cnt312 = 0;
				for (;;) {
					if ((LA(1) == DOT)) {
						antlr.collections.AST tmp64_AST = null;
						tmp64_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp64_AST);
						match(DOT);
						{
							// An empty segment is allowed when LPAREN, DOT or COLCOL follows.
							// Trace "a..b(": a, then ".", an empty segment, then ". b", and
							// parsing stops before "(".
							if ((tokenSet_2_.member(LA(1)))) {
								identifier();
								if (0 == inputState.guessing) {
									astFactory.addASTChild( ref currentAST, (antlr.collections.AST) returnAST );
								}
							}
							else if ((LA(1) == LPAREN) || (LA(1) == DOT) || (LA(1) == COLCOL)) {
							}
							else {
								throw new antlr.NoViableAltException(LT(1), getFilename());
							}
						}
					}
					else {
						// A token that is not DOT ends the loop only after at least one group;
						// otherwise it is a syntax error.
						if (_cnt312 >= 1) { break; } else { throw new antlr.NoViableAltException(LT(1), getFilename()); }
					}
					
					_cnt312++;
				}
				}    // ( ... )+
				{
					// LPAREN is left unconsumed for the caller. COLCOL adds "::" and one more
					// identifier, and any other token throws.
					switch ( LA(1)) {
					case LPAREN:
					{
						break;
					}
					case COLCOL:
					{
						antlr.collections.AST tmp65_AST = null;
						tmp65_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp65_AST);
						match(COLCOL);
						identifier();
						if (0 == inputState.guessing) {
							astFactory.addASTChild( ref currentAST, (antlr.collections.AST) returnAST );
						}
						break;
					}
					default:
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					 }
				}
				if (0 == inputState.guessing) {
					objectNameWithDotOrColCol_AST = (antlr.collections.AST) currentAST.root;
					// RewriteClrExpression replaces the flat sibling list, and its result becomes
					// the root handed back through returnAST.
					objectNameWithDotOrColCol_AST = RewriteClrExpression(objectNameWithDotOrColCol_AST);
					currentAST.root = objectNameWithDotOrColCol_AST;
					if ( (null != objectNameWithDotOrColCol_AST) && (null != objectNameWithDotOrColCol_AST.getFirstChild()) )
					currentAST.child = objectNameWithDotOrColCol_AST.getFirstChild();
					else
					currentAST.child = objectNameWithDotOrColCol_AST;
					currentAST.advanceChildToEnd();
				}
				objectNameWithDotOrColCol_AST = (antlr.collections.AST) currentAST.root;
			}
			else if ((tokenSet_2_.member(LA(1))) && (LA(2) == COLCOL)) {
				// Trace "t::m": nodes t, ::, m are built and then rewritten the same way as the
				// dotted form.
				identifier();
				if (0 == inputState.guessing) {
					astFactory.addASTChild( ref currentAST, (antlr.collections.AST) returnAST );
				}
				antlr.collections.AST tmp66_AST = null;
				tmp66_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp66_AST);
				match(COLCOL);
				identifier();
				if (0 == inputState.guessing) {
					astFactory.addASTChild( ref currentAST, (antlr.collections.AST) returnAST );
				}
				if (0 == inputState.guessing) {
					objectNameWithDotOrColCol_AST = (antlr.collections.AST) currentAST.root;
					objectNameWithDotOrColCol_AST = RewriteClrExpression(objectNameWithDotOrColCol_AST);
					currentAST.root = objectNameWithDotOrColCol_AST;
					if ( (null != objectNameWithDotOrColCol_AST) && (null != objectNameWithDotOrColCol_AST.getFirstChild()) )
					currentAST.child = objectNameWithDotOrColCol_AST.getFirstChild();
					else
					currentAST.child = objectNameWithDotOrColCol_AST;
					currentAST.advanceChildToEnd();
				}
				objectNameWithDotOrColCol_AST = (antlr.collections.AST) currentAST.root;
			}
			else {
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			
			returnAST = objectNameWithDotOrColCol_AST;
		}
		
		/// <summary>
		/// Parses a column name made of dot-separated identifiers and wraps it in a
		/// NoStoreColumnName node. An OPENDATASOURCE form is handed to openDataSourceColumn and
		/// returned unwrapped.
		/// </summary>
		public void noStoreColumnName() {
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST noStoreColumnName_AST = null;
			
			if ((tokenSet_31_.member(LA(1)))) {
				{
					// Before the first identifier, at most two leading dots are accepted; later
					// groups accept up to three.
					if ((LA(1) == DOT)) {
						antlr.collections.AST tmp70_AST = null;
						tmp70_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp70_AST);
						match(DOT);
						{
							if ((LA(1) == DOT)) {
								antlr.collections.AST tmp71_AST = null;
								tmp71_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp71_AST);
								match(DOT);
							}
							else if ((tokenSet_2_.member(LA(1)))) {
							}
							else {
								throw new antlr.NoViableAltException(LT(1), getFilename());
							}
						}
					}
					else if ((tokenSet_2_.member(LA(1)))) {
					}
					else {
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
				}
				identifier();
				if (0 == inputState.guessing) {
					astFactory.addASTChild( ref currentAST, (antlr.collections.AST) returnAST );
				}
				{ // ( ... )*
				for (;;) {
					// Each further group is one to three dots and then an identifier. Trace
					// "s..c": s, then DOT, DOT, and c.
					if ((LA(1) == DOT)) {
						antlr.collections.AST tmp72_AST = null;
						tmp72_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp72_AST);
						match(DOT);
						{
							if ((LA(1) == DOT)) {
								antlr.collections.AST tmp73_AST = null;
								tmp73_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, tmp73_AST);
								match(DOT);
								{
									if ((LA(1) == DOT)) {
										antlr.collections.AST tmp74_AST = null;
										tmp74_AST = astFactory.create(LT(1));
										astFactory.addASTChild(ref currentAST, tmp74_AST);
										match(DOT);
									}
									else if ((tokenSet_2_.member(LA(1)))) {
									}
									else {
										throw new antlr.NoViableAltException(LT(1), getFilename());
									}
								}
							}
							else if ((tokenSet_2_.member(LA(1)))) {
							}
							else {
								throw new antlr.NoViableAltException(LT(1), getFilename());
							}
						}
						identifier();
						if (0 == inputState.guessing) {
							astFactory.addASTChild( ref currentAST, (antlr.collections.AST) returnAST );
						}
					}
					else {
						break;
					}
					
				}
				}    // ( ... )*
				if (0 == inputState.guessing) {
					noStoreColumnName_AST = (antlr.collections.AST) currentAST.root;
					// The whole sibling list starting at the first node becomes the children of
					// the new NoStoreColumnName root.
					noStoreColumnName_AST = astFactory.make((new antlr.collections.AST[] {astFactory.create(NoStoreColumnName, "NoStoreColumnName"), noStoreColumnName_AST}));
					currentAST.root = noStoreColumnName_AST;
					if ( (null != noStoreColumnName_AST) && (null != noStoreColumnName_AST.getFirstChild()) )
					currentAST.child = noStoreColumnName_AST.getFirstChild();
					else
					currentAST.child = noStoreColumnName_AST;
					currentAST.advanceChildToEnd();
				}
				noStoreColumnName_AST = (antlr.collections.AST) currentAST.root;
			}
			else if ((LA(1) == OPENDATASOURCE)) {
				// This branch builds no wrapper; the OPENDATASOURCE tree is added as it comes back
				// from openDataSourceColumn.
				openDataSourceColumn();
				if (0 == inputState.guessing) {
					astFactory.addASTChild( ref currentAST, (antlr.collections.AST) returnAST );
				}
				noStoreColumnName_AST = (antlr.collections.AST) currentAST.root;
			}
			else {
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			
			returnAST = noStoreColumnName_AST;
		}
	}
}
