/*
 * Reads operator metadata as a two-level join. The inner reader merges the base operator query
 * with the bindings and comments queries on an owner and object key. Its columns are rearranged by
 * a mapping and fed as base data to the outer reader, which merges the arguments and ancillary
 * queries on an owner, operator and binding key and sorts the result.
 */
using System;
using System.Data;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// Equality compares owner and operator with ordinal string equality and binding as a decimal
    /// value, so 1 and 1.0 match.
    /// </summary>
    internal struct OperatorsJoinClause : IEquatable<OperatorsJoinClause>
    {
        private readonly string m_Owner;
        private readonly string m_Operator;
        private readonly decimal m_Binding;

        public OperatorsJoinClause(string owner, string op, decimal binding)
        {
            m_Owner = owner;
            m_Operator = op;
            m_Binding = binding;
        }

        public bool Equals(OperatorsJoinClause other)
        {
            return m_Owner == other.m_Owner && m_Operator == other.m_Operator && m_Binding == other.m_Binding;
        }

        public override bool Equals(object obj)
        {
            return obj is OperatorsJoinClause && Equals((OperatorsJoinClause)obj);
        }

        public override int GetHashCode()
        {
            return m_Owner.GetHashCode() ^ m_Operator.GetHashCode() ^ m_Binding.GetHashCode();
        }

        public override string ToString()
        {
            return m_Owner + "." + m_Operator + ": binding " + m_Binding.ToString();
        }
    }

    internal sealed class NineIOperatorsDataReader : JoinDataReader<OperatorsJoinClause>
    {
        private sealed class NineIOperatorsBaseDataReader : JoinDataReader<ObjectsJoinClause>
        { 
            public NineIOperatorsBaseDataReader(DatabaseScripts scripts, Func<string, IDataReader> getData, Action checkCancel)
                : base(
                    scripts.GetNineIOperatorsBaseScript(),
                    new[]
                    {
                        scripts.GetNineIOperatorsBindingsScript(),
                        scripts.GetNineIOperatorsCommentsScript(),
                    },
                    ObjectsJoinClause.GetJoinClause,
                    getData,
                    2,
                    checkCancel
                )
            {
            }
        }

        /// <summary>
        /// Sends source column 2 to position 3 and source 3 to position 2, and source 9 to position
        /// 14; positions 9 to 13 are left empty in the base rows.
        /// </summary>
        private static QueryData GetBaseQueryData(DatabaseScripts scripts, Func<string, IDataReader> getData, Action checkCancel)
        {
            return new QueryData(
                () => new NineIOperatorsBaseDataReader(scripts, getData, checkCancel),
                new[]
                {
                    0,  // owner
                    1,  // operator_name
                    3,  // bind_num
                    2,  // type
                    4,  // text
                    5,  // security_class
                    6,  // auth_id
                    7,  // uses_binding_funcs
                    8,  // returntype
                    14, // id1
                }
            );
        }

        /// <summary>
        /// (decimal)data[2] is an unboxing, so that entry of every row must hold a boxed decimal or
        /// InvalidCastException is thrown. Only two mapped columns are null-checked before a base
        /// row is indexed, though the key reads three. Rows are sorted by positions 12, 0, 1, 3 and
        /// 9 in turn.
        /// </summary>
        public NineIOperatorsDataReader(DatabaseScripts scripts, Func<string, IDataReader> getData, Action checkCancel)
            : base(
                GetBaseQueryData(scripts, getData, checkCancel),
                new[]
                {
                    scripts.GetNineIOperatorsArgumentsScript(),
                    scripts.GetNineIOperatorsAncillaryScript(),
                },
                data => new OperatorsJoinClause((string)data[0], (string)data[1], (decimal)data[2]),
                getData,
                2,
                checkCancel,
                new RowComparer(
                    new[]
                    {
                        12, // operator_number
                        0,  // owner
                        1,  // operator_name
                        3,  // bind_number
                        9,  // position
                    }
                )
            )
        {
        }
    }
}
