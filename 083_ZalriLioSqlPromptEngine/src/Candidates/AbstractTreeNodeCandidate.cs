/*
 * Forms a tree of named candidates in which each node keeps its children twice: in a list that
 * keeps insertion order for enumeration and indexing, and in a case-insensitive dictionary for
 * lookup by name. AddChild keeps the two in step and creates new nodes through the subclass's
 * CreateChild. Name is cased from the global reserved-word option for completion, while ToString
 * draws the raw strings as an indented outline.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

using antlr;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    // Candidates that can appear in tree.  They must be able to have
    // children and their own fully qualifying names.
    public abstract class AbstractTreeNodeCandidate : AbstractCandidate, IEnumerable<AbstractTreeNodeCandidate>
    {
        #region Data Members

        /// <summary>
        /// Stored as given. Only Name changes its case, and ToString prints this raw form.
        /// </summary>
        private readonly string m_CandidateString;

        /// <summary>
        /// Null for a root; Depth counts the links up to it.
        /// </summary>
        private readonly AbstractTreeNodeCandidate m_Parent;

        private readonly IList<AbstractTreeNodeCandidate> m_Children = new List<AbstractTreeNodeCandidate>();

        /// <summary>
        /// Keys compare ignoring case in the current UI culture, so "select" and "SELECT" name the
        /// same child.
        /// </summary>
        private readonly IDictionary<string, AbstractTreeNodeCandidate> m_Node = new Dictionary<string, AbstractTreeNodeCandidate>( StringComparer.Create( CultureInfo.CurrentUICulture, true ) );

        #endregion Data Members

        #region Construction

        internal AbstractTreeNodeCandidate( string candidateString, AbstractTreeNodeCandidate parent )
        {
            // Null, empty and whitespace-only strings are refused; surrounding whitespace in an
            // accepted string is kept.
            if( null == candidateString )
            {
                throw new ArgumentNullException( "candidateString", "Cannot create new PermissionCandidate with null candidateString." );
            }
            else if( 0 == candidateString.Trim().Length )
            {
                throw new ArgumentException( "Cannot create new PermissionCandidate with empty, or whitespace only, candidateString.", "candidateString" );
            }

            m_CandidateString = candidateString;
            m_Parent = parent;
        }

        #endregion Construction

        /// <summary>
        /// Called only by AddChild, and only when the name is new. Depth and ToString's indentation
        /// rely on the parent each created node receives.
        /// </summary>
        protected abstract AbstractTreeNodeCandidate CreateChild( string candidateString );

        #region AbstractCandidate Members

        public override string Name
        {
            get
            {
                // ForceLowerCase lowers the string, and any other setting uppercases it. Example:
                // "Grant" becomes "grant" under ForceLowerCase and "GRANT" otherwise.
                if (EngineOptions.GetGlobalOptions().ReservedWordCasingBehaviour == AutoCasingBehaviour.ForceLowerCase)
                {
                    return m_CandidateString.ToLower(CultureInfo.CurrentUICulture);
                }
                return m_CandidateString.ToUpper(CultureInfo.CurrentUICulture);
            }
        }

        public override bool HasOwner
        {
            get { return false; }
        }

        public override string Owner
        {
            get { return null; }
        }

        public override string CompletionName
        {
            get { return Name; }
        }

        public override string CompletionText
        {
            get { return Name; }
        }

        public override bool IsSystemObject
        {
            get { return false; }
        }

        #endregion AbstractCandidate Members

        #region Properties

        public AbstractTreeNodeCandidate Parent
        {
            get { return m_Parent; }
        }

        /// <summary>
        /// Recomputed on every read by walking up the parents: a root is 0, its child 1, and a
        /// grandchild 2.
        /// </summary>
        public int Depth
        {
            get { return ( null == m_Parent ) ? 0 : 1 + m_Parent.Depth; }
        }

        public int ChildCount
        {
            get { return m_Children.Count; }
        }

        public bool HasChildren
        {
            get
            {
                return ChildCount > 0;
            }
        }

        public AbstractTreeNodeCandidate this[int index]
        {
            get
            {
                return m_Children[index];
            }
        }

        /// <summary>
        /// Returns the list itself, not a copy. Only AddChild also records a child in the lookup
        /// dictionary.
        /// </summary>
        public IList<AbstractTreeNodeCandidate> Children
        {
            get { return m_Children; }
        }

        #endregion Properties

        #region Methods

        public AbstractTreeNodeCandidate this[string name]
        {
            get
            {
                AbstractTreeNodeCandidate match;
                // For an unknown name, match keeps its default value, so the indexer returns null.
                // A null name makes TryGetValue throw.
                m_Node.TryGetValue( name, out match );
                return match;
            }
        }

        public AbstractTreeNodeCandidate this[IToken token]
        {
            get
            {
                if( null != token )
                {
                    return this[token.getText()];
                }
                else
                {
                    return null; // silently ignore null requests
                }
            }
        }

        public bool HasChild( string name )
        {
            return m_Node.ContainsKey( name );
        }

        public AbstractTreeNodeCandidate AddChild( string name )
        {
            // An existing child is returned unchanged, so adding "Select" after "SELECT" yields
            // the first node and creates nothing.
            if( HasChild( name ) )
            {
                return this[name];
            }
            else
            {
                AbstractTreeNodeCandidate child = CreateChild( name );
                m_Children.Add( child );
                m_Node.Add( name, child );
                return child;
            }
        }

        #endregion Methods

        #region IEnumerable<PermissionCandidate> Members

        IEnumerator<AbstractTreeNodeCandidate> IEnumerable<AbstractTreeNodeCandidate>.GetEnumerator()
        {
            return m_Children.GetEnumerator();
        }

        #endregion IEnumerable<PermissionCandidate> Members

        #region IEnumerable Members

        public System.Collections.IEnumerator GetEnumerator()
        {
            return ( ( IEnumerable<AbstractTreeNodeCandidate> )this ).GetEnumerator();
        }

        #endregion IEnumerable Members

        /// <summary>
        /// Builds an outline: four dashes per level of depth, then the raw candidate string and a
        /// CRLF, then each child's own ToString. Example: root "GRANT" with child "SELECT" gives
        /// "GRANT\r\n----SELECT\r\n".
        /// </summary>
        public override string ToString()
        {
            StringBuilder temp = new StringBuilder();
            for( int i = 0, count = this.Depth; i < count; ++i )
            {
                temp.Append( @"----" );
            }

            temp.Append( m_CandidateString );
            temp.Append( "\r\n" );

            // Children of any subclass are drawn, each with its own subtree.
            foreach( AbstractTreeNodeCandidate child in this )
            {
                temp.Append( child.ToString() );
            }
            return temp.ToString();
        }
    }
}
