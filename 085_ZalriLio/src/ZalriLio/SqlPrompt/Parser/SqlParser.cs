/*
 * SqlParser drives a lexer and a TreeConstructor that share one server-specific grammar: each
 * parse resets both, lexes the source and feeds every token except whitespace, comments and
 * unrecognised tokens into the constructor, which keeps an IterationStack of candidate SqlTree
 * derivations. The prompting Parse overload captures that stack reference when it meets the token
 * that covers the cursor, and records the typed prefix as a filter. GetCandidateList and
 * GetParameterHints depend on that capture: they install the captured stack, call Prompt with the
 * filter, then walk each tree upward to gather candidates or parameter details. TrivialToken is a
 * small IToken implementation whose span can be moved.
 */
using System;
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Objects;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Parser.Lexer;
using ZalriLio.Shared.Utils.Collections;
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Parser.CustomNonterminalNodes;
using ZalriLio.SqlPrompt.Parser.Names;
using System.Linq;
using ZalriLio.SqlPrompt.Parser;
using ZalriLio.SqlPrompt.Parser.sqlMonsterNameSpace;

namespace ZalriLio.SqlPrompt.Parser {
    using ServerType = ZalriLio.SqlPrompt.Metadata.ServerType;
    using SourceCodeReader = ZalriLio.SqlPrompt.Format.SourceCodeReader;
    using ISqlParser = ZalriLio.SqlPrompt.Parser.ISqlParser;

    /// <summary>
    /// Instances of this can be used for parsing sqlprompt.
    /// </summary>
    public class SqlParser : ISqlParser {
        #region private const definitions

        /// <summary>
        /// Static, so it is shared by every SqlParser instance; GetCandidateList holds it for its
        /// whole run, so only one candidate computation runs at a time across all parsers.
        /// </summary>
        public static object s_ParseLock = new Object();
        private TreeConstructor m_treeCons;
        private ILexer<int, int> m_lexer;
        private SqlGrammar m_grammar;

        /// <summary>
        /// Set only by the seven-argument Parse: null when the prompt point falls in a comment or
        /// string, otherwise the constructor's IterationStack as captured at the covering token, or
        /// at end of input when no token covers the offset.
        /// </summary>
        private IStack<SqlTree> m_PromptingStack;
        #endregion

        /// <summary>
        /// Sets up the RE-grammar for the given server type.
        /// </summary>
        /// <param name="serverType">Any of the sqlserver server types</param>
        public SqlParser(ServerType serverType) {

            // HasParameters and GetCandidateList read nonterminal IDs and the single-select
            // nonterminal from this same grammar instance.
            m_grammar = SqlGrammar.GetGrammar(serverType);

            // The -1 here is the same value Reset passes back in, so a reset constructor starts
            // the way a new one does.
            m_treeCons = new TreeConstructor(m_grammar, -1);

            //we tend to switch to failsafe recovery, once we are promptlist gathering mode only.
            m_treeCons.UseFailSafeRecovery = true;

            // Built for the same server type as the grammar; token IDs from it are compared
            // against sqlMonster values and the grammar's keyword table.
            m_lexer = new SqlLexer(serverType);
        }

        public string DumpDebugInfo() {
            return m_treeCons.DumpDebugInfo();
        }

        public void Reset() {
            // Both halves are reset before every parse, so no tokens or trees from an earlier
            // source survive.
            m_lexer.Reset();
            m_treeCons.Reset(-1);
        }

        public void SetSource(string source,int startingshift) {
            // startingshift goes straight to the lexer; per the GetCandidateList docs it must be
            // zero unless earlier code influences the parse.
            m_lexer.SetSource(source,startingshift);
        }
        

        public IdentifierTerminalNode GetNodeAt(int offset) {
            // Returns the first identifier node in the top tree's TreeStack whose span contains
            // offset. The early null return relies on nodes appearing with falling end positions,
            // so once one ends before offset no later node can contain it.
            foreach (ITreeNode curTreeNode in m_treeCons.IterationStack.Peek().TreeStack) {
                if (curTreeNode.NodeType == (int)sqlMonster.identifier && curTreeNode.IsInside(offset)) {
                    return (IdentifierTerminalNode)curTreeNode;
                }
                else if (curTreeNode.End < offset) {
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Runs the prompting parse, gives up with false when the cursor sits in a comment or
        /// string, otherwise prompts against the captured stack and lets HasParameters locate the
        /// function or procedure name and parameter position.
        /// </summary>
        public Boolean GetParameterHints(String input, int offset, ref ITreeNode nameTail, ref Int32 paramIndex) {
            String Temp;

            m_treeCons.Database = DefaultDatabase;

            IDatabaseCandidate candidate;
            IToken<int, int> lexerToken;
            Parse(input, offset, 0, out Temp, out candidate, out lexerToken);
            if (m_PromptingStack == null) {
                return false;
            }

            m_treeCons.IterationStack = m_PromptingStack;
            m_treeCons.Prompt(Temp, offset);

            return this.HasParameters(ref nameTail, ref paramIndex);
        } //end getParameterhints

        /// <summary>
        /// The first tree whose top node has a parameter or parameterrowset ancestor decides the
        /// result; trees without one are skipped. nameTail ends as the deepest or rightmost node of
        /// the name part, and paramIndex is raised, not reset except in the procedure branch, by
        /// each parameter sibling after the found node: with two such siblings an incoming 0
        /// becomes 2.
        /// </summary>
        public Boolean HasParameters(ref ITreeNode nameTail, ref Int32 paramIndex) {
            Int32 paramid = m_grammar.GrammarPrimitives.Nonterminals("parameter").GrammarElementID;
            Int32 paramRowSetId = m_grammar.GrammarPrimitives.Nonterminals("parameterrowset").GrammarElementID;
            Int32 builtInFunctionId = m_grammar.GrammarPrimitives.Nonterminals("builtinfunction").GrammarElementID;
            Int32 scalarBuiltInFunctionsId = m_grammar.GrammarPrimitives.Nonterminals("scalarbuiltinfunctions").GrammarElementID;
            int rowsetFunctionId = m_grammar.GrammarPrimitives.Nonterminals("rowsetfunction").GrammarElementID;

            ITreeNode paramRowsetTree, literTemp;

            // Any exception thrown while walking Parent or Sibling links gives false rather than
            // reaching the caller.
            try {
                foreach (SqlTree tree in m_treeCons.IterationStack) {
                    paramRowsetTree = NodeProcessor.GetNTAncestorOfType(tree.Top, new int[] {paramid, paramRowSetId});
                    if (paramRowsetTree == null) {
                        continue;
                    }
                    // A built-in function two levels up means the name sits beside the parent; the
                    // loop follows Sibling links to the last one.
                    if (paramRowsetTree.Parent.Parent != null && paramRowsetTree.Parent.Parent.NodeType == builtInFunctionId) { //builtin funciton
                        nameTail = paramRowsetTree.Parent.Sibling;
                        while (nameTail.Sibling != null) {
                            nameTail = nameTail.Sibling;
                        }
                    }
                    else if (paramRowsetTree.Parent.NodeType == builtInFunctionId || paramRowsetTree.Parent.NodeType == rowsetFunctionId) {
                        nameTail = paramRowsetTree.Sibling;
                        while (nameTail.Sibling != null) {
                            nameTail = nameTail.Sibling;
                        }
                    }
                    else if (paramRowsetTree.Parent.Parent.NodeType == scalarBuiltInFunctionsId) {
                            nameTail = paramRowsetTree.Parent.Sibling;
                            while (nameTail.Sibling != null) {
                                nameTail = nameTail.Sibling;
                            }
                    }
                    else {
                        // Fallback treated as a stored procedure call: the name is reached two
                        // siblings past the parent and then down through LastChild links as far as
                        // they go.
                        nameTail = paramRowsetTree.Parent.Sibling.Sibling.LastChild; //sproc
                        while (nameTail.LastChild != null) {
                            nameTail = nameTail.LastChild;
                        }
                        // This discards the caller's value, but the loop below still adds any
                        // parameter siblings found after the node.
                        paramIndex = 0; //no parameter allow in sproc prompting
                }
                    for (literTemp = paramRowsetTree.Sibling; literTemp != null; literTemp = literTemp.Sibling) {
                        if (literTemp.NodeType == paramid || literTemp.NodeType == paramRowSetId) {
                            paramIndex++;
                        }
                    }
                    return true;
                }
            } catch (Exception) {
                return false;
            }

            return false;
        }//end getParameterindex

        #region Public methods

        /// <summary>
        /// Runs a plain parse, then wraps up the top tree and returns the first node in its
        /// TreeStack containing offset, using the same early stop as GetNodeAt.
        /// </summary>
        public void Parse(string source, int offset, out ITreeNode result) {
            Parse(source);
            result = null;
            // When every derivation died, result stays null and no tree is wrapped up.
            if (m_treeCons.IterationStack.IsEmpty) {
                return;
            }

            m_treeCons.IterationStack.Peek().Wrapup();

            foreach (ITreeNode n in m_treeCons.IterationStack.Peek().TreeStack) {
                if (n.IsInside(offset)) {
                    result = n;
                    return;
                }
                else if (n.End < offset) {
                    return;
                }
            }
        }

        public bool UseErrorRecovery
        {
            get { return m_treeCons.UseFailSafeRecovery;}
            set { m_treeCons.UseFailSafeRecovery = value; }
        }

        /// <summary>
        /// Determines whether the use of blue squigglies was necessary to make trees complete
        /// </summary>
        public bool HadToUseBlueSquigglies
        {
            get { return m_treeCons.HadToUseBlueSquigglies; }
        }


        /// <summary>
        /// Returns true only with no parse error and exactly one surviving tree; two derivations
        /// give false even when no error was raised.
        /// </summary>
        public bool Parse(String source) {

            Reset();
            SetSource(source, 0);

            while (m_lexer.GetNext()) {
                IToken<int, int> token = m_lexer.Current;
                // Trivia and unrecognised tokens are never fed, so the grammar only sees
                // significant tokens.
                if (token.TokenID == (int)sqlMonster.whitespace || token.TokenID == (int)sqlMonster.longSingleLineComment || token.TokenID == (int)sqlMonster.shortSingleLineComment || token.TokenID == (int)sqlMonster.multiLineComment || token.TokenID == (int)sqlMonster.unrecognisedtoken) {

                    //slip these tokens - they *should* get attached to the tree anyway.
                } else {
                    m_treeCons.FeedToken(token, 0);
                }

                //if there's an error, we either go into error recovery (default)
                //or stop parsing, if error recovery has been disabled.
                if (!m_treeCons.UseFailSafeRecovery && !String.IsNullOrEmpty(m_treeCons.ParseError))
                        break;
                
            }
            return String.IsNullOrEmpty(m_treeCons.ParseError) && m_treeCons.NumTrees == 1;
        }


        public int NumberOfTrees() {
            return m_treeCons.NumTrees;
        }

        public string ParseError {
            get { return m_treeCons.ParseError; }
        }

        public IDatabaseCandidate DefaultDatabase {
            get {
                return m_treeCons.Database;
            }
            set {
                m_treeCons.Database = value;
            }
        }

        public IStack<SqlTree> PromptingStack
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return m_PromptingStack; }
        }
        /// <summary>
        /// Prompting parse: like Parse(string) it feeds only significant tokens, but it also finds
        /// the token covering offset, captures the stack and filter there, and stops collector
        /// ancestors before the rest of the source is fed.
        /// </summary>
        public void Parse(string source, int offset, int startingShift, out String filter, out IDatabaseCandidate db, out IToken<int, int> lexerToken) {
            lexerToken = null;
            db = DefaultDatabase;

            // The default database's metadata is loaded on demand before parsing begins.
            if ((DefaultDatabase != null ) && (!DefaultDatabase.IsLoaded)) DefaultDatabase.Load();

            Reset();
            SetSource(source,startingShift);

            // Cleared up front so a stack from an earlier call cannot leak into this result.
            m_PromptingStack = null;

            bool promptTokenFound = false;
            bool hitCommentOrString = false;
            filter = "";
            while (m_lexer.GetNext()) {

                IToken<int, int> token = m_lexer.Current;
                // Span check is inclusive at both ends: a token spanning 10 to 14 covers offsets
                // 10 through 14, and only the first covering token counts.
                if ( !promptTokenFound && token.Start <= offset && token.End >= offset) {

                    // A token strictly around the cursor always qualifies; one ending exactly at
                    // the cursor qualifies only for the listed kinds. For "a," with the cursor
                    // after the comma, the comma is passed over and the next token starting at
                    // that offset becomes the prompt token.
                    if (token.End != offset || token.TokenID == (int) sqlMonster.unrecognisedtoken || token.TokenID == (int) sqlMonster.longSingleLineComment || token.TokenID == (int) sqlMonster.shortSingleLineComment ||
                        token.TokenID == (int) sqlMonster.identifier || token.TokenID == (int) sqlMonster.whitespace || token.TokenID == (int) sqlMonster.multiLineComment ||
                        token.TokenID == (int) sqlMonster.start || m_grammar.Tokens.IsKeyword(token.TokenID)

                        ) {
                        if (m_grammar.Tokens.IsCommentOrString(token)) {
                            hitCommentOrString = true;
                        }
                        // Captured before the covering token itself is fed, so prompting sees the
                        // parse state just before the word being typed.
                        m_PromptingStack = m_treeCons.IterationStack;
                        lexerToken = token;

                        promptTokenFound = true;

                        // Each ICandidateCollector ancestor of the top node, nearest first, is
                        // told to stop collecting before the remaining tokens are fed.
                        ICandidateCollector p =
                            NodeProcessor.GetAncestorOfType<ICandidateCollector>(m_treeCons.IterationStack.Peek().Top);
                        while (p != null) {
                            p.StopCollecting();
                            p = NodeProcessor.GetAncestorOfType<ICandidateCollector>(((ITreeNode)p).Parent);
                        }

                        db = m_treeCons.Database;

                        if (token.TokenID != (int) sqlMonster.whitespace) {
                            // The filter is the token text before the cursor: a token "Customers"
                            // starting at 20 with offset 24 gives "Cust". Whitespace leaves the
                            // filter empty.
                            filter = token.Text.Substring(0, offset - token.Start);
                        }
                    }

                    // The covering token is still fed to the constructor unless it is trivia, just
                    // as in the else branch.
                    if (token.TokenID != (int) sqlMonster.whitespace && token.TokenID != (int) sqlMonster.longSingleLineComment && token.TokenID != (int) sqlMonster.shortSingleLineComment && token.TokenID != (int) sqlMonster.multiLineComment && token.TokenID != (int) sqlMonster.unrecognisedtoken) {

                        m_treeCons.FeedToken(m_lexer.Current, 0);
                    }
                } else {
                    if (token.TokenID != (int) sqlMonster.whitespace && token.TokenID != (int) sqlMonster.longSingleLineComment && token.TokenID != (int) sqlMonster.shortSingleLineComment && token.TokenID != (int) sqlMonster.multiLineComment && token.TokenID != (int) sqlMonster.unrecognisedtoken) {

                        m_treeCons.FeedToken(m_lexer.Current, 0);
                    }
                }
                // Lexing stops early once no derivation survives, since further tokens could not
                // be attached.
                if (m_treeCons.NumTrees == 0)
                    break;
            }

            // Inside a comment or string the stack is dropped and no tree is wrapped up;
            // GetCandidateList then returns an empty suggestion set.
            if (hitCommentOrString) {
                m_PromptingStack = null;
                return;
            }
            // No covering token, such as an offset past the last token: the final stack and
            // database are used instead.
            if (!promptTokenFound) {
                db = m_treeCons.Database;
                m_PromptingStack = m_treeCons.IterationStack;
            }
            foreach (SqlTree tree in m_treeCons.IterationStack) {
                tree.Wrapup();
            }
        }

        /// <summary>
        /// Given source code and a position in that source to prompt from, this function figures out a set of 
        /// candidates that would be logical to prompt with at that location, with respect to the common SqlPrompt
        /// list.
        /// </summary>
        /// <param name="source">The SiurceCode</param>
        /// <param name="offset">The position at which to prompt - if the code's Insert() was already called, this should be newEditPoint+tobeinserted.Length</param>
        /// <param name="startingshift">has do be zero if there's no code before source that somehoe influences the parse</param>
        /// <param name="caseSensitive">determines whether matching (localisation mostly) should be case sensitive</param>
        /// <returns>The candidate suggestions found for that location</returns>
        public IParserCandidateSuggestions GetCandidateList(string source, int offset, int startingshift, bool caseSensitive) {
            // Held for the whole method because it swaps the tree constructor's IterationStack and
            // relies on the captured stack staying put.
            lock (s_ParseLock) {
                IToken<int, int> lexerToken;
                string filter;

                IDictionary<SqlPromptObjectType, IBasicTreeNode> cand = new Dictionary<SqlPromptObjectType, IBasicTreeNode>();
                List<ICandidate> localCandidates = new List<ICandidate>();
                List<IColumnCandidate> wildcardExpansion = new List<IColumnCandidate>();

                IDatabaseCandidate db;
                Parse(source, offset, startingshift, out filter, out db, out lexerToken);
                //If m_PromptingStack is null here, we're filtering against a comment or string.
                if (m_PromptingStack == null || m_PromptingStack.Count <= 0) {
                    // Only the offset and covering token are reported when the cursor is in a
                    // comment or string or no tree survived.
                    return new ParserCandidateSuggestions(offset, lexerToken);
                }
                // Saved here and restored just before returning, after prompting against the
                // captured stack.
                IStack<SqlTree> temp = m_treeCons.IterationStack;
                m_treeCons.IterationStack = m_PromptingStack;

                //Even if the top__ node isn't a select nonterminal. i.e. An expandable column, it will be the column name.
                //However at the moment, the nearest select will be able to do this, so take the performance short cut.
                SelectStatement selectstatement = NodeProcessor.GetNTAncestorOfType(m_treeCons.IterationStack.Peek().Top, new[] { m_grammar.SingleSelectNT }) as SelectStatement;

                // Wildcard expansion is built only when the nearest single select agrees that a
                // column picker applies at the top node.
                if (selectstatement != null) {
                    if (selectstatement.ShowColumnPicker(m_treeCons.IterationStack.Peek().Top)) {
                        wildcardExpansion.AddRange(selectstatement.WildcardExpansion());
                    }
                }

                ITreeNode top_ = PromptingStack.Peek().Top;
                // An asterisk ending at the cursor yields a wildcard candidate: inside a select
                // list it uses the select's expansion; as a qualified star it reaches the
                // qualifier through asterisk, period and the next Sibling, then offers that
                // identifier candidate's column children with an empty filter.
                if (top_.NodeType == (int) sqlMonster.asterisk) {
                    if (top_.End == offset) {
                        if (PromptingStack.Peek().Top.Parent.IsNamed("selectlistcontent")) {
                            localCandidates.Add(new WildCardCandidate(wildcardExpansion, top_, false));
                        } else if (top_.Sibling.NodeType == (int) sqlMonster.periodTerminal && PromptingStack.Peek().Top.Parent.IsNamed("expressioncolumname")) {
                            if (top_.Sibling.Sibling != null) {
                                IdentifierTerminalNode n;
                                n = top_.Sibling.Sibling.LastChild as IdentifierTerminalNode;
                                if (n != null) {
                                    if (n.Candidate != null) {
                                        var nn =n.Candidate.Children.Filter<IColumnCandidate>("", SqlPromptObjectType.Column);
                                        localCandidates.Add(new WildCardCandidate(nn, top_, true));
                                    }
                                }

                            }
                        }

                    }
                }

                // Prompt gets offset 0 here, while GetParameterHints passes the real offset.
                m_treeCons.Prompt(filter, 0);

                IndexedParameterPromptInfo parameterPromptInfo = null;
                ITreeNode paramRowsetTree = null;
                int index = 0;
                // Parameter info is built only when the name tail is an identifier bound to an
                // IFunction; its start and end are both the cursor offset.
                if (HasParameters(ref paramRowsetTree, ref index)) {
                    if (paramRowsetTree is IdentifierTerminalNode) {
                        IFunction f;
                        f = ((IdentifierTerminalNode) paramRowsetTree).Candidate as IFunction;
                        if (f != null) {
                            parameterPromptInfo = new IndexedParameterPromptInfo(
                                f, offset, offset, index);
                        }
                    }
                }
                List<ICandidate> last = new List<ICandidate>();
                bool promptcolumns = false;

                // For each tree, contributors run from the top node upward, nearest first.
                // Default-rank candidates go to last and all others to localCandidates, skipping
                // ones already in that list, while cand keeps the first tree top seen for each
                // object type.
                foreach (SqlTree tree in m_treeCons.IterationStack) {
                    // A top node under a table alias definition switches on column prompting for
                    // the whole result.
                    if (tree.Top.Parent != null && tree.Top.Parent.IsNamed("tbvaliasdefinition")) {
                        promptcolumns = true;
                    }
                    for (ICandidateContributor n = tree.Top as ICandidateContributor; n != null; n = NodeProcessor.GetAncestorOfType<ICandidateContributor>(((ITreeNode)n).Parent)) {
                        Pair<ICandidate, ContributionRank> respair;
                        foreach (Pair<ICandidate, ContributionRank> p in n.ContributeCandidates(filter, tree, caseSensitive)) {
                            respair = p;
                            IList<ICandidate> arr;
                            if (respair.Right == ContributionRank.Default)
                                arr = last;
                            else
                                arr = localCandidates;

                            if (!arr.Contains(respair.Left)) {
                                arr.Add(respair.Left);
                            }
                            if (!cand.ContainsKey(respair.Left.ObjectType))
                                    cand.Add(respair.Left.ObjectType, tree.Top);
                        }
                    }
                }

                // Wildcard expansion is dropped unless some contributor offered a column
                // candidate.
                if (!cand.ContainsKey(SqlPromptObjectType.Column)) {
                    wildcardExpansion.Clear();
                }

                m_treeCons.IterationStack = temp;
                return new ParserCandidateSuggestions(localCandidates, wildcardExpansion, last, cand, filter, db, promptcolumns, parameterPromptInfo, offset, lexerToken);
            }
        }


        #endregion

        /// <summary>
        /// gives access to the derivations found during the parse
        /// </summary>
        public IEnumerable<SqlTree> Derivations
        {
            get { return m_treeCons.Trees; }
        }


        public IList<int> Errors
        {
            get 
            {
                // Flattens errors into start/end pairs: errors at 3-5 and 9-12 give [3, 5, 9, 12];
                // capacity is twice the error count.
                List<int> result = new List<int>(m_treeCons.Errors.Count * 2);
                foreach (ErrorNode n in m_treeCons.Errors) {
                    result.Add(n.Start);
                    result.Add(n.End);
                }
                return result;
            }
        }

        public IList<ErrorNode> Err
        {
            get { return m_treeCons.Errors; }
        }

    } //end SqlParser

    public class TrivialToken : IToken<int, int> {
        /// <summary>
        /// One shared skip token for every instance: nonreserved-keyword ID, zero span and empty
        /// text.
        /// </summary>
        static readonly IToken<int, int> ourSkipToken = new TrivialToken((int)sqlMonster.nonreserved_keywords, 0, 0, "");
        readonly string myText;
        readonly int myTokenID;
        int myStart;
        int myEnd;

        public TrivialToken(int id, int start, int end)
            : this(id, start, end, null) {
        }

        public TrivialToken(int id, int start, int end, string text) {
            myTokenID = id;
            this.myText = text;
            // A negative start is clamped to 0, so start -3 becomes 0; end is stored unchanged.
            myStart = Math.Max(start, 0);
            myEnd = end;
        }
        #region Implementation of IToken<int,int>

        public string Text {
            get { return myText; }
        }

        public int TokenID {
            get { return myTokenID; }
        }

        public int Start {
            get { return myStart; }
            set { myStart = value; }
        }

        public int End {
            get { return myEnd; }
            set { myEnd = value; }
        }

        public IToken<int, int> SkipToken {
            get { return ourSkipToken; }
        }

        public IDictionary<string, object> PropertyList {
            // Any read of this property throws.
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public int AnyTokenID {
            // Int32.MaxValue serves as the any-token ID for every instance.
            get { return Int32.MaxValue; }
        }

        public override string ToString() {
            // An end of -1 marks the token as an error in its string form, prefixing "err-".
            if (End == -1)
                return "err-" + Text;
            return Text;
        }

        /// <summary>
        /// Moves both ends by delta; unlike the constructor, a result below zero is not clamped.
        /// </summary>
        public void Shift(int delta) {
            Start += delta;
            End += delta;
        }
        #endregion
    }
}
