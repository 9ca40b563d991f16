/*
 * Recursive-descent rules of StructureParser that recognise table constraints and inline indexes,
 * temporal period bounds, graph edge connections, trigger clauses, view column lists, identifier
 * lists, contract message lists and queue option lists, and build antlr trees for them. Each rule
 * reads lookahead through LA and LT, consumes tokens with match, and throws NoViableAltException
 * when the lookahead fits no alternative. Rules pass results through the shared returnAST field:
 * each rule clears it on entry and sets it on exit, and callers copy it right after each nested
 * call. Tree building runs only while inputState.guessing is zero, so speculative predicates build
 * no trees. List rules chain items as siblings through addASTChild, while structured rules
 * assemble a rooted tree with astFactory.make, which leaves out null entries so optional syntax
 * that was absent adds no node.
 */
using System;
using antlr;
using antlr.collections;
using antlr.collections.impl;
using ZalriLio.DalbeBex.ASTParser.Syntax;

namespace ZalriLio.DalbeBex.ASTParser {
    internal partial class StructureParser
    : antlr.LLkParser, IStructureParser
    {
        
        /// <summary>
        /// Parses one table-level constraint or inline index: an optional CONSTRAINT name, then a
        /// foreign key section, PRIMARY KEY or UNIQUE with its options, DEFAULT, CHECK, or INDEX.
        /// Each body kind except INDEX is wrapped under a TableConstraint root whose first child
        /// holds the constraint name. The result is left in returnAST. Callers must place the
        /// lookahead on CONSTRAINT or on one of the body keywords, or the first switch throws.
        /// </summary>
        public void tableConstraintOrInlineIndex() //throws RecognitionException, TokenStreamException
        {
            // Cleared first so a caller that reads returnAST after this rule never sees a tree
            // left by an earlier rule, for example while guessing, when no tree is built here.
            returnAST = null;
            // Holds the root of the tree under construction and its last child. The reset after
            // each make call keeps the pair pointing at the new root, so any later addASTChild
            // appends under it.
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST tableConstraintOrInlineIndex_AST = null;
            // Each optional piece of syntax below has a token variable and a node variable that
            // stay null unless that piece is matched. The final make calls depend on those nulls
            // to leave unmatched parts out of the tree.
            IToken  parent = null;
            antlr.collections.AST parent_AST = null;
            antlr.collections.AST pk = null;
            antlr.collections.AST fk_section = null;
            IToken  pk_parent = null;
            antlr.collections.AST pk_parent_AST = null;
            IToken  pk_child = null;
            antlr.collections.AST pk_child_AST = null;
            IToken  uq_parent = null;
            antlr.collections.AST uq_parent_AST = null;
            IToken  psk_parent = null;
            antlr.collections.AST psk_parent_AST = null;
            IToken  psk_nonclustered = null;
            antlr.collections.AST psk_nonclustered_AST = null;
            IToken  poc_lparen = null;
            antlr.collections.AST poc_lparen_AST = null;
            antlr.collections.AST poc_oclist = null;
            IToken  poc_rparen = null;
            antlr.collections.AST poc_rparen_AST = null;
            IToken  psk_with = null;
            antlr.collections.AST psk_with_AST = null;
            antlr.collections.AST psk_options = null;
            IToken  psk_on = null;
            antlr.collections.AST psk_on_AST = null;
            IToken  psk_id1_lparen = null;
            antlr.collections.AST psk_id1_lparen_AST = null;
            antlr.collections.AST psk_id3 = null;
            IToken  psk_id1_rparen = null;
            antlr.collections.AST psk_id1_rparen_AST = null;
            IToken  psk_ser_lparen = null;
            antlr.collections.AST psk_ser_lparen_AST = null;
            antlr.collections.AST psk_ser_id4 = null;
            IToken  psk_ser_rparen = null;
            antlr.collections.AST psk_ser_rparen_AST = null;
            IToken  fksk_default_key_parent = null;
            antlr.collections.AST fksk_default_key_parent_AST = null;
            antlr.collections.AST fksk_default_key_expression = null;
            IToken  fksk_default_key_for = null;
            antlr.collections.AST fksk_default_key_for_AST = null;
            antlr.collections.AST fksk_default_key_columnname = null;
            IToken  fksk_default_key_with = null;
            antlr.collections.AST fksk_default_key_with_AST = null;
            IToken  fksk_default_key_values = null;
            antlr.collections.AST fksk_default_key_values_AST = null;
            IToken  uksk_default_key_parent = null;
            antlr.collections.AST uksk_default_key_parent_AST = null;
            antlr.collections.AST uksk_default_key_empty_string = null;
            antlr.collections.AST uksk_default_key_filegroup_name = null;

            // The constraint name is optional. Only CONSTRAINT consumes tokens here, and the
            // listed body keywords fall through without consuming. When there is no name,
            // parent_AST and pk stay null.
            switch ( LA(1) )
            {
            case CONSTRAINT:
                {
                    parent = LT(1);
                // The node for the CONSTRAINT keyword itself is kept so the later ConstraintName
                // node can be built from it.
                parent_AST = (antlr.collections.AST)astFactory.create(parent);

                    match(CONSTRAINT);
                    identifier();
                    if ( 0==inputState.guessing )
                    {
                        // pk holds the name's identifier tree and later becomes the child of the
                        // ConstraintName node in every wrapped form.
                        pk = returnAST;
                    }
                    break;
                }
            // These are the only tokens accepted at the start of an unnamed constraint body. Any
            // other lookahead ends the rule with NoViableAltException before anything is consumed.
            case LPAREN:
            case DEFAULT:
            case PRIMARY:
            case UNIQUE:
            case INDEX:
            case CHECK:
            case FOREIGN:
                {
                    break;
                }
            default:
                {
                    throw new antlr.NoViableAltException(LT(1), getFilename());
                }
            }
            // Chooses the body kind from the same lookahead token. LPAREN is grouped with FOREIGN,
            // so a body that opens with a parenthesis is handed to the foreign key section rule.
            switch ( LA(1) )
            {
            case LPAREN:
            case FOREIGN:
                {
                    // Parses the foreign key section. Its tree is stored in fk_section and becomes
                    // the second child of TableConstraint, after the name subtree.
                    tableConstraintFKSection();
                    if ( 0 == inputState.guessing )
                    {
                        fk_section = returnAST;
                    }
                    if ( 0 == inputState.guessing )
                    {
                        tableConstraintOrInlineIndex_AST = currentAST.root;
                        // Produces TableConstraint with two children: the ConstraintName node
                        // (with pk under it) and fk_section. For an unnamed constraint, parent_AST
                        // and pk are both null.
                        tableConstraintOrInlineIndex_AST =  astFactory.make( new antlr.collections.AST[]{astFactory.create(TableConstraint,"TableConstraint"),  astFactory.make( new antlr.collections.AST[]{NodeByCombiningTokens(ConstraintName, parent_AST),pk}),fk_section});
                        currentAST.root = tableConstraintOrInlineIndex_AST;
                        // Points currentAST.child at the last child of the new root. Without this,
                        // a later addASTChild on currentAST would attach to a stale node from
                        // before the rebuild.
                        if (tableConstraintOrInlineIndex_AST != null && tableConstraintOrInlineIndex_AST.getFirstChild() != null)
                            currentAST.child = tableConstraintOrInlineIndex_AST.getFirstChild();
                        else
                            currentAST.child = tableConstraintOrInlineIndex_AST;
                        currentAST.advanceChildToEnd();
                    }
                    break;
                }
            case PRIMARY:
            case UNIQUE:
                {
                    // PRIMARY must be followed by KEY. Both tokens are kept so a single PrimaryKey
                    // node can later be made from them, while UNIQUE is kept as its own node.
                    switch ( LA(1) )
                    {
                    case PRIMARY:
                        {
                            pk_parent = LT(1);
                        pk_parent_AST = (antlr.collections.AST)astFactory.create(pk_parent);

                            match(PRIMARY);
                            pk_child = LT(1);
                            pk_child_AST = (antlr.collections.AST)astFactory.create(pk_child);

                            match(KEY);
                            break;
                        }
                    case UNIQUE:
                        {
                            uq_parent = LT(1);
                            uq_parent_AST = (antlr.collections.AST)astFactory.create(uq_parent);

                            match(UNIQUE);
                            break;
                        }
                    default:
                        {
                            throw new antlr.NoViableAltException(LT(1), getFilename());
                        }
                    }
                    // Takes an optional CLUSTERED or NONCLUSTERED. With neither, the lookahead
                    // must belong to tokenSet_92_, which lets the parse go on to the optional
                    // parts below.
                    switch ( LA(1) )
                    {
                    case CLUSTERED:
                        {
                            psk_parent = LT(1);
                            psk_parent_AST = (antlr.collections.AST)astFactory.create(psk_parent);

                            match(CLUSTERED);
                            break;
                        }
                    case NONCLUSTERED:
                        {
                            psk_nonclustered = LT(1);
                            psk_nonclustered_AST = (antlr.collections.AST)astFactory.create(psk_nonclustered);

                            match(NONCLUSTERED);
                            break;
                        }
                    default:
                        {
                            if ( !tokenSet_92_.member(LA(1)) )
                            {
                                throw new antlr.NoViableAltException(LT(1), getFilename());
                            }
                            break;
                        }
                    }
                    // Syntactic predicate for an optional HASH. Incrementing inputState.guessing
                    // suppresses tree actions, and mark and rewind restore the input position, so
                    // the trial match consumes nothing. Only when the trial succeeds is HASH
                    // actually matched.
                    bool synPredMatched203 = false;
                    if (((LA(1)==HASH) && (tokenSet_92_.member(LA(2)))))
                    {
                        int _m203 = mark();
                        synPredMatched203 = true;
                        inputState.guessing++;
                        try {
                            {
                                match(HASH);
                            }
                        }
                        catch (antlr.RecognitionException)
                        {
                            synPredMatched203 = false;
                        }
                        rewind(_m203);
                        inputState.guessing--;
                    }
                    if ( synPredMatched203 )
                    {
                        astFactory.create(LT(1));

                        match(HASH);
                    }
                    else {
                        // Without HASH, the next two tokens must fit tokenSet_92_ and
                        // tokenSet_93_. Otherwise the clause cannot continue and the rule fails
                        // here.
                        if ( !(tokenSet_92_.member(LA(1)) && tokenSet_93_.member(LA(2))) ) {
                            throw new antlr.NoViableAltException(LT(1), getFilename());
                        }
                        
                    }

                    // The column list is taken only when LPAREN is followed by a token in
                    // tokenSet_38_. This two-token check keeps a parenthesis that starts something
                    // else from being read as the ordered column list.
                    if (((LA(1)==LPAREN) && (tokenSet_38_.member(LA(2)))))
                    {
                        poc_lparen = LT(1);
                        poc_lparen_AST = (antlr.collections.AST)astFactory.create(poc_lparen);

                        match(LPAREN);
                        noStoreOrderedColumnList();
                        if ( 0==inputState.guessing )
                        {
                            // poc_oclist holds the columns from noStoreOrderedColumnList. The two
                            // parenthesis nodes are kept so the OrderedColumnList node can be
                            // built from them.
                            poc_oclist = returnAST;
                        }
                        poc_rparen = LT(1);
                        poc_rparen_AST = (antlr.collections.AST)astFactory.create(poc_rparen);

                        match(RPAREN);
                    }
                    else {
                        if ( !(tokenSet_92_.member(LA(1)) && tokenSet_93_.member(LA(2))) ) {
                            throw new antlr.NoViableAltException(LT(1), getFilename());
                        }
                        
                    }

                    // WITH starts the option list only when the next token is LPAREN or
                    // FILLFACTOR, so a WITH that starts some other clause is left for the caller.
                    if ((LA(1)==WITH) && ((LA(2)==LPAREN) || (LA(2)==FILLFACTOR)))
                    {
                        psk_with = LT(1);
                        psk_with_AST = (antlr.collections.AST)astFactory.create(psk_with);

                        match(WITH);
                        tableConstraintOptionList();
                        if ( 0 == inputState.guessing )
                        {
                            psk_options = returnAST;
                        }
                    }
                    else {
                        // With no option list, the lookahead pair must fit tokenSet_92_ and
                        // tokenSet_94_, or the rule fails.
                        if ( !(tokenSet_92_.member(LA(1)) && tokenSet_94_.member(LA(2))) ) {
                            throw new antlr.NoViableAltException(LT(1), getFilename());
                        }
                        
                    }

                    // Optional storage clause after ON. It takes one of three forms: DEFAULT, a
                    // string literal, or an identifier. Either of the last two may be followed by
                    // a parenthesised partition column.
                    if (LA(1)==ON)
                    {
                        psk_on = LT(1);
                        psk_on_AST = (antlr.collections.AST)astFactory.create(psk_on);

                        match(ON);
                        switch ( LA(1) )
                        {
                        // ON DEFAULT stores only the DEFAULT node. It later sits under the ON node
                        // next to p_key_fg_name, which stays null for this form.
                        case DEFAULT:
                        {
                            uksk_default_key_parent = LT(1);
                            uksk_default_key_parent_AST = (antlr.collections.AST)astFactory.create(uksk_default_key_parent);

                            match(DEFAULT);
                            break;
                        }
                        // Either kind of string literal names the storage target. An optional
                        // parenthesised identifier after it is taken as the partition column.
                        case ASCIIStringLiteral:
                        case UnicodeStringLiteral:
                        {
                            stringLiteral();
                            if ( 0 == inputState.guessing )
                            {
                                uksk_default_key_empty_string = returnAST;
                            }
                            // The parenthesis is taken only when the next token fits tokenSet_2_.
                            // Otherwise the lookahead pair must fit tokenSet_95_ and tokenSet_94_,
                            // meaning the clause has ended.
                            if ((LA(1)==LPAREN) && (tokenSet_2_.member(LA(2))))
                            {
                                psk_ser_lparen = LT(1);
                                psk_ser_lparen_AST = (antlr.collections.AST)astFactory.create(psk_ser_lparen);

                                match(LPAREN);
                                identifier();
                                if ( 0==inputState.guessing )
                                {
                                    psk_ser_id4 = returnAST;
                                }
                                psk_ser_rparen = LT(1);
                                psk_ser_rparen_AST = (antlr.collections.AST)astFactory.create(psk_ser_rparen);

                                match(RPAREN);
                            }
                            else if ((tokenSet_95_.member(LA(1))) && (tokenSet_94_.member(LA(2)))) {
                            }
                            else {
                                throw new antlr.NoViableAltException(LT(1), getFilename());
                            }


                            break;
                        }
                        default:
                            {
                                // Any token in tokenSet_2_ is parsed as an identifier naming the
                                // storage target, with the same optional parenthesised partition
                                // column as the string literal form.
                                if (tokenSet_2_.member(LA(1)))
                                {
                                    identifier();
                                    if ( 0 == inputState.guessing )
                                    {
                                        uksk_default_key_filegroup_name = returnAST;
                                    }
                                    if ((LA(1)==LPAREN) && (tokenSet_2_.member(LA(2))))
                                    {
                                        psk_id1_lparen = LT(1);
                                        psk_id1_lparen_AST = (antlr.collections.AST)astFactory.create(psk_id1_lparen);

                                        match(LPAREN);
                                        identifier();
                                        if ( 0==inputState.guessing )
                                        {
                                            psk_id3 = returnAST;
                                        }
                                        psk_id1_rparen = LT(1);
                                        psk_id1_rparen_AST = (antlr.collections.AST)astFactory.create(psk_id1_rparen);

                                        match(RPAREN);
                                    }
                                    else if ((tokenSet_95_.member(LA(1))) && (tokenSet_94_.member(LA(2)))) {
                                    }
                                    else {
                                        throw new antlr.NoViableAltException(LT(1), getFilename());
                                    }
                                }
                                else
                                {
                                    // After ON, a token that is not DEFAULT, not a string literal
                                    // and not in tokenSet_2_ cannot name a storage target, so the
                                    // rule fails.
                                    throw new antlr.NoViableAltException(LT(1), getFilename());
                                }

                                break;
                            }
                        }
                    }
                    else if (!tokenSet_95_.member(LA(1)))
                    {
                        // Without ON, the clause must end here: the next token has to be in
                        // tokenSet_95_.
                        throw new antlr.NoViableAltException(LT(1), getFilename());
                    }
        
                // Builds the tree only outside guessing, from the token and node variables that
                // the optional parts above left set or null.
                if( 0==inputState.guessing )
                    {
                        tableConstraintOrInlineIndex_AST = currentAST.root;
                        antlr.collections.AST x = null;
                        // Exactly one of PRIMARY or UNIQUE was matched above, so x is always set:
                        // either a PrimaryKey node built from the PRIMARY and KEY nodes, or the
                        // UNIQUE node itself.
                        if( null != pk_parent )
                        {
                            x = NodeByCombiningTokens(PrimaryKey, pk_parent_AST, pk_child_AST);
                        }
                        if ( null != uq_parent )
                        {
                            x = uq_parent_AST;
                        }
                        // Picks the storage target node. A bare identifier is used directly. When
                        // a partition column follows it, the target becomes
                        // PartitionScheme(identifier, PartitionColumn(column)). For example, ON
                        // ps(col) gives PartitionScheme(ps, PartitionColumn(col)).
                        antlr.collections.AST p_key_fg_name = uksk_default_key_filegroup_name;
                        if (null != psk_id3)
                        {
                            p_key_fg_name = astFactory.make( new antlr.collections.AST[]{astFactory.create(PartitionScheme,"PartitionScheme"), uksk_default_key_filegroup_name,
                                    astFactory.make( new antlr.collections.AST[]{NodeByCombiningTokens(PartitionColumn, psk_id1_lparen_AST, psk_id1_rparen_AST), psk_id3})});
                        }
                        // A string literal target follows the same pattern. It replaces any
                        // identifier result, and only one of the two can be non-null, because the
                        // ON switch takes just one branch.
                        if (null != uksk_default_key_empty_string)
                        {
                             p_key_fg_name = uksk_default_key_empty_string;
                            if(null != psk_ser_rparen)
                            {
                                p_key_fg_name = astFactory.make( new antlr.collections.AST[]{astFactory.create(PartitionScheme,"PartitionScheme"), uksk_default_key_empty_string,
                                    astFactory.make( new antlr.collections.AST[]{NodeByCombiningTokens(PartitionColumn, psk_ser_lparen_AST, psk_ser_rparen_AST), psk_ser_id4})});
                            }

                        }
                        
                        // Final shape: TableConstraint(ConstraintName(pk),
                        // x(OrderedColumnList(columns), Options(CLUSTERED or NONCLUSTERED,
                        // WITH(options), ON(target, DEFAULT)))). For PRIMARY KEY CLUSTERED (id) ON
                        // ps(col), x is the PrimaryKey node, Options holds CLUSTERED, and ON holds
                        // the PartitionScheme subtree. Every absent part is null and is left out.
                        tableConstraintOrInlineIndex_AST = astFactory.make(new antlr.collections.AST[]{astFactory.create(TableConstraint,"TableConstraint"), 
                            astFactory.make(new antlr.collections.AST[]{NodeByCombiningTokens(ConstraintName, parent_AST), pk}), 
                            astFactory.make( new antlr.collections.AST[]{x,     astFactory.make(new antlr.collections.AST[]{NodeByCombiningTokens(OrderedColumnList, poc_lparen_AST, poc_rparen_AST), poc_oclist}),
                            astFactory.make(new antlr.collections.AST[]{astFactory.create(Options), psk_parent_AST, psk_nonclustered_AST,
                            astFactory.make( new antlr.collections.AST[]{psk_with_AST, psk_options}),   
                                astFactory.make( new antlr.collections.AST[]{psk_on_AST, p_key_fg_name, uksk_default_key_parent_AST})})

                        })});
                        
                        currentAST.root = tableConstraintOrInlineIndex_AST;
                        if (tableConstraintOrInlineIndex_AST != null && tableConstraintOrInlineIndex_AST.getFirstChild() != null)
                            currentAST.child = tableConstraintOrInlineIndex_AST.getFirstChild();
                        else
                            currentAST.child = tableConstraintOrInlineIndex_AST;
                        currentAST.advanceChildToEnd();
                    }
        
                break;
                }
            // DEFAULT constraint: DEFAULT followed by an expression, an optional FOR column, and
            // an optional WITH VALUES.
            case DEFAULT:
                {
                    fksk_default_key_parent = LT(1);
                fksk_default_key_parent_AST = (antlr.collections.AST)astFactory.create(fksk_default_key_parent);

                    match(DEFAULT);
                    expression();
                    if ( 0 == inputState.guessing )
                    {
                        fksk_default_key_expression = returnAST;
                    }
                    // FOR introduces the target column. Without it, the next token must be in
                    // tokenSet_95_, or the rule fails.
                    if (LA(1)==FOR)
                    {
                        fksk_default_key_for = LT(1);
                    fksk_default_key_for_AST = (antlr.collections.AST)astFactory.create(fksk_default_key_for);

                        match(FOR);
                        columnName();
                        if ( 0==inputState.guessing )
                        {
                            fksk_default_key_columnname = returnAST;
                        }
                    }
                    else if (!tokenSet_95_.member(LA(1)))
                    {
                        throw new antlr.NoViableAltException(LT(1), getFilename());
                    }
                    // WITH is taken here only when VALUES follows it directly, so a WITH that
                    // begins another clause is left to the caller. Otherwise the lookahead pair
                    // must fit tokenSet_95_ and tokenSet_94_.
                    if ((LA(1)==WITH) && (LA(2)==VALUES))
                    {
                        fksk_default_key_with = LT(1);
                        fksk_default_key_with_AST = (antlr.collections.AST)astFactory.create(fksk_default_key_with);

                        match(WITH);
                        fksk_default_key_values = LT(1);
                        fksk_default_key_values_AST = (antlr.collections.AST)astFactory.create(fksk_default_key_values);

                        match(VALUES);
                    }
                    else if ((tokenSet_95_.member(LA(1))) && (tokenSet_94_.member(LA(2)))) {
                    }
                    else {
                        throw new antlr.NoViableAltException(LT(1), getFilename());
                    }

                    if( 0==inputState.guessing )
                    {
                        tableConstraintOrInlineIndex_AST = currentAST.root;
                        antlr.collections.AST with_values = null;
                        if( null != fksk_default_key_with)
                        {
                            // The WITH and VALUES nodes are combined into one WithValues node, and
                            // only when WITH was matched. Otherwise with_values stays null and is
                            // left out.
                            with_values = NodeByCombiningTokens(WithValues, fksk_default_key_with_AST,fksk_default_key_values_AST);
                        }

                        // Shape: TableConstraint(ConstraintName(pk), DEFAULT(expression,
                        // FOR(column), WithValues)). Without FOR, both parts of the inner make are
                        // null, so that entry contributes nothing.
                        tableConstraintOrInlineIndex_AST = astFactory.make(new antlr.collections.AST[]{astFactory.create(TableConstraint,"TableConstraint"), 
                            astFactory.make(new antlr.collections.AST[]{ NodeByCombiningTokens(ConstraintName, parent_AST), pk}),
                           astFactory.make( new antlr.collections.AST[]{fksk_default_key_parent_AST,
                            fksk_default_key_expression,
                            astFactory.make( new antlr.collections.AST[]{fksk_default_key_for_AST, fksk_default_key_columnname}),
                            with_values})});
                        currentAST.root = tableConstraintOrInlineIndex_AST;
                        if (tableConstraintOrInlineIndex_AST != null && tableConstraintOrInlineIndex_AST.getFirstChild() != null)
                            currentAST.child = tableConstraintOrInlineIndex_AST.getFirstChild();
                        else
                            currentAST.child = tableConstraintOrInlineIndex_AST;
                        currentAST.advanceChildToEnd();
                    }
                    break;
                }
            // CHECK constraint: CHECK, an optional NOT FOR REPLICATION, and a search condition in
            // parentheses. These token variables are local because only this branch uses them.
            case CHECK:
                {
                    IToken  check_parent = null;
                    antlr.collections.AST check_parent_AST = null;
                    IToken  check_parent_not = null;
                    antlr.collections.AST check_parent_not_AST = null;
                    IToken  check_parent_for = null;
                    antlr.collections.AST check_parent_for_AST = null;
                    IToken  check_parent_replication = null;
                    antlr.collections.AST check_parent_replication_AST = null;
                    IToken  check_lparen = null;
                    antlr.collections.AST check_lparen_AST = null;
                    antlr.collections.AST check_expression = null;
                    IToken  check_rparen = null;
                    antlr.collections.AST check_rparen_AST = null;
                    
                    check_parent = LT(1);
                    check_parent_AST = (antlr.collections.AST)astFactory.create(check_parent);

                    match(CHECK);
                    // After CHECK, only LPAREN or NOT may follow. NOT must be followed by FOR and
                    // then REPLICATION, and all three nodes are kept.
                    switch ( LA(1) )
                    {
                    case LPAREN:
                        {
                            break;
                        }
                    case NOT:
                        {
                            check_parent_not = LT(1);
                            check_parent_not_AST = (antlr.collections.AST)astFactory.create(check_parent_not);

                            match(NOT);
                            check_parent_for = LT(1);
                            check_parent_for_AST = (antlr.collections.AST)astFactory.create(check_parent_for);

                            match(FOR);
                            check_parent_replication = LT(1);
                            check_parent_replication_AST = (antlr.collections.AST)astFactory.create(check_parent_replication);

                            match(REPLICATION);
                            break;
                        }
                    default:
                        {
                            throw new antlr.NoViableAltException(LT(1), getFilename());
                        }
                    }
                    check_lparen = LT(1);
                    check_lparen_AST = (antlr.collections.AST)astFactory.create(check_lparen);

                    // The parentheses are required. Their nodes are not placed in the tree, but
                    // they supply the tree bounds of the condition below.
                    match(LPAREN);
                    searchCondition();
                    if ( 0 == inputState.guessing )
                    {
                        check_expression = returnAST;
                    }
                    check_rparen = LT(1);
                    check_rparen_AST = (antlr.collections.AST)astFactory.create(check_rparen);

                    match(RPAREN);

                    if ( 0==inputState.guessing )
                    {
                        tableConstraintOrInlineIndex_AST = currentAST.root;
                        antlr.collections.AST notReplication = null;
                        // The three NOT, FOR and REPLICATION nodes are combined into one
                        // NotForReplication node. It stays null when the option was not given.
                        if( null != check_parent_not_AST)
                        {
                            notReplication = NodeByCombiningTokens(NotForReplication, check_parent_not_AST,check_parent_for_AST,check_parent_replication_AST);
                        }
                        // Copies TreeStart from the left parenthesis and TreeEnd from the right
                        // parenthesis onto the condition node, so the condition's recorded bounds
                        // include both parentheses. The casts require these nodes to be Element
                        // instances.
                        if ( null != check_expression )
                        {
                            ((Element)check_expression).TreeStart = ((Element)check_lparen_AST).TreeStart;
                            ((Element)check_expression).TreeEnd = ((Element)check_rparen_AST).TreeEnd;
                        }
                        // Shape: TableConstraint(ConstraintName(pk),
                        // CheckConstraint(Options(NotForReplication), condition)). The Options
                        // node is always created, even when it has no child.
                        tableConstraintOrInlineIndex_AST =  astFactory.make( new antlr.collections.AST[]{astFactory.create(TableConstraint,"TableConstraint"), astFactory.make( new antlr.collections.AST[]{NodeByCombiningTokens(ConstraintName, parent_AST), pk}), 
                        astFactory.make( new antlr.collections.AST[]{NodeByCombiningTokens(CheckConstraint, check_parent_AST),astFactory.make(new antlr.collections.AST[]{astFactory.create(Options,"Options"), notReplication}),check_expression})});
                        currentAST.root = tableConstraintOrInlineIndex_AST;
                        if (tableConstraintOrInlineIndex_AST != null && tableConstraintOrInlineIndex_AST.getFirstChild() != null)
                            currentAST.child = tableConstraintOrInlineIndex_AST.getFirstChild();
                        else
                            currentAST.child = tableConstraintOrInlineIndex_AST;
                        currentAST.advanceChildToEnd();
                    }
                    break;
                }
            // An inline index is parsed by inlineTableOrColumnIndex, and its tree is returned as
            // it is, without a TableConstraint wrapper.
            case INDEX:
                {
                    antlr.collections.AST check_unqiue = null;
                    inlineTableOrColumnIndex();
                    if ( 0 == inputState.guessing )
                    {
                        check_unqiue = returnAST;
                    }
                    if ( 0==inputState.guessing )
                    {
                        tableConstraintOrInlineIndex_AST = currentAST.root;
                        tableConstraintOrInlineIndex_AST = check_unqiue;
                        currentAST.root = tableConstraintOrInlineIndex_AST;
                        if (tableConstraintOrInlineIndex_AST != null && tableConstraintOrInlineIndex_AST.getFirstChild() != null)
                            currentAST.child = tableConstraintOrInlineIndex_AST.getFirstChild();
                        else
                            currentAST.child = tableConstraintOrInlineIndex_AST;
                        currentAST.advanceChildToEnd();
                    }
                    break;
                }
            default:
            {
                throw new antlr.NoViableAltException(LT(1), getFilename());
            }
            }
            // On every successful path this is the tree built above. While guessing it stays null.
            returnAST = tableConstraintOrInlineIndex_AST;
        }
        
        /// <summary>
        /// Parses PERIOD FOR SYSTEM_TIME (start, end) and returns TemporalTableColumnBounds with
        /// the start and end identifiers as its only two children. Keywords, parentheses and the
        /// comma do not appear in the result.
        /// </summary>
        public void temporalTableColumnBounds() //throws RecognitionException, TokenStreamException
        {			
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST temporalTableColumnBounds_AST = null;
            antlr.collections.AST startColumn = null;
            antlr.collections.AST endColumn = null;

            antlr.collections.AST tmp50_AST = null;
            // Each fixed token is matched in strict order. Any other token at any step makes match
            // throw and abandons the rule.
            tmp50_AST = (antlr.collections.AST)astFactory.create(LT(1));
            match(PERIOD);
            antlr.collections.AST tmp51_AST = null;
            tmp51_AST = (antlr.collections.AST)astFactory.create(LT(1));
            match(FOR);
            antlr.collections.AST tmp52_AST = null;
            tmp52_AST = (antlr.collections.AST)astFactory.create(LT(1));
            match(SYSTEM_TIME);
            antlr.collections.AST tmp53_AST = null;
            tmp53_AST = (antlr.collections.AST)astFactory.create(LT(1));
            match(LPAREN);
            identifier();
            if ( 0 == inputState.guessing )
            {
                startColumn = returnAST;
            }
            antlr.collections.AST tmp55_AST = null;
            tmp55_AST = (antlr.collections.AST)astFactory.create(LT(1));
            match(COMMA);
            identifier();
            if ( 0 == inputState.guessing )
            {
                endColumn = returnAST;
            }
            antlr.collections.AST tmp57_AST = null;
            tmp57_AST = (antlr.collections.AST)astFactory.create(LT(1));
            match(RPAREN);
            if ( 0==inputState.guessing )
            {
                temporalTableColumnBounds_AST = currentAST.root;
                // Builds the node outside guessing. The start column is always the first child and
                // the end column the second, matching their order in the source.
                temporalTableColumnBounds_AST = astFactory.make( new antlr.collections.AST[]{astFactory.create(TemporalTableColumnBounds,"TemporalTableColumnBounds"), startColumn, endColumn});
                currentAST.root = temporalTableColumnBounds_AST;
                if (temporalTableColumnBounds_AST != null && temporalTableColumnBounds_AST.getFirstChild() != null)
                    currentAST.child = temporalTableColumnBounds_AST.getFirstChild();
                else
                    currentAST.child = temporalTableColumnBounds_AST;
                currentAST.advanceChildToEnd();

            }

            returnAST = temporalTableColumnBounds_AST;
        }

        /// <summary>
        /// Parses one or more edge connections separated by commas. The result is a flat sibling
        /// chain, not a rooted tree. For a TO b, c TO d, the chain is a, b, c, d, where the first
        /// node heads it and is stored in returnAST.
        /// </summary>
        public void edgeConstraintConnectionList() //throws RecognitionException, TokenStreamException
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST edgeConstraintConnectionList_AST = null;

            tableConstraintEdgeConnection();
            if (0 == inputState.guessing)
            {
                // addASTChild makes the first node the root of currentAST and links each later
                // node as its next sibling. The chain therefore keeps source order.
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            // The loop goes on while a comma follows. Input ending in a comma fails inside the
            // next tableConstraintEdgeConnection call.
            while (true)
            {
                if ((LA(1)==COMMA))
                {
                    match(COMMA);
                    tableConstraintEdgeConnection();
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
            edgeConstraintConnectionList_AST = currentAST.root;
            returnAST = edgeConstraintConnectionList_AST;
        }

        /// <summary>
        /// Parses objectName TO objectName. The TO keyword is consumed but not placed in the tree,
        /// so the result is the two name trees chained as siblings, the source before the target.
        /// </summary>
        public void tableConstraintEdgeConnection() //throws RecognitionException, TokenStreamException
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST tableConstraintEdgeConnection_AST = null;

            objectName();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            match(TO);
            objectName();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            tableConstraintEdgeConnection_AST = currentAST.root;
            returnAST = tableConstraintEdgeConnection_AST;
        }

        /// <summary>
        /// Comma-separated trigger options. Each option is parsed by createTriggerHelper1 and
        /// appended as a sibling, so the result is a chain headed by the first option.
        /// </summary>
        public void createTriggerOptions() //throws RecognitionException, TokenStreamException
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST createTriggerOptions_AST = null;

            createTriggerHelper1();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            while (true)
            {
                if ((LA(1)==COMMA))
                {
                    match(COMMA);
                    createTriggerHelper1();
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
            createTriggerOptions_AST = currentAST.root;
            returnAST = createTriggerOptions_AST;
        }

        /// <summary>
        /// Parses the trigger timing part: either FOR alone, or a keyword optionally followed by
        /// OF. The FOR form returns a single FOR node.
        /// </summary>
        public void createTriggerFor() //throws RecognitionException, TokenStreamException
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST createTriggerFor_AST = null;
            antlr.collections.AST trigger_keyword = null;
            IToken parent = null;
            antlr.collections.AST parent_AST = null;

            switch ( LA(1) )
            {
            case FOR:
                {
                    antlr.collections.AST tmp58_AST = null;
                    tmp58_AST = (antlr.collections.AST)astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp58_AST);
                    match(FOR);
                    createTriggerFor_AST = currentAST.root;
                    break;
                }
            default:
            {
                // The keyword form is taken only for a token in tokenSet_2_. Any other token that
                // is not FOR fails here.
                if (tokenSet_2_.member(LA(1)))
                {
                    keyword();
                    if (0 == inputState.guessing)
                    {
                        trigger_keyword = returnAST;
                    }
                    // OF is optional. Without it, the next token must be in tokenSet_96_, or the
                    // rule fails.
                    if (LA(1)==OF)
                    {
                        parent = LT(1);
                        parent_AST = (antlr.collections.AST)astFactory.create(parent);

                        match(OF);
                    }
                    else if (!tokenSet_96_.member(LA(1)))
                    {
                        throw new antlr.NoViableAltException(LT(1), getFilename());
                    }
                    if (0 == inputState.guessing)
                    {
                        createTriggerFor_AST = currentAST.root;
                        // When m_ObjectsOnly is set, the rule returns before building its own
                        // node. The final assignment is then skipped, so returnAST still holds
                        // what keyword() left there.
                        if( m_ObjectsOnly )
                        {
                            return;
                        }
                        // Builds one node whose type is taken from the parsed keyword, combining
                        // the keyword and the OF node when OF was present.
                        createTriggerFor_AST = NodeByCombiningTokens(trigger_keyword.Type, trigger_keyword, parent_AST);
                        currentAST.root = createTriggerFor_AST;
                        if (createTriggerFor_AST != null && createTriggerFor_AST.getFirstChild() != null)
                            currentAST.child = createTriggerFor_AST.getFirstChild();
                        else
                            currentAST.child = createTriggerFor_AST;
                        currentAST.advanceChildToEnd();
                    }
                }
                else
                {
                    throw new antlr.NoViableAltException(LT(1), getFilename());
                }
                break;
            }
            }
            returnAST = createTriggerFor_AST;
        }

        /// <summary>
        /// Comma-separated trigger events. Each one is parsed by createTriggerHelper2 and appended
        /// as a sibling in source order.
        /// </summary>
        public void createTriggerEvents() //throws RecognitionException, TokenStreamException
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST createTriggerEvents_AST = null;

            createTriggerHelper2();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            while (true)
            {
                if ((LA(1)==COMMA))
                {
                    match(COMMA);
                    createTriggerHelper2();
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
            createTriggerEvents_AST = currentAST.root;
            returnAST = createTriggerEvents_AST;
        }

        /// <summary>
        /// Parses the trigger body: any number of leading semicolons followed by at least one
        /// statement. The statement trees are chained as siblings.
        /// </summary>
        public void createTriggerStatementList() //throws RecognitionException, TokenStreamException
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST createTriggerStatementList_AST = null;

            // Leading semicolons are consumed and add no nodes, so ; ; stmt parses the same as
            // stmt.
            while (true)
            {
                if ((LA(1)==SEMICOLON))
                {
                    match(SEMICOLON);
                }
                else
                {
                    break;
                }
            }
            // Counts parsed statements so the loop can stop at the first token that does not start
            // a statement, but only after at least one statement has been read.
            int statementCount = 0;
            while (true)
            {
                // A statement is attempted only when LA(1) fits tokenSet_1_ and LA(2) fits
                // tokenSet_12_.
                if ((tokenSet_1_.member(LA(1))) && (tokenSet_12_.member(LA(2))))
                {
                    statement();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                }
                else
                {
                    // For example, with two statements the count reaches 2 and the loop ends
                    // normally. With none, the count is 0 on the first failed check and
                    // NoViableAltException is thrown.
                    if (statementCount >= 1)
                    {
                        break;
                    }
                    throw new antlr.NoViableAltException(LT(1), getFilename());
                }
                statementCount++;
            }
            createTriggerStatementList_AST = currentAST.root;
            returnAST = createTriggerStatementList_AST;
        }

        /// <summary>
        /// Parses one trigger option: either a keyword, or EXEC or EXECUTE followed by AS and an
        /// alias. The keyword test comes first, so a token that is in tokenSet_2_ always takes the
        /// keyword path.
        /// </summary>
        public void createTriggerHelper1() //throws RecognitionException, TokenStreamException
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST createTriggerHelper1_AST = null;
            IToken exec_token = null;
            antlr.collections.AST exec_token_AST = null;
            IToken execute_token = null;
            antlr.collections.AST execute_token_AST = null;
            IToken as_token = null;
            antlr.collections.AST as_token_AST = null;
            antlr.collections.AST exec_alias = null;

            if (tokenSet_2_.member(LA(1)))
            {
                keyword();
                if (0 == inputState.guessing)
                {
                    astFactory.addASTChild(ref currentAST, returnAST);
                }
                // The keyword tree is the whole result. It is added to currentAST only outside
                // guessing, so currentAST.root is null while guessing.
                createTriggerHelper1_AST = currentAST.root;
            }
            else if ((LA(1)==EXEC) || (LA(1)==EXECUTE))
            {
                switch ( LA(1) )
                {
                case EXEC:
                {
                    exec_token = LT(1);
                    exec_token_AST = (antlr.collections.AST)astFactory.create(exec_token);
                    match(EXEC);
                    break;
                }
                case EXECUTE:
                {
                    execute_token = LT(1);
                    execute_token_AST = (antlr.collections.AST)astFactory.create(execute_token);
                    match(EXECUTE);
                    break;
                }
                default:
                {
                    throw new antlr.NoViableAltException(LT(1), getFilename());
                }
                }
                // AS is required after EXEC or EXECUTE, and alias() must follow. Either missing
                // token makes match or alias throw.
                as_token = LT(1);
                as_token_AST = (antlr.collections.AST)astFactory.create(as_token);
                match(AS);
                alias();
                if (0 == inputState.guessing)
                {
                    exec_alias = returnAST;
                }
                if (0 == inputState.guessing)
                {
                    createTriggerHelper1_AST = currentAST.root;
                    // Only one of exec_token_AST or execute_token_AST is non-null. It is combined
                    // with the AS node into an EXECUTE-typed node, with the alias as its child.
                    createTriggerHelper1_AST = astFactory.make( new antlr.collections.AST[]{NodeByCombiningTokens(EXECUTE, exec_token_AST, execute_token_AST, as_token_AST), exec_alias});
                    currentAST.root = createTriggerHelper1_AST;
                    if (createTriggerHelper1_AST != null && createTriggerHelper1_AST.getFirstChild() != null)
                        currentAST.child = createTriggerHelper1_AST.getFirstChild();
                    else
                        currentAST.child = createTriggerHelper1_AST;
                    currentAST.advanceChildToEnd();
                }
            }
            else
            {
                throw new antlr.NoViableAltException(LT(1), getFilename());
            }
            returnAST = createTriggerHelper1_AST;
        }

        /// <summary>
        /// Parses one trigger event: INSERT, UPDATE or DELETE as a single token node, or any token
        /// in tokenSet_2_ as a keyword.
        /// </summary>
        public void createTriggerHelper2() //throws RecognitionException, TokenStreamException
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST createTriggerHelper2_AST = null;

            // Each fixed event is checked before the keyword set. These three tokens therefore
            // always produce their own token node, even if tokenSet_2_ also contains them.
            switch ( LA(1) )
            {
            case INSERT:
                {
                    antlr.collections.AST tmp63_AST = null;
                    tmp63_AST = (antlr.collections.AST)astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp63_AST);
                    match(INSERT);
                    createTriggerHelper2_AST = currentAST.root;
                    break;
                }
            case UPDATE:
            {
                antlr.collections.AST tmp64_AST = null;
                tmp64_AST = (antlr.collections.AST)astFactory.create(LT(1));
                astFactory.addASTChild(ref currentAST, tmp64_AST);
                match(UPDATE);
                createTriggerHelper2_AST = currentAST.root;
                break;
            }
            case DELETE:
            {
                antlr.collections.AST tmp65_AST = null;
                tmp65_AST = (antlr.collections.AST)astFactory.create(LT(1));
                astFactory.addASTChild(ref currentAST, tmp65_AST);
                match(DELETE);
                createTriggerHelper2_AST = currentAST.root;
                break;
            }
            default:
            {
                if (tokenSet_2_.member(LA(1)))
                {
                    keyword();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                    createTriggerHelper2_AST = currentAST.root;
                }
                else
                {
                    throw new antlr.NoViableAltException(LT(1), getFilename());
                }
                break;
            }
            }
            returnAST = createTriggerHelper2_AST;
        }

        /// <summary>
        /// Parses IF UPDATE(column) followed by any number of OR or AND UPDATE(column) parts. Every
        /// token and column tree is appended to one flat sibling chain.
        /// </summary>
        public void triggerIfPart() //throws RecognitionException, TokenStreamException
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST triggerIfPart_AST = null;
            antlr.collections.AST tmp66_AST = null;

            tmp66_AST = (antlr.collections.AST)astFactory.create(LT(1));
            // Unlike most rules here, the keywords and parentheses are kept as nodes. For IF
            // UPDATE(a) OR UPDATE(b), the chain holds ten nodes: IF, UPDATE, (, a, ), OR, UPDATE,
            // (, b, ), assuming each columnName call gives one node.
            astFactory.addASTChild(ref currentAST, tmp66_AST);
            match(IF);
            antlr.collections.AST tmp67_AST = null;
            tmp67_AST = (antlr.collections.AST)astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp67_AST);
            match(UPDATE);
            antlr.collections.AST tmp68_AST = null;
            tmp68_AST = (antlr.collections.AST)astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp68_AST);
            match(LPAREN);
            columnName();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            antlr.collections.AST tmp70_AST = null;
            tmp70_AST = (antlr.collections.AST)astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp70_AST);
            match(RPAREN);
            // The loop repeats while the next token is OR or AND. Each pass requires the full
            // UPDATE ( column ) sequence, so an OR or AND with nothing after it fails at
            // match(UPDATE).
            while (true)
            {
                if ((LA(1)==OR || LA(1)==AND))
                {
                    switch ( LA(1) )
                    {
                    case OR:
                        {
                        antlr.collections.AST tmp71_AST = null;
                        tmp71_AST = (antlr.collections.AST)astFactory.create(LT(1));
                        astFactory.addASTChild(ref currentAST, tmp71_AST);
                        match(OR);
                        break;
                    }
                    case AND:
                    {
                        antlr.collections.AST tmp72_AST = null;
                        tmp72_AST = (antlr.collections.AST)astFactory.create(LT(1));
                        astFactory.addASTChild(ref currentAST, tmp72_AST);
                        match(AND);
                        break;
                    }
                    default:
                    {
                        throw new antlr.NoViableAltException(LT(1), getFilename());
                    }
                    }
                    antlr.collections.AST tmp73_AST = null;
                    tmp73_AST = (antlr.collections.AST)astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp73_AST);
                    match(UPDATE);
                    antlr.collections.AST tmp74_AST = null;
                    tmp74_AST = (antlr.collections.AST)astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp74_AST);
                    match(LPAREN);
                    columnName();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                    antlr.collections.AST tmp76_AST = null;
                    tmp76_AST = (antlr.collections.AST)astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp76_AST);
                    match(RPAREN);
                }
                else
                {
                    break;
                }
            }
            triggerIfPart_AST = currentAST.root;
            returnAST = triggerIfPart_AST;
        }

        /// <summary>
        /// Parses the optional column list of a view. AS or WITH means there is no list, and an
        /// empty ViewColumns node is returned without consuming anything. LPAREN starts a
        /// parenthesised list.
        /// </summary>
        public void createViewColumnList() //throws RecognitionException, TokenStreamException
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST createViewColumnList_AST = null;
            IToken paren = null;
            antlr.collections.AST paren_AST = null;
            antlr.collections.AST vclist = null;
            IToken rparen = null;

            switch ( LA(1) )
            {
                // AS and WITH are only checked, never consumed, so the caller still sees them as
                // the next token.
                case AS:
                case WITH:
                {
                    if (0 == inputState.guessing)
                    {
                        createViewColumnList_AST = currentAST.root;

                        createViewColumnList_AST = astFactory.create(ViewColumns,"ViewColumns");
                        currentAST.root = createViewColumnList_AST;
                        if (createViewColumnList_AST != null && createViewColumnList_AST.getFirstChild() != null)
                            currentAST.child = createViewColumnList_AST.getFirstChild();
                        else
                            currentAST.child = createViewColumnList_AST;
                        currentAST.advanceChildToEnd();
                    }
                    break;
                }
                // Parenthesised column list. The columns are parsed by createViewColumns and
                // arrive as a sibling chain in vclist.
                case LPAREN:
                {
                    paren = LT(1);
                    paren_AST = (antlr.collections.AST)astFactory.create(paren);

                    match(LPAREN);
                    createViewColumns();
                    if (0 == inputState.guessing)
                    {
                        vclist = returnAST;
                    }
                    rparen = LT(1);
                    var rparen_AST = (antlr.collections.AST)astFactory.create(rparen);
                    match(RPAREN);
                    if (0 == inputState.guessing)
                    {
                        createViewColumnList_AST = currentAST.root;
                        // When m_ObjectsOnly is set, the rule returns before building ViewColumns.
                        // returnAST then still holds the column chain that createViewColumns set.
                        if( m_ObjectsOnly )
                        {
                            return;
                        }

                        // Wraps the columns under a ViewColumns node and copies TreeStart from the
                        // left parenthesis and TreeEnd from the right parenthesis onto it, so its
                        // bounds cover the whole parenthesised list.
                        createViewColumnList_AST = astFactory.make( new antlr.collections.AST[]{astFactory.create(ViewColumns,"ViewColumns"), vclist});
                        ((Element)createViewColumnList_AST).TreeStart = ((Element)paren_AST).TreeStart;
                        ((Element)createViewColumnList_AST).TreeEnd = ((Element)rparen_AST).TreeEnd;
                        currentAST.root = createViewColumnList_AST;
                        if (createViewColumnList_AST != null && createViewColumnList_AST.getFirstChild() != null)
                            currentAST.child = createViewColumnList_AST.getFirstChild();
                        else
                            currentAST.child = createViewColumnList_AST;
                        currentAST.advanceChildToEnd();
                    }
                    break;
                }
                default:
                {
                    throw new antlr.NoViableAltException(LT(1), getFilename());
                }
            }
            returnAST = createViewColumnList_AST;
        }

        /// <summary>
        /// Parses comma-separated identifiers and returns them as the children of one
        /// IdentifierList node. For example, a, b, c gives IdentifierList(a, b, c).
        /// </summary>
        public void identifierList() //throws RecognitionException, TokenStreamException
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST identifierList_AST = null;

            identifier();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            while (true)
            {
                if ((LA(1)==COMMA))
                {
                    match(COMMA);
                    identifier();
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
            // Outside guessing, the sibling chain gathered so far becomes the children of
            // IdentifierList. make attaches the whole chain, because it walks to the end of each
            // child's siblings.
            if (0 == inputState.guessing)
            {
                identifierList_AST = currentAST.root;
                identifierList_AST = astFactory.make( new antlr.collections.AST[]{astFactory.create(IdentifierList,"IdentifierList"), identifierList_AST});
                currentAST.root = identifierList_AST;
                if (identifierList_AST != null && identifierList_AST.getFirstChild() != null)
                    currentAST.child = identifierList_AST.getFirstChild();
                else
                    currentAST.child = identifierList_AST;
                currentAST.advanceChildToEnd();
            }
            // Reads the root back after the rebuild. This gives the IdentifierList node normally,
            // and null while guessing, because no children were added then.
            identifierList_AST = currentAST.root;
            returnAST = identifierList_AST;
        }

        /// <summary>
        /// Comma-separated column names returned as a flat sibling chain with no wrapping node.
        /// createViewColumnList adds the ViewColumns root.
        /// </summary>
        public void createViewColumns() //throws RecognitionException, TokenStreamException
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST createViewColumns_AST = null;

            columnName();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            while (true)
            {
                if ((LA(1)==COMMA))
                {
                    match(COMMA);
                    columnName();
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
            createViewColumns_AST = currentAST.root;
            returnAST = createViewColumns_AST;
        }

        /// <summary>
        /// Comma-separated contract message entries. Each is parsed by createContractHelper and
        /// chained as siblings in source order.
        /// </summary>
        public void createContractMessages() //throws RecognitionException, TokenStreamException
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST createContractMessages_AST = null;

            createContractHelper();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            while (true)
            {
                if ((LA(1)==COMMA))
                {
                    match(COMMA);
                    createContractHelper();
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
            createContractMessages_AST = currentAST.root;
            returnAST = createContractMessages_AST;
        }

        /// <summary>
        /// Parses identifier SENT BY followed by INITIATOR, TARGET or ANY, and returns a
        /// ContractSentBy node built from the SENT and BY tokens, with the identifier and the
        /// chosen target under it.
        /// </summary>
        public void createContractHelper() //throws RecognitionException, TokenStreamException
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST createContractHelper_AST = null;
            antlr.collections.AST sb = null;
            IToken tmp84_flag = null;
            antlr.collections.AST tmp84_flag_AST = null;
            IToken tmp85_flag = null;
            antlr.collections.AST tmp85_flag_AST = null;
            IToken tmp86_flag = null;
            antlr.collections.AST tmp86_flag_AST = null;

            identifier();
            if (0 == inputState.guessing)
            {
                sb = returnAST;
            }
            antlr.collections.AST tmp88_AST = null;
            tmp88_AST = (antlr.collections.AST)astFactory.create(LT(1));
            match(SENT);
            antlr.collections.AST tmp89_AST = null;
            tmp89_AST = (antlr.collections.AST)astFactory.create(LT(1));
            match(BY);
            // Exactly one of the three target tokens must follow BY. Each has its own variable,
            // and the two that were not chosen stay null.
            switch ( LA(1) )
            {
                case INITIATOR:
                {
                    tmp84_flag = LT(1);
                    tmp84_flag_AST = (antlr.collections.AST)astFactory.create(tmp84_flag);
                    match(INITIATOR);
                    break;
                }
                case TARGET:
                {
                    tmp85_flag = LT(1);
                    tmp85_flag_AST = (antlr.collections.AST)astFactory.create(tmp85_flag);
                    match(TARGET);
                    break;
                }
                case ANY:
                {
                    tmp86_flag = LT(1);
                    tmp86_flag_AST = (antlr.collections.AST)astFactory.create(tmp86_flag);
                    match(ANY);
                    break;
                }
                default:
                {
                    throw new antlr.NoViableAltException(LT(1), getFilename());
                }
            }
            if (0 == inputState.guessing)
            {
                createContractHelper_AST = currentAST.root;
                // The null target variables are left out of the node, so for m1 SENT BY ANY the
                // result is ContractSentBy(m1, ANY).
                createContractHelper_AST = astFactory.make( new antlr.collections.AST[]{NodeByCombiningTokens(ContractSentBy, tmp88_AST, tmp89_AST), sb, tmp84_flag_AST, tmp85_flag_AST, tmp86_flag_AST});
                currentAST.root = createContractHelper_AST;
                if (createContractHelper_AST != null && createContractHelper_AST.getFirstChild() != null)
                    currentAST.child = createContractHelper_AST.getFirstChild();
                else
                    currentAST.child = createContractHelper_AST;
                currentAST.advanceChildToEnd();
            }

            // Reading the root again gives the ContractSentBy node outside guessing. While
            // guessing it gives null, because nothing was added to currentAST.
            createContractHelper_AST = currentAST.root;
            returnAST = createContractHelper_AST;
        }

        /// <summary>
        /// Comma-separated queue options. Each is parsed by createQueueHelper, and the results are
        /// chained as siblings headed by the first option.
        /// </summary>
        public void createQueueOptions() //throws RecognitionException, TokenStreamException
        {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST createQueueOptions_AST = null;

            createQueueHelper();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            while (true)
            {
                if ((LA(1)==COMMA))
                {
                    match(COMMA);
                    createQueueHelper();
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
            createQueueOptions_AST = currentAST.root;
            returnAST = createQueueOptions_AST;
        }
    }
}
