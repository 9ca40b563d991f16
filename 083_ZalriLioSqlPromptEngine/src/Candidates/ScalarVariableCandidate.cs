/*
 * Holds a scalar variable's declared type text and, for objects that are not plain variables, a
 * default value. The shorter constructors chain into the widest one, passing null for a missing
 * SQL script or default. The widest one hands name, object type, script, removal flag and
 * declaration line to the base, with the variable type fixed as Scalar.
 */
using System;

using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.SqlPrompt.Engine.Cache;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    /// <summary>
    /// Scalar (such as int, char, varchar) variable candidate.
    /// </summary>
    public class ScalarVariableCandidate : VariableCandidate
    {
        private string typeString;
        private string defaultString;

        #region Constructors
        internal ScalarVariableCandidate(string name, SqlPromptObjectType objectType, string typeString, bool shouldBeRemoved, int declarationLineNumber)
            : this(name, objectType, typeString, null, shouldBeRemoved, declarationLineNumber) { }


        internal ScalarVariableCandidate(string name, SqlPromptObjectType objectType, string typeString, string sqlScript, bool shouldBeRemoved, int declarationLineNumber)
            : this(name, objectType, typeString, sqlScript, null, shouldBeRemoved, declarationLineNumber) { }


        internal ScalarVariableCandidate(string name, SqlPromptObjectType objectType, string typeString, string sqlScript, string defaultValue, bool shouldBeRemoved, int declarationLineNumber)
            : base(name, ZalriLio.SqlPrompt.Engine.Candidates.VariableType.Scalar, objectType, sqlScript, shouldBeRemoved, declarationLineNumber)
        {
            // typeString must be non-null, but defaultValue may be null and is stored as given.
            if (typeString == null) throw new ArgumentNullException("typeString");
            this.typeString = typeString;
            this.defaultString = defaultValue;
        }
        #endregion Constructors

        public override string TypeString
        {
            get { return this.typeString; }
        }

        /// <summary>
        /// A default counts only when the object type is not Variable and one was stored. For a
        /// Variable, HasDefault is false and DefaultString returns null, even if a default string
        /// was passed in.
        /// </summary>
        public bool HasDefault
        {
            get { return !this.ObjectType.Equals(SqlPromptObjectType.Variable) && null != this.defaultString; }
        }

        public string DefaultString
        {
            get { return this.ObjectType.Equals(SqlPromptObjectType.Variable) ? null : this.defaultString; }
        }
    }
}
