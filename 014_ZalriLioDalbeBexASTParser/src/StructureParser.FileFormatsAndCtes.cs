/*
 * Parses parts of an SQL-like statement into ANTLR trees: file-format clause items and their
 * option lists, comma-separated common table expressions, certificate or asymmetric-key signature
 * clauses, select lists, conversation handles, function calls, and file, backup-device and restore
 * options. Each rule chooses a branch from one or two lookahead tokens (LA/LT), consumes tokens
 * with match, and leaves its subtree in the shared returnAST field, so a caller must read
 * returnAST right after the call, before another rule overwrites it. While inputState.guessing is
 * non-zero the rules only check syntax and skip most tree assembly. Errors inside the CTE rules
 * are passed with the pieces built so far to PartialAST, and selectList can hand failures to
 * SelectListRecovery. The m_ObjectsOnly flag stops CTE trees from being built.
 */
namespace ZalriLio.DalbeBex.ASTParser
{
	using System;
	using antlr;
	using antlr.collections;
	using ZalriLio.DalbeBex.ASTParser.Errors;
	using ZalriLio.DalbeBex.ASTParser.Syntax;

	internal partial class StructureParser : antlr.LLkParser, IStructureParser
	{
		/// <summary>
		/// Parses one item of a file-format clause. The leading keyword picks the form: FORMAT_TYPE
		/// = one of six format keywords, SERDE_METHOD = string, FORMAT_OPTIONS ( option list ), or
		/// DATA_COMPRESSION = string. Each form yields a tree rooted at that leading keyword.
		/// EQUALS and the parentheses are matched but not kept. Any other first token raises
		/// NoViableAltException.
		/// </summary>
		public void externalFileFormatWithItem() //throws RecognitionException, TokenStreamException
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST externalFileFormatWithItem_AST = null;
			IToken  parquet = null;
			AST parquet_AST = null;
			IToken  orc = null;
			AST orc_AST = null;
			IToken  rcfile = null;
			AST rcfile_AST = null;
			IToken  delimitedText = null;
			AST delimitedText_AST = null;
			IToken  json = null;
			AST json_AST = null;
			IToken  delta = null;
			AST delta_AST = null;
			AST serdeMethod35_AST = null;
			AST externalFileFormatOptionList36_AST = null;
			AST dataCompression37_AST = null;

			switch ( LA(1) )
			{
			case FORMAT_TYPE:
			{
				AST tmp31_AST = null;
				tmp31_AST = astFactory.create(LT(1));
				match(FORMAT_TYPE);
				match(EQUALS);
				{
					// Only one of the six format token locals is set here; the other five stay
					// null for the make call below.
					switch ( LA(1) )
					{
					case PARQUET:
					{
						parquet = LT(1);
						parquet_AST = astFactory.create(parquet);
						match(PARQUET);
						break;
					}
					case ORC:
					{
						orc = LT(1);
						orc_AST = astFactory.create(orc);
						match(ORC);
						break;
					}
					case RCFILE:
					{
						rcfile = LT(1);
						rcfile_AST = astFactory.create(rcfile);
						match(RCFILE);
						break;
					}
					case DELIMITEDTEXT:
					{
						delimitedText = LT(1);
						delimitedText_AST = astFactory.create(delimitedText);
						match(DELIMITEDTEXT);
						break;
					}
					case JSON:
					{
						json = LT(1);
						json_AST = astFactory.create(json);
						match(JSON);
						break;
					}
					case DELTA:
					{
						delta = LT(1);
						delta_AST = astFactory.create(delta);
						match(DELTA);
						break;
					}
					default:
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					 }
				}
				if ( inputState.guessing==0 )
				{
					externalFileFormatWithItem_AST = (AST)currentAST.root;
					// astFactory.make uses the first array entry as root and skips null children,
					// so FORMAT_TYPE = PARQUET gives a FORMAT_TYPE node whose only child is
					// PARQUET.
					externalFileFormatWithItem_AST = (AST)astFactory.make(new antlr.collections.AST[] {tmp31_AST ,parquet_AST ,orc_AST ,rcfile_AST ,delimitedText_AST ,json_AST ,delta_AST});
					currentAST.root = externalFileFormatWithItem_AST;
					// Points currentAST.child at the last child of the new root. This keeps the
					// pair consistent, so anything added later would be appended after that child.
					if ( (null != externalFileFormatWithItem_AST) && (null != externalFileFormatWithItem_AST.getFirstChild()) )
						currentAST.child = externalFileFormatWithItem_AST.getFirstChild();
					else
						currentAST.child = externalFileFormatWithItem_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case SERDE_METHOD:
			{
				AST tmp32_AST = null;
				tmp32_AST = astFactory.create(LT(1));
				match(SERDE_METHOD);
				match(EQUALS);
				// stringLiteral leaves its tree in returnAST. It is captured only when not
				// guessing, because no tree is wanted during a trial parse.
				stringLiteral();
				if (0 == inputState.guessing)
				{
					serdeMethod35_AST = returnAST;
				}

				if ( inputState.guessing==0 )
				{
					externalFileFormatWithItem_AST = (AST)currentAST.root;
					externalFileFormatWithItem_AST = (AST)astFactory.make(new antlr.collections.AST[] {tmp32_AST ,serdeMethod35_AST});
					currentAST.root = externalFileFormatWithItem_AST;
					if ( (null != externalFileFormatWithItem_AST) && (null != externalFileFormatWithItem_AST.getFirstChild()) )
						currentAST.child = externalFileFormatWithItem_AST.getFirstChild();
					else
						currentAST.child = externalFileFormatWithItem_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case FORMAT_OPTIONS:
			{
				AST tmp33_AST = null;
				tmp33_AST = astFactory.create(LT(1));
				match(FORMAT_OPTIONS);
				match(LPAREN);
				// The option list comes back as a flat sibling chain, so all its options become
				// children of FORMAT_OPTIONS. For example, FORMAT_OPTIONS (FIELD_TERMINATOR = ',',
				// FIRST_ROW = 2) gives FORMAT_OPTIONS with two children, FIELD_TERMINATOR(...) and
				// FIRST_ROW(...).
				externalFileFormatOptionList();
				if (0 == inputState.guessing)
				{
					externalFileFormatOptionList36_AST = returnAST;
				}

				match(RPAREN);
				if ( inputState.guessing==0 )
				{
					externalFileFormatWithItem_AST = (AST)currentAST.root;
					externalFileFormatWithItem_AST = (AST)astFactory.make(new antlr.collections.AST[] {tmp33_AST ,externalFileFormatOptionList36_AST});
					currentAST.root = externalFileFormatWithItem_AST;
					if ( (null != externalFileFormatWithItem_AST) && (null != externalFileFormatWithItem_AST.getFirstChild()) )
						currentAST.child = externalFileFormatWithItem_AST.getFirstChild();
					else
						currentAST.child = externalFileFormatWithItem_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case DATA_COMPRESSION:
			{
				AST tmp34_AST = null;
				tmp34_AST = astFactory.create(LT(1));
				match(DATA_COMPRESSION);
				match(EQUALS);
				stringLiteral();
				if (0 == inputState.guessing)
				{
					dataCompression37_AST = returnAST;
				}

				if ( inputState.guessing==0 )
				{
					externalFileFormatWithItem_AST = (AST)currentAST.root;
					externalFileFormatWithItem_AST = (AST)astFactory.make(new antlr.collections.AST[] {tmp34_AST ,dataCompression37_AST});
					currentAST.root = externalFileFormatWithItem_AST;
					if ( (null != externalFileFormatWithItem_AST) && (null != externalFileFormatWithItem_AST.getFirstChild()) )
						currentAST.child = externalFileFormatWithItem_AST.getFirstChild();
					else
						currentAST.child = externalFileFormatWithItem_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			returnAST = externalFileFormatWithItem_AST;
		}

		/// <summary>
		/// Reads one option, then one more after each comma, and links them through addASTChild.
		/// The first option becomes the root and each later one its next sibling, so the result is
		/// a flat chain returned through its head. Commas are dropped. At least one option is
		/// required: an empty list fails inside externalFileFormatOption.
		/// </summary>
		public void externalFileFormatOptionList() //throws RecognitionException, TokenStreamException
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST externalFileFormatOptionList_AST = null;

			externalFileFormatOption();
			if ( inputState.guessing==0 )
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}

			for (;;)
			{
				if ((LA(1) == COMMA))
				{
					match(COMMA);
					externalFileFormatOption();
					if ( inputState.guessing==0 )
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}

				}
				else
				{
					break;
				}
				 
			}
			externalFileFormatOptionList_AST = (AST)currentAST.root;
			returnAST = externalFileFormatOptionList_AST;
		}

		/// <summary>
		/// Parses one KEY = value option and builds a tree with the key token as root and the value
		/// as its only child. FIELD_TERMINATOR, STRING_DELIMITER, DATE_FORMAT and ENCODING take a
		/// string literal, FIRST_ROW takes an Integer token, and USE_TYPE_DEFAULT takes TRUE or
		/// FALSE. Any other key raises NoViableAltException.
		/// </summary>
		public void externalFileFormatOption() //throws RecognitionException, TokenStreamException
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST externalFileFormatOption_AST = null;
			AST stringLiteral12_AST = null;
			AST stringLiteral13_AST = null;
			IToken  rowNumber = null;
			AST rowNumber_AST = null;
			AST stringLiteral14_AST = null;
			IToken  trueValue = null;
			AST trueValue_AST = null;
			IToken  falseValue = null;
			AST falseValue_AST = null;
			AST stringLiteral15_AST = null;

			switch ( LA(1) )
			{
			case FIELD_TERMINATOR:
			{
				AST tmp35_AST = null;
				tmp35_AST = astFactory.create(LT(1));
				match(FIELD_TERMINATOR);
				match(EQUALS);
				stringLiteral();
				if (0 == inputState.guessing)
				{
					stringLiteral12_AST = returnAST;
				}

				if ( inputState.guessing==0 )
				{
					externalFileFormatOption_AST = (AST)currentAST.root;
					externalFileFormatOption_AST = (AST)astFactory.make(new antlr.collections.AST[] {tmp35_AST ,stringLiteral12_AST});
					currentAST.root = externalFileFormatOption_AST;
					if ( (null != externalFileFormatOption_AST) && (null != externalFileFormatOption_AST.getFirstChild()) )
						currentAST.child = externalFileFormatOption_AST.getFirstChild();
					else
						currentAST.child = externalFileFormatOption_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case STRING_DELIMITER:
			{
				AST tmp36_AST = null;
				tmp36_AST = astFactory.create(LT(1));
				match(STRING_DELIMITER);
				match(EQUALS);
				stringLiteral();
				if (0 == inputState.guessing)
				{
					stringLiteral13_AST = returnAST;
				}

				if ( inputState.guessing==0 )
				{
					externalFileFormatOption_AST = (AST)currentAST.root;
					externalFileFormatOption_AST = (AST)astFactory.make(new antlr.collections.AST[] {tmp36_AST ,stringLiteral13_AST});
					currentAST.root = externalFileFormatOption_AST;
					if ( (null != externalFileFormatOption_AST) && (null != externalFileFormatOption_AST.getFirstChild()) )
						currentAST.child = externalFileFormatOption_AST.getFirstChild();
					else
						currentAST.child = externalFileFormatOption_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case FIRST_ROW:
			{
				AST tmp37_AST = null;
				tmp37_AST = astFactory.create(LT(1));
				match(FIRST_ROW);
				match(EQUALS);
				// FIRST_ROW accepts only a literal Integer token; a variable or string here makes
				// match raise a MismatchedTokenException.
				rowNumber = LT(1);
				rowNumber_AST = astFactory.create(rowNumber);
				match(Integer);
				if ( inputState.guessing==0 )
				{
					externalFileFormatOption_AST = (AST)currentAST.root;
					externalFileFormatOption_AST = (AST)astFactory.make(new antlr.collections.AST[] {tmp37_AST ,rowNumber_AST});
					currentAST.root = externalFileFormatOption_AST;
					if ( (null != externalFileFormatOption_AST) && (null != externalFileFormatOption_AST.getFirstChild()) )
						currentAST.child = externalFileFormatOption_AST.getFirstChild();
					else
						currentAST.child = externalFileFormatOption_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case DATE_FORMAT:
			{
				AST tmp38_AST = null;
				tmp38_AST = astFactory.create(LT(1));
				match(DATE_FORMAT);
				match(EQUALS);
				stringLiteral();
				if (0 == inputState.guessing)
				{
					stringLiteral14_AST = returnAST;
				}

				if ( inputState.guessing==0 )
				{
					externalFileFormatOption_AST = (AST)currentAST.root;
					externalFileFormatOption_AST = (AST)astFactory.make(new antlr.collections.AST[] {tmp38_AST ,stringLiteral14_AST});
					currentAST.root = externalFileFormatOption_AST;
					if ( (null != externalFileFormatOption_AST) && (null != externalFileFormatOption_AST.getFirstChild()) )
						currentAST.child = externalFileFormatOption_AST.getFirstChild();
					else
						currentAST.child = externalFileFormatOption_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case USE_TYPE_DEFAULT:
			{
				AST tmp39_AST = null;
				tmp39_AST = astFactory.create(LT(1));
				match(USE_TYPE_DEFAULT);
				match(EQUALS);
				{
					// The value must be the TRUE or FALSE token itself; a string or number here
					// raises NoViableAltException.
					switch ( LA(1) )
					{
					case TRUE:
					{
						trueValue = LT(1);
						trueValue_AST = astFactory.create(trueValue);
						match(TRUE);
						break;
					}
					case FALSE:
					{
						falseValue = LT(1);
						falseValue_AST = astFactory.create(falseValue);
						match(FALSE);
						break;
					}
					default:
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					 }
				}
				if ( inputState.guessing==0 )
				{
					externalFileFormatOption_AST = (AST)currentAST.root;
					// Only one of trueValue_AST and falseValue_AST is non-null, so
					// USE_TYPE_DEFAULT = FALSE yields USE_TYPE_DEFAULT with the single child
					// FALSE.
					externalFileFormatOption_AST = (AST)astFactory.make(new antlr.collections.AST[] {tmp39_AST ,trueValue_AST ,falseValue_AST});
					currentAST.root = externalFileFormatOption_AST;
					if ( (null != externalFileFormatOption_AST) && (null != externalFileFormatOption_AST.getFirstChild()) )
						currentAST.child = externalFileFormatOption_AST.getFirstChild();
					else
						currentAST.child = externalFileFormatOption_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			case ENCODING:
			{
				AST tmp40_AST = null;
				tmp40_AST = astFactory.create(LT(1));
				match(ENCODING);
				match(EQUALS);
				stringLiteral();
				if (0 == inputState.guessing)
				{
					stringLiteral15_AST = returnAST;
				}

				if ( inputState.guessing==0 )
				{
					externalFileFormatOption_AST = (AST)currentAST.root;
					externalFileFormatOption_AST = (AST)astFactory.make(new antlr.collections.AST[] {tmp40_AST ,stringLiteral15_AST});
					currentAST.root = externalFileFormatOption_AST;
					if ( (null != externalFileFormatOption_AST) && (null != externalFileFormatOption_AST.getFirstChild()) )
						currentAST.child = externalFileFormatOption_AST.getFirstChild();
					else
						currentAST.child = externalFileFormatOption_AST;
					currentAST.advanceChildToEnd();
				}
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			returnAST = externalFileFormatOption_AST;
		}

		/// <summary>
		/// Parses one or more CTE definitions separated by commas by calling withHelper for each.
		/// The WithCte trees are chained as siblings by hand through setNextSibling rather than
		/// through addASTChild. The first one is returned as the head of the chain, with no
		/// wrapping node.
		/// </summary>
		public void withCteList() //throws RecognitionException, TokenStreamException
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST withCteList_AST = null;
			AST withHelper15_AST = null;
			AST withHelper16_AST = null;
			AST lastSibling_AST = null;
			AST withHelperFirstSibling_AST = null;

			try {      // for error handling
				withHelper();
				if (0 == inputState.guessing)
				{
					withHelper15_AST = returnAST;
				}

				if ( inputState.guessing==0 )
				{
					// lastSibling_AST tracks the tail of the chain, so each new CTE is appended
					// directly without walking the list.
					lastSibling_AST = withHelperFirstSibling_AST = withHelper15_AST;
				}

				for (;;)
				{
					if ((LA(1) == COMMA))
					{
						match(COMMA);
						withHelper();
						if (0 == inputState.guessing)
						{
							withHelper16_AST = returnAST;
						}

						if ( inputState.guessing==0 )
						{
							// In objects-only mode withHelper returns without a tree, so the head
							// and tail are null. Skipping the link here avoids calling
							// setNextSibling on a null tail, and the result of this rule is then
							// null.
							if (m_ObjectsOnly == false)
							{
								lastSibling_AST.setNextSibling(withHelper16_AST);
								lastSibling_AST = withHelper16_AST;
							}
						}
					}
					else
					{
						break;
					}
					 
				}
				if ( inputState.guessing==0 )
				{
					withCteList_AST = (AST)currentAST.root;
					// The chain head replaces whatever root currentAST had, so the caller receives
					// the sibling chain itself. With two CTEs it receives WithCte#1 whose next
					// sibling is WithCte#2.
					withCteList_AST = withHelperFirstSibling_AST;
					currentAST.root = withCteList_AST;
					if ( (null != withCteList_AST) && (null != withCteList_AST.getFirstChild()) )
						currentAST.child = withCteList_AST.getFirstChild();
					else
						currentAST.child = withCteList_AST;
					currentAST.advanceChildToEnd();
				}
			}
			catch (PartialASTException ex)
			{
				// Outside guessing, the CTEs linked so far and the nested partial tree go to
				// PartialAST, with a null root entry. While guessing the exception is rethrown so
				// the trial parse fails. If PartialAST returns, this rule leaves returnAST null,
				// because withCteList_AST is assigned only after the loop.
				if( inputState.guessing == 0 )
				{
					PartialAST(ex, new antlr.collections.AST[]{null, withHelperFirstSibling_AST, ex.PartialAST});
				}
				else
				{
					throw ;
				}
			}
			catch (antlr.RecognitionException ex)
			{
				if( inputState.guessing == 0 )
				{
					PartialAST(ex, new antlr.collections.AST[]{null, withHelperFirstSibling_AST});
				}
				else
				{
					throw ;
				}
			}
			returnAST = withCteList_AST;
		}

		/// <summary>
		/// Parses one CTE of the form alias AS ( select ). It builds WithCte with two children: the
		/// WithAlias subtree, and a WithQuery node made from the AS token whose child is the select
		/// tree. The parenthesis tokens are used only to set source positions.
		/// </summary>
		public void withHelper() //throws RecognitionException, TokenStreamException
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST withHelper_AST = null;
			AST withAlias17_AST = null;
			IToken lparen = null;
			AST lparen_AST = null;
			AST selectStatement18_AST = null;
			IToken rparen = null;
			AST rparen_AST = null;

			try {      // for error handling
				withAlias();
				if (0 == inputState.guessing)
				{
					withAlias17_AST = returnAST;
				}

				AST tmp41_AST = null;
				tmp41_AST = astFactory.create(LT(1));
				match(AS);
				lparen = LT(1);
				lparen_AST = astFactory.create(lparen);
				match(LPAREN);
				selectStatement();
				if (0 == inputState.guessing)
				{
					selectStatement18_AST = returnAST;
				}

				rparen = LT(1);
				rparen_AST = astFactory.create(rparen);
				match(RPAREN);
				if ( inputState.guessing==0 )
				{
					withHelper_AST = (AST)currentAST.root;
					// Objects-only mode returns here before any tree is built. returnAST keeps the
					// null it was given at the top, because the final assignment below is skipped.
					if (m_ObjectsOnly == true)
					{
						return ;
					}
					((Element)selectStatement18_AST).TreeStart = ((Element)selectStatement18_AST.getFirstChild()).TreeStart = ((Element)lparen_AST).TreeStart;
					((Element)selectStatement18_AST).TreeEnd = ((Element)selectStatement18_AST.getFirstChild()).TreeEnd = ((Element)rparen_AST).TreeEnd;
					// The inner make roots WithQuery over the select tree, and the outer make
					// roots WithCte over the alias and that subtree: WithCte(WithAlias(...),
					// WithQuery(select)).
					withHelper_AST = (AST)astFactory.make(new antlr.collections.AST[] {astFactory.create(WithCte,"WithCte") ,withAlias17_AST ,astFactory.make(new antlr.collections.AST[] {NodeByCombiningTokens(WithQuery, new antlr.collections.AST[]{tmp41_AST}) ,selectStatement18_AST})});
					currentAST.root = withHelper_AST;
					if ( (null != withHelper_AST) && (null != withHelper_AST.getFirstChild()) )
						currentAST.child = withHelper_AST.getFirstChild();
					else
						currentAST.child = withHelper_AST;
					currentAST.advanceChildToEnd();
				}
			}
			catch (PartialASTException ex)
			{
				if( inputState.guessing == 0 )
				{
					// Passes a new WithCte node and the pieces in source order, parenthesis tokens
					// included. Parts not yet parsed are still null, so a failure inside the
					// select still hands over the alias and the opening parenthesis.
					PartialAST(ex, new antlr.collections.AST[]{astFactory.create(WithCte,"WithCte"), withAlias17_AST, lparen_AST, selectStatement18_AST, rparen_AST, ex.PartialAST});
				}
				else
				{
					throw ;
				}
			}
			catch (antlr.RecognitionException ex)
			{
				if( inputState.guessing == 0 )
				{
					PartialAST(ex, new antlr.collections.AST[]{astFactory.create(WithCte,"WithCte"), withAlias17_AST, lparen_AST, selectStatement18_AST, rparen_AST});
				}
				else
				{
					throw ;
				}
			}
			returnAST = withHelper_AST;
		}

		/// <summary>
		/// Parses a CTE name with an optional parenthesized column list and wraps the identifiers
		/// under a WithAlias node. If AS follows the name there is no column list; AS is left
		/// unconsumed for withHelper to match. Any other token raises NoViableAltException.
		/// </summary>
		public void withAlias() //throws RecognitionException, TokenStreamException
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST withAlias_AST = null;
			IToken rparen = null;
			AST rparen_AST = null;

			identifier();
			if ( inputState.guessing==0 )
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}

			switch ( LA(1) )
			{
			case AS:
			{
				break;
			}
			case LPAREN:
			{
				// Column identifiers are added as siblings after the name, and LPAREN and the
				// commas are dropped. For example, cte (a, b) gives WithAlias with children cte, a
				// and b.
				match(LPAREN);
				identifier();
				if ( inputState.guessing==0 )
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}

				for (;;)
				{
					if ((LA(1) == COMMA))
					{
						match(COMMA);
						identifier();
						if ( inputState.guessing==0 )
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}

					}
					else
					{
						break;
					}
					 
				}
				rparen = LT(1);
				rparen_AST = astFactory.create(rparen);
				match(RPAREN);
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			if ( inputState.guessing==0 )
			{
				withAlias_AST = (AST)currentAST.root;
				withAlias_AST = (AST)astFactory.make(new antlr.collections.AST[] {astFactory.create(WithAlias,"WithAlias") ,withAlias_AST});
				// The alias span is stretched to the closing parenthesis only when a column list
				// was present, because only then is rparen_AST set.
				if (null != rparen_AST)
					((Element)withAlias_AST).TreeEnd = ((Element)rparen_AST).TreeEnd;
				currentAST.root = withAlias_AST;
				if ( (null != withAlias_AST) && (null != withAlias_AST.getFirstChild()) )
					currentAST.child = withAlias_AST.getFirstChild();
				else
					currentAST.child = withAlias_AST;
				currentAST.advanceChildToEnd();
			}
			withAlias_AST = (AST)currentAST.root;
			returnAST = withAlias_AST;
		}

		/// <summary>
		/// Parses CERTIFICATE name or ASYMMETRIC KEY name, each optionally followed by WITH
		/// PASSWORD = string or WITH SIGNATURE = variable or hex literal. Unlike the CTE rules,
		/// every keyword token is kept and the parts form a flat sibling list with no wrapping
		/// node; only EQUALS is dropped. The keyword tokens are added even while guessing, since
		/// those addASTChild calls are not guarded.
		/// </summary>
		public void addSignatureHelper() //throws RecognitionException, TokenStreamException
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST addSignatureHelper_AST = null;
			AST certificateToken_AST = null;
			AST withToken_AST = null;
			AST passwordToken_AST = null;
			AST signatureToken_AST = null;
			AST variable_AST = null;
			AST hexLiteral_AST = null;
			AST asymmetricToken_AST = null;
			AST keyToken_AST = null;

			switch ( LA(1) )
			{
			case CERTIFICATE:
			{
				certificateToken_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, certificateToken_AST);
				match(CERTIFICATE);
				identifier();
				if ( inputState.guessing==0 )
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}

				// WITH is consumed here only when the token after it is PASSWORD or SIGNATURE.
				// Otherwise it is left for the enclosing rule, provided the two lookahead tokens
				// pass the tokenSet_63_ and tokenSet_12_ checks; a pair outside those sets raises
				// NoViableAltException.
				if ((LA(1) == WITH))
				{
					if ((LA(2) == PASSWORD || LA(2) == SIGNATURE))
					{
						withToken_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, withToken_AST);
						match(WITH);
						{
							switch ( LA(1) )
							{
							case PASSWORD:
							{
								passwordToken_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, passwordToken_AST);
								match(PASSWORD);
								match(EQUALS);
								stringLiteral();
								if ( inputState.guessing==0 )
								{
									astFactory.addASTChild(ref currentAST, returnAST);
								}

								break;
							}
							case SIGNATURE:
							{
								signatureToken_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, signatureToken_AST);
								match(SIGNATURE);
								match(EQUALS);
								// A signature value must be a Variable or HexLiteral token; a
								// string literal raises NoViableAltException.
								switch ( LA(1) )
								{
								case Variable:
								{
									variable_AST = astFactory.create(LT(1));
									astFactory.addASTChild(ref currentAST, variable_AST);
									match(Variable);
									break;
								}
								case HexLiteral:
								{
									hexLiteral_AST = astFactory.create(LT(1));
									astFactory.addASTChild(ref currentAST, hexLiteral_AST);
									match(HexLiteral);
									break;
								}
								default:
								{
									throw new antlr.NoViableAltException(LT(1), getFilename());
								}
								 }
								break;
							}
							default:
							{
								throw new antlr.NoViableAltException(LT(1), getFilename());
							}
							 }
						}
					}
					else if (!(tokenSet_63_.member(LA(1)) && tokenSet_12_.member(LA(2))))
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					
				}
				else if (!(tokenSet_63_.member(LA(1)) && tokenSet_12_.member(LA(2))))
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}

				addSignatureHelper_AST = (AST)currentAST.root;
				break;
			}
			case ASYMMETRIC:
			{
				// Same shape as the certificate branch, with KEY as a second kept keyword.
				// ASYMMETRIC KEY k WITH PASSWORD = 'p' gives the siblings ASYMMETRIC, KEY, k,
				// WITH, PASSWORD and the string tree.
				asymmetricToken_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, asymmetricToken_AST);
				match(ASYMMETRIC);
				keyToken_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, keyToken_AST);
				match(KEY);
				identifier();
				if ( inputState.guessing==0 )
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}

				if ((LA(1) == WITH))
				{
					if ((LA(2) == PASSWORD || LA(2) == SIGNATURE))
					{
						withToken_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, withToken_AST);
						match(WITH);
						{
							switch ( LA(1) )
							{
							case PASSWORD:
							{
								passwordToken_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, passwordToken_AST);
								match(PASSWORD);
								match(EQUALS);
								stringLiteral();
								if ( inputState.guessing==0 )
								{
									astFactory.addASTChild(ref currentAST, returnAST);
								}

								break;
							}
							case SIGNATURE:
							{
								signatureToken_AST = astFactory.create(LT(1));
								astFactory.addASTChild(ref currentAST, signatureToken_AST);
								match(SIGNATURE);
								match(EQUALS);
								switch ( LA(1) )
								{
								case Variable:
								{
									variable_AST = astFactory.create(LT(1));
									astFactory.addASTChild(ref currentAST, variable_AST);
									match(Variable);
									break;
								}
								case HexLiteral:
								{
									hexLiteral_AST = astFactory.create(LT(1));
									astFactory.addASTChild(ref currentAST, hexLiteral_AST);
									match(HexLiteral);
									break;
								}
								default:
								{
									throw new antlr.NoViableAltException(LT(1), getFilename());
								}
								 }
								break;
							}
							default:
							{
								throw new antlr.NoViableAltException(LT(1), getFilename());
							}
							 }
						}
					}
					else if (!(tokenSet_63_.member(LA(1)) && tokenSet_12_.member(LA(2))))
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					
				}
				else if (!(tokenSet_63_.member(LA(1)) && tokenSet_12_.member(LA(2))))
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}


				addSignatureHelper_AST = (AST)currentAST.root;
				break;
			}
			default:
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			 }
			returnAST = addSignatureHelper_AST;
		}

		/// <summary>
		/// Parses one or more select columns separated by commas into a flat sibling chain,
		/// dropping the commas. On a recognition error outside guessing, with m_UseErrorRecovery
		/// set, the exception and the partly built currentAST go to SelectListRecovery. The method
		/// then returns early, so returnAST holds whatever SelectListRecovery or the last nested
		/// rule left in it. In every other case the error is rethrown.
		/// </summary>
		public void selectList() //throws RecognitionException, TokenStreamException
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST selectList_AST = null;
			AST selectCol21_AST = null;

			try {      // for error handling
				selectCol();
				if ( inputState.guessing==0 )
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}

				for (;;)
				{
					if ((LA(1) == COMMA))
					{
						match(COMMA);
						selectCol();
						if (0 == inputState.guessing)
						{
							selectCol21_AST = returnAST;
						}

						if ( inputState.guessing==0 )
						{
							astFactory.addASTChild(ref currentAST, selectCol21_AST);
						}

					}
					else
					{
						break;
					}
					 
				}

				selectList_AST = (AST)currentAST.root;
			}
			catch (antlr.RecognitionException re)
			{
				if( inputState.guessing == 0 )
				{
					if( m_UseErrorRecovery == false )
					{
						throw ;
					}
					SelectListRecovery(re, currentAST);
					return ;
				}
				else
				{
					throw ;
				}
			}
			returnAST = selectList_AST;
		}

		/// <summary>
		/// Accepts a variable, a string literal (either of the two listed literal token types), or
		/// a function call when the token is in tokenSet_138_. The single part becomes the result.
		/// </summary>
		public void conversationHandle() //throws RecognitionException, TokenStreamException
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST conversationHandle_AST = null;
			AST variable_AST = null;

			switch ( LA(1) )
			{
			case Variable:
			{
				variable_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, variable_AST);
				match(Variable);
				break;
			}
			case ASCIIStringLiteral:
			case 1398:
			{
				stringLiteral();
				if ( inputState.guessing==0 )
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}

				break;
			}
			default:
				if (tokenSet_138_.member(LA(1)))
				{
					function();
					if ( inputState.guessing==0 )
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}

				}
				else
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				
				break;
			}
			conversationHandle_AST = (AST)currentAST.root;
			returnAST = conversationHandle_AST;
		}

		/// <summary>
		/// Picks a function form by its first token. An ODBCFunction token is kept as is, OPENQUERY
		/// and the four numbered token types go to rowsetFunction, and other tokens in
		/// tokenSet_139_ go to normalFunction. Because the explicit cases are matched first, those
		/// tokens never reach normalFunction even if tokenSet_139_ contains them.
		/// </summary>
		public void function() //throws RecognitionException, TokenStreamException
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST function_AST = null;
			AST odbcFunction_AST = null;

			switch ( LA(1) )
			{
			case ODBCFunction:
			{
				odbcFunction_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, odbcFunction_AST);
				match(ODBCFunction);
				function_AST = (AST)currentAST.root;
				break;
			}
			case OPENQUERY:
			case 1425:
			case 1426:
			case 1427:
			case 1428:
			{
				rowsetFunction();
				if ( inputState.guessing==0 )
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}

				function_AST = (AST)currentAST.root;
				break;
			}
			default:
				if (tokenSet_139_.member(LA(1)))
				{
					normalFunction();
					if ( inputState.guessing==0 )
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}

					function_AST = (AST)currentAST.root;
				}
				else
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				
				break;
			}
			returnAST = function_AST;
		}

		/// <summary>
		/// Matches a plain Identifier and replaces it with a node of type Keyword built by
		/// NodeByCombiningTokens. Callers use it where a word is lexed as an identifier but acts as
		/// a keyword.
		/// </summary>
		public void keywordLimited() //throws RecognitionException, TokenStreamException
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST keywordLimited_AST = null;
			IToken  id = null;
			AST id_AST = null;

			id = LT(1);
			id_AST = astFactory.create(id);
			astFactory.addASTChild(ref currentAST, id_AST);
			match(Identifier);
			if ( inputState.guessing==0 )
			{
				keywordLimited_AST = (AST)currentAST.root;
				keywordLimited_AST = (AST)astFactory.make(new antlr.collections.AST[] {NodeByCombiningTokens(Keyword, new antlr.collections.AST[]{id_AST})});
				currentAST.root = keywordLimited_AST;
				if ( (null != keywordLimited_AST) && (null != keywordLimited_AST.getFirstChild()) )
					currentAST.child = keywordLimited_AST.getFirstChild();
				else
					currentAST.child = keywordLimited_AST;
				currentAST.advanceChildToEnd();
			}
			keywordLimited_AST = (AST)currentAST.root;
			returnAST = keywordLimited_AST;
		}

		/// <summary>
		/// Parses FILE, FILEGROUP or PAGE = value, where the value is a variable, one of the listed
		/// constant token types, or an identifier in tokenSet_2_. The alternative form is the
		/// single word read_write_filegroups. Kept tokens form a flat sibling list with EQUALS
		/// dropped. Any other start raises NoViableAltException.
		/// </summary>
		public void fileOrFileGroup() //throws RecognitionException, TokenStreamException
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST fileOrFileGroup_AST = null;
			AST FILE_AST = null;
			AST FILEGROUP_AST = null;
			AST PAGE_AST = null;
			AST variable_AST = null;

			if ((LA(1) == PAGE || LA(1) == FILE || LA(1) == FILEGROUP))
			{
				switch ( LA(1) )
				{
				case FILE:
				{
					FILE_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, FILE_AST);
					match(FILE);
					break;
				}
				case FILEGROUP:
				{
					FILEGROUP_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, FILEGROUP_AST);
					match(FILEGROUP);
					break;
				}
				case PAGE:
				{
					PAGE_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, PAGE_AST);
					match(PAGE);
					break;
				}
				default:
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				 }
				match(EQUALS);
				switch ( LA(1) )
				{
				case Variable:
				{
					variable_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, variable_AST);
					match(Variable);
					break;
				}
				// The constant token types are listed before the default branch, so a token that
				// is both a constant and in tokenSet_2_ is parsed as a constant, not an
				// identifier.
				case Integer:
				case 781:
				case HexLiteral:
				case 1026:
				case 1320:
				case ASCIIStringLiteral:
				case 1398:
				{
					constant();
					if ( inputState.guessing==0 )
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}

					break;
				}
				default:
					if (tokenSet_2_.member(LA(1)))
					{
						identifier();
						if ( inputState.guessing==0 )
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}

					}
					else
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					
					break;
				}
				fileOrFileGroup_AST = (AST)currentAST.root;
			}
			else if ((LA(1) == Identifier) && ((LT(1).getText().ToLowerInvariant().Equals(@"read_write_filegroups"))))
			{
				// This branch is reached only when the identifier's text, lowercased with
				// ToLowerInvariant, equals read_write_filegroups. The match is therefore
				// case-insensitive: READ_WRITE_FILEGROUPS is accepted, and any other identifier
				// raises NoViableAltException.
				keywordLimited();
				if ( inputState.guessing==0 )
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}

				fileOrFileGroup_AST = (AST)currentAST.root;
			}
			else
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			
			returnAST = fileOrFileGroup_AST;
		}

		/// <summary>
		/// Parses a device as either a bare variable or an identifier. The identifier may be
		/// followed by = and then a variable or constant. Without =, the next token must be in
		/// tokenSet_63_ or NoViableAltException is raised.
		/// </summary>
		public void backupDevice() //throws RecognitionException, TokenStreamException
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST backupDevice_AST = null;
			AST deviceName_AST = null;
			AST variable_AST = null;

			if (tokenSet_2_.member(LA(1)))
			{
				identifier();
				if (0 == inputState.guessing)
				{
					deviceName_AST = returnAST;
					astFactory.addASTChild(ref currentAST, returnAST);
				}

				if ((LA(1) == EQUALS))
				{
					match(EQUALS);
					// Once = is seen, the identifier node that is already in the list is retyped
					// to Keyword in place. For example, in DISK = 'x' the name DISK becomes a
					// Keyword node followed by the constant. deviceName_AST is null while
					// guessing, hence the check.
					if( inputState.guessing == 0 && deviceName_AST != null ) 
					{
						deviceName_AST.Type = Keyword ;
					}
					switch ( LA(1) )
					{
					case Variable:
					{
						variable_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, variable_AST);
						match(Variable);
						break;
					}
					case Integer:
					case 781:
					case HexLiteral:
					case 1026:
					case 1320:
					case ASCIIStringLiteral:
					case 1398:
					{
						constant();
						if ( inputState.guessing==0 )
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}

						break;
					}
					default:
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					 }
				}
				else if (!(tokenSet_63_.member(LA(1))))
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				
				backupDevice_AST = (AST)currentAST.root;
			}
			else if ((LA(1) == Variable))
			{
				variable_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, variable_AST);
				match(Variable);
				backupDevice_AST = (AST)currentAST.root;
			}
			else
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			returnAST = backupDevice_AST;
		}

		/// <summary>
		/// Parses an option name, which is either a keyword or FILE, then one of three tails. The
		/// first is = value, where the value is a variable, constant or identifier, optionally
		/// followed by an identifier-and-constant pair. The second is a range, value TO value. The
		/// third is nothing, in which case the next token must be in tokenSet_63_. Kept tokens form
		/// a flat sibling list; EQUALS is dropped and TO is kept.
		/// </summary>
		public void restoreOption() //throws RecognitionException, TokenStreamException
		{
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST restoreOption_AST = null;
			AST to_AST = null;
			AST FILE_AST = null;
			AST variable_AST = null;

			if (tokenSet_2_.member(LA(1)))
			{
				keyword();
				if (0 == inputState.guessing)
				{
					astFactory.addASTChild(ref currentAST, returnAST);
				}

			}
			else if ((LA(1) == FILE))
			{
				FILE_AST = astFactory.create(LT(1));
				astFactory.addASTChild(ref currentAST, FILE_AST);
				match(FILE);
			}
			else
			{
				throw new antlr.NoViableAltException(LT(1), getFilename());
			}
			
			{
				// The tail is chosen from the next token: EQUALS, a constant or variable starting
				// a range, or anything in tokenSet_63_. Any other token raises
				// NoViableAltException.
				if ((LA(1) == EQUALS))
				{
					match(EQUALS);
					switch ( LA(1) )
					{
					case Variable:
					{
						variable_AST = astFactory.create(LT(1));
						astFactory.addASTChild(ref currentAST, variable_AST);
						match(Variable);
						break;
					}
					case Integer:
					case 781:
					case HexLiteral:
					case 1026:
					case 1320:
					case ASCIIStringLiteral:
					case 1398:
					{
						constant();
						if ( inputState.guessing==0 )
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}

						break;
					}
					default:
						if (tokenSet_2_.member(LA(1)))
						{
							identifier();
							if ( inputState.guessing==0 )
							{
								astFactory.addASTChild(ref currentAST, returnAST);
							}

						}
						else
						{
							throw new antlr.NoViableAltException(LT(1), getFilename());
						}
						
						break;
					}
					// The extra identifier-and-constant pair is parsed only when two-token
					// lookahead finds an identifier in tokenSet_2_ followed by a token in
					// tokenSet_140_. Otherwise both lookahead tokens must pass the tokenSet_63_
					// and tokenSet_135_ checks, or NoViableAltException is raised.
					if (tokenSet_2_.member(LA(1)) && (tokenSet_140_.member(LA(2))))
					{
						identifier();
						if ( inputState.guessing==0 )
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}

						constant();
						if ( inputState.guessing==0 )
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}

					}
					else if (!(tokenSet_63_.member(LA(1)) && tokenSet_135_.member(LA(2))))
					{
						throw new antlr.NoViableAltException(LT(1), getFilename());
					}
					
				}
				else if (LA(1) == Integer || LA(1) == 781 || LA(1) == HexLiteral || LA(1) == 1026 || LA(1) == 1320 || LA(1) == Variable || LA(1) == ASCIIStringLiteral || LA(1) == 1398) 
				{
					{
						// Both bounds of a range may be a constant or a variable, chosen
						// independently, so a variable-to-constant range is accepted.
						switch ( LA(1) )
						{
						case Integer:
						case 781:
						case HexLiteral:
						case 1026:
						case 1320:
						case ASCIIStringLiteral:
						case 1398:
						{
							constant();
							if ( inputState.guessing==0 )
							{
								astFactory.addASTChild(ref currentAST, returnAST);
							}

							break;
						}
						case Variable:
						{
							variable_AST = astFactory.create(LT(1));
							astFactory.addASTChild(ref currentAST, variable_AST);
							match(Variable);
							break;
						}
						default:
						{
							throw new antlr.NoViableAltException(LT(1), getFilename());
						}
						 }
					}
					// TO is kept between the two bounds, so opt 5 TO 10 gives the siblings opt,
					// the tree for 5, TO, and the tree for 10.
					to_AST = astFactory.create(LT(1));
					astFactory.addASTChild(ref currentAST, to_AST);
					match(TO);
					{
						switch ( LA(1) )
						{
						case Integer:
						case 781:
						case HexLiteral:
						case 1026:
						case 1320:
						case ASCIIStringLiteral:
						case 1398:
						{
							constant();
							if ( inputState.guessing==0 )
							{
								astFactory.addASTChild(ref currentAST, returnAST);
							}

							break;
						}
						case Variable:
						{
							variable_AST = astFactory.create(LT(1));
							astFactory.addASTChild(ref currentAST, variable_AST);
							match(Variable);
							break;
						}
						default:
						{
							throw new antlr.NoViableAltException(LT(1), getFilename());
						}
						 }
					}
				}
				else if (!(tokenSet_63_.member(LA(1))))
				{
					throw new antlr.NoViableAltException(LT(1), getFilename());
				}
				
			}
			// The result is the head of the flat list, the option name, with the rest following as
			// its siblings.
			restoreOption_AST = (AST)currentAST.root;
			returnAST = restoreOption_AST;
		}
	}
}
