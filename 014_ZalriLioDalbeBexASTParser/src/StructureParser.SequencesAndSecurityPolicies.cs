/*
 * Parses several T-SQL statement fragments into ANTLR 2 syntax trees: search property list
 * changes, sequence options, security policy clauses and plain function calls. Each method handles
 * one grammar rule. It reads tokens with LA/LT, consumes them with match, and leaves its tree in
 * the shared returnAST field, which the caller reads right after the call and before the next rule
 * call overwrites it. A rule either builds its tree step by step with addASTChild into a local
 * ASTPair, or collects token nodes in locals and assembles them with astFactory.make at the end.
 * While inputState.guessing is above zero, during the probe in alterSecurityPolicyStatement, no
 * trees are stored and only token matching matters.
 */
using antlr.collections;
using antlr.collections.impl;
using Debug = System.Diagnostics.Debug;

namespace ZalriLio.DalbeBex.ASTParser {
	internal partial class StructureParser : antlr.LLkParser, IStructureParser{
		
		/// <summary>
		/// Starts at the SEARCH token, so any keyword before it is matched by the caller. After
		/// SEARCH PROPERTY LIST and the list name, exactly one of two tails is required: ADD 'name'
		/// WITH ( options ) or DROP 'name'. The matched pieces are kept in locals and joined into
		/// one flat sibling chain at the end, not appended as they are read.
		/// </summary>
		public void alterSearchPropertyListStatement() {		
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST alterSearchPropertyListStatement_AST = null;
			antlr.IToken  s = null;
			antlr.collections.AST s_AST = null;
			antlr.IToken  p = null;
			antlr.collections.AST p_AST = null;
			antlr.IToken  l = null;
			antlr.collections.AST l_AST = null;
			antlr.collections.AST o_AST = null;
			antlr.collections.AST additional_AST = null;
			antlr.collections.AST drop_AST = null;
			antlr.IToken  dr = null;
			antlr.collections.AST dr_AST = null;
			antlr.collections.AST o1_AST = null;
			antlr.IToken  rp = null;
			antlr.collections.AST rp_AST = null;
			antlr.IToken  d = null;
			antlr.collections.AST d_AST = null;
			
				// The SEARCH, PROPERTY and LIST token nodes are kept apart so they can be merged
				// into a single statement node when the tree is assembled.
				s = LT(1);
				s_AST = astFactory.create(s);
				
			match(SEARCH);
			
				p = LT(1);
				p_AST = astFactory.create(p);
				
			match(PROPERTY);
			
				l = LT(1);
				l_AST = astFactory.create(l);
				
			match(LIST);
			// objectName leaves its tree in returnAST. It must be copied here, because the next
			// rule call replaces returnAST.
			objectName();
			// While guessing, sub-rules store no trees, so returnAST is only read when guessing is
			// zero. The same guard comes after every rule call in this class.
			if (0 == inputState.guessing)
			{
				o_AST = (antlr.collections.AST)returnAST;
			}
			{
			// One token of lookahead chooses the tail. Any token other than ADD or DROP raises
			// NoViableAltException, so a statement with neither tail is rejected.
			switch ( LA(1) )
			{
			case ADD:
			{
				{
				astFactory.create(LT(1));
				match(ADD);
				}
				// The string after ADD is the property name. It is stored in additional_AST so
				// that the ADD and DROP branches fill different locals.
				stringLiteral();
				if (0 == inputState.guessing)
				{
					additional_AST = (antlr.collections.AST)returnAST;
				}
				
					// The WITH token is kept because it becomes the head of the option subtree.
					// LPAREN is consumed without a node.
					dr = LT(1);
					dr_AST = astFactory.create(dr);
					
				match(WITH);
				match(LPAREN);
				searchPropertyListWithOptionList();
				if (0 == inputState.guessing)
				{
					o1_AST = (antlr.collections.AST)returnAST;
				}
				
					// The closing parenthesis is kept as a node and ends up last in the assembled
					// chain.
					rp = LT(1);
					rp_AST = astFactory.create(rp);
					
				match(RPAREN);
				break;
			}
			case DROP:
			{
				{
				// The DROP keyword node is kept. In the assembled chain it comes after the dropped
				// property's string.
				d = LT(1);
				d_AST = astFactory.create(d);
				match(DROP);
				}
				stringLiteral();
				if (0 == inputState.guessing)
				{
					drop_AST = (antlr.collections.AST)returnAST;
				}
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			}
			if ( 0 == inputState.guessing )
			{
				alterSearchPropertyListStatement_AST = (antlr.collections.AST)currentAST.root;
				// The outer make has a null root, so ASTFactory.make skips null entries and links
				// the rest as a flat sibling chain headed by the first one. That head is the node
				// created with type 7, with the merged SEARCH PROPERTY LIST node as its child. For
				// ADD 'p' WITH (...), the chain is [head, name, 'p', WITH(options), RPAREN]. For
				// DROP 'p', the WITH subtree is null because dr_AST and o1_AST are both null, so
				// the chain is [head, name, 'p', DROP].
				alterSearchPropertyListStatement_AST = (antlr.collections.AST)astFactory.make(new antlr.collections.AST[] { null, astFactory.make(new antlr.collections.AST[] { astFactory.create(7), NodeByCombiningTokens(AlterSearchPropertyListStatement, s_AST, p_AST, l_AST) }), o_AST, (additional_AST != null) ? additional_AST : drop_AST, astFactory.make(new antlr.collections.AST[] { dr_AST, o1_AST }), d_AST, rp_AST });
				currentAST.root = alterSearchPropertyListStatement_AST;
				// The child pointer is moved to the last node so that anything later added to this
				// pair is appended after the assembled chain, not inserted into it.
				if ( (null != alterSearchPropertyListStatement_AST) && (null != alterSearchPropertyListStatement_AST.getFirstChild()) )
					currentAST.child = alterSearchPropertyListStatement_AST.getFirstChild();
				else
					currentAST.child = alterSearchPropertyListStatement_AST;
				currentAST.advanceChildToEnd();
			}
			// When guessing, the tree local is still null, so callers receive null.
			returnAST = alterSearchPropertyListStatement_AST;
		}
		
		/// <summary>
		/// Parses one or more options separated by commas. The first option added with addASTChild
		/// becomes the root. Each later option is linked as its next sibling, giving a flat chain,
		/// and the commas are dropped.
		/// </summary>
		public void searchPropertyListWithOptionList() {		
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST searchPropertyListWithOptionList_AST = null;
			
			searchPropertyListWithOption();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild( ref currentAST, returnAST );
			}
			{ // ( ... )*
				for (;;)
				{
				// The loop runs only while a COMMA follows. A trailing comma with no option after
				// it fails inside searchPropertyListWithOption, in its default case.
				if ((LA(1)==COMMA))
				{
					match(COMMA);
					searchPropertyListWithOption();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild( ref currentAST, returnAST );
					}
				}
				else
				{
					break;
				}
				
				}
			}    // ( ... )*
			// The result is the first option's tree. The remaining options hang off it as
			// siblings, not as children.
			searchPropertyListWithOptionList_AST = (antlr.collections.AST)currentAST.root;
			returnAST = searchPropertyListWithOptionList_AST;
		}
		
		/// <summary>
		/// Parses one KEYWORD = value option. The keyword node becomes the root, the value is its
		/// only child, and EQUALS is dropped. For example, PROPERTY_INT_ID = 5 gives
		/// PROPERTY_INT_ID with child 5.
		/// </summary>
		public void searchPropertyListWithOption() {		
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST searchPropertyListWithOption_AST = null;
			antlr.collections.AST id_AST = null;
			antlr.collections.AST str_AST = null;
			antlr.IToken  i = null;
			antlr.collections.AST i_AST = null;
			
			switch ( LA(1) )
			{
			// PROPERTY_SET_GUID takes its value as a string literal, not as an identifier token.
			case PROPERTY_SET_GUID:
			{
				antlr.collections.AST tmp13_AST = null;
				tmp13_AST = astFactory.create(LT(1));
				match(PROPERTY_SET_GUID);
				{
				match(EQUALS);
				}
				stringLiteral();
				if (0 == inputState.guessing)
				{
					id_AST = (antlr.collections.AST)returnAST;
				}
				if ( 0 == inputState.guessing )
				{
					searchPropertyListWithOption_AST = (antlr.collections.AST)currentAST.root;
					searchPropertyListWithOption_AST = (antlr.collections.AST)astFactory.make(new antlr.collections.AST[] { tmp13_AST, id_AST });
					currentAST.root = searchPropertyListWithOption_AST;
					if ( (null != searchPropertyListWithOption_AST) && (null != searchPropertyListWithOption_AST.getFirstChild()) )
						currentAST.child = searchPropertyListWithOption_AST.getFirstChild();
					else
						currentAST.child = searchPropertyListWithOption_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case PROPERTY_INT_ID:
			{
				antlr.collections.AST tmp15_AST = null;
				tmp15_AST = astFactory.create(LT(1));
				match(PROPERTY_INT_ID);
				{
				match(EQUALS);
				}
				
					i = LT(1);
					i_AST = astFactory.create(i);
					
				// Only an Integer token is accepted here, not integerOrNegative, so a leading
				// minus sign is rejected for this option.
				match(Integer);
				if ( 0 == inputState.guessing )
				{
					searchPropertyListWithOption_AST = (antlr.collections.AST)currentAST.root;
					searchPropertyListWithOption_AST = (antlr.collections.AST)astFactory.make(new antlr.collections.AST[] { tmp15_AST, i_AST });
					currentAST.root = searchPropertyListWithOption_AST;
					if ( (null != searchPropertyListWithOption_AST) && (null != searchPropertyListWithOption_AST.getFirstChild()) )
						currentAST.child = searchPropertyListWithOption_AST.getFirstChild();
					else
						currentAST.child = searchPropertyListWithOption_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			// PROPERTY_DESCRIPTION takes a string literal, stored in str_AST as the child.
			case PROPERTY_DESCRIPTION:
			{
				antlr.collections.AST tmp17_AST = null;
				tmp17_AST = astFactory.create(LT(1));
				match(PROPERTY_DESCRIPTION);
				{
				match(EQUALS);
				}
				stringLiteral();
				if (0 == inputState.guessing)
				{
					str_AST = (antlr.collections.AST)returnAST;
				}
				if ( 0 == inputState.guessing )
				{
					searchPropertyListWithOption_AST = (antlr.collections.AST)currentAST.root;
					searchPropertyListWithOption_AST = (antlr.collections.AST)astFactory.make(new antlr.collections.AST[] { tmp17_AST, str_AST });
					currentAST.root = searchPropertyListWithOption_AST;
					if ( (null != searchPropertyListWithOption_AST) && (null != searchPropertyListWithOption_AST.getFirstChild()) )
						currentAST.child = searchPropertyListWithOption_AST.getFirstChild();
					else
						currentAST.child = searchPropertyListWithOption_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			default:
			{
				// Any other token at the start of an option, such as a trailing comma's successor,
				// ends parsing with NoViableAltException.
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			}
			returnAST = searchPropertyListWithOption_AST;
		}
		
		/// <summary>
		/// Parses one option of a sequence definition: AS datatype, START WITH value, or one of the
		/// options shared with alterSequenceBody. Each option becomes one node with its value as a
		/// child. For START WITH -5, that is a StartWith node merged from START and WITH, with the
		/// integerOrNegative tree for -5 as its child.
		/// </summary>
		public void createSequenceBody() {		
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST createSequenceBody_AST = null;
			antlr.IToken  at = null;
			antlr.collections.AST at_AST = null;
			antlr.collections.AST dt_AST = null;
			antlr.IToken  s = null;
			antlr.collections.AST s_AST = null;
			antlr.IToken  wi = null;
			antlr.collections.AST wi_AST = null;
			antlr.collections.AST sv_AST = null;
			
			switch ( LA(1) )
			{
			case AS:
			{
				{
				
					at = LT(1);
					at_AST = astFactory.create(at);
					
					match(AS);
					dataType();
					if (0 == inputState.guessing)
					{
						dt_AST = (antlr.collections.AST)returnAST;
					}
					if ( 0 == inputState.guessing )
					{
						createSequenceBody_AST = (antlr.collections.AST)currentAST.root;
						// The AS token is merged into an AsType node, and the data type tree
						// becomes its single child.
						createSequenceBody_AST = (antlr.collections.AST)astFactory.make(new antlr.collections.AST[] { NodeByCombiningTokens(AsType, at_AST), dt_AST });
						currentAST.root = createSequenceBody_AST;
						if ( (null != createSequenceBody_AST) && (null != createSequenceBody_AST.getFirstChild()) )
							currentAST.child = createSequenceBody_AST.getFirstChild();
						else
							currentAST.child = createSequenceBody_AST;
						currentAST.advanceChildToEnd();
					}
				}
				break;
			}
			case START:
			{
				{
				
					s = LT(1);
					s_AST = astFactory.create(s);
					
					match(START);
					
						wi = LT(1);
						wi_AST = astFactory.create(wi);
						
					match(WITH);
					integerOrNegative();
					if (0 == inputState.guessing)
					{
						sv_AST = (antlr.collections.AST)returnAST;
					}
					if ( 0 == inputState.guessing )
					{
						createSequenceBody_AST = (antlr.collections.AST)currentAST.root;
						// Both START and WITH go into the merged StartWith node, so only the value
						// remains as a child.
						createSequenceBody_AST = (antlr.collections.AST)astFactory.make(new antlr.collections.AST[] { NodeByCombiningTokens(StartWith, s_AST, wi_AST), sv_AST });
						currentAST.root = createSequenceBody_AST;
						if ( (null != createSequenceBody_AST) && (null != createSequenceBody_AST.getFirstChild()) )
							currentAST.child = createSequenceBody_AST.getFirstChild();
						else
							currentAST.child = createSequenceBody_AST;
						currentAST.advanceChildToEnd();
					}
				}
				break;
			}
			// These six token types are the ones sequenceBodyArgument can start with. NO is passed
			// on as well, and that rule picks the NO variant from the second token.
			case INCREMENT:
			case MINVALUE:
			case NO:
			case MAXVALUE:
			case CYCLE:
			case CACHE:
			{
				sequenceBodyArgument();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild( ref currentAST, returnAST );
				}
				// The delegated rule's tree becomes this rule's result without being wrapped.
				createSequenceBody_AST = (antlr.collections.AST)currentAST.root;
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			}
			returnAST = createSequenceBody_AST;
		}
		
		/// <summary>
		/// Starts at SEQUENCE, whose node becomes the root of the pair because it is added first.
		/// The sequence name and every option follow as siblings in one flat chain. Zero or more
		/// options are allowed.
		/// </summary>
		public void alterSequenceStatement() {		
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST alterSequenceStatement_AST = null;
			antlr.collections.AST atom_AST = null;
			
			{
			atom_AST = astFactory.create(LT(1));
			astFactory.addASTChild( ref currentAST, atom_AST);
			match(SEQUENCE);
			objectName();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild( ref currentAST, returnAST );
			}
			{ // ( ... )*
				for (;;)
				{
				// The loop continues only while the next two tokens fit the option sets. When they
				// do not, the loop ends without an error, so a bare sequence name with no options
				// parses.
				if ((tokenSet_87_.member(LA(1))) && (tokenSet_88_.member(LA(2))))
				{
					alterSequenceBody();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild( ref currentAST, returnAST );
					}
				}
				else
				{
					break;
				}
				
				}
			}    // ( ... )*
			// The result is the SEQUENCE node, with the name and options as its following
			// siblings.
			alterSequenceStatement_AST = (antlr.collections.AST)currentAST.root;
			}
			returnAST = alterSequenceStatement_AST;
		}
		
		/// <summary>
		/// Parses one option of a sequence change: RESTART with an optional WITH value, or one of
		/// the options shared with createSequenceBody.
		/// </summary>
		public void alterSequenceBody() {		
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST alterSequenceBody_AST = null;
			antlr.IToken  st = null;
			antlr.collections.AST st_AST = null;
			antlr.IToken  sg = null;
			antlr.collections.AST sg_AST = null;
			antlr.collections.AST sv_AST = null;
			
			switch ( LA(1) )
			{
			case RESTART:
			{
				{
				
					st = LT(1);
					st_AST = astFactory.create(st);
					
					match(RESTART);
					{
					// WITH is taken only when an Integer or MINUS follows it. This keeps a WITH
					// that starts something else from being swallowed. The empty alternative needs
					// the next two tokens in tokenSet_10_ and tokenSet_65_. Anything else throws.
					if ((LA(1)==WITH) && (LA(2)==Integer||LA(2)==MINUS))
					{
						
							sg = LT(1);
							sg_AST = astFactory.create(sg);
							
						match(WITH);
						integerOrNegative();
						if (0 == inputState.guessing)
						{
							sv_AST = (antlr.collections.AST)returnAST;
						}
					}
					else if ((tokenSet_10_.member(LA(1))) && (tokenSet_65_.member(LA(2)))) {
					}
					else
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					
					}
					if ( 0 == inputState.guessing )
					{
						alterSequenceBody_AST = (antlr.collections.AST)currentAST.root;
						// RESTART produces a StartWith node, merged from RESTART and WITH when
						// present. For a bare RESTART, sg_AST and sv_AST are null, and make skips
						// the null child, so the node has no children.
						alterSequenceBody_AST = (antlr.collections.AST)astFactory.make(new antlr.collections.AST[] { NodeByCombiningTokens(StartWith, st_AST, sg_AST), sv_AST });
						currentAST.root = alterSequenceBody_AST;
						if ( (null != alterSequenceBody_AST) && (null != alterSequenceBody_AST.getFirstChild()) )
							currentAST.child = alterSequenceBody_AST.getFirstChild();
						else
							currentAST.child = alterSequenceBody_AST;
						currentAST.advanceChildToEnd();
					}
				}
				break;
			}
			case INCREMENT:
			case MINVALUE:
			case NO:
			case MAXVALUE:
			case CYCLE:
			case CACHE:
			{
				sequenceBodyArgument();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild( ref currentAST, returnAST );
				}
				// The shared option's tree is returned as this rule's result without being
				// wrapped.
				alterSequenceBody_AST = (antlr.collections.AST)currentAST.root;
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			}
			returnAST = alterSequenceBody_AST;
		}
		
		/// <summary>
		/// Parses one shared sequence option into a node whose type names the option. A numeric
		/// value, when present, is its only child. Single-keyword starts are chosen by the switch.
		/// NO is not a case label, so it reaches the default branch, where the second token
		/// decides. For example, CACHE 20 gives Cache with child 20, and NO CACHE gives NoCache
		/// with no children.
		/// </summary>
		public void sequenceBodyArgument() {		
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST sequenceBodyArgument_AST = null;
			antlr.IToken  n = null;
			antlr.collections.AST n_AST = null;
			antlr.IToken  b = null;
			antlr.collections.AST b_AST = null;
			antlr.collections.AST sv_AST = null;
			antlr.IToken  m = null;
			antlr.collections.AST m_AST = null;
			antlr.collections.AST mnVal_AST = null;
			antlr.IToken  x = null;
			antlr.collections.AST x_AST = null;
			antlr.collections.AST mxVal_AST = null;
			antlr.IToken  c = null;
			antlr.collections.AST c_AST = null;
			antlr.IToken  ca = null;
			antlr.collections.AST ca_AST = null;
			antlr.collections.AST cacheAmount_AST = null;
			
			switch ( LA(1) )
			{
			case INCREMENT:
			{
				{
				
					n = LT(1);
					n_AST = astFactory.create(n);
					
					match(INCREMENT);
					
						b = LT(1);
						b_AST = astFactory.create(b);
						
					// BY is required after INCREMENT. Both tokens are merged into the IncrementBy
					// node.
					match(BY);
					integerOrNegative();
					if (0 == inputState.guessing)
					{
						sv_AST = (antlr.collections.AST)returnAST;
					}
					if ( 0 == inputState.guessing )
					{
						sequenceBodyArgument_AST = (antlr.collections.AST)currentAST.root;
						sequenceBodyArgument_AST = (antlr.collections.AST)astFactory.make(new antlr.collections.AST[] { NodeByCombiningTokens(IncrementBy, n_AST, b_AST), sv_AST });
						currentAST.root = sequenceBodyArgument_AST;
						if ( (null != sequenceBodyArgument_AST) && (null != sequenceBodyArgument_AST.getFirstChild()) )
							currentAST.child = sequenceBodyArgument_AST.getFirstChild();
						else
							currentAST.child = sequenceBodyArgument_AST;
						currentAST.advanceChildToEnd();
					}
				}
				break;
			}
			case MINVALUE:
			{
				{
				
					m = LT(1);
					m_AST = astFactory.create(m);
					
					match(MINVALUE);
					// MINVALUE takes its value directly, with no keyword in between. The value may
					// be negative through integerOrNegative.
					integerOrNegative();
					if (0 == inputState.guessing)
					{
						mnVal_AST = (antlr.collections.AST)returnAST;
					}
					if ( 0 == inputState.guessing )
					{
						sequenceBodyArgument_AST = (antlr.collections.AST)currentAST.root;
						sequenceBodyArgument_AST = (antlr.collections.AST)astFactory.make(new antlr.collections.AST[] { NodeByCombiningTokens(MinValue, m_AST), mnVal_AST });
						currentAST.root = sequenceBodyArgument_AST;
						if ( (null != sequenceBodyArgument_AST) && (null != sequenceBodyArgument_AST.getFirstChild()) )
							currentAST.child = sequenceBodyArgument_AST.getFirstChild();
						else
							currentAST.child = sequenceBodyArgument_AST;
						currentAST.advanceChildToEnd();
					}
				}
				break;
			}
			case MAXVALUE:
			{
				{
				
					x = LT(1);
					x_AST = astFactory.create(x);
					
					match(MAXVALUE);
					integerOrNegative();
					if (0 == inputState.guessing)
					{
						mxVal_AST = (antlr.collections.AST)returnAST;
					}
					if ( 0 == inputState.guessing )
					{
						sequenceBodyArgument_AST = (antlr.collections.AST)currentAST.root;
						sequenceBodyArgument_AST = (antlr.collections.AST)astFactory.make(new antlr.collections.AST[] { NodeByCombiningTokens(MaxValue, x_AST), mxVal_AST });
						currentAST.root = sequenceBodyArgument_AST;
						if ( (null != sequenceBodyArgument_AST) && (null != sequenceBodyArgument_AST.getFirstChild()) )
							currentAST.child = sequenceBodyArgument_AST.getFirstChild();
						else
							currentAST.child = sequenceBodyArgument_AST;
						currentAST.advanceChildToEnd();
					}
				}
				break;
			}
			case CYCLE:
			{
				{
				
					c = LT(1);
					c_AST = astFactory.create(c);
					
					match(CYCLE);
					// CYCLE takes no value, so the Cycle node is built with no children.
					if ( 0 == inputState.guessing )
					{
						sequenceBodyArgument_AST = (antlr.collections.AST)currentAST.root;
						sequenceBodyArgument_AST = (antlr.collections.AST)astFactory.make(new antlr.collections.AST[] { NodeByCombiningTokens(Cycle, c_AST) });
						currentAST.root = sequenceBodyArgument_AST;
						if ( (null != sequenceBodyArgument_AST) && (null != sequenceBodyArgument_AST.getFirstChild()) )
							currentAST.child = sequenceBodyArgument_AST.getFirstChild();
						else
							currentAST.child = sequenceBodyArgument_AST;
						currentAST.advanceChildToEnd();
					}
				}
				break;
			}
			case CACHE:
			{
				{
				
					ca = LT(1);
					ca_AST = astFactory.create(ca);
					
					match(CACHE);
					{
					// The cache amount is optional. It is parsed when an Integer or MINUS follows,
					// skipped when the next token is in tokenSet_73_, and rejected otherwise.
					if ((LA(1)==Integer||LA(1)==MINUS))
					{
						integerOrNegative();
						if (0 == inputState.guessing)
						{
							cacheAmount_AST = (antlr.collections.AST)returnAST;
						}
					}
					else if ((tokenSet_73_.member(LA(1)))) {
					}
					else
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					
					}
					if ( 0 == inputState.guessing )
					{
						sequenceBodyArgument_AST = (antlr.collections.AST)currentAST.root;
						// For a bare CACHE, cacheAmount_AST is null and make skips it, so the
						// Cache node has no child.
						sequenceBodyArgument_AST = (antlr.collections.AST)astFactory.make(new antlr.collections.AST[] { NodeByCombiningTokens(Cache, ca_AST), cacheAmount_AST });
						currentAST.root = sequenceBodyArgument_AST;
						if ( (null != sequenceBodyArgument_AST) && (null != sequenceBodyArgument_AST.getFirstChild()) )
							currentAST.child = sequenceBodyArgument_AST.getFirstChild();
						else
							currentAST.child = sequenceBodyArgument_AST;
						currentAST.advanceChildToEnd();
					}
				}
				break;
			}
			default:
				// NO on its own does not show which option follows, so two tokens of lookahead are
				// needed. NO followed by anything other than MINVALUE, MAXVALUE, CYCLE or CACHE
				// throws in the final else.
				if ((LA(1)==NO) && (LA(2)==MINVALUE)) {
					{
					
						antlr.collections.AST tmp30_AST = null;
						tmp30_AST = astFactory.create(LT(1));
						match(NO);
						
							antlr.collections.AST tmp31_AST = null;
							tmp31_AST = astFactory.create(LT(1));
							
						match(MINVALUE);
						if ( 0 == inputState.guessing )
						{
							sequenceBodyArgument_AST = (antlr.collections.AST)currentAST.root;
							// Both keywords are merged into one NoMinValue node, which has no
							// children.
							sequenceBodyArgument_AST = (antlr.collections.AST)astFactory.make(new antlr.collections.AST[] { NodeByCombiningTokens(NoMinValue, tmp30_AST, tmp31_AST) });
							currentAST.root = sequenceBodyArgument_AST;
							if ( (null != sequenceBodyArgument_AST) && (null != sequenceBodyArgument_AST.getFirstChild()) )
								currentAST.child = sequenceBodyArgument_AST.getFirstChild();
							else
								currentAST.child = sequenceBodyArgument_AST;
							currentAST.advanceChildToEnd();
						}
					}
				}
				else if ((LA(1)==NO) && (LA(2)==MAXVALUE)) {
					{
					
						antlr.collections.AST tmp33_AST = null;
						tmp33_AST = astFactory.create(LT(1));
						match(NO);
						
							antlr.collections.AST tmp34_AST = null;
							tmp34_AST = astFactory.create(LT(1));
							
						match(MAXVALUE);
						if ( 0 == inputState.guessing )
						{
							sequenceBodyArgument_AST = (antlr.collections.AST)currentAST.root;
							sequenceBodyArgument_AST = (antlr.collections.AST)astFactory.make(new antlr.collections.AST[] { NodeByCombiningTokens(NoMaxValue, tmp33_AST, tmp34_AST) });
							currentAST.root = sequenceBodyArgument_AST;
							if ( (null != sequenceBodyArgument_AST) && (null != sequenceBodyArgument_AST.getFirstChild()) )
								currentAST.child = sequenceBodyArgument_AST.getFirstChild();
							else
								currentAST.child = sequenceBodyArgument_AST;
							currentAST.advanceChildToEnd();
						}
					}
				}
				else if ((LA(1)==NO) && (LA(2)==CYCLE)) {
					{
					
						antlr.collections.AST tmp36_AST = null;
						tmp36_AST = astFactory.create(LT(1));
						match(NO);
						
							antlr.collections.AST tmp37_AST = null;
							tmp37_AST = astFactory.create(LT(1));
							
						match(CYCLE);
						if ( 0 == inputState.guessing )
						{
							sequenceBodyArgument_AST = (antlr.collections.AST)currentAST.root;
							sequenceBodyArgument_AST = (antlr.collections.AST)astFactory.make(new antlr.collections.AST[] { NodeByCombiningTokens(NoCycle, tmp36_AST, tmp37_AST) });
							currentAST.root = sequenceBodyArgument_AST;
							if ( (null != sequenceBodyArgument_AST) && (null != sequenceBodyArgument_AST.getFirstChild()) )
								currentAST.child = sequenceBodyArgument_AST.getFirstChild();
							else
								currentAST.child = sequenceBodyArgument_AST;
							currentAST.advanceChildToEnd();
						}
					}
				}
				else if ((LA(1)==NO) && (LA(2)==CACHE)) {
					{
					
						antlr.collections.AST tmp39_AST = null;
						tmp39_AST = astFactory.create(LT(1));
						match(NO);
						
							antlr.collections.AST tmp40_AST = null;
							tmp40_AST = astFactory.create(LT(1));
							
						match(CACHE);
						if ( 0 == inputState.guessing )
						{
							sequenceBodyArgument_AST = (antlr.collections.AST)currentAST.root;
							sequenceBodyArgument_AST = (antlr.collections.AST)astFactory.make(new antlr.collections.AST[] { NodeByCombiningTokens(NoCache, tmp39_AST, tmp40_AST) });
							currentAST.root = sequenceBodyArgument_AST;
							if ( (null != sequenceBodyArgument_AST) && (null != sequenceBodyArgument_AST.getFirstChild()) )
								currentAST.child = sequenceBodyArgument_AST.getFirstChild();
							else
								currentAST.child = sequenceBodyArgument_AST;
							currentAST.advanceChildToEnd();
						}
					}
				}
				else
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				break;
			}
			returnAST = sequenceBodyArgument_AST;
		}
		
		/// <summary>
		/// Parses ADD or ALTER, then FILTER PREDICATE function ON object. The result is an
		/// AddFilterPredicateClause node merged from the ADD, FILTER and PREDICATE tokens, with the
		/// function tree and the target object name as children. The ON token is not kept.
		/// </summary>
		public void addFilterPredicateClause() {		
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST addFilterPredicateClause_AST = null;
			antlr.IToken  ad = null;
			antlr.collections.AST ad_AST = null;
			antlr.IToken  fi = null;
			antlr.collections.AST fi_AST = null;
			antlr.IToken  p = null;
			antlr.collections.AST p_AST = null;
			antlr.collections.AST fn_AST = null;
			antlr.collections.AST on_AST = null;
			
			switch ( LA(1) )
			{
			case ALTER:
			{
				// In the ALTER branch, ad_AST stays null, and that null is what gets passed to
				// NodeByCombiningTokens later.
				astFactory.create(LT(1));
				match(ALTER);
				break;
			}
			case ADD:
			{
				
					ad = LT(1);
					ad_AST = astFactory.create(ad);
					
				match(ADD);
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			}
			
				fi = LT(1);
				fi_AST = astFactory.create(fi);
				
			match(FILTER);
			
				p = LT(1);
				p_AST = astFactory.create(p);
				
			match(PREDICATE);
			// normalFunction returns a Function node with the function name and parameters beneath
			// it. That node is stored as the first child.
			normalFunction();
			if (0 == inputState.guessing)
			{
				fn_AST = (antlr.collections.AST)returnAST;
			}
			astFactory.create(LT(1));
			match(ON);
			objectName();
			if (0 == inputState.guessing)
			{
				on_AST = (antlr.collections.AST)returnAST;
			}
			if ( 0 == inputState.guessing )
			{
				addFilterPredicateClause_AST = (antlr.collections.AST)currentAST.root;
				// The order of the make entries fixes the child order: function first, then target
				// object.
				addFilterPredicateClause_AST = (antlr.collections.AST)astFactory.make(new antlr.collections.AST[] { NodeByCombiningTokens(AddFilterPredicateClause, ad_AST, fi_AST, p_AST), fn_AST, on_AST });
				currentAST.root = addFilterPredicateClause_AST;
				if ( (null != addFilterPredicateClause_AST) && (null != addFilterPredicateClause_AST.getFirstChild()) )
					currentAST.child = addFilterPredicateClause_AST.getFirstChild();
				else
					currentAST.child = addFilterPredicateClause_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = addFilterPredicateClause_AST;
		}
		
		/// <summary>
		/// Works like addFilterPredicateClause, but with BLOCK instead of FILTER. It also accepts
		/// an optional AFTER or BEFORE INSERT, UPDATE or DELETE operation after the target object,
		/// which becomes a third child.
		/// </summary>
		public void addBlockPredicateClause() {		
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST addBlockPredicateClause_AST = null;
			antlr.IToken  ad = null;
			antlr.collections.AST ad_AST = null;
			antlr.IToken  bl = null;
			antlr.collections.AST bl_AST = null;
			antlr.IToken  p = null;
			antlr.collections.AST p_AST = null;
			antlr.collections.AST fn_AST = null;
			antlr.collections.AST on_AST = null;
			antlr.collections.AST bdo_AST = null;
			
			switch ( LA(1) )
			{
			case ALTER:
			{
				astFactory.create(LT(1));
				match(ALTER);
				break;
			}
			case ADD:
			{
				
					ad = LT(1);
					ad_AST = astFactory.create(ad);
					
				match(ADD);
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			}
			
				bl = LT(1);
				bl_AST = astFactory.create(bl);
				
			match(BLOCK);
			
				p = LT(1);
				p_AST = astFactory.create(p);
				
			match(PREDICATE);
			normalFunction();
			if (0 == inputState.guessing)
			{
				fn_AST = (antlr.collections.AST)returnAST;
			}
			astFactory.create(LT(1));
			match(ON);
			objectName();
			if (0 == inputState.guessing)
			{
				on_AST = (antlr.collections.AST)returnAST;
			}
			{
			// Both tokens are checked so that AFTER or BEFORE is only taken when a DML keyword
			// follows. The empty alternative needs the next two tokens in tokenSet_89_ and
			// tokenSet_51_. Otherwise NoViableAltException is raised.
			if ((LA(1)==AFTER||LA(1)==BEFORE) && (LA(2)==INSERT||LA(2)==UPDATE||LA(2)==DELETE))
			{
				blockDmlOperation();
				if (0 == inputState.guessing)
				{
					bdo_AST = (antlr.collections.AST)returnAST;
				}
			}
			else if ((tokenSet_89_.member(LA(1))) && (tokenSet_51_.member(LA(2)))) {
			}
			else
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			
			}
			if ( 0 == inputState.guessing )
			{
				addBlockPredicateClause_AST = (antlr.collections.AST)currentAST.root;
				// When no operation was given, bdo_AST is null and make skips it, leaving only the
				// function and object children.
				addBlockPredicateClause_AST = (antlr.collections.AST)astFactory.make(new antlr.collections.AST[] { NodeByCombiningTokens(AddBlockPredicateClause, ad_AST, bl_AST, p_AST), fn_AST, on_AST, bdo_AST });
				currentAST.root = addBlockPredicateClause_AST;
				if ( (null != addBlockPredicateClause_AST) && (null != addBlockPredicateClause_AST.getFirstChild()) )
					currentAST.child = addBlockPredicateClause_AST.getFirstChild();
				else
					currentAST.child = addBlockPredicateClause_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = addBlockPredicateClause_AST;
		}
		
		/// <summary>
		/// Parses WITH ( [STATE = ON|OFF] [,] [SCHEMABINDING = ON|OFF] ) and keeps every token,
		/// punctuation included, as one flat sibling chain headed by WITH. The three optional parts
		/// are each decided by one token on their own. So the comma is accepted whether or not
		/// either neighbor is present, and an empty WITH () also parses.
		/// </summary>
		public void securityPolicyWithClause() {		
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST securityPolicyWithClause_AST = null;
			
			{
			
				antlr.collections.AST tmp55_AST = null;
				tmp55_AST = astFactory.create(LT(1));
				astFactory.addASTChild( ref currentAST, tmp55_AST);
				match(WITH);
				
					antlr.collections.AST tmp56_AST = null;
					tmp56_AST = astFactory.create(LT(1));
					astFactory.addASTChild( ref currentAST, tmp56_AST);
					
				match(LPAREN);
				{
					// The STATE part is skipped when the next token is COMMA, RPAREN or
					// SCHEMABINDING. Any other token fails here.
					switch ( LA(1) )
					{
					case STATE:
					{
						securityPolicyState();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild( ref currentAST, returnAST );
						}
						break;
					}
					case COMMA:
					case RPAREN:
					case SCHEMABINDING:
					{
						break;
					}
					default:
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					}
				}
				{
					// The comma node is kept in the chain when present. After it, only RPAREN or
					// SCHEMABINDING may follow.
					switch ( LA(1) )
					{
					case COMMA:
					{
						
							antlr.collections.AST tmp57_AST = null;
							tmp57_AST = astFactory.create(LT(1));
							astFactory.addASTChild( ref currentAST, tmp57_AST);
							
						match(COMMA);
						break;
					}
					case RPAREN:
					case SCHEMABINDING:
					{
						break;
					}
					default:
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					}
				}
				{
					// Only RPAREN may follow once SCHEMABINDING is absent, so nothing else can
					// appear before the closing parenthesis.
					switch ( LA(1) )
					{
					case SCHEMABINDING:
					{
						securityPolicySchemaBinding();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild( ref currentAST, returnAST );
						}
						break;
					}
					case RPAREN:
					{
						break;
					}
					default:
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					}
				}
				
					antlr.collections.AST tmp58_AST = null;
					tmp58_AST = astFactory.create(LT(1));
					astFactory.addASTChild( ref currentAST, tmp58_AST);
					
				match(RPAREN);
			}
			// The result is the WITH node. Every other token, up to RPAREN, follows it as a
			// sibling.
			securityPolicyWithClause_AST = (antlr.collections.AST)currentAST.root;
			returnAST = securityPolicyWithClause_AST;
		}
		
		/// <summary>
		/// NOT FOR REPLICATION must appear as three consecutive tokens. They are merged into a
		/// single NotForReplication node with no children.
		/// </summary>
		public void notForReplicationClause() {		
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST notForReplicationClause_AST = null;
			antlr.IToken  n = null;
			antlr.collections.AST n_AST = null;
			antlr.IToken  f = null;
			antlr.collections.AST f_AST = null;
			antlr.IToken  rp = null;
			antlr.collections.AST rp_AST = null;
			
				n = LT(1);
				n_AST = astFactory.create(n);
				
			match(NOT);
			
				f = LT(1);
				f_AST = astFactory.create(f);
				
			match(FOR);
			
				rp = LT(1);
				rp_AST = astFactory.create(rp);
				
			match(REPLICATION);
			if ( 0 == inputState.guessing )
			{
				notForReplicationClause_AST = (antlr.collections.AST)currentAST.root;
				notForReplicationClause_AST = (antlr.collections.AST)astFactory.make(new antlr.collections.AST[] { NodeByCombiningTokens(NotForReplication, n_AST, f_AST, rp_AST) });
				currentAST.root = notForReplicationClause_AST;
				if ( (null != notForReplicationClause_AST) && (null != notForReplicationClause_AST.getFirstChild()) )
					currentAST.child = notForReplicationClause_AST.getFirstChild();
				else
					currentAST.child = notForReplicationClause_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = notForReplicationClause_AST;
		}
		
		/// <summary>
		/// Parses STATE = ON|OFF. STATE becomes the root as the first node added, and the ON or OFF
		/// node becomes its next sibling, not its child. EQUALS is dropped, so STATE = OFF gives
		/// the chain [STATE, OFF].
		/// </summary>
		public void securityPolicyState() {		
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST securityPolicyState_AST = null;
			antlr.collections.AST st_AST = null;
			
			
				st_AST = astFactory.create(LT(1));
				astFactory.addASTChild( ref currentAST, st_AST);
				
			match(STATE);
			match(EQUALS);
			{
				switch ( LA(1) )
				{
				case ON:
				{
					
						antlr.collections.AST tmp69_AST = null;
						tmp69_AST = astFactory.create(LT(1));
						astFactory.addASTChild( ref currentAST, tmp69_AST);
						
					match(ON);
					break;
				}
				case OFF:
				{
					
						antlr.collections.AST tmp70_AST = null;
						tmp70_AST = astFactory.create(LT(1));
						astFactory.addASTChild( ref currentAST, tmp70_AST);
						
					match(OFF);
					break;
				}
				default:
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				}
			}
			securityPolicyState_AST = (antlr.collections.AST)currentAST.root;
			returnAST = securityPolicyState_AST;
		}
		
		/// <summary>
		/// Parses SCHEMABINDING = ON|OFF in the same way as securityPolicyState: the keyword node
		/// is followed by the ON or OFF sibling, and EQUALS is dropped.
		/// </summary>
		public void securityPolicySchemaBinding() {		
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST securityPolicySchemaBinding_AST = null;
			antlr.collections.AST sc_AST = null;
			
			
				sc_AST = astFactory.create(LT(1));
				astFactory.addASTChild( ref currentAST, sc_AST);
				
			match(SCHEMABINDING);
			match(EQUALS);
			{
				switch ( LA(1) )
				{
				case ON:
				{
					
						antlr.collections.AST tmp74_AST = null;
						tmp74_AST = astFactory.create(LT(1));
						astFactory.addASTChild( ref currentAST, tmp74_AST);
						
					match(ON);
					break;
				}
				case OFF:
				{
					
						antlr.collections.AST tmp75_AST = null;
						tmp75_AST = astFactory.create(LT(1));
						astFactory.addASTChild( ref currentAST, tmp75_AST);
						
					match(OFF);
					break;
				}
				default:
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				}
			}
			securityPolicySchemaBinding_AST = (antlr.collections.AST)currentAST.root;
			returnAST = securityPolicySchemaBinding_AST;
		}
		
		/// <summary>
		/// Starts at SECURITY and parses POLICY name, then optional predicate clauses, an optional
		/// WITH ( STATE = ... ), and an optional NOT FOR REPLICATION, in that fixed order. Every
		/// part is appended to one flat chain headed by the SECURITY node.
		/// </summary>
		public void alterSecurityPolicyStatement() {		
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST alterSecurityPolicyStatement_AST = null;
			antlr.collections.AST s_AST = null;
			antlr.collections.AST p_AST = null;
			antlr.collections.AST apc_AST_in = null;
			
			
				s_AST = astFactory.create(LT(1));
				astFactory.addASTChild( ref currentAST, s_AST);
				
			match(SECURITY);
			
				p_AST = astFactory.create(LT(1));
				astFactory.addASTChild( ref currentAST, p_AST);
				
			match(POLICY);
			objectName();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild( ref currentAST, returnAST );
			}
			{
			// The predicate clauses are gated by a syntactic predicate. The input position is
			// marked, guessing is raised so no trees are stored, and the first keyword is
			// trial-matched. Then the input is rewound. The two-token test before the probe
			// already requires FILTER or BLOCK as the second token.
			bool synPredMatched198 = false;
			if (((LA(1)==ALTER||LA(1)==ADD||LA(1)==DROP) && (LA(2)==FILTER||LA(2)==BLOCK)))
			{
				int _m198 = mark();
				synPredMatched198 = true;
				inputState.guessing++;
				try {
					{
					switch ( LA(1) )
					{
					case ADD:
					{
						match(ADD);
						break;
					}
					case ALTER:
					{
						match(ALTER);
						break;
					}
					case DROP:
					{
						match(DROP);
						break;
					}
					default:
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					}
					}
				}
				catch (antlr.RecognitionException)
				{
					synPredMatched198 = false;
				}
				// The rewind and the decrement must run whether the probe succeeded or failed.
				// Otherwise the probed tokens would stay consumed, and tree building would remain
				// switched off for the rest of the parse.
				rewind(_m198);
				inputState.guessing--;
			}
			if ( synPredMatched198 )
			{
				alterPredicateClause();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild( ref currentAST, returnAST );
				}
				{ // ( ... )*
					// Unlike searchPropertyListWithOptionList, this loop keeps each comma as a
					// node between the clauses in the chain.
					for (;;)
					{
					if ((LA(1)==COMMA))
					{
						
							apc_AST_in = astFactory.create(LT(1));
							astFactory.addASTChild( ref currentAST, apc_AST_in);
							
						match(COMMA);
						alterPredicateClause();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild( ref currentAST, returnAST );
						}
					}
					else
					{
						break;
					}
					
					}
				}    // ( ... )*
			}
			else if ((tokenSet_50_.member(LA(1))) && (tokenSet_51_.member(LA(2)))) {
			}
			else
			{
				// When there are no predicate clauses, the next two tokens must be in tokenSet_50_
				// and tokenSet_51_. Otherwise the statement is rejected here.
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			
			}
			{
			// A second probe checks that WITH is followed by LPAREN before the state clause is
			// parsed, and then rewinds the same way.
			bool synPredMatched204 = false;
			if (((LA(1)==WITH) && (LA(2)==LPAREN)))
			{
				int _m204 = mark();
				synPredMatched204 = true;
				inputState.guessing++;
				try {
					{
					match(WITH);
					}
				}
				catch (antlr.RecognitionException)
				{
					synPredMatched204 = false;
				}
				rewind(_m204);
				inputState.guessing--;
			}
			if ( synPredMatched204 )
			{
				// withStateClause accepts only STATE inside the parentheses, not SCHEMABINDING,
				// unlike securityPolicyWithClause.
				withStateClause();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild( ref currentAST, returnAST );
				}
			}
			else if ((tokenSet_50_.member(LA(1))) && (tokenSet_51_.member(LA(2)))) {
			}
			else
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			
			}
			{
			// The trailing NOT FOR REPLICATION is optional. The empty alternative requires the
			// next token to be in tokenSet_10_.
			if ((LA(1)==NOT))
			{
				notForReplicationClause();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild( ref currentAST, returnAST );
				}
			}
			else if ((tokenSet_10_.member(LA(1)))) {
			}
			else
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			
			}
			alterSecurityPolicyStatement_AST = (antlr.collections.AST)currentAST.root;
			returnAST = alterSecurityPolicyStatement_AST;
		}
		
		/// <summary>
		/// Parses one clause of a policy change. Because ADD and ALTER can start either a filter or
		/// a block clause, the second token chooses between addFilterPredicateClause and
		/// addBlockPredicateClause. DROP clauses take no function and keep every token, except the
		/// object name's own tree, as flat siblings.
		/// </summary>
		public void alterPredicateClause() {		
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST alterPredicateClause_AST = null;
			antlr.collections.AST d_AST = null;
			antlr.collections.AST f_AST = null;
			antlr.collections.AST b_AST = null;
			antlr.collections.AST p_AST = null;
			antlr.collections.AST on_AST = null;
			
			if ((LA(1)==ALTER||LA(1)==ADD) && (LA(2)==FILTER))
			{
				addFilterPredicateClause();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild( ref currentAST, returnAST );
				}
				// The delegated clause's tree becomes this rule's result without being wrapped.
				alterPredicateClause_AST = (antlr.collections.AST)currentAST.root;
			}
			else if ((LA(1)==ALTER||LA(1)==ADD) && (LA(2)==BLOCK)) {
				addBlockPredicateClause();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild( ref currentAST, returnAST );
				}
				alterPredicateClause_AST = (antlr.collections.AST)currentAST.root;
			}
			else if ((LA(1)==DROP)) {
				
					d_AST = astFactory.create(LT(1));
					astFactory.addASTChild( ref currentAST, d_AST);
					
				// A DROP clause has the form DROP FILTER|BLOCK PREDICATE ON object, with no
				// predicate function. Each keyword, including ON, is kept as a node.
				match(DROP);
				{
					switch ( LA(1) )
					{
					case FILTER:
					{
						
							f_AST = astFactory.create(LT(1));
							astFactory.addASTChild( ref currentAST, f_AST);
							
						match(FILTER);
						break;
					}
					case BLOCK:
					{
						
							b_AST = astFactory.create(LT(1));
							astFactory.addASTChild( ref currentAST, b_AST);
							
						match(BLOCK);
						break;
					}
					default:
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					}
				}
				
					p_AST = astFactory.create(LT(1));
					astFactory.addASTChild( ref currentAST, p_AST);
					
				match(PREDICATE);
				
					on_AST = astFactory.create(LT(1));
					astFactory.addASTChild( ref currentAST, on_AST);
					
				match(ON);
				objectName();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild( ref currentAST, returnAST );
				}
				// The result is the DROP node, followed by FILTER or BLOCK, PREDICATE, ON and the
				// object name as siblings.
				alterPredicateClause_AST = (antlr.collections.AST)currentAST.root;
			}
			else
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			
			returnAST = alterPredicateClause_AST;
		}
		
		/// <summary>
		/// Parses WITH ( STATE = ON|OFF ). WITH and EQUALS are consumed without nodes, so the chain
		/// starts at LPAREN: WITH (STATE = ON) gives [LPAREN, STATE, ON, RPAREN].
		/// </summary>
		public void withStateClause() {		
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST withStateClause_AST = null;
			antlr.collections.AST lp_AST = null;
			antlr.collections.AST s_AST = null;
			antlr.collections.AST on_AST = null;
			antlr.collections.AST off_AST = null;
			antlr.collections.AST rp_AST = null;
			
			match(WITH);
			
				lp_AST = astFactory.create(LT(1));
				astFactory.addASTChild( ref currentAST, lp_AST);
				
			match(LPAREN);
			
				s_AST = astFactory.create(LT(1));
				astFactory.addASTChild( ref currentAST, s_AST);
				
			match(STATE);
			match(EQUALS);
			{
				// Only ON or OFF may follow STATE =. Any other value raises NoViableAltException.
				switch ( LA(1) )
				{
				case ON:
				{
					
						on_AST = astFactory.create(LT(1));
						astFactory.addASTChild( ref currentAST, on_AST);
						
					match(ON);
					break;
				}
				case OFF:
				{
					
						off_AST = astFactory.create(LT(1));
						astFactory.addASTChild( ref currentAST, off_AST);
						
					match(OFF);
					break;
				}
				default:
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				}
			}
			
				rp_AST = astFactory.create(LT(1));
				astFactory.addASTChild( ref currentAST, rp_AST);
				
			match(RPAREN);
			withStateClause_AST = (antlr.collections.AST)currentAST.root;
			returnAST = withStateClause_AST;
		}
		
		/// <summary>
		/// Parses a function name followed by its parameter list. Both trees go under a new node of
		/// type Function with the text "Function", name first and parameters second.
		/// </summary>
		public void normalFunction() {		
			returnAST = null;
			antlr.ASTPair currentAST = new antlr.ASTPair();
			antlr.collections.AST normalFunction_AST = null;
			antlr.collections.AST n_AST = null;
			antlr.collections.AST fp_AST = null;
			
			normalFunctionName();
			if (0 == inputState.guessing)
			{
				n_AST = (antlr.collections.AST)returnAST;
			}
			functionParameters();
			if (0 == inputState.guessing)
			{
				fp_AST = (antlr.collections.AST)returnAST;
			}
			if ( 0 == inputState.guessing )
			{
				normalFunction_AST = (antlr.collections.AST)currentAST.root;
				// This root node is made fresh, not taken from a token, so it carries no source
				// position of its own.
				normalFunction_AST = (antlr.collections.AST)astFactory.make(new antlr.collections.AST[] { astFactory.create(Function, "Function"), n_AST, fp_AST });
				currentAST.root = normalFunction_AST;
				if ( (null != normalFunction_AST) && (null != normalFunction_AST.getFirstChild()) )
					currentAST.child = normalFunction_AST.getFirstChild();
				else
					currentAST.child = normalFunction_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = normalFunction_AST;
		}
		
	}
}
