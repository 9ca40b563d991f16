/*
 * Recursive-descent rules for window definitions, FOR and query option lists, OPTIMIZE FOR values,
 * and the target and source parts of an INSERT. The methods share one protocol. Each clears
 * returnAST, consumes tokens with LA, LT and match, and reads each nested rule's tree from
 * returnAST right after the call. It builds its own tree with astFactory.make only when
 * inputState.guessing is zero, then leaves that tree in returnAST for the caller. Alternatives are
 * chosen by one or two tokens of lookahead, mostly through tokenSet bitsets, and an unexpected
 * token throws NoViableAltException. forPartHelper and outputClause catch recognition errors, call
 * SelectPartRecovery and can return an Error node.
 */
namespace ZalriLio.DalbeBex.ASTParser {
  using antlr;
  using antlr.collections;
  using ZalriLio.DalbeBex.ASTParser.Errors;

  internal partial class StructureParser : LLkParser, IStructureParser
  {
    /// <summary>
    /// Parses name AS ( [base name] [PARTITION ...] [ORDER ...] [ROWS|RANGE ...] ), with the three
    /// clauses in that order. The built SingleWindowDefinition node keeps the name, partition and
    /// order subtrees. The optional base identifier and the ROWS/RANGE frame are checked for syntax
    /// but not attached. The node's source span runs from the name's TreeStart to the closing
    /// parenthesis's TreeEnd.
    /// </summary>
    public void singleWindowDefinition() //throws RecognitionException, TokenStreamException
    {
      returnAST = null;
      ASTPair currentAST = new ASTPair(); 
      AST singleWindowDefinition_AST = null;
      AST t_AST = null;
      AST pc_AST = null;
      IToken  as__ = null;
      AST as__AST = null;
      AST ob_AST = null;
      IToken  rp = null;
      AST rp_AST = null;
      
      // The window name's tree is kept because its TreeStart later becomes the start of the whole
      // node.
      identifier();
      if (0==inputState.guessing) {
        t_AST = (AST)returnAST;
      }
      // The AS node is created and dropped; only match matters here, and it throws if the token is
      // not AS.
      astFactory.create(LT(1));
      match(AS);
      as__ = LT(1);
      as__AST = astFactory.create(as__);
      match(LPAREN);
      {
      // An identifier right after the parenthesis is read as a base window name only when the
      // first token can start an identifier and the second fits tokenSet_258_. The empty
      // alternative needs the first two tokens to fit tokenSet_258_ and tokenSet_259_. The
      // identifier's tree is discarded.
      if ((tokenSet_2_.member(LA(1))) && (tokenSet_258_.member(LA(2)))) {
        identifier();
        if (0==inputState.guessing) {
          _ = returnAST;
        }
      }
      else if ((tokenSet_258_.member(LA(1))) && (tokenSet_259_.member(LA(2)))) {
      }
      else {
        throw new NoViableAltException(LT(1), getFilename());
      }
      }
      // Without PARTITION, the next token must be ORDER, ROWS, RANGE or the closing parenthesis.
      // So a clause out of order, such as PARTITION after ORDER, throws at a later switch.
      switch ( LA(1) )
      {
      case PARTITION:
      {
        partitionClause();
        if (0==inputState.guessing) {
          pc_AST = (AST)returnAST;
        }
        break;
      }
      case RPAREN:
      case ORDER:
      case ROWS:
      case RANGE:
      {
        break;
      }
      default:
      {
        throw new NoViableAltException(LT(1), getFilename());
      }
      }
      // ORDER is optional in the same way; when it is absent, only ROWS, RANGE or the closing
      // parenthesis may come next.
      switch ( LA(1) )
      {
      case ORDER:
      {
        orderClause();
        if (0==inputState.guessing) {
          ob_AST = (AST)returnAST;
        }
        break;
      }
      case RPAREN:
      case ROWS:
      case RANGE:
      {
        break;
      }
      default:
      {
        throw new NoViableAltException(LT(1), getFilename());
      }
      }
      // The frame clause is consumed and checked, but its tree is discarded, so it never appears
      // under SingleWindowDefinition.
      switch ( LA(1) )
      {
      case ROWS:
      case RANGE:
      {
        rowOrRangeClause();
        if (0==inputState.guessing) {
          _ = returnAST;
        }
        break;
      }
      case RPAREN:
      {
        break;
      }
      default:
      {
        throw new NoViableAltException(LT(1), getFilename());
      }
      }
      // The closing parenthesis node is kept only to supply TreeEnd for the built node.
      rp = LT(1);
      rp_AST = astFactory.create(rp);
      match(RPAREN);
      // In a guessing pass no tree is built; the rule only has to succeed or throw.
      if (0==inputState.guessing) {
        singleWindowDefinition_AST = (AST)currentAST.root;
        
        // In objects-only mode the method returns here, before building the SingleWindowDefinition
        // node and before the final assignment to returnAST.
        if (m_ObjectsOnly)
        {
          return;
        }
        
        // make skips null entries, so with no PARTITION clause the node has only the name and the
        // order clause as children. The cast of t_AST to Element assumes the name rule returned a
        // node.
        singleWindowDefinition_AST = (AST)astFactory.make( (new ASTArray(4)).add(astFactory.create(SingleWindowDefinition, "SingleWindowDefinition")).add(t_AST).add(pc_AST).add(ob_AST));
        ((ZalriLio.DalbeBex.ASTParser.Syntax.Element)singleWindowDefinition_AST).TreeStart = ((ZalriLio.DalbeBex.ASTParser.Syntax.Element)t_AST).TreeStart;
        ((ZalriLio.DalbeBex.ASTParser.Syntax.Element)singleWindowDefinition_AST).TreeEnd = ((ZalriLio.DalbeBex.ASTParser.Syntax.Element)rp_AST).TreeEnd;
        // The pair is reset to the new root, and advanceChildToEnd moves child to the last child,
        // so any later addASTChild on this pair appends after the existing children.
        currentAST.root = singleWindowDefinition_AST;
        if ( (null != singleWindowDefinition_AST) && (null != ((AST)singleWindowDefinition_AST.getFirstChild())) )
          currentAST.child = singleWindowDefinition_AST.getFirstChild();
        else
          currentAST.child = singleWindowDefinition_AST;
        currentAST.advanceChildToEnd();
      }
      returnAST = singleWindowDefinition_AST;
    }
    /// <summary>
    /// Parses zero or more ", part" items. Each part's tree is appended as a sibling, so the result
    /// is a flat list, or null when the next token is not a comma.
    /// </summary>
    public void forOptList() //throws RecognitionException, TokenStreamException
    {
      returnAST = null;
      ASTPair currentAST = new ASTPair(); 
      AST forOptList_AST = null;
      
      {    // ( ... )*
        // The loop stops at the first non-comma token without consuming it; the caller decides
        // whether that token is valid.
        for (;;) {
          if ((LA(1)==COMMA)) {
            match(COMMA);
            forPartHelper();
            if (0==inputState.guessing) {
              _ = returnAST;
              // addASTChild ignores a null part result, so such a part leaves no gap in the list.
              astFactory.addASTChild(ref currentAST, returnAST);
            }
          }
          else {
            break;
          }
        }
      }  // ( ... )*
      forOptList_AST = (AST)currentAST.root;
      returnAST = forOptList_AST;
    }
    /// <summary>
    /// Parses one FOR option: a keyword, optionally followed by a parenthesized string literal or
    /// by a second keyword. The outer make has a null root, so the result is the first keyword with
    /// the parameter node and the second keyword as its children. For example, KW('x') becomes KW
    /// with child ForOptionParameter, which in turn holds 'x'.
    /// </summary>
    public void forPartHelper() //throws RecognitionException, TokenStreamException
    {
      returnAST = null;
      ASTPair currentAST = new ASTPair(); 
      AST forPartHelper_AST = null;
      AST k_AST = null;
      IToken  lp1 = null;
      AST lp1_AST = null;
      AST s_AST = null;
      AST k1_AST = null;
      IToken  rp1 = null;
      AST rp1_AST = null;
      
      try {      // for error handling
        keyword();
        if (0==inputState.guessing) {
          k_AST = (AST)returnAST;
        }
        {
        // The parenthesized form needs an opening parenthesis followed directly by an ASCII or
        // Unicode string literal. Any other pair of tokens is tested against the keyword and empty
        // alternatives instead.
        if ((LA(1)==LPAREN) && ((LA(2)==ASCIIStringLiteral) || (LA(2)==UnicodeStringLiteral))) {
          lp1 = LT(1);
          lp1_AST = astFactory.create(lp1);
          match(LPAREN);
          stringLiteral();
          if (0==inputState.guessing) {
            s_AST = (AST)returnAST;
          }
          rp1 = LT(1);
          rp1_AST = astFactory.create(rp1);
          match(RPAREN);
        }
        else if ((tokenSet_2_.member(LA(1))) && (tokenSet_177_.member(LA(2)))) {
          keyword();
          if (0==inputState.guessing) {
            k1_AST = (AST)returnAST;
          }
        }
        else if ((tokenSet_177_.member(LA(1))) && (tokenSet_178_.member(LA(2)))) {
        }
        else {
          throw new NoViableAltException(LT(1), getFilename());
        }
        }
        if (0==inputState.guessing) {
          forPartHelper_AST = (AST)currentAST.root;
          // Only the string form is wrapped, in a ForOptionParameter node spanning the
          // parentheses; k1_AST stays null in that branch and make skips it.
          if (null != s_AST)
          {
            s_AST = (AST)astFactory.make( (new ASTArray(2)).add(astFactory.create(ForOptionParameter, "ForOptionParameter")).add(s_AST));
            ((ZalriLio.DalbeBex.ASTParser.Syntax.Element)s_AST).TreeStart = ((ZalriLio.DalbeBex.ASTParser.Syntax.Element)lp1_AST).TreeStart;
            ((ZalriLio.DalbeBex.ASTParser.Syntax.Element)s_AST).TreeEnd = ((ZalriLio.DalbeBex.ASTParser.Syntax.Element)rp1_AST).TreeEnd;
          }
          forPartHelper_AST = (AST)astFactory.make( (new ASTArray(2)).add(null).add(astFactory.make( (new ASTArray(3)).add(k_AST).add(s_AST).add(k1_AST))));
          currentAST.root = forPartHelper_AST;
          if ( (null != forPartHelper_AST) && (null != ((AST)forPartHelper_AST.getFirstChild())) )
            currentAST.child = forPartHelper_AST.getFirstChild();
          else
            currentAST.child = forPartHelper_AST;
          currentAST.advanceChildToEnd();
        }
      }
      catch (PartialASTException ex) {
        // A PartialASTException carries a tree built before the failure. Outside guessing, the
        // method recovers and returns an Error node whose children are that partial tree and the
        // current returnAST. During guessing the exception is rethrown so the enclosing predicate
        // fails.
        if (0==inputState.guessing) {
          SelectPartRecovery(ex, currentAST);
          returnAST = (AST)astFactory.make( (new ASTArray(3)).add(astFactory.create(Error)).add(ex.PartialAST).add(returnAST));
          return;
        }
        else {
          throw;
        }
      }
      catch (RecognitionException ex) {
        // Other recognition errors are recovered from without an Error node, and the final
        // assignment to returnAST is skipped.
        if (0==inputState.guessing) {
          SelectPartRecovery(ex, currentAST);
          return;
        }
        else {
          throw;
        }
      }
      returnAST = forPartHelper_AST;
    }
    /// <summary>
    /// Parses one or more comma-separated sub-options into a flat sibling list; a sub-option that
    /// leaves a null result adds nothing to it.
    /// </summary>
    public void subOptionList() //throws RecognitionException, TokenStreamException
    {
      returnAST = null;
      ASTPair currentAST = new ASTPair(); 
      AST subOptionList_AST = null;
      
      subOption();
      if (0==inputState.guessing) {
        astFactory.addASTChild(ref currentAST, returnAST);
      }
      {    // ( ... )*
        for (;;) {
          if ((LA(1)==COMMA)) {
            match(COMMA);
            subOption();
            if (0==inputState.guessing) {
              astFactory.addASTChild(ref currentAST, returnAST);
            }
          }
          else {
            break;
          }
        }
      }  // ( ... )*
      subOptionList_AST = (AST)currentAST.root;
      returnAST = subOptionList_AST;
    }
    /// <summary>
    /// Parses one query option. TABLE keyword ( object hints ) builds a TableHint node from the
    /// TABLE token and keyword, with the object name as its child and the hints under the object.
    /// ORDER GROUP yields ORDER as root with GROUP as its child. Other forms start with a keyword
    /// or MERGE, or with USE HINT, USE PLAN, MAX_GRANT_PERCENT = or MIN_GRANT_PERCENT =.
    /// </summary>
    public void subOption() //throws RecognitionException, TokenStreamException
    {
      returnAST = null;
      ASTPair currentAST = new ASTPair(); 
      AST subOption_AST = null;
      IToken  to = null;
      AST to_AST = null;
      AST k_AST = null;
      IToken  lp1 = null;
      AST lp1_AST = null;
      AST o_AST = null;
      IToken  rp1 = null;
      AST rp1_AST = null;
      IToken  g0 = null;
      AST g0_AST = null;
      IToken  g1 = null;
      AST g1_AST = null;
      AST no2_AST = null;
      IToken  plus2 = null;
      AST plus2_AST = null;
      IToken  plus3 = null;
      AST plus3_AST = null;
      IToken  etoj = null;
      AST etoj_AST = null;
      IToken  merge1 = null;
      AST merge1_AST = null;
      IToken  union2 = null;
      AST union2_AST = null;
      IToken  views1 = null;
      AST views1_AST = null;
      IToken  join1 = null;
      AST join1_AST = null;
      IToken  order = null;
      AST order_AST = null;
      IToken  i1 = null;
      AST i1_AST = null;
      AST o_AST_1 = null;
      IToken  use2 = null;
      AST use2_AST = null;
      IToken  hint1 = null;
      AST hint1_AST = null;
      IToken  use3 = null;
      AST use3_AST = null;
      IToken  plan1 = null;
      AST plan1_AST = null;
      AST s_AST_1 = null;
      
      // The first token selects TABLE or ORDER directly; every other start is resolved in the
      // default branch by two-token checks.
      switch ( LA(1) )
      {
      case TABLE:
      {
        to = LT(1);
        to_AST = astFactory.create(to);
        match(TABLE);
        keyword();
        if (0==inputState.guessing) {
          k_AST = (AST)returnAST;
        }
        lp1 = LT(1);
        lp1_AST = astFactory.create(lp1);
        match(LPAREN);
        objectName();
        if (0==inputState.guessing) {
          o_AST = (AST)returnAST;
        }
        tableHints();
        if (0==inputState.guessing) {
          s_AST_1 = (AST)returnAST;
        }
        rp1 = LT(1);
        rp1_AST = astFactory.create(rp1);
        match(RPAREN);
        if (0==inputState.guessing) {
          subOption_AST = (AST)currentAST.root;
          subOption_AST = (AST)astFactory.make( (new ASTArray(2)).add(NodeByCombiningTokens(TableHint, to_AST, k_AST)).add(astFactory.make( (new ASTArray(2)).add(o_AST).add(s_AST_1))));
          currentAST.root = subOption_AST;
          if ( (null != subOption_AST) && (null != ((AST)subOption_AST.getFirstChild())) )
            currentAST.child = subOption_AST.getFirstChild();
          else
            currentAST.child = subOption_AST;
          currentAST.advanceChildToEnd();
        }
        break;
      }
      case ORDER:
      {
        g0 = LT(1);
        g0_AST = astFactory.create(g0);
        // makeASTRoot makes ORDER the root of currentAST, so the GROUP node added next becomes its
        // child; these calls run without a guessing check.
        astFactory.makeASTRoot(ref currentAST, g0_AST);
        match(ORDER);
        g1 = LT(1);
        g1_AST = astFactory.create(g1);
        astFactory.addASTChild(ref currentAST, g1_AST);
        match(GROUP);
        subOption_AST = (AST)currentAST.root;
        break;
      }
      default:
      {
        // The keyword-or-MERGE form needs the first token in tokenSet_14_ and the second in
        // tokenSet_260_. Inside it, a token that can start a keyword is tried before MERGE.
        if ((tokenSet_14_.member(LA(1))) && (tokenSet_260_.member(LA(2)))) {
          {
          if ((tokenSet_2_.member(LA(1)))) {
            keyword();
            if (0==inputState.guessing) {
              no2_AST = (AST)returnAST;
            }
          }
          else if ((LA(1)==MERGE)) {
            plus2 = LT(1);
            plus2_AST = astFactory.create(plus2);
            match(MERGE);
          }
          else {
            throw new NoViableAltException(LT(1), getFilename());
          }
          }
          {
          // The second word is one of UNION, VIEWS, JOIN, ORDER, an integer, PLAN, GROUP, or FOR
          // with an optimize target. A comma or closing parenthesis means the option is a single
          // word. Each token lands in a local whose name differs from the token: UNION in
          // plus3_AST, VIEWS in etoj_AST, JOIN in merge1_AST, ORDER in union2_AST, Integer in
          // views1_AST, PLAN in join1_AST and GROUP in order_AST.
          switch ( LA(1) )
          {
          case UNION:
          {
            plus3 = LT(1);
            plus3_AST = astFactory.create(plus3);
            match(UNION);
            break;
          }
          case VIEWS:
          {
            etoj = LT(1);
            etoj_AST = astFactory.create(etoj);
            match(VIEWS);
            break;
          }
          case JOIN:
          {
            merge1 = LT(1);
            merge1_AST = astFactory.create(merge1);
            match(JOIN);
            break;
          }
          case ORDER:
          {
            union2 = LT(1);
            union2_AST = astFactory.create(union2);
            match(ORDER);
            break;
          }
          case Integer:
          {
            views1 = LT(1);
            views1_AST = astFactory.create(views1);
            match(Integer);
            break;
          }
          case PLAN:
          {
            join1 = LT(1);
            join1_AST = astFactory.create(join1);
            match(PLAN);
            break;
          }
          case GROUP:
          {
            order = LT(1);
            order_AST = astFactory.create(order);
            match(GROUP);
            break;
          }
          case FOR:
          {
            i1 = LT(1);
            i1_AST = astFactory.create(i1);
            match(FOR);
            optimizeFor();
            if (0==inputState.guessing) {
              o_AST_1 = (AST)returnAST;
            }
            break;
          }
          case COMMA:
          case RPAREN:
          {
            break;
          }
          default:
          {
            throw new NoViableAltException(LT(1), getFilename());
          }
          }
          }
          if (0==inputState.guessing) {
            subOption_AST = (AST)currentAST.root;
            AST ot = null;
            // The first word is the keyword when one was parsed, otherwise the MERGE token; it
            // becomes the option's root.
            if((AST)null == (AST)no2_AST)
            {
              ot=(AST)plus2_AST;
            }
            else
            {
              ot=(AST)no2_AST;
            }
            // Without FOR, at most one of the seven second-word nodes is non-null, because only
            // one switch case runs. The result is the first word with that one child, or the bare
            // first word. For example, KW JOIN gives KW with child JOIN.
            if((AST)null==(AST)i1_AST)
            {
              subOption_AST = (AST)astFactory.make( (new ASTArray(8)).add(ot)
              .add(plus3_AST)
              .add(merge1_AST)
              .add(union2_AST)
              .add(views1_AST)
              .add(join1_AST)
              .add(order_AST)
              .add(etoj_AST));
            }
            else
            {
              // With FOR, the first word and the FOR token are merged into one OptimizeFor node
              // whose child is the optimizeFor tree.
              subOption_AST = (AST)astFactory.make( (new ASTArray(2)).add(NodeByCombiningTokens(OptimizeFor, ot, i1_AST)).add(o_AST_1));
            }
            currentAST.root = subOption_AST;
            if ( (null != subOption_AST) && (null != ((AST)subOption_AST.getFirstChild())) )
              currentAST.child = subOption_AST.getFirstChild();
            else
              currentAST.child = subOption_AST;
            currentAST.advanceChildToEnd();
          }
        }
        else if ((LA(1)==USE) && (LA(2)==HINT)) {
          // USE starts two forms; the second token, HINT or PLAN, picks the branch.
          use2 = LT(1);
          use2_AST = astFactory.create(use2);
          match(USE);
          hint1 = LT(1);
          hint1_AST = astFactory.create(hint1);
          match(HINT);
          lp1 = LT(1);
          lp1_AST = astFactory.create(lp1);
          match(LPAREN);
          stringLiteral();
          {    // ( ... )*
            for (;;) {
              if ((LA(1)==COMMA)) {
                match(COMMA);
                stringLiteral();
              }
              else {
                break;
              }
            }
          }  // ( ... )*
          rp1 = LT(1);
          rp1_AST = astFactory.create(rp1);
          match(RPAREN);
        }
        else if ((LA(1)==MAX_GRANT_PERCENT) && (LA(2)==EQUALS)) {
          astFactory.create(LT(1));
          match(MAX_GRANT_PERCENT);
          
          astFactory.create(LT(1));
          match(EQUALS);
          
          expression();
        }
        else if ((LA(1)==MIN_GRANT_PERCENT) && (LA(2)==EQUALS)) {
          astFactory.create(LT(1));
          match(MIN_GRANT_PERCENT);
          
          astFactory.create(LT(1));
          match(EQUALS);
          
          expression();
        }
        else if ((LA(1)==USE) && (LA(2)==PLAN)) {
          use3 = LT(1);
          use3_AST = astFactory.create(use3);
          match(USE);
          plan1 = LT(1);
          plan1_AST = astFactory.create(plan1);
          match(PLAN);
          stringLiteral();
          if (0==inputState.guessing) {
            s_AST_1 = (AST)returnAST;
          }
          if (0==inputState.guessing) {
            subOption_AST = (AST)currentAST.root;
            // USE PLAN 'text' builds a UsePlan node spanning USE and PLAN, with the string literal
            // as its child.
            subOption_AST = (AST)astFactory.make( (new ASTArray(2)).add(NodeByCombiningTokens(UsePlan, use3_AST, plan1_AST)).add(s_AST_1));
            currentAST.root = subOption_AST;
            if ( (null != subOption_AST) && (null != ((AST)subOption_AST.getFirstChild())) )
              currentAST.child = subOption_AST.getFirstChild();
            else
              currentAST.child = subOption_AST;
            currentAST.advanceChildToEnd();
          }
        }
        else {
          throw new NoViableAltException(LT(1), getFilename());
        }
        break;
      }
      }
      returnAST = subOption_AST;
    }
    /// <summary>
    /// Parses the target of OPTIMIZE FOR. It is either a parenthesized value list, built as an
    /// OptimizeForWhat node spanning the parentheses with the values as children, or the single
    /// UNKNOWN token.
    /// </summary>
    public void optimizeFor() //throws RecognitionException, TokenStreamException
    {
      returnAST = null;
      ASTPair currentAST = new ASTPair(); 
      AST optimizeFor_AST = null;
      IToken  lp1 = null;
      AST lp1_AST = null;
      AST o_AST = null;
      IToken  rp1 = null;
      AST rp1_AST = null;
      AST un_AST = null;
      
      switch ( LA(1) )
      {
      case LPAREN:
      {
        lp1 = LT(1);
        lp1_AST = astFactory.create(lp1);
        match(LPAREN);
        optimizeForList();
        if (0==inputState.guessing) {
          o_AST = (AST)returnAST;
        }
        rp1 = LT(1);
        rp1_AST = astFactory.create(rp1);
        match(RPAREN);
        if (0==inputState.guessing) {
          optimizeFor_AST = (AST)currentAST.root;
          optimizeFor_AST = (AST)astFactory.make( (new ASTArray(2)).add(NodeByCombiningTokens(OptimizeForWhat, lp1_AST, rp1_AST)).add(o_AST));
          currentAST.root = optimizeFor_AST;
          if ( (null != optimizeFor_AST) && (null != ((AST)optimizeFor_AST.getFirstChild())) )
            currentAST.child = optimizeFor_AST.getFirstChild();
          else
            currentAST.child = optimizeFor_AST;
          currentAST.advanceChildToEnd();
        }
        break;
      }
      case UNKNOWN:
      {
        un_AST = (AST)astFactory.create(LT(1));
        // The UNKNOWN node is added straight to the empty pair, so it becomes the root and the
        // result without a separate make.
        astFactory.addASTChild(ref currentAST, un_AST);
        match(UNKNOWN);
        optimizeFor_AST = (AST)currentAST.root;
        break;
      }
      default:
      {
        throw new NoViableAltException(LT(1), getFilename());
      }
      }
      returnAST = optimizeFor_AST;
    }
    /// <summary>
    /// Parses one or more comma-separated values, collected as a flat sibling list with no wrapping
    /// node.
    /// </summary>
    public void optimizeForList() //throws RecognitionException, TokenStreamException
    {
      returnAST = null;
      ASTPair currentAST = new ASTPair(); 
      AST optimizeForList_AST = null;
      
      optimizeForValue();
      if (0==inputState.guessing) {
        astFactory.addASTChild(ref currentAST, returnAST);
      }
      {    // ( ... )*
        for (;;) {
          if ((LA(1)==COMMA)) {
            match(COMMA);
            optimizeForValue();
            if (0==inputState.guessing) {
              astFactory.addASTChild(ref currentAST, returnAST);
            }
          }
          else {
            break;
          }
        }
      }  // ( ... )*
      optimizeForList_AST = (AST)currentAST.root;
      returnAST = optimizeForList_AST;
    }
    /// <summary>
    /// Parses one OPTIMIZE FOR entry: a variable followed either by = [unary] literal or by
    /// UNKNOWN. The variable becomes the root. For example, var = 10 gives var with child 10, and
    /// var UNKNOWN gives var with child UNKNOWN.
    /// </summary>
    public void optimizeForValue() //throws RecognitionException, TokenStreamException
    {
      returnAST = null;
      ASTPair currentAST = new ASTPair(); 
      AST optimizeForValue_AST = null;
      IToken  v = null;
      AST v_AST = null;
      AST u_AST = null;
      IToken  un = null;
      AST un_AST = null;
      IToken  i = null;
      AST i_AST = null;
      AST r_AST = null;
      IToken  v1 = null;
      AST v1_AST = null;
      AST s_AST = null;
      IToken  null__1 = null;
      AST null__1_AST = null;
      IToken  hex = null;
      AST hex_AST = null;
      
      v = LT(1);
      v_AST = astFactory.create(v);
      match(Variable);
      {
      switch ( LA(1) )
      {
      case EQUALS:
      {
        match(EQUALS);
        {
        // A leading MINUS, PLUS or NOT goes through unary; the switch after it still requires one
        // of the literal tokens to come next.
        switch ( LA(1) )
        {
        case MINUS:
        case PLUS:
        case NOT:
        {
          unary();
          if (0==inputState.guessing) {
            u_AST = (AST)returnAST;
          }
          break;
        }
        case Integer:
        case NULL:
        case Variable:
        case Real:
        case HexLiteral:
        case ASCIIStringLiteral:
        case UnicodeStringLiteral:
        {
          break;
        }
        default:
        {
          throw new NoViableAltException(LT(1), getFilename());
        }
        }
        }
        {
        // Exactly one literal kind is consumed here: integer, real, variable, string, NULL or hex;
        // any other token throws.
        switch ( LA(1) )
        {
        case Integer:
        {
          i = LT(1);
          i_AST = astFactory.create(i);
          match(Integer);
          break;
        }
        case Real:
        {
          r_AST = (AST)astFactory.create(LT(1));
          match(Real);
          break;
        }
        case Variable:
        {
          v1 = LT(1);
          v1_AST = astFactory.create(v1);
          match(Variable);
          break;
        }
        case ASCIIStringLiteral:
        case UnicodeStringLiteral:
        {
          stringLiteral();
          if (0==inputState.guessing) {
            s_AST = (AST)returnAST;
          }
          break;
        }
        case NULL:
        {
          null__1 = LT(1);
          null__1_AST = astFactory.create(null__1);
          match(NULL);
          break;
        }
        case HexLiteral:
        {
          hex = LT(1);
          hex_AST = astFactory.create(hex);
          match(HexLiteral);
          break;
        }
        default:
        {
          throw new NoViableAltException(LT(1), getFilename());
        }
        }
        }
        break;
      }
      case UNKNOWN:
      {
        un = LT(1);
        un_AST = astFactory.create(un);
        match(UNKNOWN);
        break;
      }
      default:
      {
        throw new NoViableAltException(LT(1), getFilename());
      }
      }
      }
      if (0==inputState.guessing) {
        optimizeForValue_AST = (AST)currentAST.root;
        // The inner make has no fixed root. Only the unary result and one literal can be non-null,
        // so they form a flat sibling list that the outer make hangs under the variable.
        optimizeForValue_AST = (AST)astFactory.make( (new ASTArray(2)).add(v_AST).add(astFactory.make( (new ASTArray(8)).add(un_AST).add(u_AST).add(i_AST).add(r_AST).add(v1_AST).add(s_AST).add(null__1_AST).add(hex_AST))));
        currentAST.root = optimizeForValue_AST;
        if ( (null != optimizeForValue_AST) && (null != ((AST)optimizeForValue_AST.getFirstChild())) )
          currentAST.child = optimizeForValue_AST.getFirstChild();
        else
          currentAST.child = optimizeForValue_AST;
        currentAST.advanceChildToEnd();
      }
      returnAST = optimizeForValue_AST;
    }
    /// <summary>
    /// Parses the INSERT target: a table name or a variable, each wrapped in an AliasTable node,
    /// with an optional WITH table-hint list wrapped in a TableHints node. A rowset function is
    /// returned as is.
    /// </summary>
    public void insertInto() //throws RecognitionException, TokenStreamException
    {
      returnAST = null;
      ASTPair currentAST = new ASTPair(); 
      AST insertInto_AST = null;
      AST o_AST = null;
      IToken  v = null;
      AST v_AST = null;
      IToken  w = null;
      AST w_AST = null;
      AST q_AST = null;
      
      // tokenSet_4_ admits the name-or-variable form; tokens in tokenSet_38_ are read as an object
      // name before a plain Variable is tried.
      if ((tokenSet_4_.member(LA(1)))) {
        {
        if ((tokenSet_38_.member(LA(1)))) {
          objectName();
          if (0==inputState.guessing) {
            o_AST = (AST)returnAST;
          }
        }
        else if ((LA(1)==Variable)) {
          v = LT(1);
          v_AST = astFactory.create(v);
          match(Variable);
        }
        else {
          throw new NoViableAltException(LT(1), getFilename());
        }
        }
        {
        // Without WITH, the target must be followed by EXEC, EXECUTE, an opening parenthesis,
        // DEFAULT, VALUES, SELECT or OUTPUT.
        switch ( LA(1) )
        {
        case WITH:
        {
          w = LT(1);
          w_AST = astFactory.create(w);
          match(WITH);
          tableHintList();
          if (0==inputState.guessing) {
            q_AST = (AST)returnAST;
          }
          break;
        }
        case EXEC:
        case EXECUTE:
        case LPAREN:
        case DEFAULT:
        case VALUES:
        case SELECT:
        case OUTPUT:
        {
          break;
        }
        default:
        {
          throw new NoViableAltException(LT(1), getFilename());
        }
        }
        }
        if (0==inputState.guessing) {
          insertInto_AST = (AST)currentAST.root;
          if (null != o_AST) o_AST = (AST)astFactory.make( (new ASTArray(2)).add(astFactory.create(AliasTable)).add(o_AST));
          if (null != v_AST) v_AST = (AST)astFactory.make( (new ASTArray(2)).add(astFactory.create(AliasTable)).add(v_AST));
          if (null != q_AST) q_AST = (AST)astFactory.make( (new ASTArray(2)).add(NodeByCombiningTokens(TableHints, w_AST)).add(q_AST));
          // With a null root, make returns the alias node followed by the hints node as siblings
          // rather than as parent and child, e.g. AliasTable(name), TableHints(hints).
          insertInto_AST = (AST)astFactory.make( (new ASTArray(4)).add(null).add(o_AST).add(v_AST).add(q_AST));
          currentAST.root = insertInto_AST;
          if ( (null != insertInto_AST) && (null != ((AST)insertInto_AST.getFirstChild())) )
            currentAST.child = insertInto_AST.getFirstChild();
          else
            currentAST.child = insertInto_AST;
          currentAST.advanceChildToEnd();
        }
      }
      else if (((LA(1) >= OPENQUERY && LA(1) <= SEMANTICSIMILARITYDETAILSTABLE))) {
        // This branch is selected by comparing token type numbers, so it relies on OPENQUERY
        // through SEMANTICSIMILARITYDETAILSTABLE forming a contiguous range of token types.
        rowsetFunction();
        if (0==inputState.guessing) {
          astFactory.addASTChild(ref currentAST, returnAST);
        }
        insertInto_AST = (AST)currentAST.root;
      }
      else {
        throw new NoViableAltException(LT(1), getFilename());
      }
      
      returnAST = insertInto_AST;
    }
    /// <summary>
    /// Parses everything after the INSERT target: an optional column list, an optional OUTPUT
    /// clause, then the source, which is DEFAULT VALUES, VALUES with row groups, an EXEC call or a
    /// SELECT. The result is a flat sibling list: columns (if any), output clause, source node and
    /// option part (if any).
    /// </summary>
    public void insertFrom() //throws RecognitionException, TokenStreamException
    {
      returnAST = null;
      ASTPair currentAST = new ASTPair(); 
      AST insertFrom_AST = null;
      AST c_AST = null;
      AST o_AST = null;
      AST o4_AST = null;
      AST o3_AST = null;
      AST so_AST = null;
      AST de_AST = null;
      IToken  default__1 = null;
      AST default__1_AST = null;
      IToken  values2 = null;
      AST values2_AST = null;
      IToken  values3 = null;
      AST values3_AST = null;
      AST io_AST = null;
      
      // An opening parenthesis can start either the column list or a parenthesized SELECT, so the
      // second token decides. A second token in tokenSet_261_ means columns; otherwise the first
      // two tokens must fit tokenSet_262_ and tokenSet_263_.
      if ((LA(1)==LPAREN) && (tokenSet_261_.member(LA(2)))) {
        insertColumns();
        if (0==inputState.guessing) {
          c_AST = (AST)returnAST;
        }
      }
      else if ((tokenSet_262_.member(LA(1))) && (tokenSet_263_.member(LA(2)))) {
      }
      else {
        throw new NoViableAltException(LT(1), getFilename());
      }
      
      {
      switch ( LA(1) )
      {
      case OUTPUT:
      {
        outputClause();
        if (0==inputState.guessing) {
          o_AST = (AST)returnAST;
        }
        break;
      }
      case EXEC:
      case EXECUTE:
      case LPAREN:
      case DEFAULT:
      case VALUES:
      case SELECT:
      {
        break;
      }
      default:
      {
        throw new NoViableAltException(LT(1), getFilename());
      }
      }
      }
      // When no OUTPUT clause is present, an empty OutputClause node is made, so the output slot
      // is always in the result outside guessing.
      if (0==inputState.guessing) {
        if( null == o_AST )
        {
          o_AST = (AST)astFactory.make( (new ASTArray(1)).add(astFactory.create(OutputClause)));
        }
      }
      
      switch ( LA(1) )
      {
      case DEFAULT:
      {
        default__1 = LT(1);
        default__1_AST = astFactory.create(default__1);
        match(DEFAULT);
        values2 = LT(1);
        values2_AST = astFactory.create(values2);
        match(VALUES);
        {
        // An OPTION part may follow DEFAULT VALUES; otherwise the next token must be in
        // tokenSet_43_.
        if ((LA(1)==OPTION)) {
          optionPart();
          if (0==inputState.guessing) {
            de_AST = (AST)returnAST;
          }
        }
        else if ((tokenSet_43_.member(LA(1)))) {
        }
        else {
          throw new NoViableAltException(LT(1), getFilename());
        }
        }
        if (0==inputState.guessing) {
          insertFrom_AST = (AST)currentAST.root;
          // DEFAULT and VALUES are merged into one InsertDefaultValues node. For example, (a)
          // DEFAULT VALUES yields the column list, an empty OutputClause and InsertDefaultValues
          // as siblings.
          insertFrom_AST = (AST)astFactory.make( (new ASTArray(5)).add(null).add(c_AST).add(o_AST).add(NodeByCombiningTokens(InsertDefaultValues, default__1_AST, values2_AST)).add(de_AST));
          currentAST.root = insertFrom_AST;
          if ( (null != insertFrom_AST) && (null != ((AST)insertFrom_AST.getFirstChild())) )
            currentAST.child = insertFrom_AST.getFirstChild();
          else
            currentAST.child = insertFrom_AST;
          currentAST.advanceChildToEnd();
        }
        break;
      }
      case VALUES:
      {
        values3 = LT(1);
        values3_AST = astFactory.create(values3);
        match(VALUES);
        insertMultipleValuesList();
        if (0==inputState.guessing) {
          io_AST = (AST)returnAST;
        }
        {
        if ((LA(1)==OPTION)) {
          optionPart();
          if (0==inputState.guessing) {
            so_AST = (AST)returnAST;
          }
        }
        else if ((tokenSet_43_.member(LA(1)))) {
        }
        else {
          throw new NoViableAltException(LT(1), getFilename());
        }
        }
        if (0==inputState.guessing) {
          insertFrom_AST = (AST)currentAST.root;
          // VALUES becomes an InsertValues node with the row groups from insertMultipleValuesList
          // as its children, followed by the optional option part.
          insertFrom_AST = (AST)astFactory.make( (new ASTArray(5)).add(null).add(c_AST).add(o_AST).add(astFactory.make( (new ASTArray(2)).add(NodeByCombiningTokens(InsertValues, values3_AST)).add(io_AST))).add(so_AST));
          currentAST.root = insertFrom_AST;
          if ( (null != insertFrom_AST) && (null != ((AST)insertFrom_AST.getFirstChild())) )
            currentAST.child = insertFrom_AST.getFirstChild();
          else
            currentAST.child = insertFrom_AST;
          currentAST.advanceChildToEnd();
        }
        break;
      }
      case EXEC:
      case EXECUTE:
      {
        executeStatement();
        if (0==inputState.guessing) {
          o4_AST = (AST)returnAST;
        }
        if (0==inputState.guessing) {
          insertFrom_AST = (AST)currentAST.root;
          // The executed statement goes under a new InsertExec node; this path takes no OPTION
          // part here.
          insertFrom_AST = (AST)astFactory.make( (new ASTArray(4)).add(null).add(c_AST).add(o_AST).add(astFactory.make( (new ASTArray(2)).add(astFactory.create(InsertExec, "InsertExec")).add(o4_AST))));
          currentAST.root = insertFrom_AST;
          if ( (null != insertFrom_AST) && (null != ((AST)insertFrom_AST.getFirstChild())) )
            currentAST.child = insertFrom_AST.getFirstChild();
          else
            currentAST.child = insertFrom_AST;
          currentAST.advanceChildToEnd();
        }
        break;
      }
      case LPAREN:
      case SELECT:
      {
        selectStatement();
        if (0==inputState.guessing) {
          o3_AST = (AST)returnAST;
        }
        if (0==inputState.guessing) {
          insertFrom_AST = (AST)currentAST.root;
          // A SELECT source, including one that opens with a parenthesis, goes under a new
          // InsertSelect node.
          insertFrom_AST = (AST)astFactory.make( (new ASTArray(4)).add(null).add(c_AST).add(o_AST).add(astFactory.make( (new ASTArray(2)).add(astFactory.create(InsertSelect, "InsertSelect")).add(o3_AST))));
          currentAST.root = insertFrom_AST;
          if ( (null != insertFrom_AST) && (null != ((AST)insertFrom_AST.getFirstChild())) )
            currentAST.child = insertFrom_AST.getFirstChild();
          else
            currentAST.child = insertFrom_AST;
          currentAST.advanceChildToEnd();
        }
        break;
      }
      default:
      {
        throw new NoViableAltException(LT(1), getFilename());
      }
      }
      returnAST = insertFrom_AST;
    }
    /// <summary>
    /// After the single addASTChild on the empty pair, the pair's root is the column list tree, so
    /// that tree is returned unchanged.
    /// </summary>
    public void insertColumns() //throws RecognitionException, TokenStreamException
    {
      returnAST = null;
      ASTPair currentAST = new ASTPair(); 
      AST insertColumns_AST = null;
      
      columnListNotEmptyStupidDot();
      if (0==inputState.guessing) {
        astFactory.addASTChild(ref currentAST, returnAST);
      }
      insertColumns_AST = (AST)currentAST.root;
      returnAST = insertColumns_AST;
    }
    /// <summary>
    /// Parses OUTPUT list [INTO (variable | name) [(columns)] [OUTPUT list]]. The built tree is an
    /// OutputClause node with three children. The first is an OutputClauseList for the first list.
    /// The second is an OutputInto node holding the INTO target and columns. The third is another
    /// OutputClauseList for the list after INTO.
    /// </summary>
    public void outputClause() //throws RecognitionException, TokenStreamException
    {
      returnAST = null;
      ASTPair currentAST = new ASTPair(); 
      AST outputClause_AST = null;
      AST o2_AST = null;
      AST ol_AST = null;
      IToken  into_ = null;
      AST into__AST = null;
      IToken  td = null;
      AST td_AST = null;
      AST o_AST = null;
      AST c_AST = null;
      AST ol1_AST = null;
      
      try {      // for error handling
        o2_AST = (AST)astFactory.create(LT(1));
        match(OUTPUT);
        outputClauseList();
        if (0==inputState.guessing) {
          ol_AST = (AST)returnAST;
        }
        {
        if ((LA(1)==INTO)) {
          into_ = LT(1);
          into__AST = astFactory.create(into_);
          match(INTO);
          {
          // The INTO target is tested as a Variable first, then as an object name via
          // tokenSet_38_.
          if ((LA(1)==Variable)) {
            td = LT(1);
            td_AST = astFactory.create(td);
            match(Variable);
          }
          else if ((tokenSet_38_.member(LA(1)))) {
            objectName();
            if (0==inputState.guessing) {
              o_AST = (AST)returnAST;
            }
          }
          else {
            throw new NoViableAltException(LT(1), getFilename());
          }
          }
          {
          // A parenthesis after the INTO target is read as a column list only when the next token
          // fits tokenSet_230_. Otherwise the first two tokens must fit tokenSet_264_ and
          // tokenSet_265_.
          if ((LA(1)==LPAREN) && (tokenSet_230_.member(LA(2)))) {
            columnList();
            if (0==inputState.guessing) {
              c_AST = (AST)returnAST;
            }
          }
          else if ((tokenSet_264_.member(LA(1))) && (tokenSet_265_.member(LA(2)))) {
          }
          else {
            throw new NoViableAltException(LT(1), getFilename());
          }
          }
          {
          // A second OUTPUT is taken here only when the token after it fits tokenSet_40_;
          // otherwise the same follow check as the column list applies.
          if ((LA(1)==OUTPUT) && (tokenSet_40_.member(LA(2)))) {
            match(OUTPUT);
            outputClauseList();
            if (0==inputState.guessing) {
              ol1_AST = (AST)returnAST;
            }
          }
          else if ((tokenSet_264_.member(LA(1))) && (tokenSet_265_.member(LA(2)))) {
          }
          else {
            throw new NoViableAltException(LT(1), getFilename());
          }
          }
        }
        else if ((tokenSet_264_.member(LA(1)))) {
        }
        else {
          throw new NoViableAltException(LT(1), getFilename());
        }
        }
        if (0==inputState.guessing) {
          outputClause_AST = (AST)currentAST.root;
          // Outside objects-only mode, an empty first output list is rejected. The pieces parsed
          // so far are thrown in a PartialASTException, and the handler below turns them into an
          // Error node.
          if(!m_ObjectsOnly && ol_AST == null)
          {
            throw new PartialASTException(new RecognitionException(), 
            astFactory.make( (new ASTArray(6)).add(o2_AST).add(ol_AST).add(into__AST).add(td_AST).add(o_AST).add(c_AST)));
          }
          outputClause_AST = (AST)astFactory.make( (new ASTArray(4)).add(NodeByCombiningTokens(OutputClause, o2_AST)).add(astFactory.make( (new ASTArray(2)).add(astFactory.create(OutputClauseList, "OutputClauseList")).add(ol_AST))).add(astFactory.make( (new ASTArray(4)).add(NodeByCombiningTokens(OutputInto, into__AST)).add(td_AST).add(o_AST).add(c_AST))).add(astFactory.make( (new ASTArray(2)).add(astFactory.create(OutputClauseList, "OutputClauseList")).add(ol1_AST))));
          currentAST.root = outputClause_AST;
          if ( (null != outputClause_AST) && (null != ((AST)outputClause_AST.getFirstChild())) )
            currentAST.child = outputClause_AST.getFirstChild();
          else
            currentAST.child = outputClause_AST;
          currentAST.advanceChildToEnd();
        }
      }
      catch (PartialASTException ex) {
        // The partial tree from that check, or from a nested rule, ends up under the Error node
        // next to the current returnAST.
        if (0==inputState.guessing) {
          SelectPartRecovery(ex, currentAST);
          returnAST = (AST)astFactory.make( (new ASTArray(3)).add(astFactory.create(Error)).add(ex.PartialAST).add(returnAST));
          return;
        }
        else {
          throw;
        }
      }
      catch (RecognitionException ex) {
        // Other errors are recovered from without an Error node, and the final assignment to
        // returnAST is skipped.
        if (0==inputState.guessing) {
          SelectPartRecovery(ex, currentAST);
          return;
        }
        else {
          throw;
        }
      }
      returnAST = outputClause_AST;
    }
    /// <summary>
    /// Parses ( expr, ... ) for one VALUES row into an InsertValueList node spanning the
    /// parentheses, with the expressions as its children.
    /// </summary>
    public void insertValuesGroup() //throws RecognitionException, TokenStreamException
    {
      returnAST = null;
      ASTPair currentAST = new ASTPair(); 
      AST insertValuesGroup_AST = null;
      AST lp1_AST = null;
      AST v_AST = null;
      AST rp1_AST = null;
      
      lp1_AST = (AST)astFactory.create(LT(1));
      match(LPAREN);
      insertValues();
      if (0==inputState.guessing) {
        v_AST = (AST)returnAST;
      }
      rp1_AST = (AST)astFactory.create(LT(1));
      match(RPAREN);
      if (0==inputState.guessing) {
        insertValuesGroup_AST = (AST)currentAST.root;
        insertValuesGroup_AST = (AST)astFactory.make( (new ASTArray(2)).add(NodeByCombiningTokens(InsertValueList, lp1_AST, rp1_AST)).add(v_AST));
        currentAST.root = insertValuesGroup_AST;
        if ( (null != insertValuesGroup_AST) && (null != ((AST)insertValuesGroup_AST.getFirstChild())) )
          currentAST.child = insertValuesGroup_AST.getFirstChild();
        else
          currentAST.child = insertValuesGroup_AST;
        currentAST.advanceChildToEnd();
      }
      returnAST = insertValuesGroup_AST;
    }
    /// <summary>
    /// Parses one or more comma-separated expressions, appended as siblings. For example, 1, 'a', x
    /// yields three sibling expression trees.
    /// </summary>
    public void insertValues() //throws RecognitionException, TokenStreamException
    {
      returnAST = null;
      ASTPair currentAST = new ASTPair(); 
      AST insertValues_AST = null;
      
      expression();
      if (0==inputState.guessing) {
        astFactory.addASTChild(ref currentAST, returnAST);
      }
      {    // ( ... )*
        for (;;) {
          if ((LA(1)==COMMA)) {
            match(COMMA);
            expression();
            if (0==inputState.guessing) {
              astFactory.addASTChild(ref currentAST, returnAST);
            }
          }
          else {
            break;
          }
        }
      }  // ( ... )*
      insertValues_AST = (AST)currentAST.root;
      returnAST = insertValues_AST;
    }
  }
}
