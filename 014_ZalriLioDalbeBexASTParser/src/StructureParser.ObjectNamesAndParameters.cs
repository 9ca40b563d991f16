/*
 * Recursive-descent rules of an ANTLR LLkParser for T-SQL text cover several constructs: the
 * statement dispatcher, END CONVERSATION, entries of a table definition, CREATE DEFAULT and CREATE
 * RULE bodies, multi-part object names, procedure parameters, literals, labels, identifiers and
 * DML dispatch. Each rule decides by lookahead and calls sub-rules. It picks up each sub-rule's
 * tree from the shared returnAST field immediately after the call, then builds its own tree and
 * leaves it in returnAST for its caller. All tree building waits for inputState.guessing to be
 * zero, so the same rules also serve as trial parses inside syntactic predicates, bracketed by
 * mark and rewind, without creating nodes. statementWithoutEnds is the only rule here that catches
 * parse errors, and objectName also feeds name parts to ObjName and m_ObjectReceiver when
 * m_ObjectsOnly is set.
 */
namespace ZalriLio.DalbeBex.ASTParser;

using System;
using antlr;
using antlr.collections;

using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.DalbeBex.ASTParser.Factory;
using ZalriLio.DalbeBex.ASTParser.Errors;

internal partial class StructureParser : antlr.LLkParser, IStructureParser
{
    /// <summary>
    /// Parses one statement of any supported kind plus its trailing semicolons and leaves a
    /// Statement node in returnAST. On a parse error outside guessing it recovers and returns an
    /// ErrorStatement node instead of throwing, so the caller can carry on with the next statement.
    /// </summary>
    public void statementWithoutEnds()
    {
        // Every rule clears the shared returnAST on entry and sets it on exit; a caller must read
        // it straight after the call, because the next rule invoked overwrites it.
        returnAST = null;
        // currentAST tracks the root being built and its last child; addASTChild appends after
        // that child.
        ASTPair currentAST = new ASTPair();
        AST statementWithoutEnds_AST = null;
        // The first token's start offset is read before anything is consumed, so both the normal
        // Statement node and an ErrorStatement built after recovery are given the same starting
        // position.
        int leftmostLexerOffset = ((SqlToken)LT(1)).Start;



        try      // for error handling
        {
            // Keywords with a single meaning are dispatched directly; every other start token goes
            // to the default branch, which also inspects the second token.
            switch (LA(1))
            {
                // WITH is grouped with the DML keywords, so a statement beginning with WITH is
                // always handed to dmlStatement, which sends it on to selectStatement.
                case SELECT:
                case UPDATE:
                case TEXTSIZE:
                case WITH:
                case DELETE:
                case INSERT:
                case MERGE:
                case BULK:
                    {
                        dmlStatement();
                        // Sub-results are attached only when not guessing; during a trial parse no
                        // tree is built and returnAST is ignored.
                        if (0 == inputState.guessing)
                        {
                            astFactory.addASTChild(ref currentAST, returnAST);
                        }
                        break;
                    }
                case IF:
                case WHILE:
                case BEGIN:
                case CONTINUE:
                case BREAK:
                case GOTO:
                    {
                        coflStatement();
                        if (0 == inputState.guessing)
                        {
                            astFactory.addASTChild(ref currentAST, returnAST);
                        }
                        break;
                    }
                case CREATE:
                    {
                        createStatement();
                        if (0 == inputState.guessing)
                        {
                            astFactory.addASTChild(ref currentAST, returnAST);
                        }
                        break;
                    }
                case ALTER:
                    {
                        alterStatement();
                        if (0 == inputState.guessing)
                        {
                            astFactory.addASTChild(ref currentAST, returnAST);
                        }
                        break;
                    }
                default:
                    // The branches below are tested in this order and the first whose lookahead
                    // test passes wins, so a name followed by a colon is taken as a label before
                    // otherStatement can claim it.
                    if ((tokenSet_2_.member(LA(1))) && (LA(2) == COLON) && (LA(2) == COLON))
                    {
                        label();
                        if (0 == inputState.guessing)
                        {
                            astFactory.addASTChild(ref currentAST, returnAST);
                        }
                    }
                    else if ((tokenSet_6_.member(LA(1))) && (tokenSet_24_.member(LA(2))))
                    {
                        otherStatement();
                        if (0 == inputState.guessing)
                        {
                            astFactory.addASTChild(ref currentAST, returnAST);
                        }
                    }
                    else if ((LA(1) == THROW) && (tokenSet_25_.member(LA(2))))
                    {
                        throwStatement();
                        if (0 == inputState.guessing)
                        {
                            astFactory.addASTChild(ref currentAST, returnAST);
                        }
                    }
                    else if (((LA(1) == ENABLE || LA(1) == DISABLE)) && (LA(2) == TRIGGER))
                    {
                        enableDisableStatement();
                        if (0 == inputState.guessing)
                        {
                            astFactory.addASTChild(ref currentAST, returnAST);
                        }
                    }
                    else if ((LA(1) == SEND) && (LA(2) == ON))
                    {
                        sendStatement();
                        if (0 == inputState.guessing)
                        {
                            astFactory.addASTChild(ref currentAST, returnAST);
                        }
                    }
                    else if ((LA(1) == RECEIVE) && (tokenSet_3_.member(LA(2))))
                    {
                        receiveStatement();
                        if (0 == inputState.guessing)
                        {
                            astFactory.addASTChild(ref currentAST, returnAST);
                        }
                    }
                    else if ((LA(1) == GET) && (LA(2) == CONVERSATION))
                    {
                        getConversationGroupStatement();
                        if (0 == inputState.guessing)
                        {
                            astFactory.addASTChild(ref currentAST, returnAST);
                        }
                    }
                    else
                    {
                        // This exception is a RecognitionException, so outside guessing the catch
                        // below turns it into an ErrorStatement rather than letting it escape.
                        throw new NoViableAltException(LT(1), getFilename());
                    }

                    break;
            }
            {   // ( ... )*
                // Zero or more semicolons are consumed and produce no nodes; for "SELECT 1;;;" all
                // three stay within this statement, and the next statement starts after them.
                for (; ; )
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
            }    // ( ... )*
            if (0 == inputState.guessing)
            {
                statementWithoutEnds_AST = currentAST.root;
                // Wraps the branch's tree under a new Statement root, e.g. a label gives
                // Statement(LabelStatement(...)); FixStatementStart receives the offset captured
                // on entry rather than the offset of whatever token the branch started on.
                statementWithoutEnds_AST = (AST)(FixStatementStart(astFactory.make((new ASTArray(2)).add(astFactory.create(Statement, "Statement")).add(statementWithoutEnds_AST)), leftmostLexerOffset));
                currentAST.root = statementWithoutEnds_AST;
                // ASTPair bookkeeping: child is moved to the last child of the new root so that
                // any further addition would append after it.
                if (statementWithoutEnds_AST != null && statementWithoutEnds_AST.getFirstChild() != null)
                    currentAST.child = statementWithoutEnds_AST.getFirstChild();
                else
                    currentAST.child = statementWithoutEnds_AST;
                currentAST.advanceChildToEnd();
            }
            // Outside guessing this reads back the Statement root; during guessing it is whatever
            // currentAST holds, which no caller uses.
            statementWithoutEnds_AST = currentAST.root;
        }
        catch (PartialASTException pae)
        {
            // A PartialASTException carries the tree built before the failure; it is handled ahead
            // of the general RecognitionException so that this partial tree ends up inside the
            // ErrorStatement.
            if (0 == inputState.guessing)
            {
                // RecoverToNextStatement is given the exception before the error node is built.
                // The ErrorStatement root then gets the partial tree and m_ErrorSkipped as its
                // children, and FixStatementStart gets the entry offset.
                RecoverToNextStatement(pae);
                returnAST = FixStatementStart(astFactory.make((new ASTArray(3)).add(astFactory.create(ErrorStatement, "ErrorStatement")).add(pae.PartialAST).add(m_ErrorSkipped)), leftmostLexerOffset);
                return;
            }
            else
            {
                // While guessing, the failure is rethrown so the enclosing syntactic predicate
                // sees it and reports no match, instead of recovery consuming tokens during a
                // trial parse.
                throw;
            }
        }
        catch (RecognitionException ex)
        {
            if (0 == inputState.guessing)
            {
                RecoverToNextStatement(ex);
                // Only whatever returnAST was left holding by the last rule to complete is
                // available here, and that may be null. ANTLR's make skips null entries, so in
                // that case the ErrorStatement gets no child for it.
                returnAST = FixStatementStart(astFactory.make((new ASTArray(3)).add(astFactory.create(ErrorStatement, "ErrorStatement")).add(returnAST).add(m_ErrorSkipped)), leftmostLexerOffset);
                return;
            }
            else
            {
                throw;
            }
        }
        // Reached only on success; the error paths above return early with their own node.
        returnAST = statementWithoutEnds_AST;
    }

    /// <summary>
    /// Parses END CONVERSATION followed by an expression, with an optional WITH ERROR = code
    /// DESCRIPTION = text clause or WITH CLEANUP, and wraps the tokens and operands under a
    /// Statement node. It has no catch, so recognition errors propagate to whichever rule called
    /// it.
    /// </summary>
    public void endConversationStatement()
    {
        returnAST = null;
        ASTPair currentAST = new ASTPair();
        AST endConversationStatement_AST = null;
        AST tmp642_AST = null;
        tmp642_AST = astFactory.create(LT(1));
        // Keyword tokens are attached as children before match consumes them, so END and
        // CONVERSATION appear first in the tree, in source order.
        astFactory.addASTChild(ref currentAST, tmp642_AST);
        match(END);
        AST tmp643_AST = null;
        tmp643_AST = astFactory.create(LT(1));
        astFactory.addASTChild(ref currentAST, tmp643_AST);
        match(CONVERSATION);
        expression();
        if (0 == inputState.guessing)
        {
            astFactory.addASTChild(ref currentAST, returnAST);
        }
        {
            // WITH belongs to this statement only when followed by ERROR or CLEANUP. Otherwise the
            // clause is treated as absent and WITH is left for the following statement, which
            // statementWithoutEnds would route to dmlStatement.
            if ((LA(1) == WITH) && ((LA(2) == ERROR || LA(2) == CLEANUP)))
            {
                AST tmp644_AST = null;
                tmp644_AST = astFactory.create(LT(1));
                astFactory.addASTChild(ref currentAST, tmp644_AST);
                match(WITH);
                {
                    switch (LA(1))
                    {
                        case ERROR:
                            {
                                AST tmp645_AST = null;
                                tmp645_AST = astFactory.create(LT(1));
                                astFactory.addASTChild(ref currentAST, tmp645_AST);
                                match(ERROR);
                                // The equals sign is matched without a node, so WITH ERROR = 50001
                                // yields the children WITH, ERROR, 50001 directly after the
                                // expression.
                                match(EQUALS);
                                {
                                    switch (LA(1))
                                    {
                                        // The error code must be an integer literal or a variable;
                                        // any other token, including a signed or computed value,
                                        // raises NoViableAltException.
                                        case Integer:
                                            {
                                                AST tmp647_AST = null;
                                                tmp647_AST = astFactory.create(LT(1));
                                                astFactory.addASTChild(ref currentAST, tmp647_AST);
                                                match(Integer);
                                                break;
                                            }
                                        case Variable:
                                            {
                                                AST tmp648_AST = null;
                                                tmp648_AST = astFactory.create(LT(1));
                                                astFactory.addASTChild(ref currentAST, tmp648_AST);
                                                match(Variable);
                                                break;
                                            }
                                        default:
                                            throw new NoViableAltException(LT(1), getFilename());
                                    }
                                }
                                AST tmp649_AST = null;
                                tmp649_AST = astFactory.create(LT(1));
                                astFactory.addASTChild(ref currentAST, tmp649_AST);
                                // DESCRIPTION is mandatory once WITH ERROR is given. Its equals
                                // sign is likewise dropped, and its value must be a variable or a
                                // string literal.
                                match(DESCRIPTION);
                                match(EQUALS);
                                {
                                    switch (LA(1))
                                    {
                                        case Variable:
                                            {
                                                AST tmp651_AST = null;
                                                tmp651_AST = astFactory.create(LT(1));
                                                astFactory.addASTChild(ref currentAST, tmp651_AST);
                                                match(Variable);
                                                break;
                                            }
                                        case ASCIIStringLiteral:
                                        case UnicodeStringLiteral:
                                            {
                                                stringLiteral();
                                                if (0 == inputState.guessing)
                                                {
                                                    astFactory.addASTChild(ref currentAST, returnAST);
                                                }
                                                break;
                                            }
                                        default:
                                            throw new NoViableAltException(LT(1), getFilename());
                                    }
                                }
                                break;
                            }
                        case CLEANUP:
                            {
                                AST tmp652_AST = null;
                                tmp652_AST = astFactory.create(LT(1));
                                astFactory.addASTChild(ref currentAST, tmp652_AST);
                                match(CLEANUP);
                                break;
                            }
                        default:
                            throw new NoViableAltException(LT(1), getFilename());
                    }
                }
            }
            else if ((tokenSet_10_.member(LA(1))) && (tokenSet_12_.member(LA(2))))
            {
            }
            else
            {
                throw new NoViableAltException(LT(1), getFilename());
            }

        }
        if (0 == inputState.guessing)
        {
            endConversationStatement_AST = currentAST.root;
            // Unlike statementWithoutEnds, the Statement wrapper built here is not passed through
            // FixStatementStart.
            endConversationStatement_AST = (AST)astFactory.make((new ASTArray(2)).add(astFactory.create(Statement, "Statement")).add(endConversationStatement_AST));
            currentAST.root = endConversationStatement_AST;
            if (endConversationStatement_AST != null && endConversationStatement_AST.getFirstChild() != null)
                currentAST.child = endConversationStatement_AST.getFirstChild();
            else
                currentAST.child = endConversationStatement_AST;
            currentAST.advanceChildToEnd();
        }
        endConversationStatement_AST = currentAST.root;
        returnAST = endConversationStatement_AST;
    }

    /// <summary>
    /// Parses one entry inside the parentheses of a table definition: an edge constraint, a column
    /// definition, a table constraint or inline index, or a PERIOD FOR clause. The alternatives are
    /// tried in that order.
    /// </summary>
    public void tableProperty()
    {
        returnAST = null;
        ASTPair currentAST = new ASTPair();
        AST tableProperty_AST = null;
        AST id_AST = null;
        IToken t_AST = null;
        AST asToken_AST = null;
        AST e_AST = null;
        AST typeName_AST = null;
        AST constraints_AST = null;
        AST edgeConstraint_AST = null;

        // Syntactic predicate: a trial parse of an optional CONSTRAINT name followed by CONNECTION
        // and an opening parenthesis decides whether the entry is an edge constraint. A leading
        // CONSTRAINT alone cannot settle this within two tokens.
        bool synPredMatched472 = false;
        if (((LA(1) == CONSTRAINT || LA(1) == CONNECTION) && (tokenSet_26_.member(LA(2)))))
        {
            // mark and rewind bracket the trial parse so the input always returns to this token.
            // guessing is raised for its duration so that sub-rules build no trees and any error
            // is caught here rather than recovered.
            int _m472 = mark();
            synPredMatched472 = true;
            inputState.guessing++;
            try
            {
                {
                    switch (LA(1))
                    {
                        case CONSTRAINT:
                            {
                                match(CONSTRAINT);
                                // objectName still performs its m_ObjectsOnly buffer reset during
                                // this trial parse, but its ObjName calls and the report to
                                // m_ObjectReceiver are skipped because guessing is nonzero.
                                objectName();
                                break;
                            }
                        case CONNECTION:
                            {
                                break;
                            }
                        default:
                            {
                                throw new NoViableAltException(LT(1), getFilename());
                            }
                    }
                }
                match(CONNECTION);
                match(LPAREN);
            }
            catch (RecognitionException)
            {
                // Any recognition failure means the predicate did not match; the exception is
                // swallowed, and after the rewind the remaining alternatives are tested.
                synPredMatched472 = false;
            }
            rewind(_m472);
            inputState.guessing--;
        }
        if (synPredMatched472)
        {
            edgeConstraint();
            if (0 == inputState.guessing)
            {
                edgeConstraint_AST = returnAST;
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            if (0 == inputState.guessing)
            {
                tableProperty_AST = currentAST.root;
                // The edge constraint subtree becomes the only child of a new EdgeConstraint node.
                tableProperty_AST = (AST)astFactory.make((new ASTArray(2)).add(astFactory.create(EdgeConstraint, "EdgeConstraint")).add(edgeConstraint_AST));
                currentAST.root = tableProperty_AST;
                if (tableProperty_AST != null && tableProperty_AST.getFirstChild() != null)
                    currentAST.child = tableProperty_AST.getFirstChild();
                else
                    currentAST.child = tableProperty_AST;
                currentAST.advanceChildToEnd();
            }
            tableProperty_AST = currentAST.root;
        }
        else if ((tokenSet_2_.member(LA(1))) && (tokenSet_27_.member(LA(2))))
        {
            // Column definition: a name, then either AS with an expression or a data type, then
            // column arguments; exactly one of e_AST and typeName_AST is set.
            identifier();
            if (0 == inputState.guessing)
            {
                id_AST = returnAST;
            }
            {
                if ((LA(1) == AS))
                {
                    // For "total AS price * qty" the AS token is kept so the ColumnExpression node
                    // can be made from it. For "id int", asToken_AST and e_AST stay null and only
                    // typeName_AST is filled.
                    t_AST = LT(1);
                    asToken_AST = astFactory.create(t_AST);
                    match(AS);
                    expression();
                    if (0 == inputState.guessing)
                    {
                        e_AST = returnAST;
                    }
                }
                else if ((tokenSet_17_.member(LA(1))))
                {
                    dataType();
                    if (0 == inputState.guessing)
                    {
                        typeName_AST = returnAST;
                    }
                }
                else
                {
                    throw new NoViableAltException(LT(1), getFilename());
                }
            }
            columnDefinitionArguments();
            if (0 == inputState.guessing)
            {
                constraints_AST = returnAST;
            }
            if (0 == inputState.guessing)
            {
                tableProperty_AST = currentAST.root;
                // ColumnDefinition gets the name, a ColumnExpression node holding the expression,
                // the type, and a ColumnArguments node holding the arguments. ANTLR's make skips
                // null entries, so a missing part leaves no placeholder and later children shift;
                // children are better found by node type than by position.
                tableProperty_AST = (AST)astFactory.make((new ASTArray(5)).add(astFactory.create(ColumnDefinition, "ColumnDefinition")).add(id_AST).add(astFactory.make((new ASTArray(2)).add(NodeByCombiningTokens(ColumnExpression, asToken_AST)).add(e_AST))).add(typeName_AST).add(astFactory.make((new ASTArray(2)).add(astFactory.create(ColumnArguments, "ColumnArguments")).add(constraints_AST))));
                currentAST.root = tableProperty_AST;
                if (tableProperty_AST != null && tableProperty_AST.getFirstChild() != null)
                    currentAST.child = tableProperty_AST.getFirstChild();
                else
                    currentAST.child = tableProperty_AST;
                currentAST.advanceChildToEnd();
            }
            tableProperty_AST = currentAST.root;
        }
        else if ((tokenSet_28_.member(LA(1))) && (tokenSet_29_.member(LA(2))))
        {
            // Table constraints and inline indexes are returned as their sub-rule built them, with
            // no extra wrapper node.
            tableConstraintOrInlineIndex();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            tableProperty_AST = currentAST.root;
        }
        else if ((LA(1) == PERIOD) && (LA(2) == FOR))
        {
            // The PERIOD FOR form is likewise passed through without a wrapper.
            temporalTableColumnBounds();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            tableProperty_AST = currentAST.root;
        }
        else
        {
            // No alternative fits the next two tokens; there is no local recovery here, so the
            // error reaches the statement-level catch.
            throw new NoViableAltException(LT(1), getFilename());
        }

        returnAST = tableProperty_AST;
    }

    /// <summary>
    /// Parses a parenthesised, comma-separated list of table properties with an optional trailing
    /// comma. Returns a TablePropertyList node whose children are the properties in source order.
    /// </summary>
    public void bracketedTablePropertyList()
    {
        returnAST = null;
        ASTPair currentAST = new ASTPair();
        AST bracketedTablePropertyList_AST = null;
        AST start_AST = null;
        // The property trees are linked into one sibling chain by hand instead of through
        // currentAST; first_AST is the head of the chain and cur_AST its tail.
        AST first_AST = null;
        AST cur_AST = null;
        AST next_AST = null;
        AST rparen_AST = null;
        start_AST = astFactory.create(LT(1));
        match(LPAREN);
        tableProperty();
        if (0 == inputState.guessing)
        {
            first_AST = returnAST;
        }
        if (0 == inputState.guessing)
        {
            cur_AST = first_AST;
        }
        {   // ( ... )*
            for (; ; )
            {
                // A comma continues the list only if the token after it can start another
                // property. For "(a int, b int,)" the final comma fails that test, ends the loop,
                // and is taken by the optional match below, so a trailing comma before the closing
                // parenthesis is accepted.
                if ((LA(1) == COMMA) && (tokenSet_30_.member(LA(2))))
                {
                    match(COMMA);
                    tableProperty();
                    if (0 == inputState.guessing)
                    {
                        next_AST = returnAST;
                    }
                    if (0 == inputState.guessing)
                    {
                        // Appends the new property after the current tail. The null check keeps
                        // setNextSibling from being called when the previous property produced no
                        // tree.
                        if (cur_AST != null) { cur_AST.setNextSibling(next_AST); }
                        cur_AST = next_AST;
                    }
                }
                else
                {
                    break;
                }

            }
        }    // ( ... )*
        {
            if ((LA(1) == COMMA))
            {
                match(COMMA);
            }
            else if ((LA(1) == RPAREN))
            {
            }
            else
            {
                throw new NoViableAltException(LT(1), getFilename());
            }

        }
        // The closing parenthesis is kept so the TablePropertyList node can be made from both the
        // opening and closing parentheses; first_AST, with its siblings, becomes its child list.
        rparen_AST = astFactory.create(LT(1));
        match(RPAREN);
        if (0 == inputState.guessing)
        {
            bracketedTablePropertyList_AST = currentAST.root;
            bracketedTablePropertyList_AST = (AST)astFactory.make((new ASTArray(2)).add(NodeByCombiningTokens(TablePropertyList, start_AST, rparen_AST)).add(first_AST));
            currentAST.root = bracketedTablePropertyList_AST;
            if (bracketedTablePropertyList_AST != null && bracketedTablePropertyList_AST.getFirstChild() != null)
                currentAST.child = bracketedTablePropertyList_AST.getFirstChild();
            else
                currentAST.child = bracketedTablePropertyList_AST;
            currentAST.advanceChildToEnd();
        }
        returnAST = bracketedTablePropertyList_AST;
    }

    /// <summary>
    /// Parses DEFAULT name AS expression. make is given a null root, so it returns a sibling list
    /// rather than one tree. "DEFAULT dbo.zero AS 0" yields (BaseStatement CreateDefaultStatement),
    /// (DefaultName ObjectName), (DefaultExpression 0) as three siblings for the caller to attach.
    /// </summary>
    public void createDefaultStatement()
    {
        returnAST = null;
        ASTPair currentAST = new ASTPair();
        AST createDefaultStatement_AST = null;
        AST start_AST = null;
        AST objName_AST = null;
        AST asToken_AST = null;
        IToken t_AST = null;
        AST expr_AST = null;

        // The DEFAULT token is kept only to make the CreateDefaultStatement node; it is not added
        // as a child of its own.
        start_AST = astFactory.create(LT(1));
        match(DEFAULT);
        objectName();
        if (0 == inputState.guessing)
        {
            objName_AST = returnAST;
        }
        // The AS token is held so the DefaultExpression node can be made from it, rather than
        // appearing as a separate child.
        t_AST = LT(1);
        asToken_AST = astFactory.create(t_AST);
        match(AS);
        expression();
        if (0 == inputState.guessing)
        {
            expr_AST = returnAST;
        }
        if (0 == inputState.guessing)
        {
            createDefaultStatement_AST = currentAST.root;
            createDefaultStatement_AST =
                                (AST)astFactory.make((new ASTArray(4)).add(null).add(astFactory.make((new ASTArray(2)).add(astFactory.create(BaseStatement)).add(NodeByCombiningTokens(CreateDefaultStatement, start_AST)))).add(astFactory.make((new ASTArray(2)).add(astFactory.create(DefaultName, "DefaultName")).add(objName_AST))).add(astFactory.make((new ASTArray(2)).add(NodeByCombiningTokens(DefaultExpression, asToken_AST)).add(expr_AST))));
            currentAST.root = createDefaultStatement_AST;
            if (createDefaultStatement_AST != null && createDefaultStatement_AST.getFirstChild() != null)
                currentAST.child = createDefaultStatement_AST.getFirstChild();
            else
                currentAST.child = createDefaultStatement_AST;
            currentAST.advanceChildToEnd();
        }
        returnAST = createDefaultStatement_AST;
    }

    /// <summary>
    /// Parses a multi-part name such as a.b.c, db..tbl or .tbl and returns its dots and identifiers
    /// under an ObjectName node; an OPENDATASOURCE call is accepted instead. When m_ObjectsOnly is
    /// set, each part is also passed to ObjName, and the collected parts go to m_ObjectReceiver.
    /// </summary>
    public void objectName()
    {
        returnAST = null;
        ASTPair currentAST = new ASTPair();
        AST objectName_AST = null;
        AST tmp679_AST = null;
        AST tmp681_AST = null;
        AST tmp683_AST = null;
        AST tmp685_AST = null;

        // [PerfHack] reset the object count so we can parse the object name into it
        if (m_ObjectsOnly)
        {
            // The reset runs on every entry, even while guessing, so any call to objectName,
            // including one inside a trial parse, discards the parts collected so far. The new
            // buffer has eight entries.
            m_LastObjectCount = 0;
            m_LastObjectName = new string[8];
        }

        if ((tokenSet_31_.member(LA(1))))
        {
            {
                // Up to three dots may come before the first identifier, as in ".tbl" or "...tbl",
                // each calling ObjName() with no argument. After the last dot, the next token must
                // be able to start an identifier.
                if ((LA(1) == DOT))
                {
                    tmp679_AST = astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp679_AST);
                    match(DOT);
                    if (0 == inputState.guessing)
                    {
                        ObjName();
                    }
                    {
                        if ((LA(1) == DOT))
                        {
                            tmp681_AST = astFactory.create(LT(1));
                            astFactory.addASTChild(ref currentAST, tmp681_AST);
                            match(DOT);
                            if (0 == inputState.guessing)
                            {
                                ObjName();
                            }
                            {
                                if ((LA(1) == DOT))
                                {
                                    tmp683_AST = astFactory.create(LT(1));
                                    astFactory.addASTChild(ref currentAST, tmp683_AST);
                                    match(DOT);
                                    if (0 == inputState.guessing)
                                    {
                                        ObjName();
                                    }
                                }
                                else if ((tokenSet_2_.member(LA(1))))
                                {
                                }
                                else
                                {
                                    throw new NoViableAltException(LT(1), getFilename());
                                }

                            }
                        }
                        else if ((tokenSet_2_.member(LA(1))))
                        {
                        }
                        else
                        {
                            throw new NoViableAltException(LT(1), getFilename());
                        }

                    }
                }
                else if ((tokenSet_2_.member(LA(1))))
                {
                }
                else
                {
                    throw new NoViableAltException(LT(1), getFilename());
                }

            }
            // The first named part; after each identifier ObjName receives m_LastIdentifier,
            // whereas each dot makes a bare ObjName() call.
            identifier();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            if (0 == inputState.guessing)
            {
                ObjName(m_LastIdentifier);
            }
            {   // ( ... )*
                // Each pass takes one to three dots and then an identifier. For "srv.db.dbo.t"
                // there are three passes with one dot each. For "db..tbl" a single pass sees two
                // dots, makes two bare ObjName() calls, and then reads tbl.
                for (; ; )
                {
                    if ((LA(1) == DOT))
                    {
                        tmp685_AST = astFactory.create(LT(1));
                        astFactory.addASTChild(ref currentAST, tmp685_AST);
                        match(DOT);
                        if (0 == inputState.guessing)
                        {
                            ObjName();
                        }
                        {
                            if ((LA(1) == DOT))
                            {
                                AST tmp687_AST = null;
                                tmp687_AST = astFactory.create(LT(1));
                                astFactory.addASTChild(ref currentAST, tmp687_AST);
                                match(DOT);
                                if (0 == inputState.guessing)
                                {
                                    ObjName();
                                }
                                {
                                    if ((LA(1) == DOT))
                                    {
                                        AST tmp689_AST = null;
                                        tmp689_AST = astFactory.create(LT(1));
                                        astFactory.addASTChild(ref currentAST, tmp689_AST);
                                        match(DOT);
                                        if (0 == inputState.guessing)
                                        {
                                            ObjName();
                                        }
                                    }
                                    else if ((tokenSet_2_.member(LA(1))))
                                    {
                                    }
                                    else
                                    {
                                        throw new NoViableAltException(LT(1), getFilename());
                                    }

                                }
                            }
                            else if ((tokenSet_2_.member(LA(1))))
                            {
                            }
                            else
                            {
                                throw new NoViableAltException(LT(1), getFilename());
                            }

                        }
                    }
                    else
                    {
                        // The name ends at the first token after an identifier that is not a dot.
                        // A dot must be followed by another dot or an identifier, so "a." followed
                        // by a keyword that cannot start an identifier is an error.
                        break;
                    }

                    identifier();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                    if (0 == inputState.guessing)
                    {
                        ObjName(m_LastIdentifier);
                    }
                }
            }    // ( ... )*
            if (0 == inputState.guessing)
            {
                objectName_AST = currentAST.root;

                // The name is reported only outside guessing, when m_ObjectsOnly is set and a
                // receiver exists, with m_LastObjectCount + 1 as the count; m_LastObjectName is
                // then set to null.
                if (m_ObjectsOnly && m_ObjectReceiver != null)
                {
                    m_ObjectReceiver.MatchedSqlObject(m_LastObjectName, m_LastObjectCount + 1);
                    m_LastObjectName = null;
                }
                // All dots and identifiers are children of ObjectName in source order, e.g. "a.b"
                // gives ObjectName(a . b).
                objectName_AST = (AST)astFactory.make((new ASTArray(2)).add(astFactory.create(ObjectName, "ObjectName")).add(objectName_AST));
                currentAST.root = objectName_AST;
                if (objectName_AST != null && objectName_AST.getFirstChild() != null)
                    currentAST.child = objectName_AST.getFirstChild();
                else
                    currentAST.child = objectName_AST;
                currentAST.advanceChildToEnd();
            }
            objectName_AST = currentAST.root;
        }
        else if ((LA(1) == OPENDATASOURCE))
        {
            // OPENDATASOURCE is returned as its own subtree without an ObjectName wrapper, and on
            // this path nothing is reported to m_ObjectReceiver.
            openDataSourceObject();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            objectName_AST = currentAST.root;
        }
        else
        {
            throw new NoViableAltException(LT(1), getFilename());
        }

        returnAST = objectName_AST;
    }

    /// <summary>
    /// Parses RULE name AS search-condition. Like createDefaultStatement, it returns a sibling
    /// list: (BaseStatement CreateRuleStatement), then (RuleName name), then (RuleCondition
    /// condition). The RULE and AS tokens are folded into the CreateRuleStatement and RuleCondition
    /// nodes instead of being kept as children.
    /// </summary>
    public void createRuleStatement()
    {
        returnAST = null;
        ASTPair currentAST = new ASTPair();
        AST createRuleStatement_AST = null;
        AST name_AST = null;
        AST cond_AST = null;
        AST sub_AST = null;

        sub_AST = astFactory.create(LT(1));
        match(RULE);
        objectName();
        if (0 == inputState.guessing)
        {
            name_AST = returnAST;
        }
        AST tmp693_AST = null;
        tmp693_AST = astFactory.create(LT(1));
        match(AS);
        searchCondition();
        if (0 == inputState.guessing)
        {
            cond_AST = returnAST;
        }
        if (0 == inputState.guessing)
        {
            createRuleStatement_AST = currentAST.root;
            createRuleStatement_AST =
                                (AST)astFactory.make((new ASTArray(4)).add(null).add(astFactory.make((new ASTArray(2)).add(astFactory.create(BaseStatement)).add(NodeByCombiningTokens(CreateRuleStatement, sub_AST)))).add(astFactory.make((new ASTArray(2)).add(astFactory.create(RuleName, "RuleName")).add(name_AST))).add(astFactory.make((new ASTArray(2)).add(NodeByCombiningTokens(RuleCondition, tmp693_AST)).add(cond_AST))));
            currentAST.root = createRuleStatement_AST;
            if (createRuleStatement_AST != null && createRuleStatement_AST.getFirstChild() != null)
                currentAST.child = createRuleStatement_AST.getFirstChild();
            else
                currentAST.child = createRuleStatement_AST;
            currentAST.advanceChildToEnd();
        }
        returnAST = createRuleStatement_AST;
    }

    public void parameterCommaList()
    {
        returnAST = null;
        ASTPair currentAST = new ASTPair();
        AST parameterCommaList_AST = null;

        parameter();
        if (0 == inputState.guessing)
        {
            astFactory.addASTChild(ref currentAST, returnAST);
        }
        {   // ( ... )*
            for (; ; )
            {
                if ((LA(1) == COMMA))
                {
                    match(COMMA);
                    parameter();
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
        }    // ( ... )*
        parameterCommaList_AST = currentAST.root;
        returnAST = parameterCommaList_AST;
    }

    /// <summary>
    /// Parses one parameter: a variable, optional AS, a data type or CURSOR with optional VARYING,
    /// optional NULL or NOT NULL, an optional = default, and an optional trailing keyword. Each
    /// part is held in its own local and assembled into one ProcedureParameter tree at the end,
    /// which is why the parts are not added through currentAST.
    /// </summary>
    public void parameter()
    {
        returnAST = null;
        ASTPair currentAST = new ASTPair();
        AST parameter_AST = null;
        IToken v_AST = null;
        AST id_AST = null;
        IToken as_AST = null;
        AST asToken_AST = null;
        AST dt_AST = null;
        AST d_AST = null;
        IToken eq_AST = null;
        AST eqToken_AST = null;
        AST uo_AST = null;
        AST con_AST = null;
        IToken vv_AST = null;
        AST var_AST = null;
        IToken def_AST = null;
        AST defaultToken_AST = null;
        IToken odbc_AST = null;
        AST agg_AST = null;
        AST id1_AST = null;
        AST opt_AST = null;

        v_AST = LT(1);
        id_AST = astFactory.create(v_AST);
        match(Variable);
        {
            // When present, the AS token is what the ProcParamDataType node is made from.
            if ((LA(1) == AS))
            {
                as_AST = LT(1);
                asToken_AST = astFactory.create(as_AST);
                match(AS);
            }
            else if ((tokenSet_32_.member(LA(1))))
            {
            }
            else
            {
                throw new NoViableAltException(LT(1), getFilename());
            }
        }
        {
            if ((tokenSet_17_.member(LA(1))))
            {
                dataType();
                if (0 == inputState.guessing)
                {
                    dt_AST = returnAST;
                }
                if (0 == inputState.guessing)
                {
                    d_AST = dt_AST;
                }
            }
            else if ((LA(1) == CURSOR))
            {
                // CURSOR alone becomes the type node; CURSOR VARYING is merged into a single
                // CursorVarying node made from both tokens.
                AST tmp703_AST = null;
                tmp703_AST = astFactory.create(LT(1));
                match(CURSOR);
                if (0 == inputState.guessing)
                {
                    d_AST = tmp703_AST;
                }
                {
                    if ((LA(1) == VARYING))
                    {
                        AST tmp704_AST = null;
                        tmp704_AST = astFactory.create(LT(1));
                        match(VARYING);
                        if (0 == inputState.guessing)
                        {
                            d_AST = NodeByCombiningTokens(CursorVarying, d_AST, tmp704_AST);
                        }
                    }
                    else if ((tokenSet_33_.member(LA(1))))
                    {
                    }
                    else
                    {
                        throw new NoViableAltException(LT(1), getFilename());
                    }

                }
            }
            else
            {
                throw new NoViableAltException(LT(1), getFilename());
            }
        }
        {
            // NULL and NOT NULL are consumed here, but none of their tokens is placed in the
            // resulting tree. When neither is present, the next token must belong to the set
            // allowed after the type.
            switch (LA(1))
            {
                case NULL:
                    {
                        AST tmp705_AST = null;
                        tmp705_AST = astFactory.create(LT(1));
                        match(NULL);
                        break;
                    }
                case NOT:
                    {
                        AST tmp706_AST = null;
                        tmp706_AST = astFactory.create(LT(1));
                        match(NOT);
                        AST tmp707_AST = null;
                        tmp707_AST = astFactory.create(LT(1));
                        match(NULL);
                        break;
                    }
                default:
                    if (!(tokenSet_34_.member(LA(1))))
                    {
                        throw new NoViableAltException(LT(1), getFilename());
                    }
                    break;
            }
        }
        {
            // Default value: an optional +, - or ~, then a constant, a variable, DEFAULT, an ODBC
            // function token or a keyword; at most one of con, var, defaultToken, agg and id1 is
            // set.
            if ((LA(1) == EQUALS))
            {
                eq_AST = LT(1);
                eqToken_AST = astFactory.create(eq_AST);
                match(EQUALS);
                {
                    if ((LA(1) == MINUS || LA(1) == PLUS || LA(1) == TILDE))
                    {
                        unaryOperator();
                        if (0 == inputState.guessing)
                        {
                            uo_AST = returnAST;
                        }
                    }
                    else if ((tokenSet_35_.member(LA(1))))
                    {
                    }
                    else
                    {
                        throw new NoViableAltException(LT(1), getFilename());
                    }
                }
                switch (LA(1))
                {
                    case Integer:
                    case NULL:
                    case HexLiteral:
                    case Real:
                    case ASCIIStringLiteral:
                    case Money:
                    case UnicodeStringLiteral:
                        {
                            constant();
                            if (0 == inputState.guessing)
                            {
                                con_AST = returnAST;
                            }
                            break;
                        }
                    case Variable:
                        {
                            vv_AST = LT(1);
                            var_AST = astFactory.create(vv_AST);
                            match(Variable);
                            break;
                        }
                    case DEFAULT:
                        {
                            def_AST = LT(1);
                            defaultToken_AST = astFactory.create(def_AST);
                            match(DEFAULT);
                            break;
                        }
                    case ODBCFunction:
                        {
                            odbc_AST = LT(1);
                            agg_AST = astFactory.create(odbc_AST);
                            match(ODBCFunction);
                            break;
                        }
                    default:
                        if ((tokenSet_2_.member(LA(1))))
                        {
                            keyword();
                            if (0 == inputState.guessing)
                            {
                                id1_AST = returnAST;
                            }
                            // A keyword whose text is "returns" in any letter case is rejected
                            // with a SemanticException, so it is not consumed as a default value.
                            // During guessing, id1_AST stays null, so this check cannot fire in a
                            // trial parse.
                            if (id1_AST != null && id1_AST.getText().ToLowerInvariant() == "returns")
                                throw new SemanticException("id1_AST==null||id1_AST.getText().ToLowerInvariant() != \"returns\"");
                        }
                        else
                        {
                            throw new NoViableAltException(LT(1), getFilename());
                        }
                        break;
                }
            }
            else if ((tokenSet_36_.member(LA(1))))
            {
            }
            else
            {
                throw new NoViableAltException(LT(1), getFilename());
            }

        }
        {
            // A trailing keyword after the type or default is kept as the parameter's option, with
            // the same rejection of "returns" and the same inactivity while guessing.
            if ((tokenSet_2_.member(LA(1))))
            {
                keyword();
                if (0 == inputState.guessing)
                {
                    opt_AST = returnAST;
                }
                if (opt_AST != null && opt_AST.getText().ToLowerInvariant() == "returns")
                    throw new SemanticException("opt_AST==null||opt_AST.getText().ToLowerInvariant() != \"returns\"");
            }
            else if ((tokenSet_37_.member(LA(1))))
            {
            }
            else
            {
                throw new NoViableAltException(LT(1), getFilename());
            }

        }
        if (0 == inputState.guessing)
        {
            parameter_AST = currentAST.root;
            // Without an equals sign, a synthetic ProcParamDefaultValue node stands in for it, so
            // NodeByCombiningTokens still gets a node to build the default-value node from.
            if (eqToken_AST == null)
            {
                eqToken_AST = astFactory.create(ProcParamDefaultValue, "ProcParamDefaultValue");
            }
            // uo_AST is the root given to make for the value. For "= -1" the result is UnaryMinus
            // with the integer 1 as its child; for "= 5" the root is null, so make returns the
            // constant node itself. ProcedureParameter then holds ProcParamName,
            // ProcParamDataType, ProcParamDefaultValue and Options, each wrapping its part.
            parameter_AST =
                        (AST)astFactory.make((new ASTArray(5)).add(astFactory.create(ProcedureParameter, "ProcedureParameter")).add(astFactory.make((new ASTArray(2)).add(astFactory.create(ProcParamName, "ProcParamName")).add(id_AST))).add(astFactory.make((new ASTArray(2)).add(NodeByCombiningTokens(ProcParamDataType, asToken_AST)).add(d_AST))).add(astFactory.make((new ASTArray(2)).add(NodeByCombiningTokens(ProcParamDefaultValue, eqToken_AST)).add(astFactory.make((new ASTArray(6)).add(uo_AST).add(con_AST).add(var_AST).add(defaultToken_AST).add(agg_AST).add(id1_AST))))).add(astFactory.make((new ASTArray(2)).add(astFactory.create(Options, "Options")).add(opt_AST))));
            currentAST.root = parameter_AST;
            if (parameter_AST != null && parameter_AST.getFirstChild() != null)
                currentAST.child = parameter_AST.getFirstChild();
            else
                currentAST.child = parameter_AST;
            currentAST.advanceChildToEnd();
        }
        returnAST = parameter_AST;
    }

    /// <summary>
    /// Maps + and - to UnaryPlus and UnaryMinus nodes made from the sign token, while ~ is kept as
    /// its plain token node. During guessing the + and - branches leave returnAST null, because
    /// their node is built only outside guessing.
    /// </summary>
    public void unaryOperator()
    {
        returnAST = null;
        ASTPair currentAST = new ASTPair();
        AST unaryOperator_AST = null;

        switch (LA(1))
        {
            case PLUS:
                {
                    AST tmp738_AST = null;
                    tmp738_AST = astFactory.create(LT(1));
                    match(PLUS);
                    if (0 == inputState.guessing)
                    {
                        unaryOperator_AST = currentAST.root;
                        unaryOperator_AST = (AST)NodeByCombiningTokens(UnaryPlus, tmp738_AST);
                        currentAST.root = unaryOperator_AST;
                        if (unaryOperator_AST != null && unaryOperator_AST.getFirstChild() != null)
                            currentAST.child = unaryOperator_AST.getFirstChild();
                        else
                            currentAST.child = unaryOperator_AST;
                        currentAST.advanceChildToEnd();
                    }
                    break;
                }
            case MINUS:
                {
                    AST tmp739_AST = null;
                    tmp739_AST = astFactory.create(LT(1));
                    match(MINUS);
                    if (0 == inputState.guessing)
                    {
                        unaryOperator_AST = currentAST.root;
                        unaryOperator_AST = (AST)NodeByCombiningTokens(UnaryMinus, tmp739_AST);
                        currentAST.root = unaryOperator_AST;
                        if (unaryOperator_AST != null && unaryOperator_AST.getFirstChild() != null)
                            currentAST.child = unaryOperator_AST.getFirstChild();
                        else
                            currentAST.child = unaryOperator_AST;
                        currentAST.advanceChildToEnd();
                    }
                    break;
                }
            case TILDE:
                {
                    AST tmp740_AST = null;
                    tmp740_AST = astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp740_AST);
                    match(TILDE);
                    unaryOperator_AST = currentAST.root;
                    break;
                }
            default:
                {
                    throw new NoViableAltException(LT(1), getFilename());
                }
        }
        returnAST = unaryOperator_AST;
    }

    /// <summary>
    /// Parses a single literal, each kind becoming one node of its own token type, with string
    /// literals handled by stringLiteral. Any other token raises NoViableAltException; variables
    /// and signed numbers are handled by callers such as parameter.
    /// </summary>
    public void constant()
    {
        returnAST = null;
        ASTPair currentAST = new ASTPair();
        AST constant_AST = null;

        switch (LA(1))
        {
            case Integer:
                {
                    AST tmp741_AST = null;
                    tmp741_AST = astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp741_AST);
                    match(Integer);
                    constant_AST = currentAST.root;
                    break;
                }
            case Real:
                {
                    AST tmp742_AST = null;
                    tmp742_AST = astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp742_AST);
                    match(Real);
                    constant_AST = currentAST.root;
                    break;
                }
            case NULL:
                {
                    AST tmp743_AST = null;
                    tmp743_AST = astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp743_AST);
                    match(NULL);
                    constant_AST = currentAST.root;
                    break;
                }
            case ASCIIStringLiteral:
            case UnicodeStringLiteral:
                {
                    stringLiteral();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                    constant_AST = currentAST.root;
                    break;
                }
            case HexLiteral:
                {
                    AST tmp744_AST = null;
                    tmp744_AST = astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp744_AST);
                    match(HexLiteral);
                    constant_AST = currentAST.root;
                    break;
                }
            case Money:
                {
                    AST tmp745_AST = null;
                    tmp745_AST = astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp745_AST);
                    match(Money);
                    constant_AST = currentAST.root;
                    break;
                }
            default:
                {
                    throw new NoViableAltException(LT(1), getFilename());
                }
        }
        returnAST = constant_AST;
    }

    /// <summary>
    /// Parses a name followed by a colon into a LabelStatement node, keeping the colon as a child:
    /// "retry:" gives LabelStatement(retry :).
    /// </summary>
    public void label()
    {
        returnAST = null;
        ASTPair currentAST = new ASTPair();
        AST label_AST = null;

        identifier();
        if (0 == inputState.guessing)
        {
            astFactory.addASTChild(ref currentAST, returnAST);
        }
        AST tmp746_AST = null;
        tmp746_AST = astFactory.create(LT(1));
        astFactory.addASTChild(ref currentAST, tmp746_AST);
        match(COLON);
        if (0 == inputState.guessing)
        {
            label_AST = currentAST.root;
            label_AST = (AST)astFactory.make((new ASTArray(2)).add(astFactory.create(LabelStatement)).add(label_AST));
            currentAST.root = label_AST;
            if (label_AST != null && label_AST.getFirstChild() != null)
                currentAST.child = label_AST.getFirstChild();
            else
                currentAST.child = label_AST;
            currentAST.advanceChildToEnd();
        }
        label_AST = currentAST.root;
        returnAST = label_AST;
    }

    /// <summary>
    /// Parses a raw identifier and settles its node type. A node that is not already of type
    /// Identifier is rebuilt by NodeByCombiningTokens with type Identifier; one that is already an
    /// Identifier is returned unchanged.
    /// </summary>
    public void identifier()
    {
        returnAST = null;
        ASTPair currentAST = new ASTPair();
        AST identifier_AST = null;
        AST token_AST = null;

        rawIdentifier();
        if (0 == inputState.guessing)
        {
            token_AST = returnAST;
        }
        if (0 == inputState.guessing)
        {
            identifier_AST = currentAST.root;

            // A one-element make returns just the node built by NodeByCombiningTokens; the null
            // check keeps a guessing-time null from being wrapped.
            if ((token_AST != null) && (token_AST.Type != Identifier))
                identifier_AST = (AST)astFactory.make((new ASTArray(1))
                    .add(NodeByCombiningTokens(Identifier, token_AST)));
            else
                identifier_AST = token_AST;

            currentAST.root = identifier_AST;
            if (identifier_AST != null && identifier_AST.getFirstChild() != null)
                currentAST.child = identifier_AST.getFirstChild();
            else
                currentAST.child = identifier_AST;
            currentAST.advanceChildToEnd();
        }
        returnAST = identifier_AST;
    }

    /// <summary>
    /// Dispatches a DML statement on its first keyword. SELECT and WITH go to selectStatement,
    /// TEXTSIZE to updateTextStatement, BULK to bulkInsertStatement, and INSERT, DELETE, UPDATE and
    /// MERGE to their own rules. The chosen rule's tree is returned without a wrapper, since
    /// statementWithoutEnds adds the Statement node.
    /// </summary>
    public void dmlStatement()
    {
        returnAST = null;
        ASTPair currentAST = new ASTPair();
        AST dmlStatement_AST = null;

        switch (LA(1))
        {
            case SELECT:
            case WITH:
                {
                    selectStatement();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                    dmlStatement_AST = currentAST.root;
                    break;
                }
            case INSERT:
                {
                    insertStatement();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                    dmlStatement_AST = currentAST.root;
                    break;
                }
            case DELETE:
                {
                    deleteStatement();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                    dmlStatement_AST = currentAST.root;
                    break;
                }
            case UPDATE:
                {
                    updateStatement();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                    dmlStatement_AST = currentAST.root;
                    break;
                }
            case TEXTSIZE:
                {
                    updateTextStatement();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                    dmlStatement_AST = currentAST.root;
                    break;
                }
            case MERGE:
                {
                    mergeStatement();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                    dmlStatement_AST = currentAST.root;
                    break;
                }
            case BULK:
                {
                    bulkInsertStatement();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                    dmlStatement_AST = currentAST.root;
                    break;
                }
            default:
                {
                    throw new NoViableAltException(LT(1), getFilename());
                }
        }
        returnAST = dmlStatement_AST;
    }
}
