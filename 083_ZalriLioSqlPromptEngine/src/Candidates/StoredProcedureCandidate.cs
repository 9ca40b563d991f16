/*
 * Wraps a schema StoredProcedure as a completion candidate and exposes its parameters as
 * candidates. The parameter list is built on the first read of Parameters, cached, and returned
 * read-only from then on.
 */
using System.Collections.Generic;

using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    public class StoredProcedureCandidate : DatabaseObjectCandidate, IStoredProcedureInfo, IParameterHolderInfo
    {
        #region Private Fields

        /// <summary>
        /// Null means the list has not been built yet.
        /// </summary>
        private IList<ICandidate> params_ = null;

        #endregion

        #region internal Constructors

        internal StoredProcedureCandidate(StoredProcedure wrapped)
            : base (wrapped)
        {
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// One StoredProcedureParameterCandidate per parameter, in the procedure's own order; when
        /// the wrapped object is not a StoredProcedure or has no parameter collection, the cached
        /// list is empty rather than null.
        /// </summary>
        private void BuildParameters ()
        {
            StoredProcedure proc = StoredProcedure;
            Parameters parms = proc == null ? null : proc.Parameters;
            List<ICandidate> params_ = new List<ICandidate>(parms == null ? 0 : parms.Count);

            if (parms != null)
            {
                foreach (Parameter p in parms)
                {
                    params_.Add(new StoredProcedureParameterCandidate(proc, p));
                }
            }

            this.params_ = params_.AsReadOnly();
        }

        #endregion

        #region Internal Properties

        public StoredProcedure StoredProcedure
        {
            // Null when the wrapped object is not a StoredProcedure, because of the as cast.
            get { return Wrapped as StoredProcedure; }
        }

        #endregion

        #region IStoredProcedureInfo Members

        public IList<ICandidate> Parameters
        {
            get
            {
                if (params_ == null)
                    this.BuildParameters();

                return params_;
            }
        }

        #endregion
    }
}
