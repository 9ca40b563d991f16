/*
 * Holds the helper routines and top-level rules of an ANTLR 2 LL(k) parser for SQL batches. Each
 * rule leaves its tree in returnAST, and the calling rule reads it right after the call. expr and
 * parseExpression are the entry points, and expr descends through GO-separated batches into
 * statementFirstInBatch and statement. When those statement rules catch a RecognitionException,
 * they call RecoverToNextStatement, which consumes tokens up to a statement start, stores them in
 * m_ErrorSkipped and appends an Error to m_Errors; the catch block reads m_ErrorSkipped
 * afterwards, so that order matters. RewriteClrExpression, RewriteSubexpression and
 * NodeByCombiningTokens return null at once when m_ObjectsOnly is set.
 */
namespace ZalriLio.DalbeBex.ASTParser
{
    using System;
    using System.Collections.Generic;
    using ZalriLio.DalbeBex.ASTParser.Errors;
    using ZalriLio.DalbeBex.ASTParser.Syntax;
    using ZalriLio.DalbeBex.ASTParser.Factory;
    using antlr;
    using antlr.collections;
	
	internal partial class StructureParser : antlr.LLkParser, IStructureParser
	{
		#region properties

		/// <summary>
		/// Returns the static field itself, so every parser instance and caller sees the same
		/// collection.
		/// </summary>
		public static ICollection<string> BuiltInDatatypes
		{
		    get { return s_BuiltInDatatypes; }
		}

		public static ICollection<string> FunctionNames
		{
            get { return s_FunctionNames; }
		}

		#endregion

		#region Rewrite Methods

		/// <summary>
		/// Splits a flat sibling chain of name parts and separators into an object name and a final
		/// method part, returning ClrMethod(ClrObjectName(prefix), separator, last name). Example:
		/// A . B . C leaves current on the second DOT and prev on B, so the result holds
		/// ClrObjectName(A . B) followed by DOT C. A lone A finds no DOT or COLCOL and returns
		/// null.
		/// </summary>
		private AST RewriteClrExpression(AST nameList)
		{
			if (m_ObjectsOnly)
			{
			    return null;
			}

			AST prev = null;
			AST current = nameList;

            // short-suffix
			while (current != null && current.getNextSibling() != null && current.getNextSibling().getNextSibling() != null)
			{
				// we still have enough tokens to break up to the lhs
				prev = current;
				current = current.getNextSibling();
			}

            // n-part method
			while (current != null && current.Type != DOT && current.Type != COLCOL)
			{
				prev = current;
				current = current.getNextSibling();
			}

			if (current == null)
			{
				return null;
			}

			// Cutting prev's sibling link detaches the separator and method name from the
			// object-name prefix. With no prev, the chain starts with the separator, so the object
			// name gets no child.
			if (prev != null)
			{
				prev.setNextSibling(null);
			}
			else
			{
				nameList = null;
			}

		    // current still carries its sibling link to the method name, so the separator and the
		    // name both end up as children of ClrMethod.
		    return astFactory.make(new[]
		    {
		        astFactory.create(ClrMethod, "ClrMethod"),
		        astFactory.make(new[]
		        {
		            astFactory.create(ObjectName, "ClrObjectName"),
		            nameList
		        }),
                current
            });
		}

		/// <summary>
		/// Builds newType(operator copy, left's children, right's children), lifting the first
		/// child out of each operand wrapper instead of nesting the wrappers. Without an operator,
		/// left is returned unchanged, so a single operand is not wrapped again. When an operator
		/// is given, left must be non-null because its first child is read.
		/// </summary>
		private AST RewriteSubexpression(AST operatorToken, AST left, AST right, int newType, string typeString)
		{
			if (m_ObjectsOnly)
			{
			    return null;
			}

			if ((operatorToken == null) && (right != null))
			{
				// If we don't have a separator then we can't have a rhs
                throw new Exception("Assertion failed in RewriteSubexpression: cannot rewrite an expression with no left hand side");
			}
			if (operatorToken == null)
			{
				return left;
			}

			// A new node is created instead of reusing operatorToken, so operatorToken's existing
			// sibling links are not carried into the new tree; the source span is copied over by
			// hand.
			AST separator = astFactory.create(operatorToken.Type, operatorToken.getText());
            
            Element origElement = operatorToken as Element;
            Element sepElement = separator as Element;
            if (sepElement != null && origElement != null)
            {
                sepElement.Start = origElement.Start;
                sepElement.End = origElement.End;
            }

            return astFactory.make(new[]
            {
                astFactory.create(newType, typeString),
                astFactory.make(new[]
                {
                    separator,
                    left.getFirstChild(),
                    right != null ? right.getFirstChild() : null
                })
            });
		}

		/// <summary>
		/// Same as the overload below, with a space between each pair of token texts.
		/// </summary>
		private AST NodeByCombiningTokens(int nodeType, params AST[] tokenNodes)
		{
		    return NodeByCombiningTokens(nodeType, true, tokenNodes);
		}

        /// <summary>
        /// Joins the text of the non-null nodes into one node of nodeType and gives it the widest
        /// source span among them. Example: SET (Start 10, End 12) and NULL (Start 14, End 17) give
        /// text "SET NULL" with Start 10 and End 17. Null entries are skipped and add no extra
        /// space.
        /// </summary>
        private AST NodeByCombiningTokens(int nodeType, bool insertSpaces, params AST[] tokenNodes)
        {
			if (m_ObjectsOnly)
			{
                return null;
			}

			System.Text.StringBuilder objectWords = new System.Text.StringBuilder();
			int start = -1;
			int end = -1;

            foreach (AST node in tokenNodes)
			{
                if (node == null) continue;

                if (objectWords.Length > 0 && insertSpaces)
				{
					objectWords.Append(" ");
				}
				objectWords.Append(node.getText());
				Element element = node as Element;
				if (element != null)
				{
					// Negative End values count as unknown and never lower the span's end.
					if (element.End >= 0 && element.End > end)
					{
						end = element.End;
					}
					// The first element always seeds start, even with a negative Start; any later
					// element with a non-negative smaller Start replaces it.
					if (start == -1 || (element.Start >= 0 && element.Start < start))
					{
						start = element.Start;
					}
				}
			}

			AST newNode = astFactory.create(nodeType, objectWords.ToString());
			Element newElement = newNode as Element;
			// If no node had a usable Start, the new node keeps the factory's default position.
			if (newElement != null && start >= 0)
			{
				newElement.Start = start;
				newElement.End = end;
			    Element firstElement = null;
			    // Line and column always come from the first argument, even when a later node
			    // starts earlier; a null or non-Element first argument leaves them unset.
			    if (tokenNodes.Length > 0) firstElement = tokenNodes[0] as Element;
                if (firstElement != null)
				{
					newElement.Line = firstElement.Line;
					newElement.Column = firstElement.Column;
				}
			}
		    return newNode;
		}

		/// <summary>
		/// Accepts a missing node, a SearchCondition, or an Expression whose first child is a
		/// Function; any other node is rejected.
		/// </summary>
		private Boolean CanBeSearchCondition(AST node)
		{
			if (node == null)
			{
                return true;
			}
			if (node.Type == SearchCondition)
			{
                return true;
			}
			if (node.Type == Expression && node.getFirstChild().Type == Function)
			{
                return true;
			}

			return false;
		}

		/// <summary>
		/// Replaces the third child of ods with a ColumnName node that holds the old third child's
		/// first child. Example: ods(a, b, X(c)) becomes ods(a, b, ColumnName(c)). Any children
		/// after the old third child are no longer linked, because the new node has no siblings.
		/// </summary>
		private AST RewriteODSObjectToColumn(AST ods)
		{
			if (ods == null)
			{
				return null;
			}

            AST n = ods.getFirstChild().getNextSibling().getNextSibling();
			AST columnName = astFactory.create(ColumnName, "ColumnName (remote)");
			columnName = astFactory.make(new[] { columnName, n.getFirstChild() });
		    ods.getFirstChild().getNextSibling().setNextSibling(columnName);
			return ods;
		}

        /// <summary>
        /// From documentation  https://msdn.microsoft.com/en-us/library/ms187373.aspx
        /// Index Options are not exposed: <index_value>;  -> <index_value>[ ,...n  ];
        /// </summary>
        private Boolean IsTableHint(int token)
        {
            // Membership test against a fixed list of token-type codes; every other code returns
            // false.
            switch (token)
            {
                case 815:
                case 1123:
                case 1338:
                case 1340:
                case 1341:
                case 1345:
                case 1346:
                case 1349:
                case 1350:
                case 1358:
                case 1359:
                case 1360:
                case 1366:
                case 1370:
                case 1371:
                case 1372:
                case 1373:
                case 1377:
                case 1380:
                case 1381:
                case 1383:
                case 1385:
                case 1386:
                case 1393:
                case 1396:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Maps a two-word referential action to a node type, ignoring case: "no action" gives
        /// NoAction, "set null" gives SetNull, "set default" gives SetDefault, and anything else
        /// gives UnknownDeleteUpdateAction. The node text keeps the original spelling, for example
        /// "NO ACTION". It returns null if either word is missing, or through NodeByCombiningTokens
        /// when m_ObjectsOnly is set.
        /// </summary>
        private AST NodeForOnDeleteUpdateOption(AST firstId, AST secondId)
        {
            int type = UnknownDeleteUpdateAction;

            if (firstId == null || secondId == null) return null;

            string firstIdText = firstId.getText().ToLowerInvariant();
            string secondIdText = secondId.getText().ToLowerInvariant();

            if (firstIdText.Equals("no") && secondIdText.Equals("action"))
            {
                type = NoAction;
            }
            else if (firstIdText.Equals("set"))
            {
                if (secondIdText.Equals("null"))
                {
                    type = SetNull;
                }
                else if (secondIdText.Equals("default"))
                {
                    type = SetDefault;
                }
            }

            return NodeByCombiningTokens(type, firstId, secondId);
        }

		#endregion

		#region Error Recovery

        /// <summary>
        /// When false, RecoverToNextStatement, PartialAST and the list and table recovery methods
        /// rethrow the incoming exception instead of recording it and consuming tokens.
        /// </summary>
        private bool m_UseErrorRecovery = true;
	    public bool UseErrorRecovery {
            get { return m_UseErrorRecovery; }
            set { m_UseErrorRecovery = value; }
	    }

	    /// <summary>
		/// Do we have a valid statement start keyword?
		/// </summary>
		private bool IsStatementStartKeyword(int token)
		{
			// EOF counts as a statement start, so every skip loop that stops on this set also
			// stops at the end of input.
			switch (token) 
			{
				case EOF:
				case 750:
				case 751:
				case 762:
				case 763:
				case 766:
				case 771:
				case 790:
				case 791:
				case 793:
				case 860:
				case 861:
				case 875:
				case 876:
				case 878:
				case 908:
				case 954:
				case 1056:
				case 1057:
				case 1061:
				case 1062:
				case 1091:
				case 1093:
				case 1098:
				case 1103:
				case 1110:
				case 1112:
				case 1113:
				case 1114:
				case 1116:
				case 1117:
				case 1119:
				case 1121:
				case 1122:
				case 1124:
				case 1125:
				case 1129:
				case 1130:
				case 1131:
				case 1157:
				case 1162:
				case 1164:
				case 1165:
				case 1174:
				case 1407:
				case 1411:
				case 1412:
				case 1419:
				case 1421:
				case 1422:
				case 1423:
					return true;
				case 773:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Stop set for the select-list, update-part, select-part and table recovery loops.
		/// </summary>
		private bool IsSelectPartKeyword(int token)
		{
			switch (token)
			{
				case 756:
				case 817:
				case 859:
				case 912:
				case 940:
				case 1126:
				case 1243:
				case 1244:
				case 1245:
				case 1247:
				case 1406:
				case 1408:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Stop set used only by TableRecovery, which also hands these tokens to
		/// errorRecoverTableJoins.
		/// </summary>
		private bool IsJoinPartKeyword(int token)
		{
			switch (token)
			{
				case 950:
				case 1193:
				case 1249:
				case 1399:
				case 1400:
				case 1401:
				case 1402:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// RecoverExpression uses this set both to decide whether to recover and to decide how far
		/// to skip.
		/// </summary>
		private bool IsExpressionOperator(int token)
		{
			switch (token)
			{
				case 778:
				case 787:
				case 792:
				case 833:
				case 909:
				case 1047:
				case 1092:
				case 1183:
				case 1248:
				case 1257:
				case 1258:
				case 1259:
				case 1260:
				case 1261:
				case 1262:
				case 1265:
				case 1266:
				case 1267:
				case 1268:
				case 1269:
				case 1270:
				case 1271:
				case 1272:
				case 1273:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Sets the skipped tokens to the values given
		/// NB:  It assumes that element 0 is null so that we have a place to shove a value
		///      into the tree.
		/// </summary>
		private void SetSkippedTokens(IList<AST> skipped)
		{
		    // The factory uses the first array element as the root. With the null placeholder
		    // there, the skipped nodes come back as a flat sibling chain, or as null when nothing
		    // was skipped.
		    AST[] skippedTokens = new AST[skipped.Count];
			skipped.CopyTo(skippedTokens, 0);
			m_ErrorSkipped = astFactory.make(skippedTokens);
		}

		/// <summary>
		/// Consumes tokens until a statement start and records the error with a Skipped node over
		/// them. The caller then reads m_ErrorSkipped to build its ErrorStatement.
		/// </summary>
		private void RecoverToNextStatement(Exception e)
		{
		    if (!m_UseErrorRecovery) throw e;

			m_ErrorSkipped = null;
			IList<AST> skipped = new List<AST>();
			skipped.Add(null); // Gets filled in later with an error node
		    // A statement start at the same offset as the previous recovery stop is consumed as
		    // well. Example: if recovery stopped at offset 40 and parsing from offset 40 fails
		    // again, this pass consumes that token, so the parser cannot loop on it. EOF is
		    // exempt, so the loop still ends.
		    while (!IsStatementStartKeyword(LA(1)) || (LA(1) != EOF && ((SqlToken)LT(1)).Start == m_LastRecoveryPosition))
			{
				skipped.Add(astFactory.create(LT(1)));
				consume();
			}
			// Stored for the next recovery's progress check; it is not reset by ClearErrors.
			m_LastRecoveryPosition = ((SqlToken)LT(1)).Start;
			SetSkippedTokens(skipped);
			// A non-RecognitionException reaches AddError as null.
			AddError(e as RecognitionException, astFactory.make(new[] { astFactory.create(Skipped), m_ErrorSkipped }));
		}

		/// <summary>
		/// Builds a zero-width Error marker at the lookahead token's start offset. This assumes the
		/// token is a SqlToken.
		/// </summary>
		private Element ErrorNode()
		{
			Element element = new Element();
			element.Type = Error;
			element.setText("Error");
			if (LT(1) != null)
			{
				element.End = element.Start = ((SqlToken)LT(1)).Start;
			}
			return element;
		}

		/// <summary>
		/// Acts only when the lookahead is an expression operator; otherwise it consumes nothing
		/// and leaves returnAST null. It skips the whole run of operators, tries to parse a search
		/// subclause after them, and returns a sibling chain of Error(parsed subclause) and
		/// Skipped(operators).
		/// </summary>
		private void RecoverExpression()
		{
			returnAST = null;
			if (IsExpressionOperator(LA(1)))
			{
				IList<AST> skipped = new List<AST>();
				skipped.Add(null); // Gets filled in later with an error node
				while (IsExpressionOperator(LA(1)))
				{
					skipped.Add(astFactory.create(LT(1)));
					consume();
				}
				SetSkippedTokens(skipped);

				AST values = m_ErrorSkipped;

				try
				{
					searchSubclause();
				}
				catch (RecognitionException e)
				{
					// A failed subclause is recorded without skipped values and without consuming
					// more tokens.
					AddError(e, null);
				}

				returnAST = astFactory.make(new[] { null, // no return value
					astFactory.make(new[] { ErrorNode(), returnAST }),
					astFactory.make(new[] { astFactory.create(Skipped, "Skipped"), values })
				});
				// Reassigns m_ErrorSkipped to the operators skipped here, whatever the nested
				// searchSubclause call left in it.
				m_ErrorSkipped = values;
			}
		}

        /// <summary>
        /// Wraps the pieces a rule matched before failing into a PartialASTException and rethrows
        /// it, so an enclosing rule's catch can keep the partial tree. Each call also records an
        /// error, so a failure passed up through several rules that use this method is recorded
        /// once per level.
        /// </summary>
        private void PartialAST(RecognitionException e, params AST[] matches)
		{
		    if (!m_UseErrorRecovery) throw e;

			bool exceptionOccurred = false;
			// Set when at least one piece was matched; if none were, there is nothing to keep and
			// the original exception is rethrown.
			foreach(AST match in matches)
			{
				if (match != null)
				{
					exceptionOccurred = true;
					break;
				}
			}

			if (!exceptionOccurred)
			{
				throw e;
			}

			// The factory treats element 0 as the root, so a Partial node stands in when the rule
			// had no root of its own.
			if (matches[0] == null)
			{
				matches[0] = astFactory.create(Partial, "Partial");
			}

		    // If the incoming exception already carries a partial tree from a nested rule, that
		    // tree is added as one more child, unless it is already one of the matches (compared
		    // by reference), which would link it in twice.
		    PartialASTException castException = e as PartialASTException;
		    if (castException != null)
		    {
                AST[] newMatches = new AST[matches.Length + 1];
		        bool found = false;
		        for (int i = 0; i < matches.Length; i++)
		        {
		            newMatches[i] = matches[i];
		            if (matches[i] == castException.PartialAST)
		            {
		                found = true;
		                break;
		            }
		        }

		        if (!found)
		        {
		            newMatches[matches.Length] = castException.PartialAST;
                    matches = newMatches;
                }
		    }

            PartialASTException newException = new PartialASTException(e, astFactory.make(matches));
			AddError(newException, null);
			throw newException;
		}

		#region List Recovery

		/// <summary>
		/// Skips to the next comma, select-part keyword, statement start or EOF. If it stops on a
		/// comma, it parses the rest of the select list. The result is the sibling chain
		/// Error(partial root), Skipped(tokens), remainder. If the lookahead is already a stop
		/// token, nothing is consumed.
		/// </summary>
		private void SelectListRecovery(RecognitionException e, ASTPair currentAST)
		{
		    if (!m_UseErrorRecovery) throw e;

		    AST comma = null;
		    IList<AST> skipped = new List<AST>();
		    skipped.Add(null); // Gets filled in later with an error node
		    while (!IsStatementStartKeyword(LA(1)) && LA(1) != EOF && !IsSelectPartKeyword(LA(1)) && (LA(1) != COMMA))
		    {
		        skipped.Add(astFactory.create(LT(1)));
		        consume();
		    }
		    SetSkippedTokens(skipped);

		    AST values = m_ErrorSkipped;

		    if (LA(1) == COMMA)
		    {
		        this.errorRecoverRemainderOfSelectList();
		        comma = returnAST;
		    }

		    AddError(e, values);

		    returnAST = astFactory.make(new[]
		    {
		        null, // no return value
		        astFactory.make(new[] {ErrorNode(), currentAST.root}),
		        astFactory.make(new[] {astFactory.create(Skipped, "Skipped"), values}),
		        comma
		    });
        }

		/// <summary>
		/// Same pattern as SelectPartRecovery, with SET as an extra stop so the next assignment
		/// clause can still be parsed.
		/// </summary>
		private void UpdatePartRecovery(RecognitionException e, ASTPair currentAST)
		{
		    if (!m_UseErrorRecovery) throw e;

            IList<AST> skipped = new List<AST>();
			skipped.Add(null); // Gets filled in later with an error node
			while (!IsStatementStartKeyword(LA(1)) && LA(1) != EOF && !IsSelectPartKeyword(LA(1)) && (LA(1) != SET))
			{
				skipped.Add(astFactory.create(LT(1)));
				consume();
			}
			SetSkippedTokens(skipped);

			AST values = m_ErrorSkipped;
			AddError(e, values);
            returnAST = astFactory.make(new[] { null, // no return value
					astFactory.make(new[] { ErrorNode(), currentAST.root }),
					astFactory.make(new[] { astFactory.create(Skipped, "Skipped"), values })
				} );
		}

        /// <summary>
        /// Skips to the next select-part keyword, statement start or EOF, and returns Error(partial
        /// root) and Skipped(tokens) as siblings.
        /// </summary>
        private void SelectPartRecovery(RecognitionException e, ASTPair currentAST)
		{
		    if (!m_UseErrorRecovery) throw e;

			IList<AST> skipped = new List<AST>();
			skipped.Add(null); // Gets filled in later with an error node
			while (!IsStatementStartKeyword(LA(1)) && LA(1) != EOF && !IsSelectPartKeyword(LA(1)))
			{
				skipped.Add(astFactory.create(LT(1)));
				consume();
			}
			SetSkippedTokens(skipped);

			AST values = m_ErrorSkipped;
			AddError(e, values);
            returnAST = astFactory.make(new[] { null, // no return value
					astFactory.make(new[] { ErrorNode(), currentAST.root }),
					astFactory.make(new[] { astFactory.create(Skipped, "Skipped"), values })
				} );
		}


		/// <summary>
		/// Recovers inside a table source list. After skipping, it resumes on an ON condition, join
		/// keywords or a comma-separated remainder. Unlike the other recovery methods, it returns a
		/// tree rooted at the Error node, holding Partial(root, on, nested recovery, join) and
		/// Skipped.
		/// </summary>
		private void TableRecovery(RecognitionException e, ASTPair currentAST)
		{
		    if (!m_UseErrorRecovery) throw e;
            
            IList<AST> skipped = new List<AST>();
			skipped.Add(null); // Gets filled in later with an error node
			// A current stop token is recorded as skipped but not consumed, so it is reported and
			// then parsed again.
			if (IsStatementStartKeyword(LA(1)) || IsSelectPartKeyword(LA(1)) || IsJoinPartKeyword(LA(1)) || (LA(1) == ON) || (LA(1) == COMMA))
				skipped.Add(astFactory.create(LT(1))); // Capture one token because it might be a problem
			// Has no explicit EOF test; EOF is one of the statement-start tokens, so the loop
			// still ends at end of input.
			while (!IsStatementStartKeyword(LA(1)) && !IsSelectPartKeyword(LA(1)) && !IsJoinPartKeyword(LA(1)) && (LA(1) != ON) && (LA(1) != COMMA))
			{
				skipped.Add(astFactory.create(LT(1)));
				consume();
			}
			SetSkippedTokens(skipped);

			AST values = m_ErrorSkipped;

			AST on = null;
			AST join = null;
			AST recoveredOn = null;

			if (LA(1) == ON)
			{
				// The ON token is listed among the skipped values and then consumed, so its search
				// condition can be parsed normally.
				values = astFactory.make(new[] { null, values, astFactory.create(LT(1)) });
				// Consume the ON
				consume();

				searchCondition();
				on = returnAST;
			}

			if (IsJoinPartKeyword(LA(1)))
			{
				errorRecoverTableJoins();
				join = returnAST;
			}

			// An ON that follows the recovered joins starts a nested recovery, which records its
			// own error against a fresh exception at that token.
			if (LA(1) == ON)
			{
				TableRecovery(new NoViableAltException(LT(1), getFilename()), new ASTPair());
				recoveredOn = returnAST;
			}
			if (LA(1) == COMMA)
			{
				errorRecoverTableSourceList();
				join = returnAST;
			}

			AddError(e, values);
            returnAST = astFactory.make(new[] { ErrorNode(),
					astFactory.make(new[] { astFactory.create(Partial, "Partial"), currentAST.root, on, recoveredOn, join }),
					astFactory.make(new[] { astFactory.create(Skipped, "Skipped"), values })
				} );
		}


        #endregion

		/// <summary>
		/// Records the offending token only for NoViableAltException and always records the current
		/// lookahead as the location. It also keeps any partial tree carried by a
		/// PartialASTException.
		/// </summary>
		private void AddError(RecognitionException e, AST skippedValues)
		{
		    IToken token = null;
		    IToken location = LT(1);
		    
            NoViableAltException noViableAlt = e as NoViableAltException;
			if (noViableAlt != null)
			{
				token = noViableAlt.token;
			}

		    AST partialAST = null;
            PartialASTException partialAstException = e as PartialASTException;
            if (partialAstException != null)
			{
				partialAST = partialAstException.PartialAST;
			}

		    Error error = new Error(token, location, skippedValues, partialAST, e);
			m_Errors.Add(error);
		}

        /// <summary>
        /// Replaces the list rather than emptying it, so a collection obtained earlier from Errors
        /// keeps its old entries.
        /// </summary>
        public void ClearErrors()
        {
            m_Errors = new List<Error>();
        }

        public ICollection<Error> Errors
        {
            get { return m_Errors; }
        }

        private ICollection<Error> m_Errors = new List<Error>();
		/// <summary>
		/// -1 means no recovery has stopped anywhere yet, so no token is forced past on the first
		/// recovery.
		/// </summary>
		int m_LastRecoveryPosition = -1;

		#endregion

		#region construction

		/// <summary>
		/// Every constructor calls this, so token names and the AST factory are in place before any
		/// rule runs.
		/// </summary>
		protected void initialize()
		{
			tokenNames = tokenNames_;
			initializeFactory();
		}

		protected StructureParser(TokenBuffer tokenBuf, int k) : base(tokenBuf, k)
		{
			initialize();
		}

		/// <summary>
		/// The public constructors use a lookahead depth of 2, which the LA(2) tests in the rules
		/// below rely on.
		/// </summary>
		public StructureParser(TokenBuffer tokenBuf) : this(tokenBuf, 2)
		{
		}

		protected StructureParser(TokenStream lexer, int k) : base(lexer, k)
		{
			initialize();
		}

		public StructureParser(TokenStream lexer) : this(lexer, 2)
		{
		}

		public StructureParser(ParserSharedInputState state) : base(state, 2)
		{
			initialize();
		}

		#endregion
		
		#region parser rules

		/// <summary>
		/// Top-level rule: an optional first batch, then any number of GO-separated batches, then
		/// EOF. Each non-empty batch adds one GoBlock, and the result is the sibling chain of those
		/// GoBlocks. Empty batches, for example between two adjacent GO tokens, add nothing.
		/// </summary>
		public void expr() {	
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST root = null;
			
			
			// init yields a null tree and consumes nothing, so adding it leaves currentAST
			// unchanged.
			init();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			{
				if ((tokenSet_0_.member(LA(1)))) {
					statementBatch();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
				}
				else if ((LA(1) == EOF || LA(1) == GO)) {
				}
				else {
					throw new NoViableAltException(LT(1), getFilename());
				}
				
			}
			{ // ( ... )*
				for (;;)
				{
					if ((LA(1) == GO))
					{
						match(GO);
						if ((tokenSet_0_.member(LA(1)))) {
							statementBatch();
							if (0 == inputState.guessing)
							{
								astFactory.addASTChild(ref currentAST, returnAST);
							}
						}
						else if ((LA(1)==EOF || LA(1)==GO)) {
						}
						else
						{
							throw new NoViableAltException(LT(1), getFilename());
						}
						
					}
					else
					{
						break;
					}
					
				}
			} // ( ... )*
			// Anything left that neither starts a batch nor is GO makes this match fail, so the
			// whole input must be consumed.
			match(Token.EOF_TYPE);
			root = currentAST.root;
			returnAST = root;
		}
		
		/// <summary>
		/// Consumes no input and leaves returnAST null.
		/// </summary>
		public void init() {	
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST root = null;
			root = currentAST.root;
			returnAST = root;
		}
		
		/// <summary>
		/// Parses one batch: leading semicolons, the batch's first statement, then further
		/// statements each followed by optional semicolons, all wrapped under one GoBlock.
		/// Semicolons are matched but never added to the tree.
		/// </summary>
		public void statementBatch() {	
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST root = null;
			
			{ // ( ... )*
				for (;;)
				{
					if ((LA(1) == SEMICOLON))
					{
						match(SEMICOLON);
					}
					else
					{
						break;
					}
					
				}
			} // ( ... )*
			statementFirstInBatch();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			{ // ( ... )*
				for (;;)
				{
					if ((LA(1) == SEMICOLON))
					{
						match(SEMICOLON);
					}
					else
					{
						break;
					}
					
				}
			} // ( ... )*
			{ // ( ... )*
				for (;;)
				{
					if ((tokenSet_1_.member(LA(1))))
					{
						statement();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}
						{ // ( ... )*
							for (;;)
							{
								if ((LA(1) == SEMICOLON))
								{
									match(SEMICOLON);
								}
								else
								{
									break;
								}
								
							}
						} // ( ... )*
					}
					else
					{
						break;
					}
					
				}
			} // ( ... )*
			if (0 == inputState.guessing)
			{
				root = currentAST.root;
				// Wraps the collected statements under GoBlock. The child pointer is then moved to
				// the last child so that any later addASTChild appends after it.
				root = astFactory.make(new[] { astFactory.create(GoBlock, "GoBlock"), root });
				currentAST.root = root;
				currentAST.child = (root != null && root.getFirstChild() != null) ?
					root.getFirstChild() : root;
				currentAST.advanceChildToEnd();
				
			}
			root = currentAST.root;
			returnAST = root;
		}
		
		/// <summary>
		/// Dispatches on the first one or two tokens of a batch's first statement and wraps the
		/// result as Statement. Unlike statement, it offers execProc (tokens other than LOAD and
		/// DUMP) and a predicate for RECEIVE, and it lacks the THROW and GET CONVERSATION
		/// alternatives.
		/// </summary>
		public void statementFirstInBatch() {	
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST root = null;
			
			// The start offset is taken before any token is consumed, so FixStatementStart can set
			// the statement's start even after recovery has skipped tokens.
			int ancX = ((SqlToken)LT(1)).Start;
			try {      // for error handling
				switch ( LA(1) )
				{
				case 767:
				case 875:
				case 876:
				case 878:
				case 1125:
				case 1165:
				case 1174:
				case 1212:
				{
					dmlStatement();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					break;
				}
				case 771:
				case 908:
				case 1056:
				case 1057:
				case 1422:
				case 1423:
				{
					coflStatement();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					break;
				}
				case 791:
				{
					createStatement();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					break;
				}
				case 793:
				{
					alterStatement();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					break;
				}
				default:
					// Chosen only when the second token is a colon.
					if ((tokenSet_2_.member(LA(1))) && (LA(2) == COLON) && (LA(2) == COLON)) {
						label();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}
					}
					else {
						bool synPredMatched16 = false;
						if ((LA(1) == RECEIVE) && (tokenSet_3_.member(LA(2))))
						{
							// A syntactic predicate: it marks the input, raises the guessing level
							// so that no trees are built and no recovery runs, tries the match,
							// and then rewinds so the real parse starts from the same token.
							int _m16 = mark();
							synPredMatched16 = true;
							inputState.guessing++;
							try {
								{
									match(RECEIVE);
								}
							}
							catch (RecognitionException)
							{
								synPredMatched16 = false;
							}
							rewind(_m16);
							inputState.guessing--;
						}
						if ( synPredMatched16 )
						{
							receiveStatement();
							if (0 == inputState.guessing)
							{
								astFactory.addASTChild(ref currentAST, returnAST);
							}
						}
						else if ((tokenSet_4_.member(LA(1))) && (tokenSet_5_.member(LA(2))) && LA(1) != LOAD && LA(1) != DUMP) {
							execProc();
							if (0 == inputState.guessing)
							{
								astFactory.addASTChild(ref currentAST, returnAST);
							}
						}
						else if ((tokenSet_6_.member(LA(1))) && (tokenSet_7_.member(LA(2)))) {
							otherStatement();
							if (0 == inputState.guessing)
							{
								astFactory.addASTChild(ref currentAST, returnAST);
							}
						}
						else if ((LA(1) == ENABLE || LA(1) == DISABLE) && (LA(2) == TRIGGER)) {
							enableDisableStatement();
							if (0 == inputState.guessing)
							{
								astFactory.addASTChild(ref currentAST, returnAST);
							}
						}
						else if ((LA(1) == END) && (LA(3) != COLON)) {
							endConversationStatement();
							if (0 == inputState.guessing)
							{
								astFactory.addASTChild(ref currentAST, returnAST);
							}
						}
						else if ((LA(1) == SEND) && (LA(2) == ON)) {
							sendStatement();
							if (0 == inputState.guessing)
							{
								astFactory.addASTChild(ref currentAST, returnAST);
							}
						}
						else {
							throw new NoViableAltException(LT(1), getFilename());
						}
						
					}
					break;
				}
				if (0 == inputState.guessing)
				{
					root = currentAST.root;
					root = FixStatementStart(astFactory.make(new[] { astFactory.create(Statement, "Statement"), root }), ancX);
					currentAST.root = root;
					currentAST.child = (root != null && root.getFirstChild() != null) ?
						root.getFirstChild() : root;
					currentAST.advanceChildToEnd();
					
				}
				root = currentAST.root;
			}
			catch (PartialASTException pEx) {
				// A partial tree from the failed rule is kept in the ErrorStatement together with
				// the skipped tokens. While guessing, the exception is rethrown instead, so the
				// predicate fails rather than consuming input.
				if (0 == inputState.guessing)
				{
					RecoverToNextStatement(pEx);
					returnAST = FixStatementStart(astFactory.make(new[] { astFactory.create(ErrorStatement, "ErrorStatement"), pEx.PartialAST, m_ErrorSkipped }), ancX);
					return;
				}
				else
				{
					throw;
				}
			}
			catch (RecognitionException ex) {
				if (0 == inputState.guessing)
				{
					RecoverToNextStatement(ex);
					// For a plain RecognitionException, whatever the failing rule last left in
					// returnAST is kept as the error's content.
					returnAST = FixStatementStart(astFactory.make(new[] { astFactory.create(ErrorStatement, "ErrorStatement"), returnAST, m_ErrorSkipped }), ancX);
					return;
				}
				else
				{
					throw;
				}
			}
			returnAST = root;
		}
		
		/// <summary>
		/// Parses any later statement in a batch and wraps it as Statement. Error handling is the
		/// same as in statementFirstInBatch: skip to the next statement start and return an
		/// ErrorStatement.
		/// </summary>
		public void statement() {	
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST root = null;
			
			int ancX = ((SqlToken)LT(1)).Start;
			try {      // for error handling
				switch ( LA(1) )
				{
				case 767:
				case 875:
				case 876:
				case 878:
				case 1125:
				case 1165:
				case 1174:
				case 1212:
				{
					dmlStatement();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					break;
				}
				case 771:
				case 908:
				case 1056:
				case 1057:
				case 1422:
				case 1423:
				{
					coflStatement();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					break;
				}
				case 791:
				{
					createStatement();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					break;
				}
				case 793:
				{
					alterStatement();
					if (0 == inputState.guessing)
					{
						astFactory.addASTChild(ref currentAST, returnAST);
					}
					break;
				}
				default:
					if ((tokenSet_2_.member(LA(1))) && (LA(2) == COLON) && (LA(2) == COLON)) {
						label();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}
					}
					else if ((tokenSet_6_.member(LA(1))) && (tokenSet_8_.member(LA(2)))) {
						otherStatement();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}
					}
					else if ((LA(1) == THROW) && (tokenSet_9_.member(LA(2)))) {
						throwStatement();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}
					}
					else if ((LA(1) == ENABLE || LA(1) == DISABLE) && (LA(2) == TRIGGER)) {
						enableDisableStatement();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}
					}
					else if ((LA(1) == GET) && (LA(2) == CONVERSATION)) {
						getConversationGroupStatement();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}
					}
					else if ((LA(1) == END) && (LA(3) != COLON)) {
						endConversationStatement();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}
					}
					else if ((LA(1) == SEND) && (LA(2) == ON)) {
						sendStatement();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}
					}
					else if ((LA(1) == RECEIVE) && (tokenSet_3_.member(LA(2)))) {
						receiveStatement();
						if (0 == inputState.guessing)
						{
							astFactory.addASTChild(ref currentAST, returnAST);
						}
					}
					else {
						throw new NoViableAltException(LT(1), getFilename());
					}
					
					break;
				}
				{ // ( ... )*
					for (;;)
					{
						// Semicolons are consumed here only when the token after them is in
						// tokenSet_10_; other semicolons are left for the batch loop in
						// statementBatch.
						if ((LA(1) == SEMICOLON) && (tokenSet_10_.member(LA(2))))
						{
							match(SEMICOLON);
						}
						else
						{
							break;
						}
						
					}
				} // ( ... )*
				if (0 == inputState.guessing)
				{
					root = currentAST.root;
					root = FixStatementStart(astFactory.make(new[] { astFactory.create(Statement, "Statement"), root }), ancX);
					currentAST.root = root;
					currentAST.child = (root != null && root.getFirstChild() != null) ?
						root.getFirstChild() : root;
					currentAST.advanceChildToEnd();
					
				}
				root = currentAST.root;
			}
			catch (PartialASTException pEx) {
				if (0 == inputState.guessing)
				{
					RecoverToNextStatement(pEx);
					returnAST = FixStatementStart(astFactory.make(new[] { astFactory.create(ErrorStatement, "ErrorStatement"), pEx.PartialAST, m_ErrorSkipped }), ancX);
					return;
				}
				else
				{
					throw;
				}
			}
			catch (RecognitionException ex) {
				if (0 == inputState.guessing)
				{
					RecoverToNextStatement(ex);
					returnAST = FixStatementStart(astFactory.make(new[] { astFactory.create(ErrorStatement, "ErrorStatement"), returnAST, m_ErrorSkipped }), ancX);
					return;
				}
				else
				{
					throw;
				}
			}
			returnAST = root;
		}
		
		/// <summary>
		/// Entry point for a standalone expression; the match on EOF makes any trailing tokens an
		/// error.
		/// </summary>
		public void parseExpression() {	
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST root = null;
			
			init();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			expression();
			if (0 == inputState.guessing)
			{
				astFactory.addASTChild(ref currentAST, returnAST);
			}
			match(Token.EOF_TYPE);
			root = currentAST.root;
			returnAST = root;
		}
		
		/// <summary>
		/// Parses an expression subclause and rejects a result that is a SearchCondition. A partial
		/// tree is returned as ErrorExpression without consuming more input; PartialAST has already
		/// recorded that error.
		/// </summary>
		public void expression() {	
			returnAST = null;
			ASTPair currentAST = new ASTPair();
			AST root = null;
			AST ex_AST = null;
			
			try {      // for error handling
				expressionSubclause();
				if (0 == inputState.guessing)
				{
					ex_AST = returnAST;
					astFactory.addASTChild(ref currentAST, returnAST);
				}
				// While guessing, ex_AST stays null, so this check runs only on the real parse.
				if (ex_AST != null && ex_AST.Type == SearchCondition) {
					// SemanticException is a RecognitionException but not a PartialASTException,
					// so the catch below does not handle it and it propagates to the caller.
					throw new SemanticException("ex_AST==null || ex_AST.Type!=SearchCondition");
				}
				root = currentAST.root;
			}
			catch (PartialASTException pEx) {
				if (0 == inputState.guessing)
				{
					returnAST = astFactory.make(new[] { astFactory.create(ErrorExpression, "ErrorExpression"), pEx.PartialAST });
					return;
				}
				else
				{
					throw;
				}
			}
			returnAST = root;
		}
		#endregion
	}
}
