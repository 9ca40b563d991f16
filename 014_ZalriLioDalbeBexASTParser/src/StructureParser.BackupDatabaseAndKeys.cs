/*
 * Recursive-descent rules that recognise backup and restore statements for master keys, service
 * master keys, databases, logs and certificates, plus small helpers for waitfor, text-pointer and
 * writetext arguments. Each rule peeks at tokens with LA and LT, consumes them with match, and
 * links the nodes it keeps into a local ASTPair. It then publishes that chain through the shared
 * returnAST field. A caller must read returnAST right after each sub-rule call, because the next
 * rule resets it to null as its first step. While inputState.guessing is above zero, sub-rule
 * results are not attached, so a trial parse consumes tokens without extending the tree.
 */
#pragma warning disable 1591

using antlr;
using antlr.collections;
using antlr.collections.impl;
using antlr.debug;


namespace ZalriLio.DalbeBex.ASTParser
{
    internal partial class StructureParser
        : LLkParser, IStructureParser
    {
        /// <summary>
        /// Parses FROM FILE = source DECRYPTION BY PASSWORD = value ENCRYPTION BY PASSWORD = value
        /// [FORCE]. Every keyword becomes a node, but each EQUALS is consumed without one, so for
        /// FROM FILE = 'a' the chain starts FROM, FILE, then the node for 'a'. The three value
        /// slots share one decision: the listed numeric token codes go to constant(), Variable
        /// becomes a single token node, and anything in tokenSet_2_ goes to identifier().
        /// </summary>
        public void restoreMasterKey()
        {
            // Reset before any work, so if a match below throws, returnAST is left null rather
            // than holding another rule's tree.
            returnAST = null;
            // Collects this rule's nodes. Under ANTLR's addASTChild, the first node added becomes
            // currentAST.root, the head of the chain, and later nodes are appended after it in
            // order.
            ASTPair currentAST = new ASTPair();
            antlr.collections.AST restoreMasterKey_AST = null;
            antlr.collections.AST tmp156_AST = null;
            // LT(1) is still the FROM token here, so its node is built before match(FROM) consumes
            // it. Every kept keyword in this file follows this create-then-match order.
            tmp156_AST = (AST)astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp156_AST);
            match(FROM);
            antlr.collections.AST tmp157_AST = null;
            tmp157_AST = (AST)astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp157_AST);
            match(FILE);
            // EQUALS is matched but gets no node, so the tree holds FILE and the value with
            // nothing between them.
            match(EQUALS);
            
                // The numeric codes are tested before tokenSet_2_, so a token found in both would
                // go to constant() and never to identifier().
                switch ( LA(1))
                {
                    case 754:
                    case 781:
                    case 836:
                    case 1026:
                    case 1320:
                    case 1397:
                    case 1398:
                    {
                        constant();
                        // A sub-rule's tree is attached only outside a trial parse. During
                        // guessing the tokens are still consumed, but returnAST is ignored.
                        if (0 == inputState.guessing)
                        {
                            astFactory.addASTChild(ref currentAST, returnAST);
                        }
                    }
                    break;
                    // A Variable is kept as one token node, with no sub-rule call.
                    case Variable:
                    {
                        antlr.collections.AST tmp158_AST = null;
                        tmp158_AST = (AST)astFactory.create(LT(1));
                        astFactory.addASTChild(ref currentAST, tmp158_AST);
                        match(Variable);
                    }
                    break;
                    default:
                        // Falls back to identifier() only for tokens in tokenSet_2_. Anything else
                        // in the file position throws, with LT(1) as the offending token.
                        if ((tokenSet_2_.member(LA(1))))
                        {
                            identifier();
                            if (0 == inputState.guessing)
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
            
            antlr.collections.AST tmp159_AST = null;
            tmp159_AST = (AST)astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp159_AST);
            // The DECRYPTION clause is required. If it is absent, match throws after the file
            // value has already been consumed.
            match(DECRYPTION);
            antlr.collections.AST tmp160_AST = null;
            tmp160_AST = (AST)astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp160_AST);
            match(BY);
            antlr.collections.AST tmp161_AST = null;
            tmp161_AST = (AST)astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp161_AST);
            match(PASSWORD);
            match(EQUALS);
            
                // Same three-way value choice as for the file, here for the decryption password.
                switch ( LA(1))
                {
                    case 754:
                    case 781:
                    case 836:
                    case 1026:
                    case 1320:
                    case 1397:
                    case 1398:
                    {
                        constant();
                        if (0 == inputState.guessing)
                        {
                            astFactory.addASTChild(ref currentAST, returnAST);
                        }
                    }
                    break;
                    case Variable:
                    {
                        antlr.collections.AST tmp163_AST = null;
                        tmp163_AST = (AST)astFactory.create(LT(1));
                        astFactory.addASTChild(ref currentAST, tmp163_AST);
                        match(Variable);
                    }
                    break;
                    default:
                        if ((tokenSet_2_.member(LA(1))))
                        {
                            identifier();
                            if (0 == inputState.guessing)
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
            
            antlr.collections.AST tmp164_AST = null;
            tmp164_AST = (AST)astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp164_AST);
            // The ENCRYPTION clause is also required and must come after the decryption clause;
            // the order cannot be swapped.
            match(ENCRYPTION);
            antlr.collections.AST tmp165_AST = null;
            tmp165_AST = (AST)astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp165_AST);
            match(BY);
            antlr.collections.AST tmp166_AST = null;
            tmp166_AST = (AST)astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp166_AST);
            match(PASSWORD);
            match(EQUALS);
            
                // Same value choice again, for the encryption password, which is the last required
                // element.
                switch ( LA(1))
                {
                    case 754:
                    case 781:
                    case 836:
                    case 1026:
                    case 1320:
                    case 1397:
                    case 1398:
                    {
                        constant();
                        if (0 == inputState.guessing)
                        {
                            astFactory.addASTChild(ref currentAST, returnAST);
                        }
                    }
                    break;
                    case Variable:
                    {
                        antlr.collections.AST tmp167_AST = null;
                        tmp167_AST = (AST)astFactory.create(LT(1));
                        astFactory.addASTChild(ref currentAST, tmp167_AST);
                        match(Variable);
                    }
                    break;
                    default:
                        if ((tokenSet_2_.member(LA(1))))
                        {
                            identifier();
                            if (0 == inputState.guessing)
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
            
            {
                // FORCE is taken only when the token after it is in tokenSet_10_. This is the same
                // set that decides elsewhere in this file whether an optional trailing clause may
                // be left out.
                if ((LA(1) == FORCE) && (tokenSet_10_.member(LA(2))))
                {
                    antlr.collections.AST tmp168_AST = null;
                    tmp168_AST = (AST)astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp168_AST);
                    match(FORCE);
                }
                else if (!(tokenSet_10_.member(LA(1))) || !(tokenSet_12_.member(LA(2)))) {
                    throw new antlr.NoViableAltException(LT(1), getFilename());
                }
                
            }
            // The head of the chain is returned. Without FORCE, the last node in the chain comes
            // from the encryption password's value.
            AST tmp169_AST = currentAST.root;
// The local only mirrors currentAST.root; returnAST is the channel the caller actually reads.
restoreMasterKey_AST = tmp169_AST;;
            returnAST = restoreMasterKey_AST;
        }
        
        /// <summary>
        /// Same shape as restoreMasterKey up to the decryption password, but it stops there. There
        /// is no ENCRYPTION BY PASSWORD clause and no FORCE check, so whatever follows the second
        /// value is left to the caller unchecked.
        /// </summary>
        public void restoreServiceMasterKey()
        {
            returnAST = null;
            ASTPair currentAST = new ASTPair();
            antlr.collections.AST restoreServiceMasterKey_AST = null;
            antlr.collections.AST tmp170_AST = null;
            tmp170_AST = (AST)astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp170_AST);
            match(FROM);
            antlr.collections.AST tmp171_AST = null;
            tmp171_AST = (AST)astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp171_AST);
            match(FILE);
            match(EQUALS);
            
                // Source file value: a constant, a Variable token or an identifier, chosen exactly
                // as in restoreMasterKey.
                switch ( LA(1))
                {
                    case 754:
                    case 781:
                    case 836:
                    case 1026:
                    case 1320:
                    case 1397:
                    case 1398:
                    {
                        constant();
                        if (0 == inputState.guessing)
                        {
                            astFactory.addASTChild(ref currentAST, returnAST);
                        }
                    }
                    break;
                    case Variable:
                    {
                        antlr.collections.AST tmp172_AST = null;
                        tmp172_AST = (AST)astFactory.create(LT(1));
                        astFactory.addASTChild(ref currentAST, tmp172_AST);
                        match(Variable);
                    }
                    break;
                    default:
                        if ((tokenSet_2_.member(LA(1))))
                        {
                            identifier();
                            if (0 == inputState.guessing)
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
            
            antlr.collections.AST tmp173_AST = null;
            tmp173_AST = (AST)astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp173_AST);
            match(DECRYPTION);
            antlr.collections.AST tmp174_AST = null;
            tmp174_AST = (AST)astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp174_AST);
            match(BY);
            antlr.collections.AST tmp175_AST = null;
            tmp175_AST = (AST)astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp175_AST);
            match(PASSWORD);
            match(EQUALS);
            
                // Decryption password value. After it the rule returns without looking at the next
                // token.
                switch ( LA(1))
                {
                    case 754:
                    case 781:
                    case 836:
                    case 1026:
                    case 1320:
                    case 1397:
                    case 1398:
                    {
                        constant();
                        if (0 == inputState.guessing)
                        {
                            astFactory.addASTChild(ref currentAST, returnAST);
                        }
                    }
                    break;
                    case Variable:
                    {
                        antlr.collections.AST tmp176_AST = null;
                        tmp176_AST = (AST)astFactory.create(LT(1));
                        astFactory.addASTChild(ref currentAST, tmp176_AST);
                        match(Variable);
                    }
                    break;
                    default:
                        if ((tokenSet_2_.member(LA(1))))
                        {
                            identifier();
                            if (0 == inputState.guessing)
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
            
            AST tmp177_AST = currentAST.root;
restoreServiceMasterKey_AST = tmp177_AST;;
            returnAST = restoreServiceMasterKey_AST;
        }
        
        /// <summary>
        /// Parses DATABASE name [file-or-filegroup list] TO device {, device} mirror-clauses [WITH
        /// option {, option}]. The name may be an identifier or a Variable, and the file list is
        /// optional. The commas between files, devices and options are kept as nodes, so code
        /// reading the chain sees the separators next to the items.
        /// </summary>
        public void backupDatabase()
        {
            returnAST = null;
            ASTPair currentAST = new ASTPair();
            antlr.collections.AST backupDatabase_AST = null;
            antlr.collections.AST tmp178_AST = null;
            tmp178_AST = (AST)astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp178_AST);
            match(DATABASE);
            {
                // identifier() is tried first. A Variable is reached only when LA(1) is outside
                // tokenSet_2_, and any other token throws.
                if ((tokenSet_2_.member(LA(1))))
                {
                    identifier();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                }
                else if ((LA(1) == Variable))
                {
                    antlr.collections.AST tmp179_AST = null;
                    tmp179_AST = (AST)astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp179_AST);
                    match(Variable);
                }
                else {
                    throw new antlr.NoViableAltException(LT(1), getFilename());
                }
                
            }
            {
                // Four codes start the optional file list. TO means the list is empty and nothing
                // is consumed. Any other token throws, so after the name only a file-list start or
                // TO is valid.
                switch ( LA(1))
                {
                    case 827:
                    case FILE:
                    case 1048:
                    case 1322:
                    {
                        // The first file or filegroup is parsed before the loop, so the list never
                        // begins with a comma.
                        fileOrFileGroup();
                        if (0 == inputState.guessing)
                        {
                            astFactory.addASTChild(ref currentAST, returnAST);
                        }
                        {    // ( ... )*
                            // Zero or more ", fileOrFileGroup" repetitions. The loop stops at the
                            // first token that is not COMMA; for example, A, B TO runs the body
                            // once and then leaves TO for the match below.
                            for (;;)
                            {
                                if ((LA(1) == COMMA))
                                {
                                    antlr.collections.AST tmp180_AST = null;
                                    tmp180_AST = (AST)astFactory.create(LT(1));
                                    astFactory.addASTChild(ref currentAST, tmp180_AST);
                                    match(COMMA);
                                    fileOrFileGroup();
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
                        break;
                    }
                    case TO:
                    {
                        break;
                    }
                    default:
                    {
                        throw new antlr.NoViableAltException(LT(1), getFilename());
                    }
                }
            }
            antlr.collections.AST tmp181_AST = null;
            tmp181_AST = (AST)astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp181_AST);
            // TO is mandatory, and at least one backupDevice must follow it.
            match(TO);
            backupDevice();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            {    // ( ... )*
                // Extra devices are taken while a COMMA follows. A trailing comma makes
                // backupDevice() see whatever token comes next.
                for (;;)
                {
                    if ((LA(1) == COMMA))
                    {
                        antlr.collections.AST tmp182_AST = null;
                        tmp182_AST = (AST)astFactory.create(LT(1));
                        astFactory.addASTChild(ref currentAST, tmp182_AST);
                        match(COMMA);
                        backupDevice();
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
            {
                // backupMirrorClauses always runs. It returns null when no MIRROR TO follows, and
                // addASTChild then appends nothing.
                backupMirrorClauses();
                if (0 == inputState.guessing)
                {
                    astFactory.addASTChild(ref currentAST, returnAST);
                }
                {
                    // WITH starts the option list only when the token after it is in tokenSet_2_.
                    // Otherwise the statement must end here, which the tokenSet_10_/tokenSet_12_
                    // test below enforces.
                    if ((LA(1) == WITH) && (tokenSet_2_.member(LA(2))))
                    {
                        antlr.collections.AST tmp183_AST = null;
                        tmp183_AST = (AST)astFactory.create(LT(1));
                        astFactory.addASTChild(ref currentAST, tmp183_AST);
                        match(WITH);
                        backupOption();
                        if (0 == inputState.guessing)
                        {
                            astFactory.addASTChild(ref currentAST, returnAST);
                        }
                        {    // ( ... )*
                            // Further options are taken while a COMMA follows, each with its comma
                            // kept as a node before it.
                            for (;;)
                            {
                                if ((LA(1) == COMMA))
                                {
                                    antlr.collections.AST tmp184_AST = null;
                                    tmp184_AST = (AST)astFactory.create(LT(1));
                                    astFactory.addASTChild(ref currentAST, tmp184_AST);
                                    match(COMMA);
                                    backupOption();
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
                    }
                    else if (!(tokenSet_10_.member(LA(1))) || !(tokenSet_12_.member(LA(2)))) {
                        throw new antlr.NoViableAltException(LT(1), getFilename());
                    }
                    
                }
            }
            // The chain head is the DATABASE node, followed in source order by every kept token
            // and sub-rule tree.
            AST tmp185_AST = currentAST.root;
backupDatabase_AST = tmp185_AST;;
            returnAST = backupDatabase_AST;
        }
        
        /// <summary>
        /// Parses LOG, TRAN or TRANSACTION, then a name or Variable, an optional TO device list,
        /// mirror clauses and an optional WITH option list. Unlike backupDatabase, the TO part may
        /// be omitted and there is no file list.
        /// </summary>
        public void backupLog()
        {
            returnAST = null;
            ASTPair currentAST = new ASTPair();
            antlr.collections.AST backupLog_AST = null;
            {
                // The three keywords are alternatives. Whichever one is present becomes the head
                // node of the result.
                switch ( LA(1))
                {
                    case LOG:
                    {
                        antlr.collections.AST tmp186_AST = null;
                        tmp186_AST = (AST)astFactory.create(LT(1));
                        astFactory.addASTChild(ref currentAST, tmp186_AST);
                        match(LOG);
                        break;
                    }
                    case TRAN:
                    {
                        antlr.collections.AST tmp187_AST = null;
                        tmp187_AST = (AST)astFactory.create(LT(1));
                        astFactory.addASTChild(ref currentAST, tmp187_AST);
                        match(TRAN);
                        break;
                    }
                    case TRANSACTION:
                    {
                        antlr.collections.AST tmp188_AST = null;
                        tmp188_AST = (AST)astFactory.create(LT(1));
                        astFactory.addASTChild(ref currentAST, tmp188_AST);
                        match(TRANSACTION);
                        break;
                    }
                    default:
                    {
                        throw new antlr.NoViableAltException(LT(1), getFilename());
                    }
                }
            }
            {
                // As in backupDatabase, tokenSet_2_ is tested before Variable, and any other token
                // throws.
                if ((tokenSet_2_.member(LA(1))))
                {
                    identifier();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                }
                else if ((LA(1) == Variable))
                {
                    antlr.collections.AST tmp189_AST = null;
                    tmp189_AST = (AST)astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp189_AST);
                    match(Variable);
                }
                else {
                    throw new antlr.NoViableAltException(LT(1), getFilename());
                }
                
            }
            {
                // TO is optional here. Without it, the next token must be in tokenSet_10_; this
                // checks one token, unlike the two-token end test used for WITH.
                if ((LA(1) == TO))
                {
                    antlr.collections.AST tmp190_AST = null;
                    tmp190_AST = (AST)astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp190_AST);
                    match(TO);
                    backupDevice();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                    {    // ( ... )*
                        // Devices after the first are taken while a COMMA follows, with each comma
                        // kept.
                        for (;;)
                        {
                            if ((LA(1) == COMMA))
                            {
                                antlr.collections.AST tmp191_AST = null;
                                tmp191_AST = (AST)astFactory.create(LT(1));
                                astFactory.addASTChild(ref currentAST, tmp191_AST);
                                match(COMMA);
                                backupDevice();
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
                }
                else if (!(tokenSet_10_.member(LA(1)))) {
                    throw new antlr.NoViableAltException(LT(1), getFilename());
                }
                
            }
            {
                // Same tail as backupDatabase: mirror clauses, then WITH options, taken only when
                // LA(2) is in tokenSet_2_.
                backupMirrorClauses();
                if (0 == inputState.guessing)
                {
                    astFactory.addASTChild(ref currentAST, returnAST);
                }
                {
                    if ((LA(1) == WITH) && (tokenSet_2_.member(LA(2))))
                    {
                        antlr.collections.AST tmp192_AST = null;
                        tmp192_AST = (AST)astFactory.create(LT(1));
                        astFactory.addASTChild(ref currentAST, tmp192_AST);
                        match(WITH);
                        backupOption();
                        if (0 == inputState.guessing)
                        {
                            astFactory.addASTChild(ref currentAST, returnAST);
                        }
                        {    // ( ... )*
                            for (;;)
                            {
                                if ((LA(1) == COMMA))
                                {
                                    antlr.collections.AST tmp193_AST = null;
                                    tmp193_AST = (AST)astFactory.create(LT(1));
                                    astFactory.addASTChild(ref currentAST, tmp193_AST);
                                    match(COMMA);
                                    backupOption();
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
                    }
                    else if (!(tokenSet_10_.member(LA(1))) || !(tokenSet_12_.member(LA(2)))) {
                        throw new antlr.NoViableAltException(LT(1), getFilename());
                    }
                    
                }
            }
            // The chain begins with LOG, TRAN or TRANSACTION, whichever was matched.
            AST tmp194_AST = currentAST.root;
backupLog_AST = tmp194_AST;;
            returnAST = backupLog_AST;
        }
        
        /// <summary>
        /// Parses CERTIFICATE name TO FILE = string [WITH PRIVATE KEY ( item {, item} )]. Inside
        /// the parentheses, LPAREN, COMMA and RPAREN are kept as nodes, while every EQUALS is
        /// dropped.
        /// </summary>
        public void backupCertificateStatement()
        {
            returnAST = null;
            ASTPair currentAST = new ASTPair();
            antlr.collections.AST backupCertificateStatement_AST = null;
            antlr.collections.AST tmp195_AST = null;
            tmp195_AST = (AST)astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp195_AST);
            match(CERTIFICATE);
            // The certificate name must be an identifier; unlike the database and log rules, there
            // is no Variable alternative.
            identifier();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            antlr.collections.AST tmp196_AST = null;
            tmp196_AST = (AST)astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp196_AST);
            match(TO);
            antlr.collections.AST tmp197_AST = null;
            tmp197_AST = (AST)astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp197_AST);
            match(FILE);
            match(EQUALS);
            // The file is parsed by stringLiteral(), so only that rule's forms are accepted for
            // the path.
            stringLiteral();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            {
                // Both WITH and PRIVATE are needed to enter the clause. WITH followed by any other
                // token counts as the clause being absent, and must then pass the
                // tokenSet_10_/tokenSet_12_ end test.
                if ((LA(1) == WITH) && (LA(2) == PRIVATE))
                {
                    antlr.collections.AST tmp198_AST = null;
                    tmp198_AST = (AST)astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp198_AST);
                    match(WITH);
                    antlr.collections.AST tmp199_AST = null;
                    tmp199_AST = (AST)astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp199_AST);
                    match(PRIVATE);
                    antlr.collections.AST tmp200_AST = null;
                    tmp200_AST = (AST)astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp200_AST);
                    match(KEY);
                    antlr.collections.AST tmp201_AST = null;
                    tmp201_AST = (AST)astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp201_AST);
                    match(LPAREN);
                    backupCertificateHelper();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                    {    // ( ... )*
                        // Items are taken in any order and any number. For example, (FILE = 'k',
                        // FILE = 'k2') is accepted, because the loop only looks for COMMA and does
                        // not track which items it has seen.
                        for (;;)
                        {
                            if ((LA(1) == COMMA))
                            {
                                antlr.collections.AST tmp202_AST = null;
                                tmp202_AST = (AST)astFactory.create(LT(1));
                                astFactory.addASTChild(ref currentAST, tmp202_AST);
                                match(COMMA);
                                backupCertificateHelper();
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
                    antlr.collections.AST tmp203_AST = null;
                    tmp203_AST = (AST)astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp203_AST);
                    // A missing closing parenthesis fails here in match, not with
                    // NoViableAltException.
                    match(RPAREN);
                }
                else if (!(tokenSet_10_.member(LA(1))) || !(tokenSet_12_.member(LA(2)))) {
                    // When the clause is absent, the next two tokens must fit tokenSet_10_ and
                    // tokenSet_12_, or the statement is rejected.
                    throw new antlr.NoViableAltException(LT(1), getFilename());
                }
                
            }
            AST tmp204_AST = currentAST.root;
backupCertificateStatement_AST = tmp204_AST;;
            returnAST = backupCertificateStatement_AST;
        }
        
        /// <summary>
        /// Parses MASTER KEY TO FILE = string ENCRYPTION BY PASSWORD = string in this fixed order.
        /// Both values go through stringLiteral(), and the rule ends after the password without any
        /// lookahead test of what follows.
        /// </summary>
        public void backupMasterKeyStatement()
        {
            returnAST = null;
            ASTPair currentAST = new ASTPair();
            antlr.collections.AST backupMasterKeyStatement_AST = null;
            antlr.collections.AST tmp205_AST = null;
            tmp205_AST = (AST)astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp205_AST);
            match(MASTER);
            antlr.collections.AST tmp206_AST = null;
            tmp206_AST = (AST)astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp206_AST);
            match(KEY);
            antlr.collections.AST tmp207_AST = null;
            tmp207_AST = (AST)astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp207_AST);
            match(TO);
            antlr.collections.AST tmp208_AST = null;
            tmp208_AST = (AST)astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp208_AST);
            match(FILE);
            match(EQUALS);
            // The path uses stringLiteral(), whereas the restore rules also accept a constant, a
            // Variable or an identifier in the file position.
            stringLiteral();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            antlr.collections.AST tmp209_AST = null;
            tmp209_AST = (AST)astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp209_AST);
            match(ENCRYPTION);
            antlr.collections.AST tmp210_AST = null;
            tmp210_AST = (AST)astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp210_AST);
            match(BY);
            antlr.collections.AST tmp211_AST = null;
            tmp211_AST = (AST)astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp211_AST);
            match(PASSWORD);
            match(EQUALS);
            // The password is also parsed only through stringLiteral().
            stringLiteral();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            AST tmp212_AST = currentAST.root;
backupMasterKeyStatement_AST = tmp212_AST;;
            returnAST = backupMasterKeyStatement_AST;
        }
        
        /// <summary>
        /// Same as backupMasterKeyStatement except for the leading SERVICE, which becomes the head
        /// node ahead of MASTER and KEY.
        /// </summary>
        public void backupServiceMasterKeyStatement()
        {
            returnAST = null;
            ASTPair currentAST = new ASTPair();
            antlr.collections.AST backupServiceMasterKeyStatement_AST = null;
            antlr.collections.AST tmp213_AST = null;
            tmp213_AST = (AST)astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp213_AST);
            match(SERVICE);
            antlr.collections.AST tmp214_AST = null;
            tmp214_AST = (AST)astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp214_AST);
            match(MASTER);
            antlr.collections.AST tmp215_AST = null;
            tmp215_AST = (AST)astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp215_AST);
            match(KEY);
            antlr.collections.AST tmp216_AST = null;
            tmp216_AST = (AST)astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp216_AST);
            match(TO);
            antlr.collections.AST tmp217_AST = null;
            tmp217_AST = (AST)astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp217_AST);
            match(FILE);
            match(EQUALS);
            stringLiteral();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            antlr.collections.AST tmp218_AST = null;
            tmp218_AST = (AST)astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp218_AST);
            match(ENCRYPTION);
            antlr.collections.AST tmp219_AST = null;
            tmp219_AST = (AST)astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp219_AST);
            match(BY);
            antlr.collections.AST tmp220_AST = null;
            tmp220_AST = (AST)astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp220_AST);
            match(PASSWORD);
            match(EQUALS);
            stringLiteral();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            AST tmp221_AST = currentAST.root;
backupServiceMasterKeyStatement_AST = tmp221_AST;;
            returnAST = backupServiceMasterKeyStatement_AST;
        }
        
        /// <summary>
        /// Matches zero or more MIRROR TO clauses by recursion instead of a loop. Each call parses
        /// one clause, then calls itself and appends the nested result. With two clauses, the outer
        /// chain holds the first clause's nodes followed by the inner call's chain; the innermost
        /// call sees no MIRROR TO and returns null.
        /// </summary>
        public void backupMirrorClauses()
        {
            returnAST = null;
            ASTPair currentAST = new ASTPair();
            antlr.collections.AST backupMirrorClauses_AST = null;
            {
                // Both MIRROR and TO are needed to take a clause. MIRROR followed by anything else
                // falls through to the end-of-clauses test.
                if ((LA(1) == MIRROR) && (LA(2) == TO))
                {
                    backupMirrorClause();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                    // Each clause adds one stack frame, so the recursion depth equals the number
                    // of mirror clauses.
                    backupMirrorClauses();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                    // Read straight from currentAST rather than from returnAST, which the
                    // recursive call has just overwritten.
                    backupMirrorClauses_AST = (AST)currentAST.root;
                }
                else if (tokenSet_10_.member(LA(1)) && tokenSet_12_.member(LA(2))) {
                    backupMirrorClauses_AST = (AST)currentAST.root;
                }
                else {
                    // Any other token pair here rejects the whole statement, even though mirror
                    // clauses are optional.
                    throw new antlr.NoViableAltException(LT(1), getFilename());
                }
                
            }
            returnAST = backupMirrorClauses_AST;
        }
        
        /// <summary>
        /// Parses one option after WITH in one of two forms. The first is ENCRYPTION ( ALGORITHM =
        /// algorithm , SERVER CERTIFICATE|ASYMMETRIC KEY = name ). The second is a keyword
        /// optionally followed by = value. The encryption form is tested first through a trial
        /// parse, so ENCRYPTION followed by LPAREN never reaches the keyword form.
        /// </summary>
        public void backupOption()
        {
            returnAST = null;
            ASTPair currentAST = new ASTPair();
            antlr.collections.AST backupOption_AST = null;
            // Stays false unless the trial below runs and succeeds, which selects the encryption
            // form.
            bool synPredMatched474 = false;
            if (((LA(1) == ENCRYPTION) && (LA(2) == LPAREN)))
            {
                // mark() records the input position so rewind() can undo the tokens consumed
                // during the trial.
                int _m474 = mark();
                synPredMatched474 = true;
                // Raising guessing makes sub-rules skip attaching their trees while the trial
                // runs. It is lowered after rewind whether or not the trial threw.
                inputState.guessing++;
                try
                {
                    {
                        match(ENCRYPTION);
                    }
                }
                catch (antlr.RecognitionException)
                {
                    // A failed trial only clears the flag. The exception is swallowed and the
                    // keyword form is tried next.
                    synPredMatched474 = false;
                }
                rewind(_m474);
                inputState.guessing--;
            }
            if (synPredMatched474)
            {
                {
                    // Only ENCRYPTION, ALGORITHM, the algorithm keyword, SERVER, the key-kind
                    // keywords and the name are kept. The parentheses, comma and equals signs are
                    // dropped, unlike in backupCertificateStatement.
                    antlr.collections.AST tmp222_AST = null;
                    tmp222_AST = (AST)astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp222_AST);
                    match(ENCRYPTION);
                    match(LPAREN);
                    antlr.collections.AST tmp224_AST = null;
                    tmp224_AST = (AST)astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp224_AST);
                    match(ALGORITHM);
                    match(EQUALS);
                    {
                        // Exactly one of the five algorithm keywords is required; any other token
                        // throws.
                        switch ( LA(1))
                        {
                            case AES_128:
                            {
                                antlr.collections.AST tmp225_AST = null;
                                tmp225_AST = (AST)astFactory.create(LT(1));
                                astFactory.addASTChild(ref currentAST, tmp225_AST);
                                match(AES_128);
                                break;
                            }
                            case AES_192:
                            {
                                antlr.collections.AST tmp226_AST = null;
                                tmp226_AST = (AST)astFactory.create(LT(1));
                                astFactory.addASTChild(ref currentAST, tmp226_AST);
                                match(AES_192);
                                break;
                            }
                            case AES_256:
                            {
                                antlr.collections.AST tmp227_AST = null;
                                tmp227_AST = (AST)astFactory.create(LT(1));
                                astFactory.addASTChild(ref currentAST, tmp227_AST);
                                match(AES_256);
                                break;
                            }
                            case TRIPLE_DES_3KEY:
                            {
                                antlr.collections.AST tmp228_AST = null;
                                tmp228_AST = (AST)astFactory.create(LT(1));
                                astFactory.addASTChild(ref currentAST, tmp228_AST);
                                match(TRIPLE_DES_3KEY);
                                break;
                            }
                            case NO_ENCRYPTION:
                            {
                                antlr.collections.AST tmp229_AST = null;
                                tmp229_AST = (AST)astFactory.create(LT(1));
                                astFactory.addASTChild(ref currentAST, tmp229_AST);
                                match(NO_ENCRYPTION);
                                break;
                            }
                            default:
                            {
                                throw new antlr.NoViableAltException(LT(1), getFilename());
                            }
                        }
                    }
                    // The comma between the algorithm and SERVER is required but is consumed
                    // without a node.
                    match(COMMA);
                    antlr.collections.AST tmp230_AST = null;
                    tmp230_AST = (AST)astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp230_AST);
                    match(SERVER);
                    {
                        // CERTIFICATE is a single token, while ASYMMETRIC must be followed by KEY.
                        // Both keywords of that pair are kept.
                        switch ( LA(1))
                        {
                            case CERTIFICATE:
                            {
                                antlr.collections.AST tmp231_AST = null;
                                tmp231_AST = (AST)astFactory.create(LT(1));
                                astFactory.addASTChild(ref currentAST, tmp231_AST);
                                match(CERTIFICATE);
                                break;
                            }
                            case ASYMMETRIC:
                            {
                                antlr.collections.AST tmp232_AST = null;
                                tmp232_AST = (AST)astFactory.create(LT(1));
                                astFactory.addASTChild(ref currentAST, tmp232_AST);
                                match(ASYMMETRIC);
                                antlr.collections.AST tmp233_AST = null;
                                tmp233_AST = (AST)astFactory.create(LT(1));
                                astFactory.addASTChild(ref currentAST, tmp233_AST);
                                match(KEY);
                                break;
                            }
                            default:
                            {
                                throw new antlr.NoViableAltException(LT(1), getFilename());
                            }
                        }
                    }
                    match(EQUALS);
                    // The certificate or key name must be an identifier; no Variable or literal is
                    // accepted here.
                    identifier();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                    match(RPAREN);
                    backupOption_AST = (AST)currentAST.root;
                }
            }
            else if ((tokenSet_2_.member(LA(1))) && (tokenSet_141_.member(LA(2)))) {
                keyword();
                if (0 == inputState.guessing)
                {
                    astFactory.addASTChild(ref currentAST, returnAST);
                }
                {
                    // The value is optional. Without EQUALS, the next token must be in
                    // tokenSet_63_, or the option is rejected.
                    if ((LA(1) == EQUALS))
                    {
                        match(EQUALS);
                        {
                            // Two codes go to integerOrNegative(), two go to stringLiteral(),
                            // Variable becomes a token node, and tokenSet_2_ members go to
                            // identifier(). The explicit cases are checked before the set.
                            switch ( LA(1))
                            {
                                case 754:
                                case 1092:
                                {
                                    integerOrNegative();
                                    if (0 == inputState.guessing)
                                    {
                                        astFactory.addASTChild(ref currentAST, returnAST);
                                    }
                                    break;
                                }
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
                                    antlr.collections.AST tmp235_AST = null;
                                    tmp235_AST = (AST)astFactory.create(LT(1));
                                    astFactory.addASTChild(ref currentAST, tmp235_AST);
                                    match(Variable);
                                    break;
                                }
                                default:
                                    if ((tokenSet_2_.member(LA(1))))
                                    {
                                        identifier();
                                        if (0 == inputState.guessing)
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
                        }
                    }
                    else if (!(tokenSet_63_.member(LA(1)))) {
                        throw new antlr.NoViableAltException(LT(1), getFilename());
                    }
                    
                }
                // The chain starts with the keyword's tree and, when a value was given, is
                // followed by the value's node or tree.
                backupOption_AST = (AST)currentAST.root;
            }
            else {
                // Reached when neither form applies, for example when the first token is outside
                // tokenSet_2_ and the encryption trial was not taken.
                throw new antlr.NoViableAltException(LT(1), getFilename());
            }
            
            returnAST = backupOption_AST;
        }
        
        /// <summary>
        /// Parses MIRROR TO device {, device}, keeping MIRROR, TO and each COMMA as nodes. It is
        /// entered only after backupMirrorClauses has seen MIRROR followed by TO.
        /// </summary>
        public void backupMirrorClause()
        {
            returnAST = null;
            ASTPair currentAST = new ASTPair();
            antlr.collections.AST backupMirrorClause_AST = null;
            antlr.collections.AST tmp236_AST = null;
            tmp236_AST = (AST)astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp236_AST);
            match(MIRROR);
            antlr.collections.AST tmp237_AST = null;
            tmp237_AST = (AST)astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp237_AST);
            match(TO);
            backupDevice();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            {    // ( ... )*
                // Extra mirror devices are taken while a COMMA follows, the same way as the main
                // TO device list.
                for (;;)
                {
                    if ((LA(1) == COMMA))
                    {
                        antlr.collections.AST tmp238_AST = null;
                        tmp238_AST = (AST)astFactory.create(LT(1));
                        astFactory.addASTChild(ref currentAST, tmp238_AST);
                        match(COMMA);
                        backupDevice();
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
            backupMirrorClause_AST = (AST)currentAST.root;
            returnAST = backupMirrorClause_AST;
        }
        
        /// <summary>
        /// Parses one item inside WITH PRIVATE KEY ( ... ): FILE = string, ENCRYPTION BY PASSWORD =
        /// string, or DECRYPTION BY PASSWORD = string, chosen on LA(1) alone. Each value must go
        /// through stringLiteral(), and EQUALS is consumed without a node.
        /// </summary>
        public void backupCertificateHelper()
        {
            returnAST = null;
            ASTPair currentAST = new ASTPair();
            antlr.collections.AST backupCertificateHelper_AST = null;
            switch ( LA(1))
            {
                case FILE:
                {
                    antlr.collections.AST tmp239_AST = null;
                    tmp239_AST = (AST)astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp239_AST);
                    match(FILE);
                    match(EQUALS);
                    stringLiteral();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                    backupCertificateHelper_AST = (AST)currentAST.root;
                    break;
                }
                case ENCRYPTION:
                {
                    antlr.collections.AST tmp240_AST = null;
                    tmp240_AST = (AST)astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp240_AST);
                    match(ENCRYPTION);
                    antlr.collections.AST tmp241_AST = null;
                    tmp241_AST = (AST)astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp241_AST);
                    match(BY);
                    antlr.collections.AST tmp242_AST = null;
                    tmp242_AST = (AST)astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp242_AST);
                    match(PASSWORD);
                    match(EQUALS);
                    stringLiteral();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                    backupCertificateHelper_AST = (AST)currentAST.root;
                    break;
                }
                case DECRYPTION:
                {
                    antlr.collections.AST tmp243_AST = null;
                    tmp243_AST = (AST)astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp243_AST);
                    match(DECRYPTION);
                    antlr.collections.AST tmp244_AST = null;
                    tmp244_AST = (AST)astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp244_AST);
                    match(BY);
                    antlr.collections.AST tmp245_AST = null;
                    tmp245_AST = (AST)astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp245_AST);
                    match(PASSWORD);
                    match(EQUALS);
                    stringLiteral();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                    backupCertificateHelper_AST = (AST)currentAST.root;
                    break;
                }
                default:
                {
                    // Any other first token throws, including RPAREN right after a comma, so an
                    // empty item or a trailing comma is rejected.
                    throw new antlr.NoViableAltException(LT(1), getFilename());
                }
            
            }
            returnAST = backupCertificateHelper_AST;
        }
        
        /// <summary>
        /// Dispatches on one token code to receiveStatement() or getConversationGroupStatement()
        /// and returns that rule's tree as the only element of its chain. Any other token throws,
        /// and during a trial parse the result is null.
        /// </summary>
        public void waitforStatementHelper()
        {
            returnAST = null;
            ASTPair currentAST = new ASTPair();
            antlr.collections.AST waitforStatementHelper_AST = null;
            switch ( LA(1))
            {
                case 790:
                {
                    receiveStatement();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                    waitforStatementHelper_AST = (AST)currentAST.root;
                    break;
                }
                case 1089:
                {
                    getConversationGroupStatement();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                    waitforStatementHelper_AST = (AST)currentAST.root;
                    break;
                }
                default:
                {
                    throw new antlr.NoViableAltException(LT(1), getFilename());
                }
            
            }
            returnAST = waitforStatementHelper_AST;
        }
        
        /// <summary>
        /// Wraps constant(): the result is constant()'s tree, or null during a trial parse, since
        /// nothing is attached then.
        /// </summary>
        public void textptr()
        {
            returnAST = null;
            ASTPair currentAST = new ASTPair();
            antlr.collections.AST textptr_AST = null;
            constant();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            textptr_AST = (AST)currentAST.root;
            returnAST = textptr_AST;
        }
        
        /// <summary>
        /// Accepts two shapes. If LA(1) is in tokenSet_2_, it parses identifier = constant [WITH
        /// keyword]. Otherwise, if LA(1) is in tokenSet_142_, it parses an optional WITH identifier
        /// followed by a constant or a Variable. Because tokenSet_2_ is tested first, a token in
        /// both sets always takes the first shape.
        /// </summary>
        public void subWritetextStatement()
        {
            returnAST = null;
            ASTPair currentAST = new ASTPair();
            antlr.collections.AST subWritetextStatement_AST = null;
            {
                if ((tokenSet_2_.member(LA(1))))
                {
                    identifier();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                    // In the first shape, EQUALS is required and dropped, and the value must be a
                    // constant; a Variable is not accepted there.
                    match(EQUALS);
                    constant();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                    {
                        // WITH here is followed by keyword(), not identifier(), and is taken only
                        // when the next token is in tokenSet_2_. Otherwise the
                        // tokenSet_10_/tokenSet_12_ end test decides.
                        if ((LA(1) == WITH) && (tokenSet_2_.member(LA(2))))
                        {
                            antlr.collections.AST tmp246_AST = null;
                            tmp246_AST = (AST)astFactory.create(LT(1));
                            astFactory.addASTChild(ref currentAST, tmp246_AST);
                            match(WITH);
                            keyword();
                            if (0 == inputState.guessing)
                            {
                                astFactory.addASTChild(ref currentAST, returnAST);
                            }
                        }
                        else if (!(tokenSet_10_.member(LA(1))) || !(tokenSet_12_.member(LA(2)))) {
                            throw new antlr.NoViableAltException(LT(1), getFilename());
                        }
                        
                    }
                    subWritetextStatement_AST = (AST)currentAST.root;
                }
                else if (tokenSet_142_.member(LA(1)))
                {
                    {
                        {
                            // This switch consumes input only for WITH. The value codes and
                            // Variable are accepted without consuming anything, so the next switch
                            // can parse them. Any other token throws.
                            switch ( LA(1))
                            {
                                case WITH:
                                {
                                    antlr.collections.AST tmp247_AST = null;
                                    tmp247_AST = (AST)astFactory.create(LT(1));
                                    astFactory.addASTChild(ref currentAST, tmp247_AST);
                                    match(WITH);
                                    identifier();
                                    if (0 == inputState.guessing)
                                    {
                                        astFactory.addASTChild(ref currentAST, returnAST);
                                    }
                                    break;
                                }
                                case 754:
                                case 781:
                                case 836:
                                case 1026:
                                case 1320:
                                case Variable:
                                case 1397:
                                case 1398:
                                {
                                    break;
                                }
                                default:
                                {
                                    throw new antlr.NoViableAltException(LT(1), getFilename());
                                }
                            
                            }
                        }
                        {
                            // The value is a constant or a Variable. So after WITH x, the next
                            // token must be one of the listed codes or Variable, or the statement
                            // throws.
                            switch ( LA(1))
                            {
                                case 754:
                                case 781:
                                case 836:
                                case 1026:
                                case 1320:
                                case 1397:
                                case 1398:
                                {
                                    constant();
                                    if (0 == inputState.guessing)
                                    {
                                        astFactory.addASTChild(ref currentAST, returnAST);
                                    }
                                    break;
                                }
                                case Variable:
                                {
                                    antlr.collections.AST tmp249_AST = null;
                                    tmp249_AST = (AST)astFactory.create(LT(1));
                                    astFactory.addASTChild(ref currentAST, tmp249_AST);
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
                    subWritetextStatement_AST = (AST)currentAST.root;
                }
                else {
                    throw new antlr.NoViableAltException(LT(1), getFilename());
                }
                
            }
            
            // Both shapes leave the chain head in subWritetextStatement_AST, which is null during
            // a trial parse of the first shape if no token node was created.
            returnAST = subWritetextStatement_AST;
        }
        
    }
}
