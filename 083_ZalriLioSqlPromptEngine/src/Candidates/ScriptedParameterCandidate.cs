using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.SqlPrompt.Engine.Cache;


namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    /// <summary>
    /// Represents a parameter extracted from an AST.
    /// </summary>
    public class ScriptedParameterCandidate : ScalarVariableCandidate, IParameterInfo, ISqlTypedInfo
    {
        /// <summary>
        /// Set once by the constructor; nothing else in this class changes it.
        /// </summary>
        private bool isOutput;


        /// <summary>
        /// Constructor to use when specifying type, default and output status.
        /// </summary>
        public ScriptedParameterCandidate(string name, SqlPromptObjectType objectType, string typeString, string sqlScript, string defaultValue, bool shouldBeRemoved, int declarationLineNumber, bool isOutput)
            : base(name, objectType, typeString, sqlScript, defaultValue, shouldBeRemoved, declarationLineNumber)
        {
            this.isOutput = isOutput;
        }


        /// <summary>
        /// Constructor to use when specifying type and output status.
        /// </summary>
        public ScriptedParameterCandidate(string name, SqlPromptObjectType objectType, string typeString, string sqlScript, bool shouldBeRemoved, int declarationLineNumber, bool isOutput)
            : base(name, objectType, typeString, sqlScript, shouldBeRemoved, declarationLineNumber)
        {
            this.isOutput = isOutput;
        }


        /// <summary>
        /// Constructor to use when specifying type and output status without a SQL script.
        /// </summary>
        public ScriptedParameterCandidate(string name, SqlPromptObjectType objectType, string typeString, bool shouldBeRemoved, int declarationLineNumber, bool isOutput)
            : base(name, objectType, typeString, shouldBeRemoved, declarationLineNumber)
        {
            this.isOutput = isOutput;
        }


        #region IParameterInfo Members


        public bool IsOutput
        {
            get { return this.isOutput; }
        }

        #endregion
    }
}
