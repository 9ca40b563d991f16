/*
 * Parses SQL clauses for keys, symmetric and asymmetric key options, NULL and NOT NULL, partition
 * scheme filegroup lists, external data source WITH options, and full-text index columns and
 * options into ANTLR trees. Each public method is one grammar rule. It reads lookahead with LA and
 * LT, consumes tokens with match, calls sub-rules, and passes its tree back through the shared
 * returnAST field, which it clears on entry and sets on exit. A caller must therefore copy
 * returnAST right after each sub-rule call, before calling another rule. List rules loop over an
 * item rule and chain the items as siblings, while item rules build a tree under a keyword node or
 * a synthetic node type. While inputState.guessing is nonzero, rules still consume tokens and
 * throw on a mismatch but do not assemble trees; in this file only catalogFilegroupOption opens
 * such a guessing pass.
 */
namespace ZalriLio.DalbeBex.ASTParser
{
  using antlr;

  /// <summary>
  ////**************************** StructureParser ********************************
  ///</summary>
  internal partial class StructureParser : antlr.LLkParser, IStructureParser
  {
    /// <summary>
    /// Parses keyword = value, where the value is either a string literal or another keyword, and
    /// the first lookahead token decides which. The tree has the left keyword as its root and the
    /// single right-hand value as its only child. The EQUALS token is matched but never placed in
    /// the tree.
    /// </summary>
    public void createKeyHelper() //throws RecognitionException, TokenStreamException
    {
      // Every rule starts by clearing returnAST, and each sub-rule call below overwrites it. That
      // is why each sub-result is copied into a local right after its call.
      returnAST = null;
      // This root/child pair is local to this call, so nested rule calls cannot disturb the tree
      // being built here.
      antlr.ASTPair currentAST = new antlr.ASTPair();
      antlr.collections.AST lhs = null;
      antlr.collections.AST lhspart3 = null;
      antlr.collections.AST rhs = null;
      antlr.collections.AST rhspart3 = null;

      keyword();
      // Sub-results are captured only when not guessing, because trees are not assembled during a
      // syntactic predicate.
      if (0 == inputState.guessing)
      {
        lhspart3 = (antlr.collections.AST)returnAST;
      }
      // match throws if the token after the left keyword is not EQUALS, so a bare keyword with no
      // value is rejected here.
      match(EQUALS);
      // A string-literal token type selects the literal branch. Any other token must be in
      // tokenSet_2_ to be read as a keyword, otherwise NoViableAltException is thrown.
      switch (LA(1))
      {
        case ASCIIStringLiteral:
        case UnicodeStringLiteral:
          {
            stringLiteral();
            if (0 == inputState.guessing)
            {
              rhs = (antlr.collections.AST)returnAST;
            }
            break;
          }

        default:
          // This is the same token set test that guards the left-hand keyword call, applied here
          // to the right-hand keyword.
          if (tokenSet_2_.member(LA(1)))
          {
            keyword();
            if (0 == inputState.guessing)
            {
              rhspart3 = (antlr.collections.AST)returnAST;
            }
          }
          else
          {
            throw new antlr.NoViableAltException(LT(1), getFilename());
          }
          break;
      }
      // make treats the first entry as the root and appends the later non-null entries as
      // children. Exactly one of rhs and rhspart3 is non-null, so the left keyword gets a single
      // child. For example, a literal right side yields (keyword literal).
      if (0 == inputState.guessing)
      {
        // The value read from currentAST.root is replaced on the next line; every rewrite in this
        // file follows this same sequence.
        lhs = currentAST.root;
        lhs = (antlr.collections.AST)astFactory.make((new antlr.ASTArray(3)).add(lhspart3).add(rhs).add(rhspart3));

        // The pair is pointed at the new tree and child is moved to its last child. Any node added
        // afterwards is then appended after the existing children instead of replacing them.
        currentAST.root = lhs;
        if (lhs != null &&
            lhs.getFirstChild() != null)
        {
          currentAST.child = lhs.getFirstChild();
        }
        else
        {
          currentAST.child = lhs;
        }

        currentAST.advanceChildToEnd();
      }
      // This is published even while guessing, in which case lhs is still null.
      returnAST = lhs;
    }

    /// <summary>
    /// Parses one of four forms, chosen by the first token: CERTIFICATE identifier, PASSWORD =
    /// string literal, SYMMETRIC KEY identifier, or ASYMMETRIC KEY identifier. Each form builds a
    /// two-level tree whose root names the form and whose only child is the identifier or literal.
    /// Any other first token throws NoViableAltException.
    /// </summary>
    public void createSymmetricKeyHelper() //throws RecognitionException, TokenStreamException
    {
      returnAST = null;
      antlr.ASTPair currentAST = new antlr.ASTPair();
      antlr.collections.AST lhs = null;
      antlr.collections.AST lhspart3 = null;
      antlr.collections.AST rhspart3 = null;
      antlr.collections.AST lhspart33 = null;

      int alt68 = LA(1);
      switch (alt68)
      {
        case CERTIFICATE:
          {
            antlr.collections.AST tmp358_AST = null;
            // The token node is created before match consumes the token, because LT(1) refers to
            // the current token only until match moves past it.
            tmp358_AST = (antlr.collections.AST)astFactory.create(LT(1));
            match(CERTIFICATE);
            identifier();
            if (0 == inputState.guessing)
            {
              lhspart3 = (antlr.collections.AST)returnAST;
            }
            if (0 == inputState.guessing)
            {
              lhs = currentAST.root;
              // The tree is the CERTIFICATE token as root with the certificate identifier as its
              // child.
              lhs = (antlr.collections.AST)astFactory.make((new antlr.ASTArray(2)).add(tmp358_AST).add(lhspart3));

              currentAST.root = lhs;
              if (lhs != null &&
                lhs.getFirstChild() != null)
              {
                currentAST.child = lhs.getFirstChild();
              }
              else
              {
                currentAST.child = lhs;
              }

              currentAST.advanceChildToEnd();
            }
            break;
          }
        case PASSWORD:
          {
            antlr.collections.AST tmp359_AST = null;
            tmp359_AST = (antlr.collections.AST)astFactory.create(LT(1));
            match(PASSWORD);
            // EQUALS is required but not recorded, so the tree holds only PASSWORD and the
            // literal.
            match(EQUALS);
            stringLiteral();
            if (0 == inputState.guessing)
            {
              rhspart3 = (antlr.collections.AST)returnAST;
            }
            if (0 == inputState.guessing)
            {
              lhs = currentAST.root;
              // The PASSWORD token is the root and the string literal is its child, for example
              // (PASSWORD 'secret').
              lhs = (antlr.collections.AST)astFactory.make((new antlr.ASTArray(2)).add(tmp359_AST).add(rhspart3));

              currentAST.root = lhs;
              if (lhs != null &&
                lhs.getFirstChild() != null)
              {
                currentAST.child = lhs.getFirstChild();
              }
              else
              {
                currentAST.child = lhs;
              }

              currentAST.advanceChildToEnd();
            }
            break;
          }
        case SYMMETRIC:
          {
            antlr.collections.AST tmp360_AST = null;
            tmp360_AST = (antlr.collections.AST)astFactory.create(LT(1));
            // Two keyword tokens are consumed here, and each keeps its own node so both can be
            // handed to NodeByCombiningTokens below.
            match(SYMMETRIC);
            antlr.collections.AST tmp361_AST = null;
            tmp361_AST = (antlr.collections.AST)astFactory.create(LT(1));
            match(KEY);
            identifier();
            if (0 == inputState.guessing)
            {
              lhspart33 = (antlr.collections.AST)returnAST;
            }
            if (0 == inputState.guessing)
            {
              lhs = currentAST.root;
              // The SYMMETRIC and KEY nodes are passed to NodeByCombiningTokens together with the
              // SymmetricKey type. Its result is the single root node over the key identifier.
              lhs = (antlr.collections.AST)astFactory.make((new antlr.ASTArray(2)).add(NodeByCombiningTokens(SymmetricKey, new antlr.collections.AST[] {tmp360_AST, tmp361_AST})).add(lhspart33));

              currentAST.root = lhs;
              if (lhs != null &&
                lhs.getFirstChild() != null)
              {
                currentAST.child = lhs.getFirstChild();
              }
              else
              {
                currentAST.child = lhs;
              }

              currentAST.advanceChildToEnd();
            }
            break;
          }
        case ASYMMETRIC:
          {
            antlr.collections.AST tmp362_AST = null;
            tmp362_AST = (antlr.collections.AST)astFactory.create(LT(1));
            match(ASYMMETRIC);
            antlr.collections.AST tmp363_AST = null;
            tmp363_AST = (antlr.collections.AST)astFactory.create(LT(1));
            match(KEY);
            identifier();
            if (0 == inputState.guessing)
            {
              lhspart33 = (antlr.collections.AST)returnAST;
            }
            if (0 == inputState.guessing)
            {
              lhs = currentAST.root;
              // This has the same shape as the SYMMETRIC branch but uses the AsymmetricKey node
              // type.
              lhs = (antlr.collections.AST)astFactory.make((new antlr.ASTArray(2)).add(NodeByCombiningTokens(AsymmetricKey, new antlr.collections.AST[] {tmp362_AST, tmp363_AST})).add(lhspart33));

              currentAST.root = lhs;
              if (lhs != null &&
                lhs.getFirstChild() != null)
              {
                currentAST.child = lhs.getFirstChild();
              }
              else
              {
                currentAST.child = lhs;
              }

              currentAST.advanceChildToEnd();
            }
            break;
          }
        default:
          // Only these four leading tokens are accepted; anything else ends this rule with an
          // exception.
          throw new antlr.NoViableAltException(LT(1), getFilename());
      }
      returnAST = lhs;
    }

    /// <summary>
    /// Parses NULL or NOT NULL. NULL is returned as its own token node. NOT NULL is returned as the
    /// one node that NodeByCombiningTokens builds from both tokens with the NotNull type, so
    /// callers receive a single node either way.
    /// </summary>
    public void nullOrNotNull() //throws RecognitionException, TokenStreamException
    {
      returnAST = null;
      antlr.ASTPair currentAST = new antlr.ASTPair();
      antlr.collections.AST nullOrNotNull_AST = null;

      switch (LA(1))
      {
        case NULL:
          {
            antlr.collections.AST tmp364_AST = null;
            tmp364_AST = (antlr.collections.AST)astFactory.create(LT(1));
            // addASTChild on an empty pair makes the NULL node the root. This branch has no
            // guessing check, so the node is attached even during a predicate.
            astFactory.addASTChild(ref currentAST, tmp364_AST);
            match(NULL);
            nullOrNotNull_AST = currentAST.root;
            break;
          }
        case NOT:
          {
            antlr.collections.AST tmp365_AST = null;
            tmp365_AST = (antlr.collections.AST)astFactory.create(LT(1));
            // NOT must be followed directly by NULL, or match throws.
            match(NOT);
            antlr.collections.AST tmp366_AST = null;
            tmp366_AST = (antlr.collections.AST)astFactory.create(LT(1));
            match(NULL);
            if (0 == inputState.guessing)
            {
              nullOrNotNull_AST = currentAST.root;
              // Both token nodes are given to NodeByCombiningTokens, and the resulting node is the
              // whole tree; it has no children here.
              nullOrNotNull_AST = (antlr.collections.AST)NodeByCombiningTokens(NotNull, new antlr.collections.AST[] { tmp365_AST, tmp366_AST });

              currentAST.root = nullOrNotNull_AST;
              if (nullOrNotNull_AST != null &&
                nullOrNotNull_AST.getFirstChild() != null)
              {
                currentAST.child = nullOrNotNull_AST.getFirstChild();
              }
              else
              {
                currentAST.child = nullOrNotNull_AST;
              }

              currentAST.advanceChildToEnd();
            }
            break;
          }
        default:
          throw new antlr.NoViableAltException(LT(1), getFilename());
      }
      returnAST = nullOrNotNull_AST;
    }

    /// <summary>
    /// Parses one or more items separated by commas. No root node is set, so addASTChild makes the
    /// first item the root and chains each later item as its next sibling. For example, a, 'b', c
    /// yields the flat chain a -&gt; 'b' -&gt; c.
    /// </summary>
    public void partitionSchemeFilegroupList() //throws RecognitionException, TokenStreamException
    {
      returnAST = null;
      antlr.ASTPair currentAST = new antlr.ASTPair();
      antlr.collections.AST partitionSchemeFilegroupList_AST = null;

      // The first item is mandatory, so an empty list fails inside the item rule.
      createPartitionSchemeHelper();
      if (0 == inputState.guessing)
      {
        astFactory.addASTChild(ref currentAST, returnAST);
      }
      // The loop repeats while the next token is a comma. A comma must be followed by another
      // item, or the item rule throws. Any other token ends the list and is left for the caller.
      for (;;)
      {
        if ((LA(1) == COMMA))
        {
          match(COMMA);
          createPartitionSchemeHelper();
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

      // This is the head of the sibling chain; the later items hang off it through next-sibling
      // links, not as children.
      partitionSchemeFilegroupList_AST = currentAST.root;
      returnAST = partitionSchemeFilegroupList_AST;
    }

    /// <summary>
    /// Accepts one identifier or one string literal and returns that sub-rule's tree unchanged,
    /// because adding it to the empty pair simply makes it the root.
    /// </summary>
    public void createPartitionSchemeHelper() //throws RecognitionException, TokenStreamException
    {
      returnAST = null;
      antlr.ASTPair currentAST = new antlr.ASTPair();
      antlr.collections.AST createPartitionSchemeHelper_AST = null;

      // tokenSet_2_ is tested before the literal token types, so a token that belongs to both is
      // parsed as an identifier.
      if (tokenSet_2_.member(LA(1)))
      {
        identifier();
        if (0 == inputState.guessing)
        {
          astFactory.addASTChild(ref currentAST, returnAST);
        }
        createPartitionSchemeHelper_AST = currentAST.root;
      }
      else if ((LA(1) == ASCIIStringLiteral) || (LA(1) == UnicodeStringLiteral))
      {
        stringLiteral();
        if (0 == inputState.guessing)
        {
          astFactory.addASTChild(ref currentAST, returnAST);
        }
        createPartitionSchemeHelper_AST = currentAST.root;
      }
      else
      {
        // Neither an identifier start nor a string literal, so this item is rejected.
        throw new antlr.NoViableAltException(LT(1), getFilename());
      }
      returnAST = createPartitionSchemeHelper_AST;
    }

    /// <summary>
    /// Parses one or more external data source options separated by commas, chaining each option
    /// tree as a sibling of the first. The caller receives the first option's tree with the rest
    /// attached after it.
    /// </summary>
    public void externalDataSourceWithList() //throws RecognitionException, TokenStreamException
    {
      returnAST = null;
      antlr.ASTPair currentAST = new antlr.ASTPair();
      antlr.collections.AST externalDataSourceWithList_AST = null;

      externalDataSourceWithItem();
      if (0 == inputState.guessing)
      {
        astFactory.addASTChild(ref currentAST, returnAST);
      }
      // The loop stops at the first token that is not a comma, so the closing token of the
      // enclosing clause is not consumed here.
      for (;;)
      {
        if ((LA(1) == COMMA))
        {
          match(COMMA);
          externalDataSourceWithItem();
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

      externalDataSourceWithList_AST = currentAST.root;
      returnAST = externalDataSourceWithList_AST;
    }

    /// <summary>
    /// Parses one option of the form NAME = value, dispatching on the option keyword. LOCATION,
    /// CONNECTION_OPTIONS, RESOURCE_MANAGER_LOCATION, SHARD_MAP_NAME and DATABASE_NAME take a
    /// string literal. CREDENTIAL takes an identifier, PUSHDOWN takes ON or OFF, and TYPE takes
    /// HADOOP, BLOB_STORAGE, RDBMS or SHARD_MAP_MANAGER. Every tree has the option keyword as root
    /// and the value as its only child, and EQUALS is dropped.
    /// </summary>
    public void externalDataSourceWithItem() //throws RecognitionException, TokenStreamException
    {
      returnAST = null;
      antlr.ASTPair currentAST = new antlr.ASTPair();
      antlr.collections.AST externalDataSourceWithItem_AST = null;
      antlr.collections.AST locationlhspart3 = null;
      antlr.collections.AST connectionOptionslhspart3 = null;
      antlr.collections.AST credentiallhspart3 = null;
      antlr.IToken  lhspart3_1_ = null;
      antlr.collections.AST lhspart3_1_AST = null;
      antlr.IToken  lhspart3_0_ = null;
      antlr.collections.AST lhspart3_0_AST = null;
      antlr.IToken  lhspart3_2_ = null;
      antlr.collections.AST lhspart3_2_AST = null;
      antlr.IToken  lhspart3_3_ = null;
      antlr.collections.AST lhspart3_3_AST = null;
      antlr.IToken  lhspart3_4_ = null;
      antlr.collections.AST lhspart3_4_AST = null;
      antlr.IToken  lhspart3_5_ = null;
      antlr.collections.AST lhspart3_5_AST = null;
      antlr.collections.AST resourceManagerLocationLhspart3 = null;
      antlr.collections.AST shardMapNameLhspart3 = null;
      antlr.collections.AST databaseNameLhspart3 = null;

      switch (LA(1))
      {
        case LOCATION:
          {
            antlr.collections.AST tmp367_AST = null;
            tmp367_AST = (antlr.collections.AST)astFactory.create(LT(1));
            match(LOCATION);
            match(EQUALS);
            stringLiteral();
            if (0 == inputState.guessing)
            {
              locationlhspart3 = (antlr.collections.AST)returnAST;
            }
            if (0 == inputState.guessing)
            {
              externalDataSourceWithItem_AST = currentAST.root;
              // The tree is (LOCATION literal). The same two-entry make appears in each
              // literal-valued branch below.
              externalDataSourceWithItem_AST = (antlr.collections.AST)astFactory.make((new antlr.ASTArray(2)).add(tmp367_AST).add(locationlhspart3));

              currentAST.root = externalDataSourceWithItem_AST;
              if (externalDataSourceWithItem_AST != null &&
                externalDataSourceWithItem_AST.getFirstChild() != null)
              {
                currentAST.child = externalDataSourceWithItem_AST.getFirstChild();
              }
              else
              {
                currentAST.child = externalDataSourceWithItem_AST;
              }

              currentAST.advanceChildToEnd();
            }
            break;
          }
        case CONNECTION_OPTIONS:
          {
            antlr.collections.AST tmp368_AST = null;
            tmp368_AST = (antlr.collections.AST)astFactory.create(LT(1));
            match(CONNECTION_OPTIONS);
            match(EQUALS);
            stringLiteral();
            if (0 == inputState.guessing)
            {
              connectionOptionslhspart3 = (antlr.collections.AST)returnAST;
            }
            if (0 == inputState.guessing)
            {
              externalDataSourceWithItem_AST = currentAST.root;
              externalDataSourceWithItem_AST = (antlr.collections.AST)astFactory.make((new antlr.ASTArray(2)).add(tmp368_AST).add(connectionOptionslhspart3));

              currentAST.root = externalDataSourceWithItem_AST;
              if (externalDataSourceWithItem_AST != null &&
                externalDataSourceWithItem_AST.getFirstChild() != null)
              {
                currentAST.child = externalDataSourceWithItem_AST.getFirstChild();
              }
              else
              {
                currentAST.child = externalDataSourceWithItem_AST;
              }

              currentAST.advanceChildToEnd();
            }
            break;
          }
        case CREDENTIAL:
          {
            antlr.collections.AST tmp369_AST = null;
            tmp369_AST = (antlr.collections.AST)astFactory.create(LT(1));
            match(CREDENTIAL);
            match(EQUALS);
            // CREDENTIAL differs from its neighbours by taking an identifier rather than a string
            // literal.
            identifier();
            if (0 == inputState.guessing)
            {
              credentiallhspart3 = (antlr.collections.AST)returnAST;
            }
            if (0 == inputState.guessing)
            {
              externalDataSourceWithItem_AST = currentAST.root;
              externalDataSourceWithItem_AST = (antlr.collections.AST)astFactory.make((new antlr.ASTArray(2)).add(tmp369_AST).add(credentiallhspart3));

              currentAST.root = externalDataSourceWithItem_AST;
              if (externalDataSourceWithItem_AST != null &&
                externalDataSourceWithItem_AST.getFirstChild() != null)
              {
                currentAST.child = externalDataSourceWithItem_AST.getFirstChild();
              }
              else
              {
                currentAST.child = externalDataSourceWithItem_AST;
              }

              currentAST.advanceChildToEnd();
            }
            break;
          }
        case PUSHDOWN:
          {
            antlr.collections.AST tmp370_AST = null;
            tmp370_AST = (antlr.collections.AST)astFactory.create(LT(1));
            match(PUSHDOWN);
            match(EQUALS);
            // Each of ON and OFF fills its own node variable, and the other stays null. Any other
            // token after the equals sign throws.
            switch (LA(1))
            {
              case ON:
                {
                  lhspart3_0_ = LT(1);
                  lhspart3_0_AST = (antlr.collections.AST)astFactory.create(lhspart3_0_);
                  match(ON);
                  break;
                }
              case OFF:
                {
                  lhspart3_1_ = LT(1);
                  lhspart3_1_AST = (antlr.collections.AST)astFactory.create(lhspart3_1_);
                  match(OFF);
                  break;
                }
              default:
                throw new antlr.NoViableAltException(LT(1), getFilename());
            }
            if (0 == inputState.guessing)
            {
              externalDataSourceWithItem_AST = currentAST.root;
              // For example, PUSHDOWN = OFF gives (PUSHDOWN OFF): lhspart3_0_AST is null and make
              // skips it.
              externalDataSourceWithItem_AST = (antlr.collections.AST)astFactory.make((new antlr.ASTArray(3)).add(tmp370_AST).add(lhspart3_0_AST).add(lhspart3_1_AST));

              currentAST.root = externalDataSourceWithItem_AST;
              if (externalDataSourceWithItem_AST != null &&
                externalDataSourceWithItem_AST.getFirstChild() != null)
              {
                currentAST.child = externalDataSourceWithItem_AST.getFirstChild();
              }
              else
              {
                currentAST.child = externalDataSourceWithItem_AST;
              }

              currentAST.advanceChildToEnd();
            }
            break;
          }
        case TYPE:
          {
            antlr.collections.AST tmp371_AST = null;
            tmp371_AST = (antlr.collections.AST)astFactory.create(LT(1));
            match(TYPE);
            match(EQUALS);
            // Each of the four data source kinds fills its own variable, so the make call below
            // can list all of them and keep only the one that matched.
            switch (LA(1))
            {
              case HADOOP:
                {
                  lhspart3_2_ = LT(1);
                  lhspart3_2_AST = (antlr.collections.AST)astFactory.create(lhspart3_2_);
                  match(HADOOP);
                  break;
                }
              case BLOB_STORAGE:
                {
                  lhspart3_3_ = LT(1);
                  lhspart3_3_AST = (antlr.collections.AST)astFactory.create(lhspart3_3_);
                  match(BLOB_STORAGE);
                  break;
                }
              case RDBMS:
                {
                  lhspart3_4_ = LT(1);
                  lhspart3_4_AST = (antlr.collections.AST)astFactory.create(lhspart3_4_);
                  match(RDBMS);
                  break;
                }
              case SHARD_MAP_MANAGER:
                {
                  lhspart3_5_ = LT(1);
                  lhspart3_5_AST = (antlr.collections.AST)astFactory.create(lhspart3_5_);
                  match(SHARD_MAP_MANAGER);
                  break;
                }
              default:
                throw new antlr.NoViableAltException(LT(1), getFilename());
            }
            if (0 == inputState.guessing)
            {
              externalDataSourceWithItem_AST = currentAST.root;
              // Three of the four kind nodes are null and skipped, so TYPE ends up with exactly
              // one child, for example (TYPE RDBMS).
              externalDataSourceWithItem_AST = (antlr.collections.AST)astFactory.make((new antlr.ASTArray(5)).add(tmp371_AST).add(lhspart3_2_AST).add(lhspart3_3_AST).add(lhspart3_4_AST).add(lhspart3_5_AST));

              currentAST.root = externalDataSourceWithItem_AST;
              if (externalDataSourceWithItem_AST != null &&
                externalDataSourceWithItem_AST.getFirstChild() != null)
              {
                currentAST.child = externalDataSourceWithItem_AST.getFirstChild();
              }
              else
              {
                currentAST.child = externalDataSourceWithItem_AST;
              }

              currentAST.advanceChildToEnd();
            }
            break;
          }
        case RESOURCE_MANAGER_LOCATION:
          {
            antlr.collections.AST tmp372_AST = null;
            tmp372_AST = (antlr.collections.AST)astFactory.create(LT(1));
            match(RESOURCE_MANAGER_LOCATION);
            match(EQUALS);
            stringLiteral();
            if (0 == inputState.guessing)
            {
              resourceManagerLocationLhspart3 = (antlr.collections.AST)returnAST;
            }
            if (0 == inputState.guessing)
            {
              externalDataSourceWithItem_AST = currentAST.root;
              externalDataSourceWithItem_AST = (antlr.collections.AST)astFactory.make((new antlr.ASTArray(2)).add(tmp372_AST).add(resourceManagerLocationLhspart3));

              currentAST.root = externalDataSourceWithItem_AST;
              if (externalDataSourceWithItem_AST != null &&
                externalDataSourceWithItem_AST.getFirstChild() != null)
              {
                currentAST.child = externalDataSourceWithItem_AST.getFirstChild();
              }
              else
              {
                currentAST.child = externalDataSourceWithItem_AST;
              }

              currentAST.advanceChildToEnd();
            }
            break;
          }
        case SHARD_MAP_NAME:
          {
            antlr.collections.AST tmp373_AST = null;
            tmp373_AST = (antlr.collections.AST)astFactory.create(LT(1));
            match(SHARD_MAP_NAME);
            match(EQUALS);
            stringLiteral();
            if (0 == inputState.guessing)
            {
              shardMapNameLhspart3 = (antlr.collections.AST)returnAST;
            }
            if (0 == inputState.guessing)
            {
              externalDataSourceWithItem_AST = currentAST.root;
              externalDataSourceWithItem_AST = (antlr.collections.AST)astFactory.make((new antlr.ASTArray(2)).add(tmp373_AST).add(shardMapNameLhspart3));

              currentAST.root = externalDataSourceWithItem_AST;
              if (externalDataSourceWithItem_AST != null &&
                externalDataSourceWithItem_AST.getFirstChild() != null)
              {
                currentAST.child = externalDataSourceWithItem_AST.getFirstChild();
              }
              else
              {
                currentAST.child = externalDataSourceWithItem_AST;
              }

              currentAST.advanceChildToEnd();
            }
            break;
          }
        case DATABASE_NAME:
          {
            antlr.collections.AST tmp374_AST = null;
            tmp374_AST = (antlr.collections.AST)astFactory.create(LT(1));
            match(DATABASE_NAME);
            match(EQUALS);
            stringLiteral();
            if (0 == inputState.guessing)
            {
              databaseNameLhspart3 = (antlr.collections.AST)returnAST;
            }
            if (0 == inputState.guessing)
            {
              externalDataSourceWithItem_AST = currentAST.root;
              externalDataSourceWithItem_AST = (antlr.collections.AST)astFactory.make((new antlr.ASTArray(2)).add(tmp374_AST).add(databaseNameLhspart3));

              currentAST.root = externalDataSourceWithItem_AST;
              if (externalDataSourceWithItem_AST != null &&
                externalDataSourceWithItem_AST.getFirstChild() != null)
              {
                currentAST.child = externalDataSourceWithItem_AST.getFirstChild();
              }
              else
              {
                currentAST.child = externalDataSourceWithItem_AST;
              }

              currentAST.advanceChildToEnd();
            }
            break;
          }
        default:
          // Only the eight option keywords handled above start an item, and any other token
          // throws.
          throw new antlr.NoViableAltException(LT(1), getFilename());
      }
      returnAST = externalDataSourceWithItem_AST;
    }

    /// <summary>
    /// Parses one or more full-text index column entries separated by commas and returns them as a
    /// sibling chain headed by the first entry.
    /// </summary>
    public void fulltextIndexColumns() //throws RecognitionException, TokenStreamException
    {
      returnAST = null;
      antlr.ASTPair currentAST = new antlr.ASTPair();
      antlr.collections.AST fulltextIndexColumns_AST = null;

      createFulltextIndexHelper();
      if (0 == inputState.guessing)
      {
        astFactory.addASTChild(ref currentAST, returnAST);
      }
      // The loop continues while a comma follows. Each entry's own trailing options are consumed
      // inside the entry rule, before this check runs.
      for (;;)
      {
        if ((LA(1) == COMMA))
        {
          match(COMMA);
          createFulltextIndexHelper();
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

      fulltextIndexColumns_AST = currentAST.root;
      returnAST = fulltextIndexColumns_AST;
    }

    /// <summary>
    /// Parses four forms: identifier; ( identifier ); ( identifier , FILEGROUP identifier ); and (
    /// FILEGROUP identifier [, identifier] ). make is given null as the root in every case, so the
    /// result is the first non-null part with the others chained as siblings. In the parenthesized
    /// forms, the parentheses and the FILEGROUP keyword are kept as nodes.
    /// </summary>
    public void catalogFilegroupOption() //throws RecognitionException, TokenStreamException
    {
      returnAST = null;
      antlr.ASTPair currentAST = new antlr.ASTPair();
      antlr.collections.AST catalogFilegroupOption_AST = null;
      antlr.IToken  lhs3_0_ = null;
      antlr.collections.AST lhs3_0_AST = null;
      antlr.collections.AST directClauselhspart33 = null;
      antlr.IToken  rp3_0_ = null;
      antlr.collections.AST rp3_0_AST = null;
      antlr.IToken  lhs3_1_ = null;
      antlr.collections.AST lhs3_1_AST = null;
      antlr.IToken  rp3_1_ = null;
      antlr.collections.AST rp3_1_AST = null;
      antlr.collections.AST directClauselhspart35 = null;
      antlr.IToken  lhs3_2_ = null;
      antlr.collections.AST lhs3_2_AST = null;
      antlr.IToken  rw3_0_ = null;
      antlr.collections.AST rw3_0_AST = null;
      antlr.collections.AST directClauselhspart36 = null;
      antlr.IToken  rp3_2_ = null;
      antlr.collections.AST rp3_2_AST = null;
      antlr.collections.AST directClauselhspart37 = null;
      antlr.IToken  rw3_1_ = null;
      antlr.collections.AST rw3_1_AST = null;
      antlr.collections.AST directClauselhspart38 = null;
      antlr.collections.AST secondidentifierlhspart36 = null;

      // A bare identifier is tried first. Its tree alone becomes the result, because the null root
      // entry is skipped.
      if ((tokenSet_2_.member(LA(1))))
      {
        identifier();
        if (0 == inputState.guessing)
        {
          directClauselhspart33 = (antlr.collections.AST)returnAST;
        }
        if (0 == inputState.guessing)
        {
          catalogFilegroupOption_AST = currentAST.root;
          catalogFilegroupOption_AST = (antlr.collections.AST)astFactory.make((new antlr.ASTArray(2)).add(null).add(directClauselhspart33));

          currentAST.root = catalogFilegroupOption_AST;
          if (catalogFilegroupOption_AST != null &&
            catalogFilegroupOption_AST.getFirstChild() != null)
          {
            currentAST.child = catalogFilegroupOption_AST.getFirstChild();
          }
          else
          {
            currentAST.child = catalogFilegroupOption_AST;
          }

          currentAST.advanceChildToEnd();
        }
      }
      else
      {
        // Both parenthesized forms that begin with ( identifier share their first two tokens, so
        // LA(1) and LA(2) cannot tell them apart. A syntactic predicate tries ( identifier )
        // against the input and records whether it matched.
        bool synPredMatched35 = false;
        if (((LA(1) == LPAREN) && (tokenSet_2_.member(LA(2)))))
        {
          // mark saves the input position, and raising guessing makes the nested identifier call
          // skip tree building. After a match or a RecognitionException, rewind and the decrement
          // restore the position and level, so the predicate consumes nothing.
          int _m35 = mark();
          synPredMatched35 = true;
          inputState.guessing++;
          try
          {
            {
              match(LPAREN);
              identifier();
              match(RPAREN);
            }
          }
          catch (antlr.RecognitionException)
          {
            // A failed match inside the predicate only clears the flag; the exception is not
            // passed on.
            synPredMatched35 = false;
          }
          rewind(_m35);
          inputState.guessing--;
        }
        if (synPredMatched35)
        {
          // The predicate succeeded, so the same tokens are now parsed for real. The result is the
          // sibling chain LPAREN -> identifier -> RPAREN.
          lhs3_0_ = LT(1);
          lhs3_0_AST = (antlr.collections.AST)astFactory.create(lhs3_0_);
          match(LPAREN);
          identifier();
          if (0 == inputState.guessing)
          {
            directClauselhspart35 = (antlr.collections.AST)returnAST;
          }
          rp3_0_ = LT(1);
          rp3_0_AST = (antlr.collections.AST)astFactory.create(rp3_0_);
          match(RPAREN);
          if (0 == inputState.guessing)
          {
            catalogFilegroupOption_AST = currentAST.root;
            catalogFilegroupOption_AST = (antlr.collections.AST)astFactory.make((new antlr.ASTArray(4)).add(null).add(lhs3_0_AST).add(directClauselhspart35).add(rp3_0_AST));

            currentAST.root = catalogFilegroupOption_AST;
            if (catalogFilegroupOption_AST != null &&
              catalogFilegroupOption_AST.getFirstChild() != null)
            {
              currentAST.child = catalogFilegroupOption_AST.getFirstChild();
            }
            else
            {
              currentAST.child = catalogFilegroupOption_AST;
            }

            currentAST.advanceChildToEnd();
          }
        }
        else
        {
          // The second predicate checks for ( identifier , which marks the form where the first
          // identifier is followed by a comma and a FILEGROUP clause.
          bool synPredMatched40 = false;
          if (((LA(1) == LPAREN) && (tokenSet_2_.member(LA(2)))))
          {
            int _m40 = mark();
            synPredMatched40 = true;
            inputState.guessing++;
            try
            {
              {
                match(LPAREN);
                identifier();
                match(COMMA);
              }
            }
            catch (antlr.RecognitionException)
            {
              synPredMatched40 = false;
            }
            rewind(_m40);
            inputState.guessing--;
          }
          if (synPredMatched40)
          {
            lhs3_1_ = LT(1);
            lhs3_1_AST = (antlr.collections.AST)astFactory.create(lhs3_1_);
            match(LPAREN);
            identifier();
            if (0 == inputState.guessing)
            {
              directClauselhspart36 = (antlr.collections.AST)returnAST;
            }
            // The comma separates the two parts but is not kept, and FILEGROUP must come right
            // after it.
            match(COMMA);
            rw3_0_ = LT(1);
            rw3_0_AST = (antlr.collections.AST)astFactory.create(rw3_0_);
            match(FILEGROUP);
            identifier();
            if (0 == inputState.guessing)
            {
              directClauselhspart37 = (antlr.collections.AST)returnAST;
            }
            rp3_1_ = LT(1);
            rp3_1_AST = (antlr.collections.AST)astFactory.create(rp3_1_);
            match(RPAREN);
            if (0 == inputState.guessing)
            {
              catalogFilegroupOption_AST = currentAST.root;
              // The result is the chain LPAREN -> first identifier -> FILEGROUP -> second
              // identifier -> RPAREN, with the COMMA dropped.
              catalogFilegroupOption_AST = (antlr.collections.AST)astFactory.make((new antlr.ASTArray(6)).add(null).add(lhs3_1_AST).add(directClauselhspart36).add(rw3_0_AST).add(directClauselhspart37).add(rp3_1_AST));

              currentAST.root = catalogFilegroupOption_AST;
              if (catalogFilegroupOption_AST != null &&
                catalogFilegroupOption_AST.getFirstChild() != null)
              {
                currentAST.child = catalogFilegroupOption_AST.getFirstChild();
              }
              else
              {
                currentAST.child = catalogFilegroupOption_AST;
              }

              currentAST.advanceChildToEnd();
            }
          }
          else if ((LA(1) == LPAREN) && (LA(2) == FILEGROUP))
          {
            // This branch is reached when neither predicate matched and FILEGROUP directly follows
            // the parenthesis; plain two-token lookahead is enough to recognise it.
            lhs3_2_ = LT(1);
            lhs3_2_AST = (antlr.collections.AST)astFactory.create(lhs3_2_);
            match(LPAREN);
            rw3_1_ = LT(1);
            rw3_1_AST = (antlr.collections.AST)astFactory.create(rw3_1_);
            match(FILEGROUP);
            identifier();
            if (0 == inputState.guessing)
            {
              directClauselhspart38 = (antlr.collections.AST)returnAST;
            }
            // An optional , identifier may follow the filegroup name. Otherwise only RPAREN may
            // come next.
            switch (LA(1))
            {
              case COMMA:
                {
                  match(COMMA);
                  identifier();
                  if (0 == inputState.guessing)
                  {
                    secondidentifierlhspart36 = (antlr.collections.AST)returnAST;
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
            rp3_2_ = LT(1);
            rp3_2_AST = (antlr.collections.AST)astFactory.create(rp3_2_);
            match(RPAREN);
            if (0 == inputState.guessing)
            {
              catalogFilegroupOption_AST = currentAST.root;
              // The identifier after the comma is placed before FILEGROUP. So ( FILEGROUP fg , cat
              // ) yields LPAREN -> cat -> FILEGROUP -> fg -> RPAREN, the same order as the ( cat ,
              // FILEGROUP fg ) form. Without it, the chain is LPAREN -> FILEGROUP -> fg -> RPAREN.
              catalogFilegroupOption_AST = (antlr.collections.AST)astFactory.make((new antlr.ASTArray(6)).add(null).add(lhs3_2_AST).add(secondidentifierlhspart36).add(rw3_1_AST).add(directClauselhspart38).add(rp3_2_AST));

              currentAST.root = catalogFilegroupOption_AST;
              if (catalogFilegroupOption_AST != null &&
                catalogFilegroupOption_AST.getFirstChild() != null)
              {
                currentAST.child = catalogFilegroupOption_AST.getFirstChild();
              }
              else
              {
                currentAST.child = catalogFilegroupOption_AST;
              }

              currentAST.advanceChildToEnd();
            }
          }
          else
          {
            // Neither a bare identifier nor any of the three parenthesized forms fits, so the
            // clause is rejected.
            throw new antlr.NoViableAltException(LT(1), getFilename());
          }
        }
      }
      returnAST = catalogFilegroupOption_AST;
    }

    /// <summary>
    /// Parses one or more full-text index options separated by commas and chains them as siblings.
    /// A comma that begins the NO POPULATION suffix is consumed by the option rule itself, so this
    /// loop only sees commas between options.
    /// </summary>
    public void createFulltextIndexOptionList() //throws RecognitionException, TokenStreamException
    {
      returnAST = null;
      antlr.ASTPair currentAST = new antlr.ASTPair();
      antlr.collections.AST createFulltextIndexOptionList_AST = null;

      createFulltextIndexOption();
      if (0 == inputState.guessing)
      {
        astFactory.addASTChild(ref currentAST, returnAST);
      }
      for (;;)
      {
        if ((LA(1) == COMMA))
        {
          match(COMMA);
          createFulltextIndexOption();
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

      createFulltextIndexOptionList_AST = currentAST.root;
      returnAST = createFulltextIndexOptionList_AST;
    }

    /// <summary>
    /// Parses one full-text index option: STOPLIST [=] (OFF | SYSTEM | identifier), CHANGE_TRACKING
    /// [=] (MANUAL | AUTO | OFF) [, NO POPULATION], or SEARCH PROPERTY LIST [=] identifier. The
    /// first two keep their leading keyword as the root over the chosen value tokens. The third
    /// uses a synthetic FulltextIndexSearchPropertyList node as the root over the identifier.
    /// </summary>
    public void createFulltextIndexOption() //throws RecognitionException, TokenStreamException
    {
      returnAST = null;
      antlr.ASTPair currentAST = new antlr.ASTPair();
      antlr.collections.AST createFulltextIndexOption_AST = null;
      antlr.IToken  secondkeywordlhs0_ = null;
      antlr.collections.AST secondkeywordlhs0_AST = null;
      antlr.collections.AST secondidentifierlhspart3 = null;
      antlr.IToken  secondkeywordlhs1_ = null;
      antlr.collections.AST secondkeywordlhs1_AST = null;
      antlr.IToken  secondkeywordlhs1_0_ = null;
      antlr.collections.AST secondkeywordlhs1_0_AST = null;
      antlr.IToken  secondkeywordlhs2_0_ = null;
      antlr.collections.AST secondkeywordlhs2_0_AST = null;
      antlr.IToken  secondkeywordlhs3_0_ = null;
      antlr.collections.AST secondkeywordlhs3_0_AST = null;
      antlr.IToken  secondkeywordlhs4_0_ = null;
      antlr.collections.AST secondkeywordlhs4_0_AST = null;
      antlr.IToken  secondkeywordlhs5_0_ = null;
      antlr.collections.AST secondkeywordlhs5_0_AST = null;
      antlr.IToken  secondkeywordlhs6_0_ = null;
      antlr.collections.AST secondkeywordlhs6_0_AST = null;
      antlr.IToken  secondkeywordlhs7_0_ = null;
      antlr.collections.AST secondkeywordlhs7_0_AST = null;
      antlr.collections.AST searchPropertyListClauselhspart3 = null;

      int alt153 = LA(1);
      switch (alt153)
      {
        case STOPLIST:
          {
            secondkeywordlhs0_ = LT(1);
            secondkeywordlhs0_AST = (antlr.collections.AST)astFactory.create(secondkeywordlhs0_);
            match(STOPLIST);
            // The equals sign is optional and is not put in the tree. Without it, the next token
            // must already be in tokenSet_102_, or parsing fails.
            if ((LA(1) == EQUALS))
            {
              antlr.collections.AST tmp375_AST = null;
              tmp375_AST = (antlr.collections.AST)astFactory.create(LT(1));
              match(EQUALS);
            }
            else if ((tokenSet_102_.member(LA(1))))
            {
            }
            else
            {
              throw new antlr.NoViableAltException(LT(1), getFilename());
            }

            switch (LA(1))
            {
              case OFF:
                {
                  secondkeywordlhs1_ = LT(1);
                  secondkeywordlhs1_AST = (antlr.collections.AST)astFactory.create(secondkeywordlhs1_);
                  match(OFF);
                  break;
                }
              default:
                // SYSTEM is checked before the general identifier set, so it becomes its own token
                // node. Both tests also require the following token to be in tokenSet_103_.
                if (((LA(1) == SYSTEM)) && (tokenSet_103_.member(LA(2))))
                {
                  secondkeywordlhs2_0_ = LT(1);
                  secondkeywordlhs2_0_AST = (antlr.collections.AST)astFactory.create(secondkeywordlhs2_0_);
                  match(SYSTEM);
                }
                else if ((tokenSet_2_.member(LA(1))) && (tokenSet_103_.member(LA(2))))
                {
                  identifier();
                  if (0 == inputState.guessing)
                  {
                    secondidentifierlhspart3 = (antlr.collections.AST)returnAST;
                  }
                }
                else
                {
                  throw new antlr.NoViableAltException(LT(1), getFilename());
                }
                break;
            }
            if (0 == inputState.guessing)
            {
              createFulltextIndexOption_AST = currentAST.root;
              // Only one of the OFF, SYSTEM or identifier entries is non-null, so the tree is
              // STOPLIST with a single child, for example (STOPLIST OFF).
              createFulltextIndexOption_AST = (antlr.collections.AST)astFactory.make((new antlr.ASTArray(4)).add(secondkeywordlhs0_AST).add(secondkeywordlhs1_AST).add(secondkeywordlhs2_0_AST).add(secondidentifierlhspart3));

              currentAST.root = createFulltextIndexOption_AST;
              if (createFulltextIndexOption_AST != null &&
                createFulltextIndexOption_AST.getFirstChild() != null)
              {
                currentAST.child = createFulltextIndexOption_AST.getFirstChild();
              }
              else
              {
                currentAST.child = createFulltextIndexOption_AST;
              }

              currentAST.advanceChildToEnd();
            }
            break;
          }
        case CHANGE_TRACKING:
          {
            secondkeywordlhs3_0_ = LT(1);
            secondkeywordlhs3_0_AST = (antlr.collections.AST)astFactory.create(secondkeywordlhs3_0_);
            match(CHANGE_TRACKING);
            {
              // The optional EQUALS is consumed here. MANUAL, AUTO and OFF are let through
              // untouched so the mode switch below can match them.
              switch (LA(1))
              {
                case EQUALS:
                  {
                    {
                      antlr.collections.AST tmp376_AST = null;
                      tmp376_AST = (antlr.collections.AST)astFactory.create(LT(1));
                      match(EQUALS);
                    }
                    break;
                  }
                case MANUAL:
                case AUTO:
                case OFF:
                  {
                    break;
                  }
                default:
                  throw new antlr.NoViableAltException(LT(1), getFilename());
              }
            }
            {
              // Exactly one of the three modes is required, and each fills its own variable.
              switch (LA(1))
              {
                case MANUAL:
                  {
                    secondkeywordlhs1_0_ = LT(1);
                    secondkeywordlhs1_0_AST = (antlr.collections.AST)astFactory.create(secondkeywordlhs1_0_);
                    match(MANUAL);
                    break;
                  }
                case AUTO:
                  {
                    secondkeywordlhs4_0_ = LT(1);
                    secondkeywordlhs4_0_AST = (antlr.collections.AST)astFactory.create(secondkeywordlhs4_0_);
                    match(AUTO);
                    break;
                  }
                case OFF:
                  {
                    secondkeywordlhs5_0_ = LT(1);
                    secondkeywordlhs5_0_AST = (antlr.collections.AST)astFactory.create(secondkeywordlhs5_0_);
                    match(OFF);
                    break;
                  }
                default:
                  throw new antlr.NoViableAltException(LT(1), getFilename());
              }
            }
            {
              // A comma followed by NO belongs to this option as the NO POPULATION suffix. A comma
              // followed by anything else is left for the list rule, which is why two tokens are
              // examined. Otherwise the next two tokens must fit tokenSet_103_ and tokenSet_12_,
              // or parsing fails.
              if ((LA(1) == COMMA) && (LA(2) == NO))
              {
                match(COMMA);
                secondkeywordlhs6_0_ = LT(1);
                secondkeywordlhs6_0_AST = (antlr.collections.AST)astFactory.create(secondkeywordlhs6_0_);
                match(NO);
                secondkeywordlhs7_0_ = LT(1);
                secondkeywordlhs7_0_AST = (antlr.collections.AST)astFactory.create(secondkeywordlhs7_0_);
                match(POPULATION);
              }
              else if ((tokenSet_103_.member(LA(1))) && (tokenSet_12_.member(LA(2))))
              {
              }
              else
              {
                throw new antlr.NoViableAltException(LT(1), getFilename());
              }
            }
            if (0 == inputState.guessing)
            {
              createFulltextIndexOption_AST = currentAST.root;
              // For example, CHANGE_TRACKING = AUTO, NO POPULATION gives CHANGE_TRACKING with the
              // children AUTO, NO and POPULATION; the unused mode variables are null and skipped.
              createFulltextIndexOption_AST = (antlr.collections.AST)astFactory.make((new antlr.ASTArray(6)).add(secondkeywordlhs3_0_AST).add(secondkeywordlhs1_0_AST).add(secondkeywordlhs4_0_AST).add(secondkeywordlhs5_0_AST).add(secondkeywordlhs6_0_AST).add(secondkeywordlhs7_0_AST));

              currentAST.root = createFulltextIndexOption_AST;
              if (createFulltextIndexOption_AST != null &&
                createFulltextIndexOption_AST.getFirstChild() != null)
              {
                currentAST.child = createFulltextIndexOption_AST.getFirstChild();
              }
              else
              {
                currentAST.child = createFulltextIndexOption_AST;
              }

              currentAST.advanceChildToEnd();
            }
            break;
          }
        case SEARCH:
          {
            antlr.collections.AST tmp377_AST = null;
            // Nodes are created for SEARCH, PROPERTY and LIST, but the tree below does not use
            // them.
            tmp377_AST = (antlr.collections.AST)astFactory.create(LT(1));
            match(SEARCH);
            antlr.collections.AST tmp378_AST = null;
            tmp378_AST = (antlr.collections.AST)astFactory.create(LT(1));
            match(PROPERTY);
            antlr.collections.AST tmp379_AST = null;
            tmp379_AST = (antlr.collections.AST)astFactory.create(LT(1));
            match(LIST);
            {
              // The equals sign is optional here too. Without it, the identifier must start
              // immediately.
              if ((LA(1) == EQUALS))
              {
                antlr.collections.AST tmp380_AST = null;
                tmp380_AST = (antlr.collections.AST)astFactory.create(LT(1));
                match(EQUALS);
              }
              else if ((tokenSet_2_.member(LA(1))))
              {
              }
              else
              {
                throw new antlr.NoViableAltException(LT(1), getFilename());
              }

            }
            identifier();
            if (0 == inputState.guessing)
            {
              searchPropertyListClauselhspart3 = (antlr.collections.AST)returnAST;
            }
            if (0 == inputState.guessing)
            {
              createFulltextIndexOption_AST = currentAST.root;
              // A new node of type FulltextIndexSearchPropertyList, with that same text, stands in
              // for the three keywords as the root over the list identifier.
              createFulltextIndexOption_AST = (antlr.collections.AST)astFactory.make((new antlr.ASTArray(2)).add(astFactory.create(FulltextIndexSearchPropertyList, "FulltextIndexSearchPropertyList")).add(searchPropertyListClauselhspart3));

              currentAST.root = createFulltextIndexOption_AST;
              if (createFulltextIndexOption_AST != null &&
                createFulltextIndexOption_AST.getFirstChild() != null)
              {
                currentAST.child = createFulltextIndexOption_AST.getFirstChild();
              }
              else
              {
                currentAST.child = createFulltextIndexOption_AST;
              }

              currentAST.advanceChildToEnd();
            }
            break;
          }
        default:
          throw new antlr.NoViableAltException(LT(1), getFilename());
      }
      returnAST = createFulltextIndexOption_AST;
    }

    /// <summary>
    /// Parses one column entry: an identifier followed by zero or more column options. The root is
    /// a synthetic FulltextIndexColumn node whose first child is the column and whose later
    /// children are the options. With no options the option result is null, and only the column
    /// child remains.
    /// </summary>
    public void createFulltextIndexHelper() //throws RecognitionException, TokenStreamException
    {
      returnAST = null;
      antlr.ASTPair currentAST = new antlr.ASTPair();
      antlr.collections.AST createFulltextIndexHelper_AST = null;
      antlr.collections.AST columnlhspart3 = null;
      antlr.collections.AST columnOptionslhspart3 = null;

      identifier();
      if (0 == inputState.guessing)
      {
        columnlhspart3 = (antlr.collections.AST)returnAST;
      }
      // The option list rule returns a sibling chain. make walks to its end, so every option
      // becomes a child, not only the first.
      createFulltextColumnOptionList();
      if (0 == inputState.guessing)
      {
        columnOptionslhspart3 = (antlr.collections.AST)returnAST;
      }
      if (0 == inputState.guessing)
      {
        createFulltextIndexHelper_AST = currentAST.root;
        createFulltextIndexHelper_AST = (antlr.collections.AST)astFactory.make((new antlr.ASTArray(3)).add(astFactory.create(FulltextIndexColumn, "FulltextIndexColumn")).add(columnlhspart3).add(columnOptionslhspart3));

        currentAST.root = createFulltextIndexHelper_AST;
        if (createFulltextIndexHelper_AST != null &&
          createFulltextIndexHelper_AST.getFirstChild() != null)
        {
          currentAST.child = createFulltextIndexHelper_AST.getFirstChild();
        }
        else
        {
          currentAST.child = createFulltextIndexHelper_AST;
        }

        currentAST.advanceChildToEnd();
      }
      returnAST = createFulltextIndexHelper_AST;
    }

    /// <summary>
    /// Collects column options while the next two tokens fit tokenSet_104_ and tokenSet_105_,
    /// chaining them as siblings. The loop may run zero times, in which case returnAST is null.
    /// </summary>
    public void createFulltextColumnOptionList() //throws RecognitionException, TokenStreamException
    {
      returnAST = null;
      antlr.ASTPair currentAST = new antlr.ASTPair();
      antlr.collections.AST createFulltextColumnOptionList_AST = null;

      while ((tokenSet_104_.member(LA(1))) && (tokenSet_105_.member(LA(2))))
      {
        createFulltextColumnOption();
        if (0 == inputState.guessing)
        {
          astFactory.addASTChild(ref currentAST, returnAST);
        }
      }
      createFulltextColumnOptionList_AST = currentAST.root;
      returnAST = createFulltextColumnOptionList_AST;
    }

    /// <summary>
    /// Parses one column option: TYPE COLUMN identifier; LANGUAGE followed by an integer, hex
    /// literal, string literal or identifier; or STATISTICAL_SEMANTICS with an optional ADD or DROP
    /// before it. Each form yields a root with at most one child.
    /// </summary>
    public void createFulltextColumnOption() //throws RecognitionException, TokenStreamException
    {
      returnAST = null;
      antlr.ASTPair currentAST = new antlr.ASTPair();
      antlr.collections.AST createFulltextColumnOption_AST = null;
      antlr.IToken  lhskeyword3_0_ = null;
      antlr.collections.AST lhskeyword3_0_AST = null;
      antlr.IToken  lhskeyword3_1_ = null;
      antlr.collections.AST lhskeyword3_1_AST = null;
      antlr.collections.AST identifierlhspart3 = null;
      antlr.collections.AST strVariable = null;
      antlr.IToken  lcidToken = null;
      antlr.collections.AST lcidToken_AST = null;
      antlr.IToken  lcidhexToken = null;
      antlr.collections.AST lcidhexToken_AST = null;
      antlr.collections.AST lcidlangIdentifier = null;
      antlr.collections.AST keywordlhskeyword = null;
      antlr.IToken  lhskeyword2_0_ = null;
      antlr.collections.AST lhskeyword2_0_AST = null;
      antlr.IToken  lhskeyword2_1_ = null;
      antlr.collections.AST lhskeyword2_1_AST = null;
      antlr.IToken  statSemanticsToken = null;
      antlr.collections.AST statSemanticsToken_AST = null;

      switch (LA(1))
      {
        case TYPE:
          {
            lhskeyword3_0_ = LT(1);
            lhskeyword3_0_AST = (antlr.collections.AST)astFactory.create(lhskeyword3_0_);
            match(TYPE);
            lhskeyword3_1_ = LT(1);
            lhskeyword3_1_AST = (antlr.collections.AST)astFactory.create(lhskeyword3_1_);
            match(COLUMN);
            identifier();
            if (0 == inputState.guessing)
            {
              identifierlhspart3 = (antlr.collections.AST)returnAST;
            }
            if (0 == inputState.guessing)
            {
              createFulltextColumnOption_AST = currentAST.root;
              // NodeByCombiningTokens turns TYPE and COLUMN into a single TypeColumn node, which
              // becomes the root over the type column identifier.
              createFulltextColumnOption_AST = (antlr.collections.AST)astFactory.make((new antlr.ASTArray(2)).add(NodeByCombiningTokens(TypeColumn, new antlr.collections.AST[] {lhskeyword3_0_AST, lhskeyword3_1_AST})).add(identifierlhspart3));

              currentAST.root = createFulltextColumnOption_AST;
              if (createFulltextColumnOption_AST != null &&
                createFulltextColumnOption_AST.getFirstChild() != null)
              {
                currentAST.child = createFulltextColumnOption_AST.getFirstChild();
              }
              else
              {
                currentAST.child = createFulltextColumnOption_AST;
              }

              currentAST.advanceChildToEnd();
            }
            break;
          }
        case LANGUAGE:
          {
            antlr.collections.AST tmp381_AST = null;
            tmp381_AST = (antlr.collections.AST)astFactory.create(LT(1));
            // The LANGUAGE token node is kept as the future root before match moves past it.
            keywordlhskeyword = tmp381_AST;
            match(LANGUAGE);
            // The language value can be written in four ways, and each way fills its own variable.
            switch (LA(1))
            {
              case Integer:
                {
                  lcidToken = LT(1);
                  lcidToken_AST = (antlr.collections.AST)astFactory.create(lcidToken);
                  match(Integer);
                  break;
                }
              case HexLiteral:
                {
                  lcidhexToken = LT(1);
                  lcidhexToken_AST = (antlr.collections.AST)astFactory.create(lcidhexToken);
                  match(HexLiteral);
                  break;
                }
              default:
                // This is a range test on token type numbers: any type from ASCIIStringLiteral to
                // UnicodeStringLiteral inclusive counts as a string literal here.
                if (((LA(1) >= ASCIIStringLiteral && LA(1) <= UnicodeStringLiteral)))
                {
                  stringLiteral();
                  if (0 == inputState.guessing)
                  {
                    strVariable = (antlr.collections.AST)returnAST;
                  }
                }
                else if ((tokenSet_2_.member(LA(1))))
                {
                  // An identifier is accepted only when the string-literal range did not match
                  // first.
                  identifier();
                  if (0 == inputState.guessing)
                  {
                    lcidlangIdentifier = (antlr.collections.AST)returnAST;
                  }
                }
                else
                {
                  throw new antlr.NoViableAltException(LT(1), getFilename());
                }
                break;
            }
            if (0 == inputState.guessing)
            {
              createFulltextColumnOption_AST = currentAST.root;
              antlr.collections.AST strLcidIdentifierAST = null;
              // An identifier language value is turned into a string literal node. Its text is
              // wrapped in single quotes (for example English becomes 'English') and passed to
              // Syntax.Name.RemoveQuotesFromIdentifier. The returned text becomes the text of a
              // new ASCIIStringLiteral node.
              if (lcidlangIdentifier != null)
              {
                string strNoQuotesLiteralValue = Syntax.Name.RemoveQuotesFromIdentifier("'" + lcidlangIdentifier.getText() + "'");
                strLcidIdentifierAST = (antlr.collections.AST)astFactory.make((new antlr.ASTArray(1)).add(astFactory.create(ASCIIStringLiteral, strNoQuotesLiteralValue)));
              }
              // Only one of the four value entries is non-null, so the tree is LANGUAGE with a
              // single child. For an identifier value, that child is the converted literal, not
              // the identifier's own tree.
              createFulltextColumnOption_AST = (antlr.collections.AST)astFactory.make((new antlr.ASTArray(5)).add(keywordlhskeyword).add(strVariable).add(lcidToken_AST).add(lcidhexToken_AST).add(strLcidIdentifierAST));

              currentAST.root = createFulltextColumnOption_AST;
              if (createFulltextColumnOption_AST != null &&
                createFulltextColumnOption_AST.getFirstChild() != null)
              {
                currentAST.child = createFulltextColumnOption_AST.getFirstChild();
              }
              else
              {
                currentAST.child = createFulltextColumnOption_AST;
              }

              currentAST.advanceChildToEnd();
            }
            break;
          }
        case ADD:
        case DROP:
        case STATISTICAL_SEMANTICS:
          {
            // ADD and DROP are optional prefixes. On STATISTICAL_SEMANTICS this switch consumes
            // nothing, and the keyword is matched just below.
            switch (LA(1))
            {
              case ADD:
                {
                  lhskeyword2_0_ = LT(1);
                  lhskeyword2_0_AST = (antlr.collections.AST)astFactory.create(lhskeyword2_0_);
                  match(ADD);
                  break;
                }
              case DROP:
                {
                  lhskeyword2_1_ = LT(1);
                  lhskeyword2_1_AST = (antlr.collections.AST)astFactory.create(lhskeyword2_1_);
                  match(DROP);
                  break;
                }
              case STATISTICAL_SEMANTICS:
                {
                  break;
                }
              default:
                throw new antlr.NoViableAltException(LT(1), getFilename());
            }
            statSemanticsToken = LT(1);
            statSemanticsToken_AST = (antlr.collections.AST)astFactory.create(statSemanticsToken);
            match(STATISTICAL_SEMANTICS);
            if (0 == inputState.guessing)
            {
              createFulltextColumnOption_AST = currentAST.root;
              // STATISTICAL_SEMANTICS becomes the root, with ADD or DROP as its child when
              // present. For example, ADD STATISTICAL_SEMANTICS gives (STATISTICAL_SEMANTICS ADD),
              // and a bare keyword has no child.
              createFulltextColumnOption_AST = (antlr.collections.AST)astFactory.make((new antlr.ASTArray(3)).add(statSemanticsToken_AST).add(lhskeyword2_0_AST).add(lhskeyword2_1_AST));

              currentAST.root = createFulltextColumnOption_AST;
              if (createFulltextColumnOption_AST != null &&
                createFulltextColumnOption_AST.getFirstChild() != null)
              {
                currentAST.child = createFulltextColumnOption_AST.getFirstChild();
              }
              else
              {
                currentAST.child = createFulltextColumnOption_AST;
              }

              currentAST.advanceChildToEnd();
            }
            break;
          }
        default:
          // Only TYPE, LANGUAGE, ADD, DROP and STATISTICAL_SEMANTICS can start a column option.
          throw new antlr.NoViableAltException(LT(1), getFilename());
      }
      returnAST = createFulltextColumnOption_AST;
    }
  }
}
