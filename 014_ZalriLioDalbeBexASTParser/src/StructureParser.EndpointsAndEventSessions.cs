/*
 * Recursive-descent rules of an ANTLR 2 LL(k) parser that read option clauses and build an AST for
 * each: selective XML index paths, XML index options, endpoint protocol settings, application role
 * settings, event-session add/drop items, session options and comma lists of key options. Every
 * rule clears the shared returnAST field, collects nodes in a local ASTPair, and leaves its
 * finished tree in returnAST. A caller must therefore read returnAST right after each sub-rule
 * call, before the next call overwrites it. Alternatives are picked from one- or two-token
 * lookahead (LA/LT), and input that fits none raises NoViableAltException. While
 * inputState.guessing is nonzero, subtree capture and tree reshaping are skipped.
 */
using antlr;
using antlr.collections;
using antlr.collections.impl;
using ZalriLio.DalbeBex.ASTParser.Syntax;

namespace ZalriLio.DalbeBex.ASTParser
{
	internal partial class StructureParser : LLkParser, IStructureParser
	{
        /// <summary>
        /// Parses one path entry: identifier = string literal, then an optional AS XQUERY or AS SQL
        /// clause, then an optional SINGLETON. The entry ends before a COMMA or RPAREN, which the
        /// caller consumes. Unlike the flat-list rules further down, it adds nothing to currentAST
        /// while parsing. It captures each part into a named local and assembles a fixed-shape tree
        /// at the end.
        /// </summary>
        public void selectiveXmlIndexPath() {
            // Cleared first so that, while guessing or when an exception leaves the rule early,
            // the previous rule's tree is not left in returnAST for the caller.
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST selectiveXmlIndexPath_AST = null;
            antlr.collections.AST pathName_AST = null;
            antlr.collections.AST s_AST = null;
            // Token and AST locals are kept for each optional clause. A null AST after parsing
            // means that clause was not written, and the tree-building step relies on that.
            antlr.IToken  xquery = null;
            antlr.collections.AST xquery_AST = null;
            antlr.collections.AST xsdTypeOrNodeHint_AST = null;
            antlr.collections.AST maxLength_AST = null;
            antlr.IToken mLength = null;
            antlr.IToken  sql = null;
            antlr.collections.AST sql_AST = null;
            antlr.collections.AST type_AST = null;
            antlr.IToken  singleton = null;
            antlr.collections.AST singleton_AST = null;
            // The path name is read first. Its subtree is taken from returnAST at once, because
            // the stringLiteral call below replaces returnAST.
            identifier();
            if (0 == inputState.guessing)
            {
                pathName_AST = (antlr.collections.AST)returnAST;
            }
            // The equals sign is consumed, but no node for it goes into the result tree.
            astFactory.create(LT(1));
             match(EQUALS);
            // The quoted path expression becomes the second child of the final tree, right after
            // the path name.
            stringLiteral();
            if (0 == inputState.guessing)
            {
                s_AST = (antlr.collections.AST)returnAST;
            }
             
            // Both typed clauses start with AS, so the second lookahead token decides: AS XQUERY
            // takes the XQuery branch and AS SQL the SQL branch. A COMMA, RPAREN or SINGLETON at
            // LA(1) means no type clause was written.
            if (((LA(1) == AS) && (LA(2) == XQUERY))) {
                astFactory.create(LT(1));
                 match(AS);
                // The XQUERY token itself is kept as xquery_AST and later becomes the child of the
                // SelectiveXmlIndexPathIsXquery wrapper, marking that this form was used.
                xquery = (antlr.IToken)LT(1);
                xquery_AST = (antlr.collections.AST)astFactory.create(xquery);
                 match(XQUERY);
                // After AS XQUERY the hint literal is optional. With no literal, the next token
                // must already be COMMA, RPAREN or SINGLETON.
                switch ( LA(1) ) {
                case ASCIIStringLiteral:
                case UnicodeStringLiteral:
                {
                    stringLiteral();
                    if (0 == inputState.guessing)
                        {
                        xsdTypeOrNodeHint_AST = (antlr.collections.AST)returnAST;
                        }

                    // MAXLENGTH(n) is reachable only after a hint literal, never directly after AS
                    // XQUERY. Only the Integer token inside the parentheses is kept, as
                    // maxLength_AST.
                    switch ( LA(1) ) {
                    case MAXLENGTH:
                    {
                        astFactory.create(LT(1));
                        match(MAXLENGTH);
                        astFactory.create(LT(1));
                        match(LPAREN);
                        mLength = (antlr.IToken)LT(1);
                        maxLength_AST = (antlr.collections.AST)astFactory.create(mLength);
                        match(Integer);
                        astFactory.create(LT(1));
                        match(RPAREN);
                        break;
                    }
                    case COMMA:
                    case RPAREN:
                    case SINGLETON:
                    {
                        break;
                    }
                    default:
                    {
                        throw new antlr.NoViableAltException(LT(1), getFilename());
                    }
                     }
                    // Semantic check: a hint whose text is exactly 'node()' (the comparison
                    // includes the surrounding quotes) must not be combined with MAXLENGTH. AS
                    // XQUERY 'node()' MAXLENGTH(10) throws SemanticException here. AS XQUERY
                    // 'xs:string' MAXLENGTH(10) passes because its hint text differs.
                    if (!((xsdTypeOrNodeHint_AST==null || xsdTypeOrNodeHint_AST.getText()!="'node()'" || (xsdTypeOrNodeHint_AST.getText()=="'node()'" && maxLength_AST==null))))
                      throw new antlr.SemanticException("xsdTypeOrNodeHint_AST==null || xsdTypeOrNodeHint_AST.getText()!=\"'node()'\" || (xsdTypeOrNodeHint_AST.getText()==\"'node()'\" && maxLength_AST==null)");
                    break;
                }
                case COMMA:
                case RPAREN:
                case SINGLETON:
                {
                    break;
                }
                default:
                {
                    throw new antlr.NoViableAltException(LT(1), getFilename());
                }
                 }
            }
            else if (((LA(1) == AS) && (LA(2) == SQL))) {
                // AS SQL is followed by a data type. That subtree later becomes the child of the
                // SelectiveXmlIndexPathSqlType wrapper, and the SQL token the child of
                // SelectiveXmlIndexPathIsSql.
                astFactory.create(LT(1));
                 match(AS);
                sql = (antlr.IToken)LT(1);
                sql_AST = (antlr.collections.AST)astFactory.create(sql);
                 match(SQL);
                dataType();
                if (0 == inputState.guessing)
                {
                    type_AST = (antlr.collections.AST)returnAST;
                }
                 
            }
            else if ((LA(1) == COMMA || LA(1) == RPAREN || LA(1) == SINGLETON)) {
            }
            else {
                throw new antlr.NoViableAltException(LT(1), getFilename());
            }
            
            // SINGLETON is the last optional word. Either way the entry must then stop at COMMA or
            // RPAREN, which are left in the input for the caller.
            switch ( LA(1) ) {
            case COMMA:
            case RPAREN:
            {
                break;
            }
            case SINGLETON:
            {
                // The SINGLETON token is kept only as singleton_AST, which becomes the child of
                // the SelectiveXmlIndexPathIsSingleton wrapper.
                singleton = (antlr.IToken)LT(1);
                singleton_AST = (antlr.collections.AST)astFactory.create(singleton);
                match(SINGLETON);
                break;
            }
            default:
            {
                throw new antlr.NoViableAltException(LT(1), getFilename());
            }
             }
            // The tree is assembled only outside guessing, because the captured subtrees are not
            // read while a predicate is being tried.
            if ( inputState.guessing==0 )
            {
                selectiveXmlIndexPath_AST = (antlr.collections.AST)currentAST.root;
                Element elXqueryHint = null;
                Element elXqueryNodeHint = null;
                // The hint literal is routed by its text. 'node()' goes under the
                // SelectiveXmlIndexPathXqueryIsNode wrapper and any other literal under
                // SelectiveXmlIndexPathXqueryTypeDescription, so at most one of the two gets the
                // literal.
                if (xsdTypeOrNodeHint_AST != null)
                {
                    if (xsdTypeOrNodeHint_AST.getText() == "'node()'")
                        elXqueryNodeHint = (Element)xsdTypeOrNodeHint_AST;
                    else
                        elXqueryHint = (Element)xsdTypeOrNodeHint_AST;
                }

                // Builds a SelectiveXmlIndexPath root with nine children: the path name, the path
                // string, then seven wrappers in fixed order (is-XQuery, type description, max
                // length, is-node, is-SQL, SQL type, singleton). Every wrapper is created even
                // when its clause was absent, so consumers can find an option by wrapper type. A
                // wrapper holds the matched token or subtree when present. The ASTArray size of 10
                // is the root plus the nine children.
                selectiveXmlIndexPath_AST =
                    (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(10)).add(astFactory.create(SelectiveXmlIndexPath)).add(pathName_AST).add(s_AST).add((antlr.collections.AST)astFactory.make( (new antlr.ASTArray(2)).add(astFactory.create(SelectiveXmlIndexPathIsXquery)).add(xquery_AST))).add((antlr.collections.AST)astFactory.make( (new antlr.ASTArray(2)).add(astFactory.create(SelectiveXmlIndexPathXqueryTypeDescription)).add(elXqueryHint))).add((antlr.collections.AST)astFactory.make( (new antlr.ASTArray(2)).add(astFactory.create(SelectiveXmlIndexPathXqueryMaxLength)).add(maxLength_AST))).add((antlr.collections.AST)astFactory.make( (new antlr.ASTArray(2)).add(astFactory.create(SelectiveXmlIndexPathXqueryIsNode)).add(elXqueryNodeHint))).add((antlr.collections.AST)astFactory.make( (new antlr.ASTArray(2)).add(astFactory.create(SelectiveXmlIndexPathIsSql)).add(sql_AST))).add((antlr.collections.AST)astFactory.make( (new antlr.ASTArray(2)).add(astFactory.create(SelectiveXmlIndexPathSqlType)).add(type_AST))).add((antlr.collections.AST)astFactory.make( (new antlr.ASTArray(2)).add(astFactory.create(SelectiveXmlIndexPathIsSingleton)).add(singleton_AST))));
                // currentAST is pointed at the rebuilt tree. child is set to its first child and
                // advanced to the last sibling, so any later addASTChild would append after the
                // existing children rather than overwrite them.
                currentAST.root = selectiveXmlIndexPath_AST;
                if ( (null != selectiveXmlIndexPath_AST) && (null != selectiveXmlIndexPath_AST.getFirstChild()) )
                    currentAST.child = selectiveXmlIndexPath_AST.getFirstChild();
                else
                    currentAST.child = selectiveXmlIndexPath_AST;
                currentAST.advanceChildToEnd();
            }
            // Callers read the assembled tree from returnAST. During guessing it stays null
            // because the assembly block was skipped.
            returnAST = selectiveXmlIndexPath_AST;
        }

        /// <summary>
        /// Parses one XML index option in one of two shapes: a keyword = Integer, ON or OFF, or
        /// FILLFACTOR = Integer. In both shapes the equals sign is dropped. The result is rebuilt
        /// as a two-level tree whose root is the option name and whose only child is the value.
        /// </summary>
        public void createXMLIndexHelper() {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST createXMLIndexHelper_AST = null;
            antlr.collections.AST keyword_AST = null;
            antlr.IToken  i = null;
            antlr.collections.AST i_AST = null;
            antlr.IToken  on = null;
            antlr.collections.AST on_AST = null;
            antlr.IToken  off = null;
            antlr.collections.AST off_AST = null;
            antlr.IToken  fillfactor = null;
            antlr.collections.AST fillfactor_AST = null;
            antlr.IToken  fVal = null;
            antlr.collections.AST fVal_AST = null;
            
            // The keyword alternative is tested before FILLFACTOR, so the FILLFACTOR branch runs
            // only when LA(1) fails the tokenSet_2_ test.
            if ((tokenSet_2_.member(LA(1)))) {
                keyword();
                if (0 == inputState.guessing)
                {
                    keyword_AST = (antlr.collections.AST)returnAST;
                }
                // The equals sign is required but gets no node, so the option tree is just name
                // and value.
                match(EQUALS);
                
                // This switch sets exactly one of i_AST, on_AST and off_AST; the other two stay
                // null.
                switch ( LA(1) ) {
                case Integer:
                {
                    i = (antlr.IToken)LT(1);
                    i_AST = (antlr.collections.AST)astFactory.create(i);
                    match(Integer);
                    break;
                }
                case ON:
                {
                    on = (antlr.IToken)LT(1);
                    on_AST = (antlr.collections.AST)astFactory.create(on);
                    match(ON);
                    break;
                }
                case OFF:
                {
                    off = (antlr.IToken)LT(1);
                    off_AST = (antlr.collections.AST)astFactory.create(off);
                    match(OFF);
                    break;
                }
                default:
                {
                    throw new antlr.NoViableAltException(LT(1), getFilename());
                }
                 }
                if ( inputState.guessing==0 )
                {
                    createXMLIndexHelper_AST = (antlr.collections.AST)currentAST.root;
                    // astFactory.make treats the first array element as the root. The keyword node
                    // therefore becomes the parent of whichever value matched: K = ON gives K with
                    // an ON child.
                    createXMLIndexHelper_AST =
                        (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(4)).add(keyword_AST).add(i_AST).add(on_AST).add(off_AST));
                    currentAST.root = createXMLIndexHelper_AST;
                    if ( (null != createXMLIndexHelper_AST) && (null != createXMLIndexHelper_AST.getFirstChild()) )
                        currentAST.child = createXMLIndexHelper_AST.getFirstChild();
                    else
                        currentAST.child = createXMLIndexHelper_AST;
                    currentAST.advanceChildToEnd();
                }
            }
            else if ((LA(1) == FILLFACTOR)) {
                // FILLFACTOR must be followed by = and an Integer. ON, OFF or any other value is
                // rejected by match.
                fillfactor = (antlr.IToken)LT(1);
                fillfactor_AST = (antlr.collections.AST)astFactory.create(fillfactor);
                match(FILLFACTOR);
                match(EQUALS);
                fVal = (antlr.IToken)LT(1);
                fVal_AST = (antlr.collections.AST)astFactory.create(fVal);
                match(Integer);
                if ( inputState.guessing==0 )
                {
                    createXMLIndexHelper_AST = (antlr.collections.AST)currentAST.root;
                    // FILLFACTOR becomes the root and the integer its only child, so FILLFACTOR =
                    // 80 gives FILLFACTOR with child 80.
                    createXMLIndexHelper_AST =
                        (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(2)).add(fillfactor_AST).add(fVal_AST));
                    currentAST.root = createXMLIndexHelper_AST;
                    if ( (null != createXMLIndexHelper_AST) && (null != createXMLIndexHelper_AST.getFirstChild()) )
                        currentAST.child = createXMLIndexHelper_AST.getFirstChild();
                    else
                        currentAST.child = createXMLIndexHelper_AST;
                    currentAST.advanceChildToEnd();
                }
            }
            else {
                throw new antlr.NoViableAltException(LT(1), getFilename());
            }
            // returnAST is null during guessing, since both tree-building blocks are skipped then.
            returnAST = createXMLIndexHelper_AST;
        }
        
        /// <summary>
        /// Parses one HTTP endpoint setting: keyword = followed by one of a parenthesised comma
        /// list of keywords, an Integer, a string literal or a single keyword. Unlike the rebuilt
        /// trees above, the result is a flat sibling list in input order. The keyword comes first,
        /// then the value tokens. Parentheses and commas are kept as nodes, but the equals sign is
        /// dropped.
        /// </summary>
        public void createEndpointHTTPHelper() {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST createEndpointHTTPHelper_AST = null;
            
            // The option name becomes the first sibling. Adding it is guarded because returnAST is
            // not read during guessing.
            keyword();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            match(EQUALS);
            
            // The switch tests concrete token types first. Only the default branch falls back to
            // the tokenSet_2_ test for a bare keyword value.
            switch ( LA(1) ) {
            case LPAREN:
            {
                antlr.collections.AST tmp10_AST = null;
                // Parenthesised form: at least one keyword is required between the parentheses. K
                // = (A, B) yields the siblings K ( A , B ).
                tmp10_AST = (antlr.collections.AST)astFactory.create(LT(1));
                astFactory.addASTChild(ref currentAST, tmp10_AST);
                match(LPAREN);
                keyword();
                if (0 == inputState.guessing)
                {
                    astFactory.addASTChild(ref currentAST, returnAST);
                }
                
                // The loop continues while a COMMA follows, and each COMMA must be followed by
                // another keyword.
                for (;;) {
                    if ((LA(1)==COMMA)) {
                        antlr.collections.AST tmp11_AST = null;
                        tmp11_AST = (antlr.collections.AST)astFactory.create(LT(1));
                        astFactory.addASTChild(ref currentAST, tmp11_AST);
                        match(COMMA);
                        keyword();
                        if (0 == inputState.guessing)
                        {
                            astFactory.addASTChild(ref currentAST, returnAST);
                        }
                    }
                    else {
                        break;
                    }
                    
                }
                antlr.collections.AST tmp12_AST = null;
                // The loop exits on any non-comma token, and match(RPAREN) then rejects anything
                // that is not the closing parenthesis.
                tmp12_AST = (antlr.collections.AST)astFactory.create(LT(1));
                astFactory.addASTChild(ref currentAST, tmp12_AST);
                match(RPAREN);
                break;
            }
            case Integer:
            {
                antlr.collections.AST tmp13_AST = null;
                tmp13_AST = (antlr.collections.AST)astFactory.create(LT(1));
                astFactory.addASTChild(ref currentAST, tmp13_AST);
                match(Integer);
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
            {
                if ((tokenSet_2_.member(LA(1)))) {
                    keyword();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                }
                else {
                    throw new antlr.NoViableAltException(LT(1), getFilename());
                }
                break;
            }
             }
            // The rule's result is the first node of the flat list; the rest of the setting
            // follows as its siblings.
            createEndpointHTTPHelper_AST = (antlr.collections.AST)currentAST.root;
            returnAST = createEndpointHTTPHelper_AST;
        }
        
        /// <summary>
        /// Parses one TCP endpoint setting: keyword = Integer, ALL, or a parenthesised address read
        /// by ipaddress. The result is a flat sibling list in input order, with the parentheses
        /// kept and the equals sign dropped.
        /// </summary>
        public void createEndpointTCPHelper() {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST createEndpointTCPHelper_AST = null;
            
            keyword();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            match(EQUALS);
            
            switch ( LA(1) ) {
            case Integer:
            {
                antlr.collections.AST tmp14_AST = null;
                tmp14_AST = (antlr.collections.AST)astFactory.create(LT(1));
                astFactory.addASTChild(ref currentAST, tmp14_AST);
                match(Integer);
                break;
            }
            case ALL:
            {
                antlr.collections.AST tmp15_AST = null;
                tmp15_AST = (antlr.collections.AST)astFactory.create(LT(1));
                astFactory.addASTChild(ref currentAST, tmp15_AST);
                match(ALL);
                break;
            }
            case LPAREN:
            {
                // The parenthesised form holds exactly one address. No comma list is accepted
                // here, unlike the parenthesised keyword list in the HTTP rule.
                antlr.collections.AST tmp16_AST = null;
                tmp16_AST = (antlr.collections.AST)astFactory.create(LT(1));
                astFactory.addASTChild(ref currentAST, tmp16_AST);
                match(LPAREN);
                ipaddress();
                if (0 == inputState.guessing)
                {
                    astFactory.addASTChild(ref currentAST, returnAST);
                }
                antlr.collections.AST tmp17_AST = null;
                tmp17_AST = (antlr.collections.AST)astFactory.create(LT(1));
                astFactory.addASTChild(ref currentAST, tmp17_AST);
                match(RPAREN);
                break;
            }
            default:
            {
                throw new antlr.NoViableAltException(LT(1), getFilename());
            }
             }
            createEndpointTCPHelper_AST = (antlr.collections.AST)currentAST.root;
            returnAST = createEndpointTCPHelper_AST;
        }
        
        /// <summary>
        /// Parses one SOAP endpoint item in one of two shapes, picked by two tokens of lookahead.
        /// The first is WEBMETHOD 'name' or WEBMETHOD 'a'.'b' followed by a parenthesised comma
        /// list of method options. The second is a name (DATABASE, SCHEMA or a keyword) followed by
        /// = and a value. Both shapes build a flat sibling list, and in the second the equals sign
        /// is not kept.
        /// </summary>
        public void createEndpointSOAPHelper() {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST createEndpointSOAPHelper_AST = null;
            antlr.collections.AST tmp19_AST = null;
            antlr.collections.AST tmp20_AST = null;
            antlr.collections.AST tmp22_AST = null;
            antlr.collections.AST tmp24_AST = null;
            
            // The WEBMETHOD branch requires a string literal at LA(2), while the other branch
            // requires EQUALS at LA(2). The two tests together decide which shape is read.
            if ((LA(1) == WEBMETHOD) && (LA(2) == ASCIIStringLiteral || LA(2) == UnicodeStringLiteral)) {
                tmp19_AST = (antlr.collections.AST)astFactory.create(LT(1));
                astFactory.addASTChild(ref currentAST, tmp19_AST);
                match(WEBMETHOD);
                stringLiteral();
                if (0 == inputState.guessing)
                {
                    astFactory.addASTChild(ref currentAST, returnAST);
                }
                
                // An optional DOT and second literal give a two-part method name. Either way an
                // LPAREN must follow, as in WEBMETHOD 'a'.'b' ( ... ).
                switch ( LA(1) ) {
                case LPAREN:
                {
                    break;
                }
                case DOT:
                {
                    tmp20_AST = (antlr.collections.AST)astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp20_AST);
                    match(DOT);
                    stringLiteral();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                    break;
                }
                default:
                {
                    throw new antlr.NoViableAltException(LT(1), getFilename());
                }
                 }
                tmp22_AST = (antlr.collections.AST)astFactory.create(LT(1));
                astFactory.addASTChild(ref currentAST, tmp22_AST);
                match(LPAREN);
                // Each list entry is parsed by createEndpointSOAPHelperHelper. At least one entry
                // is required, and the separating commas are kept as nodes.
                createEndpointSOAPHelperHelper();
                if (0 == inputState.guessing)
                {
                    astFactory.addASTChild(ref currentAST, returnAST);
                }
                
                for (;;) {
                    if ((LA(1)==COMMA)) {
                        antlr.collections.AST tmp23_AST = null;
                        tmp23_AST = (antlr.collections.AST)astFactory.create(LT(1));
                        astFactory.addASTChild(ref currentAST, tmp23_AST);
                        match(COMMA);
                        createEndpointSOAPHelperHelper();
                        if (0 == inputState.guessing)
                        {
                            astFactory.addASTChild(ref currentAST, returnAST);
                        }
                    }
                    else {
                        break;
                    }
                    
                }
                tmp24_AST = (antlr.collections.AST)astFactory.create(LT(1));
                astFactory.addASTChild(ref currentAST, tmp24_AST);
                match(RPAREN);
                createEndpointSOAPHelper_AST = (antlr.collections.AST)currentAST.root;
            }
            else if ((tokenSet_74_.member(LA(1))) && (LA(2) == EQUALS)) {
                
                // DATABASE and SCHEMA are matched as explicit tokens before the default
                // tokenSet_2_ keyword test.
                switch ( LA(1) ) {
                case DATABASE:
                {
                    antlr.collections.AST tmp25_AST = null;
                    tmp25_AST = (antlr.collections.AST)astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp25_AST);
                    match(DATABASE);
                    break;
                }
                case SCHEMA:
                {
                    antlr.collections.AST tmp26_AST = null;
                    tmp26_AST = (antlr.collections.AST)astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp26_AST);
                    match(SCHEMA);
                    break;
                }
                default:
                {
                    if ((tokenSet_2_.member(LA(1)))) {
                        keyword();
                        if (0 == inputState.guessing)
                        {
                            astFactory.addASTChild(ref currentAST, returnAST);
                        }
                    }
                    else {
                        throw new antlr.NoViableAltException(LT(1), getFilename());
                    }
                    break;
                }
                 }
                // The equals sign is required here but, unlike the parentheses of the WEBMETHOD
                // form, it gets no node.
                match(EQUALS);
                
                // The value may be an Integer, DEFAULT, a string literal or a keyword. The
                // concrete tokens are checked first, and the keyword test only in the default
                // branch.
                switch ( LA(1) ) {
                case Integer:
                {
                    antlr.collections.AST tmp29_AST = null;
                    tmp29_AST = (antlr.collections.AST)astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp29_AST);
                    match(Integer);
                    break;
                }
                case DEFAULT:
                {
                    antlr.collections.AST tmp30_AST = null;
                    tmp30_AST = (antlr.collections.AST)astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp30_AST);
                    match(DEFAULT);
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
                {
                    if ((tokenSet_2_.member(LA(1)))) {
                        keyword();
                        if (0 == inputState.guessing)
                        {
                            astFactory.addASTChild(ref currentAST, returnAST);
                        }
                    }
                    else {
                        throw new antlr.NoViableAltException(LT(1), getFilename());
                    }
                    break;
                }
                 }
                createEndpointSOAPHelper_AST = (antlr.collections.AST)currentAST.root;
            }
            else {
                throw new antlr.NoViableAltException(LT(1), getFilename());
            }
            
            // Outside guessing this is the first node of the flat list built by whichever branch
            // matched.
            returnAST = createEndpointSOAPHelper_AST;
        }
        
        /// <summary>
        /// Parses one service broker endpoint setting: keyword = a keyword or an Integer, then up
        /// to three optional identifiers. The result is a flat sibling list without the equals
        /// sign.
        /// </summary>
        public void createEndpointSERVICEBROKERHelper() {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST createEndpointSERVICEBROKERHelper_AST = null;
            
            keyword();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            match(EQUALS);
            
            // The keyword test is made before the Integer test. A value that is neither raises
            // NoViableAltException.
            if ((tokenSet_2_.member(LA(1)))) {
                keyword();
                if (0 == inputState.guessing)
                {
                    astFactory.addASTChild(ref currentAST, returnAST);
                }
            }
            else if ((LA(1) == Integer)) {
                antlr.collections.AST tmp33_AST = null;
                tmp33_AST = (antlr.collections.AST)astFactory.create(LT(1));
                astFactory.addASTChild(ref currentAST, tmp33_AST);
                match(Integer);
            }
            else {
                throw new antlr.NoViableAltException(LT(1), getFilename());
            }
            
            // Each nested level reads one more identifier if the next token passes the tokenSet_2_
            // test; otherwise the setting must end at COMMA or RPAREN, which are left to the
            // caller. K = V A B ends after B when RPAREN follows. K = V followed by an Integer is
            // rejected here.
            if ((tokenSet_2_.member(LA(1)))) {
                identifier();
                if (0 == inputState.guessing)
                {
                    astFactory.addASTChild(ref currentAST, returnAST);
                }
                
                if ((tokenSet_2_.member(LA(1)))) {
                    identifier();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                    
                    // After a third identifier this rule makes no further follow check, so
                    // whatever comes next is left for the caller to accept or reject.
                    if ((tokenSet_2_.member(LA(1)))) {
                        identifier();
                        if (0 == inputState.guessing)
                        {
                            astFactory.addASTChild(ref currentAST, returnAST);
                        }
                    }
                    else if ((LA(1) == COMMA || LA(1) == RPAREN)) {
                    }
                    else {
                        throw new antlr.NoViableAltException(LT(1), getFilename());
                    }
                }
                else if ((LA(1) == COMMA || LA(1) == RPAREN)) {
                }
                else {
                    throw new antlr.NoViableAltException(LT(1), getFilename());
                }
            }
            else if ((LA(1) == COMMA || LA(1) == RPAREN)) {
            }
            else {
                throw new antlr.NoViableAltException(LT(1), getFilename());
            }
            createEndpointSERVICEBROKERHelper_AST = (antlr.collections.AST)currentAST.root;
            returnAST = createEndpointSERVICEBROKERHelper_AST;
        }
        
        /// <summary>
        /// Same shape as the service broker rule, with two differences: the value may be a keyword
        /// or ALL instead of an Integer, and at most two identifiers may follow. The result is a
        /// flat sibling list without the equals sign.
        /// </summary>
        public void createEndpointDATABASEMIRRORINGHelper() {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST createEndpointDATABASEMIRRORINGHelper_AST = null;
            
            keyword();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            match(EQUALS);
            
            if ((tokenSet_2_.member(LA(1)))) {
                keyword();
                if (0 == inputState.guessing)
                {
                    astFactory.addASTChild(ref currentAST, returnAST);
                }
            }
            else if ((LA(1) == ALL)) {
                antlr.collections.AST tmp36_AST = null;
                tmp36_AST = (antlr.collections.AST)astFactory.create(LT(1));
                astFactory.addASTChild(ref currentAST, tmp36_AST);
                match(ALL);
            }
            else {
                throw new antlr.NoViableAltException(LT(1), getFilename());
            }
            
            // Without an identifier the setting must stop at COMMA or RPAREN. After one
            // identifier, a second one is optional under the same follow check.
            if ((tokenSet_2_.member(LA(1)))) {
                identifier();
                if (0 == inputState.guessing)
                {
                    astFactory.addASTChild(ref currentAST, returnAST);
                }
                
                // After a second identifier no further follow check is made in this rule.
                if ((tokenSet_2_.member(LA(1)))) {
                    identifier();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                }
                else if ((LA(1) == COMMA || LA(1) == RPAREN)) {
                }
                else {
                    throw new antlr.NoViableAltException(LT(1), getFilename());
                }
            }
            else if ((LA(1) == COMMA || LA(1) == RPAREN)) {
            }
            else {
                throw new antlr.NoViableAltException(LT(1), getFilename());
            }
            createEndpointDATABASEMIRRORINGHelper_AST = (antlr.collections.AST)currentAST.root;
            returnAST = createEndpointDATABASEMIRRORINGHelper_AST;
        }
        
        /// <summary>
        /// Reads exactly three consecutive Real tokens and returns them as three sibling nodes in
        /// order. Any other token at any of the three positions makes match throw.
        /// </summary>
        public void ipaddress() {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST ipaddress_AST = null;
            antlr.collections.AST tmp37_AST = null;
            antlr.collections.AST tmp38_AST = null;
            antlr.collections.AST tmp40_AST = null;
            
            tmp37_AST = (antlr.collections.AST)astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp37_AST);
            match(Real);
            tmp38_AST = (antlr.collections.AST)astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp38_AST);
            match(Real);
            tmp40_AST = (antlr.collections.AST)astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp40_AST);
            match(Real);
            ipaddress_AST = (antlr.collections.AST)currentAST.root;
            returnAST = ipaddress_AST;
        }
        
        /// <summary>
        /// Parses one entry inside a WEBMETHOD parenthesised list: a keyword or SCHEMA, then =,
        /// then a string literal, DEFAULT, ALL followed by a keyword, or a keyword. The equals sign
        /// is consumed without a node; the other tokens form a flat sibling list.
        /// </summary>
        public void createEndpointSOAPHelperHelper() {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST createEndpointSOAPHelperHelper_AST = null;

            
            // The keyword test comes before SCHEMA, so the SCHEMA branch runs only when LA(1)
            // fails the tokenSet_2_ test.
            if ((tokenSet_2_.member(LA(1)))) {
                keyword();
                if (0 == inputState.guessing)
                {
                    astFactory.addASTChild(ref currentAST, returnAST);
                }
            }
            else if ((LA(1) == SCHEMA)) {
                antlr.collections.AST tmp41_AST = null;
                tmp41_AST = (antlr.collections.AST)astFactory.create(LT(1));
                astFactory.addASTChild(ref currentAST, tmp41_AST);
                match(SCHEMA);
            }
            else {
                throw new antlr.NoViableAltException(LT(1), getFilename());
            }
            match(EQUALS);
            
            switch ( LA(1) ) {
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
            case DEFAULT:
            {
                antlr.collections.AST tmp44_AST = null;
                tmp44_AST = (antlr.collections.AST)astFactory.create(LT(1));
                astFactory.addASTChild(ref currentAST, tmp44_AST);
                match(DEFAULT);
                break;
            }
            case ALL:
            {
                // ALL is a two-token value: the ALL node must be followed by a keyword. K = ALL X
                // gives the siblings K ALL X.
                antlr.collections.AST tmp45_AST = null;
                tmp45_AST = (antlr.collections.AST)astFactory.create(LT(1));
                astFactory.addASTChild(ref currentAST, tmp45_AST);
                match(ALL);
                keyword();
                if (0 == inputState.guessing)
                {
                    astFactory.addASTChild(ref currentAST, returnAST);
                }
                break;
            }
            default:
            {
                // A bare keyword is the fallback value, tried only after literal, DEFAULT and ALL.
                if ((tokenSet_2_.member(LA(1)))) {
                    keyword();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                }
                else {
                    throw new antlr.NoViableAltException(LT(1), getFilename());
                }
                break;
            }
             }
            createEndpointSOAPHelperHelper_AST = (antlr.collections.AST)currentAST.root;
            returnAST = createEndpointSOAPHelperHelper_AST;
        }
        
        /// <summary>
        /// Accepts the same token sequences and builds the same flat list as
        /// createEndpointSOAPHelperHelper, since its body matches that rule step for step. They are
        /// separate methods, so a change to one does not carry over to the other.
        /// </summary>
        public void createEndpointTSQLHelper() {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST createEndpointTSQLHelper_AST = null;
            
            
            if ((tokenSet_2_.member(LA(1)))) {
                keyword();
                if (0 == inputState.guessing)
                {
                    astFactory.addASTChild(ref currentAST, returnAST);
                }
            }
            else if ((LA(1) == SCHEMA)) {
                antlr.collections.AST tmp46_AST = null;
                tmp46_AST = (antlr.collections.AST)astFactory.create(LT(1));
                astFactory.addASTChild(ref currentAST, tmp46_AST);
                match(SCHEMA);
            }
            else {
                throw new antlr.NoViableAltException(LT(1), getFilename());
            }
            match(EQUALS);
            
            switch ( LA(1) ) {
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
            case DEFAULT:
            {
                antlr.collections.AST tmp49_AST = null;
                tmp49_AST = (antlr.collections.AST)astFactory.create(LT(1));
                astFactory.addASTChild(ref currentAST, tmp49_AST);
                match(DEFAULT);
                break;
            }
            case ALL:
            {
                antlr.collections.AST tmp50_AST = null;
                tmp50_AST = (antlr.collections.AST)astFactory.create(LT(1));
                astFactory.addASTChild(ref currentAST, tmp50_AST);
                // As in the SOAP entry rule, ALL here must be followed by a keyword, and both
                // become siblings.
                match(ALL);
                keyword();
                if (0 == inputState.guessing)
                {
                    astFactory.addASTChild(ref currentAST, returnAST);
                }
                break;
            }
            default:
            {
                if ((tokenSet_2_.member(LA(1)))) {
                    keyword();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                }
                else {
                    throw new antlr.NoViableAltException(LT(1), getFilename());
                }
                break;
            }
             }
            createEndpointTSQLHelper_AST = (antlr.collections.AST)currentAST.root;
            returnAST = createEndpointTSQLHelper_AST;
        }
        
        /// <summary>
        /// Parses one application role setting, keyword = string literal or identifier. The equals
        /// sign is dropped, and the result is rebuilt as a tree with the keyword as root and the
        /// value as its only child.
        /// </summary>
        public void createApplicationRoleHelper() {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST createApplicationRoleHelper_AST = null;
            antlr.collections.AST helper_AST = null;
            antlr.collections.AST literal_AST = null;
            antlr.collections.AST id_AST = null;
            
            keyword();
            if (0 == inputState.guessing)
            {
                helper_AST = (antlr.collections.AST)returnAST;
            }
            match(EQUALS);
            
            // A quoted value takes the literal branch. Only otherwise is the tokenSet_2_ test
            // tried for an identifier, so exactly one of literal_AST and id_AST is set.
            if (((LA(1) == ASCIIStringLiteral || LA(1) == UnicodeStringLiteral))) {
                stringLiteral();
                if (0 == inputState.guessing)
                {
                    literal_AST = (antlr.collections.AST)returnAST;
                }
            }
            else if ((tokenSet_2_.member(LA(1)))) {
                identifier();
                if (0 == inputState.guessing)
                {
                    id_AST = (antlr.collections.AST)returnAST;
                }
            }
            else {
                throw new antlr.NoViableAltException(LT(1), getFilename());
            }
            
            if ( inputState.guessing==0 )
            {
                createApplicationRoleHelper_AST = (antlr.collections.AST)currentAST.root;
                // make uses helper_AST as the root, so K = 'x' yields K with child 'x', and K =
                // name yields K with child name.
                createApplicationRoleHelper_AST =
                    (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(3)).add(helper_AST).add(literal_AST).add(id_AST));
                currentAST.root = createApplicationRoleHelper_AST;
                if ( (null != createApplicationRoleHelper_AST) && (null != createApplicationRoleHelper_AST.getFirstChild()) )
                    currentAST.child = createApplicationRoleHelper_AST.getFirstChild();
                else
                    currentAST.child = createApplicationRoleHelper_AST;
                currentAST.advanceChildToEnd();
            }
            returnAST = createApplicationRoleHelper_AST;
        }
        
        /// <summary>
        /// Parses either ADD EVENT name [ ( [SET options] [ACTION ...] [WHERE ...] ) ] or DROP
        /// EVENT name. The tokens are collected as a flat sibling list, then that list is wrapped
        /// under a new AddDropEventSession node. Only the ADD form may carry the parenthesised
        /// part, and inside it the three optional parts are read in that order.
        /// </summary>
        public void addDropEventSession() {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST addDropEventSession_AST = null;
            
            switch ( LA(1) ) {
            case ADD:
            {
                antlr.collections.AST tmp52_AST = null;
                tmp52_AST = (antlr.collections.AST)astFactory.create(LT(1));
                astFactory.addASTChild(ref currentAST, tmp52_AST);
                match(ADD);
                antlr.collections.AST tmp53_AST = null;
                tmp53_AST = (antlr.collections.AST)astFactory.create(LT(1));
                astFactory.addASTChild(ref currentAST, tmp53_AST);
                match(EVENT);
                eventSpecifier();
                if (0 == inputState.guessing)
                {
                    astFactory.addASTChild(ref currentAST, returnAST);
                }
                
                // The parenthesised block is entered only when LPAREN is followed by a token in
                // tokenSet_97_. Skipping it is allowed only when the two lookahead tokens pass the
                // tokenSet_63_ and tokenSet_101_ tests; anything else throws.
                if ((LA(1) == LPAREN) && (tokenSet_97_.member(LA(2)))) {
                    antlr.collections.AST tmp54_AST = null;
                    tmp54_AST = (antlr.collections.AST)astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp54_AST);
                    match(LPAREN);
                    
                    // Syntactic predicate: with guessing raised, it tries to match SET, records
                    // whether that worked, and rewinds to the marked position. No tokens are
                    // consumed whichever way it goes. Only when it matched is setEventOptionsList
                    // run for real.
                    bool synPredMatched = false;
                    if ((tokenSet_98_.member(LA(1))) && (tokenSet_99_.member(LA(2)))) {
                        int markPosition = mark();
                        synPredMatched = true;
                        // Raising guessing makes guarded blocks skip tree work during the trial.
                        // The decrement after rewind restores the previous level, which may still
                        // be nonzero when this rule runs inside an outer predicate.
                        inputState.guessing++;
                        try {
                            match(SET);
                        }
                        catch (antlr.RecognitionException)
                        {
                            synPredMatched = false;
                        }
                        rewind(markPosition);
                        inputState.guessing--;
                    }
                    if ( synPredMatched ) {
                        setEventOptionsList();
                        if (0 == inputState.guessing)
                        {
                            astFactory.addASTChild(ref currentAST, returnAST);
                        }
                    }
                    else if ((LA(1) == RPAREN || LA(1) == WHERE || LA(1) == ACTION) && (tokenSet_100_.member(LA(2)))) {
                    }
                    else {
                        throw new antlr.NoViableAltException(LT(1), getFilename());
                    }
                    
                    // With or without SET options, ACTION is looked for only before WHERE. An
                    // ACTION that follows the WHERE predicate is therefore not read by this switch
                    // and is left for match(RPAREN).
                    switch ( LA(1) ) {
                    case RPAREN:
                    case WHERE:
                    {
                        break;
                    }
                    case ACTION:
                    {
                        eventSessionAction();
                        if (0 == inputState.guessing)
                        {
                            astFactory.addASTChild(ref currentAST, returnAST);
                        }
                        break;
                    }
                    default:
                    {
                        throw new antlr.NoViableAltException(LT(1), getFilename());
                    }
                     }
                    
                    switch ( LA(1) ) {
                    case RPAREN:
                    {
                        break;
                    }
                    case WHERE:
                    {
                        // The WHERE predicate is the last optional part before the closing
                        // parenthesis.
                        eventPredicate();
                        if (0 == inputState.guessing)
                        {
                            astFactory.addASTChild(ref currentAST, returnAST);
                        }
                        break;
                    }
                    default:
                    {
                        throw new antlr.NoViableAltException(LT(1), getFilename());
                    }
                     }
                    antlr.collections.AST tmp57_AST = null;
                    tmp57_AST = (antlr.collections.AST)astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp57_AST);
                    // The closing parenthesis is kept as a node, like the opening one.
                    match(RPAREN);
                }
                else if ((tokenSet_63_.member(LA(1))) && (tokenSet_101_.member(LA(2)))) {
                }
                else {
                    throw new antlr.NoViableAltException(LT(1), getFilename());
                }
                
                // Rebuilding is skipped while guessing, leaving the flat list as the result.
                if ( inputState.guessing==0 )
                {
                    addDropEventSession_AST = (antlr.collections.AST)currentAST.root;
                    // make turns the whole flat list, starting at the ADD node, into the children
                    // of a new AddDropEventSession node whose text is "AddDropEventSession". ADD
                    // EVENT x becomes AddDropEventSession with children ADD, EVENT and the event
                    // specifier subtree.
                    addDropEventSession_AST =
                        (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(2)).add(astFactory.create(AddDropEventSession,"AddDropEventSession")).add(addDropEventSession_AST));
                    currentAST.root = addDropEventSession_AST;
                    if ( (null != addDropEventSession_AST) && (null != addDropEventSession_AST.getFirstChild()) )
                        currentAST.child = addDropEventSession_AST.getFirstChild();
                    else
                        currentAST.child = addDropEventSession_AST;
                    currentAST.advanceChildToEnd();
                }
                // The result is re-read from currentAST.root after the optional rebuild, so
                // outside guessing it is the wrapper node.
                addDropEventSession_AST = (antlr.collections.AST)currentAST.root;
                break;
            }
            case DROP:
            {
                // The DROP form takes no parenthesised block. DROP EVENT name is wrapped under
                // AddDropEventSession the same way as the ADD form.
                antlr.collections.AST tmp58_AST = null;
                tmp58_AST = (antlr.collections.AST)astFactory.create(LT(1));
                astFactory.addASTChild(ref currentAST, tmp58_AST);
                match(DROP);
                antlr.collections.AST tmp59_AST = null;
                tmp59_AST = (antlr.collections.AST)astFactory.create(LT(1));
                astFactory.addASTChild(ref currentAST, tmp59_AST);
                match(EVENT);
                eventSpecifier();
                if (0 == inputState.guessing)
                {
                    astFactory.addASTChild(ref currentAST, returnAST);
                }
                if ( inputState.guessing==0 )
                {
                    addDropEventSession_AST = (antlr.collections.AST)currentAST.root;
                    addDropEventSession_AST =
                        (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(2)).add(astFactory.create(AddDropEventSession,"AddDropEventSession")).add(addDropEventSession_AST));
                    currentAST.root = addDropEventSession_AST;
                    if ( (null != addDropEventSession_AST) && (null != addDropEventSession_AST.getFirstChild()) )
                        currentAST.child = addDropEventSession_AST.getFirstChild();
                    else
                        currentAST.child = addDropEventSession_AST;
                    currentAST.advanceChildToEnd();
                }
                addDropEventSession_AST = (antlr.collections.AST)currentAST.root;
                break;
            }
            default:
            {
                throw new antlr.NoViableAltException(LT(1), getFilename());
            }
             }
            returnAST = addDropEventSession_AST;
        }
        
        /// <summary>
        /// Parses ADD TARGET name [ ( options ) ] or DROP TARGET name. The flat token list is
        /// wrapped under a new AddDropEventTarget node, in the same way addDropEventSession wraps
        /// events.
        /// </summary>
        public void addDropEventTarget() {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST addDropEventTarget_AST = null;
            antlr.IToken  drop = null;
            antlr.collections.AST drop_AST = null;
            antlr.IToken  rp = null;
            antlr.collections.AST rp_AST = null;
            
            switch ( LA(1) ) {
            case ADD:
            {
                antlr.collections.AST tmp61_AST = null;
                tmp61_AST = (antlr.collections.AST)astFactory.create(LT(1));
                astFactory.addASTChild(ref currentAST, tmp61_AST);
                match(ADD);
                antlr.collections.AST tmp62_AST = null;
                tmp62_AST = (antlr.collections.AST)astFactory.create(LT(1));
                astFactory.addASTChild(ref currentAST, tmp62_AST);
                match(TARGET);
                eventSpecifier();
                if (0 == inputState.guessing)
                {
                    astFactory.addASTChild(ref currentAST, returnAST);
                }
                
                // Unlike the event rule, the parenthesised part holds only a setEventOptionsList,
                // with no ACTION or WHERE parts and no syntactic predicate. It is entered when
                // LA(2) passes the tokenSet_98_ test.
                if ((LA(1) == LPAREN) && (tokenSet_98_.member(LA(2)))) {
                    antlr.collections.AST tmp63_AST = null;
                    tmp63_AST = (antlr.collections.AST)astFactory.create(LT(1));
                    astFactory.addASTChild(ref currentAST, tmp63_AST);
                    match(LPAREN);
                    setEventOptionsList();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                    // The closing parenthesis is captured as rp and kept as a sibling node after
                    // the options list.
                    rp = (antlr.IToken)LT(1);
                    rp_AST = (antlr.collections.AST)astFactory.create(rp);
                    astFactory.addASTChild(ref currentAST, rp_AST);
                    match(RPAREN);
                }
                else if ((tokenSet_63_.member(LA(1))) && (tokenSet_101_.member(LA(2)))) {
                }
                else {
                    throw new antlr.NoViableAltException(LT(1), getFilename());
                }
                
                if ( inputState.guessing==0 )
                {
                    addDropEventTarget_AST = (antlr.collections.AST)currentAST.root;
                    // Same wrapping as for events: the ADD, TARGET, specifier and optional
                    // parenthesised siblings all become children of the AddDropEventTarget node.
                    addDropEventTarget_AST =
                        (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(2)).add(astFactory.create(AddDropEventTarget,"AddDropEventTarget")).add(addDropEventTarget_AST));
                    currentAST.root = addDropEventTarget_AST;
                    if ( (null != addDropEventTarget_AST) && (null != addDropEventTarget_AST.getFirstChild()) )
                        currentAST.child = addDropEventTarget_AST.getFirstChild();
                    else
                        currentAST.child = addDropEventTarget_AST;
                    currentAST.advanceChildToEnd();
                }
                addDropEventTarget_AST = (antlr.collections.AST)currentAST.root;
                break;
            }
            case DROP:
            {
                // The DROP token is captured into drop and drop_AST and added to the list like any
                // other node.
                drop = (antlr.IToken)LT(1);
                drop_AST = (antlr.collections.AST)astFactory.create(drop);
                astFactory.addASTChild(ref currentAST, drop_AST);
                match(DROP);
                antlr.collections.AST tmp65_AST = null;
                tmp65_AST = (antlr.collections.AST)astFactory.create(LT(1));
                astFactory.addASTChild(ref currentAST, tmp65_AST);
                match(TARGET);
                eventSpecifier();
                if (0 == inputState.guessing)
                {
                    astFactory.addASTChild(ref currentAST, returnAST);
                }
                if ( inputState.guessing==0 )
                {
                    addDropEventTarget_AST = (antlr.collections.AST)currentAST.root;
                    addDropEventTarget_AST =
                        (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(2)).add(astFactory.create(AddDropEventTarget,"AddDropEventTarget")).add(addDropEventTarget_AST));
                    currentAST.root = addDropEventTarget_AST;
                    if ( (null != addDropEventTarget_AST) && (null != addDropEventTarget_AST.getFirstChild()) )
                        currentAST.child = addDropEventTarget_AST.getFirstChild();
                    else
                        currentAST.child = addDropEventTarget_AST;
                    currentAST.advanceChildToEnd();
                }
                addDropEventTarget_AST = (antlr.collections.AST)currentAST.root;
                break;
            }
            default:
            {
                throw new antlr.NoViableAltException(LT(1), getFilename());
            }
             }
            returnAST = addDropEventTarget_AST;
        }
        
        /// <summary>
        /// Parses WITH ( list ), where all four parts are required. The siblings WITH, (, the list
        /// subtree and ) are wrapped under a new EventSessionOptions node.
        /// </summary>
        public void eventSessionOptions() {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST eventSessionOptions_AST = null;
            antlr.collections.AST tmp67_AST = null;
            antlr.collections.AST tmp68_AST = null;
            antlr.collections.AST tmp70_AST = null;
            
            tmp67_AST = (antlr.collections.AST)astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp67_AST);
            match(WITH);
            tmp68_AST = (antlr.collections.AST)astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp68_AST);
            match(LPAREN);
            eventSessionOptionsList();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            tmp70_AST = (antlr.collections.AST)astFactory.create(LT(1));
            astFactory.addASTChild(ref currentAST, tmp70_AST);
            match(RPAREN);
            // Outside guessing the flat list is wrapped. During guessing the flat list stays as
            // the result.
            if ( inputState.guessing==0 )
            {
                eventSessionOptions_AST = (antlr.collections.AST)currentAST.root;
                eventSessionOptions_AST =
                    (antlr.collections.AST)astFactory.make( (new antlr.ASTArray(2)).add(astFactory.create(EventSessionOptions,"EventSessionOptions")).add(eventSessionOptions_AST));
                currentAST.root = eventSessionOptions_AST;
                if ( (null != eventSessionOptions_AST) && (null != eventSessionOptions_AST.getFirstChild()) )
                    currentAST.child = eventSessionOptions_AST.getFirstChild();
                else
                    currentAST.child = eventSessionOptions_AST;
                currentAST.advanceChildToEnd();
            }
            eventSessionOptions_AST = (antlr.collections.AST)currentAST.root;
            returnAST = eventSessionOptions_AST;
        }
        
        /// <summary>
        /// Parses one or more createKeyHelper entries separated by commas into a flat sibling list.
        /// Unlike the endpoint lists above, the commas are consumed without nodes, so the result
        /// holds only the entries: A, B, C gives three siblings.
        /// </summary>
        public void createKeyOptions() {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST createKeyOptions_AST = null;
            
            createKeyHelper();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            
            // The loop stops at the first non-comma token and leaves it for the caller. Every
            // comma must be followed by another entry.
            for (;;) {
                if ((LA(1)==COMMA)) {
                    match(COMMA);
                    createKeyHelper();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                }
                else {
                    break;
                }
                
            }
            createKeyOptions_AST = (antlr.collections.AST)currentAST.root;
            returnAST = createKeyOptions_AST;
        }
        
        /// <summary>
        /// Same comma-list shape as createKeyOptions, but each entry is read by
        /// createSymmetricKeyHelper. The commas are again dropped from the tree.
        /// </summary>
        public void symmetricKeyMechanisms() {
            returnAST = null;
            antlr.ASTPair currentAST = new antlr.ASTPair();
            antlr.collections.AST symmetricKeyMechanisms_AST = null;
            
            createSymmetricKeyHelper();
            if (0 == inputState.guessing)
            {
                astFactory.addASTChild(ref currentAST, returnAST);
            }
            
            for (;;) {
                if ((LA(1)==COMMA)) {
                    match(COMMA);
                    createSymmetricKeyHelper();
                    if (0 == inputState.guessing)
                    {
                        astFactory.addASTChild(ref currentAST, returnAST);
                    }
                }
                else {
                    break;
                }
                
            }
            // The result is the first entry; the remaining entries follow it as siblings in input
            // order.
            symmetricKeyMechanisms_AST = (antlr.collections.AST)currentAST.root;
            returnAST = symmetricKeyMechanisms_AST;
        }
    }
}
