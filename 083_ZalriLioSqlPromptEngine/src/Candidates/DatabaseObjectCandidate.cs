using System;

using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    /// <summary>
    /// This candidate encapsulates (wraps) a <see cref="IDatabaseObject"/>.  This is the
    /// big daddy of all candidates.
    /// </summary>
    public class DatabaseObjectCandidate : AbstractCandidate
    {
        private IDatabaseObject m_Wrapped;

        internal DatabaseObjectCandidate(IDatabaseObject wrapped)
        {
            if (null == wrapped)
            {
                throw new ArgumentNullException("wrapped");
            }
            m_Wrapped = wrapped;
        }

        #region Implements AbstractCandidate

        /// <summary>
        /// The <see cref="Name"/> of the database object as well as the <see cref="AbstractCandidate.CompletionName"/> and <see cref="AbstractCandidate.CompletionText"/>
        /// values.
        /// </summary>
        /// <remarks>
        /// <para>In this case, the "common" name is the same as the underlying database name</para>
        /// </remarks>
        public override string Name
        {
            get { return m_Wrapped.Name; }
        }

        public override bool HasOwner
        {
            // An owner is reported only when the wrapped object's Owner is not null.
            get { return ( null != m_Wrapped.Owner ); }
        }

        public override string Owner
        {
            get { return m_Wrapped.Owner; }
        }

        public override string CompletionName
        {
            get { return m_Wrapped.Name; }
        }

        public override string CompletionText
        {
            get
            {
                // Text with an owner uses the fully qualified name; without one it uses the bare
                // name.
                return ( HasOwner ) ? m_Wrapped.FullyQualifiedName : m_Wrapped.Name;
            }
        }

        public override SqlPromptObjectType ObjectType
        {
            get { return ObjectTypeHelper.GetSqlPromptObjectTypeFor( m_Wrapped.ObjectType ); }
        }

        public override bool IsSystemObject
        {
            get
            {
                // Objects that do not implement IIsSystemObject are treated as user objects.
                IIsSystemObject system = m_Wrapped as IIsSystemObject;
                return ( null != system && system.IsSystemObject );
            }
        }

        #endregion Implements AbstractCandidate

        #region Methods
        public virtual IDatabaseObject Wrapped
        {
            get { return m_Wrapped; }
        }

        #endregion Methods
    }
}
