/*
 * Parses pieces of SQL text into ANTLR trees: table hint lists with or without a leading WITH, a
 * WITH clause holding either a property schema or an object name, index lists, FORCESEEK options,
 * comparison operators, GROUP BY items including grouping functions and an empty bracket pair, and
 * comma separated window definitions. Each method reads ahead with LA and LT, consumes tokens with
 * match, and hands its subtree back through the shared returnAST field, which each caller copies
 * right after the call because the next call overwrites it. Nodes are built only while
 * inputState.guessing is zero, so trial parses between mark and rewind can test an alternative
 * without building any tree. Failures surface as NoViableAltException or as the exceptions match
 * throws, and when m_ObjectsOnly is set three methods stop before attaching source positions or
 * wrapping their result.
 */
namespace ZalriLio.DalbeBex.ASTParser
{
	using System;
	using Token = antlr.Token;
	using TokenBuffer = antlr.TokenBuffer;
	using TokenStreamException = antlr.TokenStreamException;
	using TokenStreamIOException = antlr.TokenStreamIOException;
	using ANTLRException = antlr.ANTLRException;
	using LLkParser = antlr.LLkParser;
	using TokenStream = antlr.TokenStream;
	using IToken = antlr.IToken;
	using TokenStreamSelector = antlr.TokenStreamSelector;
	using TokenStreamRetryException = antlr.TokenStreamRetryException;
	using SemanticException = antlr.SemanticException;
	using AST = antlr.collections.AST;
	using RecognitionException = antlr.RecognitionException;
	using NoViableAltException = antlr.NoViableAltException;
	using MismatchedTokenException = antlr.MismatchedTokenException;
	using BitSet = antlr.collections.impl.BitSet;


    internal partial class StructureParser : antlr.LLkParser, IStructureParser
    {

        /// <summary>
        /// Skips a balanced stretch of tokens: any token in tokenSet_252_ is consumed as it is, and
        /// each LPAREN starts a nested call that must end at its own RPAREN. No nodes are made
        /// here, so callers receive a null returnAST.
        /// </summary>
        public void matchedBracketList()
        {
            returnAST = null;
            antlr.collections.AST matchedBracketList_AST = null;

            // Loops until the lookahead is neither in tokenSet_252_ nor LPAREN. For tokens x ( y )
            // ) where x and y are in tokenSet_252_, the loop takes x, recurses for ( y ), and
            // stops at the last RPAREN so the caller can match it.
            while (true)
            {
                if (tokenSet_252_.member(LA(1)))
                {
                    match(tokenSet_252_);
                }
                else if (LA(1) == LPAREN)
                {
                    match(LPAREN);
                    // The nested call returns at the first token it cannot take, and the match on
                    // RPAREN then demands the closing bracket, so an unclosed bracket throws here.
                    matchedBracketList();
                    match(RPAREN);
                }
                else
                {
                    break;
                }
            }

            returnAST = matchedBracketList_AST;
        }

        /// <summary>
        /// Reads one or more aliases separated by commas. The commas make no nodes, and each alias
        /// subtree is chained as a sibling, so the first alias becomes currentAST.root and the rest
        /// follow it.
        /// </summary>
        public void columnAliases()
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST columnAliases_AST = null;


            alias();
            // The guessing counter is raised during trial parses, and checking it for zero keeps a
            // trial from attaching nodes that a rewind would leave behind. The same guard recurs
            // throughout this file.
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }

            while (LA(1) == COMMA)
            {
                match(COMMA);
                alias();
                if (0 == inputState.guessing)
                {
                    astFactory.addASTChild(ref currentAST, returnAST);
                }
            }
            columnAliases_AST = (antlr.collections.AST)currentAST.root;
            returnAST = columnAliases_AST;
        }

        /// <summary>
        /// Builds a WITH node and then appends whatever subOpenXMLorJSONWith produced as its
        /// sibling. No wrapping root is made, so the result is a chain that starts at the WITH
        /// node.
        /// </summary>
        public void openXMLorJSONWith()
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST openXMLorJSONWith_AST = null;

            antlr.collections.AST tmp2548_AST = null;
            // The node is created from LT(1) before match consumes the token, because after the
            // match LT(1) already names the next token.
            tmp2548_AST = (antlr.collections.AST)astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp2548_AST);
            match(WITH);
            subOpenXMLorJSONWith();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            openXMLorJSONWith_AST = (antlr.collections.AST)currentAST.root;
            returnAST = openXMLorJSONWith_AST;
        }

        /// <summary>
        /// Accepts a bracketed schema, a bracketed object name, or a bare object name. In the
        /// bracketed forms both bracket tokens become nodes, so the result reads LPAREN, content,
        /// RPAREN as siblings.
        /// </summary>
        public void subOpenXMLorJSONWith()
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST subOpenXMLorJSONWith_AST = null;

            if (LA(1) == LPAREN)
            {
                antlr.collections.AST tmp2549_AST = null;
                tmp2549_AST = (antlr.collections.AST)astFactory.create(LT(1));
                astFactory.addASTChild(ref currentAST, tmp2549_AST);
                match(LPAREN);

                //Try Schema definition
                bool synPredMatched1572 = false;
                // The trial runs only when the two lookahead tokens fit tokenSet_30_ and
                // tokenSet_253_; otherwise synPredMatched1572 stays false and the object name
                // branch is checked next. The trial asks whether an identifier followed by a data
                // type can be parsed, and success picks the schema form.
                if (((tokenSet_30_.member(LA(1))) && (tokenSet_253_.member(LA(2)))))
                {
                    // mark records the stream position so that rewind can restore it whether the
                    // trial succeeds or throws. Raising guessing turns off node building inside
                    // the trial.
                    int _m1572 = mark();
                    synPredMatched1572 = true;
                    inputState.guessing++;
                    try
                    {
                        {
                        identifier();
                        dataType();
                        }
                    }
                    catch (antlr.RecognitionException )
                    {
                        // A failing trial is not an error here; it only rules out the schema
                        // alternative.
                        synPredMatched1572 = false;
                    }
                    // Both steps run on either outcome, so the branch chosen below parses from the
                    // same tokens the trial saw.
                    rewind(_m1572);
                    inputState.guessing--;
                }
                if (synPredMatched1572)
                {
                    schemaDefinition();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                }
                else if (tokenSet_38_.member(LA(1)) && tokenSet_254_.member(LA(2)))
                {
                    // Reached when the trial failed but the lookahead pair fits tokenSet_38_ and
                    // tokenSet_254_. The object name then sits between the two bracket nodes.
                    objectName();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                }
                else
                {
                    // Neither a schema nor an object name can start here, so the bracketed form is
                    // rejected before any closing bracket is looked for.
                    throw new antlr.NoViableAltException(LT(1), getFilename());
                }

                antlr.collections.AST tmp2550_AST = null;
                tmp2550_AST = (antlr.collections.AST)astFactory.create(LT(1));
                astFactory.addASTChild(ref currentAST, tmp2550_AST);
                match(RPAREN);
                subOpenXMLorJSONWith_AST = (antlr.collections.AST)currentAST.root;
            }
            else if (tokenSet_38_.member(LA(1)))
            {
                // Without a bracket only an object name is allowed, and it is chosen by
                // tokenSet_38_ on the first token alone.
                objectName();
                if (0 == inputState.guessing)
                {
                    astFactory.addASTChild(ref currentAST, returnAST);
                }
                subOpenXMLorJSONWith_AST = (antlr.collections.AST)currentAST.root;
            }
            else
            {
                throw new antlr.NoViableAltException(LT(1), getFilename());
            }

            returnAST = subOpenXMLorJSONWith_AST;
        }

        /// <summary>
        /// Parses comma separated entries, each a tableProperty optionally followed by a string
        /// literal or a Variable and then optionally by AS JSON. Unlike the other lists in this
        /// file the commas are kept as nodes, so the result is one flat sibling chain of
        /// properties, literals, variables, AS, JSON and commas.
        /// </summary>
        public void schemaDefinition()
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST schemaDefinition_AST = null;

            tableProperty();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            // Token types 1397 and 1398 both go to stringLiteral. When no literal or variable is
            // present only AS, COMMA or RPAREN may follow the property, and any other token
            // throws.
            switch (LA(1))
            {
                case 1397:
                case 1398:
                    {
                        stringLiteral();
                        if (0 == inputState.guessing)
                        {
                            astFactory.addASTChild(ref currentAST, returnAST);
                        }
                        break;
                    }
                case Variable:
                    {
                        antlr.collections.AST tmp2551_AST = null;
                        tmp2551_AST = (antlr.collections.AST)astFactory.create(LT(1));
                        astFactory.addASTChild(ref currentAST, tmp2551_AST);
                        match(Variable);
                        break;
                    }
                case AS:
                case COMMA:
                case RPAREN:
                    {
                        break;
                    }
                default:
                    {
                        throw new antlr.NoViableAltException(LT(1), getFilename());
                    }
            }

            // AS must be followed by JSON. After this optional pair an entry ends only at COMMA or
            // RPAREN, and the RPAREN is left for subOpenXMLorJSONWith to match.
            switch (LA(1))
            {
                case AS:
                    {
                        antlr.collections.AST tmp2552_AST = null;
                        tmp2552_AST = (antlr.collections.AST)astFactory.create(LT(1));
                        astFactory.addASTChild(ref currentAST, tmp2552_AST);
                        match(AS);
                        antlr.collections.AST tmp2553_AST = null;
                        tmp2553_AST = (antlr.collections.AST)astFactory.create(LT(1));
                        astFactory.addASTChild(ref currentAST, tmp2553_AST);
                        match(JSON);
                        break;
                    }
                case COMMA:
                case RPAREN:
                    {
                        break;
                    }
                default:
                    {
                        throw new antlr.NoViableAltException(LT(1), getFilename());
                    }
            }

            // Each further entry repeats the same two optional steps. The loop ends at the first
            // token that is not COMMA.
            while (LA(1) == COMMA)
            {
                antlr.collections.AST tmp2554_AST = null;
                tmp2554_AST = (antlr.collections.AST)astFactory.create(LT(1));
                astFactory.addASTChild(ref currentAST, tmp2554_AST);
                match(COMMA);
                tableProperty();
                if (0 == inputState.guessing)
                {
                    astFactory.addASTChild(ref currentAST, returnAST);
                }
                {
                    switch (LA(1))
                    {
                        case 1397:
                        case 1398:
                            {
                                stringLiteral();
                                if (0 == inputState.guessing)
                                {
                                    astFactory.addASTChild(ref currentAST, returnAST);
                                }
                                break;
                            }
                        case Variable:
                            {
                                antlr.collections.AST tmp2555_AST = null;
                                tmp2555_AST = (antlr.collections.AST)astFactory.create(LT(1));
                                astFactory.addASTChild(ref currentAST, tmp2555_AST);
                                match(Variable);
                                break;
                            }
                        case AS:
                        case COMMA:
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
                switch (LA(1))
                {
                    case AS:
                        {
                            antlr.collections.AST tmp2556_AST = null;
                            tmp2556_AST = (antlr.collections.AST)astFactory.create(LT(1));
                            astFactory.addASTChild(ref currentAST, tmp2556_AST);
                            match(AS);
                            antlr.collections.AST tmp2557_AST = null;
                            tmp2557_AST = (antlr.collections.AST)astFactory.create(LT(1));
                            astFactory.addASTChild(ref currentAST, tmp2557_AST);
                            match(JSON);
                            break;
                        }
                    case COMMA:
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

            schemaDefinition_AST = (antlr.collections.AST)currentAST.root;
            returnAST = schemaDefinition_AST;
        }

        /// <summary>
        /// Reads hints that are not enclosed in brackets, at least one, and wraps the chain under a
        /// TableHintList node. A comma between hints is optional: the switch consumes a COMMA when
        /// there is one, and for any of the listed token types it consumes nothing and goes
        /// straight to tableHint.
        /// </summary>
        public void tableHintListNB()
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST tableHintListNB_AST = null;

            tableHint();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }

            // The loop runs while LA(1) is in tokenSet_250_. A comma must be followed by another
            // hint because tableHint is called right after it, and a token in tokenSet_250_ that
            // is neither COMMA nor a listed case reaches the default and throws.
            while (tokenSet_250_.member(LA(1)))
            {
                switch (LA(1))
                {
                    case COMMA:
                        {
                            match(COMMA);
                            break;
                        }
                    case 815:
                    case 1123:
                    case 1338:
                    case FORCESEEK:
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
                        {
                            break;
                        }
                    default:
                        {
                            throw new antlr.NoViableAltException(LT(1), getFilename());
                        }
                }
                tableHint();
                if (0 == inputState.guessing)
                {
                    astFactory.addASTChild(ref currentAST, returnAST);
                }
            }
            // Puts the collected siblings under a new TableHintList node, so two hints give one
            // TableHintList with two children instead of two separate top nodes.
            if (0 == inputState.guessing)
            {
                tableHintListNB_AST = (antlr.collections.AST)currentAST.root;
                tableHintListNB_AST = (antlr.collections.AST)astFactory.make((antlr.collections.AST)astFactory.create(TableHintList, "TableHintList"), tableHintListNB_AST);
                currentAST.root = tableHintListNB_AST;
                // Points currentAST.child at the last child of the new root, or at the root itself
                // when it has no children, so any later addASTChild would append at the end. The
                // same repositioning follows every root replacement in this file.
                if (((null != tableHintListNB_AST) && (null != tableHintListNB_AST.getFirstChild())))
                {
                    currentAST.child = tableHintListNB_AST.getFirstChild();
                }
                else
                {
                    currentAST.child = tableHintListNB_AST;

                }                currentAST.advanceChildToEnd();
            }
            tableHintListNB_AST = (antlr.collections.AST)currentAST.root;
            returnAST = tableHintListNB_AST;
        }

        /// <summary>
        /// Accepts table hints in two forms: WITH followed by a bracketed list, or a bracketed list
        /// alone. Both forms use tableHintList, so the bracket handling and the TableHintList root
        /// are shared, and only the first form adds a WITH node.
        /// </summary>
        public void withTableHints()
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST withTableHints_AST = null;
            antlr.IToken with = null;
            antlr.collections.AST with_AST = null;
            antlr.collections.AST tableHints_AST = null;
            antlr.collections.AST tableHints_AST2 = null;

            {
                switch (LA(1))
                {
                    case WITH:
                        {
                            // The WITH token is kept in with before match so that a node can be
                            // made from it.
                            with = LT(1);
                            with_AST = (antlr.collections.AST)astFactory.create(with);
                            match(WITH);
                            tableHintList();
                            if (0 == inputState.guessing)
                            {
                                tableHints_AST = (antlr.collections.AST)returnAST;
                            }
                            if (0 == inputState.guessing)
                            {
                                withTableHints_AST = (antlr.collections.AST)currentAST.root;
                                // With a null root, make promotes the TableHintList tree to the
                                // top and links the WITH node after it as a sibling, so in the
                                // result the WITH keyword follows the list instead of heading it.
                                withTableHints_AST = (antlr.collections.AST)astFactory.make(null, tableHints_AST, with_AST);
                                currentAST.root = withTableHints_AST;
                                if (((null != withTableHints_AST) && (null != withTableHints_AST.getFirstChild())))
                                {
                                    currentAST.child = withTableHints_AST.getFirstChild();
                                }
                                else
                                {
                                    currentAST.child = withTableHints_AST;

                                }                                currentAST.advanceChildToEnd();
                            }
                            withTableHints_AST = (antlr.collections.AST)currentAST.root;
                            break;
                        }
                    case LPAREN:
                        {
                            // The bracketed list alone is the whole result. Adding it as a child
                            // and then replacing the root leaves the same TableHintList tree in
                            // returnAST.
                            tableHintList();
                            if (0 == inputState.guessing)
                            {
                                tableHints_AST2 = (antlr.collections.AST)returnAST;
                                astFactory.addASTChild(ref currentAST, returnAST);
                            }
                            if (0 == inputState.guessing)
                            {
                                withTableHints_AST = (antlr.collections.AST)currentAST.root;
                                withTableHints_AST = tableHints_AST2;
                                currentAST.root = withTableHints_AST;
                                if (((null != withTableHints_AST) && (null != withTableHints_AST.getFirstChild())))
                                {
                                    currentAST.child = withTableHints_AST.getFirstChild();
                                }
                                else
                                {
                                    currentAST.child = withTableHints_AST;

                                }                                currentAST.advanceChildToEnd();
                            }
                            withTableHints_AST = (antlr.collections.AST)currentAST.root;
                            break;
                        }
                    default:
                        {
                            throw new antlr.NoViableAltException(LT(1), getFilename());
                        }
                }
            }
            returnAST = withTableHints_AST;
        }

        /// <summary>
        /// Requires a bracketed hint list. The brackets make no nodes of their own, and their
        /// tokens are kept in tmp2563_AST and tmp2564_AST only so that the TableHintList node can
        /// take TreeStart from the opening bracket and TreeEnd from the closing one, spanning the
        /// whole bracketed text.
        /// </summary>
        public void tableHintList()
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST tableHintList_AST = null;
            antlr.collections.AST hintList_AST = null;
            antlr.collections.AST hints_AST = null;
            antlr.collections.AST tmp2563_AST = null;
            tmp2563_AST = (antlr.collections.AST)astFactory.create(LT(1));
            match(LPAREN);
            // tableHint is always called once before tableHints, whose loop may add no further
            // hints.
            tableHint();
            if (0 == inputState.guessing)
            {
                hintList_AST = (antlr.collections.AST)returnAST;
            }
            tableHints();
            if (0 == inputState.guessing)
            {
                hints_AST = (antlr.collections.AST)returnAST;
            }
            antlr.collections.AST tmp2564_AST = null;
            tmp2564_AST = (antlr.collections.AST)astFactory.create(LT(1));
            match(RPAREN);
            if (0 == inputState.guessing)
            {
                tableHintList_AST = (antlr.collections.AST)currentAST.root;
                // hintList_AST and hints_AST become children of the new node, and because
                // hints_AST is already a sibling chain every further hint follows the first. When
                // tableHints found nothing its result is null, and make skips it.
                tableHintList_AST = (antlr.collections.AST)astFactory.make((antlr.collections.AST)astFactory.create(TableHintList, "TableHintList"), hintList_AST, hints_AST);
                // With m_ObjectsOnly set the method leaves here, before positions are copied and
                // before returnAST is assigned, so the caller sees what tableHints last stored in
                // returnAST.
                if (m_ObjectsOnly) return;
                ((ZalriLio.DalbeBex.ASTParser.Syntax.Element)tableHintList_AST).TreeStart = ((ZalriLio.DalbeBex.ASTParser.Syntax.Element)tmp2563_AST).TreeStart;
                ((ZalriLio.DalbeBex.ASTParser.Syntax.Element)tableHintList_AST).TreeEnd = ((ZalriLio.DalbeBex.ASTParser.Syntax.Element)tmp2564_AST).TreeEnd;
                currentAST.root = tableHintList_AST;
                if (((null != tableHintList_AST) && (null != tableHintList_AST.getFirstChild())))
                {
                    currentAST.child = tableHintList_AST.getFirstChild();
                }
                else
                {
                    currentAST.child = tableHintList_AST;

                }                currentAST.advanceChildToEnd();
            }
            tableHintList_AST = (antlr.collections.AST)currentAST.root;
            returnAST = tableHintList_AST;
        }

        /// <summary>
        /// Reads zero or more hints with the same optional-comma rule as tableHintListNB and chains
        /// them as siblings without a root. When no hint follows, the result is null.
        /// </summary>
        public void tableHints()
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST tableHints_AST = null;

            while (tokenSet_250_.member(LA(1)))
            {
                switch (LA(1))
                {
                    case COMMA:
                        {
                            match(COMMA);
                            break;
                        }
                    case 815:
                    case 1123:
                    case 1338:
                    case FORCESEEK:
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
                        {
                            break;
                        }
                    default:
                        {
                            throw new antlr.NoViableAltException(LT(1), getFilename());
                        }
                }
                tableHint();
                if (0 == inputState.guessing)
                {
                    astFactory.addASTChild(ref currentAST, returnAST);
                }
            }
            tableHints_AST = (antlr.collections.AST)currentAST.root;
            returnAST = tableHints_AST;
        }

        /// <summary>
        /// Reads a comma separated list of at least one item, each an identifier or an Integer
        /// token, and wraps the items under an IndexList node; the commas make no nodes. For
        /// example, an identifier, a comma and an integer give IndexList with two children in that
        /// order.
        /// </summary>
        public void indexList()
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST indexList_AST = null;

            {
                // tokenSet_2_ is tested first for an identifier, then Integer, and any other token
                // throws.
                if (tokenSet_2_.member(LA(1)))
                {
                    identifier();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                }
                else if (LA(1) == Integer)
                {
                    antlr.collections.AST tmp2565_AST = null;
                    tmp2565_AST = (antlr.collections.AST)astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp2565_AST);
                    match(Integer);
                }
                else
                {
                    throw new antlr.NoViableAltException(LT(1), getFilename());
                }
            }

            while (LA(1) == COMMA)
            {
                match(COMMA);
                {
                    if (tokenSet_2_.member(LA(1)))
                    {
                        identifier();
                        if (0 == inputState.guessing)
                        {
                            astFactory.addASTChild(ref currentAST, returnAST);
                        }
                    }
                    else if (LA(1) == Integer)
                    {
                        antlr.collections.AST tmp2566_AST = null;
                        tmp2566_AST = (antlr.collections.AST)astFactory.create(LT(1));
                        astFactory.addASTChild(ref currentAST, tmp2566_AST);
                        match(Integer);
                    }
                    else
                    {
                        throw new antlr.NoViableAltException(LT(1), getFilename());
                    }
                }
            }
            if (0 == inputState.guessing)
            {
                indexList_AST = (antlr.collections.AST)currentAST.root;
                // Only the type is passed to create here, unlike the TableHintList node, which
                // also gets a text.
                indexList_AST = (antlr.collections.AST)astFactory.make((antlr.collections.AST)astFactory.create(IndexList), indexList_AST);
                currentAST.root = indexList_AST;
                if (((null != indexList_AST) && (null != indexList_AST.getFirstChild())))
                {
                    currentAST.child = indexList_AST.getFirstChild();
                }
                else
                {
                    currentAST.child = indexList_AST;

                }                currentAST.advanceChildToEnd();
            }
            indexList_AST = (antlr.collections.AST)currentAST.root;
            returnAST = indexList_AST;
        }

        /// <summary>
        /// Reads FORCESEEK and then an optional bracketed part made of an index, given as an
        /// identifier or an Integer, followed by a column list that must not be empty. Every token,
        /// the brackets included, becomes a sibling node after the FORCESEEK node.
        /// </summary>
        public void forceSeek()
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST forceSeek_AST = null;

            antlr.collections.AST tmp2567_AST = null;
            tmp2567_AST = (antlr.collections.AST)astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp2567_AST);
            match(FORCESEEK);

            {
                // Two tokens of lookahead select the bracketed form, so a bracket whose next token
                // is not in tokenSet_21_ is not taken as part of FORCESEEK.
                if (((LA(1) == LPAREN)) && (tokenSet_21_.member(LA(2))))
                {
                    antlr.collections.AST tmp2568_AST = null;
                    tmp2568_AST = (antlr.collections.AST)astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp2568_AST);
                    match(LPAREN);
                    {
                        if (tokenSet_2_.member(LA(1)))
                        {
                            identifier();
                            if (0 == inputState.guessing)
                            {
                                astFactory.addASTChild(ref currentAST, returnAST);
                            }
                        }
                        else if (LA(1) == Integer)
                        {
                            antlr.collections.AST tmp2569_AST = null;
                            tmp2569_AST = (antlr.collections.AST)astFactory.create(LT(1));
                            astFactory.addASTChild(ref currentAST, tmp2569_AST);
                            match(Integer);
                        }
                        else
                        {
                            throw new antlr.NoViableAltException(LT(1), getFilename());
                        }
                    }
                    columnListNotEmpty();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                    antlr.collections.AST tmp2570_AST = null;
                    tmp2570_AST = (antlr.collections.AST)astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp2570_AST);
                    match(RPAREN);
                }
                else if (!(tokenSet_255_.member(LA(1))) || !(tokenSet_186_.member(LA(2))))
                {
                    // Without the bracketed form, FORCESEEK stands alone only when LA(1) is in
                    // tokenSet_255_ and LA(2) is in tokenSet_186_; any other pair throws here.
                    throw new antlr.NoViableAltException(LT(1), getFilename());
                }
            }
            forceSeek_AST = (antlr.collections.AST)currentAST.root;
            returnAST = forceSeek_AST;
        }

        /// <summary>
        /// Reads a comparison operator of one or two tokens. Each token becomes its own sibling
        /// node, so LESSTHAN followed by GREATERTHAN yields two nodes, not one.
        /// </summary>
        public void compOperator()
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST compOperator_AST = null;

            // The first token picks the branch: EQUALS, BANG, GREATERTHAN, LESSTHAN, LOJ or ROJ,
            // and any other token throws. LOJ and ROJ are taken alone, without a check on the
            // token after them.
            switch (LA(1))
            {
                case EQUALS:
                    {
                        antlr.collections.AST tmp2571_AST = null;
                        tmp2571_AST = (antlr.collections.AST)astFactory.create(LT(1));
                        astFactory.addASTChild(ref currentAST, tmp2571_AST);
                        match(EQUALS);
                        {
                            // After EQUALS the only accepted continuations are end of input, which
                            // consumes nothing, or two PERCENT tokens in a row; any other next
                            // token throws.
                            switch (LA(1))
                            {
                                case antlr.Token.EOF_TYPE:
                                    {
                                        break;
                                    }
                                case PERCENT:
                                    {
                                        antlr.collections.AST tmp2572_AST = null;
                                        tmp2572_AST = (antlr.collections.AST)astFactory.create(LT(1));
                                        astFactory.addASTChild(ref currentAST, tmp2572_AST);
                                        match(PERCENT);
                                        antlr.collections.AST tmp2573_AST = null;
                                        tmp2573_AST = (antlr.collections.AST)astFactory.create(LT(1));
                                        astFactory.addASTChild(ref currentAST, tmp2573_AST);
                                        match(PERCENT);
                                        break;
                                    }
                                default:
                                    {
                                        throw new antlr.NoViableAltException(LT(1), getFilename());
                                    }
                            }
                        }
                        compOperator_AST = (antlr.collections.AST)currentAST.root;
                        break;
                    }
                case BANG:
                    {
                        {
                            antlr.collections.AST tmp2574_AST = null;
                            tmp2574_AST = (antlr.collections.AST)astFactory.create(LT(1));
                            astFactory.addASTChild(ref currentAST, tmp2574_AST);
                            match(BANG);
                            {
                                // BANG must be followed by EQUALS, LESSTHAN or GREATERTHAN. Unlike
                                // the other branches, end of input is not accepted here.
                                switch (LA(1))
                                {
                                    case EQUALS:
                                        {
                                            antlr.collections.AST tmp2575_AST = null;
                                            tmp2575_AST = (antlr.collections.AST)astFactory.create(LT(1));
                                            astFactory.addASTChild(ref currentAST, tmp2575_AST);
                                            match(EQUALS);
                                            break;
                                        }
                                    case LESSTHAN:
                                        {
                                            antlr.collections.AST tmp2576_AST = null;
                                            tmp2576_AST = (antlr.collections.AST)astFactory.create(LT(1));
                                            astFactory.addASTChild(ref currentAST, tmp2576_AST);
                                            match(LESSTHAN);
                                            break;
                                        }
                                    case GREATERTHAN:
                                        {
                                            antlr.collections.AST tmp2577_AST = null;
                                            tmp2577_AST = (antlr.collections.AST)astFactory.create(LT(1));
                                            astFactory.addASTChild(ref currentAST, tmp2577_AST);
                                            match(GREATERTHAN);
                                            break;
                                        }
                                    default:
                                        {
                                            throw new antlr.NoViableAltException(LT(1), getFilename());
                                        }
                                }
                            }
                            compOperator_AST = (antlr.collections.AST)currentAST.root;
                            break;
                        }
                    }
                case GREATERTHAN:
                    {
                        antlr.collections.AST tmp2578_AST = null;
                        tmp2578_AST = (antlr.collections.AST)astFactory.create(LT(1));
                        astFactory.addASTChild(ref currentAST, tmp2578_AST);
                        match(GREATERTHAN);
                        {
                            // GREATERTHAN may stand alone only at end of input; otherwise it must
                            // pair with EQUALS.
                            switch (LA(1))
                            {
                                case antlr.Token.EOF_TYPE:
                                    {
                                        break;
                                    }
                                case EQUALS:
                                    {
                                        antlr.collections.AST tmp2579_AST = null;
                                        tmp2579_AST = (antlr.collections.AST)astFactory.create(LT(1));
                                        astFactory.addASTChild(ref currentAST, tmp2579_AST);
                                        match(EQUALS);
                                        break;
                                    }
                                default:
                                    {
                                        throw new antlr.NoViableAltException(LT(1), getFilename());
                                    }
                            }
                        }
                        compOperator_AST = (antlr.collections.AST)currentAST.root;
                        break;
                    }
                case LESSTHAN:
                    {
                        antlr.collections.AST tmp2580_AST = null;
                        tmp2580_AST = (antlr.collections.AST)astFactory.create(LT(1));
                        astFactory.addASTChild(ref currentAST, tmp2580_AST);
                        match(LESSTHAN);
                        {
                            // LESSTHAN accepts EQUALS, GREATERTHAN or end of input after it, which
                            // gives three forms.
                            switch (LA(1))
                            {
                                case EQUALS:
                                    {
                                        antlr.collections.AST tmp2581_AST = null;
                                        tmp2581_AST = (antlr.collections.AST)astFactory.create(LT(1));
                                        astFactory.addASTChild(ref currentAST, tmp2581_AST);
                                        match(EQUALS);
                                        break;
                                    }
                                case antlr.Token.EOF_TYPE:
                                    {
                                        break;
                                    }
                                case GREATERTHAN:
                                    {
                                        antlr.collections.AST tmp2582_AST = null;
                                        tmp2582_AST = (antlr.collections.AST)astFactory.create(LT(1));
                                        astFactory.addASTChild(ref currentAST, tmp2582_AST);
                                        match(GREATERTHAN);
                                        break;
                                    }
                                default:
                                    {
                                        throw new antlr.NoViableAltException(LT(1), getFilename());
                                    }
                            }
                        }
                        compOperator_AST = (antlr.collections.AST)currentAST.root;
                        break;
                    }
                case LOJ:
                    {
                        antlr.collections.AST tmp2583_AST = null;
                        tmp2583_AST = (antlr.collections.AST)astFactory.create(LT(1));
                        astFactory.addASTChild(ref currentAST, tmp2583_AST);
                        match(LOJ);
                        compOperator_AST = (antlr.collections.AST)currentAST.root;
                        break;
                    }
                case ROJ:
                    {
                        antlr.collections.AST tmp2584_AST = null;
                        tmp2584_AST = (antlr.collections.AST)astFactory.create(LT(1));
                        astFactory.addASTChild(ref currentAST, tmp2584_AST);
                        match(ROJ);
                        compOperator_AST = (antlr.collections.AST)currentAST.root;
                        break;
                    }
                default:
                    {
                        throw new antlr.NoViableAltException(LT(1), getFilename());
                    }
            }
            returnAST = compOperator_AST;
        }

        /// <summary>
        /// Reads one or more grouping items separated by commas into a sibling chain headed by the
        /// first item, and the commas make no nodes. groupByMultipleExpressions relies on this
        /// chain shape to tell one item from several.
        /// </summary>
        public void groupByExpressionList()
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST groupByExpressionList_AST = null;

            groupByExpression();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }

            while (LA(1) == COMMA)
            {
                match(COMMA);
                groupByExpression();
                if (0 == inputState.guessing)
                {
                    astFactory.addASTChild(ref currentAST, returnAST);
                }
            }
            groupByExpressionList_AST = (antlr.collections.AST)currentAST.root;
            returnAST = groupByExpressionList_AST;
        }

        /// <summary>
        /// Parses one GROUP BY item, trying in fixed order: a function named grouping, cube or
        /// rollup, then an empty bracket pair, then a plain expression confirmed by a trial parse,
        /// and last a bracketed item parsed recursively.
        /// </summary>
        public void groupByExpression()
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST groupByExpression_AST = null;
            antlr.collections.AST groupingFunctionName_AST = null;
            antlr.collections.AST alias_AST = null;
            antlr.collections.AST parameters_AST = null;
            antlr.collections.AST expression_AST = null;
            antlr.collections.AST inner_expression_AST = null;

            // The text of LT(1) is lower-cased with the invariant culture so the name test below
            // ignores case, and ROLLUP, Rollup and rollup all qualify.
            string TokenText = LT(1).getText().ToLowerInvariant();

            // All three conditions must hold: the first token is in tokenSet_2_, the second is in
            // tokenSet_256_, and the text is one of the three names.
            if (tokenSet_2_.member(LA(1))
                 && tokenSet_256_.member(LA(2))
                 && (TokenText.Equals("grouping") || TokenText.Equals("cube") || TokenText.Equals("rollup")))
            {
                identifier();
                if (0 == inputState.guessing)
                {
                    groupingFunctionName_AST = (antlr.collections.AST)returnAST;
                }
                {
                    // An optional second word is read when LA(1) is in tokenSet_2_ and kept in
                    // alias_AST. If the next token is already LPAREN there is no second word, and
                    // any other token throws. For ROLLUP ( a , b ) the name is rollup, there is no
                    // second word, and the bracket goes to groupByFunctionParameters.
                    if (tokenSet_2_.member(LA(1)))
                    {
                        identifier();
                        if (0 == inputState.guessing)
                        {
                            alias_AST = (antlr.collections.AST)returnAST;
                        }
                    }
                    else if (LA(1) != LPAREN)
                    {
                        throw new antlr.NoViableAltException(LT(1), getFilename());
                    }
                }
                groupByFunctionParameters();
                if (0 == inputState.guessing)
                {
                    parameters_AST = (antlr.collections.AST)returnAST;
                }
                if (0 == inputState.guessing)
                {
                    groupByExpression_AST = (antlr.collections.AST)currentAST.root;
                    // Builds Expression over Function, whose children are ObjectName and then the
                    // parameter tree. ObjectName holds the node that NodeByCombiningTokens builds
                    // with type Keyword from the name and the optional second word.
                    groupByExpression_AST = (antlr.collections.AST)astFactory.make((antlr.collections.AST)astFactory.create(Expression, "Expression"), (antlr.collections.AST)astFactory.make((antlr.collections.AST)astFactory.create(Function, "Function"), (antlr.collections.AST)astFactory.make((antlr.collections.AST)astFactory.create(ObjectName, "ObjectName"), (antlr.collections.AST)astFactory.make(NodeByCombiningTokens(Keyword, new antlr.collections.AST[] { groupingFunctionName_AST, alias_AST }))), parameters_AST));
                    currentAST.root = groupByExpression_AST;
                    if (((null != groupByExpression_AST) && (null != groupByExpression_AST.getFirstChild())))
                    {
                        currentAST.child = groupByExpression_AST.getFirstChild();
                    }
                    else
                    {
                        currentAST.child = groupByExpression_AST;

                    }                    currentAST.advanceChildToEnd();
                }
                groupByExpression_AST = (antlr.collections.AST)currentAST.root;
            }
            else
            {
                // An empty bracket pair is its own item. The two bracket tokens get no nodes of
                // their own and are handed to NodeByCombiningTokens with type GrandTotal, under an
                // Expression root.
                if (((LA(1) == LPAREN)) && ((LA(2) == RPAREN)) && ((LA(2) == RPAREN)))
                {
                    antlr.collections.AST tmp2587_AST = null;
                    tmp2587_AST = (antlr.collections.AST)astFactory.create(LT(1));
                    match(LPAREN);
                    antlr.collections.AST tmp2588_AST = null;
                    tmp2588_AST = (antlr.collections.AST)astFactory.create(LT(1));
                    match(RPAREN);
                    if (0 == inputState.guessing)
                    {
                        groupByExpression_AST = (antlr.collections.AST)currentAST.root;
                        groupByExpression_AST = (antlr.collections.AST)astFactory.make((antlr.collections.AST)astFactory.create(Expression, "Expression"), NodeByCombiningTokens(GrandTotal, new antlr.collections.AST[] { tmp2587_AST, tmp2588_AST }));
                        currentAST.root = groupByExpression_AST;
                        if (((null != groupByExpression_AST) && (null != groupByExpression_AST.getFirstChild())))
                        {
                            currentAST.child = groupByExpression_AST.getFirstChild();
                        }
                        else
                        {
                            currentAST.child = groupByExpression_AST;

                        }                        currentAST.advanceChildToEnd();
                    }
                    groupByExpression_AST = (antlr.collections.AST)currentAST.root;
                }
                else
                {
                    // The trial parses a whole expression from the current position and rewinds,
                    // and only if it succeeds is expression parsed again for real. It runs only
                    // when the lookahead pair fits tokenSet_40_ and tokenSet_257_.
                    bool synPredMatched1626 = false;
                    if (((tokenSet_40_.member(LA(1))) && (tokenSet_257_.member(LA(2)))))
                    {
                        int _m1626 = mark();
                        synPredMatched1626 = true;
                        inputState.guessing++;
                        try
                        {
                            {
                                expression();
                            }
                        }
                        catch (antlr.RecognitionException )
                        {
                            synPredMatched1626 = false;
                        }
                        rewind(_m1626);
                        inputState.guessing--;
                    }
                    // The expression tree becomes the item itself, with no extra root.
                    if (synPredMatched1626)
                    {
                        {
                            expression();
                            if (0 == inputState.guessing)
                            {
                                expression_AST = (antlr.collections.AST)returnAST;
                            }
                            if (0 == inputState.guessing)
                            {
                                groupByExpression_AST = (antlr.collections.AST)currentAST.root;
                                groupByExpression_AST = expression_AST;
                                currentAST.root = groupByExpression_AST;
                                if (((null != groupByExpression_AST) && (null != groupByExpression_AST.getFirstChild())))
                                {
                                    currentAST.child = groupByExpression_AST.getFirstChild();
                                }
                                else
                                {
                                    currentAST.child = groupByExpression_AST;

                                }                                currentAST.advanceChildToEnd();
                            }
                            groupByExpression_AST = (antlr.collections.AST)currentAST.root;
                        }
                    }
                    else if (((LA(1) == LPAREN)) && (tokenSet_40_.member(LA(2))))
                    {
                        // Used when the expression trial failed and a bracket comes before a token
                        // in tokenSet_40_. The brackets are consumed without nodes and the inner
                        // item, from a recursive call, becomes the result, so if the trial rejects
                        // ( ROLLUP ( a ) ) this branch returns the same tree ROLLUP ( a ) alone
                        // would give.
                        match(LPAREN);
                        groupByExpression();
                        if (0 == inputState.guessing)
                        {
                            inner_expression_AST = (antlr.collections.AST)returnAST;
                        }
                        match(RPAREN);
                        if (0 == inputState.guessing)
                        {
                            groupByExpression_AST = (antlr.collections.AST)currentAST.root;
                            groupByExpression_AST = inner_expression_AST;
                            currentAST.root = groupByExpression_AST;
                            if (((null != groupByExpression_AST) && (null != groupByExpression_AST.getFirstChild())))
                            {
                                currentAST.child = groupByExpression_AST.getFirstChild();
                            }
                            else
                            {
                                currentAST.child = groupByExpression_AST;

                            }                            currentAST.advanceChildToEnd();
                        }
                        groupByExpression_AST = (antlr.collections.AST)currentAST.root;
                    }
                    else
                    {
                        throw new antlr.NoViableAltException(LT(1), getFilename());
                    }

                }
            }
            returnAST = groupByExpression_AST;
        }

        /// <summary>
        /// Reads a bracketed parameter list and wraps it under a Parameters node whose TreeStart
        /// and TreeEnd come from the opening and closing brackets; the bracket tokens make no nodes
        /// themselves.
        /// </summary>
        public void groupByFunctionParameters()
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST groupByFunctionParameters_AST = null;
            antlr.collections.AST paramList_AST = null;
            antlr.collections.AST parameterTree = null;
            antlr.collections.AST tmp2590_AST = null;
            tmp2590_AST = (antlr.collections.AST)astFactory.create(LT(1));
            match(LPAREN);
            groupByParameterList();
            if (0 == inputState.guessing)
            {
                paramList_AST = (antlr.collections.AST)returnAST;
            }
            antlr.collections.AST tmp2591_AST = null;
            tmp2591_AST = (antlr.collections.AST)astFactory.create(LT(1));
            match(RPAREN);
            if (0 == inputState.guessing)
            {
                groupByFunctionParameters_AST = (antlr.collections.AST)currentAST.root;
                // With m_ObjectsOnly set the method leaves before the Parameters node is built and
                // before returnAST is assigned, so the caller gets the list that
                // groupByParameterList last stored.
                if (m_ObjectsOnly) return;
                parameterTree = (antlr.collections.AST)(astFactory.make((antlr.collections.AST)astFactory.create(Parameters, "Parameters"), paramList_AST));
                ((ZalriLio.DalbeBex.ASTParser.Syntax.Element)parameterTree).TreeStart = ((ZalriLio.DalbeBex.ASTParser.Syntax.Element)tmp2590_AST).TreeStart;
                ((ZalriLio.DalbeBex.ASTParser.Syntax.Element)parameterTree).TreeEnd = ((ZalriLio.DalbeBex.ASTParser.Syntax.Element)tmp2591_AST).TreeEnd;
                groupByFunctionParameters_AST = (antlr.collections.AST)parameterTree;
                currentAST.root = groupByFunctionParameters_AST;
                if (((null != groupByFunctionParameters_AST) && (null != groupByFunctionParameters_AST.getFirstChild())))
                {
                    currentAST.child = groupByFunctionParameters_AST.getFirstChild();
                }
                else
                {
                    currentAST.child = groupByFunctionParameters_AST;

                }                currentAST.advanceChildToEnd();
            }
            groupByFunctionParameters_AST = (antlr.collections.AST)currentAST.root;
            returnAST = groupByFunctionParameters_AST;
        }

        /// <summary>
        /// Reads one or more parameters separated by commas into a sibling chain, and the commas
        /// make no nodes. A bracketed group such as ( a , b ) counts as one parameter because
        /// groupByParameter consumes its inner commas.
        /// </summary>
        public void groupByParameterList()
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST groupByParameterList_AST = null;

            groupByParameter();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }

            while (LA(1) == COMMA)
            {
                match(COMMA);
                groupByParameter();
                if (0 == inputState.guessing)
                {
                    astFactory.addASTChild(ref currentAST, returnAST);
                }
            }
            groupByParameterList_AST = (antlr.collections.AST)currentAST.root;
            returnAST = groupByParameterList_AST;
        }

        /// <summary>
        /// Decides whether a parameter is a bracketed group of several items or a single grouping
        /// item.
        /// </summary>
        public void groupByParameter()
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST groupByParameter_AST = null;
            antlr.collections.AST groupByMultipleExpressions_AST = null;
            antlr.collections.AST groupByExpression_AST = null;

            // The trial looks for LPAREN, one grouping item and then COMMA. For ( a , b ) it
            // succeeds and groupByMultipleExpressions runs; for ( a ) it fails at the RPAREN, and
            // the single-item branch passes the whole bracket to groupByExpression, which parses
            // it as an expression or a bracketed item.
            bool synPredMatched1634 = false;
            if (((LA(1) == LPAREN) && (tokenSet_40_.member(LA(2)))))
            {
                int _m1634 = mark();
                synPredMatched1634 = true;
                inputState.guessing++;
                try
                {
                    {
                        match(LPAREN);
                        groupByExpression();
                        match(COMMA);
                    }
                }
                catch (antlr.RecognitionException )
                {
                    synPredMatched1634 = false;
                }
                rewind(_m1634);
                inputState.guessing--;
            }
            if (synPredMatched1634)
            {
                groupByMultipleExpressions();
                if (0 == inputState.guessing)
                {
                    groupByMultipleExpressions_AST = (antlr.collections.AST)returnAST;
                }
                if (0 == inputState.guessing)
                {
                    groupByParameter_AST = (antlr.collections.AST)currentAST.root;
                    groupByParameter_AST = groupByMultipleExpressions_AST;
                    currentAST.root = groupByParameter_AST;
                    if (((null != groupByParameter_AST) && (null != groupByParameter_AST.getFirstChild())))
                    {
                        currentAST.child = groupByParameter_AST.getFirstChild();
                    }
                    else
                    {
                        currentAST.child = groupByParameter_AST;

                    }                    currentAST.advanceChildToEnd();
                }
                groupByParameter_AST = (antlr.collections.AST)currentAST.root;
            }
            else if (tokenSet_40_.member(LA(1)) && tokenSet_199_.member(LA(2)))
            {
                // Chosen when the trial failed and the lookahead pair fits tokenSet_40_ and
                // tokenSet_199_. The item's tree is the parameter unchanged.
                groupByExpression();
                if (0 == inputState.guessing)
                {
                    groupByExpression_AST = (antlr.collections.AST)returnAST;
                }
                if (0 == inputState.guessing)
                {
                    groupByParameter_AST = (antlr.collections.AST)currentAST.root;
                    groupByParameter_AST = groupByExpression_AST;
                    currentAST.root = groupByParameter_AST;
                    if (((null != groupByParameter_AST) && (null != groupByParameter_AST.getFirstChild())))
                    {
                        currentAST.child = groupByParameter_AST.getFirstChild();
                    }
                    else
                    {
                        currentAST.child = groupByParameter_AST;

                    }                    currentAST.advanceChildToEnd();
                }
                groupByParameter_AST = (antlr.collections.AST)currentAST.root;
            }
            else
            {
                throw new antlr.NoViableAltException(LT(1), getFilename());
            }

            returnAST = groupByParameter_AST;
        }

        /// <summary>
        /// Reads a bracketed list of grouping items and gives the result a span from the opening to
        /// the closing bracket; the brackets make no nodes themselves.
        /// </summary>
        public void groupByMultipleExpressions()
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST groupByMultipleExpressions_AST = null;
            antlr.collections.AST expressionList_AST = null;
            antlr.collections.AST expressionListTree = null;

            antlr.collections.AST tmp2592_AST = null;
            tmp2592_AST = (antlr.collections.AST)astFactory.create(LT(1));
            match(LPAREN);
            groupByExpressionList();
            if (0 == inputState.guessing)
            {
                expressionList_AST = (antlr.collections.AST)returnAST;
            }
            antlr.collections.AST tmp2593_AST = null;
            tmp2593_AST = (antlr.collections.AST)astFactory.create(LT(1));
            match(RPAREN);
            if (0 == inputState.guessing)
            {
                groupByMultipleExpressions_AST = (antlr.collections.AST)currentAST.root;
                // As in tableHintList, m_ObjectsOnly ends the method before the span is set and
                // before returnAST is assigned.
                if (m_ObjectsOnly) return;
                // A single item is used as it is, while two or more go under an ExpressionList
                // node, decided by whether the first item has a next sibling. When reached from
                // groupByParameter the trial already saw a comma, so the list has at least two
                // items; TreeStart and TreeEnd are then set on whichever node was chosen.
                expressionListTree = ((expressionList_AST).getNextSibling() == null) ? expressionList_AST : (antlr.collections.AST)(astFactory.make((antlr.collections.AST)astFactory.create(ExpressionList, "ExpressionList"), expressionList_AST));

                ((ZalriLio.DalbeBex.ASTParser.Syntax.Element)expressionListTree).TreeStart = ((ZalriLio.DalbeBex.ASTParser.Syntax.Element)tmp2592_AST).TreeStart;
                ((ZalriLio.DalbeBex.ASTParser.Syntax.Element)expressionListTree).TreeEnd = ((ZalriLio.DalbeBex.ASTParser.Syntax.Element)tmp2593_AST).TreeEnd;
                groupByMultipleExpressions_AST = (antlr.collections.AST)expressionListTree;
                currentAST.root = groupByMultipleExpressions_AST;
                if (((null != groupByMultipleExpressions_AST) && (null != groupByMultipleExpressions_AST.getFirstChild())))
                {
                    currentAST.child = groupByMultipleExpressions_AST.getFirstChild();
                }
                else
                {
                    currentAST.child = groupByMultipleExpressions_AST;

                }                currentAST.advanceChildToEnd();
            }
            groupByMultipleExpressions_AST = (antlr.collections.AST)currentAST.root;
            returnAST = groupByMultipleExpressions_AST;
        }

        /// <summary>
        /// Reads window definitions separated by commas by recursing on the rest of the list, so
        /// the tree nests to the right: for w1, w2, w3 the result is WindowDefinitionList over w1
        /// and a nested WindowDefinitionList over w2 and a further one over w3.
        /// </summary>
        public void windowDefinitionList()
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST windowDefinitionList_AST = null;
            antlr.collections.AST singleWindowDefinition_AST = null;
            antlr.collections.AST windowDefinitionList2_AST = null;

            singleWindowDefinition();
            if (0 == inputState.guessing)
            {
                singleWindowDefinition_AST = (antlr.collections.AST)returnAST;
            }
            {
                // Without a comma the list must end at a token in tokenSet_174_, and any other
                // token throws.
                if ((LA(1) == COMMA))
                {
                    match(COMMA);
                    windowDefinitionList();
                    if (0 == inputState.guessing)
                    {
                        windowDefinitionList2_AST = (antlr.collections.AST)returnAST;
                    }
                }
                else if (!(tokenSet_174_.member(LA(1))))
                {
                    throw new antlr.NoViableAltException(LT(1), getFilename());
                }

            }
            if (0 == inputState.guessing)
            {
                windowDefinitionList_AST = (antlr.collections.AST)currentAST.root;
                // Only the type is passed to create. At the last level windowDefinitionList2_AST
                // is null and make skips it, so that level holds just its own definition.
                windowDefinitionList_AST = (antlr.collections.AST)astFactory.make((antlr.collections.AST)astFactory.create(WindowDefinitionList), singleWindowDefinition_AST, windowDefinitionList2_AST);
                currentAST.root = windowDefinitionList_AST;
                if (((null != windowDefinitionList_AST) && (null != windowDefinitionList_AST.getFirstChild())))
                {
                    currentAST.child = windowDefinitionList_AST.getFirstChild();
                }
                else
                {
                    currentAST.child = windowDefinitionList_AST;

                }                currentAST.advanceChildToEnd();
            }
            windowDefinitionList_AST = (antlr.collections.AST)currentAST.root;
            returnAST = windowDefinitionList_AST;
        }
    }
}
