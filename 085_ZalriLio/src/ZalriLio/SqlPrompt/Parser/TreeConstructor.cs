using System;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Parser.GrammarPrimitives;
using ZalriLio.SqlPrompt.Parser.GrammarProcessor;
using System.Text;
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.SqlPrompt.Parser
{
    public class TreeConstructor
    {
        #region NextStatementArgs
        public class NextStatementArgs : EventArgs
        {
            public int Position
            {
                get { return this.m_pos; }
            }
            private int m_pos = -1;

            public NextStatementArgs(int pos)
            {
                this.m_pos = pos;
            }
        }

        #endregion

        private IStack<SqlTree> m_streams;

        private readonly SqlGrammar m_grammar;
        private string m_parseError;
        private IDatabaseCandidate m_database;

        /// <summary>
        /// These counters are static and are never reset, so they add up across all instances.
        /// </summary>
        private static int m_tokensFed;
        private static int m_tokensFailed;

        internal static int GetPushCount()
        {
            return m_tokensFed;
        }

        internal static int GetSkipCount()
        {
            return m_tokensFailed;
        }

        #region static variables

        public static int MaxErrors = 3;
        public static readonly int StatementNT = -4;

        #endregion

        public event EventHandler<NextStatementArgs> StartedNext;

        public TreeConstructor(SqlGrammar grammar, int startingNode)
            : this(grammar, startingNode, null)
        {

        }


        private IStack<SqlTree> previousStreams = Stack<SqlTree>.Empty;

        public bool UseFailSafeRecovery = false;
        /// <summary>
        /// Creates a TreeConstructor
        /// </summary>
        /// <param name="grammar">rule set used for the parser</param>
        /// <param name="startingNode">non terminal index for Sql Text</param>        
        /// <param name="feedback">provides a way to get notified when certain events are fired</param>
        public TreeConstructor(SqlGrammar grammar, int startingNode, IParserFeedback feedback)
        {
            m_grammar = grammar;

            Reset(startingNode);
        }

        public IDatabaseCandidate Database
        {
            get { return m_database; }
            set { m_database = value; }
        }

        public SqlGrammar Grammar
        {
            get { return m_grammar; }
        }

        public void Reset()
        {
            Reset(-1);
        }

        public ITreeNode Reset(int startingNonTeminal)
        {
            // The starting non-terminal is the single initial path. Reset() passes -1, which is
            // also the node type FeedToken's fail-safe recovery takes to mean the start of the
            // text.
            m_streams = Stack<SqlTree>.Empty.Push(new SqlTree(NonTerminalNode.ConstructNode(startingNonTeminal, null, 0, m_grammar)));
            previousStreams = Stack<SqlTree>.Empty;
            m_parseError = null;
            m_atBlueStage = false;
            return m_streams.Peek().Top;
        }

        /// <summary>
        /// For debugging the parser.  this function dumps all the valid parse paths to the sql text
        /// so you can pinpoint where the parser starts to go wrong.
        /// </summary>
        public string DumpDebugInfo()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("Trees: " + NumTrees);
            foreach (SqlTree tree in Trees)
            {
                sb.AppendLine(tree.ToString());
                sb.AppendLine("-----------------------------------");
            }

            return sb.ToString();

        }
        /// <summary>
        /// Overrides all current state
        /// </summary>       
        public void Reset(params ITreeNode[] startingnodes)
        {
            m_streams = Stack<SqlTree>.Empty;
            foreach (ITreeNode startingNode in startingnodes)
            {
                m_streams = m_streams.Push(new SqlTree(Stack<ITreeNode>.Empty.Push(startingNode)));
            }
        }
        /// <summary>
        /// Returns any errors currently active in the token stream
        /// </summary>        
        public IList<ErrorNode> Errors
        {
            //this means that we have an error node at the top of a tree.  this means we cannot parse the input after
            //this point and so have returned an empty stream
            get
            {
                IList<ErrorNode> errors = new List<ErrorNode>();
                // Only the first stream is checked for errors, under a lock on the current stack
                // instance. When there are no streams, the list is empty.
                lock (m_streams)
                {
                    if (m_streams.IsEmpty)
                        return errors;
                    foreach (ITreeNode node in m_streams.Peek().TreeStack)
                    {
                        if (node.NodeType == ErrorNode.ERROR)
                        {
                            errors.Add((ErrorNode)node);
                        }
                    }
                }
                return errors;
            }
        }

        /// <summary>
        /// This function operates on all the current parse paths and propagates them backwards trying
        /// to find terminal non terminals that we can step on 
        /// </summary>
        /// <param name="filter">token text that is going to be prompted</param>        
        /// <returns>enumeration of token ids that are prompted</returns>
        public ICollection<int> Prompt(string filter, int offset)
        {
            Set<int> promptCandidates = new Set<int>();

            IStack<SqlTree> newStreams = Stack<SqlTree>.Empty;
            // previousStreams holds the streams before this call, so RevertToPreviousIteration,
            // and HandleParserError, can undo exactly one Prompt, FeedToken or AppendNode.
            previousStreams = m_streams;

            while (!m_streams.IsEmpty)
            {
                SqlTree tree = m_streams.Peek();
                m_streams = m_streams.Pop();

                ITreeNode topNode = tree.Top;

                Dfa<int> dproc;
                ITreeNode parent;
                int state;

                // A negative node type on top means a non-terminal that was just pushed and not
                // yet entered, so the search starts at its DFA's start state. Otherwise it goes on
                // from the parent's state after the last shifted terminal.
                if (topNode.NodeType < 0)
                {
                    parent = topNode;
                    dproc = (Dfa<int>)parent.Data;
                    state = dproc.Start;
                }
                else if (topNode.NodeType != ErrorNode.ERROR) //for errors we cannot prompt since it means that we 
                //have some invalid sql and therefore cannot continue parsing 
                //the parse stream
                {
                    parent = topNode.Parent;
                    dproc = (Dfa<int>)parent.Data;
                    state = topNode.ParentState;
                }
                else
                {
                    continue;
                }

                while (true)
                {
                    foreach (KeyValuePair<int, int> kv in dproc.Trans[state])
                    {
                        int transNum = kv.Key;
                        if (transNum > 0)
                        {
                            //apply basic filter                            
                            var keep = true;
                            // With a non-empty filter, keywords are kept only when their name
                            // starts with the filter, ignoring case. Identifier and AnyWord always
                            // pass, and other terminals are dropped. A filter starting with "@"
                            // keeps only AnyWord, which carries variables.
                            if (!string.IsNullOrEmpty(filter))
                            {
                                if (transNum == (int)GrammarTokens.Go)
                                {
                                    keep = ("GO".StartsWith(filter.ToUpperInvariant()));
                                }
                                else if (m_grammar.Tokens.IsKeyword(transNum))
                                {
                                    keep = (m_grammar.Tokens.ValuesToNames[transNum].StartsWith(filter, StringComparison.InvariantCultureIgnoreCase));
                                }
                                else if (transNum != (int)GrammarTokens.Identifier &&
                                         transNum != (int)GrammarTokens.AnyWord)
                                {
                                    keep = false;
                                }

                                if (filter.StartsWith("@") && transNum != (int)GrammarTokens.AnyWord)
                                {
                                    keep = false;
                                }
                            }

                            if (keep)
                            {
                                if (!promptCandidates.Contains(transNum))
                                {
                                    promptCandidates.Add(transNum);
                                }

                                // Each prompted candidate also becomes a speculative terminal at
                                // the offset, and its tree replaces the current streams. Call
                                // RevertToPreviousIteration afterwards to get back the state from
                                // before prompting.
                                ITreeNode node = TerminalNode.ConstructNode(new TrivialToken(transNum, offset, offset,
                                    (transNum == (int)GrammarTokens.Identifier ? filter : m_grammar.Tokens.ValuesToNames[transNum])), parent,
                                                kv.Value, m_grammar);

                                SqlTree newtree = tree.PushNode(node);

                                newStreams = newStreams.Push(newtree);
                            }
                        }
                        else
                        {
                            m_grammar.GrammarPrimitives.Nonterminals(transNum);

                            NonTerminalNode node = NonTerminalNode.ConstructNode(transNum, parent, kv.Value, m_grammar);

                            node.Start = offset;

                            SqlTree newTree = tree.PushNode(node);

                            m_streams = m_streams.Push(newTree);
                        }
                    }
                    //we absorb empty reductions
                    if (dproc.Accept.Contains(state) && parent.Parent != null)
                    {
                        state = parent.ParentState;
                        parent = parent.Parent;
                        dproc = parent.Data as Dfa<int>;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            m_streams = newStreams;
            return promptCandidates;
        }

        /// <summary>
        /// Feeds a token to the tree constructor and updates the parsing state
        /// Works by enumerating all the parse trees and then repeatedly reducing them
        /// each time we hit a token that is not a content production of the rule (ie a string represented in the parser)
        /// we have to mark that path as invalid
        /// </summary>
        /// <param name="nextToken"></param>
        public void FeedToken(IToken<int, int> nextToken, int skippedTokens)
        {
            // FeedToken only shifts concrete tokens; the placeholder any-token is rejected here
            // because completion goes through Prompt, which builds a candidate terminal for each
            // possible next token instead.
            if (nextToken.TokenID == nextToken.AnyTokenID)
                throw new ArgumentException("passed the anytoken, use Prompt(filter) instead");
            IStack<SqlTree> newStreams = Stack<SqlTree>.Empty;
            IStack<SqlTree> oldStreams = m_streams;            
            IStack<SqlTree> invalidTrees = Stack<SqlTree>.Empty;

            previousStreams = m_streams;
            bool greedyTransition = false;

            while (!m_streams.IsEmpty)
            {
                SqlTree tree = m_streams.Peek();

                m_streams = m_streams.Pop();

                ITreeNode topNode = tree.Top;

                Dfa<int> dproc;
                ITreeNode parent;
                int state;

                if (topNode.NodeType < 0)
                {
                    parent = topNode;
                    dproc = (Dfa<int>)parent.Data;
                    state = dproc.Start;
                }
                else
                {
                    if (topNode.NodeType == ErrorNode.ERROR)
                    {
                        if (nextToken.TokenID == nextToken.AnyTokenID)
                            continue; //ignore recoverable errors during prompting

                        ErrorNode err = (ErrorNode)topNode;

                        if (!err.CanRecoverUsing(nextToken))
                        {
                            // When recovery is not possible, the token is absorbed into the
                            // error's span and the tree is kept unchanged. The error therefore
                            // grows until some later token lets it recover.
                            err.Length = nextToken.End - err.Start;
                            newStreams = newStreams.Push(tree);
                            continue;
                            //no dice, we cannot recover from this error using the 
                            //parser input so we just continue on as if we haven't even seen 
                            //this token, this increases the length of the token section for 
                            //the error
                        }

                        // On recovery, the error's length stops where the recovering token starts.
                        // Every other path is then dropped, so only the recovered tree goes on
                        // parsing from its recovery state.
                        err.Length = nextToken.Start - err.Start;

                        //we are recovering from an error, remove the "bad parse tree"
                        newStreams = Stack<SqlTree>.Empty;

                        //and discard any invalidated treesetc
                        IterationStack = Stack<SqlTree>.Empty;
                        //by continuing on through the function, we will go back to each
                        //end node in the err.RecoveryStates and retry the parse
                    }
                    parent = topNode.Parent;
                    dproc = (Dfa<int>)parent.Data;
                    state = topNode.ParentState;
                }

                while (true)//we have to potentially go up the tree and retest certain trees when we have e-productions
                {
                    foreach (KeyValuePair<int, int> kv in dproc.Trans[state])
                    {
                        int transNum = kv.Key;
                        if (transNum > 0)
                        {
                            if (transNum == nextToken.TokenID)
                            {
                                SqlTree newStream;
                                if (nextToken.TokenID == (int)GrammarTokens.Identifier)
                                {
                                    IdentifierTerminalNode node = (IdentifierTerminalNode)TerminalNode.ConstructNode(nextToken, parent, kv.Value, m_grammar);

                                    newStream = tree.PushNode(node);

                                    newStream.Wrapup(); //remove this tree from the termination token callbacks because we know 
                                    //that we will store a reference to the updated tree in node.candidate (whether valid or not)
                                    //later on (if we succesfully resolve the candidate)

                                    //store the database candidate with this node if we can
                                    if (node.ResolveCandidate(ref m_database))
                                    {
                                        node.RegisterWithCurrentStatement();
                                        newStreams = newStreams.Push(newStream);
                                    }
                                    else
                                    {
                                        // A tree whose identifier fails to resolve against the
                                        // database is held back and not dropped, so it can still
                                        // be used when no fully resolved path survives.
                                        invalidTrees = invalidTrees.Push(newStream);
                                        //parser ought to continue regardless of whether we can resolve
                                        //the database object?
                                    }
                                }
                                else
                                {
                                    if (nextToken.TokenID == (int)GrammarTokens.AnyWord)
                                    {
                                        //have to special case this because variables require different processing
                                        //to varchar(max) for statement level parsing
                                        VariableNode node = new VariableNode(nextToken, parent, kv.Value, m_grammar);

                                        node.RegisterWithCurrentStatement();

                                        newStream = tree.PushNode(node);                                    
                                    
                                    }
                                    else
                                    {
                                        newStream = tree.PushNode(TerminalNode.ConstructNode(nextToken, parent, kv.Value, m_grammar));
                                    }
                                
                                    newStreams = newStreams.Push(newStream);
                                }

                                // Once a greedy token or non-terminal matches, the remaining
                                // transitions of this state are skipped and empty reductions are
                                // not followed. Only the greedy path goes forward for the rest of
                                // this token.
                                greedyTransition |= m_grammar.GreedyTransitions.Contains(nextToken.TokenID);

                                if (!greedyTransition)
                                {
                                    // Without a greedy match the loop keeps going, because the
                                    // same state may also step into non-terminals that can start
                                    // with this token. Stopping at the first shift would lose
                                    // those alternative parses.
                                    continue; //we have to process every non terminal at this state, even if we find a shift
                                    //there could be an op1 and an op (2) expression that we need to process (2) for
                                } 
                                
                                break; 
                                    //there is no way a terminal can appear twice in any state so continuing to process this state is k
                            }
                            else if (transNum == (int)GrammarTokens.Identifier && m_grammar.Tokens.IsSemiReservedKeyword(nextToken.TokenID))
                            {
                                //for semi reserved keywords we have to make sure that we record those as possible alternates
                                IdentifierTerminalNode node = (IdentifierTerminalNode)TerminalNode.ConstructNode(new TrivialToken((int)GrammarTokens.Identifier, nextToken.Start, nextToken.End, nextToken.Text), parent, kv.Value, m_grammar);

                                SqlTree newStream = tree.PushNode(node);

                                newStream.Wrapup(); //remove this tree from the termination token callbacks because we know 
                                //that we will store a reference to the updated tree in node.candidate (whether valid or not)
                                //later on (if we succesfully resolve the candidate)

                                //store the database candidate with this node if we can
                                if (node.ResolveCandidate(ref m_database))
                                {
                                    node.RegisterWithCurrentStatement();
                                    newStreams = newStreams.Push(newStream);
                                }
                                else
                                {
                                    invalidTrees = invalidTrees.Push(newStream);
                                }
                            }
                        }
                        else
                        {
                            NonTerminal nt = m_grammar.GrammarPrimitives.Nonterminals(transNum);
                            // The non-terminal is only entered when this token can begin it. The
                            // new tree goes back onto the work stack, not the result, so it is
                            // expanded again for this same token in a later iteration.
                            if (nt.CanStep(nextToken.TokenID))
                            {                                
                                greedyTransition |= nt.GreedyTransition;
                                NonTerminalNode node = NonTerminalNode.ConstructNode(transNum, parent, kv.Value, m_grammar);
                                node.Start = nextToken.Start;
                                SqlTree newTree = tree.PushNode(node);

                                m_streams = m_streams.Push(newTree);

                                m_tokensFed++;
                                
                                if (!greedyTransition)
                                {
                                    continue; //we have to process every non terminal at this state, even if we find a shift
                                    //there could be an op1 and an op (2) expression that we need to process (2) for
                                }
                                
                                break;
                            }
                            else
                            {
                                m_tokensFailed++;
                            }
                        }
                    }
                    //we absorb empty reductions
                    if (dproc.Accept.Contains(state) && !greedyTransition && parent.Parent != null)
                    {
                        int newstate = parent.ParentState;
                        parent = parent.Parent;
                        dproc = parent.Data as Dfa<int>;
                        state = newstate;

                    }
                    else
                    {
                        break;
                    }
                }
            }

            // The fallback order is: fully resolved paths first, then paths whose identifiers
            // failed metadata lookup (which sets HadToUseBlueSquigglies), then fail-safe error
            // recovery, and only then a reported syntax error.
            if (newStreams.IsEmpty && !invalidTrees.IsEmpty)
            {
                /*if we get to the point where we cant move forward but we have some "invalid trees" because we can't resolve their
                 * database object, we switch over to use one of them.*/
                m_atBlueStage = true;

                newStreams = invalidTrees;
            }
            else if (newStreams.IsEmpty && UseFailSafeRecovery)
            {                
                foreach (SqlTree tree in oldStreams)
                {
                    SqlTree blueTree = tree;

                    NonTerminalNode parent = null;
                    int state;

                    // When the tree stands at the start of the text or right after a GO batch
                    // separator, there is no enclosing statement to recover into, so a statement
                    // non-terminal is appended first to give error recovery a parent.
                    if (blueTree.Top.NodeType == -1 || blueTree.Top.NodeType == (int)GrammarTokens.Go)
                    {
                        NonTerminalNode statement = NonTerminalNode.ConstructNode(StatementNT, null, 0, m_grammar);

                        m_streams = m_streams.Push(blueTree);

                        AppendNode(statement, 0);

                        blueTree = m_streams.Peek();

                        parent = m_streams.Peek().Top as NonTerminalNode;

                        state = m_streams.Peek().Top.ParentState;
                    }
                    else
                    {
                        parent = blueTree.Top.Parent as NonTerminalNode;

                        state = blueTree.Top.ParentState;
                    }

                    // The error token spans the single position before the offending token, so
                    // error node lengths start from there.
                    IToken<int, int> error = new TrivialToken(ErrorNode.ERROR, nextToken.Start - 1, nextToken.Start, "Error");

                    //we want to try and recover by going to every nonterminal after the offending element
                    Set<int> alreadyTried = new Set<int>();
                    // This walks up from the failing point to the root. Every ancestor that
                    // supports error recovery adds one error-node path per recovery state.
                    // alreadyTried makes sure a nested rule of the same type is only expanded
                    // once.
                    while (parent != null)
                    {
                        if (parent.GrammarPrimitive.CanErrorRecover && !alreadyTried.Contains(parent.NodeType))
                        {
                            alreadyTried.Add(parent.NodeType);
                            foreach (int recoveryState in parent.GrammarPrimitive.RecoveryStates(state))
                            {
                                newStreams = newStreams.Push(blueTree.PushNode(new ErrorNode(error, parent, recoveryState, m_grammar)));
                            }
                        }
                        state = parent.ParentState;
                        parent = parent.Parent as NonTerminalNode;
                    }
                    // Recovery paths are only built from the first tree of the old streams; the
                    // break leaves the loop after one pass.
                    break;
                }
                m_streams = newStreams;

                // The recursive call passes the same token to the error-node paths just built.
                // Each ErrorNode either recovers with this token or absorbs it. The recursion ends
                // because the top of every stream is now an error node.
                if (!newStreams.IsEmpty)
                {
                    FeedToken(nextToken, 0);

                    return;
                }
                previousStreams = oldStreams;
            }
            if (newStreams.IsEmpty)
            {                
                HandleParserError(nextToken);
            }
            m_streams = newStreams;

            // Pruning keeps the stack bounded: above 300 paths only the top tree survives, and
            // from 100 to 300 trees are popped until 30 remain, so 150 paths become 30 and 301
            // become 1. Paths that get dropped are lost for the rest of the statement.
            if (m_streams.Count > 99)
            {
                // If we have a very high number of potential candidates to parse, we will keep only the first one,
                // otherwise we crop them down to 30.
                if (m_streams.Count > 300)
                    m_streams = Stack<SqlTree>.Empty.Push(m_streams.Peek());

                while (m_streams.Count > 30)
                    m_streams = m_streams.Pop();
            }
        }

        private bool m_atBlueStage = false;

        /// <summary>
        /// Indicates whether we have given up and used the 'invalid trees' as we cannot find an exact match
        /// that will parse for all the database metadata
        /// </summary>
        public bool HadToUseBlueSquigglies
        {
            get { return m_atBlueStage; }
        }

        /// <summary>
        /// Appends a node to each parse tree. Useful for appending a version term to a parser that expects it.
        /// </summary>
        public void AppendNode(ITreeNode nextNode, int skippedTokens)
        {
            // If the token is a terminal, we can just treat it as fed as anything non-terminal will force it to match.
            if (nextNode.NodeType > 0)
            {
                TerminalNode terminalNode = (TerminalNode)nextNode;

                FeedToken(new TrivialToken(nextNode.NodeType, nextNode.Start, nextNode.End), 0);

                return;
            }
            
            IStack<SqlTree> newStreams = Stack<SqlTree>.Empty;
            previousStreams = m_streams;


            while (!m_streams.IsEmpty)
            {
                SqlTree tree = m_streams.Peek();
                m_streams = m_streams.Pop();

                ITreeNode topNode = tree.Top;

                Dfa<int> dproc;
                ITreeNode parent;
                int state;

                if (topNode is NonTerminalNode)
                {
                    parent = topNode;
                    dproc = (Dfa<int>)parent.Data;
                    state = dproc.Start;
                }
                else
                {
                    parent = topNode.Parent;
                    dproc = (Dfa<int>)parent.Data;
                    state = topNode.ParentState;
                }

                while (true)
                {
                    foreach (KeyValuePair<int, int> kv in dproc.Trans[state])
                    {
                        int transNum = kv.Key;
                        if (transNum < 0)
                        {
                            if (transNum == nextNode.NodeType)
                            {
                                //This is a match, continue processing
                                nextNode.Parent = parent;
                                // The same node instance is re-parented and shared by every
                                // matching path, so the last match decides its Parent and
                                // ParentState.
                                nextNode.ParentState = kv.Value;

                                SqlTree newtree = tree.PushNode(nextNode);

                                newStreams = newStreams.Push(newtree);
                                m_tokensFed++;
                            }
                            else
                            {
                                // Keep checking for a match
                                IterationStack = IterationStack.Push(tree.PushNode(NonTerminalNode.ConstructNode(transNum, parent, kv.Value, m_grammar)));
                            }
                        }
                    }
                    //we absorb empty reductions
                    if (dproc.Accept.Contains(state) && parent.Parent != null)
                    {
                        int newstate = parent.ParentState;
                        parent = parent.Parent;
                        dproc = parent.Data as Dfa<int>;
                        state = newstate;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            m_streams = newStreams;
        }

        /// <summary>
        /// Returns the number of parseable trees
        /// </summary>
        public int NumTrees
        {
            get { return m_streams.Count; }
        }

        /// <summary>
        /// Gets access to the parseable trees
        /// More useful for debugging but could be used to see which trees are going to get the axe
        /// </summary>
        public IEnumerable<SqlTree> Trees
        {
            get { return m_streams; }
        }

        public void RevertToPreviousIteration()
        {
            m_streams = previousStreams;
        }

        public IStack<SqlTree> IterationStack
        {
            get { return m_streams; }
            set { m_streams = value; }
        }

        public string ParseError
        {
            get { return m_parseError; }
        }

        private void HandleParserError(IToken<int, int> parseFail)
        {
            // Error reporting rolls back to the streams from before the failed token and prompts
            // with no filter. Each surviving path's top then shows one expected derivation in the
            // message. This leaves m_streams holding the prompted trees, not the failed result.
            m_streams = previousStreams;

            Prompt(String.Empty, 0);

            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("Syntax error at [{0}({1},{2})]", parseFail.Text, parseFail.Start, parseFail.End).AppendLine();
            sb.AppendLine("Expected derivations:");
            foreach (SqlTree tree in m_streams)
            {
                sb.AppendFormat("{0} -> {1}", tree.Top.Parent.ToString(), tree.Top.ToString()).AppendLine();
            }
            m_parseError = sb.ToString();
        }
    }
}
