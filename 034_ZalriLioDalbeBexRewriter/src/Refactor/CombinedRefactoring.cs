/*
 * Runs several refactorings over one AST walk as if they were one. Each source refactoring has its
 * own stack: EnterNode pushes the refactoring that applies to the node, and ExitNode pops it.
 * RefactorNode asks the tops in array order. A source refactoring can swap in another refactoring
 * for the rest of the subtree, or for one child element, by raising ApplyNewRefactoringToChild.
 * The handler uses m_Current to find whose stack to change. Reset must run before the walk because
 * it builds the stacks and subscribes the handler, and Finished removes the handler.
 */
using System.Collections.Generic;
using ZalriLio.DalbeBex.ASTParser.Syntax;
namespace ZalriLio.DalbeBex.Rewriter.Refactor
{
    /// <summary>
    /// A composite refactoring, so allow a set of refactorings to be used simultaneously.
    /// </summary>
    public sealed class CombinedRefactoring : Refactoring
    {
        /// <summary>
        /// Because this is a struct, it is changed in place through m_States[index]; copying it
        /// into a local would leave the array entry untouched.
        /// </summary>
        private struct RefactoringState
        {
            /// <summary>
            /// The bottom entry is the source refactoring pushed by Reset, and the top entry is the
            /// one active for the node being visited.
            /// </summary>
            public Stack<Refactoring> m_RefactoringType;
            /// <summary>
            /// These refactorings wait for one particular element. EnterNode uses and removes the
            /// first entry whose element is the very node being entered.
            /// </summary>
            public IList<SpecificChild> m_SpecificChildRefactoring;
            public Refactoring m_ChildRefactoring;
        };

        /// <summary>
        /// Create a Refactoring that contains all the nested refactorings.
        /// </summary>
        /// <param name="refactorings">An array of the refactoring objects contained.</param>
        public CombinedRefactoring(params Refactoring[] refactorings)
            : base((KeyValue) null)
        {
            // Reset subscribes this one delegate instance, and Finished removes the same instance.
            m_ApplyNewRefactoring = ApplyNewRefactoring;
            m_SourceRefactorings = refactorings;
        }

        private readonly Refactoring[] m_SourceRefactorings;
        private RefactoringState[] m_States;
        /// <summary>
        /// This is the index of the source refactoring being processed. The loops in EnterNode,
        /// RefactorNode and ExitNode set it, and ApplyNewRefactoring reads it to choose which state
        /// to change.
        /// </summary>
        private int m_Current;

        private sealed class SpecificChild
        {
            public readonly Element m_Child;
            public readonly Refactoring m_Refactoring;

            public SpecificChild(Element child, Refactoring refactoring)
            {
                m_Child = child;
                m_Refactoring = refactoring;
            }
        };

        /// <summary>
        /// With no child, the top of the current stack is replaced. When this is raised from inside
        /// EnterNode, that top is the entry just pushed for the node, so the new refactoring covers
        /// the descendants and receives this node's ExitNode. With a child, the swap waits until
        /// that element is entered.
        /// </summary>
        private void ApplyNewRefactoring(Refactoring childRefactoring, Element child)
        {
            if (child == null)
            {
                m_States[m_Current].m_RefactoringType.Pop();
                m_States[m_Current].m_RefactoringType.Push(childRefactoring);
            }
            else
            {
                m_States[m_Current].m_SpecificChildRefactoring.Add(new SpecificChild(child, childRefactoring));
            }
        }

        private readonly ApplyToChildEvent m_ApplyNewRefactoring;

        /// <summary>
        /// Do initialisation required before traversing the AST.
        /// </summary>
        protected internal override void Reset()
        {
            m_States = new RefactoringState[m_SourceRefactorings.Length];
            for (int item = 0; item < m_SourceRefactorings.Length; ++item)
            {
                m_States[item].m_RefactoringType = new Stack<Refactoring>();
                m_States[item].m_SpecificChildRefactoring = new List<SpecificChild>();
                m_States[item].m_ChildRefactoring = null;
                m_States[item].m_RefactoringType.Push(m_SourceRefactorings[item]);
                m_SourceRefactorings[item].Reset();
                m_SourceRefactorings[item].SetRecentErrorList(this);
            }
            foreach (Refactoring refactoring in m_SourceRefactorings)
                refactoring.ApplyNewRefactoringToChild += m_ApplyNewRefactoring;
        }

        /// <summary>
        /// Clean up after traversing the AST.
        /// </summary>
        protected internal override void Finished()
        {
            foreach (Refactoring refactoring in m_SourceRefactorings)
            {
                refactoring.ApplyNewRefactoringToChild -= m_ApplyNewRefactoring;
                refactoring.Finished();
            }
        }

        /// <summary>
        /// Manages chnages to all refactoring types before visiting an AST node.
        /// </summary>
        protected internal override bool EnterNode(Element astNode)
        {
            bool subNodesNeedWork = false;
            // A pending child-specific refactoring for this exact node overrides the stack top.
            for (m_Current = 0; m_Current < m_SourceRefactorings.Length; ++m_Current)
            {
                Refactoring current = m_States[m_Current].m_RefactoringType.Peek();
                if (m_States[m_Current].m_ChildRefactoring != null)
                {
                    current = m_States[m_Current].m_ChildRefactoring;
                    m_States[m_Current].m_ChildRefactoring = null;
                }
                for (int item = 0; item < m_States[m_Current].m_SpecificChildRefactoring.Count; ++item)
                {
                    SpecificChild child = m_States[m_Current].m_SpecificChildRefactoring[item];
                    if (child.m_Child == astNode)
                    {
                        current = child.m_Refactoring;
                        m_States[m_Current].m_SpecificChildRefactoring.RemoveAt(item);
                        break;
                    }
                }

                // The push happens even when the refactoring declines, so that ExitNode's pop
                // stays balanced. A declining refactoring is replaced by the dummy, whose
                // EnterNode returns false, so it stays inactive for every descendant while the
                // others continue.
                m_States[m_Current].m_RefactoringType.Push(current);
                if (current.EnterNode(astNode))
                    subNodesNeedWork = true;
                else
                {
                    m_States[m_Current].m_RefactoringType.Pop();
                    m_States[m_Current].m_RefactoringType.Push(m_Dummy);
                }
            }
            // Descendants are visited if at least one source refactoring still wants them.
            if (subNodesNeedWork)
                return true;
            return false;
        }

        private sealed class DummyRefactoring : Refactoring
        {
            internal DummyRefactoring()
                : base((KeyValue) null)
            {
            }

            protected internal override bool EnterNode(Element astNode)
            {
                return false;
            }
        }

        /// <summary>
        /// All combined refactorings share this one instance, and the class holds no fields.
        /// </summary>
        private readonly static DummyRefactoring m_Dummy = new DummyRefactoring();

        /// <summary>
        /// Apply all refactorings to an AST node.
        /// </summary>
        protected internal override string RefactorNode(Element astNode)
        {
            // The first non-null text wins, so later refactorings are not asked about this node.
            for (m_Current = 0; m_Current < m_SourceRefactorings.Length; ++m_Current)
            {
                string result = m_States[m_Current].m_RefactoringType.Peek().RefactorNode(astNode);
                if (result != null)
                    return result;
            }
            return null;
        }

        /// <summary>
        /// Change states after visiting all AST nodes.
        /// </summary>
        protected internal override void ExitNode(Element astNode)
        {
            for (m_Current = 0; m_Current < m_SourceRefactorings.Length; ++m_Current)
            {
                // This pops the entry pushed in EnterNode, which may be the dummy or a
                // replacement, and passes ExitNode to it.
                m_States[m_Current].m_RefactoringType.Pop().ExitNode(astNode);
            }
        }
    }
}
