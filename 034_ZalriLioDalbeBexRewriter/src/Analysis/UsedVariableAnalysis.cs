/*
 * Records, for each variable scope in a parsed script, which variables are declared, read and
 * written, then answers which variables a text region uses or assigns. An AST walk calls
 * EnterNode, VisitNode and ExitNode: scope nodes open and close a Block kept on a stack, VisitNode
 * adds Declarations and Usages to the current Block, and each closed Block joins m_Blocks. Reset
 * has to run before the first walk because it creates those collections. The region queries pick
 * the innermost finished Block holding the region and split its position-sorted usages into
 * before, inside and after the region.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;
using ZalriLio.DalbeBex.ASTParser.Syntax.Variables;

namespace ZalriLio.DalbeBex.Rewriter.Analysis
{
    public sealed class UsedVariableAnalysis : IAnalysisPerformer<Element>
    {
        private readonly bool m_CaseSensitive;
        private readonly StringComparer m_StringComparer;
        /// <summary>
        /// Enclosing blocks saved when a nested scope opens; it may hold null for the outermost
        /// level.
        /// </summary>
        private Stack<Block> m_BlockStack;
        private Block m_CurrentBlock;
        /// <summary>
        /// Finished blocks, at most one per distinct start and end, searched by the region queries.
        /// </summary>
        private List<Block> m_Blocks;

        public UsedVariableAnalysis(bool caseSensitive)
        {
            m_CaseSensitive = caseSensitive;
            m_StringComparer = m_CaseSensitive ? StringComparer.Ordinal : StringComparer.OrdinalIgnoreCase;
        }

        private string CaseString(string someName)
        {
            if (m_CaseSensitive)
                return someName;
            return someName.ToUpperInvariant();
        }

        /// <summary>
        /// Opens a fresh scope for batches and procedure, function or trigger definitions; the
        /// scope does not inherit outer declarations, so a procedure body does not see variables
        /// declared in the batch around it. Returns false only for ExecuteParamName nodes and true
        /// otherwise.
        /// </summary>
        public bool EnterNode(Element node, AnalysisProvider<Element> provider)
        {
            switch (node.Type)
            {
                // Statements that have their own variable scope
                case ASTParser.StructureParserTokenTypes.GoBlock:
                case ASTParser.StructureParserTokenTypes.AlterProcedureStatement:
                case ASTParser.StructureParserTokenTypes.CreateProcedureStatement:
                case ASTParser.StructureParserTokenTypes.CreateFunctionStatement:
                case ASTParser.StructureParserTokenTypes.AlterFunctionStatement:
                case ASTParser.StructureParserTokenTypes.CreateTriggerStatement:
                case ASTParser.StructureParserTokenTypes.AlterTriggerStatement:
                    StartBlock(node, false);
                    break;
            }
            switch (node.Type)
            {
                // Statements that we can't analyse
                case ASTParser.StructureParserTokenTypes.ExecuteParamName:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Closes the scope opened by EnterNode for the same node types, so the two switches must
        /// list the same types or the block stack gets out of step.
        /// </summary>
        public void ExitNode(Element node, AnalysisProvider<Element> provider)
        {
            switch (node.Type)
            {
                // Statements that have their own variable scope
                case ASTParser.StructureParserTokenTypes.GoBlock:
                case ASTParser.StructureParserTokenTypes.AlterProcedureStatement:
                case ASTParser.StructureParserTokenTypes.CreateProcedureStatement:
                case ASTParser.StructureParserTokenTypes.CreateFunctionStatement:
                case ASTParser.StructureParserTokenTypes.AlterFunctionStatement:
                case ASTParser.StructureParserTokenTypes.CreateTriggerStatement:
                case ASTParser.StructureParserTokenTypes.AlterTriggerStatement:
                    EndBlock(node);
                    break;
            }
        }
        /// <summary>
        /// Classifies each node as a declaration, a read or a write and files it in the current
        /// block, which must be open (non-null) here. A ProcedureParameter declares the name held
        /// by its first grandchild; a Variable under a DeclareVariable declares that name, and if
        /// the declaration has an Assignment child it also counts once as both read and written.
        /// </summary>
        public void VisitNode(Element node, AnalysisProvider<Element> provider)
        {
            var variable = node as Variable;
            if (node.Type == ASTParser.StructureParserTokenTypes.ProcedureParameter)
            {
                Declare(node.getFirstChild().getFirstChild().getText(), node);
                return;
            }
            if (variable == null) return;
            // The grandparent test picks out a variable that sits in a DECLARE list.
            var dv = variable.Parent.Parent as DeclareVariable;
            if (dv != null)
            {
                // It's part of a DECLARE variable
                Declare(variable.getText(), dv);

                // Then we need to analyse if it's being used when it's assigned
                foreach (var childNode in dv.GetChildren())
                {
                    // Only an Assignment child counts as an initialiser; without one the declaration
                    // is neither read nor written.
                    if (childNode.Type != ASTParser.StructureParserTokenTypes.Assignment) continue;

                    // It's being initialised with a value
                    Used(variable.getText(), variable);
                    Assigned(variable.getText(), variable);
                    return;
                }
            }
            else
            {
                // Every other occurrence counts as a read, including the target of an assignment,
                // which is also recorded as a write below.
                Used(variable.getText(), variable);

                // Check whether it's being used as an output parameter
                bool isOutput = false;
                var colNode = variable.Parent;
                // For an argument in a procedure call, the OUTPUT markers are sought among the
                // children of the third sibling after the ProcParamName node; an OUTPUT or OUT
                // token, an identifier or keyword spelled output, or any child spelled out in any
                // case marks the argument as written.
                if (colNode.Type == ASTParser.StructureParserTokenTypes.ProcParamName)
                {
                    // Check if we're looking at a parameter
                    foreach (var child in colNode.getNextSibling().getNextSibling().getNextSibling().GetChildren())
                    {
                        if (child.Type != ASTParser.StructureParserTokenTypes.OUTPUT &&
                            child.Type != ASTParser.StructureParserTokenTypes.OUT &&
                            !((child.Type == ASTParser.StructureParserTokenTypes.Identifier ||
                              child.Type == ASTParser.StructureParserTokenTypes.Keyword) &&
                              child.getText().Equals("output", StringComparison.OrdinalIgnoreCase)) &&
                            !child.getText().Equals("out", StringComparison.OrdinalIgnoreCase))
                            continue;

                        isOutput = true;
                        break;
                    }
                }
                // A write is the first child of an assignment, the left side of an equality inside
                // a FetchInto, or an output argument.
                if ((colNode.Type == ASTParser.StructureParserTokenTypes.Assignment && node == colNode.getFirstChild())  // It's on the left hand side of an assignment
                  || (colNode.Type == ASTParser.StructureParserTokenTypes.VariableList && colNode.Parent.Type == ASTParser.StructureParserTokenTypes.FetchInto) // it's on the left of an equal sign in a foreach
                  || (isOutput))
                {
                    Assigned(variable.getText(), variable);
                }
            }
        }

        /// <summary>
        /// Must run before each walk: it discards earlier results and creates the collections that
        /// StartBlock, EndBlock and the queries dereference.
        /// </summary>
        public void Reset()
        {
            m_Blocks = new List<Block>();
            m_CurrentBlock = null;
            m_BlockStack = new Stack<Block>();
        }

        private void StartBlock(Element firstElement, bool inheritVariables)
        {
            // EnterNode passes false here, so the new block resolves names only from its own
            // declarations.
            Block newBlock = new Block(inheritVariables ? m_CurrentBlock : null, firstElement.TreeStart);
            // The previous current block, possibly null, is saved so EndBlock can restore it.
            m_BlockStack.Push(m_CurrentBlock);
            m_CurrentBlock = newBlock;
        }

        /// <summary>
        /// Stamps the block's end position, stores the block, and reopens the enclosing scope.
        /// </summary>
        private void EndBlock(Element lastElement)
        {
            if (m_CurrentBlock == null) return;
            m_CurrentBlock.End = lastElement.TreeEnd;
            // Block equality is by start and end, so re-analysing a scope with the same extent
            // replaces the stored block instead of adding a second one.
            if (m_Blocks.Contains(m_CurrentBlock))
                m_Blocks.Remove(m_CurrentBlock);
            m_Blocks.Add(m_CurrentBlock);
            if (m_BlockStack.Count > 0)
                m_CurrentBlock = m_BlockStack.Pop();
            else
                m_CurrentBlock = null;
        }

        /// <summary>
        /// Walks up to the nearest Statement, ProcedureParameter or DeclareVariable ancestor so the declaration points at the
        /// whole statement; if none is found the statement is null.
        /// </summary>
        private void Declare(string variableName, Element node)
        {
            Element declarationNode = node;
            while (declarationNode != null)
            {
                if (declarationNode.Type == ASTParser.StructureParserTokenTypes.Statement
                    || declarationNode.Type == ASTParser.StructureParserTokenTypes.ProcedureParameter || declarationNode.Type == ASTParser.StructureParserTokenTypes.DeclareVariable)
                    break;
                declarationNode = declarationNode.Parent;
            }
            Declaration declaration = new Declaration(variableName, declarationNode);
            // A later declaration of the same name in the same block replaces the earlier one.
            m_CurrentBlock[CaseString(variableName)] = declaration;
        }

        /// <summary>
        /// The declaration is looked up at visit time, so a read the walk reaches before its
        /// DECLARE gets a null WhereDeclared and is reported under its own spelling.
        /// </summary>
        private void Used(string variableName, Element node)
        {
            string cs = CaseString(variableName);
            Declaration foundDeclaration = m_CurrentBlock[cs];
            Usage used = new Usage(variableName, foundDeclaration, node);
            m_CurrentBlock.Used(used);
        }

        /// <summary>
        /// Same lookup as Used, but the usage goes into the block's write set.
        /// </summary>
        private void Assigned(string variableName, Element node)
        {
            string cs = CaseString(variableName);
            Declaration foundDeclaration = m_CurrentBlock[cs];
            var typedAssignment = new Usage(variableName, foundDeclaration, node);
            m_CurrentBlock.Assigned(typedAssignment);
        }

        /// <summary>
        /// Returns null when no finished block fully contains the region; otherwise the distinct
        /// variables read inside it, with usedAbove and usedBelow, when not null, refilled with
        /// those read before and after it.
        /// </summary>
        public ICollection<string> VariablesUsedInRegion(int start, int length, IList<string> usedAbove, IList<string> usedBelow)
        {
            Block foundBlock = BlockForRegion(start, length);
            return foundBlock == null ? null : VariablesUsedInBlock(foundBlock.UsedVariables, start, length, usedAbove, usedBelow);
        }

        /// <summary>
        /// Finds the enclosing block as the other queries do, but then scans every usage in that
        /// block, not only those within start and length, and returns the distinct names passing
        /// the filter below, compared with the analysis's case rule.
        /// </summary>
        public ICollection<string> TableVariablesInRegion(int start, int length)
        {
            Block foundBlock = BlockForRegion(start, length);
            if (foundBlock == null) return null;

            Dictionary<string, string> usedVariables = new Dictionary<string, string>(m_StringComparer);
            foreach (Usage usage in foundBlock.UsedVariables)
            {
                var parent = usage.Node.Parent;
                if (parent == null) continue;
                // Only usages whose parent is an AliasTable or UpdateTable are treated as table variable
                // references.
                if (parent.Type != ASTParser.StructureParserTokenTypes.AliasTable && parent.Type != ASTParser.StructureParserTokenTypes.UpdateTable) continue;

                // A name resolves to its spelling at the declaration when one was found, else to
                // its spelling at the use.
                string whereDeclared = usage.WhereDeclared == null ? usage.VariableName : usage.WhereDeclared.VariableName;
                usedVariables[whereDeclared] = whereDeclared;
            }

            return usedVariables.Values;
        }

        /// <summary>
        /// Like VariablesUsedInRegion but over writes: assignment targets, FetchInto variable
        /// lists, output arguments and initialised declarations.
        /// </summary>
        public ICollection<string> VariablesAssignedInRegion(int start, int length, IList<string> usedAbove, IList<string> usedBelow)
        {
            Block foundBlock = BlockForRegion(start, length);
            return foundBlock == null ? null : VariablesUsedInBlock(foundBlock.AssignedVariables, start, length, usedAbove, usedBelow);
        }

        /// <summary>
        /// Splits a position-sorted usage list at the region: usages before the first one starting
        /// at or after start feed usedAbove, those starting up to start + length form the result,
        /// and the rest feed usedBelow. Example with usage starts 10, 20, 30, 40, start 25 and
        /// length 10: the search ends with lowerBounds 2, the result holds the 30 usage, usedAbove
        /// the 10 and 20 usages, and usedBelow the 40 usage.
        /// </summary>
        private ICollection<string> VariablesUsedInBlock(IList<Usage> variableList, int start, int length, IList<string> usedAbove, IList<string> usedBelow)
        {
            // Very good chance we've been given a sorted list seeing as how the analysis presumably did the sorting for us.
            IList<Usage> blockVars = variableList;
            int minimumToResult;

            // Binary chop to find where we start processing - can end up on any element that falls within those bounds
            int lowerBounds = 0;
            int upperBounds = blockVars.Count - 1;
            while (upperBounds >= lowerBounds)
            {
                int checkIndex = (upperBounds + lowerBounds) >> 1;
                Usage checkVar = blockVars[checkIndex];
                if (checkVar.Start < start) lowerBounds = checkIndex + 1;
                if (checkVar.Start > start) upperBounds = checkIndex - 1;
                if (checkVar.Start != start) continue;

                upperBounds = checkIndex - 1; // but in actual fact we can exit now
                lowerBounds = checkIndex;
                break;
            }

            // Empty set
            if (lowerBounds >= blockVars.Count)
                return new string[0];

            // Do we need to retrieve things used above our block
            if (usedAbove != null)
            {
                // Keys are CaseString forms, so names differing only in case collapse to one
                // entry, keeping the spelling seen last.
                IDictionary<string, string> usedVars = new Dictionary<string, string>();
                for (minimumToResult = 0; minimumToResult < lowerBounds; minimumToResult++)
                {
                    Usage usedVar = blockVars[minimumToResult];
                    string whereDeclared = usedVar.WhereDeclared == null ? usedVar.VariableName : usedVar.WhereDeclared.VariableName;
                    usedVars[CaseString(whereDeclared)] = whereDeclared;
                }
                usedAbove.Clear();
                foreach (var value in usedVars.Values)
                {
                    usedAbove.Add(value);
                }
            }

            IDictionary<string, string> returnValues = new Dictionary<string, string>();
            for (minimumToResult = lowerBounds; minimumToResult < blockVars.Count; minimumToResult++)
            {
                Usage usedVar = blockVars[minimumToResult];
                // The end bound is inclusive: a usage starting exactly at start + length still
                // counts as inside.
                if (usedVar.Start > start + length) break;

                string whereDeclared = usedVar.WhereDeclared == null ? usedVar.VariableName : usedVar.WhereDeclared.VariableName;
                returnValues[CaseString(whereDeclared)] = whereDeclared;
            }

            // Do we need to retrieve things used below our block
            if (usedBelow != null)
            {
                IDictionary<string, string> usedVars = new Dictionary<string, string>();
                // Continues from where the inside loop stopped, so usedBelow gets exactly the
                // usages after the region.
                for (; minimumToResult < blockVars.Count; minimumToResult++)
                {
                    Usage usedVar = blockVars[minimumToResult];
                    string whereDeclared = usedVar.WhereDeclared == null ? usedVar.VariableName : usedVar.WhereDeclared.VariableName;
                    usedVars[CaseString(whereDeclared)] = whereDeclared;
                }
                usedBelow.Clear();
                foreach (var value in usedVars.Values)
                {
                    usedBelow.Add(value);
                }
            }

            return returnValues.Values;
        }

        /// <summary>
        /// Resolves the name in the innermost block around the region and returns the element its
        /// Declare call stored, or null when the region has no block or the name has no declaration
        /// there.
        /// </summary>
        public Element DeclarationForVariableUsedInBlock(string varName, int start, int length)
        {
            Block foundBlock = BlockForRegion(start, length);
            if (foundBlock == null) return null;
            Declaration declarationForVariable = foundBlock[CaseString(varName)];
            return declarationForVariable == null ? null : declarationForVariable.Statement;
        }

        /// <summary>
        /// Sorting puts a block after any block that contains it, so after finding one enclosing
        /// block the search moves right looking for a tighter one. Example: blocks A from 0 to 100
        /// and B from 10 to 50, region start 20 length 5: A contains 20 to 25 and is kept, the
        /// search moves right, B also contains it and replaces A, so B is returned.
        /// </summary>
        private Block BlockForRegion(int start, int length)
        {
            m_Blocks.Sort();
            var blocks = new List<Block>(m_Blocks);
            int lowerBounds = 0;
            int upperBounds = blocks.Count - 1;
            Block minimumBlock = null;
            while (upperBounds >= lowerBounds)
            {
                int checkIndex = (upperBounds + lowerBounds) >> 1;
                Block checkBlock = blocks[checkIndex];
                if (start + length < checkBlock.Start)
                {
                    upperBounds = checkIndex - 1;
                    continue;
                }
                if (start > checkBlock.End)
                {
                    lowerBounds = checkIndex + 1;
                    continue;
                }
                // A block that overlaps the region without containing all of it sends the search
                // left.
                if (start < checkBlock.Start || start + length > checkBlock.End)
                {
                    upperBounds = checkIndex - 1;
                    continue;
                }
                // Keeps the block if it is the first match or starts later or ends earlier than
                // the current best.
                if (minimumBlock == null || checkBlock.Start > minimumBlock.Start || checkBlock.End < minimumBlock.End)
                {
                    minimumBlock = checkBlock;
                }

                // A block with exactly the region's extent cannot be beaten, so the search stops.
                if (start == checkBlock.Start && (start + length) == checkBlock.End)
                    break;
                lowerBounds = checkIndex + 1;
            }
            return minimumBlock;
        }

        /// <summary>
        /// One variable scope: its own declarations keyed by CaseString form, an optional block
        /// consulted for names not found, and the sets of reads and writes recorded in it.
        /// </summary>
        private sealed class Block : IComparable<Block>
        {
            private readonly IDictionary<string, Declaration> m_Declarations = new Dictionary<string, Declaration>();
            private readonly Block m_Inherited;
            private readonly HashSet<Usage> m_Usages = new HashSet<Usage>();
            private readonly HashSet<Usage> m_Assignments = new HashSet<Usage>();
            private List<Usage> m_UsedVariables;
            private List<Usage> m_AssignedVariables;

            public Block(Block inherit, int start)
            {
                m_Inherited = inherit;
                Start = start;
            }

            public int Start { get; }
            public int End { get; set; }
            public Declaration this[string variableName]
            {
                get
                {
                    Declaration found;
                    if (m_Declarations.TryGetValue(variableName, out found))
                        return found;

                    // Falls back through the inherited chain and yields null when no block
                    // declares the name.
                    return m_Inherited == null ? null : m_Inherited[variableName];
                }
                set { m_Declarations[variableName] = value; }
            }

            public void Used(Usage newUsed)
            {
                // Usage does not override Equals, so each recorded occurrence stays a separate
                // entry; the cached sorted list is dropped so the next read rebuilds it.
                m_Usages.Add(newUsed);
                m_UsedVariables = null;
            }

            public void Assigned(Usage newUsed)
            {
                m_Assignments.Add(newUsed);
                m_AssignedVariables = null;
            }

            /// <summary>
            /// Built on the first read after a change and sorted by usage start, which the binary
            /// search in VariablesUsedInBlock depends on.
            /// </summary>
            public IList<Usage> UsedVariables
            {
                get
                {
                    if (m_UsedVariables == null)
                    {
                        m_UsedVariables = m_Usages.ToList();
                        m_UsedVariables.Sort();
                    }
                    return m_UsedVariables;
                }
            }

            public IList<Usage> AssignedVariables
            {
                get
                {
                    if (m_AssignedVariables == null)
                    {
                        m_AssignedVariables = m_Assignments.ToList();
                        m_AssignedVariables.Sort();
                    }
                    return m_AssignedVariables;
                }
            }

            /// <summary>
            /// Two blocks are equal when they span the same start and end; the hash uses Start
            /// alone, which stays consistent with that.
            /// </summary>
            public override bool Equals(object obj)
            {
                var block = obj as Block;
                return block != null && block.Start == Start && block.End == End;
            }

            public override int GetHashCode()
            {
                return Start.GetHashCode();
            }

            /// <summary>
            /// Disjoint blocks order by position; when one contains the other, the contained block
            /// sorts after its container; equal extents compare as 0.
            /// </summary>
            public int CompareTo(Block compareBlock)
            {
                if (compareBlock == null) return -1;
                if (Start > compareBlock.End) return 1;
                if (End < compareBlock.Start) return -1;

                if (Start > compareBlock.Start || End < compareBlock.End)
                    return 1;
                if (compareBlock.Start > Start || compareBlock.End < End)
                    return -1;

                return 0;
            }
        }

        /// <summary>
        /// A named declaration and the element it was found under, ordered by that element's start
        /// position.
        /// </summary>
        private sealed class Declaration : IComparable<Declaration>
        {
            private readonly string m_VariableName;
            private readonly Element m_Statement;

            public Declaration(string variableName, Element statement)
            {
                m_VariableName = variableName;
                m_Statement = statement;
            }

            public int CompareTo(Declaration compareDecl)
            {
                if (compareDecl == null) return -1;
                if (Statement.TreeStart > compareDecl.Statement.TreeStart) return 1;
                if (Statement.TreeStart < compareDecl.Statement.TreeStart) return -1;
                return 0;
            }

            public string VariableName => m_VariableName;
            public Element Statement => m_Statement;
        }

        /// <summary>
        /// One read or write: the name as written, the declaration resolved when it was recorded
        /// (possibly null), and the node, whose start position is captured at construction and
        /// orders usages.
        /// </summary>
        private sealed class Usage : IComparable<Usage>
        {
            private readonly string m_VariableName;
            private readonly Declaration m_Declared;
            private readonly int m_UsedStart;

            public Usage(string variableName, Declaration declared, Element node)
            {
                m_VariableName = variableName;
                m_Declared = declared;
                m_UsedStart = node.TreeStart;

                Node = node;
            }

            public int CompareTo(Usage compareUsage)
            {
                if (compareUsage == null) return -1;
                if (Start > compareUsage.Start) return 1;
                if (Start < compareUsage.Start) return -1;
                return 0;
            }

            public Element Node { get; }
            public Declaration WhereDeclared => m_Declared;
            public string VariableName => m_VariableName;
            public int Start => m_UsedStart;
        }
    }
}
