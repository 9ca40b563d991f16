using System.Collections.Generic;
using ZalriLio.DalbeBex.ASTParser.Resolvers;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;
using ZalriLio.DalbeBex.ASTParser.Syntax.Tables;
using ZalriLio.DalbeBex.Rewriter.Refactor.Errors;
using ZalriLio.DalbeBex.Rewriter.Rewriting;

namespace ZalriLio.DalbeBex.Rewriter.Refactor {
    /// <summary>
    /// Base walker over the parsed tree. Subclasses choose which nodes to enter and what text
    /// replaces a node; a non-null replacement covers the whole node, and its children are not
    /// visited.
    /// </summary>
    public class Refactoring {
        private readonly object m_Synchronisation = new object();
        private Rewrite m_CurrentRewrite;
        private Refactoring m_ChildRefactoring;
        private IList<SpecificChild> m_SpecificSiblingRefactorings;
        private IList<SpecificChild> m_SpecificChildRefactorings;
        private event ApplyToChildEvent m_ApplyToChild;
        private Element m_CurrentElement;
        protected readonly Refactoring m_Parent;

        private IList<Problem> m_RecentErrors;

        public Refactoring(KeyValue options) {
            // With no options given, defaults are used; a value that is not a bool leaves
            // identifiers undelimited.
            Options = options ?? new GeneralOptions();

            DelimitIdentifiers = false;
            object value = Options.GetValue(GeneralOptions.DelimitIdentifiersKey);
            if (value is bool) {
                DelimitIdentifiers = (bool)value;
            }
        }

        /// <summary>
        /// A refactoring working for another: it shares the parent's options, and its problems go
        /// to the parent.
        /// </summary>
        public Refactoring(Refactoring parent) : this(parent.Options) {
            m_Parent = parent;
        }

        protected internal virtual void Finished() {}

        protected internal virtual void Reset() {}

        /// <summary>Restarts the walk's state from a text position; the base keeps none.</summary>
        protected internal virtual void PartialReset(int start) {}

        protected internal virtual Refactoring RefactoringForNode(Element astNode) {
            return null;
        }

        protected internal virtual bool EnterNode(Element astNode) {
            return true;
        }

        protected internal virtual void ExitNode(Element astNode) {}

        protected internal virtual string RefactorNode(Element astNode) {
            return null;
        }

        /// <summary>
        /// Sends every child of the node now being visited to another refactoring; passing this
        /// instance clears that choice.
        /// </summary>
        protected void ApplyToChildren(Refactoring childRefactoring) {
            m_ChildRefactoring = childRefactoring;
            if (m_ChildRefactoring == this) {
                m_ChildRefactoring = null;
            }

            if (m_ApplyToChild != null) {
                m_ApplyToChild(childRefactoring, null);
            }
        }

        /// <summary>
        /// Sends one child to another refactoring. The choice only applies to the children of the
        /// node being visited and is cleared once that node is done.
        /// </summary>
        protected void ApplyToChild(Refactoring childRefactoring, Element child) {
            if (childRefactoring == this) {
                return;
            }

            if (m_SpecificChildRefactorings == null) {
                m_SpecificChildRefactorings = new List<SpecificChild>();
            }

            m_SpecificChildRefactorings.Add(new SpecificChild(child, childRefactoring));

            if (m_ApplyToChild != null) {
                m_ApplyToChild(childRefactoring, child);
            }
        }

        private class SpecificChild {
            public readonly Element m_WhichChild;
            public readonly Refactoring m_WhichRefactoring;

            public SpecificChild(Element whichChild, Refactoring whichRefactoring) {
                m_WhichChild = whichChild;
                m_WhichRefactoring = whichRefactoring;
            }
        }

        /// <summary>
        /// Visits the given node and each of its following siblings, collecting all replacements
        /// into one new Rewrite. Reset runs before the walk and Finished after it.
        /// </summary>
        public Rewrite ApplyRefactoringTo(Element ast) {
            m_CurrentRewrite = new Rewrite();
            m_ChildRefactoring = null;
            m_SpecificChildRefactorings = null;

            m_RecentErrors = new List<Problem>();

            Reset();

            for (Element element = ast; element != null; element = element.getNextSibling())
                ApplyRefactoringTo(element, m_CurrentRewrite);

            Finished();

            Rewrite result = m_CurrentRewrite;

            m_CurrentRewrite = null;
            m_SpecificChildRefactorings = null;
            m_CurrentElement = null;

            return result;
        }

        /// <summary>
        /// Depth-first walk with an explicit stack instead of recursion. ExitNode runs for every
        /// visited node, including those that were not entered.
        /// </summary>
        private void ApplyRefactoringTo(Element ast, Rewrite rewriteLog) {
            lock (m_Synchronisation) {
                Stack<StackEntry> stateStack = new Stack<StackEntry>();

                m_CurrentElement = null;
                m_CurrentRewrite = rewriteLog;
                m_ChildRefactoring = null;
                m_SpecificChildRefactorings = null;
                m_CurrentElement = ast;

                bool enter;
                string replacement;

                // A node claimed by another refactoring is handled entirely by it, including its
                // subtree.
                Refactoring subRefactoring = RefactoringForNode(ast);
                if (subRefactoring != null) {
                    subRefactoring.ApplyRefactoringTo(ast, rewriteLog);
                    return;
                }

                enter = EnterNode(ast);
                replacement = RefactorNode(ast);
                if (replacement != null) {
                    // A replaced node's children are not visited, so no second rewrite can fall
                    // inside text that has already been replaced.
                    enter = false;
                    m_CurrentRewrite.AddRewrite(ast, replacement);
                }

                // Child-specific choices made while visiting this node become the sibling list for
                // its children, and are cleared before the next node.
                m_SpecificSiblingRefactorings = m_SpecificChildRefactorings;
                m_SpecificChildRefactorings = null;

                if (enter && m_ChildRefactoring != null) {
                    for (Element child = ast.getFirstChild(); child != null; child = child.getNextSibling())
                        m_ChildRefactoring.ApplyRefactoringTo(child, m_CurrentRewrite);
                }
                else if (enter) {
                    m_CurrentElement = ast.getFirstChild();
                    while (m_CurrentElement != null || stateStack.Count > 0) {
                        if (m_CurrentElement == null) {
                            // Past the last sibling at this depth: the parent's state is restored,
                            // its ExitNode runs, and the walk moves on to its next sibling.
                            StackEntry oldState = stateStack.Pop();
                            m_CurrentElement = oldState.m_CurrentElement;
                            m_SpecificSiblingRefactorings = oldState.m_SpecificSiblingRefactorings;
                            ExitNode(m_CurrentElement);
                            m_CurrentElement = m_CurrentElement.getNextSibling();
                        }
                        else {
                            Refactoring myChildRefactoring = RefactoringForNode(m_CurrentElement);
                            // A refactoring chosen for this exact child wins over the one from
                            // RefactoringForNode.
                            if (m_SpecificSiblingRefactorings != null) {
                                foreach (SpecificChild specificChild in m_SpecificSiblingRefactorings) {
                                    if (specificChild.m_WhichChild == m_CurrentElement) {
                                        myChildRefactoring = specificChild.m_WhichRefactoring;
                                        break;
                                    }
                                }
                            }

                            if (myChildRefactoring == null) {
                                enter = EnterNode(m_CurrentElement);
                                replacement = RefactorNode(m_CurrentElement);
                                if (replacement != null) {
                                    enter = false;
                                    m_CurrentRewrite.AddRewrite(m_CurrentElement, replacement);
                                }
                            }
                            else {
                                enter = false;
                                myChildRefactoring.ApplyRefactoringTo(m_CurrentElement, m_CurrentRewrite);
                            }

                            if (enter) {
                                Element child = m_CurrentElement.getFirstChild();

                                if (child != null) {
                                    if (m_ChildRefactoring == null) {
                                        // The current node and its sibling choices are saved so
                                        // they can be restored after its children.
                                        StackEntry state = new StackEntry(m_CurrentElement, m_SpecificSiblingRefactorings);
                                        stateStack.Push(state);
                                        m_CurrentElement = child;
                                        m_SpecificSiblingRefactorings = m_SpecificChildRefactorings;
                                    }
                                    else {
                                        for (; child != null; child = child.getNextSibling())
                                            m_ChildRefactoring.ApplyRefactoringTo(child, m_CurrentRewrite);
                                        enter = false;
                                    }
                                }
                                else {
                                    enter = false;
                                }
                            }

                            // Choices made by the node just visited must not leak to the next one.
                            m_ChildRefactoring = null;
                            m_SpecificChildRefactorings = null;

                            if (!enter) {
                                ExitNode(m_CurrentElement);
                                m_CurrentElement = m_CurrentElement.getNextSibling();
                            }
                        }
                    }
                }

                m_CurrentElement = ast;
                ExitNode(ast);
            }
        }

        private class StackEntry {
            public readonly Element m_CurrentElement;
            public readonly IList<SpecificChild> m_SpecificSiblingRefactorings;

            public StackEntry(Element currentElement, IList<SpecificChild> specificSiblingRefactorings) {
                m_CurrentElement = currentElement;
                m_SpecificSiblingRefactorings = specificSiblingRefactorings;
            }
        }

        /// <summary>
        /// Shares the error list with another refactoring so problems from both end up in the same
        /// list.
        /// </summary>
        internal void SetRecentErrorList(Refactoring newList) {
            m_RecentErrors = newList.m_RecentErrors;
        }

        protected KeyValue Options { get; }

        protected bool DelimitIdentifiers { get; }

        /// <summary>
        /// Problems go up to the root refactoring, which records the element being visited as the
        /// failed element.
        /// </summary>
        protected void AddProblem(Problem newProblem) {
            if (m_Parent != null) {
                m_Parent.AddProblem(newProblem);
            }
            else {
                newProblem.FailedElement = m_CurrentElement;
                m_RecentErrors?.Add(newProblem);
            }
        }

        public ICollection<Problem> RecentErrors {
            get { return m_RecentErrors; }
        }

        internal event ApplyToChildEvent ApplyNewRefactoringToChild {
            add { m_ApplyToChild += value; }
            remove { m_ApplyToChild -= value; }
        }
    }
}
