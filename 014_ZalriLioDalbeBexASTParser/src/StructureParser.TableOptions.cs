/*
 * Parses table options, trigger timing clauses, compression partition ranges, edge constraints and
 * column definition arguments by recursive descent, building an ANTLR tree for what each rule
 * matches. Each rule clears the shared returnAST field on entry, consumes tokens with LA, LT and
 * match, and leaves its tree in returnAST on exit. A caller therefore copies returnAST right after
 * a sub-rule call, before any other rule call overwrites it. Reads of sub-rule results and tree
 * reshaping are guarded by inputState.guessing being zero, so a syntactic-predicate trial parse
 * checks tokens without assembling those trees. A token that fits no alternative raises
 * NoViableAltException carrying the current token and file name.
 */
namespace ZalriLio.DalbeBex.ASTParser
{
    using antlr;
    using antlr.collections.impl;

    internal partial class StructureParser : antlr.LLkParser, IStructureParser
    {
        /// <summary>
        /// Accepts only AFTER INSERT, AFTER UPDATE, BEFORE UPDATE or BEFORE DELETE; pairings such
        /// as AFTER DELETE or BEFORE INSERT fail in the inner switch. The result is a two-node
        /// sibling chain led by the timing keyword, so "BEFORE DELETE" yields BEFORE followed by
        /// DELETE.
        /// </summary>
        public void blockDmlOperation()
        {
            // Clearing the shared returnAST first keeps a tree left by an earlier rule from being
            // read as this rule's result.
            returnAST = null;
            // The first addASTChild makes its node the root and each later node is linked as the
            // next sibling of the previous one, so without a root operator the rule's nodes form a
            // flat chain.
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST blockDmlOperation_AST = null;

            switch (LA(1))
            {
                case AFTER:
                {
                    antlr.collections.AST tmp1355_AST = null;
                    // The node is created from LT(1) before match consumes that token; every node
                    // built in this file follows this order.
                    tmp1355_AST = astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp1355_AST);
                    match(AFTER);

                    switch (LA(1))
                    {
                        case INSERT:
                        {
                            antlr.collections.AST tmp1356_AST = null;
                            tmp1356_AST = astFactory.create(LT(1));
                            astFactory.addASTChild(ref currentAST, tmp1356_AST);
                            match(INSERT);
                            break;
                        }
                        case UPDATE:
                        {
                            antlr.collections.AST tmp1357_AST = null;
                            tmp1357_AST = astFactory.create(LT(1));
                            astFactory.addASTChild(ref currentAST, tmp1357_AST);
                            match(UPDATE);
                            break;
                        }
                        default:
                            // AFTER must be followed by INSERT or UPDATE; any other token ends the
                            // parse here.
                            throw new antlr.NoViableAltException(LT(1), getFilename());
                    }

                    // The root is the AFTER node, with the INSERT or UPDATE node as its next
                    // sibling.
                    blockDmlOperation_AST = currentAST.root;
                    break;
                }
                case BEFORE:
                {
                    antlr.collections.AST tmp1358_AST = null;
                    tmp1358_AST = astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp1358_AST);
                    match(BEFORE);

                    switch (LA(1))
                    {
                        case UPDATE:
                        {
                            antlr.collections.AST tmp1359_AST = null;
                            tmp1359_AST = astFactory.create(LT(1));
                            astFactory.addASTChild(ref currentAST, tmp1359_AST);
                            match(UPDATE);
                            break;
                        }
                        case DELETE:
                        {
                            antlr.collections.AST tmp1360_AST = null;
                            tmp1360_AST = astFactory.create(LT(1));
                            astFactory.addASTChild(ref currentAST, tmp1360_AST);
                            match(DELETE);
                            break;
                        }
                        default:
                            // BEFORE accepts only UPDATE or DELETE here.
                            throw new antlr.NoViableAltException(LT(1), getFilename());
                    }

                    blockDmlOperation_AST = currentAST.root;
                    break;
                }
                default:
                    throw new antlr.NoViableAltException(LT(1), getFilename());
            }

            returnAST = blockDmlOperation_AST;
        }

        /// <summary>
        /// Dispatches on the first token to one of five option forms. Data compression,
        /// memory-optimized and remote-data-archive options return the sub-rule's tree unchanged,
        /// while file-table and system-versioning options are rebuilt under a new root node.
        /// </summary>
        public void tableOption()
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST tableOption_AST = null;
            antlr.collections.AST dataCompressionOption_AST = null;
            antlr.collections.AST fileTableOption_AST = null;
            antlr.collections.AST tableOptionValue_AST = null;
            antlr.collections.AST memoryOptimizedTableOption_AST = null;
            // s, i and o hold the SYSTEM_VERSIONING, ON and OFF tokens; only the tree nodes made
            // from i and o reach the result.
            antlr.IToken s = null;
            antlr.IToken i = null;
            antlr.collections.AST i_AST = null;
            antlr.collections.AST systemVersioningOptionList_AST = null;
            antlr.IToken o = null;
            antlr.collections.AST o_AST = null;
            antlr.collections.AST remoteDataArchiveOption_AST = null;

            // Token type 818 selects the data compression branch; the rest of the decision uses
            // named token constants.
            switch (LA(1))
            {
                case 818:
                {
                    dataCompressionOption();
                    // While guessing is nonzero the sub-rule's tree is neither read nor installed,
                    // so tableOption_AST stays null and only the token sequence is checked.
                    if (0 == inputState.guessing)
                    {
                        dataCompressionOption_AST = returnAST;
                    }

                    if (0 == inputState.guessing)
                    {
                        // The first assignment is replaced at once; the option's tree is taken
                        // as-is from dataCompressionOption.
                        tableOption_AST = currentAST.root;
                        tableOption_AST = dataCompressionOption_AST;

                        currentAST.root = tableOption_AST;
                        // Places the append cursor on the new tree's first child (or the tree
                        // itself when childless) and advanceChildToEnd walks to the last sibling,
                        // so any later addASTChild appends after the existing children.
                        currentAST.child = tableOption_AST != null && tableOption_AST.getFirstChild() != null
                                               ? tableOption_AST.getFirstChild()
                                               : tableOption_AST;
                        currentAST.advanceChildToEnd();
                    }

                    break;
                }
                // All five file-table keywords go through fileTableOption, which turns the keyword
                // into one node, and then an equals sign and a value must follow.
                case FILETABLE_DIRECTORY:
                case FILETABLE_COLLATE_FILENAME:
                case FILETABLE_PRIMARY_KEY_CONSTRAINT_NAME:
                case FILETABLE_STREAMID_UNIQUE_CONSTRAINT_NAME:
                case FILETABLE_FULLPATH_UNIQUE_CONSTRAINT_NAME:
                {
                    fileTableOption();
                    if (0 == inputState.guessing)
                    {
                        fileTableOption_AST = returnAST;
                    }

                    // The EQUALS node is created but attached nowhere, so the equals sign leaves
                    // no node in the result.
                    astFactory.create(LT(1));
                    match(EQUALS);
                    // The value is a string literal or an identifier; see tableOptionValue.
                    tableOptionValue();
                    if (0 == inputState.guessing)
                    {
                        tableOptionValue_AST = returnAST;
                    }

                    if (0 == inputState.guessing)
                    {
                        tableOption_AST = currentAST.root;
                        // make takes its first element as root and the rest as children, so
                        // FILETABLE_DIRECTORY = 'docs' yields a FileTableOption node whose two
                        // children are the FILETABLE_DIRECTORY keyword node and the 'docs' literal
                        // tree.
                        tableOption_AST =
                            astFactory.make(new antlr.collections.AST[]
                                {astFactory.create(FileTableOption, "FileTableOption"), fileTableOption_AST, tableOptionValue_AST});

                        currentAST.root = tableOption_AST;
                        currentAST.child = tableOption_AST != null && tableOption_AST.getFirstChild() != null
                                               ? tableOption_AST.getFirstChild()
                                               : tableOption_AST;
                        currentAST.advanceChildToEnd();
                    }

                    break;
                }
                case MEMORY_OPTIMIZED:
                case DURABILITY:
                {
                    memoryOptimizedTableOption();
                    if (0 == inputState.guessing)
                    {
                        memoryOptimizedTableOption_AST = returnAST;
                    }

                    if (0 == inputState.guessing)
                    {
                        tableOption_AST = currentAST.root;
                        tableOption_AST = memoryOptimizedTableOption_AST;

                        currentAST.root = tableOption_AST;
                        currentAST.child = tableOption_AST != null && tableOption_AST.getFirstChild() != null
                                               ? tableOption_AST.getFirstChild()
                                               : tableOption_AST;
                        currentAST.advanceChildToEnd();
                    }

                    break;
                }
                // Form: SYSTEM_VERSIONING = ON or OFF, optionally followed by a parenthesised
                // systemVersioningOptionList.
                case SYSTEM_VERSIONING:
                {
                    s = LT(1);
                    // The keyword and equals nodes are created and dropped; the keyword is
                    // represented only by the SystemVersioning root built below.
                    astFactory.create(s);
                    match(SYSTEM_VERSIONING);
                    astFactory.create(LT(1));
                    match(EQUALS);

                    switch (LA(1))
                    {
                        case ON:
                        {
                            // Exactly one of i_AST and o_AST becomes non-null, recording whether
                            // ON or OFF was written.
                            i = LT(1);
                            i_AST = astFactory.create(i);
                            match(ON);
                            break;
                        }
                        case OFF:
                        {
                            o = LT(1);
                            o_AST = astFactory.create(o);
                            match(OFF);
                            break;
                        }
                        default:
                            throw new antlr.NoViableAltException(LT(1), getFilename());
                    }

                    // After ON or OFF the next token must be LPAREN, COMMA or RPAREN; the last two
                    // end the option without a list, so a system versioning option must be
                    // followed by a comma or closing parenthesis.
                    switch (LA(1))
                    {
                        case LPAREN:
                        {
                            astFactory.create(LT(1));
                            match(LPAREN);
                            // The parenthesis nodes around the list are created and dropped, so
                            // only the list's own tree is kept.
                            systemVersioningOptionList();
                            if (0 == inputState.guessing)
                            {
                                systemVersioningOptionList_AST = returnAST;
                            }

                            astFactory.create(LT(1));
                            match(RPAREN);
                            break;
                        }
                        case COMMA:
                        case RPAREN:
                        {
                            break;
                        }
                        default:
                            throw new antlr.NoViableAltException(LT(1), getFilename());
                    }

                    if (0 == inputState.guessing)
                    {
                        tableOption_AST = currentAST.root;
                        // NodeByCombiningTokens receives both i_AST and o_AST, one of which is
                        // null, to build the root; make skips a null child, so without a
                        // parenthesised list the root has no children.
                        tableOption_AST = astFactory.make(new antlr.collections.AST[]
                            {NodeByCombiningTokens(SystemVersioning, new antlr.collections.AST[] {i_AST, o_AST}), systemVersioningOptionList_AST});

                        currentAST.root = tableOption_AST;
                        currentAST.child =
                            tableOption_AST != null && tableOption_AST.getFirstChild() != null
                                ? tableOption_AST.getFirstChild()
                                : tableOption_AST;
                        currentAST.advanceChildToEnd();
                    }

                    break;
                }
                // remoteDataArchiveOption builds its own chain, which is returned unchanged.
                case REMOTE_DATA_ARCHIVE:
                {
                    remoteDataArchiveOption();
                    if (0 == inputState.guessing)
                    {
                        remoteDataArchiveOption_AST = returnAST;
                    }

                    if (0 == inputState.guessing)
                    {
                        tableOption_AST = currentAST.root;
                        tableOption_AST = remoteDataArchiveOption_AST;

                        currentAST.root = tableOption_AST;
                        currentAST.child = tableOption_AST != null && tableOption_AST.getFirstChild() != null
                                               ? tableOption_AST.getFirstChild()
                                               : tableOption_AST;
                        currentAST.advanceChildToEnd();
                    }

                    break;
                }
                default:
                    // Any other first token, including a valid option keyword not listed above,
                    // raises NoViableAltException.
                    throw new antlr.NoViableAltException(LT(1), getFilename());
            }

            // Holds the option tree for each successful branch; during a guessing pass it is null.
            returnAST = tableOption_AST;
        }

        /// <summary>
        /// Turns one of the five file-table keywords into a single node and returns it; the equals
        /// sign and value after it are parsed by the caller.
        /// </summary>
        public void fileTableOption()
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST fileTableOption_AST = null;

            switch (LA(1))
            {
                case FILETABLE_DIRECTORY:
                {
                    antlr.collections.AST tmp1341_AST = null;
                    tmp1341_AST = astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp1341_AST);
                    match(FILETABLE_DIRECTORY);
                    fileTableOption_AST = currentAST.root;
                    break;
                }
                case FILETABLE_COLLATE_FILENAME:
                {
                    antlr.collections.AST tmp1343_AST = null;
                    tmp1343_AST = astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp1343_AST);
                    match(FILETABLE_COLLATE_FILENAME);
                    fileTableOption_AST = currentAST.root;
                    break;
                }
                case FILETABLE_PRIMARY_KEY_CONSTRAINT_NAME:
                {
                    antlr.collections.AST tmp1345_AST = null;
                    tmp1345_AST = astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp1345_AST);
                    match(FILETABLE_PRIMARY_KEY_CONSTRAINT_NAME);
                    fileTableOption_AST = currentAST.root;
                    break;
                }
                case FILETABLE_STREAMID_UNIQUE_CONSTRAINT_NAME:
                {
                    antlr.collections.AST tmp1347_AST = null;
                    tmp1347_AST = astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp1347_AST);
                    match(FILETABLE_STREAMID_UNIQUE_CONSTRAINT_NAME);
                    fileTableOption_AST = currentAST.root;
                    break;
                }
                case FILETABLE_FULLPATH_UNIQUE_CONSTRAINT_NAME:
                {
                    antlr.collections.AST tmp1349_AST = null;
                    tmp1349_AST = astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp1349_AST);
                    match(FILETABLE_FULLPATH_UNIQUE_CONSTRAINT_NAME);
                    fileTableOption_AST = currentAST.root;
                    break;
                }
                default:
                    // When entered from tableOption this branch is not reached, because
                    // tableOption calls this rule only on these five keywords.
                    throw new antlr.NoViableAltException(LT(1), getFilename());
            }

            returnAST = fileTableOption_AST;
        }

        /// <summary>
        /// A value is an ASCII or Unicode string literal or else any token in tokenSet_2_, parsed
        /// as an identifier. The literal test comes first, so a string literal token takes the
        /// stringLiteral branch even if tokenSet_2_ also contains it.
        /// </summary>
        public void tableOptionValue()
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST tableOptionValue_AST = null;
            antlr.collections.AST stringLiteral_AST = null;
            antlr.collections.AST identifier_AST = null;

            if (LA(1) == ASCIIStringLiteral || LA(1) == UnicodeStringLiteral)
            {
                stringLiteral();
                if (0 == inputState.guessing)
                {
                    stringLiteral_AST = returnAST;
                }

                if (0 == inputState.guessing)
                {
                    tableOptionValue_AST = currentAST.root;
                    // The value tree is passed through with no wrapper node.
                    tableOptionValue_AST = stringLiteral_AST;

                    currentAST.root = tableOptionValue_AST;
                    currentAST.child = tableOptionValue_AST != null && tableOptionValue_AST.getFirstChild() != null
                                           ? tableOptionValue_AST.getFirstChild()
                                           : tableOptionValue_AST;
                    currentAST.advanceChildToEnd();
                }
            }
            else if (tokenSet_2_.member(LA(1)))
            {
                identifier();
                if (0 == inputState.guessing)
                {
                    identifier_AST = returnAST;
                }

                if (0 == inputState.guessing)
                {
                    tableOptionValue_AST = currentAST.root;
                    tableOptionValue_AST = identifier_AST;

                    currentAST.root = tableOptionValue_AST;
                    currentAST.child = tableOptionValue_AST != null && tableOptionValue_AST.getFirstChild() != null
                                           ? tableOptionValue_AST.getFirstChild()
                                           : tableOptionValue_AST;
                    currentAST.advanceChildToEnd();
                }
            }
            else
            {
                // A token that is neither a literal nor in tokenSet_2_ ends the parse here.
                throw new antlr.NoViableAltException(LT(1), getFilename());
            }

            returnAST = tableOptionValue_AST;
        }

        /// <summary>
        /// Accepts MEMORY_OPTIMIZED = ON or OFF, or DURABILITY = SCHEMA_ONLY or SCHEMA_AND_DATA.
        /// The result is the keyword followed by its setting as a sibling, with no node for the
        /// equals sign, so "DURABILITY = SCHEMA_ONLY" yields DURABILITY then SCHEMA_ONLY.
        /// </summary>
        public void memoryOptimizedTableOption()
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST memoryOptimizedTableOption_AST = null;
            antlr.collections.AST tmp1351_AST = null;

            switch (LA(1))
            {
                case MEMORY_OPTIMIZED:
                {
                    tmp1351_AST = astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp1351_AST);
                    match(MEMORY_OPTIMIZED);
                    // The equals sign is matched without creating a node, so the tree holds only
                    // the keyword and its setting.
                    match(EQUALS);

                    switch (LA(1))
                    {
                        case ON:
                        {
                            antlr.collections.AST tmp1352_AST = null;
                            tmp1352_AST = astFactory.create(LT(1));
                            astFactory.addASTChild(ref currentAST, tmp1352_AST);
                            match(ON);
                            break;
                        }
                        case OFF:
                        {
                            antlr.collections.AST tmp1353_AST = null;
                            tmp1353_AST = astFactory.create(LT(1));
                            astFactory.addASTChild(ref currentAST, tmp1353_AST);
                            match(OFF);
                            break;
                        }
                        default:
                            // MEMORY_OPTIMIZED accepts only ON or OFF as its setting.
                            throw new antlr.NoViableAltException(LT(1), getFilename());
                    }

                    memoryOptimizedTableOption_AST = currentAST.root;
                    break;
                }
                case DURABILITY:
                {
                    antlr.collections.AST tmp1354_AST = null;
                    tmp1354_AST = astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp1354_AST);
                    match(DURABILITY);
                    match(EQUALS);

                    switch (LA(1))
                    {
                        case SCHEMA_ONLY:
                        {
                            antlr.collections.AST tmp1355_AST = null;
                            tmp1355_AST = astFactory.create(LT(1));
                            astFactory.addASTChild(ref currentAST, tmp1355_AST);
                            match(SCHEMA_ONLY);
                            break;
                        }
                        case SCHEMA_AND_DATA:
                        {
                            antlr.collections.AST tmp1357_AST = null;
                            tmp1357_AST = astFactory.create(LT(1));
                            astFactory.addASTChild(ref currentAST, tmp1357_AST);
                            match(SCHEMA_AND_DATA);
                            break;
                        }
                        default:
                            // DURABILITY accepts only these two settings.
                            throw new antlr.NoViableAltException(LT(1), getFilename());
                    }

                    memoryOptimizedTableOption_AST = currentAST.root;
                    break;
                }
                default:
                    throw new antlr.NoViableAltException(LT(1), getFilename());
            }

            returnAST = memoryOptimizedTableOption_AST;
        }

        /// <summary>
        /// Parses one or more comma-separated systemVersioningOption entries. The first entry's
        /// tree heads the chain and each later entry is appended as a sibling; commas produce no
        /// nodes, so "a, b, c" yields the trees of a, b and c linked in order.
        /// </summary>
        public void systemVersioningOptionList()
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST systemVersioningOptionList_AST = null;

            systemVersioningOption();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }

            for (;;)
            {
                // The loop stops at the first token that is not a comma and leaves it for the
                // caller; from tableOption that token must be RPAREN.
                if (LA(1) != COMMA)
                {
                    break;
                }

                match(COMMA);
                systemVersioningOption();
                if (0 == inputState.guessing)
                {
                    astFactory.addASTChild(ref currentAST, returnAST);
                }
            }

            systemVersioningOptionList_AST = currentAST.root;
            returnAST = systemVersioningOptionList_AST;
        }

        /// <summary>
        /// Parses REMOTE_DATA_ARCHIVE = ON (...) or REMOTE_DATA_ARCHIVE = OFF (...). Parentheses,
        /// equals signs and commas are matched without nodes, so "REMOTE_DATA_ARCHIVE = ON
        /// (MIGRATION_STATE = OUTBOUND)" yields REMOTE_DATA_ARCHIVE, ON, MIGRATION_STATE, OUTBOUND
        /// as a sibling chain.
        /// </summary>
        public void remoteDataArchiveOption()
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST remoteDataArchiveOption_AST = null;
            antlr.collections.AST tmp1370_AST = null;
            // The keyword node is created before match checks the token; if LT(1) is not
            // REMOTE_DATA_ARCHIVE, match throws and the half-built chain is not returned.
            tmp1370_AST = astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp1370_AST);
            match(REMOTE_DATA_ARCHIVE);
            match(EQUALS);

            switch (LA(1))
            {
                case ON:
                {
                    antlr.collections.AST tmp1371_AST = null;
                    tmp1371_AST = astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp1371_AST);
                    match(ON);
                    match(LPAREN);

                    // Inside ON's parentheses the first setting is either MIGRATION_STATE or a
                    // filter predicate followed by a comma.
                    switch (LA(1))
                    {
                        // Nothing is consumed here; MIGRATION_STATE is matched by the block below,
                        // which both branches reach.
                        case MIGRATION_STATE:
                        {
                            break;
                        }
                        case FILTER_PREDICATE:
                        {
                            filterPredicateStatement();
                            if (0 == inputState.guessing)
                            {
                                astFactory.addASTChild(ref currentAST, returnAST);
                            }

                            // A leading filter predicate must be separated from MIGRATION_STATE by
                            // a comma.
                            match(COMMA);
                            break;
                        }
                        default:
                            throw new antlr.NoViableAltException(LT(1), getFilename());
                    }

                    {
                        antlr.collections.AST tmp1372_AST = null;
                        tmp1372_AST = astFactory.create(LT(1));
                        astFactory.addASTChild(ref currentAST, tmp1372_AST);
                        match(MIGRATION_STATE);
                        match(EQUALS);

                        // With ON, the migration state may be OUTBOUND or PAUSED.
                        switch (LA(1))
                        {
                            case OUTBOUND:
                            {
                                antlr.collections.AST tmp1373_AST = null;
                                tmp1373_AST = astFactory.create(LT(1));
                                astFactory.addASTChild(ref currentAST, tmp1373_AST);
                                match(OUTBOUND);
                                break;
                            }
                            case PAUSED:
                            {
                                antlr.collections.AST tmp1374_AST = null;
                                tmp1374_AST = astFactory.create(LT(1));
                                astFactory.addASTChild(ref currentAST, tmp1374_AST);
                                match(PAUSED);
                                break;
                            }
                            default:
                                throw new antlr.NoViableAltException(LT(1), getFilename());
                        }

                        // After the migration state either a comma and a filter predicate or the
                        // closing parenthesis must follow; the predicate's tree is appended after
                        // the state value.
                        switch (LA(1))
                        {
                            case COMMA:
                            {
                                match(COMMA);
                                filterPredicateStatement();
                                if (0 == inputState.guessing)
                                {
                                    astFactory.addASTChild(ref currentAST, returnAST);
                                }

                                break;
                            }
                            case RPAREN:
                            {
                                break;
                            }
                            default:
                                throw new antlr.NoViableAltException(LT(1), getFilename());
                        }

                        match(RPAREN);
                        break;
                    }
                }
                case OFF:
                {
                    antlr.collections.AST tmp1375_AST = null;
                    tmp1375_AST = astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp1375_AST);
                    match(OFF);
                    // OFF accepts only MIGRATION_STATE = PAUSED inside its parentheses; OUTBOUND
                    // or a filter predicate here makes match throw.
                    match(LPAREN);
                    {
                        antlr.collections.AST tmp1376_AST = null;
                        tmp1376_AST = astFactory.create(LT(1));
                        astFactory.addASTChild(ref currentAST, tmp1376_AST);
                        match(MIGRATION_STATE);
                        match(EQUALS);
                        antlr.collections.AST tmp1378_AST = null;
                        tmp1378_AST = astFactory.create(LT(1));
                        astFactory.addASTChild(ref currentAST, tmp1378_AST);
                        match(PAUSED);
                    }
                    match(RPAREN);
                    break;
                }
                default:
                    throw new antlr.NoViableAltException(LT(1), getFilename());
            }

            remoteDataArchiveOption_AST = currentAST.root;
            returnAST = remoteDataArchiveOption_AST;
        }

        /// <summary>
        /// Parses one or more comma-separated compPartition entries and chains their trees as
        /// siblings, so "1, 3 TO 5" yields the expression for 1 followed by a range node for 3 to
        /// 5.
        /// </summary>
        public void compPartitionList()
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST compPartitionList_AST = null;

            compPartition();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }

            for (;;)
            {
                // Stops at the first non-comma token; compPartition only accepts RPAREN, COMMA or
                // TO after an expression, so that token is normally RPAREN.
                if (LA(1) != COMMA)
                {
                    break;
                }

                match(COMMA);
                compPartition();
                if (0 == inputState.guessing)
                {
                    astFactory.addASTChild(ref currentAST, returnAST);
                }
            }

            compPartitionList_AST = currentAST.root;
            returnAST = compPartitionList_AST;
        }

        /// <summary>
        /// Parses FILTER_PREDICATE = followed by a normalFunction call. The result is the
        /// FILTER_PREDICATE node with the function's tree as its next sibling; the equals sign
        /// produces no node.
        /// </summary>
        public void filterPredicateStatement()
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST filterPredicateStatement_AST = null;
            antlr.collections.AST filterPredicate_AST = null;
            filterPredicate_AST = astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, filterPredicate_AST);
            match(FILTER_PREDICATE);
            match(EQUALS);
            normalFunction();
            if (0 == inputState.guessing)
            {
                _ = returnAST;
                astFactory.addASTChild(ref currentAST, returnAST);
            }

            filterPredicateStatement_AST = currentAST.root;
            returnAST = filterPredicateStatement_AST;
        }

        /// <summary>
        /// A partition is either a single expression or a range written as expression TO
        /// expression.
        /// </summary>
        public void compPartition()
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST compPartition_AST = null;
            antlr.collections.AST expression_AST = null;
            antlr.IToken toToken = null;
            antlr.collections.AST to_AST = null;
            antlr.collections.AST expression2_AST = null;
            expression();
            if (0 == inputState.guessing)
            {
                expression_AST = returnAST;
            }

            // The token after the first expression decides the shape: RPAREN or COMMA ends a
            // single partition and TO starts a range; anything else fails, so a partition must sit
            // in a list closed by a parenthesis.
            switch (LA(1))
            {
                case RPAREN:
                case COMMA:
                {
                    break;
                }
                case TO:
                {
                    // The TO token is kept so that it can be passed to NodeByCombiningTokens for
                    // the range root.
                    toToken = LT(1);
                    to_AST = astFactory.create(toToken);
                    match(TO);
                    expression();
                    if (0 == inputState.guessing)
                    {
                        expression2_AST = returnAST;
                    }

                    break;
                }
                default:
                    throw new antlr.NoViableAltException(LT(1), getFilename());
            }

            if (0 == inputState.guessing)
            {
                compPartition_AST = currentAST.root;

                // to_AST is set only when TO was seen, so it alone tells the two shapes apart.
                if (to_AST == null)
                {
                    // A single partition is returned as its expression tree with no wrapper node.
                    compPartition_AST = expression_AST;
                }
                else
                {
                    // The range root is built by NodeByCombiningTokens from
                    // CompressionPartitionRange and the TO node, with the lower and upper
                    // expressions as its two children in source order, so "3 TO 5" yields a range
                    // node over 3 and 5.
                    compPartition_AST = astFactory.make(new antlr.collections.AST[]
                        {NodeByCombiningTokens(CompressionPartitionRange, new antlr.collections.AST[] {to_AST}), expression_AST, expression2_AST});
                }

                currentAST.root = compPartition_AST;
                currentAST.child = compPartition_AST != null && compPartition_AST.getFirstChild() != null
                                       ? compPartition_AST.getFirstChild()
                                       : compPartition_AST;
                currentAST.advanceChildToEnd();
            }

            returnAST = compPartition_AST;
        }

        /// <summary>
        /// Parses an optional CONSTRAINT name prefix, then CONNECTION with a parenthesised
        /// edgeConstraintConnectionList. Unlike the option rules it keeps nodes for the
        /// parentheses, so "CONNECTION (...)" yields CONNECTION, LPAREN, the list tree and RPAREN
        /// as siblings, preceded by CONSTRAINT and the name when the prefix is present.
        /// </summary>
        public void edgeConstraint()
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST edgeConstraint_AST = null;
            antlr.IToken constraintToken = null;
            antlr.collections.AST constraint_AST = null;
            antlr.IToken connectionToken = null;
            antlr.collections.AST connection_AST = null;
            antlr.IToken lparenToken = null;
            antlr.collections.AST lparen_AST = null;
            antlr.IToken rparenToken = null;
            antlr.collections.AST rparen_AST = null;

            switch (LA(1))
            {
                case CONSTRAINT:
                {
                    constraintToken = LT(1);

                    constraint_AST = astFactory.create(constraintToken);
                    astFactory.addASTChild(ref currentAST, constraint_AST);
                    match(CONSTRAINT);
                    // The constraint name's tree is appended right after the CONSTRAINT node.
                    objectName();
                    if (0 == inputState.guessing)
                    {
                        _ = returnAST;
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }

                    break;
                }
                // Without CONSTRAINT nothing is consumed here; CONNECTION is matched after the
                // switch on both paths.
                case CONNECTION:
                {
                    break;
                }
                default:
                    throw new antlr.NoViableAltException(LT(1), getFilename());
            }

            // The CONNECTION, LPAREN and RPAREN nodes are attached regardless of
            // inputState.guessing; only the list's tree depends on it.
            connectionToken = LT(1);

            connection_AST = astFactory.create(connectionToken);
            astFactory.addASTChild(ref currentAST, connection_AST);
            match(CONNECTION);
            lparenToken = LT(1);

            lparen_AST = astFactory.create(lparenToken);
            astFactory.addASTChild(ref currentAST, lparen_AST);
            match(LPAREN);
            edgeConstraintConnectionList();
            if (0 == inputState.guessing)
            {
                _ = returnAST;
                astFactory.addASTChild(ref currentAST, returnAST);
            }

            rparenToken = LT(1);
            rparen_AST = astFactory.create(rparenToken);
            astFactory.addASTChild(ref currentAST, rparen_AST);
            match(RPAREN);
            edgeConstraint_AST = currentAST.root;
            returnAST = edgeConstraint_AST;
        }


        /// <summary>
        /// Parses zero or more columnDefinitionArgument entries and chains their trees as siblings;
        /// with no arguments the result is null and no token is consumed.
        /// </summary>
        public void columnDefinitionArguments()
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST columnDefinitionArguments_AST = null;

            for (;;)
            {
                // Two-token lookahead: an argument is parsed only while LA(1) is in tokenSet_90_
                // and LA(2) is in tokenSet_91_, and the first failing pair ends the loop without
                // an error.
                if (!tokenSet_90_.member(LA(1)) || !tokenSet_91_.member(LA(2)))
                {
                    break;
                }

                columnDefinitionArgument();
                if (0 == inputState.guessing)
                {
                    astFactory.addASTChild(ref currentAST, returnAST);
                }
            }

            columnDefinitionArguments_AST = currentAST.root;
            returnAST = columnDefinitionArguments_AST;
        }

    }
}
