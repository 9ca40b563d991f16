/*
 * Base behaviour for completion candidates: a name fixed at construction, an owner taken from
 * IDbObject when the candidate is one, completion text, equality and hashing over object type,
 * name and owner, and name matching against a typed filter. Subclasses change behaviour by
 * overriding the virtual members. The three name-match methods all read RawName and GetRawFilter,
 * so overriding those two changes every kind of match at once.
 */
using System.Diagnostics;
using System.Drawing;
using ZalriLio.SqlPrompt.Metadata.CandidateCollections;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.CompletionFragment;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Metadata.Candidates
{
    public abstract class CandidateBase : ICandidate
    {
        private readonly string m_Name;

        public abstract SqlPromptObjectType ObjectType { get; }

        protected CandidateBase(string name)
        {
            m_Name = name;
        }

        public virtual string Name => m_Name;

        public virtual bool HasOwner => OwnerCandidate != null;

        /// <summary>
        /// Candidates that are not database objects have no owner, so HasOwner is false and
        /// OwnerCandidateName is null for them unless a subclass overrides this.
        /// </summary>
        public virtual ICandidate OwnerCandidate => (this as IDbObject)?.Owner;
        public virtual ICandidateCollection Children => null;

        public virtual string OwnerCandidateName => OwnerCandidate?.Name;

        public virtual string CompletionName => m_Name;

        public virtual string CompletionText => m_Name;

        /// <summary>
        /// With a parsed node at the caret, the completer escapes the name; without one, the plain
        /// CompletionText is used. Either way the fragment replaces the context's start-to-end
        /// range.
        /// </summary>
        public virtual IndexedCompletionFragment GetCompletionFragment(ICandidateCompleter completer, ICompletionContext context)
        {
            var fragment = context.Node != null ? completer.GetEscapedName(this) : CompletionText;
            return new IndexedCompletionFragment(fragment, context.StartIndex, context.EndIndex);
        }

        /// <summary>
        /// Two candidates are equal only when object type, name (ordinal, case-sensitive) and owner
        /// all match, and a database object never equals a candidate that is not one.
        /// </summary>
        public virtual bool Equals(ICandidate other)
        {
            if (other == null)
            {
                return false;
            }

            if (ObjectType != other.ObjectType)
            {
                return false;
            }

            if (Name != other.Name)
            {
                return false;
            }

            if (!Equals(OwnerCandidate, other.OwnerCandidate))
            {
                return false;
            }

            // IDbObjects identify equality by owner as well
            if (this is IDbObject)
            {
                var otherDbObject = other as IDbObject;

                if (otherDbObject == null)
                {
                    return false;
                }

                if (((IDbObject)this).Owner != otherDbObject.Owner)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Mixes the same three values that Equals compares, so equal candidates hash alike; a null
        /// owner or name contributes zero.
        /// </summary>
        public override int GetHashCode()
        {
            int result = OwnerCandidate != null ? OwnerCandidate.GetHashCode() : 0;
            result = (result * 397) ^ (m_Name != null ? m_Name.GetHashCode() : 0);
            result = (result * 397) ^ ObjectType.GetHashCode();

            return result;
        }

        public virtual Image GetImage()
        {
            return null;
        }

        public virtual string RawName => Name;

        public virtual string GetRawFilter(string filter) => filter;

        public virtual bool IsPrefixNameMatch(string filter) => CamelCaseSupport.PrefixMatch(RawName, GetRawFilter(filter));

        public virtual bool IsWordNameMatch(string filter) => CamelCaseSupport.IsCamelCaseMatch(RawName, GetRawFilter(filter));

        public virtual bool IsPartialNameMatch(string filter) => CamelCaseSupport.PartialMatch(RawName, GetRawFilter(filter));

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        ///   Singleton placeholder for cases when the actual candidate is not known
        ///   and does not need further special handling.
        /// </summary>
        public static readonly ICandidate Unresolved = new DummyCandidate("preved");

        /// <summary>
        /// Walks up from the node until one carries a grammar; the node itself or some ancestor
        /// must implement IBasicTreeNodeWithGrammar.
        /// </summary>
        protected static ISqlGrammar GetGrammar(IBasicTreeNode node)
        {
            Debug.Assert(node != null);
            if (node is IBasicTreeNodeWithGrammar)
            {
                return ((IBasicTreeNodeWithGrammar) node).Grammar; 
            }

            return GetGrammar(node.Parent);
        }
    }
}
