using System;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    public abstract class VariableCandidate : DeclaredCandidate, IVariableInfo, ISqlTypedInfo
    {
        private SqlPromptObjectType m_objectType;

        private VariableType m_variableType;

        /// <summary>
        /// Initializes a new instance of <see cref="VariableCandidate"/>.
        /// </summary>
        /// <param name="name">Variable name.</param>
        /// <param name="variableType">Variable type; e.g. Int.</param>
        /// <param name="objectType"><see cref="SqlPromptObjectType.Variable"/> or 
        /// <see cref="SqlPromptObjectType.Parameter"/> candidate type.</param>
        /// <param name="shouldBeRemoved">Whether the declaration should be removed.</param>
        /// <param name="declarationLineNumber">Line number of the declaration.</param>
        protected VariableCandidate(String name, VariableType variableType, SqlPromptObjectType objectType, Boolean shouldBeRemoved, Int32 declarationLineNumber)
            :this(name, variableType, objectType, null, shouldBeRemoved, declarationLineNumber)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="VariableCandidate"/>.
        /// </summary>
        /// <param name="name">Variable name.</param>
        /// <param name="variableType">Variable type; e.g. Int.</param>
        /// <param name="objectType"><see cref="SqlPromptObjectType.Variable"/> or 
        /// <see cref="SqlPromptObjectType.Parameter"/> candidate type.</param>
        /// <param name="sqlScript">The SQL script.</param>
        /// <param name="shouldBeRemoved">Whether the declaration should be removed.</param>
        /// <param name="declarationLineNumber">Line number of the declaration.</param>
        /// <exception cref="ArgumentOutOfRangeException">Thrown if
        /// <paramref name="objectType"/> does not indicate a variable of any
        /// variety.</exception>
        protected VariableCandidate(String name, VariableType variableType, SqlPromptObjectType objectType, String sqlScript, Boolean shouldBeRemoved, Int32 declarationLineNumber)
            : base(name, sqlScript, shouldBeRemoved, declarationLineNumber)
        {
            // Only Variable and Parameter are accepted; any other object type throws, so
            // ObjectType is always one of these two.
            switch (objectType)
            {
                case SqlPromptObjectType.Variable:
                case SqlPromptObjectType.Parameter:
                    break;
                default:
                    throw new ArgumentOutOfRangeException("objectType");
            }

            m_variableType = variableType;
            m_objectType = objectType;
        }

        /// <summary>
        /// See <see cref="ICandidate.ObjectType"/>.
        /// </summary>
        public override SqlPromptObjectType ObjectType
        {
            get { return m_objectType; }
        }

        #region IVariableInfo members

        /// <summary>
        /// Gets the type of this variable.
        /// </summary>
        public virtual VariableType VariableType
        {
            get { return m_variableType; }
        }

        /// <summary>
        /// Subclasses supply the SQL type text; a null or empty value makes IsTypeKnown false.
        /// </summary>
        public abstract String TypeString
        {
            get;
        }

        /// <summary>
        /// Gets whether the type of this variable in known or not.
        /// </summary>
        /// <returns>True -> type is known; false -> type for this variable
        /// could not be determined from the DDL.</returns>
        public virtual Boolean IsTypeKnown
        {
            get
            {
                String typeString = this.TypeString;
                return (typeString != null && typeString.Length > 0);
            }
        }
        #endregion
    }

    /// <summary>
    /// Variable of cursor type, whose type string is always CURSOR, so IsTypeKnown is always true.
    /// </summary>
    public class CursorVariableCandidate : VariableCandidate
    {
        internal CursorVariableCandidate(String name, SqlPromptObjectType objectType, Boolean shouldBeRemoved, Int32 declarationLineNumber)
            : base(name, VariableType.Cursor, objectType, shouldBeRemoved, declarationLineNumber)
        {
        }

        internal CursorVariableCandidate(String name, SqlPromptObjectType objectType, String sqlScript, Boolean shouldBeRemoved, Int32 declarationLineNumber)
            : base(name, VariableType.Cursor, objectType, sqlScript, shouldBeRemoved, declarationLineNumber)
        {
        }

        public override String TypeString
        {
            get { return ("CURSOR"); }
        }
    }
}
