/*
 * Pairs a parameter candidate with the stored procedure that declares it, so the procedure can be
 * reached from the parameter. The parameter is checked by the base constructor; the procedure is
 * stored as given.
 */
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    public class StoredProcedureParameterCandidate : ParameterCandidate
    {
        #region Private Fields

        private StoredProcedure procedure;

        #endregion

        #region Internal Constructors

        internal StoredProcedureParameterCandidate(StoredProcedure proc, Parameter parameter)
            : base (parameter)
        {
            this.procedure = proc;
        }

        #endregion

        #region Internal Properties

        public StoredProcedure Procedure
        {
            get { return this.procedure; }
        }

        #endregion
    }
}
