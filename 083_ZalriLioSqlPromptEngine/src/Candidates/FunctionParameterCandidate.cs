/*
 * Pairs a parameter candidate with the Function that declares it, so code holding a parameter can
 * get back to its function. The function must be non-null; the parameter itself is checked in the
 * base constructor.
 */
using System;

using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    public class FunctionParameterCandidate : ParameterCandidate
    {
        #region Private Fields

        private Function function;

        #endregion


        #region Internal Constructors

        internal FunctionParameterCandidate (Function function, Parameter parameter)
            : base (parameter)
        {
            if (function == null)
                throw new ArgumentNullException("function");

            this.function = function;
        }

        #endregion

        #region Public Properties

        public Function Function
        {
            get { return function; }
        }

        #endregion
    }
}
