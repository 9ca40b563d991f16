/*
 * Recursive-descent rules that turn the token stream into ANTLR trees for variable assignments,
 * session SET options, compound assignment operators, INTO variable lists, object names with
 * optional calls, output item lists, and rowset provider and bulk options. Each rule reads
 * lookahead with LA and LT, consumes tokens with match, and calls other rules. Each rule hands its
 * tree back through the shared returnAST field, so a caller reads returnAST right after each call,
 * before the next rule call overwrites it. While inputState.guessing is above zero the parse is
 * speculative and the rules skip tree building; setLocalVariable uses mark, rewind and that
 * counter to test an alternative without consuming input. setSessionInformation also writes
 * QuotedIdentifiers and AnsiNulls on the input stream, and objectNameOrNormalFunction reports
 * names to m_ObjectReceiver in objects-only mode.
 */
using System;
using antlr;
using antlr.collections;
using antlr.collections.impl;
using ASTArray = antlr.collections.impl.ASTArray;
using ZalriLio.DalbeBex.ASTParser.Factory;
using IToken = antlr.IToken;

namespace ZalriLio.DalbeBex.ASTParser
{
	/// <summary>
	/// A ANTLR expression parser, parsing a flatten list of tokens into an Abstract Syntax Tree
	/// </summary>
	internal partial class StructureParser
	{
		#region Supported set & variable commands

		/// <RuleElement>First_Of_setLocalVariable()</RuleElement>
		/// <MatchesCheck>LA(1)==Variable</MatchesCheck>
		/// <Reference>http://msdn.microsoft.com/en-us/library/ms187330.aspx</Reference>
		public void setLocalVariable() //throws RecognitionException, TokenStreamException
		{
			// Handles SET on a local variable in three shapes, chosen by the token after the
			// variable: '=' with an expression or a cursor definition, a compound operator, or a
			// '.' member call or member assignment. A bare variable is accepted through a
			// speculative check when the second token is in tokenSet_10_. In each branch that
			// builds a tree, the variable node is the first child under a node that names the kind
			// of assignment.
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST setLocalVariable_AST = (AST) returnAST;
			IToken variableName = null;
			AST variableName_AST = null;
			AST parameters_AST = null;
			AST assignmentNode_AST = null;
			AST rhs_AST = null; // right hand side expression.
			AST assignNode_AST = null;

		    int setMode_AST;

			// The first alternative needs two tokens of lookahead, the variable and a token from
			// tokenSet_280_; otherwise control drops to the bare-variable test below.
			if (((LA(1) == Variable) && (tokenSet_280_.member(LA(2)))))
			{
				// The token is kept before match consumes it, so its node can be placed in
				// whichever tree the chosen branch builds.
				variableName = LT(1);
				variableName_AST = (AST) astFactory.create(variableName);
				match(Variable);
                // The token right after the variable selects the form: for SET @v = 1 it is
                // EQUALS, for SET @v += 1 it is PLUS.
                setMode_AST = LA(1);
				switch (setMode_AST)
				{
					case EQUALS:
						match(EQUALS);

						// A token that can start an expression (tokenSet_40_) takes the general
						// path, CURSOR takes the cursor path, and anything else fails.
						if ((tokenSet_40_.member(LA(1))))
						{
							// set @v = something;
							// This way reuses an expression on the RHS, e.g. a UDF (with parameters), or a nested select
							expression();
							// returnAST holds a usable tree only outside guessing, so it is read
							// only then; the same guard recurs after every rule call in this file.
							if (0 == inputState.guessing)
							{
								rhs_AST = (AST) returnAST;
							}
							if (0 == inputState.guessing)
							{
								setLocalVariable_AST = (AST) currentAST.root;
								// For SET @v = @a + 1 this makes Assignment(@v, <tree of @a + 1>).
								setLocalVariable_AST =
									(AST)
									astFactory.make(
										(new ASTArray(3)).add(astFactory.create(Assignment, "Assignment")).add(
											variableName_AST).add(rhs_AST));
								// The new tree replaces currentAST.root and the child cursor moves
								// to its last child, so any later addition is appended after the
								// existing children instead of replacing them.
								currentAST.root = setLocalVariable_AST;
								if (setLocalVariable_AST != null && setLocalVariable_AST.getFirstChild() != null)
									currentAST.child = setLocalVariable_AST.getFirstChild();
								else
									currentAST.child = setLocalVariable_AST;
								currentAST.advanceChildToEnd();
							}
						}
						else if ((LA(1) == CURSOR))
						{
							// set @v = cursor for select a from b;
							// For some reason they do things differently with cursors
							AST tmp17_AST = null;
							// The cursor form consumes CURSOR, any option words, the cursor query
							// through declareCursorFor, and an optional FOR UPDATE [OF columns] or
							// FOR READ keyword.
							tmp17_AST = (AST) astFactory.create(LT(1));
							match(CURSOR);
							// Zero or more option words are taken, each through identifier, as
							// long as they are in tokenSet_2_.
							while (tokenSet_2_.member(LA(1)))
							{
								// FORWARD_ONLY | STATIC | KEYSET | DYNAMIC | FAST_FORWARD | READ_ONLY | SCROLL_LOCKS | OPTIMISTIC | TYPE_WARNING
								identifier();
							}
							declareCursorFor();
							if ((LA(1) == FOR))
							{
								AST tmp20_AST = null;
								tmp20_AST = (AST) astFactory.create(LT(1));
								match(FOR);
								switch (LA(1))
								{
									case UPDATE:
										AST tmp21_AST = null;
										tmp21_AST = (AST) astFactory.create(LT(1));
										match(UPDATE);
										// OF starts a comma-separated list of one or more column
										// names; without OF the next token must be in
										// tokenSet_10_.
										if ((LA(1) == OF))
										{
											AST tmp22_AST = null;
											tmp22_AST = (AST) astFactory.create(LT(1));
											match(OF);
											columnName();
											while ((LA(1) == COMMA))
											{
												AST tmp24_AST = null;
												tmp24_AST = (AST) astFactory.create(LT(1));
												match(COMMA);
												columnName();
											}
										}
										else if (!(tokenSet_10_.member(LA(1))))
										{
											throw new NoViableAltException(LT(1), getFilename());
										}
										break;
									case READ:
										AST tmp25_AST = null;
										tmp25_AST = (AST) astFactory.create(LT(1));
										match(READ);
										// READ is followed by exactly one keyword, as in FOR READ
										// ONLY.
										keyword();
										break;
									default:
										throw new NoViableAltException(LT(1), getFilename());
								}
							}
							else if (!(tokenSet_10_.member(LA(1))))
							{
								throw new NoViableAltException(LT(1), getFilename());
							}
						}
						else
						{
							throw new NoViableAltException(LT(1), getFilename());
						}
						break;
					case PERCENT:
					case MINUS:
					case LOJ:
					case PLUS:
					case DIVIDE:
					case AMPERSAND:
					case VERTICALLINE:
					case CIRCUMFLEX:
						// Cumulative Operator Assignment as seen in SET @variable += value
						compoundAssignment();
						if (0 == inputState.guessing)
						{
							// The operator node from compoundAssignment becomes the root of the
							// tree built below, so this form has no Assignment node.
							assignmentNode_AST = (AST) returnAST;
						}
						expression();
						if (0 == inputState.guessing)
						{
							rhs_AST = (AST) returnAST;
						}
						if (0 == inputState.guessing)
						{
							setLocalVariable_AST = (AST) currentAST.root;
							// SET @v -= @a * 2 yields <operator node>(@v, <tree of @a * 2>), with
							// the variable first and the right-hand side second.
							setLocalVariable_AST =
								(AST)
								astFactory.make(
									(new ASTArray(3)).add(assignmentNode_AST).add(variableName_AST).add(rhs_AST));
							currentAST.root = setLocalVariable_AST;
							if (setLocalVariable_AST != null && setLocalVariable_AST.getFirstChild() != null)
								currentAST.child = setLocalVariable_AST.getFirstChild();
							else
								currentAST.child = setLocalVariable_AST;
							currentAST.advanceChildToEnd();
						}
						break;
					case DOT:
						// Set statements can specify a function to handle the validation
						// e.g.    '@recoveryModel.setValue = code'
						AST tmp30_AST = null;
						tmp30_AST = (AST) astFactory.create(LT(1));
						match(DOT);
						// The member name after the dot is parsed by identifier and becomes the
						// third entry of the SetClrFunction tree.
						identifier();
						if (0 == inputState.guessing)
						{
							assignNode_AST = (AST) returnAST;
						}

					    int alt284;
				            // After the member name, '(' means a call whose arguments go to
				            // parameters_AST, and '=' means a member assignment whose value goes
				            // to rhs_AST; only one of the two is filled, and the other stays null.
				            alt284 = LA(1);
						switch (alt284)
						{
							case LPAREN:
								functionParameters();
								if (0 == inputState.guessing)
								{
									parameters_AST = (AST) returnAST;
								}
								break;
							case EQUALS:
								match(EQUALS);
								expression();
								if (0 == inputState.guessing)
								{
									rhs_AST = (AST) returnAST;
								}
								break;
							default:
								throw new NoViableAltException(LT(1), getFilename());
						}
						if (0 == inputState.guessing)
						{
							setLocalVariable_AST = (AST) currentAST.root;
							// For @x.m = 5 the array holds SetClrFunction, @x, m, null and 5; for
							// @x.m(1) it holds SetClrFunction, @x, m, the parameter tree and null.
							setLocalVariable_AST =
								(AST)
								astFactory.make(
									(new ASTArray(5)).add(astFactory.create(SetClrFunction, "SetClrFunction")).add(
										variableName_AST).add(assignNode_AST).add(parameters_AST).add(rhs_AST));
							currentAST.root = setLocalVariable_AST;
							if (setLocalVariable_AST != null && setLocalVariable_AST.getFirstChild() != null)
								currentAST.child = setLocalVariable_AST.getFirstChild();
							else
								currentAST.child = setLocalVariable_AST;
							currentAST.advanceChildToEnd();
						}
						break;
					default:
						throw new NoViableAltException(LT(1), getFilename());
				}
			}
			else
			{
				// Bare-variable fallback: when the token after the variable is in tokenSet_10_, a
				// syntactic predicate tries to match the variable with the input marked, then
				// rewinds, so the real match below starts from the same token.
				bool synPredMatched312 = false;
				if (((LA(1) == Variable) && (tokenSet_10_.member(LA(2)))))
				{
					int _m312 = mark();
					synPredMatched312 = true;
					// Raising guessing marks the parse as speculative; a RecognitionException from
					// the trial match clears the predicate flag instead of escaping the rule.
					inputState.guessing++;
					try
					{
						{
							match(Variable);
						}
					}
					catch (RecognitionException)
					{
						synPredMatched312 = false;
					}
					// rewind and the guessing decrement run whether or not the trial succeeded, so
					// the token position and mode after the predicate are the same as before it.
					rewind(_m312);
					inputState.guessing--;
				}
				if (synPredMatched312)
				{
					// Once the predicate succeeds, the bare variable is consumed for real; if it
					// failed, the rule throws NoViableAltException below.
					AST tmp37_AST = null;
					tmp37_AST = (AST) astFactory.create(LT(1));
					match(Variable);
				}
				else
				{
					throw new NoViableAltException(LT(1), getFilename());
				}
			}
			// Publishes the result for the caller; while guessing, setLocalVariable_AST is never
			// assigned, so the result is null.
			returnAST = setLocalVariable_AST;
		}

		/// <RuleElement>First_Of_setSessionInformation()</RuleElement>
		public void setSessionInformation() //throws RecognitionException, TokenStreamException
		{
			// Parses the option part of a session SET statement. The first token picks the form:
			// STATISTICS, TRAN or TRANSACTION, OFFSETS, IDENTITY_INSERT, ROWCOUNT, TEXTSIZE, or a
			// generic list of option names followed by a value. Each form adds its nodes with
			// addASTChild, which chains them as siblings headed by the first node added, and that
			// first node is what the rule returns.
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST setSessionInformation_AST = (AST) returnAST;
			IToken onOffToken = null, prev_onOffToken = null;
			AST onOffToken_AST = null;
			AST prev_onOffToken_AST = null;
			AST setOptions_AST = null;

			if ((LA(1) == STATISTICS))
			{
				AST list_AST = null;
				// For SET STATISTICS IO, TIME ON this adds STATISTICS, IO, the comma, TIME and ON
				// in that order; commas are kept as nodes here, unlike in variableList.
				list_AST = (AST) astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, list_AST);

				match(STATISTICS);
				keyword();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				while ((LA(1) == COMMA))
				{
					AST tmp44_AST = null;
					tmp44_AST = (AST) astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp44_AST);

					match(COMMA);
					keyword();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				// The keyword list must end with ON or OFF; any other token ends the rule with
				// NoViableAltException.
				switch (LA(1))
				{
					case ON:
						AST tmp45_AST = null;
						tmp45_AST = (AST) astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp45_AST);

						match(ON);
						break;
					case OFF:
						AST tmp46_AST = null;
						tmp46_AST = (AST) astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp46_AST);

						match(OFF);
						break;
					default:
						throw new NoViableAltException(LT(1), getFilename());
				}
				setSessionInformation_AST = (AST) currentAST.root;
			}
			else if ((LA(1) == TRAN || LA(1) == TRANSACTION))
			{
				// Either spelling of the transaction keyword is kept as its own node.
				switch (LA(1))
				{
					case TRAN:
						AST tmp47_AST = null;
						tmp47_AST = (AST) astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp47_AST);

						match(TRAN);
						break;
					case TRANSACTION:
						AST tmp48_AST = null;
						tmp48_AST = (AST) astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp48_AST);

						match(TRANSACTION);
						break;
					default:
						throw new NoViableAltException(LT(1), getFilename());
				}
				// For SET TRANSACTION ISOLATION LEVEL READ COMMITTED, the two keywords are
				// ISOLATION and LEVEL, then READ takes one more keyword (COMMITTED).
				keyword();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				keyword();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				if (LA(1) == READ)
				{
					AST tmp50_AST = null;
					tmp50_AST = (AST) astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp50_AST);

					match(READ);
					keyword();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				else if (tokenSet_2_.member(LA(1)))
				{
					keyword();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					if ((LA(1) == READ))
					{
						AST tmp51_AST = null;
						tmp51_AST = (AST) astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp51_AST);

						match(READ);
					}
					else if (!(tokenSet_10_.member(LA(1))))
					{
						throw new NoViableAltException(LT(1), getFilename());
					}
				}
				else
				{
					throw new NoViableAltException(LT(1), getFilename());
				}
				setSessionInformation_AST = (AST) currentAST.root;
			}
			else if ((LA(1) == OFFSETS))
			{
				// SET OFFSETS takes a comma-separated list of statement words, each parsed by
				// setSessionOffsetsInformation, and then ON or OFF; as with STATISTICS, the commas
				// stay in the tree.
				AST tmp66_AST = null;
				tmp66_AST = (AST) astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp66_AST);

				match(OFFSETS);
				setSessionOffsetsInformation();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				while ((LA(1) == COMMA))
				{
					AST tmp67_AST = null;
					tmp67_AST = (AST) astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp67_AST);

					match(COMMA);
					setSessionOffsetsInformation();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				switch (LA(1))
				{
					case ON:
						AST tmp68_AST = null;
						tmp68_AST = (AST) astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp68_AST);

						match(ON);
						break;
					case OFF:
						AST tmp69_AST = null;
						tmp69_AST = (AST) astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp69_AST);

						match(OFF);
						break;
					default:
						throw new NoViableAltException(LT(1), getFilename());
				}
				setSessionInformation_AST = (AST) currentAST.root;
			}
			else if ((LA(1) == IDENTITY_INSERT))
			{
				AST tmp70_AST = null;
				tmp70_AST = (AST) astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp70_AST);

				// IDENTITY_INSERT needs an object name and then ON or OFF, so SET IDENTITY_INSERT
				// dbo.t ON gives IDENTITY_INSERT, the name tree and ON as siblings.
				match(IDENTITY_INSERT);
				objectName();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				switch (LA(1))
				{
					case ON:
						AST tmp71_AST = null;
						tmp71_AST = (AST) astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp71_AST);

						match(ON);
						break;
					case OFF:
						AST tmp72_AST = null;
						tmp72_AST = (AST) astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp72_AST);

						match(OFF);
						break;
					default:
						throw new NoViableAltException(LT(1), getFilename());
				}
				setSessionInformation_AST = (AST) currentAST.root;
			}
			else if ((LA(1) == ROWCOUNT))
			{
				AST tmp73_AST = null;
				tmp73_AST = (AST) astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp73_AST);

				match(ROWCOUNT);
				// ROWCOUNT accepts an Integer literal or a Variable; TEXTSIZE below accepts only
				// an Integer, and match throws for any other token.
				switch (LA(1))
				{
					case Integer:
						AST tmp74_AST = null;
						tmp74_AST = (AST) astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp74_AST);

						match(Integer);
						break;
					case Variable:
						AST tmp75_AST = null;
						tmp75_AST = (AST) astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, tmp75_AST);

						match(Variable);
						break;
					default:
						throw new NoViableAltException(LT(1), getFilename());
				}
				setSessionInformation_AST = (AST) currentAST.root;
			}
			else if ((LA(1) == TEXTSIZE))
			{
				AST tmp76_AST = null;
				tmp76_AST = (AST) astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp76_AST);

				match(TEXTSIZE);
				AST tmp77_AST = null;
				tmp77_AST = (AST) astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp77_AST);

				match(Integer);
				setSessionInformation_AST = (AST) currentAST.root;
			}
			else if ((tokenSet_2_.member(LA(1))))
			{
				// Generic form: one or more option names from identifierList, kept in
				// setOptions_AST for the settings check at the end, followed by a value.
				identifierList();
				if (0 == inputState.guessing)
				{
					setOptions_AST = (AST) returnAST;
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				// The value is ON, OFF, an optionally signed constant, a variable, or an
				// identifier from tokenSet_2_. Only ON and OFF record their token, in onOffToken
				// and prev_onOffToken respectively, and the check below relies on those two
				// fields.
				switch (LA(1))
				{
					case ON:
						onOffToken = LT(1);
						onOffToken_AST = (AST) astFactory.create(onOffToken);
						astFactory.addASTChild(ref currentAST, onOffToken_AST);

						match(ON);
						break;
					case OFF:
						prev_onOffToken = LT(1);
						prev_onOffToken_AST = (AST) astFactory.create(prev_onOffToken);
						astFactory.addASTChild(ref currentAST, prev_onOffToken_AST);

						match(OFF);
						break;
					case Integer:
					case Variable:
					case 781:
					case 836:
					case 1026:
					case MINUS:
					case PLUS:
					case 1274:
					case 1320:
					case ASCIIStringLiteral:
					case 1398:
						switch (LA(1))
						{
							case MINUS:
							case PLUS:
							case 1274:
								// A sign is parsed by unaryOperator, and goto case Integer then
								// re-reads LA(1), now the token after the sign; SET LOCK_TIMEOUT
								// -1 adds the unary node and then the constant 1.
								unaryOperator();
								if (0 == inputState.guessing)
								{
									astFactory.addASTChild(ref currentAST, returnAST);
								}
								goto case Integer;
							case Integer:
							case Variable:
							case 781:
							case 836:
							case 1026:
							case 1320:
							case ASCIIStringLiteral:
							case 1398:
								switch (LA(1))
								{
									case Integer:
									case 781:
									case 836:
									case 1026:
									case 1320:
									case ASCIIStringLiteral:
									case 1398:
										constant();
										if (0 == inputState.guessing)
										{
											astFactory.addASTChild(ref currentAST, returnAST);
										}
										break;
									case Variable:
										AST tmp54_AST = null;
										tmp54_AST = (AST) astFactory.create(LT(1));
										astFactory.addASTChild(ref currentAST, tmp54_AST);

										match(Variable);
										break;
									default:
										throw new NoViableAltException(LT(1), getFilename());
								}
								break;
							default:
								throw new NoViableAltException(LT(1), getFilename());
						}
						break;
					default:
						// Any other value is accepted only as an identifier from tokenSet_2_; a
						// token outside that set fails.
						if (tokenSet_2_.member(LA(1)))
						{
							identifier();
							if (0 == inputState.guessing)
							{
								astFactory.addASTChild(ref currentAST, returnAST);
							}
						}
						else
						{
							throw new NoViableAltException(LT(1), getFilename());
						}
						break;
				}
				if (0 == inputState.guessing)
				{
					// Stream settings change only when ON or OFF was matched and the options were
					// built (an objects-only parse builds no nodes). A numeric, variable or
					// identifier value leaves QuotedIdentifiers and AnsiNulls untouched.
					if (setOptions_AST != null && ((onOffToken != null) || (prev_onOffToken != null)))
					{
						// Only one name is compared, the first child of the identifierList tree,
						// and the comparison ignores case. If that child is ANSI_NULLS in SET
						// ANSI_NULLS, QUOTED_IDENTIFIER ON, then only AnsiNulls changes.
						AST firstSetOption_AST = setOptions_AST.getFirstChild();
						if (
							firstSetOption_AST != null && firstSetOption_AST.getText().ToLowerInvariant().Equals("quoted_identifier"))
						{
							if (onOffToken != null)
								((ITokenStreamWithOptions)inputState.input.getInput()).QuotedIdentifiers = true;
							else
								((ITokenStreamWithOptions)inputState.input.getInput()).QuotedIdentifiers = false;
						}
						else if ((firstSetOption_AST != null) && (firstSetOption_AST.getText().ToLowerInvariant().Equals("ansi_nulls")))
						{
							if (onOffToken != null)
								((ITokenStreamWithOptions)inputState.input.getInput()).AnsiNulls = true;
							else
								((ITokenStreamWithOptions)inputState.input.getInput()).AnsiNulls = false;
						}
					}
				}
				setSessionInformation_AST = (AST) currentAST.root;
			}
			else
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			returnAST = setSessionInformation_AST;
		}

		/// <RuleElement>compoundOperator()</RuleElement>
		public void compoundOperator() //throws RecognitionException, TokenStreamException
		{
			// Matches a compound assignment operator: one of seven operator tokens followed by
			// '=', or a single LOJ token. Each matched token is kept in its own AST variable, and
			// all of them go to NodeByCombiningTokens, with the unmatched ones null. The node it
			// returns is the whole result; for '+=' only plusEqToken_AST and eq_AST are non-null,
			// and for LOJ only loj_AST is.
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			// ("+" | "-" | "/" | "%" | "&" | "^" | "|" ) "=";
			AST compoundOperator_AST = (AST) returnAST;
			IToken plusEqToken = null;
			AST plusEqToken_AST = null;
			IToken minusEqToken = null;
			AST minusEqToken_AST = null;
			IToken divEqToken = null;
			AST divEqToken_AST = null;
			IToken modEqToken = null;
			AST modEqToken_AST = null;
			IToken andEqToken = null;
			AST andEqToken_AST = null;
			IToken exponentOrBitXorEqToken = null;
			AST exponentOrBitXorEqToken_AST = null;
			IToken bitOrEqToken = null;
			AST bitOrEqToken_AST = null;
			IToken eq = null;
			AST eq_AST = null;
			IToken loj = null;
			AST loj_AST = null;

			switch (LA(1))
			{
				case PERCENT:
				case MINUS:
				case PLUS:
				case DIVIDE:
				case AMPERSAND:
				case VERTICALLINE:
				case CIRCUMFLEX:
					switch (LA(1))
					{
						case PLUS:
							plusEqToken = LT(1);
							plusEqToken_AST = (AST) astFactory.create(plusEqToken);
							match(PLUS);
							break;
						case MINUS:
							minusEqToken = LT(1);
							minusEqToken_AST = (AST) astFactory.create(minusEqToken);
							match(MINUS);
							break;
						case DIVIDE:
							divEqToken = LT(1);
							divEqToken_AST = (AST) astFactory.create(divEqToken);
							match(DIVIDE);
							break;
						case PERCENT:
							modEqToken = LT(1);
							modEqToken_AST = (AST) astFactory.create(modEqToken);
							match(PERCENT);
							break;
						case AMPERSAND:
							andEqToken = LT(1);
							andEqToken_AST = (AST) astFactory.create(andEqToken);
							match(AMPERSAND);
							break;
						case CIRCUMFLEX:
							exponentOrBitXorEqToken = LT(1);
							exponentOrBitXorEqToken_AST = (AST) astFactory.create(exponentOrBitXorEqToken);
							match(CIRCUMFLEX);
							break;
						case VERTICALLINE:
							bitOrEqToken = LT(1);
							bitOrEqToken_AST = (AST) astFactory.create(bitOrEqToken);
							match(VERTICALLINE);
							break;
						default:
							throw new NoViableAltException(LT(1), getFilename());
					}
					// The '=' is required right after the operator; an operator followed by any
					// other token makes match throw.
					eq = LT(1);
					eq_AST = (AST) astFactory.create(eq);
					match(EQUALS);
					break;
				// LOJ stands alone and has no '=' after it.
				case LOJ:
					loj = LT(1);
					loj_AST = (AST) astFactory.create(loj);
					match(LOJ);
					break;
				default:
					throw new NoViableAltException(LT(1), getFilename());
			}
			if (0 == inputState.guessing)
			{
				compoundOperator_AST = (AST) currentAST.root;
				compoundOperator_AST =
					(AST)
					astFactory.make(
						(new ASTArray(1)).add(NodeByCombiningTokens(7, plusEqToken_AST,
																	  minusEqToken_AST, divEqToken_AST, modEqToken_AST,
																	  andEqToken_AST, exponentOrBitXorEqToken_AST, bitOrEqToken_AST, eq_AST, loj_AST)));
				currentAST.root = compoundOperator_AST;
				if (compoundOperator_AST != null && compoundOperator_AST.getFirstChild() != null)
					currentAST.child = compoundOperator_AST.getFirstChild();
				else
					currentAST.child = compoundOperator_AST;
				currentAST.advanceChildToEnd();
			}
			returnAST = compoundOperator_AST;
		}

		/// <RuleElement>First_Of_setSessionOffsetsInformation()</RuleElement>
		public void setSessionOffsetsInformation() //throws RecognitionException, TokenStreamException
		{
			// Matches one statement word for SET OFFSETS and returns it as a single node. The nine
			// words in the switch each become a node made from their own token; any other token in
			// tokenSet_2_ goes through keyword, and the rule fails otherwise.
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST setSessionOffsetsInformation_AST = (AST) returnAST;
			// keyword																 // Keyword/Not a keyword that becomes normalKeyword
			// FROM															// FROM
			// ORDER															// ORDER
			// COMPUTE															// COMPUTE
			// TABLE															// TABLE
			// PROCEDURE					// PROCEDURE
			// PROC 						// PROC
			// EXECUTE														// EXECUTE
			// EXEC 														// EXEC

			switch (LA(1))
			{
				// SELECT is matched and added as a node, like the other statement classes.
				case SELECT:
					AST tmp57_AST = null;
					tmp57_AST = (AST) astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp57_AST);

					match(SELECT);
					setSessionOffsetsInformation_AST = (AST) currentAST.root;
					break;
				case FROM:
					AST tmp58_AST = null;
					tmp58_AST = (AST) astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp58_AST);

					match(FROM);
					setSessionOffsetsInformation_AST = (AST) currentAST.root;
					break;
				case ORDER:
					AST tmp59_AST = null;
					tmp59_AST = (AST) astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp59_AST);

					match(ORDER);
					setSessionOffsetsInformation_AST = (AST) currentAST.root;
					break;
				case COMPUTE:
					AST tmp60_AST = null;
					tmp60_AST = (AST) astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp60_AST);

					match(COMPUTE);
					setSessionOffsetsInformation_AST = (AST) currentAST.root;
					break;
				case TABLE:
					AST tmp61_AST = null;
					tmp61_AST = (AST) astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp61_AST);

					match(TABLE);
					setSessionOffsetsInformation_AST = (AST) currentAST.root;
					break;
				case PROCEDURE:
					AST tmp62_AST = null;
					tmp62_AST = (AST) astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp62_AST);

					match(PROCEDURE);
					setSessionOffsetsInformation_AST = (AST) currentAST.root;
					break;
				case PROC:
					AST tmp63_AST = null;
					tmp63_AST = (AST) astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp63_AST);

					match(PROC);
					setSessionOffsetsInformation_AST = (AST) currentAST.root;
					break;
				case EXECUTE:
					AST tmp64_AST = null;
					tmp64_AST = (AST) astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp64_AST);

					match(EXECUTE);
					setSessionOffsetsInformation_AST = (AST) currentAST.root;
					break;
				case EXEC:
					AST tmp65_AST = null;
					tmp65_AST = (AST) astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, tmp65_AST);

					match(EXEC);
					setSessionOffsetsInformation_AST = (AST) currentAST.root;
					break;
				default:
					if (tokenSet_2_.member(LA(1)))
					{
						keyword();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}
						setSessionOffsetsInformation_AST = (AST) currentAST.root;
					}
					else
					{
						throw new NoViableAltException(LT(1), getFilename());
					}
					break;
			}
			returnAST = setSessionOffsetsInformation_AST;
		}
		#endregion //Supported sets

		#region Supported fetch

		/// <RuleElement>First_Of_variableList()</RuleElement>
		public void variableList() //throws RecognitionException, TokenStreamException
		{
			// Parses one or more comma-separated variables. The variable nodes are chained with
			// addASTChild, while the commas are matched without creating nodes, so the list has
			// one child per variable. The first token must be a Variable, or match throws.
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST variableList_AST = (AST) returnAST;
			AST tmp5_AST = null;
			tmp5_AST = (AST) astFactory.create(LT(1));
			astFactory.addASTChild(ref currentAST, tmp5_AST);
			match(Variable);
			while ((LA(1) == COMMA))
			{
				match(COMMA);
				AST tmp7_AST = null;
				tmp7_AST = (AST) astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, tmp7_AST);
				match(Variable);
			}
			if (0 == inputState.guessing)
			{
				variableList_AST = (AST) currentAST.root;
				// Wraps the sibling chain headed by the first variable under a new VariableList
				// node; for @a, @b the result is VariableList(@a, @b).
				variableList_AST =
					(AST)
					astFactory.make(
						(new ASTArray(2)).add(astFactory.create(VariableList)).add(variableList_AST));
				currentAST.root = variableList_AST;
				if (variableList_AST != null && variableList_AST.getFirstChild() != null)
					currentAST.child = variableList_AST.getFirstChild();
				else
					currentAST.child = variableList_AST;
				currentAST.advanceChildToEnd();
			}
			// Reading currentAST.root again is what returns the tree; while guessing, it is the
			// bare chain of variable nodes rather than the wrapped list.
			variableList_AST = (AST) currentAST.root;
			returnAST = variableList_AST;
		}

		/// <RuleElement declaration="false" predictionOnly="false">fetchInto()</RuleElement>
		public void fetchInto() //throws RecognitionException, TokenStreamException
		{
			// Matches INTO and a variable list. The INTO node goes to NodeByCombiningTokens with
			// FetchInto, and the variable list hangs under the node it returns, so INTO @a, @b
			// becomes <FetchInto node>(VariableList(@a, @b)).
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			// "INTO" variableList;
			AST fetchInto_AST = (AST) returnAST;
			IToken i = null;
			AST i_AST = null;
			AST variableList5_AST = null;

			i = LT(1);
			i_AST = (AST) astFactory.create(i);
			match(INTO);
			variableList();
			if (0 == inputState.guessing)
			{
				variableList5_AST = (AST) returnAST;
			}
			if (0 == inputState.guessing)
			{
				fetchInto_AST = (AST) currentAST.root;
				fetchInto_AST =
					(AST)
					astFactory.make(
						(new ASTArray(2)).add(NodeByCombiningTokens(FetchInto, i_AST)).add(variableList5_AST));
				currentAST.root = fetchInto_AST;
				if (fetchInto_AST != null && fetchInto_AST.getFirstChild() != null)
					currentAST.child = fetchInto_AST.getFirstChild();
				else
					currentAST.child = fetchInto_AST;
				currentAST.advanceChildToEnd();
			}
			// While guessing, nothing was added to currentAST, so the rule returns null.
			fetchInto_AST = (AST) currentAST.root;
			returnAST = fetchInto_AST;
		}

		#endregion //Supported fetch

		#region Supported all other remaining rules

		/// <RuleElement>objectNameOrNormalFunction()</RuleElement>
		public void objectNameOrNormalFunction() //throws RecognitionException, TokenStreamException
		{
			// Parses either an object name with an optional '::' prefix, call arguments and a
			// trailing '.member', or a keyword function. The name path builds its tree in layers:
			// ObjectName around the name, Function around that plus the arguments when '('
			// follows, the COLCOL node around that when there was a prefix, and a DOT node joining
			// that with the member after the call.
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST normalfunction_AST = (AST) returnAST;
			IToken c = null; // for use with c_AST
			AST c_AST = null;
			AST additivenormalfunction_AST = null;

			if ((tokenSet_189_.member(LA(1))))
			{
				// The '::' prefix is optional; without it, the first token must be in
				// tokenSet_191_.
				if (((LA(1) == COLCOL)))
				{
					c = LT(1);
					c_AST = (AST) astFactory.create(c);
					match(COLCOL);
				}
				else if (!(tokenSet_191_.member(LA(1))))
				{
					throw new NoViableAltException(LT(1), getFilename());
				}

				AST objName2_AST = null;
				AST objName3_AST = null;

				// The name is either a normal name or an OPENDATASOURCE object, so only one of
				// objName2_AST and objName3_AST is set.
				if ((tokenSet_192_.member(LA(1))))
				{
					normalName();
					if (0 == inputState.guessing)
					{
						objName2_AST = (AST) returnAST;
					}
					if (0 == inputState.guessing)
					{
						// In objects-only mode, a pending name in m_LastObjectName is reported to
						// m_ObjectReceiver with m_LastObjectCount + 1, then cleared so the same
						// name is not reported twice.
						if (m_ObjectsOnly && m_ObjectReceiver != null && m_LastObjectName != null)
						{
							m_ObjectReceiver.MatchedSqlObject(m_LastObjectName, m_LastObjectCount + 1);
							m_LastObjectName = null;
						}
					}
				}
				else if ((LA(1) == OPENDATASOURCE))
				{
					openDataSourceObject();
					if (0 == inputState.guessing)
					{
						objName3_AST = (AST) returnAST;
					}
				}
				else
				{
					throw new NoViableAltException(LT(1), getFilename());
				}

				AST functionAST = null;
				AST dotdot_AST = null;
				AST objName4_AST = null;
				// Arguments are parsed only when '(' is followed by a token from tokenSet_193_;
				// with no call, the next two tokens must be in tokenSet_281_ and tokenSet_282_, or
				// the rule fails.
				if ((LA(1) == LPAREN) && (tokenSet_193_.member(LA(2))))
				{
					// Parameters and things
					functionParameters();
					if (0 == inputState.guessing)
					{
						functionAST = (AST) returnAST;
					}

					// Could have dot syntax after the parentheses
					if ((LA(1) == DOT))
					{
						IToken dd = LT(1);
						dotdot_AST = (AST) astFactory.create(dd);
						match(DOT);
						// The member after the call can itself be a column or a function, parsed
						// through columnNameOrNormalFunction.
						columnNameOrNormalFunction();
						if (0 == inputState.guessing)
						{
							objName4_AST = (AST) returnAST;
						}
					}
					else if (!(tokenSet_281_.member(LA(1))))
					{
						// After a call with no '.member', the next token must be in tokenSet_281_.
						throw new NoViableAltException(LT(1), getFilename());
					}
				}
				else if (!(tokenSet_281_.member(LA(1))) || !(tokenSet_282_.member(LA(2))))
				{
					throw new NoViableAltException(LT(1), getFilename());
				}

				if (0 == inputState.guessing)
				{
					normalfunction_AST = (AST) currentAST.root;

					AST objname_AST;
					// The ObjectName node wraps whichever name branch ran.
					if (objName2_AST != null)
					{
						objname_AST =
							(AST) astFactory.make((new ASTArray(2)).add(
								astFactory.create(ObjectName, "ObjectName")).add(objName2_AST));
					}
					else
					{
						objname_AST =
							(AST) astFactory.make((new ASTArray(2)).add(
								astFactory.create(ObjectName, "ObjectName")).add(objName3_AST));
					}

					AST function_AST;
					if (functionAST != null)
					{
						function_AST =
							(AST) astFactory.make((new ASTArray(3)).add(astFactory.create(Function, "Function"))
																	 .add(objname_AST)
																	 .add(functionAST));
					}
					else
					{
						function_AST = objname_AST;
					}

					AST dd_AST;
					if (c_AST != null)
					{
						// For ::f(1).x the layers give DOT(COLCOL(Function(ObjectName(f),
						// <args>)), x); for a plain name with no prefix, call or member, the
						// result is just ObjectName(<name>).
						dd_AST =
							(AST) astFactory.make((new ASTArray(2)).add(c_AST).add(function_AST));
					}
					else
					{
						dd_AST = function_AST;
					}

					if (dotdot_AST != null)
					{
						dd_AST =
							(AST) astFactory.make((new ASTArray(3)).add(dotdot_AST).add(dd_AST).add(objName4_AST));
					}

					normalfunction_AST = (AST) dd_AST;
					currentAST.root = normalfunction_AST;

					if (normalfunction_AST != null && normalfunction_AST.getFirstChild() != null)
						currentAST.child = normalfunction_AST.getFirstChild();
					else
						currentAST.child = normalfunction_AST;

					currentAST.advanceChildToEnd();
				}
			}
			else if ((tokenSet_196_.member(LA(1))))
			{
				// Keyword functions are parsed by keywordFunction, and its tree is returned
				// unchanged.
				keywordFunction();
				if (0 == inputState.guessing)
				{
					additivenormalfunction_AST = (AST) returnAST;
				}

				if (0 == inputState.guessing)
				{
					normalfunction_AST = (AST) currentAST.root;
					normalfunction_AST = additivenormalfunction_AST;
					currentAST.root = normalfunction_AST;
					if (normalfunction_AST != null && normalfunction_AST.getFirstChild() != null)
						currentAST.child = normalfunction_AST.getFirstChild();
					else
						currentAST.child = normalfunction_AST;
					currentAST.advanceChildToEnd();
				}
			}
			else
			{
				throw new NoViableAltException(LT(1), getFilename());
			}
			returnAST = normalfunction_AST;
		}

		/// <RuleElement>outputClauseList()</RuleElement>
		public void outputClauseList() //throws RecognitionException, TokenStreamException
		{
			// Parses one or more comma-separated output items through outputClauseHelper; the
			// items are chained as siblings headed by the first item, and the commas add no nodes.
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			// outputClauseHelper (COMMA outputClauseHelper)*
			AST outputClauseList_AST = (AST) returnAST;
			outputClauseHelper();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			while ((LA(1) == COMMA))
			{
				match(COMMA);
				outputClauseHelper();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}
			}
			// While guessing, nothing is added to currentAST, so the rule returns null.
			outputClauseList_AST = (AST) currentAST.root;
			returnAST = outputClauseList_AST;
		}

		/// <RuleElement>outputClauseHelper()</RuleElement>
		public void outputClauseHelper() //throws RecognitionException, TokenStreamException
		{
			// Parses an expression followed by its alias phrase and wraps both under one
			// alias-expression node.
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST outputClauseHelper_AST = (AST) returnAST;
			AST ohAST1_AST = null;
			AST ohAST2_AST = null;

			expression();
			if (0 == inputState.guessing)
			{
				ohAST1_AST = (AST) returnAST;
			}
			aliasPhrase();
			if (0 == inputState.guessing)
			{
				ohAST2_AST = (AST) returnAST;
			}
			if (0 == inputState.guessing)
			{
				outputClauseHelper_AST = (AST) currentAST.root;

				AST as_AST = null;

				// When the alias phrase starts with an AS node, that node is lifted out and passed
				// to NodeByCombiningTokens, and the alias proper is the node after it. inserted.id
				// AS newId gives <AliasExpression node>(inserted.id, newId); without AS, as_AST
				// stays null and the whole alias phrase is the second child.
				if ((ohAST2_AST != null && ohAST2_AST.Type == AS))
				{
					as_AST = ohAST2_AST;
					ohAST2_AST = ohAST2_AST.getNextSibling();
				}

				outputClauseHelper_AST =
					(AST)
					astFactory.make(
						(new ASTArray(3)).add(NodeByCombiningTokens(AliasExpression, as_AST)).add(ohAST1_AST)
						.add(ohAST2_AST));
				currentAST.root = outputClauseHelper_AST;
				if (outputClauseHelper_AST != null && outputClauseHelper_AST.getFirstChild() != null)
					currentAST.child = outputClauseHelper_AST.getFirstChild();
				else
					currentAST.child = outputClauseHelper_AST;
				currentAST.advanceChildToEnd();
			}
			// While guessing, this returns null because nothing was added to currentAST.
			outputClauseHelper_AST = (AST) currentAST.root;
			returnAST = outputClauseHelper_AST;
		}

		/// <RuleElement>remoteObjectName()</RuleElement>
		public void remoteObjectName() //throws RecognitionException, TokenStreamException
		{
			// Parses an object name and puts its contents under a RemoteObjectName node in place
			// of objectName's own root.
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST remoteObjectName_AST = (AST) returnAST;
			AST objName2_AST = null;

			objectName();
			if (0 == inputState.guessing)
			{
				objName2_AST = (AST) returnAST;
			}
			if (0 == inputState.guessing)
			{
				remoteObjectName_AST = (AST) currentAST.root;
				// In objects-only mode the rule returns here before returnAST is assigned, so the
				// caller sees the null set on entry and no remote-name node is built.
				if (m_ObjectsOnly)
				{
					return;
				}

				// objName2_AST must be non-null here. RemoteObjectName takes the first child of
				// objectName's tree, along with any siblings that follow it.
				AST objName_AST = objName2_AST.getFirstChild();

				remoteObjectName_AST =
					(AST)
					astFactory.make(
						(new ASTArray(2)).add(astFactory.create(RemoteObjectName, "RemoteObjectName")).add(
							objName_AST));
				currentAST.root = remoteObjectName_AST;
				if (remoteObjectName_AST != null && remoteObjectName_AST.getFirstChild() != null)
					currentAST.child = remoteObjectName_AST.getFirstChild();
				else
					currentAST.child = remoteObjectName_AST;
				currentAST.advanceChildToEnd();
			}
			remoteObjectName_AST = (AST) currentAST.root;
			returnAST = remoteObjectName_AST;
		}

		/// <RuleElement>rowsetProvider()</RuleElement>
		public void rowsetProvider() //throws RecognitionException, TokenStreamException
		{
			// Parses three semicolon-separated string parts, where the second and third may be
			// empty, and builds RowsetProvider(first, second, third), leaving any empty part null.
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			// stringLiteral SEMICOLON (stringLiteral)? SEMICOLON (stringLiteral)?
			AST rowsetProvider_AST = (AST) returnAST;
			AST rowset1_AST = null;
			AST rowset2Semi_AST = null;
			AST rowset3Semi_AST = null;

			stringLiteral();
			if (0 == inputState.guessing)
			{
				rowset1_AST = (AST) returnAST;
			}
			// The first string must be followed by a semicolon; the switch accepts no other token.
			switch (LA(1))
			{
				case SEMICOLON:
					match(SEMICOLON);
					// An empty second part is two semicolons in a row; any token other than a
					// string or a semicolon fails here.
					if ((LA(1) == ASCIIStringLiteral) || (LA(1) == 1398))
					{
						stringLiteral();
						if (0 == inputState.guessing)
						{
							rowset2Semi_AST = (AST) returnAST;
						}
					}
					else if (LA(1) != SEMICOLON)
					{
						throw new NoViableAltException(LT(1), getFilename());
					}

					match(SEMICOLON);
					// After the second semicolon, either a string follows or the part is empty,
					// and then the next token must be a COMMA, which is left for the caller.
					// 'p';;'c' gives RowsetProvider('p', null, 'c'), and 'p';'s'; followed by a
					// comma gives RowsetProvider('p', 's', null).
					switch (LA(1))
					{
						case COMMA:
							break;
						case ASCIIStringLiteral:
						case 1398:
							stringLiteral();
							if (0 == inputState.guessing)
							{
								rowset3Semi_AST = (AST) returnAST;
							}
							break;
						default:
							throw new NoViableAltException(LT(1), getFilename());
					}
					if (0 == inputState.guessing)
					{
						rowsetProvider_AST = (AST) currentAST.root;
						rowsetProvider_AST =
							(AST)
							astFactory.make(
								(new ASTArray(4)).add(astFactory.create(RowsetProvider, "RowsetProvider")).add(
									rowset1_AST).add(rowset2Semi_AST).add(rowset3Semi_AST));
						currentAST.root = rowsetProvider_AST;
						if (rowsetProvider_AST != null && rowsetProvider_AST.getFirstChild() != null)
							currentAST.child = rowsetProvider_AST.getFirstChild();
						else
							currentAST.child = rowsetProvider_AST;
						currentAST.advanceChildToEnd();
					}
					rowsetProvider_AST = (AST) currentAST.root;
					break;
				default:
					throw new NoViableAltException(LT(1), getFilename());
			}
			returnAST = rowsetProvider_AST;
		}

		/// <RuleElement>rowsetBulkOptions()</RuleElement>
		public void rowsetBulkOptions() //throws RecognitionException, TokenStreamException
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			// rowsetHelper (COMMA rowsetHelper)*;
			AST rowsetBulkOptions_AST = (AST) returnAST;
			// Collects rowsetHelper results while the next token is a COMMA. cnt486op counts the
			// accepted items and only enforces a minimum of one, so if the first token is not a
			// COMMA the rule throws.
			int cnt486op = 0;
			for (; ;)
			{
				if ((LA(1) == COMMA))
				{
					rowsetHelper();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				else
				{
					if (cnt486op >= 1)
					{
						break;
					}
					throw new NoViableAltException(LT(1), getFilename());
				}
				cnt486op++;
			}
			// The helpers' trees form a sibling chain headed by the first one, with no wrapping
			// node.
			rowsetBulkOptions_AST = (AST) currentAST.root;
			returnAST = rowsetBulkOptions_AST;
		}

		#endregion //Supported rules
	}
}
