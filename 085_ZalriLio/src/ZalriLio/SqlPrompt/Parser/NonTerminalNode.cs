using System;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Engine;

namespace ZalriLio.SqlPrompt.Parser
{
    /// <summary>
    /// A nonterminal node representing a nonterminal from the sql grammar.
    /// </summary>
    public class NonTerminalNode : NodeBase, IBasicTreeNodeWithGrammar
    {
        #region Constructors
        /// <summary>
        /// Construct a NonTerminalNode 
        /// </summary>
        /// <param name="nt">Nonterminal number from grammar</param>
        /// <param name="parent">the parent node (usually, summary node)</param>
        /// <param name="parentState">State of the Dfa in the parent that specified this particular nonterminal</param>
        /// <param name="grammar"></param>
        protected NonTerminalNode(int nt, ITreeNode parent, int parentState, SqlGrammar grammar)
            : base(parent, parentState, grammar)
        {
            // The nonterminal is looked up once here, and Data, Dfa, Grammar, NodeType and the
            // name all read from it.
            GrammarPrimitive = grammar.GrammarPrimitives.Nonterminals(nt);
        }

        /// <summary>
        /// Build the correct style of node for the requested nonterminal.
        /// Certain irksome nonterminals are coded for separately.
        /// </summary>
        /// <param name="nt">Nonterminal number from grammar</param>
        /// <param name="parent">the parent node (usually, summary node)</param>
        /// <param name="parentState">State of the Dfa in the parent that specified this particular nonterminalNode</param>
        /// <param name="grammar"></param>
        /// <returns>the constructed node</returns>
        public static NonTerminalNode ConstructNode(int nt, ITreeNode parent, int parentState, SqlGrammar grammar)
        {
            // The first matching test wins; a nonterminal with no special case falls through to a
            // plain NonTerminalNode.
            if (nt == grammar.ScriptNT)
                return new CustomNonterminalNodes.Script(nt, parent, parentState, grammar);
            if (nt == grammar.BatchNT)
                return new CustomNonterminalNodes.Batch(nt, parent, parentState, grammar);
            if (nt == grammar.DeclaredItemNT)
                return new CustomNonterminalNodes.DeclaredItem(nt, parent, parentState, grammar);
            if (nt == grammar.ScalarDataTypeNT)
                return new CustomNonterminalNodes.ScalarDataTypeNode(nt, parent, parentState, grammar);
            if (nt == grammar.SingleSelectStatementNT)
                return new CustomNonterminalNodes.SelectStatement(nt, parent, parentState, grammar);
            if (nt == grammar.DBTableNT)
                return new CustomNonterminalNodes.DbTable(nt, parent, parentState, grammar);
            if (nt == grammar.DeleteStatementNT)
                return new CustomNonterminalNodes.DeleteStatement(nt, parent, parentState, grammar);
            if (nt == grammar.UpdateNormalNT)
                return new CustomNonterminalNodes.UpdateStatement(nt, parent, parentState, grammar);
            if (nt == grammar.SearchConditionNT)
                return new CustomNonterminalNodes.SearchCondition(nt, parent, parentState, grammar);
            if (nt == grammar.CreateProcedureNT)
                return new CreateProcedureNode(nt, parent, parentState, grammar);
            if (nt == grammar.CreateFunctionNT)
                return new CreateFunctionNode(nt, parent, parentState, grammar);
            if (nt == grammar.CreateProcParamNT)
                return new CustomNonterminalNodes.CreateProcedureParamDefinition(nt, parent, parentState, grammar);
            // Function parameters use the same node class as procedure parameters, so both produce
            // ParameterCandidate the same way.
            if (nt == grammar.CreateFunctionParamNT)
                return new CustomNonterminalNodes.CreateProcedureParamDefinition(nt, parent, parentState, grammar);
            if (nt == grammar.DeclareColumnDefinitionNT)
                return new CustomNonterminalNodes.DeclareColumnDefinitionNode(nt, parent, parentState, grammar);
            if (nt == grammar.CreateTableNT)
                return new ScriptedTableCreateNode(nt, parent, parentState, grammar);
            if (nt == grammar.IntoClauseNT)
                return new SelectScriptedTableNode(nt, parent, parentState, grammar);
            if (nt == grammar.OnlyStatementNT || nt == grammar.SqlStatementNT)
                return new CustomNonterminalNodes.SqlStatement(nt, parent, parentState, grammar);
            // MERGE gets its own node only for SQL2008 and CTEs only for servers other than
            // SQL2000; on other servers the same number builds a plain node.
            if (grammar.ServerType == ServerType.SQL2008 && nt == grammar.MergeStatementNT)
                return new CustomNonterminalNodes.MergeStatement(nt, parent, parentState, grammar);
            if (grammar.ServerType != ServerType.SQL2000 && nt == grammar.CteNT)
                return new CustomNonterminalNodes.CTE(nt, parent, parentState, grammar);
            return new NonTerminalNode(nt, parent, parentState, grammar);
        }
        #endregion Constructors

        /// <summary>
        /// Data always returns the grammar's Dfa; there is no setter, so the stored base value is
        /// never read here.
        /// </summary>
        public override object Data
        {
            get { return GrammarPrimitive.Dfa; }
        }

        #region Public Properties
        ///<summary>
        /// Retrieve the dfa associated with this NonTerminalNode from the given grammar
        ///</summary>
        ///<returns>the Dfa object</returns>
        public GrammarProcessor.Dfa<int> Dfa
        {
            get { return GrammarPrimitive.Dfa; }
        }

        #region IBasicTreeNode
        /// <summary>
        /// Expose the grammar to external consumers
        /// </summary>
        public SqlGrammar Grammar { get { return GrammarPrimitive.Grammar; } }

        /// <summary>
        /// Expose the grammar through the interface
        /// </summary>
        ISqlGrammar IBasicTreeNodeWithGrammar.Grammar { get { return Grammar; } }

        /// <summary>
        /// Expose the grammar-primitive nonterminal to external consumers
        /// </summary>
        public GrammarPrimitives.NonTerminal GrammarPrimitive { get; private set; }
        #endregion
        #endregion

        #region Public Methods
        ///<summary>
        /// This references the same NonTerminal in the grammar as some other NonterminalNode. 
        ///</summary>
        ///<param name="name">the name of the nonterminal as specified in the grammar</param>
        ///<returns>name parameter is equivalent to the node name</returns>
        public override bool IsNamed(string name)
        {
            // The name is resolved through the grammar each time and compared by element ID, so
            // matching does not depend on case or text in the node.
            return (Grammar.GrammarPrimitives.Nonterminals(name).GrammarElementID == NodeType);
        }

        public override int NodeType
        {
            get { return GrammarPrimitive.GrammarElementID; }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Provide a debugging string
        /// </summary>
        /// <returns>debugging string version of this node</returns>
        public override string ToString()
        {
            return "[" + GrammarPrimitive.Name + "]";
        }

        /// <summary>
        /// See if another node is structurally equal to this one.
        /// </summary>
        public override bool Equals(ITreeNode other)
        {
            var otherNonTerminal = other as NonTerminalNode;
            if (otherNonTerminal == null)
                return false;
            // Grammar primitives are compared by reference, so both nodes must come from the same
            // grammar object to be equal.
            if (GrammarPrimitive != otherNonTerminal.GrammarPrimitive)
                return false;
            // Children are walked in step; differing counts make the MoveNext results disagree and
            // the nodes unequal.
            var my = Children.GetEnumerator();
            var your = otherNonTerminal.Children.GetEnumerator();
            while (true)
            {
                var mymove = my.MoveNext();
                var yourmove = your.MoveNext();
                if (mymove != yourmove)
                    return false;
                if (!mymove)
                    break;
                if (!((IEquatable<ITreeNode>)my.Current).Equals(your.Current))
                    return false;
            }
            return true;
        }
        #endregion
    }
}
