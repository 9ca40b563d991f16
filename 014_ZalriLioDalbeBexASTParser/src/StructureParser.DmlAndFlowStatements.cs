/*
 * Recursive-descent rules of an ANTLR 2 LL(k) parser that recognize SQL data-changing statements
 * (INSERT, DELETE, UPDATE, UPDATETEXT, MERGE, BULK INSERT) and flow statements (IF, BEGIN, WHILE,
 * GOTO, EXEC/EXECUTE). Each rule peeks with LA/LT, consumes with match, and calls sub-rules that
 * leave their tree in the shared returnAST field, so the caller must copy returnAST right after
 * each call before the next rule overwrites it. Sub-rule results are kept only while
 * inputState.guessing is zero, that is, outside syntactic-predicate guesses. Most rules rebuild
 * the captured pieces with astFactory.make into one rooted tree; the INSERT, DELETE, UPDATE and
 * UPDATETEXT rules also catch recognition errors and hand a partial tree to PartialAST.
 */
using antlr.collections;
using antlr.debug;
using ZalriLio.DalbeBex.Logging;

namespace ZalriLio.DalbeBex.ASTParser
{
    internal partial class StructureParser : global::antlr.LLkParser, ZalriLio.DalbeBex.ASTParser.IStructureParser
    {
        /// <summary>
        /// Recognizes INSERT [TOP (expr) [PERCENT]] [INTO | IN], then the insertInto and insertFrom
        /// sub-rules, and leaves an InsertStatement tree in returnAST. The parenthesis tokens are
        /// matched but never become children; only their source extents survive, copied onto the
        /// TOP subquery. On a recognition error outside a guess, the rule builds the same shape
        /// from whatever was captured so far and reports it through PartialAST instead of throwing.
        /// </summary>
        public void insertStatement()
        {
            // Cleared on entry. The sub-rule calls below overwrite it in turn, so each captured
            // result has to be copied out right after its call.
            returnAST = null;
            // Local tree-building cursor: root is the tree so far and child its last appended
            // node. This rule appends nothing to it and only stores the finished tree in it at the
            // end.
            global::antlr.ASTPair currentAST = new global::antlr.ASTPair();
            global::antlr.collections.AST insertStatement_AST = null;
            // Each matched token is kept twice: the IToken from LT(1) and the AST node the factory
            // makes from it. Only the nodes go into the tree. Each one stays null when its
            // optional part is absent, and astFactory.make skips it.
            global::antlr.IToken tINSERT = null;
            global::antlr.collections.AST tINSERT_AST = null;
            global::antlr.IToken tTOP = null;
            global::antlr.collections.AST tTOP_AST = null;
            global::antlr.IToken tLPAREN = null;
            global::antlr.collections.AST tLPAREN_AST = null;
            global::antlr.collections.AST insertTop_subquery = null;
            global::antlr.IToken tRPAREN = null;
            global::antlr.collections.AST tRPAREN_AST = null;
            global::antlr.IToken tPERCENT = null;
            global::antlr.collections.AST tPERCENT_AST = null;
            global::antlr.IToken tIN = null;
            global::antlr.collections.AST tIN_AST = null;
            global::antlr.IToken tINTO = null;
            global::antlr.collections.AST tINTO_AST = null;
            global::antlr.collections.AST insertInto_AST = null;
            global::antlr.collections.AST insertFrom_AST = null;
            try
            {
                // The node is made from LT(1) before match consumes the token. match throws a
                // MismatchedTokenException, which is a RecognitionException, if the token is not
                // INSERT.
                tINSERT = LT(1);
                tINSERT_AST = astFactory.create(tINSERT);
                match(INSERT);
                // TOP is optional. Without it the next token must be in tokenSet_106_, otherwise
                // NoViableAltException is raised. Example: INSERT TOP (5) PERCENT INTO t fills
                // tTOP, tLPAREN, the subquery, tRPAREN and tPERCENT. INSERT INTO t leaves all five
                // null.
                if ((LA(1) == TOP))
                {
                    tTOP = LT(1);
                    tTOP_AST = astFactory.create(tTOP);
                    match(TOP);
                    tLPAREN = LT(1);
                    tLPAREN_AST = astFactory.create(tLPAREN);
                    match(LPAREN);
                    // The TOP count is parsed as a full subqueryExpression, so any form that rule
                    // accepts may appear between the parentheses.
                    subqueryExpression();
                    // During a guess (guessing above zero) only whether the input matches matters,
                    // so sub-rule results are copied out only in normal parsing.
                    if (0 == inputState.guessing)
                    {
                        insertTop_subquery = returnAST;
                    }
                    tRPAREN = LT(1);
                    tRPAREN_AST = astFactory.create(tRPAREN);
                    match(RPAREN);
                    {
                        // PERCENT is accepted only right after the closing parenthesis.
                        // tokenSet_106_ is tested again here, so TOP (n) and TOP (n) PERCENT both
                        // go on to the INTO/IN check.
                        if ((LA(1) == PERCENT))
                        {
                            tPERCENT = LT(1);
                            tPERCENT_AST = astFactory.create(tPERCENT);
                            match(PERCENT);
                        }
                        else if ((tokenSet_106_.member(LA(1))))
                        {
                        }
                        else
                        {
                            throw new global::antlr.NoViableAltException(LT(1), getFilename());
                        }
                    }
                }
                else if ((tokenSet_106_.member(LA(1))))
                {
                }
                else
                {
                    // The error carries the offending token and the name from getFilename.
                    throw new global::antlr.NoViableAltException(LT(1), getFilename());
                }

                {
                    // The target may be introduced by INTO, by IN, or by neither. In the last case
                    // the next token must be in tokenSet_107_. At most one of tIN and tINTO is
                    // filled, and both are passed together to NodeByCombiningTokens below.
                    switch (LA(1))
                    {
                        case IN:
                        {
                            tIN = LT(1);
                            tIN_AST = astFactory.create(tIN);
                            match(IN);
                            break;
                        }
                        case INTO:
                        {
                            tINTO = LT(1);
                            tINTO_AST = astFactory.create(tINTO);
                            match(INTO);
                            break;
                        }
                        default:
                        {
                            if ((tokenSet_107_.member(LA(1))))
                            {
                            }
                            else
                            {
                                throw new global::antlr.NoViableAltException(LT(1), getFilename());
                            }
                            break;
                        }
                    }
                }
                // insertInto runs before insertFrom. Each call overwrites returnAST, so its value
                // is captured between the two calls.
                insertInto();
                if (0 == inputState.guessing)
                {
                    insertInto_AST = returnAST;
                }
                insertFrom();
                if (0 == inputState.guessing)
                {
                    insertFrom_AST = returnAST;
                }
                if (0 == inputState.guessing)
                {
                    // currentAST.root is still null here, because this rule appends nothing to
                    // currentAST. The value is replaced by the explicit tree built below.
                    insertStatement_AST = (global::antlr.collections.AST) currentAST.root;
                    // Set the Start and End correctly for II, so that they enclose the entire LParen / RPAren
                    if ((null != tLPAREN_AST) && (null != insertTop_subquery) && (null != tRPAREN_AST))
                    {
                        ((ZalriLio.DalbeBex.ASTParser.Syntax.Element) insertTop_subquery).TreeStart = ((ZalriLio.DalbeBex.ASTParser.Syntax.Element) tLPAREN_AST).TreeStart;
                        ((ZalriLio.DalbeBex.ASTParser.Syntax.Element) insertTop_subquery).TreeEnd = ((ZalriLio.DalbeBex.ASTParser.Syntax.Element) tRPAREN_AST).TreeEnd;
                    }

                    // Resulting shape: InsertStatement (from INSERT) with these children in order:
                    // the InsertTop subtree (TOP node, subquery, PERCENT), the InsertInto subtree
                    // (INTO or IN node, then insertInto's tree), and insertFrom's tree. make takes
                    // the first array entry as the root, skips null entries and chains any
                    // siblings a child already carries. Absent optional parts therefore simply
                    // drop out.
                    insertStatement_AST =
                        astFactory.make(
                            new global::antlr.collections.AST[]
                                {
                                    NodeByCombiningTokens(InsertStatement, tINSERT_AST),
                                    astFactory.make(
                                        new global::antlr.collections.AST[]
                                            {
                                                NodeByCombiningTokens(InsertTop, tTOP_AST), insertTop_subquery, tPERCENT_AST
                                            }),
                                    astFactory.make(
                                        new global::antlr.collections.AST[]
                                            {
                                                NodeByCombiningTokens(InsertInto, new[] {tINTO_AST, tIN_AST}), insertInto_AST
                                            }),
                                    insertFrom_AST
                                }
                            );
                    // Points currentAST at the new tree, with child advanced to its last top-level
                    // child. The rule still hands its result out through returnAST below.
                    currentAST.root = insertStatement_AST;
                    currentAST.child = ((insertStatement_AST != null) && (null != insertStatement_AST.getFirstChild()))
                                           ? insertStatement_AST.getFirstChild()
                                           : insertStatement_AST;
                    ;
                    currentAST.advanceChildToEnd();
                }
            }
            catch (global::antlr.RecognitionException ex)
            {
                // While guessing, the error is rethrown so the enclosing predicate fails and the
                // caller can try another alternative. In normal parsing the tree is rebuilt from
                // the pieces captured before the failure and passed to PartialAST.
                if (0 == inputState.guessing)
                {
                    // Same layout as the success tree. Parts not reached before the error are null
                    // and make skips them. Example: a failure inside insertFrom still yields
                    // InsertStatement with its InsertTop and InsertInto subtrees.
                    PartialAST(ex, null,
                               astFactory.make(
                                   new global::antlr.collections.AST[]
                                       {
                                           NodeByCombiningTokens(InsertStatement, tINSERT_AST),
                                           astFactory.make(
                                               new global::antlr.collections.AST[]
                                                   {
                                                       NodeByCombiningTokens(InsertTop, tTOP_AST), insertTop_subquery, tPERCENT_AST
                                                   }),
                                           astFactory.make(
                                               new global::antlr.collections.AST[]
                                                   {
                                                       NodeByCombiningTokens(InsertInto, new[] {tINTO_AST, tIN_AST}), insertInto_AST
                                                   }),
                                           insertFrom_AST
                                       }));
                    // Returns without reaching the final returnAST assignment at the end of the
                    // method.
                    return;
                }
                else
                {
                    throw;
                }
            }
            // Reached only on success. Outside a guess this is the rebuilt tree; during a guess it
            // is still null.
            returnAST = insertStatement_AST;
        }

        /// <summary>
        /// Recognizes DELETE [TOP (expr) [PERCENT]] [FROM] target [hints] [OUTPUT ...] [FROM ...]
        /// [WHERE condition | WHERE CURRENT OF cursor] [OPTION ...] and builds a DeleteStatement
        /// tree. Its OUTPUT, FROM and OPTION positions are always filled, with empty placeholder
        /// nodes when those clauses are absent. Like insertStatement, it reports recognition errors
        /// through PartialAST outside a guess.
        /// </summary>
        public void deleteStatement()
        {
            returnAST = null;
            global::antlr.ASTPair currentAST = new global::antlr.ASTPair();
            global::antlr.collections.AST deleteStatement_AST = null;
            global::antlr.IToken tDELETE = null;
            global::antlr.collections.AST tDELETE_AST = null;
            global::antlr.IToken tTOP = null;
            global::antlr.collections.AST tTOP_AST = null;
            global::antlr.IToken tLPAREN = null;
            global::antlr.collections.AST tLPAREN_AST = null;
            global::antlr.collections.AST deleteTop_subquery = null;
            global::antlr.IToken tRPAREN = null;
            global::antlr.collections.AST tRPAREN_AST = null;
            global::antlr.IToken tPERCENT = null;
            global::antlr.collections.AST tPERCENT_AST = null;
            global::antlr.IToken tFROM = null;
            global::antlr.collections.AST tFROM_AST = null;
            // The target is exactly one of three: deleteTable_object (object name or function
            // call), tVariable_AST (a variable) or deleteFrom_rowset (rowset function). The other
            // two stay null.
            global::antlr.collections.AST deleteTable_object = null;
            global::antlr.IToken tVariable = null;
            global::antlr.collections.AST tVariable_AST = null;
            global::antlr.collections.AST tHints = null;
            global::antlr.collections.AST deleteFrom_rowset = null;
            // posDeleteTable_AST receives the OUTPUT clause. posDeleteFrom_AST receives the second
            // FROM clause that may follow the target.
            global::antlr.collections.AST posDeleteTable_AST = null;
            global::antlr.collections.AST posDeleteFrom_AST = null;
            global::antlr.IToken tWHERE = null;
            global::antlr.collections.AST tWHERE_AST = null;
            global::antlr.collections.AST deleteWhere_search = null;
            global::antlr.collections.AST tCURRENT_AST = null;
            global::antlr.IToken tCURRENT = null;
            global::antlr.collections.AST tOF_AST = null;
            global::antlr.IToken tOF = null;
            // For WHERE CURRENT OF, the first identifier lands in deleteCurrent_global and an
            // optional second one in deleteCurrent_cursor. Alternatively, a single variable lands
            // in deleteCurrent_variable, and tVariable_AST_1 holds that variable's token.
            global::antlr.collections.AST deleteCurrent_global = null;
            global::antlr.collections.AST deleteCurrent_cursor = null;
            global::antlr.collections.AST deleteCurrent_variable = null;
            global::antlr.IToken tVariable_AST_1 = null;
            global::antlr.collections.AST optionPart_AST = null;
            try
            {
                tDELETE = LT(1);
                tDELETE_AST = astFactory.create(tDELETE);
                match(DELETE);
                // Same optional TOP (expr) [PERCENT] prefix as in insertStatement. Here
                // tokenSet_108_ is the set of tokens accepted when TOP or PERCENT is absent.
                if ((LA(1) == TOP))
                {
                    tTOP = LT(1);
                    tTOP_AST = astFactory.create(tTOP);
                    match(TOP);
                    tLPAREN = LT(1);
                    tLPAREN_AST = astFactory.create(tLPAREN);
                    match(LPAREN);
                    subqueryExpression();
                    if (0 == inputState.guessing)
                    {
                        deleteTop_subquery = returnAST;
                    }
                    tRPAREN = LT(1);
                    tRPAREN_AST = astFactory.create(tRPAREN);
                    match(RPAREN);
                    {
                        if ((LA(1) == PERCENT))
                        {
                            tPERCENT = LT(1);
                            tPERCENT_AST = astFactory.create(tPERCENT);
                            match(PERCENT);
                        }
                        else if ((tokenSet_108_.member(LA(1))))
                        {
                        }
                        else
                        {
                            throw new global::antlr.NoViableAltException(LT(1), getFilename());
                        }
                    }
                }
                else if ((tokenSet_108_.member(LA(1))))
                {
                }
                else
                {
                    throw new global::antlr.NoViableAltException(LT(1), getFilename());
                }

                {
                    // This first FROM is optional and is kept only as the token for the
                    // DeleteTable root. DELETE t and DELETE FROM t both reach the target check.
                    if ((LA(1) == FROM))
                    {
                        tFROM = LT(1);
                        tFROM_AST = astFactory.create(tFROM);
                        match(FROM);
                    }
                    else if ((tokenSet_109_.member(LA(1))))
                    {
                    }
                    else
                    {
                        throw new global::antlr.NoViableAltException(LT(1), getFilename());
                    }
                }
                {
                    // tokenSet_110_ admits a named or variable target. tokenSet_111_ then
                    // separates names from Variable.
                    if ((tokenSet_110_.member(LA(1))))
                    {
                        {
                            if ((tokenSet_111_.member(LA(1))))
                            {
                                objectNameOrNormalFunction();
                                if (0 == inputState.guessing)
                                {
                                    deleteTable_object = returnAST;
                                }
                            }
                            else if ((LA(1) == Variable))
                            {
                                tVariable = LT(1);
                                tVariable_AST = astFactory.create(tVariable);
                                match(Variable);
                            }
                            else
                            {
                                throw new global::antlr.NoViableAltException(LT(1), getFilename());
                            }
                        }
                        {
                            // Hints are taken only when WITH or an opening parenthesis is followed
                            // by a token in tokenSet_112_, so WITH or ( alone does not commit to
                            // hints. Otherwise the next two tokens must fit tokenSet_113_ and
                            // tokenSet_114_, or the rule fails.
                            if ((LA(1) == WITH || LA(1) == LPAREN) && (tokenSet_112_.member(LA(2))))
                            {
                                withTableHints();
                                if (0 == inputState.guessing)
                                {
                                    tHints = returnAST;
                                }
                            }
                            else if ((tokenSet_113_.member(LA(1))) && (tokenSet_114_.member(LA(2))))
                            {
                            }
                            else
                            {
                                throw new global::antlr.NoViableAltException(LT(1), getFilename());
                            }
                        }
                    }
                    else if (((LA(1) >= OPENQUERY && LA(1) <= SEMANTICSIMILARITYDETAILSTABLE)))
                    {
                        // This branch is chosen by a numeric range test on token types from
                        // OPENQUERY to SEMANTICSIMILARITYDETAILSTABLE inclusive. Renumbering the
                        // token types therefore changes which keywords reach rowsetFunction.
                        rowsetFunction();
                        if (0 == inputState.guessing)
                        {
                            deleteFrom_rowset = returnAST;
                        }
                    }
                    else
                    {
                        throw new global::antlr.NoViableAltException(LT(1), getFilename());
                    }
                }
                {
                    // OUTPUT is parsed by outputClause only when the token after it is in
                    // tokenSet_40_. The empty alternative uses the same two-token test as the
                    // hints check above.
                    if ((LA(1) == OUTPUT) && (tokenSet_40_.member(LA(2))))
                    {
                        outputClause();
                        if (0 == inputState.guessing)
                        {
                            posDeleteTable_AST = returnAST;
                        }
                    }
                    else if ((tokenSet_113_.member(LA(1))) && (tokenSet_114_.member(LA(2))))
                    {
                    }
                    else
                    {
                        throw new global::antlr.NoViableAltException(LT(1), getFilename());
                    }
                }
                {
                    // A second FROM here introduces a full fromPart, as in DELETE FROM t FROM t
                    // JOIN u ON .... The first FROM above was only the optional keyword before the
                    // target.
                    if ((LA(1) == FROM))
                    {
                        fromPart();
                        if (0 == inputState.guessing)
                        {
                            posDeleteFrom_AST = returnAST;
                        }
                    }
                    else if ((tokenSet_115_.member(LA(1))))
                    {
                    }
                    else
                    {
                        throw new global::antlr.NoViableAltException(LT(1), getFilename());
                    }
                }
                {
                    // WHERE takes either a search condition (first token in tokenSet_11_) or
                    // CURRENT OF with a cursor reference. Example: WHERE CURRENT OF a puts a in
                    // deleteCurrent_global and leaves deleteCurrent_cursor null. WHERE CURRENT OF
                    // a b puts a in deleteCurrent_global and b in deleteCurrent_cursor.
                    if ((LA(1) == WHERE))
                    {
                        tWHERE = LT(1);
                        tWHERE_AST = astFactory.create(tWHERE);
                        match(WHERE);
                        {
                            if ((tokenSet_11_.member(LA(1))))
                            {
                                searchCondition();
                                if (0 == inputState.guessing)
                                {
                                    deleteWhere_search = returnAST;
                                }
                            }
                            else if ((LA(1) == CURRENT))
                            {
                                tCURRENT = LT(1);
                                tCURRENT_AST = astFactory.create(tCURRENT);
                                match(CURRENT);
                                tOF = LT(1);
                                tOF_AST = astFactory.create(tOF);
                                match(OF);
                                {
                                    if ((tokenSet_2_.member(LA(1))))
                                    {
                                        identifier();
                                        if (0 == inputState.guessing)
                                        {
                                            deleteCurrent_global = returnAST;
                                        }
                                        {
                                            // A second identifier is read only when the token
                                            // after it is in tokenSet_116_. That same set is
                                            // tested for whatever follows the WHERE part.
                                            if ((tokenSet_2_.member(LA(1))) && (tokenSet_116_.member(LA(2))))
                                            {
                                                identifier();
                                                if (0 == inputState.guessing)
                                                {
                                                    deleteCurrent_cursor = returnAST;
                                                }
                                            }
                                            else if ((tokenSet_116_.member(LA(1))) && (tokenSet_47_.member(LA(2))))
                                            {
                                            }
                                            else
                                            {
                                                throw new global::antlr.NoViableAltException(LT(1), getFilename());
                                            }
                                        }
                                    }
                                    else if ((LA(1) == Variable))
                                    {
                                        tVariable_AST_1 = LT(1);
                                        deleteCurrent_variable = astFactory.create(tVariable_AST_1);
                                        match(Variable);
                                    }
                                    else
                                    {
                                        throw new global::antlr.NoViableAltException(LT(1), getFilename());
                                    }
                                }
                            }
                            else
                            {
                                throw new global::antlr.NoViableAltException(LT(1), getFilename());
                            }
                        }
                    }
                    else if ((tokenSet_116_.member(LA(1))))
                    {
                    }
                    else
                    {
                        throw new global::antlr.NoViableAltException(LT(1), getFilename());
                    }
                }
                {
                    // OPTION is optional. Without it the next token must be in tokenSet_43_.
                    if ((LA(1) == OPTION))
                    {
                        optionPart();
                        if (0 == inputState.guessing)
                        {
                            optionPart_AST = returnAST;
                        }
                    }
                    else if ((tokenSet_43_.member(LA(1))))
                    {
                    }
                    else
                    {
                        throw new global::antlr.NoViableAltException(LT(1), getFilename());
                    }
                }
                if (0 == inputState.guessing)
                {
                    // As in insertStatement, currentAST.root is null here and is replaced by the
                    // explicit tree below.
                    deleteStatement_AST = (global::antlr.collections.AST) currentAST.root;
                    global::antlr.collections.AST topPartOptions = null;
                    // The Options node exists only when a TOP subquery was captured. It holds the
                    // PERCENT node if PERCENT was present, and no child otherwise. Example: DELETE
                    // TOP (3) t gives an Options node with no child; DELETE t gives no Options
                    // node at all.
                    if (null != deleteTop_subquery)
                    {
                        topPartOptions = astFactory.make(
                            new global::antlr.collections.AST[] {astFactory.create(6, "Options"), tPERCENT_AST});
                    }

                    global::antlr.collections.AST wherePart = null;
                    // Chooses the WHERE shape. With a search condition it is WherePart (from
                    // WHERE) over that condition. In every other case, including a statement with
                    // no WHERE at all, the DeleteCurrentOf form is built from the WHERE, CURRENT
                    // and OF tokens plus whichever cursor pieces were captured. When WHERE was
                    // absent, all of those pieces are null.
                    if (null != deleteWhere_search)
                    {
                        wherePart = astFactory.make(
                            new global::antlr.collections.AST[]
                                {NodeByCombiningTokens(WherePart, tWHERE_AST), deleteWhere_search});
                    }
                    else
                    {
                        wherePart = astFactory.make(new global::antlr.collections.AST[]
                                                        {
                                                            NodeByCombiningTokens(DeleteCurrentOf, new AST[] {tWHERE_AST, tCURRENT_AST, tOF_AST}),
                                                            deleteCurrent_global, deleteCurrent_cursor, deleteCurrent_variable
                                                        });
                    }

                    // FROM, OUTPUT and OPTION get empty FromPart, OutputClause and OptionPart
                    // nodes when absent. Those three therefore always occupy their child positions
                    // in DeleteStatement, and code reading the children by position sees the same
                    // layout either way.
                    if (null == posDeleteFrom_AST)
                    {
                        posDeleteFrom_AST = astFactory.make(new global::antlr.collections.AST[] {astFactory.create(FromPart)});
                    }

                    // The TOP part is always built. Without TOP, its token and subquery are null.
                    global::antlr.collections.AST topPart = astFactory.make(
                        new global::antlr.collections.AST[]
                            {NodeByCombiningTokens(TopPart, tTOP_AST), deleteTop_subquery, topPartOptions});
                    // On this success path, a non-null tLPAREN_AST means TOP ( subquery ) was
                    // fully matched, so deleteTop_subquery and tRPAREN_AST are set too. Stretching
                    // the subquery's extents after topPart is made still reaches the tree, because
                    // make links the node objects themselves.
                    if (null != tLPAREN_AST)
                    {
                        ((ZalriLio.DalbeBex.ASTParser.Syntax.Element) deleteTop_subquery).TreeStart = ((ZalriLio.DalbeBex.ASTParser.Syntax.Element) tLPAREN_AST).TreeStart;
                        ((ZalriLio.DalbeBex.ASTParser.Syntax.Element) deleteTop_subquery).TreeEnd = ((ZalriLio.DalbeBex.ASTParser.Syntax.Element) tRPAREN_AST).TreeEnd;
                    }
                    if (null == posDeleteTable_AST)
                    {
                        posDeleteTable_AST = astFactory.make(new global::antlr.collections.AST[] {astFactory.create(OutputClause)});
                    }

                    if (null == optionPart_AST)
                    {
                        optionPart_AST = astFactory.make(new global::antlr.collections.AST[] {astFactory.create(OptionPart)});
                    }

                    // withTableHints can return a node followed by siblings. That sibling list is
                    // detached and passed to NodeByCombiningTokens for the TableHints root, and
                    // the first node becomes its child. Without setNextSibling(null), make would
                    // chain the detached siblings under TableHints as extra children.
                    global::antlr.collections.AST postMatchHints = null;
                    if (null != tHints)
                    {
                        postMatchHints = tHints.getNextSibling();
                        tHints.setNextSibling(null);
                        tHints = astFactory.make(new global::antlr.collections.AST[] {NodeByCombiningTokens(TableHints, postMatchHints), tHints});
                    }

                    // Final shape: DeleteStatement (from DELETE) with these children: TopPart;
                    // DeleteTable (from the optional FROM token), holding the target and hints;
                    // OutputClause; FromPart; the WHERE part; and OptionPart.
                    deleteStatement_AST = astFactory.make(
                        new global::antlr.collections.AST[]
                            {
                                NodeByCombiningTokens(DeleteStatement, tDELETE_AST), topPart,
                                astFactory.make(
                                    new global::antlr.collections.AST[]
                                        {NodeByCombiningTokens(DeleteTable, tFROM_AST), deleteTable_object, tVariable_AST, deleteFrom_rowset, tHints}),
                                posDeleteTable_AST, posDeleteFrom_AST, wherePart, optionPart_AST
                            });
                    currentAST.root = deleteStatement_AST;
                    currentAST.child = ((deleteStatement_AST != null) && (null != deleteStatement_AST.getFirstChild()))
                                           ? deleteStatement_AST.getFirstChild()
                                           : deleteStatement_AST;
                    ;
                    currentAST.advanceChildToEnd();
                }
            }
            catch (global::antlr.RecognitionException ex)
            {
                // During a guess the error is rethrown. Otherwise the success-path assembly is
                // repeated with the pieces captured before the error, so a partial DELETE keeps
                // the same child layout, and the result goes to PartialAST.
                if (0 == inputState.guessing)
                {
                    global::antlr.collections.AST topPartOptions = null;
                    if (null != deleteTop_subquery)
                    {
                        topPartOptions = astFactory.make(
                            new global::antlr.collections.AST[] {astFactory.create(6, "Options"), tPERCENT_AST});
                    }

                    global::antlr.collections.AST wherePart = null;
                    if (null != deleteWhere_search)
                    {
                        wherePart = astFactory.make(
                            new global::antlr.collections.AST[]
                                {NodeByCombiningTokens(WherePart, tWHERE_AST), deleteWhere_search});
                    }
                    else
                    {
                        wherePart = astFactory.make(new global::antlr.collections.AST[]
                                                        {
                                                            NodeByCombiningTokens(DeleteCurrentOf, new AST[] {tWHERE_AST, tCURRENT_AST, tOF_AST}),
                                                            deleteCurrent_global, deleteCurrent_cursor, deleteCurrent_variable
                                                        });
                    }

                    if (null == posDeleteFrom_AST)
                    {
                        posDeleteFrom_AST = astFactory.make(new global::antlr.collections.AST[] {astFactory.create(FromPart)});
                    }

                    global::antlr.collections.AST topPart = astFactory.make(
                        new global::antlr.collections.AST[]
                            {NodeByCombiningTokens(TopPart, tTOP_AST), deleteTop_subquery, topPartOptions});
                    if (null == posDeleteTable_AST)
                    {
                        posDeleteTable_AST = astFactory.make(new global::antlr.collections.AST[] {astFactory.create(OutputClause)});
                    }

                    if (null == optionPart_AST)
                    {
                        optionPart_AST = astFactory.make(new global::antlr.collections.AST[] {astFactory.create(OptionPart)});
                    }

                    global::antlr.collections.AST postMatchHints = null;
                    if (null != tHints)
                    {
                        postMatchHints = tHints.getNextSibling();
                        tHints.setNextSibling(null);
                        tHints = astFactory.make(new global::antlr.collections.AST[] {NodeByCombiningTokens(TableHints, postMatchHints), tHints});
                    }

                    global::antlr.collections.AST deleteStatement_AST_1 =
                        astFactory.make(
                            new global::antlr.collections.AST[]
                                {
                                    NodeByCombiningTokens(DeleteStatement, tDELETE_AST), topPart,
                                    astFactory.make(
                                        new global::antlr.collections.AST[]
                                            {NodeByCombiningTokens(DeleteTable, tFROM_AST), deleteTable_object, tVariable_AST, deleteFrom_rowset, tHints}),
                                    posDeleteTable_AST, posDeleteFrom_AST, wherePart, optionPart_AST
                                });
                    // Returns early, so the final returnAST assignment is not reached.
                    PartialAST(ex, null, deleteStatement_AST_1);
                    return;
                }
                else
                {
                    throw;
                }
            }
            returnAST = deleteStatement_AST;
        }

        /// <summary>
        /// Recognizes UPDATE followed either by an ordinary update or by STATISTICS. The ordinary
        /// update is handled by updateTable and is chosen when the next token is in tokenSet_117_;
        /// STATISTICS is handled by updateStatistics. The result is wrapped in an UpdateStatement
        /// or an UpdateStatisticsStatement root.
        /// </summary>
        public void updateStatement()
        {
            returnAST = null;
            global::antlr.ASTPair currentAST = new global::antlr.ASTPair();
            global::antlr.collections.AST updateStatement_AST = null;
            global::antlr.IToken tUPDATE = null;
            global::antlr.collections.AST tUPDATE_AST = null;
            global::antlr.collections.AST tUPDATETABLE_AST = null;
            global::antlr.collections.AST updateStatistics_AST = null;
            try
            {
                tUPDATE = LT(1);
                tUPDATE_AST = astFactory.create(tUPDATE);
                match(UPDATE);
                {
                    if ((tokenSet_117_.member(LA(1))))
                    {
                        updateTable();
                        if (0 == inputState.guessing)
                        {
                            tUPDATETABLE_AST = returnAST;
                        }
                        if (0 == inputState.guessing)
                        {
                            updateStatement_AST = (global::antlr.collections.AST) currentAST.root;
                            // Shape: UpdateStatement (from UPDATE) with updateTable's tree, plus
                            // any siblings it carries, as children.
                            updateStatement_AST = astFactory.make(
                                new global::antlr.collections.AST[]
                                    {NodeByCombiningTokens(UpdateStatement, tUPDATE_AST), tUPDATETABLE_AST});
                            currentAST.root = updateStatement_AST;
                            currentAST.child = ((updateStatement_AST != null) && (null != updateStatement_AST.getFirstChild()))
                                                   ? updateStatement_AST.getFirstChild()
                                                   : updateStatement_AST;
                            ;
                            currentAST.advanceChildToEnd();
                        }
                    }
                    else if ((LA(1) == STATISTICS))
                    {
                        updateStatistics();
                        if (0 == inputState.guessing)
                        {
                            updateStatistics_AST = returnAST;
                        }
                        if (0 == inputState.guessing)
                        {
                            updateStatement_AST = (global::antlr.collections.AST) currentAST.root;
                            // With m_ObjectsOnly set, the rule returns before restructuring and
                            // before the final assignment. The caller's returnAST therefore still
                            // holds the tree updateStatistics left, not an
                            // UpdateStatisticsStatement.
                            if (m_ObjectsOnly)
                            {
                                return;
                            }

                            // The statistics target is the first child of updateStatistics' tree.
                            // It is passed only to NodeByCombiningTokens for the new root and is
                            // not added as a child. The options are whatever follows that tree as
                            // a sibling. Example: a returned node S with first child T and next
                            // sibling O gives UpdateStatisticsStatement (from UPDATE and T) with
                            // O, and O's own siblings, as children.
                            AST
                                targetUpdateStatistics_AST = updateStatistics_AST.getFirstChild();
                            AST
                                updateStatisticsOptions_AST = updateStatistics_AST.getNextSibling();
                            updateStatement_AST = astFactory.make(
                                new global::antlr.collections.AST[]
                                    {
                                        NodeByCombiningTokens(UpdateStatisticsStatement, tUPDATE_AST, targetUpdateStatistics_AST),
                                        updateStatisticsOptions_AST
                                    });
                            currentAST.root = updateStatement_AST;
                            currentAST.child = ((updateStatement_AST != null) && (null != updateStatement_AST.getFirstChild()))
                                                   ? updateStatement_AST.getFirstChild()
                                                   : updateStatement_AST;
                            ;
                            currentAST.advanceChildToEnd();
                        }
                    }
                    else
                    {
                        throw new global::antlr.NoViableAltException(LT(1), getFilename());
                    }
                }
            }
            catch (global::antlr.RecognitionException ex)
            {
                // Outside a guess, the captured pieces go to PartialAST loose, without first being
                // assembled into a tree. At most one of tUPDATETABLE_AST and updateStatistics_AST
                // is non-null, since the two branches exclude each other.
                if (0 == inputState.guessing)
                {
                    PartialAST(ex, null, tUPDATE_AST, tUPDATETABLE_AST, updateStatistics_AST);
                    return;
                }
                else
                {
                    throw;
                }
            }
            returnAST = updateStatement_AST;
        }

        /// <summary>
        /// Recognizes UPDATETEXT followed by updateTextColumn. The column tree is used twice: it is
        /// passed with the UPDATETEXT node to NodeByCombiningTokens for the UpdateTextStatement
        /// root, and it is attached as the root's first child, together with any siblings it
        /// carries.
        /// </summary>
        public void updateTextStatement()
        {
            returnAST = null;
            global::antlr.ASTPair currentAST = new global::antlr.ASTPair();
            global::antlr.collections.AST updateTextStatement_AST = null;
            global::antlr.IToken tUPDATETEXT = null;
            global::antlr.collections.AST tUPDATETEXT_AST = null;
            global::antlr.collections.AST updateTextColumn_AST = null;
            try
            {
                tUPDATETEXT = LT(1);
                tUPDATETEXT_AST = astFactory.create(tUPDATETEXT);
                match(UPDATETEXT);
                updateTextColumn();
                if (0 == inputState.guessing)
                {
                    updateTextColumn_AST = returnAST;
                }
                if (0 == inputState.guessing)
                {
                    updateTextStatement_AST = (global::antlr.collections.AST) currentAST.root;
                    updateTextStatement_AST = astFactory.make(
                        new global::antlr.collections.AST[]
                            {NodeByCombiningTokens(UpdateTextStatement, tUPDATETEXT_AST, updateTextColumn_AST), updateTextColumn_AST});
                    currentAST.root = updateTextStatement_AST;
                    currentAST.child = ((updateTextStatement_AST != null) && (null != updateTextStatement_AST.getFirstChild()))
                                           ? updateTextStatement_AST.getFirstChild()
                                           : updateTextStatement_AST;
                    ;
                    currentAST.advanceChildToEnd();
                }
            }
            catch (global::antlr.RecognitionException ex)
            {
                if (0 == inputState.guessing)
                {
                    // Outside a guess, the UPDATETEXT node and whatever column tree was captured
                    // go to PartialAST, and the rule returns without throwing.
                    PartialAST(ex, null, tUPDATETEXT_AST, updateTextColumn_AST);
                    return;
                }
                else
                {
                    throw;
                }
            }
            returnAST = updateTextStatement_AST;
        }

        /// <summary>
        /// Recognizes MERGE [TOP ...] followed by tables, WHEN clauses, output/option parts and an
        /// optional semicolon. This rule has no catch, so a RecognitionException reaches the caller
        /// both during a guess and in normal parsing.
        /// </summary>
        public void mergeStatement()
        {
            returnAST = null;
            global::antlr.ASTPair currentAST = new global::antlr.ASTPair();
            global::antlr.collections.AST mergeStatement_AST = null;
            global::antlr.IToken tMERGE = null;
            global::antlr.collections.AST tMERGE_AST = null;
            global::antlr.collections.AST mergeTop_AST = null;
            global::antlr.collections.AST mergeTables_AST = null;
            global::antlr.collections.AST mergeWhen_AST = null;
            global::antlr.collections.AST mergeOutputOption_AST = null;
            global::antlr.IToken tSEMICOLON = null;
            global::antlr.collections.AST tSEMICOLON_AST = null;
            tMERGE = LT(1);
            tMERGE_AST = astFactory.create(tMERGE);
            match(MERGE);
            // mergeTop is entered only on TOP. Otherwise the next token must be in tokenSet_118_.
            if ((LA(1) == TOP))
            {
                mergeTop();
                if (0 == inputState.guessing)
                {
                    mergeTop_AST = returnAST;
                }
            }
            else if ((tokenSet_118_.member(LA(1))))
            {
            }
            else
            {
                throw new global::antlr.NoViableAltException(LT(1), getFilename());
            }

            // The three required parts run in fixed order. returnAST is captured after each call
            // because the following call overwrites it.
            mergeTables();
            if (0 == inputState.guessing)
            {
                mergeTables_AST = returnAST;
            }
            mergeWhen();
            if (0 == inputState.guessing)
            {
                mergeWhen_AST = returnAST;
            }
            mergeOutputOption();
            if (0 == inputState.guessing)
            {
                mergeOutputOption_AST = returnAST;
            }
            {
                // A trailing semicolon joins the MERGE tree only when the token after it is in
                // tokenSet_43_. Otherwise it is left unconsumed, and the current and next tokens
                // must fit tokenSet_43_ and tokenSet_47_.
                if ((LA(1) == SEMICOLON) && (tokenSet_43_.member(LA(2))))
                {
                    tSEMICOLON = LT(1);
                    tSEMICOLON_AST = astFactory.create(tSEMICOLON);
                    match(SEMICOLON);
                }
                else if ((tokenSet_43_.member(LA(1))) && (tokenSet_47_.member(LA(2))))
                {
                }
                else
                {
                    throw new global::antlr.NoViableAltException(LT(1), getFilename());
                }
            }
            if (0 == inputState.guessing)
            {
                mergeStatement_AST = (global::antlr.collections.AST) currentAST.root;
                // Without TOP, a bare TopPart node stands in, so the MERGE node always has a child
                // in the TOP position ahead of the tables.
                global::antlr.collections.AST topPart = (null != mergeTop_AST)
                                                            ? mergeTop_AST
                                                            : astFactory.create(TopPart, "TopPart");
                // The tree has two levels. The top is a MergeStatement node made from no token,
                // whose children are the MERGE token node and the optional semicolon node. The
                // MERGE node holds the TOP part, tables, WHEN clauses and output/option tree.
                // Example: MERGE t USING s ON ... ; gives MergeStatement(MERGE(TopPart, tables,
                // when, output), ;).
                mergeStatement_AST = astFactory.make(
                    new global::antlr.collections.AST[]
                        {
                            astFactory.create(MergeStatement, "MergeStatement"),
                            astFactory.make(
                                new global::antlr.collections.AST[]
                                    {tMERGE_AST, topPart, mergeTables_AST, mergeWhen_AST, mergeOutputOption_AST}), tSEMICOLON_AST
                        });
                currentAST.root = mergeStatement_AST;
                currentAST.child = ((mergeStatement_AST != null) && (null != mergeStatement_AST.getFirstChild()))
                                       ? mergeStatement_AST.getFirstChild()
                                       : mergeStatement_AST;
                ;
                currentAST.advanceChildToEnd();
            }
            returnAST = mergeStatement_AST;
        }

        /// <summary>
        /// Recognizes BULK INSERT object FROM source [WITH (option, ...)] without building a rooted
        /// tree. addASTChild on an empty currentAST makes the first node, BULK, the root, and
        /// appends each later node as the next sibling of the last. returnAST is therefore a flat
        /// list in source order, punctuation included.
        /// </summary>
        public void bulkInsertStatement()
        {
            returnAST = null;
            global::antlr.ASTPair currentAST = new global::antlr.ASTPair();
            global::antlr.collections.AST bulkInsertStatement_AST = null;
            global::antlr.collections.AST tBULK_AST = null;
            // The node is made from LT(1) and appended before match checks its type. Token nodes
            // are appended even during a guess, while sub-rule results are appended only when
            // guessing is zero.
            tBULK_AST = astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tBULK_AST);
            match(BULK);
            global::antlr.collections.AST tINSERT_AST = null;
            tINSERT_AST = astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tINSERT_AST);
            match(INSERT);
            objectName();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            global::antlr.collections.AST tFROM_AST = null;
            tFROM_AST = astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tFROM_AST);
            match(FROM);
            {
                // The data source is either a string literal or an identifier. Any other token
                // ends the rule with NoViableAltException.
                if ((LA(1) == ASCIIStringLiteral || LA(1) == UnicodeStringLiteral))
                {
                    stringLiteral();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                }
                else if ((tokenSet_2_.member(LA(1))))
                {
                    identifier();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                }
                else
                {
                    throw new global::antlr.NoViableAltException(LT(1), getFilename());
                }
            }
            {
                // WITH is taken only when followed by an opening parenthesis. The options form a
                // comma-separated list with at least one entry: the first bulkInsertOption is
                // required, and the loop repeats while a COMMA is next. Example: WITH (a, b)
                // appends WITH, the parenthesis, a's tree, the comma, b's tree and the closing
                // parenthesis, in that order.
                if ((LA(1) == WITH) && (LA(2) == LPAREN))
                {
                    global::antlr.collections.AST tWITH_AST = null;
                    tWITH_AST = astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tWITH_AST);
                    match(WITH);
                    global::antlr.collections.AST tLPAREN_AST = null;
                    tLPAREN_AST = astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tLPAREN_AST);
                    match(LPAREN);
                    bulkInsertOption();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                    {
                        for (; ;)
                        {
                            if ((LA(1) == COMMA))
                            {
                                global::antlr.collections.AST tCOMMA_AST = null;
                                tCOMMA_AST = astFactory.create(LT(1));
                                astFactory.addASTChild(ref currentAST, tCOMMA_AST);
                                match(COMMA);
                                bulkInsertOption();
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
                    global::antlr.collections.AST tRPAREN_AST = null;
                    tRPAREN_AST = astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tRPAREN_AST);
                    match(RPAREN);
                }
                else if ((tokenSet_10_.member(LA(1))) && (tokenSet_12_.member(LA(2))))
                {
                }
                else
                {
                    throw new global::antlr.NoViableAltException(LT(1), getFilename());
                }
            }
            // currentAST.root is the BULK node, the head of the flat list, and is what the caller
            // receives.
            bulkInsertStatement_AST = (global::antlr.collections.AST) currentAST.root;
            returnAST = bulkInsertStatement_AST;
        }

        /// <summary>
        /// Recognizes IF condition statement [ELSE [:] statement]. It builds IfStatement with the
        /// condition, an IfSucceedsPart holding the first statement, and an IfElsePart, as
        /// children.
        /// </summary>
        public void ifStatement()
        {
            returnAST = null;
            global::antlr.ASTPair currentAST = new global::antlr.ASTPair();
            global::antlr.collections.AST ifStatement_AST = null;
            global::antlr.IToken tIF = null;
            global::antlr.collections.AST tIF_AST = null;
            global::antlr.collections.AST searchCondition_AST = null;
            global::antlr.collections.AST statement_AST = null;
            global::antlr.IToken tELSE = null;
            global::antlr.collections.AST tELSE_AST = null;
            global::antlr.collections.AST statement_AST_1 = null;
            tIF = LT(1);
            tIF_AST = astFactory.create(tIF);
            match(IF);
            searchCondition();
            if (0 == inputState.guessing)
            {
                searchCondition_AST = returnAST;
            }
            statement();
            if (0 == inputState.guessing)
            {
                statement_AST = returnAST;
            }
            {
                // ELSE is bound to this IF only when the token after it is in tokenSet_119_.
                // Otherwise the next two tokens must fit tokenSet_10_ and tokenSet_12_. The check
                // runs right after the nested statement, so in IF a IF b x ELSE y the inner IF
                // reaches ELSE first and takes it.
                if ((LA(1) == ELSE) && (tokenSet_119_.member(LA(2))))
                {
                    tELSE = LT(1);
                    tELSE_AST = astFactory.create(tELSE);
                    match(ELSE);
                    {
                        // An optional colon after ELSE is matched and dropped; no node is kept for
                        // it.
                        if ((LA(1) == COLON))
                        {
                            match(COLON);
                        }
                        else if ((tokenSet_1_.member(LA(1))))
                        {
                        }
                        else
                        {
                            throw new global::antlr.NoViableAltException(LT(1), getFilename());
                        }
                    }
                    statement();
                    if (0 == inputState.guessing)
                    {
                        statement_AST_1 = returnAST;
                    }
                }
                else if ((tokenSet_10_.member(LA(1))) && (tokenSet_12_.member(LA(2))))
                {
                }
                else
                {
                    throw new global::antlr.NoViableAltException(LT(1), getFilename());
                }
            }
            // A semicolon directly after the IF's last statement raises SemanticException, whose
            // message states the condition that must hold. SemanticException is a
            // RecognitionException, and with no catch here it reaches the caller or fails an
            // enclosing guess.
            if ((LA(1) == SEMICOLON))
            {
                throw new antlr.SemanticException("LA(1)!=SEMICOLON");
            }
            if (0 == inputState.guessing)
            {
                ifStatement_AST = (global::antlr.collections.AST) currentAST.root;
                // IfSucceedsPart is a created node with no token behind it. IfElsePart is built
                // from tELSE_AST even when no ELSE was read; in that case its token and statement
                // are both null.
                ifStatement_AST = astFactory.make(
                    new global::antlr.collections.AST[]
                        {
                            NodeByCombiningTokens(IfStatement, tIF_AST), searchCondition_AST,
                            astFactory.make(
                                new global::antlr.collections.AST[]
                                    {astFactory.create(IfSucceedsPart, "IfSucceedsPart"), statement_AST}),
                            astFactory.make(
                                new global::antlr.collections.AST[]
                                    {NodeByCombiningTokens(IfElsePart, tELSE_AST), statement_AST_1})
                        });
                currentAST.root = ifStatement_AST;
                currentAST.child = ((ifStatement_AST != null) && (null != ifStatement_AST.getFirstChild()))
                                       ? ifStatement_AST.getFirstChild()
                                       : ifStatement_AST;
                ;
                currentAST.advanceChildToEnd();
            }
            returnAST = ifStatement_AST;
        }

        /// <summary>
        /// Dispatches BEGIN to one of six sub-rules using one- or two-token lookahead. It returns a
        /// flat list: the BEGIN node, followed by the chosen sub-rule's tree as its sibling.
        /// </summary>
        public void beginStatement()
        {
            returnAST = null;
            global::antlr.ASTPair currentAST = new global::antlr.ASTPair();
            global::antlr.collections.AST beginStatement_AST = null;
            global::antlr.collections.AST tBEGIN_AST = null;
            tBEGIN_AST = astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tBEGIN_AST);
            match(BEGIN);
            {
                // The specific forms are tested in this order: TRAN, TRANSACTION or DISTRIBUTED;
                // ATOMIC then WITH; TRY then a token in tokenSet_120_; DIALOG then Variable, COLON
                // or CONVERSATION; CONVERSATION then COLON or TIMER. Example: BEGIN DIALOG
                // CONVERSATION ... goes to beginDialogStatement, while BEGIN CONVERSATION TIMER
                // ... goes to beginConversationTimerStatement.
                if ((LA(1) == TRAN || LA(1) == TRANSACTION || LA(1) == DISTRIBUTED))
                {
                    beginTransactionStatement();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                }
                else if ((LA(1) == ATOMIC) && (LA(2) == WITH))
                {
                    beginAtomicStatement();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                }
                else if ((LA(1) == TRY) && (tokenSet_120_.member(LA(2))))
                {
                    beginTryCatchBlock();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                }
                else if ((LA(1) == DIALOG) && (LA(2) == Variable || LA(2) == COLON || LA(2) == CONVERSATION))
                {
                    beginDialogStatement();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                }
                else if ((LA(1) == CONVERSATION) && (LA(2) == COLON || LA(2) == TIMER))
                {
                    beginConversationTimerStatement();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                }
                else if ((tokenSet_18_.member(LA(1))) && (tokenSet_12_.member(LA(2))))
                {
                    // The plain block is the last alternative. Input that passes an earlier
                    // two-token test goes there even if it would also fit tokenSet_18_ and
                    // tokenSet_12_.
                    beginStatementBlock();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                }
                else
                {
                    throw new global::antlr.NoViableAltException(LT(1), getFilename());
                }
            }
            // currentAST.root is the BEGIN node. The sub-rule's tree hangs off it as a sibling,
            // not a child.
            beginStatement_AST = (global::antlr.collections.AST) currentAST.root;
            returnAST = beginStatement_AST;
        }

        /// <summary>
        /// Recognizes WHILE condition statement and builds WhileStatement (from WHILE) with the
        /// condition and then the body as children.
        /// </summary>
        public void whileStatement()
        {
            returnAST = null;
            global::antlr.ASTPair currentAST = new global::antlr.ASTPair();
            global::antlr.collections.AST whileStatement_AST = null;
            global::antlr.IToken tWHILE = null;
            global::antlr.collections.AST tWHILE_AST = null;
            global::antlr.collections.AST searchCondition_AST = null;
            global::antlr.collections.AST statement_AST = null;
            tWHILE = LT(1);
            tWHILE_AST = astFactory.create(tWHILE);
            match(WHILE);
            searchCondition();
            if (0 == inputState.guessing)
            {
                searchCondition_AST = returnAST;
            }
            statement();
            if (0 == inputState.guessing)
            {
                statement_AST = returnAST;
            }
            // Same check as in ifStatement: a semicolon directly after the loop body fails the
            // rule with SemanticException, which propagates since there is no catch.
            if ((LA(1) == SEMICOLON))
            {
                throw new antlr.SemanticException("LA(1)!=SEMICOLON");
            }
            if (0 == inputState.guessing)
            {
                whileStatement_AST = (global::antlr.collections.AST) currentAST.root;
                whileStatement_AST = astFactory.make(new global::antlr.collections.AST[]
                                                         {NodeByCombiningTokens(WhileStatement, tWHILE_AST), searchCondition_AST, statement_AST});
                currentAST.root = whileStatement_AST;
                currentAST.child = ((whileStatement_AST != null) && (null != whileStatement_AST.getFirstChild()))
                                       ? whileStatement_AST.getFirstChild()
                                       : whileStatement_AST;
                ;
                currentAST.advanceChildToEnd();
            }
            returnAST = whileStatement_AST;
        }

        /// <summary>
        /// Recognizes GOTO label. Unlike the other flow rules, the root is the GOTO token node
        /// itself, not a combined node, with the label identifier as its child.
        /// </summary>
        public void gotoStatement()
        {
            returnAST = null;
            global::antlr.ASTPair currentAST = new global::antlr.ASTPair();
            global::antlr.collections.AST gotoStatement_AST = null;
            global::antlr.collections.AST tGoto_AST = null;
            global::antlr.collections.AST labelIdentifier_AST = null;
            // The GOTO node is made from LT(1) before match confirms the token type. No IToken
            // variable is kept for it.
            tGoto_AST = astFactory.create(LT(1));
            match(GOTO);
            identifier();
            if (0 == inputState.guessing)
            {
                labelIdentifier_AST = returnAST;
            }
            if (0 == inputState.guessing)
            {
                gotoStatement_AST = (global::antlr.collections.AST) currentAST.root;
                gotoStatement_AST = astFactory.make(new global::antlr.collections.AST[] {tGoto_AST, labelIdentifier_AST});
                currentAST.root = gotoStatement_AST;
                currentAST.child = ((gotoStatement_AST != null) && (null != gotoStatement_AST.getFirstChild()))
                                       ? gotoStatement_AST.getFirstChild()
                                       : gotoStatement_AST;
                ;
                currentAST.advanceChildToEnd();
            }
            returnAST = gotoStatement_AST;
        }

        /// <summary>
        /// Recognizes EXEC or EXECUTE followed by one of three forms, plus an optional WITH option.
        /// A dynamic string is chosen when LPAREN is next, an AS clause when AS is next, and a
        /// procedure call when the next token is in tokenSet_4_. The root's type is borrowed from
        /// the string or procedure tree. For the AS form, the root is the keyword itself.
        /// </summary>
        public void executeStatement()
        {
            returnAST = null;
            global::antlr.ASTPair currentAST = new global::antlr.ASTPair();
            global::antlr.collections.AST executeStatement_AST = null;
            global::antlr.IToken tEXEC = null;
            global::antlr.collections.AST tEXEC_AST = null;
            global::antlr.IToken tEXECUTE = null;
            global::antlr.collections.AST tEXECUTE_AST = null;
            global::antlr.collections.AST executeString_AST = null;
            global::antlr.collections.AST execAsStatement_AST = null;
            global::antlr.collections.AST execProc_AST = null;
            global::antlr.IToken tWITH = null;
            global::antlr.collections.AST tWITH_AST = null;
            global::antlr.collections.AST executeWith_AST = null;
            {
                // Exactly one of tEXEC_AST and tEXECUTE_AST ends up set. Both are passed to
                // NodeByCombiningTokens below, and the AS branch picks whichever is non-null.
                switch (LA(1))
                {
                    case EXEC:
                    {
                        tEXEC = LT(1);
                        tEXEC_AST = astFactory.create(tEXEC);
                        match(EXEC);
                        break;
                    }
                    case EXECUTE:
                    {
                        tEXECUTE = LT(1);
                        tEXECUTE_AST = astFactory.create(tEXECUTE);
                        match(EXECUTE);
                        break;
                    }
                    default:
                    {
                        throw new global::antlr.NoViableAltException(LT(1), getFilename());
                    }
                }
            }
            {
                switch (LA(1))
                {
                    case LPAREN:
                    {
                        execString();
                        if (0 == inputState.guessing)
                        {
                            executeString_AST = returnAST;
                        }
                        break;
                    }
                    case AS:
                    {
                        execAs();
                        if (0 == inputState.guessing)
                        {
                            execAsStatement_AST = returnAST;
                        }
                        break;
                    }
                    default:
                    {
                        if ((tokenSet_4_.member(LA(1))))
                        {
                            execProc();
                            if (0 == inputState.guessing)
                            {
                                execProc_AST = returnAST;
                            }
                        }
                        else
                        {
                            throw new global::antlr.NoViableAltException(LT(1), getFilename());
                        }
                        break;
                    }
                }
            }
            {
                // WITH belongs to this statement only when RECOMPILE or RESULT follows it.
                // Otherwise the next two tokens must fit tokenSet_43_ and tokenSet_47_.
                if ((LA(1) == WITH) && ((LA(2) == RECOMPILE || LA(2) == RESULT)))
                {
                    tWITH = LT(1);
                    tWITH_AST = astFactory.create(tWITH);
                    match(WITH);
                    executeOption();
                    if (0 == inputState.guessing)
                    {
                        executeWith_AST = returnAST;
                    }
                }
                else if ((tokenSet_43_.member(LA(1))) && (tokenSet_47_.member(LA(2))))
                {
                }
                else
                {
                    throw new global::antlr.NoViableAltException(LT(1), getFilename());
                }
            }
            if (0 == inputState.guessing)
            {
                executeStatement_AST = (global::antlr.collections.AST) currentAST.root;
                // With m_ObjectsOnly set, the rule returns before building any tree. returnAST
                // then still holds the tree of the last sub-rule called: executeOption's if WITH
                // was parsed, otherwise the string, AS or procedure tree.
                if (m_ObjectsOnly)
                {
                    return;
                }

                // The switch above ran exactly one of execString, execAs and execProc, so at most
                // one of execProc_AST and executeString_AST is set. Whichever was set becomes the
                // parameters.
                AST executeStatementParameters_AST = null;
                if (execProc_AST != null)
                {
                    executeStatementParameters_AST = execProc_AST;
                }

                if (executeString_AST != null)
                {
                    executeStatementParameters_AST = executeString_AST;
                }

                AST executeStatementOptions_AST = null;
                // Options become a WITH node with executeOption's tree as its child. They stay
                // null when WITH is absent, so make drops them.
                if (tWITH_AST != null)
                {
                    executeStatementOptions_AST = astFactory.make(new global::antlr.collections.AST[] {tWITH_AST, executeWith_AST});
                }

                if (execAsStatement_AST == null)
                {
                    // For the string and procedure forms, the sub-rule's root node is not kept.
                    // Only its Type is reused for the new root, which is made with the EXEC or
                    // EXECUTE token, and its first child, with that child's siblings, is promoted.
                    // Example: execProc returning P(a, b) yields a root of P's type with children
                    // a, b and then the WITH node.
                    executeStatement_AST = astFactory.make(new global::antlr.collections.AST[]
                                                               {
                                                                   NodeByCombiningTokens(executeStatementParameters_AST.Type, tEXEC_AST, tEXECUTE_AST),
                                                                   executeStatementParameters_AST.getFirstChild(), executeStatementOptions_AST
                                                               });
                }
                else
                {
                    // For the AS form, the root is whichever keyword node the first switch set,
                    // with the AS tree and the options as children.
                    global::antlr.collections.AST execCommandToken_AST = (null != tEXEC_AST) ? tEXEC_AST : tEXECUTE_AST;
                    executeStatement_AST = astFactory.make(
                        new global::antlr.collections.AST[] {execCommandToken_AST, execAsStatement_AST, executeStatementOptions_AST});
                }

                currentAST.root = executeStatement_AST;
                currentAST.child = ((executeStatement_AST != null) && (null != executeStatement_AST.getFirstChild()))
                                       ? executeStatement_AST.getFirstChild()
                                       : executeStatement_AST;
                ;
                currentAST.advanceChildToEnd();
            }
            returnAST = executeStatement_AST;
        }
    }
}
