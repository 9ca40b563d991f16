/*
 * Recognizes the option lists of several SQL statements: availability-group replica and role
 * options, route, certificate key, resource pool, workload group, remote service binding, login
 * and selective XML index options. Each rule looks at the next token type with LA(1), consumes
 * tokens with match, which throws when the token is not the expected one, and leaves its tree in
 * the shared returnAST field, which the caller must read right after the call returns. Most tree
 * building happens only while inputState.guessing is zero, so the same methods serve trial parses
 * and the real parse. List rules read one item unconditionally, then loop while the next token is
 * COMMA, collecting items through a per-call ASTPair. Item rules either append matched tokens in
 * order, or assemble a subtree rooted at a keyword with astFactory.make and then reset the ASTPair
 * cursor to the end of that subtree.
 */
namespace ZalriLio.DalbeBex.ASTParser
{
    internal partial class StructureParser : antlr.LLkParser, IStructureParser
    {

        #region ======================================================================= Begin public methods
        /// <summary>
        /// Parses one or more addReplicaOption items separated by commas. At least one item is
        /// required, because the first call is made before the loop checks anything. Because no
        /// item is marked as root, addASTChild makes the first item the root and links the later
        /// items as its next siblings, giving a flat chain. For example, A, B, C yields A followed
        /// by B and C, and that chain is what returnAST holds at the end.
        /// </summary>
        public void commaSeparatedAddReplicaOptions( ) //throws RecognitionException, TokenStreamException
        {
            // Reset at entry. This rule's own result is only stored in the last statement, after
            // every nested call has overwritten the field with its own tree.
            returnAST = null;
            // Per-call cursor. root is the tree built so far, and child is the node after which
            // the next addASTChild appends.
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST commaSeparatedAddReplicaOptions_AST = null;
            
            addReplicaOption();
            // The item's tree is linked only in a real parse. During a syntactic-predicate trial
            // (guessing above zero), only whether the tokens match matters.
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            
            for (;;)
            {
                // A single token of lookahead decides whether another item follows. Any token
                // other than COMMA ends the list without error and is left for the caller. A
                // trailing comma is not accepted, because after COMMA another item is always
                // parsed.
                if ((LA(1) == COMMA))
                {
                    match(COMMA);
                    addReplicaOption();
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
            // With no root operator in the rule, this is simply the first item, with the rest
            // chained as its siblings.
            commaSeparatedAddReplicaOptions_AST = currentAST.root;
            returnAST = commaSeparatedAddReplicaOptions_AST;
        }


        /// <summary>
        /// Accepts exactly one of SYNCHRONOUS_COMMIT or ASYNCHRONOUS_COMMIT and returns a single
        /// node for that keyword. Any other token raises NoViableAltException, built from the
        /// current token and the file name.
        /// </summary>
        public void availabilityMode( ) //throws RecognitionException, TokenStreamException
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST availabilityMode_AST = null;
            // The choice is made on the token type before anything is consumed, so the node
            // created from LT(1) wraps the very token that match consumes next.
            int _t48 = LA(1);
            switch (_t48)
            {
                case 980:	// "SYNCHRONOUS_COMMIT"
                {
                    antlr.collections.AST tmp255_AST = null;
                    tmp255_AST = astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp255_AST);
                    match(SYNCHRONOUS_COMMIT);
                    availabilityMode_AST = currentAST.root;
                    break;
                }
                case 981:	// "ASYNCHRONOUS_COMMIT"
                {
                    antlr.collections.AST tmp256_AST = null;
                    tmp256_AST = astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp256_AST);
                    match(ASYNCHRONOUS_COMMIT);
                    availabilityMode_AST = currentAST.root;
                    break;
                }
                default:
                {
                    throw new antlr.NoViableAltException(LT(1), getFilename());
                }
             }
            // On success this is the single keyword node, since nothing else was added to
            // currentAST.
            returnAST = availabilityMode_AST;
        }


        /// <summary>
        /// Same shape as availabilityMode, for AUTOMATIC or MANUAL. The result is one node for the
        /// matched keyword, and any other token raises NoViableAltException.
        /// </summary>
        public void failoverMode( ) //throws RecognitionException, TokenStreamException
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST failoverMode_AST = null;
            // One token of lookahead is enough because the two accepted keywords have distinct
            // token types.
            int _t52 = LA(1);
            switch (_t52)
            {
                case 982:	// "AUTOMATIC"
                {
                    antlr.collections.AST tmp257_AST = null;
                    tmp257_AST = astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp257_AST);
                    match(AUTOMATIC);
                    failoverMode_AST = currentAST.root;
                    break;
                }
                case 983:	// "MANUAL"
                {
                    antlr.collections.AST tmp258_AST = null;
                    tmp258_AST = astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp258_AST);
                    match(MANUAL);
                    failoverMode_AST = currentAST.root;
                    break;
                }
                default:
                {
                    throw new antlr.NoViableAltException(LT(1), getFilename());
                }
             }
            returnAST = failoverMode_AST;
        }

        /// <summary>
        /// Parses one or more primaryRoleOption items separated by commas and chains their results
        /// as siblings behind the first. Nothing checks for repeated options, so ALLOW_CONNECTIONS
        /// given twice is accepted and both appear in the chain.
        /// </summary>
        public void commaSeparatedPrimaryRoleOptions( ) //throws RecognitionException, TokenStreamException
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST commaSeparatedPrimaryRoleOptions_AST = null;
            
            primaryRoleOption();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            for (;;)
            {
                // Same termination rule as the other lists: any token other than COMMA ends the
                // list and is left unconsumed.
                if ((LA(1) == COMMA))
                {
                    match(COMMA);
                    primaryRoleOption();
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
            commaSeparatedPrimaryRoleOptions_AST = currentAST.root;
            returnAST = commaSeparatedPrimaryRoleOptions_AST;
        }


        /// <summary>
        /// Parses one or more secondaryRoleOption items separated by commas, built into one sibling
        /// chain the same way as commaSeparatedPrimaryRoleOptions. Repeated options are kept as
        /// they are.
        /// </summary>
        public void commaSeparatedSecondaryRoleOptions( ) //throws RecognitionException, TokenStreamException
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST commaSeparatedSecondaryRoleOptions_AST = null;
            
            secondaryRoleOption();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            for (;;)
            {
                if ((LA(1) == COMMA))
                {
                    match(COMMA);
                    secondaryRoleOption();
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
            commaSeparatedSecondaryRoleOptions_AST = currentAST.root;
            returnAST = commaSeparatedSecondaryRoleOptions_AST;
        }

        /// <summary>
        /// Parses one secondary-role setting: ALLOW_CONNECTIONS = NO, READ_ONLY or ALL, or
        /// READ_ONLY_ROUTING_URL = a string literal. The result is a flat chain of the option
        /// keyword node followed by its value. The EQUALS token is consumed but never becomes a
        /// node. For example, ALLOW_CONNECTIONS = READ_ONLY yields an ALLOW_CONNECTIONS node with a
        /// READ_ONLY node as its next sibling.
        /// </summary>
        public void secondaryRoleOption( ) //throws RecognitionException, TokenStreamException
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST secondaryRoleOption_AST = null;
            int _t62 = LA(1);
            switch (_t62)
            {
                case 975:	// "ALLOW_CONNECTIONS"
                {
                    antlr.collections.AST tmp261_AST = null;
                    tmp261_AST = astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp261_AST);
                    match(ALLOW_CONNECTIONS);
                    // EQUALS is required but dropped, so the value node sits directly after the
                    // keyword.
                    match(EQUALS);
                    {
                        // The nested switch picks the permitted value. READ_WRITE, which the
                        // primary-role form accepts, is rejected here with NoViableAltException.
                        int _t65 = LA(1);
                        switch (_t65)
                        {
                            case 881:	// "NO"
                            {
                                antlr.collections.AST tmp263_AST = null;
                                tmp263_AST = astFactory.create(LT(1));
                                astFactory.addASTChild(ref currentAST, tmp263_AST);
                                match(NO);
                                break;
                            }
                            case 976:	// "READ_ONLY"
                            {
                                antlr.collections.AST tmp264_AST = null;
                                tmp264_AST = astFactory.create(LT(1));
                                astFactory.addASTChild(ref currentAST, tmp264_AST);
                                match(READ_ONLY);
                                break;
                            }
                            case 907:	// "ALL"
                            {
                                antlr.collections.AST tmp265_AST = null;
                                tmp265_AST = astFactory.create(LT(1));
                                astFactory.addASTChild(ref currentAST, tmp265_AST);
                                match(ALL);
                                break;
                            }
                            default:
                            {
                                throw new antlr.NoViableAltException(LT(1), getFilename());
                            }
                         }
                    }
                    // At this point root is the ALLOW_CONNECTIONS node, with the value as its
                    // sibling.
                    secondaryRoleOption_AST = currentAST.root;
                    break;
                }

                // The URL value is parsed by stringLiteral, and the literal's tree is appended
                // after the keyword node only in a real parse.
                case 977:
                {
                    antlr.collections.AST tmp266_AST = null;
                    tmp266_AST = astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp266_AST);
                    match(READ_ONLY_ROUTING_URL);
                    match(EQUALS);
                    stringLiteral();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                    secondaryRoleOption_AST = currentAST.root;
                    break;
                }
                default:
                {
                    throw new antlr.NoViableAltException(LT(1), getFilename());
                }
             }
            returnAST = secondaryRoleOption_AST;
        }

        /// <summary>
        /// Parses one primary-role setting: ALLOW_CONNECTIONS = ALL or READ_WRITE, or
        /// READ_ONLY_ROUTING_LIST = a routing list. The tree is the same flat keyword-then-value
        /// chain as in secondaryRoleOption, with EQUALS dropped.
        /// </summary>
        public void primaryRoleOption( ) //throws RecognitionException, TokenStreamException
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST primaryRoleOption_AST = null;
            int _t68 = LA(1);
            switch (_t68)
            {
                case 975:	// "ALLOW_CONNECTIONS"
                {
                    antlr.collections.AST tmp270_AST = null;
                    tmp270_AST = astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp270_AST);
                    match(ALLOW_CONNECTIONS);
                    match(EQUALS);
                    {
                        // Only ALL and READ_WRITE are allowed here. NO and READ_ONLY, accepted for
                        // the secondary role, raise NoViableAltException in this rule.
                        int _t71 = LA(1);
                        switch (_t71)
                        {
                        case 907:	// "ALL"
                            {
                                antlr.collections.AST tmp272_AST = null;
                                tmp272_AST = astFactory.create(LT(1));
                                astFactory.addASTChild(ref currentAST, tmp272_AST);
                                match(ALL);
                                break;
                            }
                            case 978:	// "READ_WRITE"
                            {
                                antlr.collections.AST tmp273_AST = null;
                                tmp273_AST = astFactory.create(LT(1));
                                astFactory.addASTChild(ref currentAST, tmp273_AST);
                                match(READ_WRITE);
                                break;
                            }
                            default:
                            {
                                throw new antlr.NoViableAltException(LT(1), getFilename());
                            }
                         }
                    }
                    primaryRoleOption_AST = currentAST.root;
                    break;
                }
                case 979:	// "READ_ONLY_ROUTING_LIST"
                {
                    antlr.collections.AST tmp274_AST = null;
                    tmp274_AST = astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp274_AST);
                    match(READ_ONLY_ROUTING_LIST);
                    match(EQUALS);
                    // readonlyRoutingList either returns a chain of server-instance literals or,
                    // for NONE, no tree at all. In the NONE case only the READ_ONLY_ROUTING_LIST
                    // node represents the option.
                    readonlyRoutingList();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                    primaryRoleOption_AST = currentAST.root;
                    break;
                }
                default:
                {
                    throw new antlr.NoViableAltException(LT(1), getFilename());
                }
             }
            returnAST = primaryRoleOption_AST;
        }

        /// <summary>
        /// Accepts either a parenthesized, comma-separated list of server-instance string literals
        /// or the keyword NONE. The parentheses are matched but get no nodes, so the parenthesized
        /// form returns the literal chain itself. The NONE form consumes its token without creating
        /// a node, so returnAST ends up null for it.
        /// </summary>
        public void readonlyRoutingList( ) //throws RecognitionException, TokenStreamException
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST readonlyRoutingList_AST = null;

            switch ( LA(1) )
            {
            case LPAREN:
                {
                    // LPAREN must come first. The closing RPAREN is checked only after the whole
                    // inner list, so a missing closing parenthesis surfaces as a mismatch on
                    // whatever token follows the last literal.
                    match(LPAREN);
                    commaSeparatedServerInstanceList();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                    match(RPAREN);
                    readonlyRoutingList_AST = currentAST.root;
                    break;
                }
            // currentAST is never given a node on this path, so its root stays null.
            case NONE:
                {
                    match(NONE);
                    readonlyRoutingList_AST = currentAST.root;
                    break;
                }
            default:
                {
                    throw new antlr.NoViableAltException(LT(1), getFilename());
                }
            }
            returnAST = readonlyRoutingList_AST;
        }

        /// <summary>
        /// Parses one or more string literals separated by commas, each appended as a sibling of
        /// the first. For example, ('a', 'b') passes 'a' and 'b' here and gets back the chain a
        /// then b.
        /// </summary>
        public void commaSeparatedServerInstanceList( ) //throws RecognitionException, TokenStreamException
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST commaSeparatedServerInstanceList_AST = null;
           
            stringLiteral();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            for (;;)
            {
                if ((LA(1) == COMMA))
                {
                    match(COMMA);
                    stringLiteral();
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
            commaSeparatedServerInstanceList_AST = currentAST.root;
            returnAST = commaSeparatedServerInstanceList_AST;
        }

        /// <summary>
        /// Parses one or more createRouteHelper items separated by commas. Each item returns its
        /// own keyword-rooted subtree, and those subtrees are chained as siblings, so the result is
        /// a list of two-level trees.
        /// </summary>
        public void createRouteOptions( ) //throws RecognitionException, TokenStreamException
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST createRouteOptions_AST = null;
            
            createRouteHelper();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            for (;;)
            {
                if ((LA(1) == COMMA))
                {
                    match(COMMA);
                    createRouteHelper();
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
            createRouteOptions_AST = currentAST.root;
            returnAST = createRouteOptions_AST;
        }

        /// <summary>
        /// Parses one route option of the form keyword = value, where the value is either an
        /// Integer token or a string literal. make is given the keyword tree, the literal tree and
        /// the Integer node in that order. The first entry becomes the root and the others its
        /// children, and only the entry for the branch actually taken is set. For example, KEYWORD
        /// = 5 leaves the literal slot null and yields the keyword node with a single child for 5.
        /// </summary>
        public void createRouteHelper( ) //throws RecognitionException, TokenStreamException
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST createRouteHelper_AST = null;
            antlr.collections.AST first_AST = null;
            antlr.collections.AST second_AST2 = null;
            // d keeps the Integer token so its node can be created directly. The string form
            // instead goes through stringLiteral and arrives in returnAST.
            antlr.IToken  d = null;
            antlr.collections.AST d_AST = null;
            
            // keyword parses the option name. Its tree is captured right away, because the next
            // rule call overwrites returnAST.
            keyword();
            if (0 == inputState.guessing)
            {
                first_AST = returnAST;
            }
            // EQUALS is mandatory between name and value and is not kept in the tree.
            match(EQUALS);
            {
                // An Integer value is recognized by its token type. The other two labels lead to
                // stringLiteral, and any other token raises NoViableAltException.
                switch ( LA(1) )
                {
                case Integer:
                    {
                        d = LT(1);
                        d_AST = astFactory.create(d);
                        match(Integer);
                        break;
                    }
                case ASCIIStringLiteral:
                case 1398:
                    {
                        stringLiteral();
                        if (0 == inputState.guessing)
                        {
                            second_AST2 = returnAST;
                        }
                        break;
                    }
                default:
                    {
                        throw new antlr.NoViableAltException(LT(1), getFilename());
                    }
                }
            }
            if (0 == inputState.guessing)
            {
                createRouteHelper_AST = currentAST.root;

                // Putting the keyword first in the array makes it the root of this option's
                // subtree.
                createRouteHelper_AST = astFactory.make(new antlr.collections.AST[] { first_AST, second_AST2, d_AST });
                currentAST.root = createRouteHelper_AST;
                // Once the root is replaced, the cursor is pointed at the new root's first child,
                // or at the root itself when it has none. It is then advanced to the last sibling,
                // so any later append on this pair goes after the existing children instead of
                // replacing them.
                if ( createRouteHelper_AST != null && createRouteHelper_AST.getFirstChild() != null )
                    currentAST.child = createRouteHelper_AST.getFirstChild();
                else
                    currentAST.child = createRouteHelper_AST;
                currentAST.advanceChildToEnd();
            }
            // The caller's list rule reads this subtree from returnAST and links it into its own
            // chain.
            returnAST = createRouteHelper_AST;
        }


        /// <summary>
        /// Parses one or more createCertificateHelper1 items separated by commas, covering the
        /// FILE, DECRYPTION BY PASSWORD and ENCRYPTION BY PASSWORD settings. Their subtrees are
        /// kept as a sibling chain in the order written.
        /// </summary>
        public void privateKeyOptions( ) //throws RecognitionException, TokenStreamException
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST privateKeyOptions_AST = null;
            
            createCertificateHelper1();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            for (;;)
            {
                if ((LA(1) == COMMA))
                {
                    match(COMMA);
                    // Each item builds its own subtree. This loop only links them one after
                    // another.
                    createCertificateHelper1();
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
            privateKeyOptions_AST = currentAST.root;
            returnAST = privateKeyOptions_AST;
        }


        /// <summary>
        /// Parses one or more createCertificateHelper2 items separated by commas. Each item is a
        /// keyword = string literal pair rooted at the keyword, and the pairs form a sibling chain.
        /// </summary>
        public void generateNewKeys( ) //throws RecognitionException, TokenStreamException
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST generateNewKeys_AST = null;
            
            createCertificateHelper2();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            for (;;)
            {
                if ((LA(1) == COMMA))
                {
                    match(COMMA);
                    createCertificateHelper2();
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
            generateNewKeys_AST = currentAST.root;
            returnAST = generateNewKeys_AST;
        }

        /// <summary>
        /// Parses one private-key setting. FILE = literal yields a FILE node with the literal as
        /// its child. DECRYPTION BY PASSWORD = literal and ENCRYPTION BY PASSWORD = literal pass
        /// their three keyword nodes, with the type DecryptionByPassword or EncryptionByPassword,
        /// to NodeByCombiningTokens. The node it returns becomes the root, with the password
        /// literal as its child. Anything other than FILE, DECRYPTION or ENCRYPTION first raises
        /// NoViableAltException.
        /// </summary>
        public void createCertificateHelper1( ) //throws RecognitionException, TokenStreamException
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST createCertificateHelper1_AST = null;
            antlr.collections.AST first_AST = null;
            antlr.collections.AST phrase_AST = null;

            switch ( LA(1) )
            {
            case FILE:
                {
                    antlr.collections.AST tmp304_AST = null;
                    // The FILE node is created from LT(1) before match so that it wraps the FILE
                    // token. It is held aside rather than appended, then used as the root below.
                    tmp304_AST = astFactory.create(LT(1));
                    match(FILE);
                    match(EQUALS);
                    stringLiteral();
                    if (0 == inputState.guessing)
                    {
                        first_AST = returnAST;
                    }
                    if ( 0 == inputState.guessing )
                    {
                        createCertificateHelper1_AST = currentAST.root;

                        // FILE is first in the array, so it becomes the root and the file literal
                        // its child.
                        createCertificateHelper1_AST =
                            astFactory.make(new antlr.collections.AST[] { tmp304_AST, first_AST });
                        currentAST.root = createCertificateHelper1_AST;
                        if ( createCertificateHelper1_AST != null && createCertificateHelper1_AST.getFirstChild() != null )
                            currentAST.child = createCertificateHelper1_AST.getFirstChild();
                        else
                            currentAST.child = createCertificateHelper1_AST;
                        currentAST.advanceChildToEnd();
                    }
                    break;
                }
            case DECRYPTION:
                {
                    antlr.collections.AST tmp305_AST = null;
                    // Nodes for DECRYPTION, BY and PASSWORD are each created just before their own
                    // match, so each wraps its own token for NodeByCombiningTokens.
                    tmp305_AST = astFactory.create(LT(1));
                    match(DECRYPTION);
                    antlr.collections.AST tmp306_AST = null;
                    tmp306_AST = astFactory.create(LT(1));
                    match(BY);
                    antlr.collections.AST tmp307_AST = null;
                    tmp307_AST = astFactory.create(LT(1));
                    match(PASSWORD);
                    // EQUALS is required after PASSWORD and does not appear in the tree.
                    match(EQUALS);
                    stringLiteral();
                    if (0 == inputState.guessing)
                    {
                        phrase_AST = returnAST;
                    }
                    if ( 0 == inputState.guessing )
                    {
                        createCertificateHelper1_AST = currentAST.root;

                        // The combined node comes first and becomes the root, and phrase_AST, the
                        // password literal, becomes its child.
                        createCertificateHelper1_AST =
                            astFactory.make(new antlr.collections.AST[] { NodeByCombiningTokens(DecryptionByPassword, tmp305_AST, tmp306_AST, tmp307_AST), phrase_AST });
                        currentAST.root = createCertificateHelper1_AST;
                        if ( createCertificateHelper1_AST != null && createCertificateHelper1_AST.getFirstChild() != null )
                            currentAST.child = createCertificateHelper1_AST.getFirstChild();
                        else
                            currentAST.child = createCertificateHelper1_AST;
                        currentAST.advanceChildToEnd();
                    }
                    break;
                }
            case ENCRYPTION:
                {
                    antlr.collections.AST tmp308_AST = null;
                    // Same token-by-token sequence as the DECRYPTION branch. Only the leading
                    // keyword and the node type passed to NodeByCombiningTokens differ.
                    tmp308_AST = astFactory.create(LT(1));
                    match(ENCRYPTION);
                    antlr.collections.AST tmp309_AST = null;
                    tmp309_AST = astFactory.create(LT(1));
                    match(BY);
                    antlr.collections.AST tmp310_AST = null;
                    tmp310_AST = astFactory.create(LT(1));
                    match(PASSWORD);
                    match(EQUALS);
                    stringLiteral();
                    if (0 == inputState.guessing)
                    {
                        phrase_AST = returnAST;
                    }
                    if ( 0 == inputState.guessing )
                    {
                        createCertificateHelper1_AST = currentAST.root;

                        // EncryptionByPassword marks this node, so later code can tell it from the
                        // decryption form even though both have a password child.
                        createCertificateHelper1_AST =
                            astFactory.make(new antlr.collections.AST[] { NodeByCombiningTokens(EncryptionByPassword, tmp308_AST, tmp309_AST, tmp310_AST), phrase_AST });
                        currentAST.root = createCertificateHelper1_AST;
                        if ( createCertificateHelper1_AST != null && createCertificateHelper1_AST.getFirstChild() != null )
                            currentAST.child = createCertificateHelper1_AST.getFirstChild();
                        else
                            currentAST.child = createCertificateHelper1_AST;
                        currentAST.advanceChildToEnd();
                    }
                    break;
                }
            default:
                {
                    throw new antlr.NoViableAltException(LT(1), getFilename());
                }
             }
            returnAST = createCertificateHelper1_AST;
        }

        /// <summary>
        /// Parses keyword = string literal and returns the keyword tree as the root with the
        /// literal as its only child. Unlike createRouteHelper, there is no Integer alternative, so
        /// a numeric value is rejected by stringLiteral.
        /// </summary>
        public void createCertificateHelper2( ) //throws RecognitionException, TokenStreamException
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST createCertificateHelper2_AST = null;
            antlr.collections.AST first_AST = null;
            antlr.collections.AST second_AST2 = null;
            
            keyword();
            if (0 == inputState.guessing)
            {
                first_AST = returnAST;
            }
            match(EQUALS);
            // The value must be a literal. Its tree is saved immediately, before the make below
            // reads it.
            stringLiteral();
            if (0 == inputState.guessing)
            {
                second_AST2 = returnAST;
            }
            if (0 == inputState.guessing)
            {
                createCertificateHelper2_AST = currentAST.root;

                // The keyword tree becomes the root and the literal its child.
                createCertificateHelper2_AST = astFactory.make(new antlr.collections.AST[] { first_AST, second_AST2 });
                currentAST.root = createCertificateHelper2_AST;
                if ( createCertificateHelper2_AST != null && createCertificateHelper2_AST.getFirstChild() != null )
                    currentAST.child = createCertificateHelper2_AST.getFirstChild();
                else
                    currentAST.child = createCertificateHelper2_AST;
                currentAST.advanceChildToEnd();
            }
            returnAST = createCertificateHelper2_AST;
        }
        
        /// <summary>
        /// Parses one or more createResourcePoolOption items separated by commas. Each keyword =
        /// Integer subtree becomes a sibling in the returned chain.
        /// </summary>
        public void createResourcePoolOptionList( ) //throws RecognitionException, TokenStreamException
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST createResourcePoolOptionList_AST = null;
            
            createResourcePoolOption();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            for (;;)
            {
                if ((LA(1) == COMMA))
                {
                    match(COMMA);
                    createResourcePoolOption();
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
            createResourcePoolOptionList_AST = currentAST.root;
            returnAST = createResourcePoolOptionList_AST;
        }
        
        /// <summary>
        /// Parses keyword = Integer only. For example, KEYWORD = 20 yields the keyword tree as root
        /// with a child node for 20. A value of any other token type fails at match(Integer), which
        /// throws instead of trying another form.
        /// </summary>
        public void createResourcePoolOption( ) //throws RecognitionException, TokenStreamException
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST createResourcePoolOption_AST = null;
            antlr.collections.AST first_AST = null;
            antlr.IToken  num = null;
            antlr.collections.AST num_AST = null;
            
            keyword();
            if (0 == inputState.guessing)
            {
                first_AST = returnAST;
            }
            match(EQUALS);
            // The Integer node is taken from LT(1) before match consumes the token, so it carries
            // the number's text.
            num = LT(1);
            num_AST = astFactory.create(num);
            match(Integer);
            if (0 == inputState.guessing)
            {
                createResourcePoolOption_AST = currentAST.root;

                // Two entries: the keyword becomes the root and the number its child.
                createResourcePoolOption_AST = astFactory.make(new antlr.collections.AST[] { first_AST, num_AST });
                currentAST.root = createResourcePoolOption_AST;
                if ( createResourcePoolOption_AST != null && createResourcePoolOption_AST.getFirstChild() != null )
                    currentAST.child = createResourcePoolOption_AST.getFirstChild();
                else
                    currentAST.child = createResourcePoolOption_AST;
                currentAST.advanceChildToEnd();
            }
            returnAST = createResourcePoolOption_AST;
        }
        /// <summary>
        /// Parses one or more createWorkloadGroupOption items separated by commas and chains their
        /// keyword-rooted subtrees as siblings.
        /// </summary>
        public void createWorkloadGroupOptionList( ) //throws RecognitionException, TokenStreamException
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST createWorkloadGroupOptionList_AST = null;
            
            createWorkloadGroupOption();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            for (;;)
            {
                if ((LA(1) == COMMA))
                {
                    match(COMMA);
                    createWorkloadGroupOption();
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
            createWorkloadGroupOptionList_AST = currentAST.root;
            returnAST = createWorkloadGroupOptionList_AST;
        }

        /// <summary>
        /// Parses keyword = value, where the value is either an Integer token or, failing that, any
        /// token in tokenSet_2_ parsed as another keyword. Exactly one of num_AST and second_AST is
        /// set, and that one becomes the single child of the keyword root. For example, KEYWORD =
        /// 10 uses the Integer node, and KEYWORD = WORD uses the second keyword's tree.
        /// </summary>
        public void createWorkloadGroupOption( ) //throws RecognitionException, TokenStreamException
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST createWorkloadGroupOption_AST = null;
            antlr.collections.AST first_AST = null;
            antlr.IToken  num = null;
            antlr.collections.AST num_AST = null;
            antlr.collections.AST second_AST = null;
            
            keyword();
            if (0 == inputState.guessing)
            {
                first_AST = returnAST;
            }
            match(EQUALS);
                
                // Integer is checked first by its token type. Only tokens that are not Integer
                // reach the set test in the default branch.
                switch ( LA(1) )
                {
                case Integer:
                    {
                        num = LT(1);
                        num_AST = astFactory.create(num);
                        match(Integer);
                        break;
                    }
                default:
                    {
                        // Membership in tokenSet_2_ is the only test for the keyword form. Any
                        // token outside that set raises NoViableAltException.
                        if (tokenSet_2_.member(LA(1)))
                        {
                            keyword();
                            if (0 == inputState.guessing)
                            {
                                second_AST = returnAST;
                            }
                        }
                        else
                        {
                            throw new antlr.NoViableAltException(LT(1), getFilename());
                        }
                        break;
                    }
                }
            
            if (0 == inputState.guessing)
            {
                createWorkloadGroupOption_AST = currentAST.root;

                // The Integer node takes priority. Otherwise the keyword tree is used, so make
                // always gets exactly two entries here.
                antlr.collections.AST myAST = (num_AST != null) ? num_AST : second_AST;
                createWorkloadGroupOption_AST = astFactory.make(new antlr.collections.AST[] { first_AST, myAST });

                currentAST.root = createWorkloadGroupOption_AST;
                if ( createWorkloadGroupOption_AST != null && createWorkloadGroupOption_AST.getFirstChild() != null )
                    currentAST.child = createWorkloadGroupOption_AST.getFirstChild();
                else
                    currentAST.child = createWorkloadGroupOption_AST;
                currentAST.advanceChildToEnd();
            }
            returnAST = createWorkloadGroupOption_AST;
        }
        /// <summary>
        /// Parses either USER = identifier or ANONYMOUS = ON or OFF. USER becomes the root with the
        /// identifier tree as its child. ANONYMOUS becomes the root with whichever of the ON or OFF
        /// nodes was created, while the other stays null. Any other leading token raises
        /// NoViableAltException.
        /// </summary>
        public void createRemoteServiceBindingHelper( ) //throws RecognitionException, TokenStreamException
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST createRemoteServiceBindingHelper_AST = null;
            antlr.collections.AST first_AST = null;
            antlr.IToken  d = null;
            antlr.collections.AST d_AST = null;
            antlr.IToken  d2 = null;
            antlr.collections.AST d2_AST = null;
            
            int _t108 = LA(1);
            switch (_t108)
            {
                
                
                // The USER node is created before match so it wraps the USER token, and it is
                // later used as the root.
                case 998:	// "USER"
                {
                    antlr.collections.AST tmp330_AST = null;
                    tmp330_AST = astFactory.create(LT(1));
                    match(USER);
                    match(EQUALS);
                    // The value after USER = is parsed as an identifier, and its tree is captured
                    // from returnAST before make uses it.
                    identifier();
                    if (0 == inputState.guessing)
                    {
                        first_AST = returnAST;
                    }
                    if (0 == inputState.guessing)
                    {
                        createRemoteServiceBindingHelper_AST = currentAST.root;

                        // USER comes first, so it becomes the root with the identifier as its
                        // child.
                        createRemoteServiceBindingHelper_AST = astFactory.make(new antlr.collections.AST[] { tmp330_AST, first_AST });
                        currentAST.root = createRemoteServiceBindingHelper_AST;
                        if ( createRemoteServiceBindingHelper_AST != null && createRemoteServiceBindingHelper_AST.getFirstChild() != null )
                            currentAST.child = createRemoteServiceBindingHelper_AST.getFirstChild();
                        else
                            currentAST.child = createRemoteServiceBindingHelper_AST;
                        currentAST.advanceChildToEnd();
                    }
                    break;
                }
                case 999:	// "ANONYMOUS"
                {
                    antlr.collections.AST tmp331_AST = null;
                    tmp331_AST = astFactory.create(LT(1));
                    match(ANONYMOUS);
                    match(EQUALS);
                    {
                        // ON and OFF are kept in separate variables. Each parse sets at most one
                        // of them, and any third token raises NoViableAltException.
                        switch ( LA(1) )
                        {
                        case 779:	// "ON"
                            {
                                d = LT(1);
                                d_AST = astFactory.create(d);
                                match(ON);
                                break;
                            }
                        case 780:	// "OFF"
                            {
                                d2 = LT(1);
                                d2_AST = astFactory.create(d2);
                                match(OFF);
                                break;
                            }
                        default:
                            {
                                throw new antlr.NoViableAltException(LT(1), getFilename());
                            }
                        }
                    }
                    if (0 == inputState.guessing)
                    {
                        createRemoteServiceBindingHelper_AST = currentAST.root;

                        // Of d_AST and d2_AST, only the one for the matched switch value is set,
                        // so the ANONYMOUS root ends up with one child.
                        createRemoteServiceBindingHelper_AST = astFactory.make(new antlr.collections.AST[] { tmp331_AST, d_AST, d2_AST });
                        currentAST.root = createRemoteServiceBindingHelper_AST;
                        if ( createRemoteServiceBindingHelper_AST != null && createRemoteServiceBindingHelper_AST.getFirstChild() != null )
                            currentAST.child = createRemoteServiceBindingHelper_AST.getFirstChild();
                        else
                            currentAST.child = createRemoteServiceBindingHelper_AST;
                        currentAST.advanceChildToEnd();
                    }
                    break;
                }
                default:
                {
                    throw new antlr.NoViableAltException(LT(1), getFilename());
                }
            }
            returnAST = createRemoteServiceBindingHelper_AST;
        }


        /// <summary>
        /// Parses one or more expressions separated by commas. The expression trees are kept as a
        /// flat sibling chain headed by the first.
        /// </summary>
        public void assemblyExpressionList( ) //throws RecognitionException, TokenStreamException
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST assemblyExpressionList_AST = null;
           
            expression();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            for (;;)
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
            assemblyExpressionList_AST = currentAST.root;
            returnAST = assemblyExpressionList_AST;
        }
        
        /// <summary>
        /// Parses a collation and passes its tree through unchanged as this rule's result. Any
        /// exception thrown by collation propagates to the caller.
        /// </summary>
        public void simpleDataTypeOption( ) //throws RecognitionException, TokenStreamException
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST simpleDataTypeOption_AST = null;

            collation();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            simpleDataTypeOption_AST = currentAST.root;
            returnAST = simpleDataTypeOption_AST;
        }

        /// <summary>
        /// Parses an opening parenthesis, an expression list and a closing parenthesis. Both
        /// parenthesis nodes are passed to NodeByCombiningTokens, and the node it returns becomes
        /// the root, with the tree from expressionListNoBrackets as its children.
        /// </summary>
        public void expressionList( ) //throws RecognitionException, TokenStreamException
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST expressionList_AST = null;
            antlr.IToken  lp = null;
            antlr.collections.AST lp_AST = null;
            antlr.collections.AST nobrackets_AST = null;
            antlr.IToken  rp = null;
            antlr.collections.AST rp_AST = null;
            
            // lp and rp are captured from LT(1) before their match calls, so the combined node is
            // built from the actual parenthesis tokens.
            lp = LT(1);
            lp_AST = astFactory.create(lp);
            match(LPAREN);
            expressionListNoBrackets();
            if (0 == inputState.guessing)
            {
                nobrackets_AST = returnAST;
            }
            rp = LT(1);
            rp_AST = astFactory.create(rp);
            // RPAREN is checked only after the inner list, so a missing ')' is reported at the
            // token following the last expression.
            match(RPAREN);
            if (0 == inputState.guessing)
            {
                expressionList_AST = currentAST.root;

                // The combined node goes first in the array, so it is the root and the
                // bracket-free list hangs beneath it.
                expressionList_AST =
                    astFactory.make(new antlr.collections.AST[] {
                    NodeByCombiningTokens(9, lp_AST, rp_AST),
                    nobrackets_AST });
                currentAST.root = expressionList_AST;
                if ( expressionList_AST != null && expressionList_AST.getFirstChild() != null )
                    currentAST.child = expressionList_AST.getFirstChild();
                else
                    currentAST.child = expressionList_AST;
                currentAST.advanceChildToEnd();
            }
            returnAST = expressionList_AST;
        }        
        /// <summary>
        /// Parses zero or more ", createLoginHelper1" items. Unlike the other lists here, no item
        /// is read before the loop, so every item must be preceded by a comma. When the next token
        /// is not COMMA, the rule returns at once with a null tree. For example, ", A = 1, B = ON"
        /// yields two sibling subtrees, for A and for B.
        /// </summary>
        public void loginOptionList2( ) //throws RecognitionException, TokenStreamException
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST loginOptionList2_AST = null;
            
            for (;;)
            {

                // Because the comma is tested first, a list that starts directly with an option
                // and no comma matches nothing here.
                if ((LA(1) == COMMA))
                {
                    match(COMMA);
                    createLoginHelper1();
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
            // Stays null when no comma followed, so callers must allow an empty result.
            loginOptionList2_AST = currentAST.root;
            returnAST = loginOptionList2_AST;
        }


        /// <summary>
        /// Parses one or more createLoginHelper2 items, each of the form keyword = identifier,
        /// separated by commas. The subtrees form a sibling chain.
        /// </summary>
        public void loginWindowsOptions( ) //throws RecognitionException, TokenStreamException
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST loginWindowsOptions_AST = null;
            
            createLoginHelper2();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            for (;;)
            {

                if ((LA(1) == COMMA))
                {
                    match(COMMA);
                    createLoginHelper2();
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
            loginWindowsOptions_AST = currentAST.root;
            returnAST = loginWindowsOptions_AST;
        }


        /// <summary>
        /// Parses keyword = value, where the value is a constant (for any of the grouped token
        /// types), ON, OFF, or an identifier when the token is in tokenSet_2_. make receives the
        /// keyword root followed by five value slots, and each parse fills just one of them, so the
        /// root ends up with one child. For example, KEYWORD = OFF fills only d2_AST.
        /// </summary>
        public void createLoginHelper1( ) //throws RecognitionException, TokenStreamException
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST createLoginHelper1_AST = null;
            antlr.collections.AST first_AST = null;
            antlr.collections.AST second_AST2 = null;
            antlr.IToken  d = null;
            antlr.collections.AST d_AST = null;
            antlr.IToken  d2 = null;
            antlr.collections.AST d2_AST = null;
            antlr.collections.AST second_AST = null;
            
            keyword();
            if (0 == inputState.guessing)
            {
                first_AST = returnAST;
            }
            match(EQUALS);
            
            // A token with its own case label always takes that case. Only tokens without a label
            // reach the tokenSet_2_ test in the default branch, so a token listed above is never
            // parsed as an identifier, even if it also belongs to that set.
            switch ( LA(1) )
            {
            // Every label in this group is sent to constant(), which builds the value's tree.
            case Integer:
            case 781:
            case 836:
            case 1026:
            case 1320:
            case ASCIIStringLiteral:
            case 1398:
                {
                    constant();
                    if (0 == inputState.guessing)
                    {
                        second_AST2 = returnAST;
                    }
                    break;
                }
            case ON:
                {
                    d = LT(1);
                    d_AST = astFactory.create(d);
                    match(ON);
                    break;
                }
            case OFF:
                {
                    d2 = LT(1);
                    d2_AST = astFactory.create(d2);
                    match(OFF);
                    break;
                }
            default:
                {
                    // The identifier form is the fallback. A token that is neither labeled above
                    // nor in tokenSet_2_ raises NoViableAltException.
                    if (tokenSet_2_.member(LA(1)))
                    {
                        identifier();
                        if (0 == inputState.guessing)
                        {
                            second_AST = returnAST;
                        }
                    }
                    else
                    {
                        throw new antlr.NoViableAltException(LT(1), getFilename());
                    }
                
                    break;
                }
            }
            
            if (0 == inputState.guessing)
            {
                createLoginHelper1_AST = currentAST.root;

                // The keyword goes first and becomes the root. The value slots follow in a fixed
                // order, and all but the one for the taken branch are null.
                createLoginHelper1_AST = astFactory.make(new antlr.collections.AST[] { first_AST, second_AST2, d_AST, d2_AST, second_AST });
                currentAST.root = createLoginHelper1_AST;
                if ( createLoginHelper1_AST != null && createLoginHelper1_AST.getFirstChild() != null )
                    currentAST.child = createLoginHelper1_AST.getFirstChild();
                else
                    currentAST.child = createLoginHelper1_AST;
                currentAST.advanceChildToEnd();
            }
            returnAST = createLoginHelper1_AST;
        }

        /// <summary>
        /// Parses keyword = identifier and returns the keyword tree as the root with the identifier
        /// tree as its only child. No constant or ON/OFF form is accepted here.
        /// </summary>
        public void createLoginHelper2( ) //throws RecognitionException, TokenStreamException
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST createLoginHelper2_AST = null;
            antlr.collections.AST first_AST = null;
            antlr.collections.AST second_AST2 = null;
            
            keyword();
            if (0 == inputState.guessing)
            {
                first_AST = returnAST;
            }
            match(EQUALS);
            identifier();
            if (0 == inputState.guessing)
            {
                second_AST2 = returnAST;
            }
            if (0 == inputState.guessing)
            {
                createLoginHelper2_AST = currentAST.root;

                // Two entries: the keyword is the root and the identifier its child.
                createLoginHelper2_AST = astFactory.make(new antlr.collections.AST[] { first_AST, second_AST2 });
                currentAST.root = createLoginHelper2_AST;
                if ( createLoginHelper2_AST != null && createLoginHelper2_AST.getFirstChild() != null )
                    currentAST.child = createLoginHelper2_AST.getFirstChild();
                else
                    currentAST.child = createLoginHelper2_AST;
                currentAST.advanceChildToEnd();
            }
            returnAST = createLoginHelper2_AST;
        }


        /// <summary>
        /// Parses one or more createXMLIndexHelper items separated by commas and chains their trees
        /// as siblings in source order.
        /// </summary>
        public void xmlIndexOptions( ) //throws RecognitionException, TokenStreamException
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST xmlIndexOptions_AST = null;
            
            createXMLIndexHelper();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            for (;;)
            {
                if ((LA(1) == COMMA))
                {
                    match(COMMA);
                    createXMLIndexHelper();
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
            xmlIndexOptions_AST = currentAST.root;
            returnAST = xmlIndexOptions_AST;
        }

        /// <summary>
        /// Parses one or more selectiveXmlIndexNamespace items separated by commas. Each item's
        /// tree has a SelectiveXmlIndexNamespace root, and those trees are chained as siblings.
        /// </summary>
        public void selectiveXmlIndexNamespaceList( ) //throws RecognitionException, TokenStreamException
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST selectiveXmlIndexNamespaceList_AST = null;
            
            selectiveXmlIndexNamespace();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            for (;;)
            {
                if ((LA(1) == COMMA))
                {
                    match(COMMA);
                    selectiveXmlIndexNamespace();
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
            selectiveXmlIndexNamespaceList_AST = currentAST.root;
            returnAST = selectiveXmlIndexNamespaceList_AST;
        }


        /// <summary>
        /// Parses one or more selectiveXmlIndexPath items separated by commas and chains their
        /// trees as siblings.
        /// </summary>
        public void selectiveXmlIndexPathList( ) //throws RecognitionException, TokenStreamException
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST selectiveXmlIndexPathList_AST = null;
            
            selectiveXmlIndexPath();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            for (;;)
            {
                if ((LA(1) == COMMA))
                {
                    match(COMMA);
                    selectiveXmlIndexPath();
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
            selectiveXmlIndexPathList_AST = currentAST.root;
            returnAST = selectiveXmlIndexPathList_AST;
        }


        /// <summary>
        /// Parses either "literal AS identifier" or "DEFAULT literal". Both forms get a fresh root
        /// of type SelectiveXmlIndexNamespace, created from the type alone rather than from a
        /// token. The first form gives that root two children, the namespace literal and the
        /// identifier. The DEFAULT form gives it one child, the literal. Consumers therefore tell
        /// the two forms apart by child count, since the DEFAULT keyword is not a node in the
        /// result.
        /// </summary>
        public void selectiveXmlIndexNamespace( ) //throws RecognitionException, TokenStreamException
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST selectiveXmlIndexNamespace_AST = null;
            antlr.collections.AST first_AST = null;
            antlr.collections.AST second_AST2 = null;
            antlr.collections.AST second_AST = null;
            
            // A string literal starts the first form and DEFAULT starts the second. Any other
            // first token raises NoViableAltException.
            switch ( LA(1) )
            {
            case ASCIIStringLiteral:
            case 1398:
                {
                    stringLiteral();
                    if (0 == inputState.guessing)
                    {
                        first_AST = returnAST;
                    }
                    antlr.collections.AST tmp332_AST = null;
                    tmp332_AST = astFactory.create(LT(1));
                    // AS is mandatory between the namespace literal and its identifier.
                    match(AS);
                    identifier();
                    if (0 == inputState.guessing)
                    {
                        second_AST2 = returnAST;
                    }
                    if (0 == inputState.guessing)
                    {
                        selectiveXmlIndexNamespace_AST = currentAST.root;

                        // The new SelectiveXmlIndexNamespace node is the root, with the literal
                        // and then the identifier as its children, in source order.
                        selectiveXmlIndexNamespace_AST = astFactory.make(new antlr.collections.AST[] { astFactory.create(SelectiveXmlIndexNamespace), first_AST, second_AST2 });
                        currentAST.root = selectiveXmlIndexNamespace_AST;
                        if ( selectiveXmlIndexNamespace_AST != null && selectiveXmlIndexNamespace_AST.getFirstChild() != null )
                            currentAST.child = selectiveXmlIndexNamespace_AST.getFirstChild();
                        else
                            currentAST.child = selectiveXmlIndexNamespace_AST;
                        currentAST.advanceChildToEnd();
                    }
                    break;
                }
            case DEFAULT:
                {
                    antlr.collections.AST tmp333_AST = null;
                    tmp333_AST = astFactory.create(LT(1));
                    match(DEFAULT);
                    stringLiteral();
                    if (0 == inputState.guessing)
                    {
                        second_AST = returnAST;
                    }
                    if (0 == inputState.guessing)
                    {
                        selectiveXmlIndexNamespace_AST = currentAST.root;

                        // Only the literal follows the root here, so this tree has one child where
                        // the AS form has two.
                        selectiveXmlIndexNamespace_AST = astFactory.make(new antlr.collections.AST[] { astFactory.create(SelectiveXmlIndexNamespace), second_AST });
                        currentAST.root = selectiveXmlIndexNamespace_AST;
                        if ( selectiveXmlIndexNamespace_AST != null && selectiveXmlIndexNamespace_AST.getFirstChild() != null )
                            currentAST.child = selectiveXmlIndexNamespace_AST.getFirstChild();
                        else
                            currentAST.child = selectiveXmlIndexNamespace_AST;
                        currentAST.advanceChildToEnd();
                    }
                    break;
                }
            default:
                {
                    throw new antlr.NoViableAltException(LT(1), getFilename());
                }
             }
            returnAST = selectiveXmlIndexNamespace_AST;
        }
        
        #endregion ----------------------------------------------------------------------- End public methods
    }
}
