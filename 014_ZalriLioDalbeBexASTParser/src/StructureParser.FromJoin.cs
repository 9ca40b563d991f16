using antlr;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ASTArray = antlr.collections.impl.ASTArray;

namespace ZalriLio.DalbeBex.ASTParser
{
    internal partial class StructureParser : LLkParser, IStructureParser
    {
        /// <summary>
        /// Reads one join step after a table source: CROSS JOIN or CROSS APPLY, OUTER APPLY, a
        /// qualified JOIN with ON, PIVOT or UNPIVOT, chosen by the first lookahead token. When not
        /// guessing, each branch builds a sibling chain whose head is a node of type 7 with a
        /// NodeByCombiningTokens node as its only child, and that chain is left in returnAST. A
        /// recognition error outside guessing produces an ErrorJoin chain instead of propagating.
        /// </summary>
        public void fromJoin()
        {
            returnAST = null;
            // currentAST belongs to this rule only, and no branch fills it with addASTChild; each
            // branch overwrites its root and child after building the whole chain with make.
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST fromJoin_AST = null;
            antlr.collections.AST comma_AST = null;
            antlr.IToken crossIToken = null;
            antlr.collections.AST cross_AST = null;
            antlr.IToken joinIToken = null;
            antlr.collections.AST join_AST = null;
            antlr.IToken applyIToken = null;
            antlr.collections.AST apply_AST = null;
            antlr.IToken outerIToken = null;
            antlr.collections.AST outer_AST = null;
            antlr.IToken applyIToken2 = null;
            antlr.collections.AST apply_AST2 = null;
            antlr.collections.AST outerApplyTable_AST = null;
            antlr.IToken leftIToken = null;
            antlr.collections.AST left_AST = null;
            antlr.IToken rightIToken = null;
            antlr.collections.AST right_AST = null;
            antlr.IToken fullIToken = null;
            antlr.collections.AST full_AST = null;
            antlr.IToken outerIToken2 = null;
            antlr.collections.AST outer_AST2 = null;
            antlr.IToken mergeIToken = null;
            antlr.collections.AST merge_AST = null;
            antlr.IToken innerIToken = null;
            antlr.collections.AST inner_AST = null;
            antlr.collections.AST joinHint_AST = null;
            antlr.IToken joinIToken2 = null;
            antlr.collections.AST join_AST2 = null;
            antlr.collections.AST joinTable_AST = null;
            antlr.collections.AST onPredicate_AST = null;
            antlr.IToken pivotIToken = null;
            antlr.collections.AST pivot_AST = null;
            antlr.collections.AST in_AST = null;
            antlr.IToken lparen2IToken = null;
            antlr.collections.AST lparen2_AST = null;
            antlr.IToken rparenIToken = null;
            antlr.collections.AST rparen_AST = null;
            antlr.collections.AST folded_AST = null;
            antlr.IToken lparen3IToken = null;
            antlr.collections.AST lparen3_AST = null;
            antlr.collections.AST newByColRef_AST = null;
            antlr.IToken rparen2IToken = null;
            antlr.collections.AST rparen2_AST = null;
            antlr.IToken asIToken = null;
            antlr.collections.AST as_AST = null;
            antlr.collections.AST viewAlias_AST = null;
            antlr.IToken unpivotIToken = null;
            antlr.collections.AST unpivot_AST = null;
            antlr.collections.AST newByColRef2_AST = null;
            antlr.IToken lparen5IToken = null;
            antlr.collections.AST lparen5_AST = null;
            antlr.collections.AST linearMerge2_AST = null;
            antlr.IToken rparen4IToken = null;
            antlr.collections.AST rparen4_AST = null;
            antlr.IToken asIToken2 = null;
            antlr.collections.AST as_AST2 = null;
            antlr.collections.AST viewAlias2_AST = null;
            antlr.collections.AST linearMerge_AST = null;
            // modifier starts as InnerJoin, so INNER JOIN and a bare JOIN, which never assign
            // another kind, keep it. It is only reassigned when guessing is zero, so it stays
            // InnerJoin throughout a guess.
            int modifier = InnerJoin;

            try
            {      // for error handling

                // Only the first token chooses the branch. Any other token reaches the default
                // case and throws NoViableAltException, which the catch block below turns into an
                // error chain when not guessing.
                switch (LA(1))
                {
                    case CROSS:
                        // The CROSS token becomes a node so it can be passed to
                        // NodeByCombiningTokens together with whichever of JOIN or APPLY follows
                        // it.
                        crossIToken = LT(1);
                        cross_AST = astFactory.create(crossIToken);
                        match(CROSS);
                        {
                            // After CROSS only JOIN or APPLY is accepted. The one that matches
                            // sets modifier to CrossJoin or CrossApply and keeps its node, while
                            // the other node stays null in the NodeByCombiningTokens call.
                            switch (LA(1))
                            {
                                case JOIN:
                                    joinIToken = LT(1);
                                    join_AST = astFactory.create(joinIToken);
                                    match(JOIN);
                                    if (0 == inputState.guessing)
                                    {
                                        modifier = CrossJoin;
                                    }
                                    break;
                                case APPLY:
                                    applyIToken = LT(1);
                                    apply_AST = astFactory.create(applyIToken);
                                    match(APPLY);
                                    if (0 == inputState.guessing)
                                    {
                                        modifier = CrossApply;
                                    }
                                    break;
                                default:
                                    {
                                        throw new antlr.NoViableAltException(LT(1), getFilename());
                                    }
                            }
                        }
                        // fromTable reads the joined table. Its tree is stored in comma_AST, which
                        // also goes into the error chain if a later step fails.
                        fromTable();
                        if (inputState.guessing == 0)
                        {
                            comma_AST = returnAST;
                        }
                        if (0 == inputState.guessing)
                        {
                            // The value read from currentAST.root is discarded immediately. make
                            // with a null first slot skips null entries and links the remaining
                            // ones as siblings headed by the first non-null entry, so the result
                            // is the type-7 node (whose child is the combined CROSS node) followed
                            // by the table tree.
                            fromJoin_AST = currentAST.root;
                            fromJoin_AST = (antlr.collections.AST)astFactory.make((new ASTArray(3))
                                .add(null)
                                .add((antlr.collections.AST)astFactory.make((new ASTArray(2))
                                    .add(astFactory.create(7))
                                    .add(NodeByCombiningTokens(modifier, cross_AST, join_AST, apply_AST))))
                                .add(comma_AST));
                            currentAST.root = fromJoin_AST;
                            // The head's first child, or the head itself when it has no children,
                            // becomes currentAST.child, and advanceChildToEnd walks along that
                            // node's siblings. The pair therefore ends on the head's last child,
                            // and the root read back afterwards is the same head node. The same
                            // fix-up follows every rebuilt tree in this document.
                            if (fromJoin_AST != null && fromJoin_AST.getFirstChild() != null)
                            {
                                currentAST.child = fromJoin_AST.getFirstChild();
                            }
                            else
                            {
                                currentAST.child = fromJoin_AST;
                            }
                            currentAST.advanceChildToEnd();
                            fromJoin_AST = (antlr.collections.AST)currentAST.root;
                        }
                        break;

                    // OUTER must be followed directly by APPLY, so OUTER followed by any other
                    // token fails in match and ends in the error chain. The kind passed here is
                    // always OuterApply, and modifier is not used.
                    case OUTER:
                        outerIToken = LT(1);
                        outer_AST = astFactory.create(outerIToken);
                        match(OUTER);
                        applyIToken2 = LT(1);
                        apply_AST2 = astFactory.create(applyIToken2);
                        match(APPLY);
                        // The applied table tree is stored in outerApplyTable_AST, a variable of
                        // its own that the error chain also reads.
                        fromTable();
                        if (inputState.guessing == 0)
                        {
                            outerApplyTable_AST = returnAST;
                        }
                        if (0 == inputState.guessing)
                        {
                            fromJoin_AST = currentAST.root;
                            fromJoin_AST = (antlr.collections.AST)astFactory.make((new ASTArray(3))
                                .add(null)
                                .add((antlr.collections.AST)astFactory.make((new ASTArray(2))
                                    .add(astFactory.create(7))
                                    .add(NodeByCombiningTokens(OuterApply, outer_AST, apply_AST2))))
                                .add(outerApplyTable_AST));
                            currentAST.root = fromJoin_AST;
                            if (fromJoin_AST != null && fromJoin_AST.getFirstChild() != null)
                            {
                                currentAST.child = fromJoin_AST.getFirstChild();
                            }
                            else
                            {
                                currentAST.child = fromJoin_AST;
                            }
                            currentAST.advanceChildToEnd();
                            fromJoin_AST = (antlr.collections.AST)currentAST.root;
                        }
                        break;

                    // Qualified join: an optional LEFT, RIGHT or FULL with an optional OUTER, or
                    // INNER, then an optional hint, then JOIN, a table source, ON and a search
                    // condition. A bare JOIN goes straight to the JOIN match.
                    case JOIN:
                    case LEFT:
                    case RIGHT:
                    case FULL:
                    case INNER:
                        if (0 == inputState.guessing)
                        {
                            // default operation
                            modifier = InnerJoin;
                        }

                        switch (LA(1))
                        {
                            case LEFT:
                            case RIGHT:
                            case FULL:
                            case INNER:
                                {
                                    switch (LA(1))
                                    {
                                        case LEFT:
                                        case RIGHT:
                                        case FULL:
                                            {
                                                // Each outer-join keyword keeps its own node and
                                                // sets its own modifier. For LEFT OUTER JOIN,
                                                // modifier becomes LeftOuterJoin, left_AST and
                                                // outer_AST2 are set, and right_AST and full_AST
                                                // stay null.
                                                switch (LA(1))
                                                {
                                                    case LEFT:
                                                        leftIToken = LT(1);
                                                        left_AST = astFactory.create(leftIToken);
                                                        match(LEFT);
                                                        if (inputState.guessing == 0)
                                                        {
                                                            modifier = LeftOuterJoin;
                                                        }
                                                        break;
                                                    case RIGHT:
                                                        rightIToken = LT(1);
                                                        right_AST = astFactory.create(rightIToken);
                                                        match(RIGHT);
                                                        if (inputState.guessing == 0)
                                                        {
                                                            modifier = RightOuterJoin;
                                                        }
                                                        break;
                                                    case FULL:
                                                        fullIToken = LT(1);
                                                        full_AST = astFactory.create(fullIToken);
                                                        match(FULL);
                                                        if (inputState.guessing == 0)
                                                        {
                                                            modifier = FullOuterJoin;
                                                        }
                                                        break;
                                                    default:
                                                        {
                                                            throw new antlr.NoViableAltException(LT(1), getFilename());
                                                        }
                                                }
                                                // OUTER is optional after LEFT, RIGHT or FULL. When
                                                // it is absent, the next token must belong to
                                                // tokenSet_237_, otherwise NoViableAltException is
                                                // thrown.
                                                if (LA(1) == OUTER)
                                                {
                                                    outerIToken2 = LT(1);
                                                    outer_AST2 = astFactory.create(outerIToken2);
                                                    match(OUTER);
                                                }
                                                else if (!tokenSet_237_.member(LA(1)))
                                                {
                                                    throw new antlr.NoViableAltException(LT(1), getFilename());
                                                }
                                                break;
                                            }
                                        // INNER changes no modifier because InnerJoin is already
                                        // set; only its node is kept for the combined kind node.
                                        case INNER:
                                            innerIToken = LT(1);
                                            inner_AST = astFactory.create(innerIToken);
                                            match(INNER);
                                            break;
                                        default:
                                            {
                                                throw new antlr.NoViableAltException(LT(1), getFilename());
                                            }
                                    }
                                    // One optional hint may sit between the join keyword and JOIN.
                                    // MERGE is kept as merge_AST, JOIN means no hint, and any
                                    // token in tokenSet_2_ is parsed by keyword() into
                                    // joinHint_AST. This step only runs after LEFT, RIGHT, FULL or
                                    // INNER, so a bare JOIN takes no hint.
                                    switch (LA(1))
                                    {
                                        case MERGE:
                                            mergeIToken = LT(1);
                                            merge_AST = astFactory.create(mergeIToken);
                                            match(MERGE);
                                            break;
                                        case JOIN:
                                            break;
                                        default:
                                            if (tokenSet_2_.member(LA(1)))
                                            {
                                                keyword();
                                                if (0 == inputState.guessing)
                                                {
                                                    joinHint_AST = returnAST;
                                                }
                                            }
                                            else
                                            {
                                                throw new antlr.NoViableAltException(LT(1), getFilename());
                                            }
                                            break;
                                    }
                                    break;
                                }
                            case JOIN:
                                break;
                            default:
                                {
                                    throw new antlr.NoViableAltException(LT(1), getFilename());
                                }
                        }
                        joinIToken2 = LT(1);
                        join_AST2 = astFactory.create(joinIToken2);
                        match(JOIN);
                        // This branch reads the joined table with tableSource, whereas the CROSS
                        // and OUTER APPLY branches use fromTable. The result is stored in
                        // joinTable_AST, which the error chain also reads.
                        tableSource();
                        if (inputState.guessing == 0)
                        {
                            joinTable_AST = returnAST;
                        }
                        // The ON token becomes a node but is not added to currentAST. It is used
                        // only below, to build the SearchCondition node.
                        antlr.collections.AST tmp103_AST = null;
                        tmp103_AST = astFactory.create(LT(1));
                        match(ON);
                        searchCondition();
                        if (inputState.guessing == 0)
                        {
                            onPredicate_AST = returnAST;
                        }
                        if (0 == inputState.guessing)
                        {
                            fromJoin_AST = currentAST.root;
                            // When m_ObjectsOnly is set, the method returns before any join tree
                            // is built. currentAST stays unchanged, and returnAST still holds what
                            // searchCondition left in it, because the assignment at the end of the
                            // method is skipped.
                            if (m_ObjectsOnly)
                            {
                                return;
                            }

                            // The root of the search-condition tree is dropped. Its first child,
                            // together with that child's siblings, is placed under a new
                            // SearchCondition node built from the ON token. If the condition tree
                            // has no children, childNodeContents is null and make leaves the new
                            // node without children.
                            antlr.collections.AST childNodeContents = onPredicate_AST.getFirstChild();
                            onPredicate_AST = (antlr.collections.AST)astFactory.make((new ASTArray(2))
                                .add(NodeByCombiningTokens(SearchCondition, tmp103_AST))
                                .add(childNodeContents));
                            // The five-slot make yields a chain of four: the type-7 kind node, the
                            // joined table, the ON predicate, and a type-6 node holding the hint.
                            // The type-6 node is added even when there is no hint, and then it has
                            // no children. The non-null keyword nodes reach NodeByCombiningTokens
                            // in source order; for example, LEFT OUTER MERGE JOIN passes LEFT,
                            // OUTER, MERGE, JOIN.
                            fromJoin_AST = (antlr.collections.AST)astFactory.make((new ASTArray(5))
                                .add(null)
                                .add((antlr.collections.AST)astFactory.make((new ASTArray(2))
                                    .add(astFactory.create(7))
                                    .add(NodeByCombiningTokens(modifier, inner_AST, left_AST, right_AST, full_AST, outer_AST2, joinHint_AST, merge_AST, join_AST2))))
                                .add(joinTable_AST)
                                .add(onPredicate_AST)
                                .add((antlr.collections.AST)astFactory.make((new ASTArray(2))
                                    .add(astFactory.create(6))
                                    .add(joinHint_AST))));
                            currentAST.root = fromJoin_AST;
                            if (fromJoin_AST != null && fromJoin_AST.getFirstChild() != null)
                            {
                                currentAST.child = fromJoin_AST.getFirstChild();
                            }
                            else
                            {
                                currentAST.child = fromJoin_AST;
                            }
                            currentAST.advanceChildToEnd();
                            fromJoin_AST = (antlr.collections.AST)currentAST.root;
                        }
                        break;

                    // Reads PIVOT ( function ( column ) FOR column IN ( column, ... ) ) [AS]
                    // alias. The outermost pair of parentheses is matched without creating nodes,
                    // while the inner pairs are kept for the Parameters and PivotIn nodes.
                    case PIVOT:
                        pivotIToken = LT(1);
                        pivot_AST = astFactory.create(pivotIToken);
                        match(PIVOT);
                        match(LPAREN);
                        // The function name from functionObjectName is stored in in_AST. The
                        // column inside its parentheses is stored in right_AST, which this branch
                        // reuses for that purpose.
                        functionObjectName();
                        if (inputState.guessing == 0)
                        {
                            in_AST = returnAST;
                        }
                        lparen2IToken = LT(1);
                        lparen2_AST = astFactory.create(lparen2IToken);
                        match(LPAREN);
                        columnName();
                        if (inputState.guessing == 0)
                        {
                            right_AST = returnAST;
                        }
                        rparenIToken = LT(1);
                        rparen_AST = astFactory.create(rparenIToken);
                        match(RPAREN);
                        antlr.collections.AST tmp104_AST = null;
                        tmp104_AST = astFactory.create(LT(1));
                        match(FOR);
                        // The column after FOR is stored in folded_AST. The FOR token was kept in
                        // tmp104_AST and later becomes a PivotForToken node.
                        columnName();
                        if (inputState.guessing == 0)
                        {
                            folded_AST = returnAST;
                        }
                        antlr.collections.AST tmp105_AST = null;
                        tmp105_AST = astFactory.create(LT(1));
                        match(IN);
                        lparen3IToken = LT(1);
                        lparen3_AST = astFactory.create(lparen3IToken);
                        match(LPAREN);
                        columnName();
                        if (inputState.guessing == 0)
                        {
                            linearMerge_AST = returnAST;
                        }
                        // Each further comma-separated column is appended to linearMerge_AST. make
                        // with a null root and the old list in front walks to the list's tail and
                        // links the new column there. For IN (a, b, c) the list grows from a, to
                        // a→b, to a→b→c, all siblings with no parent node. newByColRef_AST holds
                        // only the newest column.
                        for (; ; )
                        {
                            if (!(LA(1) == COMMA))
                            {
                                break;
                            }
                            match(COMMA);
                            columnName();
                            if (inputState.guessing == 0)
                            {
                                newByColRef_AST = returnAST;
                            }
                            if (0 == inputState.guessing)
                            {
                                linearMerge_AST = (antlr.collections.AST)astFactory.make((new ASTArray(3))
                                    .add(null)
                                    .add(linearMerge_AST)
                                    .add(newByColRef_AST));
                            }
                        }
                        // rparen2 closes the IN list and is kept for the PivotIn node. The RPAREN
                        // matched right after it closes PIVOT( and is not kept.
                        rparen2IToken = LT(1);
                        rparen2_AST = astFactory.create(rparen2IToken);
                        match(RPAREN);
                        match(RPAREN);
                        // AS is optional. Without it, the current token must belong to
                        // tokenSet_184_, the same set checked in the UNPIVOT branch, before
                        // alias() is called.
                        if (LA(1) == AS)
                        {
                            asIToken = LT(1);
                            as_AST = astFactory.create(asIToken);
                            match(AS);
                        }
                        else if (!tokenSet_184_.member(LA(1)))
                        {
                            throw new antlr.NoViableAltException(LT(1), getFilename());
                        }
                        alias();
                        if (inputState.guessing == 0)
                        {
                            viewAlias_AST = returnAST;
                        }
                        if (0 == inputState.guessing)
                        {
                            fromJoin_AST = currentAST.root;
                            // The eight-slot make yields a chain of seven: the kind node (type 7
                            // over PivotJoin), the alias node, a Function node named PivotFunction
                            // holding the function name and a Parameters → Expression → Column →
                            // column subtree, the PivotForToken node, the FOR column, the
                            // PivotInToken node, and PivotIn over the IN list. The Expression and
                            // Column wrapper nodes are created here rather than by a called rule.
                            fromJoin_AST = (antlr.collections.AST)astFactory.make((new ASTArray(8))
                                .add(null)
                                .add((antlr.collections.AST)astFactory.make((new ASTArray(2))
                                    .add(astFactory.create(7))
                                    .add(NodeByCombiningTokens(PivotJoin, pivot_AST))))
                                .add((antlr.collections.AST)astFactory.make((new ASTArray(2))
                                    .add(NodeByCombiningTokens(AliasTable, as_AST))
                                    .add(viewAlias_AST)))
                                .add((antlr.collections.AST)astFactory.make((new ASTArray(3))
                                    .add(astFactory.create(Function, "PivotFunction"))
                                    .add(in_AST)
                                    .add((antlr.collections.AST)astFactory.make((new ASTArray(2))
                                        .add(NodeByCombiningTokens(Parameters, lparen2_AST, rparen_AST))
                                        .add((antlr.collections.AST)astFactory.make((new ASTArray(2))
                                            .add(astFactory.create(Expression))
                                            .add((antlr.collections.AST)astFactory.make((new ASTArray(2))
                                                .add(astFactory.create(Column))
                                                .add(right_AST)))))))))
                                .add(NodeByCombiningTokens(PivotForToken, tmp104_AST))
                                .add(folded_AST)
                                .add(NodeByCombiningTokens(PivotInToken, tmp105_AST))
                                .add((antlr.collections.AST)astFactory.make((new ASTArray(2))
                                    .add(NodeByCombiningTokens(PivotIn, lparen3_AST, rparen2_AST))
                                    .add(linearMerge_AST))));
                            currentAST.root = fromJoin_AST;
                            if (fromJoin_AST != null && fromJoin_AST.getFirstChild() != null)
                            {
                                currentAST.child = fromJoin_AST.getFirstChild();
                            }
                            else
                            {
                                currentAST.child = fromJoin_AST;
                            }
                            currentAST.advanceChildToEnd();
                            fromJoin_AST = (antlr.collections.AST)currentAST.root;
                        }
                        break;

                    // Reads UNPIVOT ( column FOR column IN ( column, ... ) ) [AS] alias. Unlike
                    // PIVOT there is no function call, so the first column goes directly into
                    // newByColRef2_AST.
                    case UNPIVOT:
                        unpivotIToken = LT(1);
                        unpivot_AST = astFactory.create(unpivotIToken);
                        match(UNPIVOT);
                        match(LPAREN);
                        columnName();
                        if (inputState.guessing == 0)
                        {
                            newByColRef2_AST = returnAST;
                        }
                        antlr.collections.AST tmp107_AST = null;
                        tmp107_AST = astFactory.create(LT(1));
                        match(FOR);
                        columnName();
                        if (inputState.guessing == 0)
                        {
                            folded_AST = returnAST;
                        }
                        antlr.collections.AST tmp108_AST = null;
                        tmp108_AST = astFactory.create(LT(1));
                        match(IN);
                        lparen5IToken = LT(1);
                        lparen5_AST = astFactory.create(lparen5IToken);
                        match(LPAREN);
                        columnName();
                        if (inputState.guessing == 0)
                        {
                            linearMerge_AST = returnAST;
                        }
                        // The list is built the same way as in PIVOT: linearMerge_AST accumulates
                        // the whole chain, and linearMerge2_AST holds only the newest column.
                        for (; ; )
                        {
                            if (!(LA(1) == COMMA))
                            {
                                break;
                            }
                            match(COMMA);
                            columnName();
                            if (inputState.guessing == 0)
                            {
                                linearMerge2_AST = returnAST;
                            }
                            if (0 == inputState.guessing)
                            {
                                linearMerge_AST = (antlr.collections.AST)astFactory.make((new ASTArray(3))
                                    .add(null)
                                    .add(linearMerge_AST)
                                    .add(linearMerge2_AST));
                            }
                        }
                        // rparen4 closes the IN list and is kept for PivotIn. The next RPAREN
                        // closes UNPIVOT( and is not kept.
                        rparen4IToken = LT(1);
                        rparen4_AST = astFactory.create(rparen4IToken);
                        match(RPAREN);
                        match(RPAREN);
                        if (LA(1) == AS)
                        {
                            asIToken2 = LT(1);
                            as_AST2 = astFactory.create(asIToken2);
                            match(AS);
                        }
                        else if (!tokenSet_184_.member(LA(1)))
                        {
                            throw new antlr.NoViableAltException(LT(1), getFilename());
                        }
                        alias();
                        if (inputState.guessing == 0)
                        {
                            viewAlias2_AST = returnAST;
                        }
                        if (0 == inputState.guessing)
                        {
                            fromJoin_AST = currentAST.root;
                            // This chain differs from the PIVOT layout. There is no Function
                            // subtree, and the slot order is: kind node, alias node,
                            // PivotForToken, the value column read first, the FOR column,
                            // PivotInToken, and PivotIn over the IN list. The PivotForToken node
                            // therefore comes before the value column, even though FOR follows
                            // that column in the source.
                            fromJoin_AST = (antlr.collections.AST)astFactory.make((new ASTArray(8))
                                .add(null)
                                .add((antlr.collections.AST)astFactory.make((new ASTArray(2))
                                    .add(astFactory.create(7))
                                    .add(NodeByCombiningTokens(UnpivotJoin, unpivot_AST))))
                                .add((antlr.collections.AST)astFactory.make((new ASTArray(2))
                                    .add(NodeByCombiningTokens(AliasTable, as_AST2))
                                    .add(viewAlias2_AST)))
                                .add(NodeByCombiningTokens(PivotForToken, tmp107_AST))
                                .add(newByColRef2_AST)
                                .add(folded_AST)
                                .add(NodeByCombiningTokens(PivotInToken, tmp108_AST))
                                .add((antlr.collections.AST)astFactory.make((new ASTArray(2))
                                    .add(NodeByCombiningTokens(PivotIn, lparen5_AST, rparen4_AST))
                                    .add(linearMerge_AST))));
                            currentAST.root = fromJoin_AST;
                            if (fromJoin_AST != null && fromJoin_AST.getFirstChild() != null)
                            {
                                currentAST.child = fromJoin_AST.getFirstChild();
                            }
                            else
                            {
                                currentAST.child = fromJoin_AST;
                            }
                            currentAST.advanceChildToEnd();
                            fromJoin_AST = (antlr.collections.AST)currentAST.root;
                        }
                        break;
                    default:
                        {
                            throw new antlr.NoViableAltException(LT(1), getFilename());
                        }
                }
            }
            catch (antlr.RecognitionException ex)
            {
                // While guessing, the exception is rethrown so the enclosing predicate sees the
                // failure. Otherwise TableRecovery runs with currentAST, and an error chain is
                // built: a type-7 node over an Error node named ErrorJoin, followed by whichever
                // of comma_AST, outerApplyTable_AST, joinTable_AST and the current returnAST are
                // non-null. Which ones are set depends on how far the branch got; for example, a
                // failure inside the ON condition leaves joinTable_AST set. This chain is not
                // installed into currentAST.
                if (0 == inputState.guessing)
                {
                    TableRecovery(ex, currentAST);
                    fromJoin_AST = (antlr.collections.AST)astFactory.make((new ASTArray(6))
                        .add(null)
                        .add((antlr.collections.AST)astFactory.make((new ASTArray(2))
                            .add(astFactory.create(7))
                            .add(astFactory.create(Error, "ErrorJoin"))))
                        .add(comma_AST)
                        .add(outerApplyTable_AST)
                        .add(joinTable_AST)
                        .add(returnAST));
                }
                else
                {
                    throw;
                }
            }
            // Both the normal path and the error path end here. Only the m_ObjectsOnly return
            // skips this assignment.
            returnAST = fromJoin_AST;
        }

        /// <summary>
        /// Reads one of four forms into a flat sibling chain: ( column definition, ... ), AS OBJECT
        /// name, AS TYPE data type, or AS FOR XML. There is no catch block, so NoViableAltException
        /// and match failures propagate to the caller.
        /// </summary>
        public void resultSetsDefinition()
        {
            returnAST = null;
            // currentAST starts empty, so the first addASTChild makes its node the root and each
            // later one is linked as the next sibling. For (a int, b int) the result is LPAREN,
            // the definition of a, the definition of b, RPAREN; commas are matched but not kept.
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST resultSetsDefinition_AST = null;
            antlr.IToken rParenIToken = null;
            antlr.collections.AST rParen_AST = null;
            antlr.IToken asIToken = null;
            antlr.collections.AST as_AST = null;
            antlr.IToken objectIToken = null;
            antlr.collections.AST object_AST = null;
            antlr.IToken asIToken2 = null;
            antlr.collections.AST as_AST2 = null;
            antlr.IToken typeIToken = null;
            antlr.collections.AST type_AST = null;
            antlr.IToken asIToken3 = null;
            antlr.collections.AST as_AST3 = null;
            antlr.IToken forIToken = null;
            antlr.collections.AST for_AST = null;
            antlr.IToken xmlIToken = null;
            antlr.collections.AST xml_AST = null;

            if (LA(1) == LPAREN)
            {
                antlr.collections.AST lParen_AST = null;
                lParen_AST = (antlr.collections.AST)astFactory.create(LT(1));
                // Token nodes are appended even while guessing; only the results of
                // resultColumnDefinition, objectName and dataType depend on guessing being zero.
                astFactory.addASTChild(ref currentAST, lParen_AST);
                match(LPAREN);
                resultColumnDefinition();
                if (inputState.guessing == 0)
                {
                    astFactory.addASTChild(ref currentAST, returnAST);
                }
                for (; ; )
                {
                    if (!(LA(1) == COMMA))
                    {
                        break;
                    }
                    match(COMMA);
                    resultColumnDefinition();
                    if (inputState.guessing == 0)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                }
                rParenIToken = LT(1);
                rParen_AST = astFactory.create(rParenIToken);
                astFactory.addASTChild(ref currentAST, rParen_AST);
                match(RPAREN);
                resultSetsDefinition_AST = currentAST.root;
            }
            else if (LA(1) == AS && LA(2) == OBJECT)
            {
                asIToken = LT(1);
                as_AST = astFactory.create(asIToken);
                astFactory.addASTChild(ref currentAST, as_AST);
                match(AS);
                objectIToken = LT(1);
                object_AST = astFactory.create(objectIToken);
                astFactory.addASTChild(ref currentAST, object_AST);
                match(OBJECT);
                objectName();
                if (inputState.guessing == 0)
                {
                    astFactory.addASTChild(ref currentAST, returnAST);
                }
                resultSetsDefinition_AST = currentAST.root;
            }
            else if (LA(1) == AS && LA(2) == TYPE)
            {
                asIToken2 = LT(1);
                as_AST2 = astFactory.create(asIToken2);
                astFactory.addASTChild(ref currentAST, as_AST2);
                match(AS);
                typeIToken = LT(1);
                type_AST = astFactory.create(typeIToken);
                astFactory.addASTChild(ref currentAST, type_AST);
                match(TYPE);
                dataType();
                if (inputState.guessing == 0)
                {
                    astFactory.addASTChild(ref currentAST, returnAST);
                }
                resultSetsDefinition_AST = currentAST.root;
            }
            else if (LA(1) == AS && LA(2) == FOR)
            {
                asIToken3 = LT(1);
                as_AST3 = astFactory.create(asIToken3);
                astFactory.addASTChild(ref currentAST, as_AST3);
                match(AS);
                forIToken = LT(1);
                for_AST = astFactory.create(forIToken);
                astFactory.addASTChild(ref currentAST, for_AST);
                match(FOR);
                xmlIToken = LT(1);
                xml_AST = astFactory.create(xmlIToken);
                astFactory.addASTChild(ref currentAST, xml_AST);
                match(XML);
                resultSetsDefinition_AST = currentAST.root;
            }
            else
            {
                throw new antlr.NoViableAltException(LT(1), getFilename());
            }

            returnAST = resultSetsDefinition_AST;
        }



        /// <summary>
        /// Reads either CHANGES table, expression or VERSION table, (column, ...), (value, ...).
        /// Nothing is added to currentAST while matching; when not guessing, the whole tree is
        /// built at the end, with a layout chosen by whether the CHANGES token was seen. There is
        /// no catch block, so errors propagate to the caller.
        /// </summary>
        public void changeTableParameters()
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST changeTableParameters_AST = null;
            antlr.IToken changesIToken = null;
            antlr.collections.AST changes_AST = null;
            antlr.collections.AST changesTables_AST = null;
            antlr.collections.AST commaChanges_AST = null;
            antlr.collections.AST changeVersion_AST = null;
            antlr.IToken versionIToken = null;
            antlr.collections.AST version_AST = null;
            antlr.collections.AST intablesColumnList_AST = null;
            antlr.collections.AST intablesColumnComma_AST = null;
            antlr.collections.AST intablesValues_AST = null;
            antlr.collections.AST intablesValuesComma_AST = null;

            switch (LA(1))
            {
                case CHANGES:
                    changesIToken = LT(1);
                    changes_AST = astFactory.create(changesIToken);
                    match(CHANGES);
                    objectName();
                    if (inputState.guessing == 0)
                    {
                        changesTables_AST = returnAST;
                    }
                    // The comma between the table and the expression is matched but not kept in
                    // any tree.
                    match(COMMA);
                    expression();
                    if (inputState.guessing == 0)
                    {
                        commaChanges_AST = returnAST;
                    }
                    break;
                case VERSION:
                    versionIToken = LT(1);
                    version_AST = astFactory.create(versionIToken);
                    match(VERSION);
                    objectName();
                    if (inputState.guessing == 0)
                    {
                        changeVersion_AST = returnAST;
                    }
                    match(COMMA);
                    match(LPAREN);
                    // The first column is stored in intablesColumnList_AST. Any further columns
                    // collect in intablesColumnComma_AST, which starts as null.
                    objectName();
                    if (inputState.guessing == 0)
                    {
                        intablesColumnList_AST = returnAST;
                    }
                    for (; ; )
                    {
                        if (!(LA(1) == COMMA))
                        {
                            break;
                        }
                        match(COMMA);
                        objectName();
                        if (inputState.guessing == 0)
                        {
                            // Because make skips null entries, the first extra column stands
                            // alone, and each later one is linked after the last. For (k1, k2, k3)
                            // the list holds k1 and the comma chain holds k2→k3; with a single
                            // column the chain stays null and drops out of the ColumnList node.
                            intablesColumnComma_AST = (antlr.collections.AST)astFactory.make((new ASTArray(3))
                                .add(null)
                                .add(intablesColumnComma_AST)
                                .add(returnAST));
                        }
                    }
                    match(RPAREN);
                    match(COMMA);
                    match(LPAREN);
                    expression();
                    if (inputState.guessing == 0)
                    {
                        intablesValues_AST = returnAST;
                    }
                    // Values are collected the same way as columns. Nothing here compares the
                    // number of columns with the number of values.
                    for (; ; )
                    {
                        if (!(LA(1) == COMMA))
                        {
                            break;
                        }
                        match(COMMA);
                        expression();
                        if (inputState.guessing == 0)
                        {
                            intablesValuesComma_AST = (antlr.collections.AST)astFactory.make((new ASTArray(3))
                                .add(null)
                                .add(intablesValuesComma_AST)
                                .add(returnAST));
                        }
                    }
                    match(RPAREN);
                    break;
                default:
                    {
                        throw new antlr.NoViableAltException(LT(1), getFilename());
                    }
            }
            if (inputState.guessing == 0)
            {
                changeTableParameters_AST = currentAST.root;
                // changes_AST is non-null only after the CHANGES branch, so it decides the layout.
                // CHANGES gives a ChangeTableChanges node over the table, followed by the
                // expression as a sibling. VERSION gives a ChangeTableVersion node over the table,
                // then a ColumnList node and a ValueList node, each holding its first item
                // followed by the remaining chain.
                if (changes_AST != null)
                {
                    changeTableParameters_AST = (antlr.collections.AST)astFactory.make((new ASTArray(3))
                        .add(null)
                        .add((antlr.collections.AST)astFactory.make((new ASTArray(2))
                            .add(NodeByCombiningTokens(ChangeTableChanges, changes_AST))
                            .add(changesTables_AST)))
                        .add(commaChanges_AST));
                }
                else
                {
                    changeTableParameters_AST = (antlr.collections.AST)astFactory.make((new ASTArray(4))
                        .add(null)
                        .add((antlr.collections.AST)astFactory.make((new ASTArray(2))
                            .add(NodeByCombiningTokens(ChangeTableVersion, version_AST))
                            .add(changeVersion_AST)))
                        .add((antlr.collections.AST)astFactory.make((new ASTArray(3))
                            .add(astFactory.create(ChangeTableColumnList, "ColumnList"))
                            .add(intablesColumnList_AST)
                            .add(intablesColumnComma_AST)))
                        .add((antlr.collections.AST)astFactory.make((new ASTArray(3))
                            .add(astFactory.create(ChangeTableValueList, "ValueList"))
                            .add(intablesValues_AST)
                            .add(intablesValuesComma_AST))));
                }
                currentAST.root = changeTableParameters_AST;
                if (changeTableParameters_AST != null && changeTableParameters_AST.getFirstChild() != null)
                {
                    currentAST.child = changeTableParameters_AST.getFirstChild();
                }
                else
                {
                    currentAST.child = changeTableParameters_AST;
                }
                currentAST.advanceChildToEnd();
                changeTableParameters_AST = (antlr.collections.AST)currentAST.root;
            }
            returnAST = changeTableParameters_AST;
        }

        /// <summary>
        /// Reads an alias phrase, optionally followed by ( column aliases ), and returns the alias
        /// tree with the column-alias tree as its sibling. There is no catch block, so errors
        /// propagate to the caller.
        /// </summary>
        public void functionAlias()
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST functionAlias_AST = null;
            antlr.collections.AST alias_AST = null;
            antlr.collections.AST columnAliases_AST = null;
            antlr.IToken rparenIToken = null;
            antlr.collections.AST rparen_AST = null;

            aliasPhrase();
            if (inputState.guessing == 0)
            {
                alias_AST = returnAST;
            }
            // Two-token lookahead: LPAREN followed by a token in tokenSet_184_ starts a
            // column-alias list. Otherwise the alias must end here, with LA(1) in tokenSet_229_
            // and LA(2) in tokenSet_186_; that empty branch consumes nothing, and any other pair
            // of tokens throws.
            if (LA(1) == LPAREN && tokenSet_184_.member(LA(2)))
            {
                match(LPAREN);
                columnAliases();
                if (inputState.guessing == 0)
                {
                    columnAliases_AST = returnAST;
                }
                rparenIToken = LT(1);
                rparen_AST = astFactory.create(rparenIToken);
                match(RPAREN);
            }
            else if (tokenSet_229_.member(LA(1)) && tokenSet_186_.member(LA(2)))
            {
            }
            else
            {
                throw new antlr.NoViableAltException(LT(1), getFilename());
            }
            if (inputState.guessing == 0)
            {
                functionAlias_AST = currentAST.root;
                // The parentheses are not placed in the tree. With no column aliases, make leaves
                // the alias tree alone as the result.
                functionAlias_AST = (antlr.collections.AST)astFactory.make((new ASTArray(3))
                    .add(null)
                    .add(alias_AST)
                    .add(columnAliases_AST));
                // The closing parenthesis's TreeEnd is copied onto the head node, so the
                // parenthesis still sets the head's TreeEnd even though it is not in the tree. A
                // null head is possible only when both parts are null, and in that case this step
                // is skipped.
                if (functionAlias_AST != null && rparen_AST != null)
                {
                    ((Element)functionAlias_AST).TreeEnd = ((Element)rparen_AST).TreeEnd;
                }
                currentAST.root = functionAlias_AST;
                if (functionAlias_AST != null && functionAlias_AST.getFirstChild() != null)
                {
                    currentAST.child = functionAlias_AST.getFirstChild();
                }
                else
                {
                    currentAST.child = functionAlias_AST;
                }
                currentAST.advanceChildToEnd();
                functionAlias_AST = (antlr.collections.AST)currentAST.root;
            }
            returnAST = functionAlias_AST;
        }

        /// <summary>
        /// Reads OPENJSON ( expression [, expression] ) [WITH ...]. OPENJSON and the opening
        /// parenthesis are matched without creating nodes; the result is a sibling chain of the
        /// first expression, the optional second expression and the optional WITH tree.
        /// </summary>
        public void openJSONStatement()
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST openjson_AST = null;
            antlr.collections.AST exp1_AST = null;
            antlr.collections.AST exp2_AST = null;
            antlr.IToken rParen1IToken = null;
            antlr.collections.AST rParen1_AST = null;
            antlr.collections.AST with_AST = null;

            match(OPENJSON);
            match(LPAREN);
            expression();
            if (inputState.guessing == 0)
            {
                exp1_AST = returnAST;
            }
            // After the first argument only COMMA or RPAREN is accepted, so at most two arguments
            // are possible.
            switch (LA(1))
            {
                case COMMA:
                    {
                        match(COMMA);
                        expression();
                        if (0 == inputState.guessing)
                        {
                            exp2_AST = returnAST;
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
            rParen1IToken = LT(1);
            rParen1_AST = astFactory.create(rParen1IToken);
            match(RPAREN);
            // WITH starts the column clause only when LA(2) is in tokenSet_26_. Otherwise the call
            // must end here, with LA(1) in tokenSet_228_ and LA(2) in tokenSet_186_, or
            // NoViableAltException is thrown.
            if (LA(1) == WITH && tokenSet_26_.member(LA(2)))
            {
                openXMLorJSONWith();
                if (inputState.guessing == 0)
                {
                    with_AST = returnAST;
                }
            }
            else if (!tokenSet_228_.member(LA(1)) || !tokenSet_186_.member(LA(2)))
            {
                throw new antlr.NoViableAltException(LT(1), getFilename());
            }
            if (inputState.guessing == 0)
            {
                openjson_AST = currentAST.root;
                // As in fromJoin, m_ObjectsOnly causes a return before the tree is built, leaving
                // returnAST as the last sub-rule set it.
                if (m_ObjectsOnly)
                {
                    return;
                }

                openjson_AST = (antlr.collections.AST)astFactory.make((new ASTArray(4))
                    .add(null)
                    .add(exp1_AST)
                    .add(exp2_AST)
                    .add(with_AST));
                // Without a WITH clause, the closing parenthesis is the last token of the call, so
                // its TreeEnd is copied onto the head node. With a WITH clause, the head node's
                // TreeEnd is left as it is.
                if (with_AST == null)
                {
                    ((Element)openjson_AST).TreeEnd = ((Element)rParen1_AST).TreeEnd;
                }
                currentAST.root = openjson_AST;
                if (openjson_AST != null && openjson_AST.getFirstChild() != null)
                {
                    currentAST.child = openjson_AST.getFirstChild();
                }
                else
                {
                    currentAST.child = openjson_AST;
                }
                currentAST.advanceChildToEnd();
                openjson_AST = (antlr.collections.AST)currentAST.root;
            }
            returnAST = openjson_AST;
        }
        /// <summary>
        /// Has the same structure as openJSONStatement but accepts up to three arguments: OPENXML (
        /// expression [, expression [, expression]] ) [WITH ...]. It uses the same lookahead sets,
        /// the same m_ObjectsOnly return and the same TreeEnd handling.
        /// </summary>
        public void openXMLStatement()
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST openxml_AST = null;
            antlr.collections.AST exp1_AST = null;
            antlr.collections.AST exp2_AST = null;
            antlr.collections.AST exp3_AST = null;
            antlr.IToken rparenIToken = null;
            antlr.collections.AST rparen_AST = null;
            antlr.collections.AST with_AST = null;

            match(OPENXML);
            match(LPAREN);
            expression();
            if (inputState.guessing == 0)
            {
                exp1_AST = returnAST;
            }
            // The switches are nested, so a third expression can only follow a second one. After
            // the first or second expression, any token other than COMMA or RPAREN throws.
            switch (LA(1))
            {
                case COMMA:
                    {
                        match(COMMA);
                        expression();
                        if (inputState.guessing == 0)
                        {
                            exp2_AST = returnAST;
                        }
                        switch (LA(1))
                        {
                            case RPAREN:
                                break;
                            case COMMA:
                                {
                                    match(COMMA);
                                    expression();
                                    if (0 == inputState.guessing)
                                    {
                                        exp3_AST = returnAST;
                                    }
                                    break;
                                }
                            default:
                                {
                                    throw new antlr.NoViableAltException(LT(1), getFilename());
                                }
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
            rparenIToken = LT(1);
            rparen_AST = astFactory.create(rparenIToken);
            match(RPAREN);
            if (LA(1) == WITH && tokenSet_26_.member(LA(2)))
            {
                openXMLorJSONWith();
                if (inputState.guessing == 0)
                {
                    with_AST = returnAST;
                }
            }
            else if (!tokenSet_228_.member(LA(1)) || !tokenSet_186_.member(LA(2)))
            {
                throw new antlr.NoViableAltException(LT(1), getFilename());
            }
            if (inputState.guessing == 0)
            {
                openxml_AST = currentAST.root;
                if (m_ObjectsOnly)
                {
                    return;
                }

                // The five-slot make yields a chain of up to four: the three expressions in order,
                // then the WITH tree, with absent ones skipped.
                openxml_AST = (antlr.collections.AST)astFactory.make((new ASTArray(5))
                    .add(null)
                    .add(exp1_AST)
                    .add(exp2_AST)
                    .add(exp3_AST)
                    .add(with_AST));
                if (with_AST == null)
                {
                    ((Element)openxml_AST).TreeEnd = ((Element)rparen_AST).TreeEnd;
                }
                currentAST.root = openxml_AST;
                if (openxml_AST != null && openxml_AST.getFirstChild() != null)
                {
                    currentAST.child = openxml_AST.getFirstChild();
                }
                else
                {
                    currentAST.child = openxml_AST;
                }
                currentAST.advanceChildToEnd();
                openxml_AST = (antlr.collections.AST)currentAST.root;
            }
            returnAST = openxml_AST;
        }

        /// <summary>
        /// Reads one temporal qualifier: AS OF expression, BETWEEN expression AND expression,
        /// CONTAINED IN (expression, expression), FROM expression TO expression, or ALL. Each piece
        /// is appended to an empty currentAST, giving a flat sibling chain in source order with no
        /// rebuilding step. There is no catch block, so errors propagate to the caller.
        /// </summary>
        public void temporalFromPart()
        {
            returnAST = null;
            ASTPair currentAST = new ASTPair();
            antlr.collections.AST temporal_clause_AST = null;
            antlr.IToken asIToken = null;
            antlr.collections.AST as_AST = null;
            antlr.IToken ofIToken = null;
            antlr.collections.AST of_AST = null;
            antlr.IToken containedIToken = null;
            antlr.collections.AST contained_AST = null;
            antlr.IToken lparen2IToken = null;
            antlr.collections.AST lparen2_AST = null;
            antlr.IToken commaIToken = null;
            antlr.collections.AST comma_AST = null;
            antlr.IToken rparenIToken = null;
            antlr.collections.AST rparen_AST = null;
            antlr.IToken fromIToken = null;
            antlr.collections.AST from_AST = null;
            antlr.IToken toIToken = null;
            antlr.collections.AST to_AST = null;
            antlr.IToken allIToken = null;
            antlr.collections.AST all_AST = null;
            switch (LA(1))
            {
                case AS:
                    {
                        // AS and OF are both kept, so AS OF x gives the chain AS, OF, x.
                        asIToken = LT(1);
                        as_AST = astFactory.create(asIToken);
                        astFactory.addASTChild(ref currentAST, as_AST);
                        match(AS);
                        ofIToken = LT(1);
                        of_AST = astFactory.create(ofIToken);
                        astFactory.addASTChild(ref currentAST, of_AST);
                        match(OF);
                        expression();
                        if (inputState.guessing == 0)
                        {
                            astFactory.addASTChild(ref currentAST, returnAST);
                        }
                        temporal_clause_AST = currentAST.root;
                        break;
                    }
                case BETWEEN:
                    {
                        // BETWEEN and AND are matched without creating nodes, so BETWEEN x AND y
                        // gives just x, y, while FROM x TO y below keeps its keywords and gives
                        // FROM, x, TO, y. While guessing, this branch adds nothing, so its root
                        // stays null.
                        match(BETWEEN);
                        expression();
                        if (inputState.guessing == 0)
                        {
                            astFactory.addASTChild(ref currentAST, returnAST);
                        }
                        match(AND);
                        expression();
                        if (inputState.guessing == 0)
                        {
                            astFactory.addASTChild(ref currentAST, returnAST);
                        }
                        temporal_clause_AST = currentAST.root;
                        break;
                    }
                case CONTAINED:
                    {
                        containedIToken = LT(1);
                        contained_AST = astFactory.create(containedIToken);
                        astFactory.addASTChild(ref currentAST, contained_AST);
                        match(CONTAINED);
                        // IN is matched but not kept, while the parentheses and the comma are
                        // kept, so the chain is CONTAINED, LPAREN, expression, COMMA, expression,
                        // RPAREN.
                        match(IN);
                        lparen2IToken = LT(1);
                        lparen2_AST = astFactory.create(lparen2IToken);
                        astFactory.addASTChild(ref currentAST, lparen2_AST);
                        match(LPAREN);
                        expression();
                        if (inputState.guessing == 0)
                        {
                            astFactory.addASTChild(ref currentAST, returnAST);
                        }
                        commaIToken = LT(1);
                        comma_AST = astFactory.create(commaIToken);
                        astFactory.addASTChild(ref currentAST, comma_AST);
                        match(COMMA);
                        expression();
                        if (inputState.guessing == 0)
                        {
                            astFactory.addASTChild(ref currentAST, returnAST);
                        }
                        rparenIToken = LT(1);
                        rparen_AST = astFactory.create(rparenIToken);
                        astFactory.addASTChild(ref currentAST, rparen_AST);
                        match(RPAREN);
                        temporal_clause_AST = currentAST.root;
                        break;
                    }
                case FROM:
                    {
                        fromIToken = LT(1);
                        from_AST = astFactory.create(fromIToken);
                        astFactory.addASTChild(ref currentAST, from_AST);
                        match(FROM);
                        expression();
                        if (inputState.guessing == 0)
                        {
                            astFactory.addASTChild(ref currentAST, returnAST);
                        }
                        toIToken = LT(1);
                        to_AST = astFactory.create(toIToken);
                        astFactory.addASTChild(ref currentAST, to_AST);
                        match(TO);
                        expression();
                        if (inputState.guessing == 0)
                        {
                            astFactory.addASTChild(ref currentAST, returnAST);
                        }
                        temporal_clause_AST = currentAST.root;
                        break;
                    }
                case ALL:
                    {
                        // ALL has no operands, so its single token node is the whole result.
                        allIToken = LT(1);
                        all_AST = astFactory.create(allIToken);
                        astFactory.addASTChild(ref currentAST, all_AST);
                        match(ALL);
                        temporal_clause_AST = currentAST.root;
                        break;
                    }
                default:
                    {
                        throw new antlr.NoViableAltException(LT(1), getFilename());
                    }
            }
            // The result is the first node of the chain: the first keyword node, or the first
            // expression for BETWEEN.
            returnAST = temporal_clause_AST;
        }
    }
}
