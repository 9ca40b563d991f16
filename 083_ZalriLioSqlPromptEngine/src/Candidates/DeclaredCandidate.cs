using System;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    /// <summary>
    /// Base for items declared in the script, such as cursors and variables; they have no owner and
    /// are never system objects.
    /// </summary>
    public abstract class DeclaredCandidate : AbstractCandidate, IDeclaredItem
    {
        private String m_name;

        private String m_sqlScript;

        private Boolean m_shouldBeRemoved;

        private Int32 m_declarationLineNumber;

        /// <summary>
        /// Initializes a new instance of <see cref="DeclaredCandidate"/>.
        /// </summary>
        /// <param name="name">Declared name.</param>
        /// <param name="shouldBeRemoved">Whether the declaration should be removed.</param>
        /// <param name="declarationLineNumber">Line number of the declaration.</param>
        protected DeclaredCandidate(String name, Boolean shouldBeRemoved, Int32 declarationLineNumber)
        {
            // The name is required because Name, CompletionName and CompletionText all return it
            // unchanged.
            if (null == name)
                throw new ArgumentNullException("name");

            m_name = name;
            m_shouldBeRemoved = shouldBeRemoved;
            m_declarationLineNumber = declarationLineNumber;
        }

        /// <summary>
        /// Initializes a new instance of <see cref="DeclaredCandidate"/> with its SQL script.
        /// </summary>
        /// <param name="name">Declared name.</param>
        /// <param name="sqlScript">The SQL script.</param>
        /// <param name="shouldBeRemoved">Whether the declaration should be removed.</param>
        /// <param name="declarationLineNumber">Line number of the declaration.</param>
        protected DeclaredCandidate(String name, String sqlScript, Boolean shouldBeRemoved, Int32 declarationLineNumber)
            : this(name, shouldBeRemoved, declarationLineNumber)
        {
            // Goes through the virtual setter, so a subclass override of SqlScript runs during
            // base construction, before the subclass constructor body.
            SqlScript = sqlScript;
        }

        /// <summary>
        /// Gets whether the declaration should be removed.
        /// </summary>
        internal Boolean ShouldBeRemoved
        {
            get { return m_shouldBeRemoved; }
        }

        /// <summary>
        /// Gets the line number of the declaration.
        /// </summary>
        internal Int32 DeclarationLineNumber
        {
            get { return m_declarationLineNumber; }
        }

        /// <summary>
        /// See <see cref="ICandidate.Name"/>.
        /// </summary>
        public override String Name
        {
            get { return m_name; }
        }

        /// <summary>
        /// See <see cref="ICandidate.CompletionName"/>.
        /// </summary>
        public override String CompletionName
        {
            get { return m_name; }
        }

        /// <summary>
        /// See <see cref="ICandidate.CompletionText"/>.
        /// </summary>
        public override String CompletionText
        {
            get { return m_name; }
        }

        /// <summary>
        /// See <see cref="ICandidate.HasOwner"/>.
        /// </summary>
        public override Boolean HasOwner
        {
            get { return false; }
        }

        /// <summary>
        /// See <see cref="ICandidate.Owner"/>.
        /// </summary>
        public override String Owner
        {
            get { return null; }
        }

        /// <summary>
        /// Object is never a system object.
        /// </summary>
        public override Boolean IsSystemObject
        {
            get { return false; }
        }

        /// <summary>
        /// Gets or sets the SQL script of the declaration.
        /// </summary>
        public virtual String SqlScript
        {
            get { return m_sqlScript; }
            set { m_sqlScript = value; }
        }
    }
}
