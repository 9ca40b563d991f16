/*
 * Wraps a schema Function as a completion candidate and lazily exposes its parameters and, for
 * table-returning functions, its result columns. Both lists are built on first access and cached
 * in fields, so later changes to the underlying Function do not show. Return columns leave out a
 * result field whose name matches a parameter name.
 */
using System.Collections.Generic;

using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    public class FunctionCandidate : DatabaseObjectCandidate, IFunctionInfo, IParameterHolderInfo
    {
        #region Private Fields

        /// <summary>
        /// Null means the list has not been built yet; the same holds for returnColumns.
        /// </summary>
        private IList<ICandidate> parameters = null;
        private IList<ICandidate> returnColumns = null;

        #endregion

        #region Internal Constructors

        internal FunctionCandidate(Function wrapped)
            : base (wrapped)
        {
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Builds one FunctionParameterCandidate per parameter and stores a read-only list; if the
        /// wrapped object is not a Function or has no parameter collection the list is empty.
        /// </summary>
        private void BuildParameters ()
        {
            Function fn = Function;
            Parameters parms = fn == null ? null : fn.Parameters;
            List<ICandidate> params_ = new List<ICandidate>(parms == null ? 0 : parms.Count);

            if (parms != null)
            {
                foreach (Parameter p in parms)
                {
                    params_.Add(new FunctionParameterCandidate(fn, p));
                }
            }

            parameters = params_.AsReadOnly();
        }

        #region BuildReturnColumns

        private void BuildReturnColumns ()
        {
            Function fn = Function;
            // Parameter names, used to drop result fields that carry a parameter's name.
            IDictionary<string, string> parmNames = new Dictionary<string, string>();

            string name;

            foreach (Parameter p in fn.Parameters)
            {
                name = p.Name;
                parmNames[name] = name;
            }

            Fields returnFields = fn.ReturnFields;
            IList<Field> newFields = null;

            if (returnFields != null)
            {
                newFields = new List<Field>(returnFields.Count);

                foreach (Field f in returnFields)
                {
                    name = f.Name;

                    // Each matching name is removed once used, so it hides only one result field;
                    // with parameter @a and result fields @a, x, @a, the kept fields are x and the
                    // second @a.
                    if (parmNames.ContainsKey(name))
                    {
                        parmNames.Remove(name);
                    }
                    else
                    {
                        newFields.Add(f);
                    }
                }
            }


            returnColumns = new List<ICandidate>();

            if (newFields != null)
            {
                foreach (Field f in newFields)
                {
                    returnColumns.Add(new FunctionColumnCandidate(this, f));
                }
            }
        }

        #endregion

        #endregion

        #region Internal Properties

        public Function Function
        {
            get { return Wrapped as Function; }
        }

        public FunctionType FunctionType
        {
            get { return Function.FunctionType; }
        }

        #endregion

        #region IFunctionInfo Members

        public IList<ICandidate> ReturnColumns
        {
            get
            {
                // Only Inline and Table functions build result columns; every other type gets the
                // shared empty list.
                switch (FunctionType)
                {
                    case FunctionType.Inline:
                    case FunctionType.Table:
                        if (returnColumns == null)
                            this.BuildReturnColumns();

                        return returnColumns;

                    default:
                        return FunctionCandidate.NoReturnColumns;
                }
            }
        }

        /// <summary>
        /// One read-only empty list shared by all instances, so callers cannot add to it.
        /// </summary>
        internal static IList<ICandidate> NoReturnColumns =
                new List<ICandidate>(0).AsReadOnly();

        #endregion

        #region IParameterHolderInfo Members

        public IList<ICandidate> Parameters
        {
            get
            {
                // Built on first access; later reads return the same cached list.
                if (parameters == null)
                    this.BuildParameters();

                return parameters;
            }
        }

        #endregion
    }
}
