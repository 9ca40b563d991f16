/*
 * Wraps a metadata candidate and answers function questions about it. The constructor tests once
 * which of the parameter-holder, function and table-valued-function interfaces the candidate
 * implements. The properties then derive the function kind, parameters, return type name and
 * return columns from those stored casts. When an interface is missing they return empty or null
 * values instead.
 */
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.SQLPrompt.CommonUI.Utils
{
    /// <summary>
    /// Wraps up metadata including function specific information for a function object candidate.
    /// </summary>
    internal class FunctionInfo
    {
        public FunctionInfo(ICandidate candidate)
        {
            if (candidate == null)
            {
                throw new ArgumentNullException(nameof(candidate));
            }

            _candidate = candidate;
            _parameterHolderInfo = _candidate as IParameterHolder;
            _functionInfo = _candidate as IFunctionCandidate;
            _tableFunction = _candidate as ITableValuedFunctionCandidate;
        }

        public ICandidate Candidate => _candidate;

        public FunctionType FunctionType
        {
            get
            {
                // Table-valued is checked first, so a candidate implementing both function
                // interfaces counts as Table.
                if (_tableFunction != null)
                {
                    return FunctionType.Table;
                }

                if (_functionInfo != null)
                {
                    return FunctionType.Scalar;
                }

                return FunctionType.Unknown;
            }
        }

        public ICollection<IParameterCandidate> Parameters
        {
            get
            {
                // Never returns null: a candidate without parameters, or one whose Parameters is
                // null, yields an empty array.
                if (_parameterHolderInfo != null && _parameterHolderInfo.Parameters != null)
                {
                    return _parameterHolderInfo.Parameters;
                }

                return new IParameterCandidate[0];
            }
        }

        public string ReturnParameterTypeName
        {
            get
            {
                // Null unless Scalar, and also null when the function candidate is not an
                // IScalarFunctionCandidate.
                if (!IsScalarValued)
                {
                    return null;
                }

                var scalarFunctionInfo = _functionInfo as IScalarFunctionCandidate;
                return scalarFunctionInfo?.TypeName;
            }
        }

        public bool IsFunction => FunctionType != FunctionType.Unknown;

        public bool IsTableValued => FunctionType == FunctionType.Table || FunctionType == FunctionType.Inline;

        public bool IsScalarValued => FunctionType == FunctionType.Scalar;

        public IEnumerable<ICandidate> ReturnColumns
        {
            get
            {
                // Gives an empty sequence for anything but a table-valued candidate; columns are
                // exposed as plain ICandidate.
                if (IsTableValued && _tableFunction != null)
                {
                    return _tableFunction.Columns.Cast<ICandidate>();
                }

                return Enumerable.Empty<ICandidate>();
            }
        }

        private readonly ICandidate _candidate;
        private readonly IParameterHolder _parameterHolderInfo;
        private readonly IFunctionCandidate _functionInfo;
        private readonly ITableValuedFunctionCandidate _tableFunction;
    }
}
