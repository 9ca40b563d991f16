/*
 * Parses a query language's JSON object function arguments, set-operator right-hand sides, IN-list
 * contents and the boolean and additive operator levels (OR above AND above NOT, MATCH and isIn),
 * as recursive-descent methods on an ANTLR LLk parser. Each method reads tokens through LA, LT and
 * match, builds its subtree in a local ASTPair, and hands it back through the shared returnAST
 * field, so a caller must read returnAST right after each call, before the next call overwrites
 * it. Syntactic predicates mark the input, raise inputState.guessing, try a short match and
 * rewind; while guessing, tree values are not kept and errors are rethrown so that the guess
 * fails. Semantic checks become ErrorSearchCondition nodes when m_UseErrorRecovery is set, and
 * recognition errors go through RecoverExpression and PartialAST with the pieces parsed so far.
 * The m_ObjectsOnly flag makes some methods leave early and skip the span bookkeeping on Element
 * nodes.
 */
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.ASTParser.Errors;

namespace ZalriLio.DalbeBex.ASTParser
{
    #pragma warning disable 0168
    internal partial class StructureParser : antlr.LLkParser, IStructureParser
    {
        /// <summary>
        /// Parses "(" followed by an optional key-value list and ")", and returns a Parameters node
        /// whose TreeStart and TreeEnd are stretched over both brackets. Empty brackets still
        /// produce a Parameters node, just with no children, so consumers see the same node type
        /// whether or not arguments were written.
        /// </summary>
        public void jsonObjectFunctionParameters()
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST jsonObjectFunctionParameters__AST = null;
            antlr.collections.AST parameterList = null;
            antlr.collections.AST lparen = null;
            // The "(" node is created before match consumes the token because its Element span is
            // needed at the end to set where the result tree starts.
            lparen = astFactory.create(LT(1));
            match(LPAREN);
            // Only a token in tokenSet_40_ starts the list; otherwise the next token must be ")".
            // For example "()" skips the list and leaves parameterList null, while any other token
            // is reported as NoViableAltException.
            if ((tokenSet_40_.member(LA(1))))
            {
                jsonObjectFunctionParameterList();
                // This guard recurs throughout: while a syntactic predicate is being tried,
                // inputState.guessing is above zero and subtrees are not captured, so
                // parameterList stays null in that mode.
                if (0 == inputState.guessing)
                {
                    parameterList = returnAST;
                }
            }
            else if (LA(1) != RPAREN)
            {
                throw new antlr.NoViableAltException(LT(1), getFilename());
            }
            
            antlr.collections.AST rparen = null;
            rparen = astFactory.create(LT(1));
            match(RPAREN);
            if (0 == inputState.guessing)
            {
                jsonObjectFunctionParameters__AST = currentAST.root;

                // With m_ObjectsOnly the method leaves here, after ")" is matched but before the
                // Parameters node is chosen and before any span is copied.
                if (m_ObjectsOnly) {
                    return;
                }

                // A missing list gives a fresh childless Parameters node; otherwise the list
                // result, which jsonObjectFunctionParameterList already roots at a Parameters
                // node, is used as is.
                if (parameterList == null)
                {
                    jsonObjectFunctionParameters__AST = (antlr.collections.AST)astFactory.create(Parameters, "Parameters");
                }
                else
                {
                    // The casts to Element below throw InvalidCastException if the factory
                    // produced a node of another type for the result or for either bracket.
                    jsonObjectFunctionParameters__AST = parameterList;
                }
                ((Element)jsonObjectFunctionParameters__AST).TreeStart = ((Element)lparen).TreeStart;
                ((Element)jsonObjectFunctionParameters__AST).TreeEnd = ((Element)rparen).TreeEnd;
                // This root reset, followed by pointing child at the first child and advancing it
                // to the end, is repeated in every rewrite here: it makes currentAST describe the
                // replacement tree, so any later addASTChild appends after its last child instead
                // of attaching to the discarded one.
                currentAST.root = jsonObjectFunctionParameters__AST;
                if (jsonObjectFunctionParameters__AST != null && jsonObjectFunctionParameters__AST.getFirstChild() != null)
                    currentAST.child = jsonObjectFunctionParameters__AST.getFirstChild();
                else
                    currentAST.child = jsonObjectFunctionParameters__AST;
                currentAST.advanceChildToEnd();
            }
            // The caller picks this value up from returnAST; during guessing it is null because
            // the rewrite block above is skipped.
            returnAST = jsonObjectFunctionParameters__AST;
        }

        /// <summary>
        /// Parses the key-value pairs and an optional null-handling clause and wraps them as
        /// Parameters(JsonParameterExpressionList(pairs), JsonNullClause(tokens)). For example
        /// 'a':1 ABSENT ON NULL gives a Parameters node with two children: the first holds the pair
        /// chain, the second the ABSENT, ON and NULL tokens.
        /// </summary>
        public void jsonObjectFunctionParameterList()
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST jsonObjectFunctionParameterList__AST = null;
            antlr.collections.AST keyValuePairList = null;
            antlr.collections.AST nullClause = null;
            // The pair list is always required here; jsonObjectFunctionParameters only calls this
            // method when a list start was seen.
            jsonParameterExpressionList();
            if (0 == inputState.guessing)
            {
                keyValuePairList = returnAST;
            }
            // After the pairs only ")" or a null-handling keyword may follow; ")" is left
            // unconsumed for the caller to match, and any other token is rejected here.
            switch (LA(1))
            {
            case RPAREN:
            {
                break;
            }
            case NULL:
            case ABSENT:
            {
                jsonObjectFunctionNullClause();
                if (0 == inputState.guessing)
                {
                    nullClause = returnAST;
                }
                break;
            }
            default:
            {
                throw new antlr.NoViableAltException(LT(1), getFilename());
            }
            }
            if (0 == inputState.guessing)
            {
                jsonObjectFunctionParameterList__AST = currentAST.root;

                
                // The two shapes differ only in the JsonNullClause child, so a tree has that child
                // only when a null clause was actually written.
                if (nullClause == null)
                {
                    // astFactory.make attaches keyValuePairList together with its whole sibling
                    // chain, so every key, colon, value and comma of the list becomes a direct
                    // child of the JsonParameterExpressionList node.
                    jsonObjectFunctionParameterList__AST =
                        (antlr.collections.AST)astFactory.make(
                            (antlr.collections.AST)astFactory.create(Parameters, "Parameters"),
                            (antlr.collections.AST)astFactory.make(
                                (antlr.collections.AST)astFactory.create(JsonParameterExpressionList, "JsonParameterExpressionList"),
                                (antlr.collections.AST)keyValuePairList
                            )
                        );
                }
                else
                {
                    jsonObjectFunctionParameterList__AST =
                        (antlr.collections.AST)astFactory.make(
                            (antlr.collections.AST)astFactory.create(Parameters, "Parameters"),
                            (antlr.collections.AST)astFactory.make(
                                (antlr.collections.AST)astFactory.create(JsonParameterExpressionList, "JsonParameterExpressionList"),
                                (antlr.collections.AST)keyValuePairList
                            ),
                            (antlr.collections.AST)astFactory.make(
                                (antlr.collections.AST)astFactory.create(JsonNullClause, "JsonNullClause"),
                                (antlr.collections.AST)nullClause
                            )
                        );
                }
                currentAST.root = jsonObjectFunctionParameterList__AST;
                if (jsonObjectFunctionParameterList__AST != null && jsonObjectFunctionParameterList__AST.getFirstChild() != null)
                    currentAST.child = jsonObjectFunctionParameterList__AST.getFirstChild();
                else
                    currentAST.child = jsonObjectFunctionParameterList__AST;
                currentAST.advanceChildToEnd();
            }
            returnAST = jsonObjectFunctionParameterList__AST;
        }

        /// <summary>
        /// Parses key ":" value, then any number of "," key ":" value, with no root node, so the
        /// result is a flat sibling chain headed by the first key. Colon and comma tokens are kept
        /// as nodes: 'a':1,'b':2 yields seven siblings, the key and value subtrees interleaved with
        /// ":", ",", and ":". At least one full pair is required.
        /// </summary>
        public void jsonParameterExpressionList()
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST jsonParameterExpressionList__AST = null;
            expression();
            if (0 == inputState.guessing)
            {
                // With no root yet in currentAST, the first addASTChild makes this node the head
                // of the chain, and each later addASTChild links its node as the next sibling.
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            {

                antlr.collections.AST tmp156_AST = null;
                // The punctuation nodes are created and added outside the guessing check, unlike
                // the expression results, which are only added in a real parse.
                tmp156_AST = astFactory.create(LT(1));
                astFactory.addASTChild(ref currentAST, tmp156_AST);
                match(COLON);
                expression();
                if (0 == inputState.guessing)
                {
                    astFactory.addASTChild(ref currentAST, returnAST);
                }
                // Each comma commits to a complete further pair: a comma followed by a key with no
                // colon fails in match(COLON), and the loop ends at the first token that is not a
                // comma.
                for (; ; )
                {
                    if ((LA(1) == COMMA))
                    {
                        antlr.collections.AST tmp157_AST = null;
                        tmp157_AST = astFactory.create(LT(1));
                        astFactory.addASTChild(ref currentAST, tmp157_AST);
                        match(COMMA);
                        expression();
                        if (0 == inputState.guessing)
                        {
                            astFactory.addASTChild(ref currentAST, returnAST);
                        }

                        antlr.collections.AST tmp158_AST = null;
                        tmp158_AST = astFactory.create(LT(1));
                        astFactory.addASTChild(ref currentAST, tmp158_AST);
                        match(COLON);
                        expression();
                        if (0 == inputState.guessing)
                        {
                            astFactory.addASTChild(ref currentAST, returnAST);
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }
            jsonParameterExpressionList__AST = currentAST.root;
            returnAST = jsonParameterExpressionList__AST;
        }

        /// <summary>
        /// Accepts exactly NULL ON NULL or ABSENT ON NULL and returns the three token nodes as a
        /// sibling chain headed by the first keyword; the caller wraps them in a JsonNullClause
        /// node. Which form was written can be told only from the type of that first token.
        /// </summary>
        public void jsonObjectFunctionNullClause()
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST jsonObjectFunctionNullClause__AST = null;
            // The first token alone picks the branch; NULL or ABSENT must then be followed by ON
            // and NULL, or match throws.
            switch (LA(1))
            {
            case NULL:
            {

                antlr.collections.AST tmp159_AST = null;
                tmp159_AST = astFactory.create(LT(1));
                astFactory.addASTChild(ref currentAST, tmp159_AST);
                match(NULL);

                antlr.collections.AST tmp160_AST = null;
                tmp160_AST = astFactory.create(LT(1));
                astFactory.addASTChild(ref currentAST, tmp160_AST);
                match(ON);

                antlr.collections.AST tmp161_AST = null;
                tmp161_AST = astFactory.create(LT(1));
                astFactory.addASTChild(ref currentAST, tmp161_AST);
                match(NULL);
                break;
            }
            case ABSENT:
            {

                antlr.collections.AST tmp162_AST = null;
                tmp162_AST = astFactory.create(LT(1));
                astFactory.addASTChild(ref currentAST, tmp162_AST);
                match(ABSENT);

                antlr.collections.AST tmp163_AST = null;
                tmp163_AST = astFactory.create(LT(1));
                astFactory.addASTChild(ref currentAST, tmp163_AST);
                match(ON);

                antlr.collections.AST tmp164_AST = null;
                tmp164_AST = astFactory.create(LT(1));
                astFactory.addASTChild(ref currentAST, tmp164_AST);
                match(NULL);
                break;
            }
            default:
            {
                throw new antlr.NoViableAltException(LT(1), getFilename());
            }
            }
            jsonObjectFunctionNullClause__AST = currentAST.root;
            returnAST = jsonObjectFunctionNullClause__AST;
        }

        /// <summary>
        /// Parses the right-hand side of a set operation: UNION with optional ALL, EXCEPT or
        /// INTERSECT, followed by a subSelectExpression. The operator token becomes the root and
        /// the subselect its child; afterwards UNION ALL is replaced by a UnionAll node and plain
        /// UNION by a SelectUnion node from NodeByCombiningTokens, while EXCEPT and INTERSECT keep
        /// their own token node as root.
        /// </summary>
        public void subqueryRHS()
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST subqueryRHS_AST = null;
            antlr.collections.AST union_AST_tmp = null;
            antlr.collections.AST all_AST_tmp = null;

            switch (LA(1))
            {
                case UNION:
                    {
                        antlr.IToken tmp168_AST = null;
                        tmp168_AST = LT(1);
                        union_AST_tmp = astFactory.create(tmp168_AST);
                        // makeASTRoot turns the operator into the parent of every node added later
                        // in this method, including the subselect appended after the switch.
                        astFactory.makeASTRoot(ref currentAST, union_AST_tmp);
                        match(UNION);
                        // After UNION only ALL, "(" or SELECT may come; "(" and SELECT are left
                        // unconsumed for subSelectExpression, so UNION SELECT leaves all_AST_tmp
                        // null.
                        switch (LA(1))
                        {
                            case ALL:
                                {
                                    antlr.IToken tmp169_AST = null;
                                    tmp169_AST = LT(1);
                                    all_AST_tmp = astFactory.create(tmp169_AST);
                                    astFactory.addASTChild(ref currentAST, all_AST_tmp);
                                    match(ALL);
                                    break;
                                }
                            case LPAREN:
                            case SELECT:
                                {
                                    break;
                                }
                            default:
                                {
                                    throw new antlr.NoViableAltException(LT(1), getFilename());
                                }
                        }
                        break;
                    }
                case EXCEPT:
                    {
                        antlr.collections.AST tmp170_AST = null;
                        tmp170_AST = astFactory.create(LT(1));
                        astFactory.makeASTRoot(ref currentAST, tmp170_AST);
                        match(EXCEPT);
                        break;
                    }
                case INTERSECT:
                    {
                        antlr.collections.AST tmp171_AST = null;
                        tmp171_AST = astFactory.create(LT(1));
                        astFactory.makeASTRoot(ref currentAST, tmp171_AST);
                        match(INTERSECT);
                        break;
                    }
                default:
                    {
                        throw new antlr.NoViableAltException(LT(1), getFilename());
                    }
            }
            subSelectExpression();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            if (0 == inputState.guessing)
            {
                subqueryRHS_AST = currentAST.root;

                // The branch follows from which tokens were kept: UNION ALL sets both
                // union_AST_tmp and all_AST_tmp and takes the UnionAll path, UNION alone takes the
                // SelectUnion path, and EXCEPT or INTERSECT set neither, so the token root stays.
                if (all_AST_tmp != null)
                {
                    subqueryRHS_AST = NodeByCombiningTokens(UnionAll, union_AST_tmp, all_AST_tmp);
                }
                else if (union_AST_tmp != null)
                {
                    subqueryRHS_AST =
                        NodeByCombiningTokens(SelectUnion, union_AST_tmp);
                }
                currentAST.root = subqueryRHS_AST;
                if (subqueryRHS_AST != null && subqueryRHS_AST.getFirstChild() != null)
                    currentAST.child = subqueryRHS_AST.getFirstChild();
                else
                    currentAST.child = subqueryRHS_AST;
                currentAST.advanceChildToEnd();
            }
            // returnAST is read from currentAST.root, which holds the rewritten node in a real
            // parse and the raw operator tree while guessing, because makeASTRoot and addASTChild
            // of the operator are not behind the guessing check.
            subqueryRHS_AST = currentAST.root;
            returnAST = subqueryRHS_AST;
        }

        /// <summary>
        /// Parses what sits inside an IN list, trying three forms in order: a SELECT query
        /// optionally combined by a set operator and always followed by a tail, a comma-separated
        /// expression list, or a full selectStatement. The query form yields
        /// SelectStatement((operator first second), tail), the list form yields the expressions as
        /// sibling children with the commas dropped, and the last form yields the selectStatement
        /// tree.
        /// </summary>
        public void inBlock()
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST inBlock_AST = null;
            antlr.collections.AST e1_ast = null;
            antlr.collections.AST union_ast = null;
            antlr.collections.AST e2_ast = null;
            antlr.collections.AST tail_ast = null;
            antlr.collections.AST selectStatement_ast = null;

            try
            {      // for error handling
                // The first guess only re-matches SELECT, which the guard has already confirmed,
                // so it succeeds whenever LA(1) is SELECT and LA(2) is in tokenSet_198_; the
                // decision therefore rests on those two tokens.
                bool synPredMatched341 = false;
                if (((LA(1) == SELECT) && (tokenSet_198_.member(LA(2)))))
                {
                    // mark records the input position and the raised guessing level keeps nested
                    // rules from storing trees; rewind then restores the position whether or not
                    // the guess matched, so the chosen alternative starts again from the same
                    // token.
                    int _m341 = mark();
                    synPredMatched341 = true;
                    inputState.guessing++;
                    try
                    {
                        {
                            match(SELECT);
                        }
                    }
                    catch (antlr.RecognitionException)
                    {
                        // A failed guess sets the flag back to false, which sends control to the
                        // next alternative instead of reporting an error.
                        synPredMatched341 = false;
                    }
                    rewind(_m341);
                    inputState.guessing--;
                }
                if (synPredMatched341)
                {
                    simpleSelectExpression();
                    if (0 == inputState.guessing)
                    {
                        e1_ast = returnAST;
                    }
                    {
                        // After the first query, a set operator brings in a second
                        // selectExpression through selectUnion; otherwise only ")", FOR, ORDER,
                        // BROWSE or OPTION may follow, and any other token is rejected.
                        switch (LA(1))
                        {
                            case EXCEPT:
                            case INTERSECT:
                            case UNION:
                                {
                                    {
                                        selectUnion();
                                        if (0 == inputState.guessing)
                                        {
                                            union_ast = returnAST;
                                        }
                                        selectExpression();
                                        if (0 == inputState.guessing)
                                        {
                                            e2_ast = returnAST;
                                        }
                                    }
                                    break;
                                }
                            case RPAREN:
                            case FOR:
                            case ORDER:
                            case BROWSE:
                            case OPTION:
                                {
                                    break;
                                }
                            default:
                                {
                                    throw new antlr.NoViableAltException(LT(1), getFilename());
                                }
                        }
                    }
                    // selectTail is called on both paths, whether or not a set operator was
                    // written.
                    selectTail();
                    if (0 == inputState.guessing)
                    {
                        tail_ast = returnAST;
                    }
                    if (0 == inputState.guessing)
                    {
                        inBlock_AST = currentAST.root;

                        // When no set operator was written, union_ast and e2_ast are null;
                        // astFactory.make skips null nodes and, with a null root, promotes the
                        // first non-null node, so the inner group reduces to e1_ast and the result
                        // is SelectStatement(e1, tail).
                        inBlock_AST =
                            (antlr.collections.AST)astFactory.make(
                                (antlr.collections.AST)astFactory.create(SelectStatement, "SelectStatement"),
                                (antlr.collections.AST)astFactory.make(
                                    (antlr.collections.AST)union_ast,
                                    (antlr.collections.AST)e1_ast,
                                    (antlr.collections.AST)e2_ast
                                ),
                                (antlr.collections.AST)tail_ast
                            );
                        currentAST.root = inBlock_AST;
                        if (inBlock_AST != null && inBlock_AST.getFirstChild() != null)
                            currentAST.child = inBlock_AST.getFirstChild();
                        else
                            currentAST.child = inBlock_AST;
                        currentAST.advanceChildToEnd();
                    }
                }
                else
                {
                    // The second guess tries a balanced bracket group followed by a token in
                    // tokenSet_200_ only when LA(1) is "("; for any other first token nothing is
                    // matched and the guess succeeds, so a list such as 5, 6 goes straight to the
                    // expression-list form. A "(" group that fails the test falls through to the
                    // selectStatement form.
                    bool synPredMatched346 = false;
                    if (((tokenSet_40_.member(LA(1))) && (tokenSet_199_.member(LA(2)))))
                    {
                        int _m346 = mark();
                        synPredMatched346 = true;
                        inputState.guessing++;
                        try
                        {
                            {
                                if ((LA(1) == LPAREN))
                                {
                                    matchedBrackets();
                                    match(tokenSet_200_);
                                }
                            }
                        }
                        catch (antlr.RecognitionException)
                        {
                            synPredMatched346 = false;
                        }
                        rewind(_m346);
                        inputState.guessing--;
                    }
                    if (synPredMatched346)
                    {
                        expression();
                        if (0 == inputState.guessing)
                        {
                            astFactory.addASTChild(ref currentAST, returnAST);
                        }
                        // Commas are matched without creating nodes, so this result holds only the
                        // expressions, unlike the JSON pair list, which keeps its punctuation.
                        for (; ; )
                        {
                            if ((LA(1) == COMMA))
                            {
                                match(COMMA);
                                expression();
                                if (0 == inputState.guessing)
                                {
                                    astFactory.addASTChild(ref currentAST, returnAST);
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                        inBlock_AST = currentAST.root;
                    }
                    else if ((LA(1) == LPAREN || LA(1) == SELECT) && (tokenSet_16_.member(LA(2))))
                    {
                        selectStatement();
                        if (0 == inputState.guessing)
                        {
                            selectStatement_ast = returnAST;
                            astFactory.addASTChild(ref currentAST, returnAST);
                        }
                        inBlock_AST = currentAST.root;
                    }
                    else
                    {
                        throw new antlr.NoViableAltException(LT(1), getFilename());
                    }

                }
            }
            catch (antlr.RecognitionException ex)
            {
                // Outside a guess, a recognition error runs RecoverExpression and hands every
                // finished piece to PartialAST; inside a guess the exception is rethrown so the
                // enclosing predicate fails and rewinds.
                if (0 == inputState.guessing)
                {
                    RecoverExpression();
                    PartialAST(ex, null, e1_ast, union_ast, e2_ast, selectStatement_ast, returnAST);
                }
                else
                {
                    throw;
                }
            }
            returnAST = inBlock_AST;
        }

        /// <summary>
        /// Matches "(" matchedBracketList ")" without building any tree and leaves returnAST null.
        /// In this code it is called only inside syntactic predicates, to confirm that a bracket
        /// group is balanced before an alternative is committed to.
        /// </summary>
        public void matchedBrackets()
        {
            returnAST = null;
            antlr.collections.AST matchedBrackets_AST = null;

            match(LPAREN);
            matchedBracketList();
            match(RPAREN);
            returnAST = matchedBrackets_AST;
        }

        /// <summary>
        /// Parse up to an OR operator, which has lower priority than AND
        /// </summary>
        /// <remarks>
        /// orSubclause: andSubclause ( OR^ orSubclause )?
        /// </remarks>
        public void orSubclause()
        {
            // Right recursion makes OR nest to the right: a OR b OR c parses a, then the recursive
            // call parses b OR c, so RewriteSubexpression joins a with the tree already built for
            // b OR c.
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST orSubclause_AST = null;
            antlr.collections.AST andSubclause_ast = null;
            antlr.IToken op_AST = null;
            antlr.collections.AST op_AST_tmp = null;
            antlr.collections.AST orSubclause_ast = null;

            try
            {      // for error handling
                // The left operand is installed as the root first, so when no OR follows, the
                // method returns that operand unchanged, with no wrapper node.
                andSubclause();
                if (0 == inputState.guessing)
                {
                    andSubclause_ast = returnAST;
                }
                if (0 == inputState.guessing)
                {
                    orSubclause_AST = currentAST.root;
                    orSubclause_AST = andSubclause_ast;

                    currentAST.root = orSubclause_AST;
                    if (orSubclause_AST != null && orSubclause_AST.getFirstChild() != null)
                        currentAST.child = orSubclause_AST.getFirstChild();
                    else
                        currentAST.child = orSubclause_AST;
                    currentAST.advanceChildToEnd();
                }
                if ((LA(1) == OR))
                {
                    op_AST = LT(1);
                    op_AST_tmp = astFactory.create(op_AST);
                    match(OR);
                    // Each OR operand must pass CanBeSearchCondition, and a null operand is
                    // accepted. While guessing, the operands are never captured and stay null, so
                    // these checks only take effect in a real parse.
                    if (!(andSubclause_ast == null || CanBeSearchCondition(andSubclause_ast)))
                        throw new antlr.SemanticException("sc1_AST==null || CanBeSearchCondition(sc1_AST)");
                    orSubclause();
                    if (0 == inputState.guessing)
                    {
                        orSubclause_ast = returnAST;
                    }
                    if (!(orSubclause_ast == null || CanBeSearchCondition(orSubclause_ast)))
                        throw new antlr.SemanticException("sc2_AST==null || CanBeSearchCondition(sc2_AST)");
                    if (0 == inputState.guessing)
                    {
                        orSubclause_AST = currentAST.root;
                        // RewriteSubexpression receives the OR token, the left tree and the right
                        // tree, plus SearchCondition as the node type, and its result replaces the
                        // root.
                        orSubclause_AST =
                            RewriteSubexpression(op_AST_tmp, orSubclause_AST,
                                orSubclause_ast, SearchCondition, "SearchCondition");
                        currentAST.root = orSubclause_AST;
                        if (orSubclause_AST != null && orSubclause_AST.getFirstChild() != null)
                            currentAST.child = orSubclause_AST.getFirstChild();
                        else
                            currentAST.child = orSubclause_AST;
                        currentAST.advanceChildToEnd();
                    }
                }
                else if (!(tokenSet_201_.member(LA(1))))
                {
                    throw new antlr.NoViableAltException(LT(1), getFilename());
                }

            }
            catch (Errors.PartialASTException)
            {
                // A PartialASTException built deeper down is passed up as is, ahead of the general
                // handlers, so it never goes through recovery a second time here.
                throw;
            }
            catch (antlr.SemanticException ex)
            {
                // SemanticException is a more specific RecognitionException, so it is handled
                // first. With m_UseErrorRecovery off it propagates; otherwise the error is
                // recorded and the pieces are kept under ErrorSearchCondition. If the left operand
                // fails its check, the throw happens before the right side is parsed, so the node
                // holds only the left tree and the OR token.
                if (0 == inputState.guessing)
                {
                    if (!(m_UseErrorRecovery))
                        throw;
                    AddError(ex);
                    orSubclause_AST = (antlr.collections.AST)astFactory.make(
                        (antlr.collections.AST)astFactory.create(ErrorSearchCondition, "ErrorSearchCondition"),
                        andSubclause_ast, op_AST_tmp, orSubclause_ast
                    );
                }
                else
                {
                    throw;
                }
            }
            catch (antlr.RecognitionException ex)
            {
                if (0 == inputState.guessing)
                {
                    RecoverExpression();
                    // PartialAST receives the pieces in source order, left tree, OR token and
                    // right tree, followed by the last value of returnAST.
                    PartialAST(ex, null, andSubclause_ast, op_AST_tmp, orSubclause_ast, returnAST);
                }
                else
                {
                    throw;
                }
            }
            returnAST = orSubclause_AST;
        }

        /// <summary>
        /// Parse up to at most an additive expression
        /// </summary>
        /// <remarks>
        /// expressionSubclause: addOrSubtractSubclause
        /// </remarks>
        public void expressionSubclause()
        {
            // Delegates entirely to addOrSubtractSubclause; adding its result to an empty ASTPair
            // makes it the root, so the returned tree is that result itself.
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST expressionSubclause_AST = null;

            addOrSubtractSubclause();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            expressionSubclause_AST = currentAST.root;
            returnAST = expressionSubclause_AST;
        }

        /// <summary>
        /// Parse up to a + or - operation, which has higher priority than the comparison operators
        /// </summary>
        /// <remarks>
        /// addOrSubtractSubclause: bitwiseSubclause (plusOrMinus^ (bitwiseSubclause | PERCENT))*
        /// </remarks>
        public void addOrSubtractSubclause()
        {
            // The loop makes + and - left-associative: a + b - c first rewrites a and b under +,
            // then rewrites that tree together with c under -, because each step takes the running
            // currentAST.root as its left operand.
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST addOrSubtractSubclause_AST = null;
            antlr.collections.AST bitwiseSubclause_ast = null;
            antlr.collections.AST op_AST = null;
            antlr.collections.AST bitwiseSubclause2_ast = null;
            antlr.IToken percent_AST = null;
            antlr.collections.AST percent_AST_tmp = null;

            try
            {      // for error handling
                bitwiseSubclause();
                if (0 == inputState.guessing)
                {
                    bitwiseSubclause_ast = returnAST;
                }
                if (0 == inputState.guessing)
                {
                    addOrSubtractSubclause_AST = currentAST.root;
                    // A lone bitwiseSubclause with no following + or - is returned as is.
                    addOrSubtractSubclause_AST = bitwiseSubclause_ast;

                    currentAST.root = addOrSubtractSubclause_AST;
                    if (addOrSubtractSubclause_AST != null && addOrSubtractSubclause_AST.getFirstChild() != null)
                        currentAST.child = addOrSubtractSubclause_AST.getFirstChild();
                    else
                        currentAST.child = addOrSubtractSubclause_AST;
                    currentAST.advanceChildToEnd();
                }
                for (; ; )
                {
                    if ((LA(1) == MINUS || LA(1) == PLUS))
                    {
                        plusOrMinus();
                        if (0 == inputState.guessing)
                        {
                            op_AST = returnAST;
                        }
                        // Unlike OR and AND, arithmetic operands must not be SearchCondition
                        // trees. A SearchCondition on either side raises SemanticException, which
                        // has no handler of its own here and so goes through the
                        // RecognitionException handler to RecoverExpression and PartialAST.
                        if (!(bitwiseSubclause_ast == null || !(bitwiseSubclause_ast.Type == SearchCondition)))
                            throw new antlr.SemanticException("sc1_AST==null || sc1_AST.Type!=SearchCondition");
                        {
                            // The right operand is either a bitwiseSubclause starting with a
                            // tokenSet_40_ token or a bare PERCENT token, which then serves as the
                            // right operand node itself.
                            if ((tokenSet_40_.member(LA(1))))
                            {
                                bitwiseSubclause();
                                if (0 == inputState.guessing)
                                {
                                    bitwiseSubclause2_ast = returnAST;
                                }
                                if (!(bitwiseSubclause2_ast == null || !(bitwiseSubclause2_ast.Type == SearchCondition)))
                                    throw new antlr.SemanticException("sc2_AST==null || sc2_AST.Type!=SearchCondition");
                            }
                            else if ((LA(1) == PERCENT))
                            {
                                percent_AST = LT(1);
                                percent_AST_tmp = astFactory.create(percent_AST);
                                match(PERCENT);
                            }
                            else
                            {
                                throw new antlr.NoViableAltException(LT(1), getFilename());
                            }

                        }
                        if (0 == inputState.guessing)
                        {
                            addOrSubtractSubclause_AST = currentAST.root;
                            // The right operand passed in is the PERCENT node when one was
                            // matched, otherwise the second bitwise tree, and the node type is
                            // Expression rather than SearchCondition.
                            addOrSubtractSubclause_AST =
                                RewriteSubexpression(op_AST, addOrSubtractSubclause_AST,
                                    percent_AST_tmp != null ? percent_AST_tmp : bitwiseSubclause2_ast,
                                    Expression, "Expression");
                            currentAST.root = addOrSubtractSubclause_AST;
                            if (addOrSubtractSubclause_AST != null && addOrSubtractSubclause_AST.getFirstChild() != null)
                                currentAST.child = addOrSubtractSubclause_AST.getFirstChild();
                            else
                                currentAST.child = addOrSubtractSubclause_AST;
                            currentAST.advanceChildToEnd();
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }
            catch (Errors.PartialASTException)
            {
                throw;
            }
            catch (antlr.RecognitionException ex)
            {
                if (0 == inputState.guessing)
                {
                    RecoverExpression();
                    // PartialAST receives the left operand, the operator and the last right
                    // operand in source order.
                    PartialAST(ex, null, bitwiseSubclause_ast, op_AST, bitwiseSubclause2_ast, returnAST);
                }
                else
                {
                    throw;
                }
            }
            returnAST = addOrSubtractSubclause_AST;
        }

        /// <summary>
        /// Parse a search condition, or a subquery which is wrapped up as an expression.
        /// </summary>
        /// <remarks>
        /// subquerySubclause: searchSubclause | selectExpression
        /// </remarks>
        public void subquerySubclause()
        {
            // Tries, in order: a search condition when the first two tokens fit tokenSet_11_ and
            // tokenSet_202_ and the input does not start with "((" or "(SELECT"; a SELECT query
            // with optional set operator and tail; a bracket group that a guess confirms as a
            // condition; and finally a selectExpression. Both query forms are wrapped as
            // Expression(Subquery(...)), so for example "(SELECT ..." skips the first branch and
            // comes out as an Expression node.
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST subquerySubclause_AST = null;
            antlr.collections.AST e1_ast = null;
            antlr.collections.AST union_ast = null;
            antlr.collections.AST e2_ast = null;
            antlr.collections.AST tail_ast = null;
            antlr.collections.AST scalarExpression_ast = null;

            // The exclusion keeps input starting with "((" or "(SELECT" off the direct path, so
            // the predicates below decide whether the bracket holds a query or a condition.
            if ((tokenSet_11_.member(LA(1))) && (tokenSet_202_.member(LA(2))) &&
                    !(LA(1) == LPAREN && (LA(2) == LPAREN || LA(2) == SELECT)))
            {
                searchSubclause();
                if (0 == inputState.guessing)
                {
                    astFactory.addASTChild(ref currentAST, returnAST);
                }
                subquerySubclause_AST = currentAST.root;
            }
            else
            {
                bool synPredMatched365 = false;
                // As in inBlock, this guess only re-checks SELECT, so the choice rests on LA(1)
                // being SELECT and LA(2) being in tokenSet_198_.
                if (((LA(1) == SELECT) && (tokenSet_198_.member(LA(2)))))
                {
                    int _m365 = mark();
                    synPredMatched365 = true;
                    inputState.guessing++;
                    try
                    {
                        {
                            match(SELECT);
                        }
                    }
                    catch (antlr.RecognitionException)
                    {
                        synPredMatched365 = false;
                    }
                    rewind(_m365);
                    inputState.guessing--;
                }
                if (synPredMatched365)
                {
                    simpleSelectExpression();
                    if (0 == inputState.guessing)
                    {
                        e1_ast = returnAST;
                    }
                    {
                        switch (LA(1))
                        {
                            case EXCEPT:
                            case INTERSECT:
                            case UNION:
                                {
                                    {
                                        selectUnion();
                                        if (0 == inputState.guessing)
                                        {
                                            union_ast = returnAST;
                                        }
                                        selectExpression();
                                        if (0 == inputState.guessing)
                                        {
                                            e2_ast = returnAST;
                                        }
                                    }
                                    break;
                                }
                            case RPAREN:
                            case FOR:
                            case ORDER:
                            case BROWSE:
                            case OPTION:
                                {
                                    break;
                                }
                            default:
                                {
                                    throw new antlr.NoViableAltException(LT(1), getFilename());
                                }
                        }
                    }
                    selectTail();
                    if (0 == inputState.guessing)
                    {
                        tail_ast = returnAST;
                    }
                    if (0 == inputState.guessing)
                    {
                        subquerySubclause_AST = currentAST.root;

                        // Unlike inBlock, where the tail is a sibling of the query group under
                        // SelectStatement, here the tail goes into the same group as e1_ast and
                        // e2_ast, and the whole group sits under Expression(Subquery(...)).
                        subquerySubclause_AST =
                            (antlr.collections.AST)astFactory.make(
                                (antlr.collections.AST)astFactory.create(Expression, "Expression"),
                                (antlr.collections.AST)astFactory.make(
                                    (antlr.collections.AST)astFactory.create(Subquery, "Subquery"),
                                    (antlr.collections.AST)astFactory.make(
                                        (antlr.collections.AST)union_ast,
                                        (antlr.collections.AST)e1_ast,
                                        (antlr.collections.AST)e2_ast,
                                        (antlr.collections.AST)tail_ast
                                    )
                                )
                            );
                        currentAST.root = subquerySubclause_AST;
                        if (subquerySubclause_AST != null && subquerySubclause_AST.getFirstChild() != null)
                            currentAST.child = subquerySubclause_AST.getFirstChild();
                        else
                            currentAST.child = subquerySubclause_AST;
                        currentAST.advanceChildToEnd();
                    }
                }
                else
                {
                    // Unlike the guess in inBlock, matchedBrackets runs unconditionally here, so
                    // the guess fails unless LA(1) is "("; a balanced group followed by a
                    // tokenSet_200_ token is parsed as a search condition, and other bracketed
                    // input falls to the selectExpression branch.
                    bool synPredMatched369 = false;
                    if (((tokenSet_11_.member(LA(1))) && (tokenSet_202_.member(LA(2)))))
                    {
                        int _m369 = mark();
                        synPredMatched369 = true;
                        inputState.guessing++;
                        try
                        {
                            {
                                matchedBrackets();
                                match(tokenSet_200_);
                            }
                        }
                        catch (antlr.RecognitionException)
                        {
                            synPredMatched369 = false;
                        }
                        rewind(_m369);
                        inputState.guessing--;
                    }
                    if (synPredMatched369)
                    {
                        searchSubclause();
                        if (0 == inputState.guessing)
                        {
                            astFactory.addASTChild(ref currentAST, returnAST);
                        }
                        subquerySubclause_AST = currentAST.root;
                    }
                    else if ((LA(1) == LPAREN || LA(1) == SELECT) && (tokenSet_16_.member(LA(2))))
                    {
                        // scalarExpression_ast keeps the query tree; it is first added to
                        // currentAST and then replaced by the Expression(Subquery(...)) wrapper
                        // below.
                        selectExpression();
                        if (0 == inputState.guessing)
                        {
                            scalarExpression_ast = returnAST;
                            astFactory.addASTChild(ref currentAST, returnAST);
                        }
                        if (0 == inputState.guessing)
                        {
                            subquerySubclause_AST = currentAST.root;

                            subquerySubclause_AST =
                                (antlr.collections.AST)astFactory.make(
                                    (antlr.collections.AST)astFactory.create(Expression, "Expression"),
                                    (antlr.collections.AST)astFactory.make(
                                        (antlr.collections.AST)astFactory.create(Subquery, "Subquery"),
                                        (antlr.collections.AST)scalarExpression_ast
                                    )
                                );
                            currentAST.root = subquerySubclause_AST;
                            if (subquerySubclause_AST != null && subquerySubclause_AST.getFirstChild() != null)
                                currentAST.child = subquerySubclause_AST.getFirstChild();
                            else
                                currentAST.child = subquerySubclause_AST;
                            currentAST.advanceChildToEnd();
                        }
                        subquerySubclause_AST = currentAST.root;
                    }
                    else
                    {
                        // Input that fits none of the four forms is reported here; this method has
                        // no handler, so the exception goes straight to the caller.
                        throw new antlr.NoViableAltException(LT(1), getFilename());
                    }

                }
            }
            returnAST = subquerySubclause_AST;
        }

        /// <summary>
        /// Parse up to and including an AND, which has higher priority than OR
        /// </summary>
        public void andSubclause()
        {
            // Follows the same pattern as orSubclause one level down: notSubclause operands joined
            // by AND, nested to the right so a AND b AND c groups as a AND (b AND c), with the
            // same CanBeSearchCondition checks, which are inert while guessing, and the same three
            // error paths.
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST andSubclause_AST = null;
            antlr.collections.AST notSubclause_ast = null;
            antlr.IToken op_AST = null;
            antlr.collections.AST op_AST_tmp = null;
            antlr.collections.AST andSubclause_ast = null;

            try
            {      // for error handling
                notSubclause();
                if (0 == inputState.guessing)
                {
                    notSubclause_ast = returnAST;
                }
                if (0 == inputState.guessing)
                {
                    andSubclause_AST = currentAST.root;
                    andSubclause_AST = notSubclause_ast;

                    currentAST.root = andSubclause_AST;
                    if (andSubclause_AST != null && andSubclause_AST.getFirstChild() != null)
                        currentAST.child = andSubclause_AST.getFirstChild();
                    else
                        currentAST.child = andSubclause_AST;
                    currentAST.advanceChildToEnd();
                }
                if ((LA(1) == AND))
                {
                    op_AST = LT(1);
                    op_AST_tmp = astFactory.create(op_AST);
                    match(AND);
                    if (!(notSubclause_ast == null || CanBeSearchCondition(notSubclause_ast)))
                        throw new antlr.SemanticException("sc1_AST==null || CanBeSearchCondition(sc1_AST)");
                    andSubclause();
                    if (0 == inputState.guessing)
                    {
                        andSubclause_ast = returnAST;
                    }
                    if (!(andSubclause_ast == null || CanBeSearchCondition(andSubclause_ast)))
                        throw new antlr.SemanticException("sc2_AST==null || CanBeSearchCondition(sc2_AST)");
                    if (0 == inputState.guessing)
                    {
                        andSubclause_AST = currentAST.root;
                        andSubclause_AST =
                            RewriteSubexpression(op_AST_tmp, andSubclause_AST,
                                andSubclause_ast, SearchCondition, "SearchCondition");
                        currentAST.root = andSubclause_AST;
                        if (andSubclause_AST != null && andSubclause_AST.getFirstChild() != null)
                            currentAST.child = andSubclause_AST.getFirstChild();
                        else
                            currentAST.child = andSubclause_AST;
                        currentAST.advanceChildToEnd();
                    }
                }
                else if (!(tokenSet_203_.member(LA(1))))
                {
                    throw new antlr.NoViableAltException(LT(1), getFilename());
                }

            }
            catch (Errors.PartialASTException)
            {
                throw;
            }
            catch (antlr.SemanticException ex)
            {
                if (0 == inputState.guessing)
                {
                    if (!(m_UseErrorRecovery))
                        throw;
                    AddError(ex);
                    // The error node holds the left tree, the AND token and the right tree; the
                    // right tree is null when the left check failed, because that check throws
                    // before the recursive call.
                    andSubclause_AST = (antlr.collections.AST)astFactory.make(
                        (antlr.collections.AST)astFactory.create(ErrorSearchCondition, "ErrorSearchCondition"),
                        notSubclause_ast, op_AST_tmp, andSubclause_ast);
                }
                else
                {
                    throw;
                }
            }
            catch (antlr.RecognitionException ex)
            {
                if (0 == inputState.guessing)
                {
                    RecoverExpression();
                    PartialAST(ex, null, notSubclause_ast, op_AST_tmp, andSubclause_ast, returnAST);
                }
                else
                {
                    throw;
                }
            }
            returnAST = andSubclause_AST;
        }

        /// <summary>
        /// Parse NOT or a primaryExpression, which may be negated by a NOT
        /// </summary>
        ///<remarks>
        /// notSubclause: (MATCH LPAREN) => matchSubclause | isInSubclause | NOT^ notSubclause
        ///</remarks>
        public void notSubclause()
        {
            // Alternatives are tried in order: MATCH followed by "(" goes to matchSubclause, two
            // lookahead tokens in tokenSet_204_ and tokenSet_205_ go to isInSubclause, and a
            // leading NOT recurses, so NOT NOT x wraps the operand in two NOT rewrites. The first
            // two alternatives return their subtree unchanged.
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST notSubclause_AST = null;
            antlr.collections.AST isInSubclause_ast = null;
            antlr.collections.AST matchSubclause_ast = null;
            antlr.IToken not_AST = null;
            antlr.collections.AST not_AST_tmp = null;
            antlr.collections.AST notClause_ast = null;

            try
            {      // for error handling
                bool synPredMatched381 = false;
                // The guess itself only re-matches MATCH; the real decision is LA(2) being "(", so
                // MATCH followed by anything else is left for the later alternatives.
                if (((LA(1) == MATCH) && (LA(2) == LPAREN)))
                {
                    int _m381 = mark();
                    synPredMatched381 = true;
                    inputState.guessing++;
                    try
                    {
                        {
                            match(MATCH);
                        }
                    }
                    catch (antlr.RecognitionException)
                    {
                        synPredMatched381 = false;
                    }
                    rewind(_m381);
                    inputState.guessing--;
                }
                if (synPredMatched381)
                {
                    matchSubclause();
                    if (0 == inputState.guessing)
                    {
                        matchSubclause_ast = returnAST;
                    }
                    if (0 == inputState.guessing)
                    {
                        notSubclause_AST = currentAST.root;
                        notSubclause_AST = matchSubclause_ast;

                        currentAST.root = notSubclause_AST;
                        if (notSubclause_AST != null && notSubclause_AST.getFirstChild() != null)
                            currentAST.child = notSubclause_AST.getFirstChild();
                        else
                            currentAST.child = notSubclause_AST;
                        currentAST.advanceChildToEnd();
                    }
                }
                else if ((tokenSet_204_.member(LA(1))) && (tokenSet_205_.member(LA(2))))
                {
                    isInSubclause();
                    if (0 == inputState.guessing)
                    {
                        isInSubclause_ast = returnAST;
                    }
                    if (0 == inputState.guessing)
                    {
                        notSubclause_AST = currentAST.root;
                        notSubclause_AST = isInSubclause_ast;

                        currentAST.root = notSubclause_AST;
                        if (notSubclause_AST != null && notSubclause_AST.getFirstChild() != null)
                            currentAST.child = notSubclause_AST.getFirstChild();
                        else
                            currentAST.child = notSubclause_AST;
                        currentAST.advanceChildToEnd();
                    }
                }
                else if ((LA(1) == NOT))
                {
                    not_AST = LT(1);
                    not_AST_tmp = astFactory.create(not_AST);
                    match(NOT);
                    notSubclause();
                    if (0 == inputState.guessing)
                    {
                        notClause_ast = returnAST;
                    }
                    // The NOT operand must pass CanBeSearchCondition, and a null operand passes,
                    // as it always is while guessing.
                    if (!(notClause_ast == null || CanBeSearchCondition(notClause_ast)))
                        throw new antlr.SemanticException("sc1_AST==null || CanBeSearchCondition(sc1_AST)");
                    if (0 == inputState.guessing)
                    {
                        notSubclause_AST = currentAST.root;
                        // RewriteSubexpression gets null as its second operand, so NOT is
                        // rewritten as a unary operator over its single operand with
                        // SearchCondition as the node type.
                        notSubclause_AST =
                            RewriteSubexpression(not_AST_tmp, notClause_ast, null,
                                SearchCondition, "SearchCondition");
                        currentAST.root = notSubclause_AST;
                        if (notSubclause_AST != null && notSubclause_AST.getFirstChild() != null)
                            currentAST.child = notSubclause_AST.getFirstChild();
                        else
                            currentAST.child = notSubclause_AST;
                        currentAST.advanceChildToEnd();
                    }
                }
                else
                {
                    throw new antlr.NoViableAltException(LT(1), getFilename());
                }
            }
            catch (Errors.PartialASTException)
            {
                throw;
            }
            catch (antlr.SemanticException ex)
            {
                if (0 == inputState.guessing)
                {
                    if (!(m_UseErrorRecovery))
                        throw;
                    AddError(ex);
                    // The children are passed as the operand, the NOT token and isInSubclause_ast;
                    // on the NOT path isInSubclause_ast is null and make skips it, giving
                    // ErrorSearchCondition(operand, NOT).
                    notSubclause_AST = (antlr.collections.AST)astFactory.make(
                        (antlr.collections.AST)astFactory.create(ErrorSearchCondition, "ErrorSearchCondition"),
                        notClause_ast, not_AST_tmp, isInSubclause_ast);
                }
                else
                {
                    throw;
                }
            }
            catch (antlr.RecognitionException ex)
            {
                if (0 == inputState.guessing)
                {
                    RecoverExpression();
                    // PartialAST receives isInSubclause_ast first, then the NOT operand and the
                    // NOT token.
                    PartialAST(ex, null, isInSubclause_ast, notClause_ast, not_AST_tmp, returnAST);
                }
                else
                {
                    throw;
                }
            }
            returnAST = notSubclause_AST;
        }

        /// <summary>
        /// MatchSubclause: i.e. MATCH ( nodeType.name, relationship, nodeType.name )
        /// </summary>
        public void matchSubclause()
        {
            // Parses MATCH "(" graphMatchList ")" and returns SearchCondition(Match(list)), which
            // lets a MATCH predicate stand wherever notSubclause expects a search condition. The
            // list's first node gets the TreeStart of "(" and the TreeEnd of ")", so its span
            // covers the brackets.
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST matchSubclause_AST = null;
            antlr.IToken m_AST = null;
            antlr.collections.AST m_AST_tmp = null;
            antlr.collections.AST matched = null;

            m_AST = LT(1);
            m_AST_tmp = astFactory.create(m_AST);
            match(MATCH);

            antlr.collections.AST lparen = null;
            lparen = astFactory.create(LT(1));
            // The "(" and ")" nodes are created before match consumes them only so that their
            // Element spans can be copied onto the matched list.
            match(LPAREN);
            graphMatchList();
            if (0 == inputState.guessing)
            {
                matched = returnAST;
            }

            antlr.collections.AST rparen = null;
            rparen = astFactory.create(LT(1));
            match(RPAREN);
            if (0 == inputState.guessing)
            {
                matchSubclause_AST = currentAST.root;


                matchSubclause_AST =
                    (antlr.collections.AST)astFactory.make(
                        (antlr.collections.AST)astFactory.create(SearchCondition, "SearchCondition"),
                        (antlr.collections.AST)astFactory.make(
                            (antlr.collections.AST)astFactory.create(Match, "Match"),
                            (antlr.collections.AST)matched
                        )
                    );
                // With m_ObjectsOnly the method returns once the SearchCondition tree is built,
                // before the span copy and before currentAST is updated.
                if (m_ObjectsOnly) {
                    return;
                }

                // We are messing with the tree so we should copy the Element stuff.
                if (matched != null)
                {
                    ((Element)matched).TreeStart = ((Element)lparen).TreeStart;
                    ((Element)matched).TreeEnd = ((Element)rparen).TreeEnd;
                }
                currentAST.root = matchSubclause_AST;
                if (matchSubclause_AST != null && matchSubclause_AST.getFirstChild() != null)
                    currentAST.child = matchSubclause_AST.getFirstChild();
                else
                    currentAST.child = matchSubclause_AST;
                currentAST.advanceChildToEnd();
            }
            returnAST = matchSubclause_AST;
        }
    }
}
